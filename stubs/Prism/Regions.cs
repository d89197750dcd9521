// Stand-in for Prism's regions (Prism.Regions): a region manager holds named regions; a region holds
// views and the one view that is active in it, and tells listeners when its views or active view
// change. Who shows a region's active view on screen is up to the host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);
    }

    public interface IRegion
    {
        string Name { get; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        void Add(object view);

        void Remove(object view);

        void Activate(object view);

        void Deactivate(object view);
    }

    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection regions = new RegionCollection();

        public IRegionCollection Regions
        {
            get { return regions; }
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    IRegion region;
                    if (!regions.TryGetValue(regionName, out region))
                    {
                        throw new KeyNotFoundException("No region named '" + regionName + "' has been added to the region manager.");
                    }
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                regions.Add(region.Name, region);
            }
        }
    }

    /// <summary>A region in which one view at a time is active.</summary>
    public class Region : IRegion
    {
        private readonly ViewsCollection views = new ViewsCollection();
        private readonly ViewsCollection activeViews = new ViewsCollection();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IViewsCollection Views
        {
            get { return views; }
        }

        public IViewsCollection ActiveViews
        {
            get { return activeViews; }
        }

        public void Add(object view)
        {
            views.Add(view);
        }

        public void Remove(object view)
        {
            Deactivate(view);
            views.Remove(view);
        }

        public void Activate(object view)
        {
            if (!views.Contains(view))
            {
                throw new InvalidOperationException("The view is not in region '" + Name + "'; add it before activating it.");
            }
            if (activeViews.Count == 0)
            {
                activeViews.Add(view);
            }
            else if (activeViews[0] != view)
            {
                // Replaced in one change, so listeners never see the region without an active view.
                activeViews[0] = view;
            }
        }

        public void Deactivate(object view)
        {
            activeViews.Remove(view);
        }

        private sealed class ViewsCollection : ObservableCollection<object>, IViewsCollection
        {
        }
    }
}
