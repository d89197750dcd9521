/*
 * Wraps Prism's region manager so screens are found by region name and added to a region on their
 * first activation. Each method looks the region up again in the manager's Regions collection.
 */
using ALVATRO.ToolPattern.Presentation.ViewModels;
using Prism.Regions;

namespace ALVATRO.ToolPattern.Presentation.UIComposition
{
    /// <summary>
    /// Places screens (view models) in the shell's named regions and activates them.
    /// </summary>
    public interface IPresentationConductor
    {
        bool Contains(string regionName, ViewModel screen);

        void Activate(string regionName, ViewModel screen);

        void Deactivate(string regionName, ViewModel screen);

        IRegion FindRegion(string regionName);
    }

    public class PresentationConductor : IPresentationConductor
    {
        private readonly IRegionManager regionManager;

        public PresentationConductor(IRegionManager regionManager)
        {
            Requires.NotNull(regionManager, "regionManager");
            this.regionManager = regionManager;
        }

        /// <summary>
        /// The lookup happens on every call, so a region registered after construction is still
        /// found.
        /// </summary>
        public IRegion FindRegion(string regionName)
        {
            return regionManager.Regions[regionName];
        }

        public bool Contains(string regionName, ViewModel screen)
        {
            return FindRegion(regionName).Views.Contains(screen);
        }

        /// <summary>
        /// A screen not yet in the region is added first.
        /// </summary>
        public void Activate(string regionName, ViewModel screen)
        {
            IRegion region = FindRegion(regionName);
            // Prism throws when a view already in the region is added again; this check makes
            // repeated activation of one screen harmless.
            if (!region.Views.Contains(screen))
            {
                region.Add(screen);
            }
            region.Activate(screen);
        }

        public void Deactivate(string regionName, ViewModel screen)
        {
            // The screen stays in the region; only its active state changes.
            FindRegion(regionName).Deactivate(screen);
        }
    }
}
