using System.Windows;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Presentation.UIComposition;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using ALVATRO.ToolPattern.WorkItems;
using Unity;
using Unity.Resolution;
using Prism.Regions;

namespace ALVATRO.ToolPattern.Presentation.ScreenControllers
{
    /// <summary>
    /// Shows one screen in one region: the view model registered as ViewModel under ScreenName,
    /// with the view registered as FrameworkElement under the same name (if any). Both are set up
    /// in the registration of the controller (RegionName, ScreenName).
    /// </summary>
    public class SingleScreenController : Controller
    {
        public SingleScreenController(WorkItem workItem)
            : base(workItem)
        {
        }

        public string RegionName { get; set; }

        public string ScreenName { get; set; }

        public ViewModel Screen { get; set; }

        public IPresentationConductor PresentationConductor
        {
            get { return WorkItem.GetInstance<IPresentationConductor>(); }
        }

        /// <summary>
        /// Builds the screen once, then activates it in its region.
        /// </summary>
        public override void Execute()
        {
            if (Screen == null)
            {
                Screen = AddScreen(RegionName, ScreenName);
            }
            else
            {
                PresentationConductor.Activate(RegionName, Screen);
            }
        }

        /// <summary>
        /// The view model gets this controller as its controller; the view gets the view model as
        /// its data context.
        /// </summary>
        protected ViewModel AddScreen(string regionName, string screenName)
        {
            var screen = (ViewModel)WorkItem.Container.Resolve(typeof(ViewModel), screenName, new DependencyOverride<IController>(this), new DependencyOverride<Controller>(this));
            if (screen.View == null && WorkItem.Container.IsRegistered<FrameworkElement>(screenName))
            {
                var view = WorkItem.Container.Resolve<FrameworkElement>(screenName);
                view.DataContext = screen;
                screen.View = view;
            }
            PresentationConductor.Activate(regionName, screen);
            return screen;
        }

        /// <summary>
        /// Closes the screen: it leaves its region and is told so.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && Screen != null)
            {
                IRegion region = PresentationConductor.FindRegion(RegionName);
                if (region.Views.Contains(Screen))
                {
                    region.Remove(Screen);
                }
                (Screen as ICloseAware)?.AfterClose();
                Screen = null;
            }
            base.Dispose(disposing);
        }
    }
}
