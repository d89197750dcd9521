/*
 * Links a graph object to another graph object and reacts when that other object's XPosition
 * changes. Assigning AssociatedObject builds a PropertyObserver on the new object, and its handler
 * calls the abstract OnAssociatedObjectXPositionChanged only while ObserveAssociatedObject is
 * true, which the constructor sets. Derived classes supply the reaction, and the flag lets callers
 * pause it without dropping the link.
 */
using System;
using Cinch;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public abstract class AssociatedGraphObjectViewModel: VisibleGraphObjectViewModel
    {
        #region Fields

        /// <summary>
        /// Built once and shared by all instances, so raising the AssociatedObject notification
        /// allocates nothing per change.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs associatedObjectEventArgs = ObservableHelper.CreateArgs<AssociatedGraphObjectViewModel>(x => x.AssociatedObject);

        private PropertyObserver<GraphObjectViewModel> propertyObserver;

        private GraphObjectViewModel associatedObject;

        #endregion

        #region Constructor

        protected AssociatedGraphObjectViewModel(
            IMessageBoxService msgBoxService,
            IParameterService paramService,
            IProjectService projectService,
            ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            this.ObserveAssociatedObject = true;
        }

        #endregion

        #region Data members

        /// <summary>
        /// The flag is read inside the handler at each XPosition change, not when the object is
        /// assigned, so toggling it takes effect at the next change without reassigning
        /// AssociatedObject.
        /// </summary>
        public bool ObserveAssociatedObject { get; set; }

        public GraphObjectViewModel AssociatedObject
        {
            get { return this.associatedObject; }
            set
            {
                // Assigning the same object again returns here, so no new observer is built and no
                // notification is raised.
                if (this.associatedObject == value)
                {
                    return;
                }

                this.associatedObject = value;

                // First deregister if needed
                if (this.propertyObserver != null)
                {
                    // The previous observer reference is dropped before a new one is created for
                    // the incoming object.
                    this.propertyObserver = null;
                }

                // Then register
                if (value != null)
                {
                    // Only XPosition is watched, so changes to other properties of the associated
                    // object do not reach this class; assigning null leaves no observer at all.
                    this.propertyObserver = new PropertyObserver<GraphObjectViewModel>(value)
                        .RegisterHandler(x => x.XPosition, obj =>
                                                           {
                                                               if (ObserveAssociatedObject)
                                                               {
                                                                   OnAssociatedObjectXPositionChanged();
                                                               }
                                                           });
                }

                // Raised after the observer has been swapped, so listeners see the new object
                // already being observed.
                this.NotifyPropertyChanged(associatedObjectEventArgs);
            }
        }

        /// <summary>
        /// Invoked on each XPosition change of the associated object, but only while
        /// ObserveAssociatedObject is true.
        /// </summary>
        protected abstract void OnAssociatedObjectXPositionChanged();

        #endregion
    }
}
