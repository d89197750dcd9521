/*
 * LED states; LightOff takes the implicit next value, 2.
 */
namespace MainModulePresentation.Views.Graph
{
    public enum LedState
    {
        None = 0,
        LightOn = 1,
        LightOff
    }
}
