/*
 * Detection states; NoDetection takes the implicit next value, 2.
 */
namespace MainModulePresentation.Views.Graph
{
    public enum DetectionState 
    {
        None = 0,
        Detection = 1,
        NoDetection 
    }
}
