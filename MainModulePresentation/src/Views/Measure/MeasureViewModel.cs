/*
 * Popup model that holds the text of a measured distance along with its own GraphLEDViewModel,
 * which is built from the same services. MeasuredDistance raises change notification only when its
 * text changes. NoMeasure holds a placeholder text.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using Cinch;
using MainModulePresentation.ViewModel;

using System;
using MainModulePresentation.Service;
using MainModulePresentation.Views.Graph;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldaVex.Business.Interfaces;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using MainModulePresentation.Helper;

namespace MainModulePresentation.Views.Measure
{
    [CLSCompliant(false)]
    public class MeasureViewModel : PopupViewModelBase
    {
        #region Fields

        /// <summary>
        /// Cached so each MeasuredDistance notification reuses the same args instance.
        /// </summary>
        private static readonly PropertyChangedEventArgs measuredDistanceEventArgs = ObservableHelper.CreateArgs<MeasureViewModel>(x => x.MeasuredDistance);

        private string measuredDistance;

        #endregion

        #region Constructor

        public MeasureViewModel(
            IMessageBoxService msgBoxService
            , IParameterService paramService
            , IProjectService projectService
            , ILogService logService)
            : base(msgBoxService, logService)
        {
            // The parameter and project services passed in are used only by this LED model,
            // because the base class receives only the message box and log services.
            this.GraphLEDViewModel = new GraphLEDViewModel(msgBoxService, paramService, projectService, logService);
        }
        #endregion

        #region Data members
       
        public GraphLEDViewModel GraphLEDViewModel { get; set; }

        public string MeasuredDistance
        {
            get { return this.measuredDistance; } 
            set
            {
                // String == compares content, so assigning equal text raises no notification.
                if (this.measuredDistance == value)
                {
                    return;
                }

                this.measuredDistance = value;
                this.NotifyPropertyChanged(measuredDistanceEventArgs);
            }
        }

		/// <summary>
		/// This is a public field rather than a property, so assigning it raises no change
		/// notification.
		/// </summary>
		public string NoMeasure = "...";

		#endregion
	}
}
