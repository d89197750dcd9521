/*
 * A graph object's increment together with maximum and minimum increment properties.
 */
namespace MainModulePresentation.Views.Graph
{
    public interface IIncrementableGraphObject
    {
        double Increment { get; set; }
        double MaximumIncrement { get; set; }
        double MinimumIncrement { get; set; }
    }
}
