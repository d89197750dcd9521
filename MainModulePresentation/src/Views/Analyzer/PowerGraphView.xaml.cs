/*
 * Code-behind of the power graph that gathers its seventeen graph elements in a fixed array and,
 * on canvas resize, has each one recompute its horizontal position and line height.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Analyzer
{
    public partial class PowerGraphView
    {
        private PowerGraphObjectViewBase[] controlList;

        public PowerGraphView()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates the named elements placed in the
            // array.
            controlList = new PowerGraphObjectViewBase[] { DeadbandView, RangeView, ForegroundView, BackgroundView, this.Near, this.Near2,
                this.Far, this.Far2, this.ReflectorFar, this.ReflectorNear, this.ProxiThreashold, this.ProxiThreashold2, Echo1, Echo2, Echo3, Echo4, Echo5 };
        }

        private void CVS_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            foreach (PowerGraphObjectViewBase power in controlList)
            {
                power.UpdateXPosition();
                power.UpdateLineHeight();
            }
        }
    }
}
