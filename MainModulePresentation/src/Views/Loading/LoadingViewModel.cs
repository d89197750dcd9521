/*
 * Drives a busy indicator from the communication service's state. The constructor subscribes to
 * StateChanged, and each event is handed to UIDispatcherHelper.InvokeAsync at Normal priority,
 * where the state is mapped onto Rotate. Rotate raises a change notification only when its value
 * actually changes, so repeated identical states cause no extra UI updates.
 */
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using MainModulePresentation.Helper;
using System.Windows.Threading;

namespace MainModulePresentation.Views.Loading
{
    [CLSCompliant(false)]
    public class LoadingViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Cached once per type and reused for every Rotate notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs rotateEventArgs = ObservableHelper.CreateArgs<LoadingViewModel>(x => x.Rotate);

	    private ICommunicationService comService;

        private bool rotate;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadingViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public LoadingViewModel(
            IMessageBoxService msgBoxService
            , ICommunicationService comService, ILogService logService)
            : base(msgBoxService, logService)
        {
            this.comService = comService;
            // The service's event keeps a reference to this handler, so this instance is reachable
            // for as long as the service is.
            comService.StateChanged += comService_StateChanged;
        }

        void comService_StateChanged(object sender, CommunicationStateArgs e)
        {
            // The mapping runs through the UI dispatcher instead of on the thread that raised the
            // event, and it reads e.Value when the queued action executes.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                switch (e.Value)
                {
                    case CommunicationState.None:
                        // Only the None state stops the indicator.
                        Rotate = false;
                        break;

                    // Both a communication and a configuration action keep the indicator spinning; states not listed
                    // leave Rotate unchanged.
                    case CommunicationState.InCommunication:
                        Rotate = true;
                        break;

                    case CommunicationState.InConfiguration:
                        Rotate = true;
                        break;

                    default:
                        break;
                }
            }, DispatcherPriority.Normal);

        }

        public bool Rotate
        {
            get { return this.rotate; }
            set
            {
                // Setting the same value returns early, so consecutive events with the same state
                // raise no notification.
                if (this.rotate == value)
                {
                    return;
                }

                this.rotate = value;
                this.NotifyPropertyChanged(rotateEventArgs);
            }
        }
    }
}
