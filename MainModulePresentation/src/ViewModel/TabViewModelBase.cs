/*
 * Base for tab view-models that keeps selection, enablement and content enablement as notifying
 * properties and forwards project and sensor events to abstract hooks. The constructor subscribes
 * to project-service and communication events and registers with the mediator. Sensor selection
 * and communication state changes both recompute IsContentEnabled on the UI dispatcher from the
 * link state and the current sensor. Exceptions from the derived hooks are logged and passed to
 * TreatException instead of being rethrown. Setting IsSelected runs BeforeIsSelectedChange, then
 * stores and notifies, then OnIsSelectedChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// Base view-model class of a pane.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Description of tab defined in XAML cannot be disposed.")]
    [CLSCompliant(false)]
    public abstract class TabViewModelBase : ViewModelBase
    {
        public TabViewModelBase(IMessageBoxService msgBoxService,
                                IProjectService projectService,
                                ICommunicationService comService, 
                                ILogService logService)
            : base(msgBoxService, logService)
        {
            // A tab starts unselected and disabled; its content is enabled until a communication
            // or sensor event recomputes it.
            IsSelected = false;
            IsEnabled = false;

            // ProjectService is assigned before the handlers are attached because
            // UpdateContentEnabled reads HasCurrentSensor from it; none of these handlers are
            // removed later.
            ProjectService = projectService;
            ProjectService.ProjectChanged += ProjectService_ProjectChanged;
            ProjectService.SensorSelected += ProjectService_SensorSelected;

            // The service is kept so that a sensor selection can recompute enablement from
            // CurrentState without waiting for a state event.
            communicationService = comService;
            comService.StateChanged += OnCommunicationStateChanged;
            // The field defaults to false, so this assignment raises a change notification.
            IsContentEnabled = true;

            // Registration lets APPLICATION_CLOSING reach OnApplicationClosing in derived tabs.
            Mediator.Instance.Register(this);
        }

        /// <summary>
        /// A derived override that does not call the base leaves IsContentEnabled unchanged on
        /// communication state changes.
        /// </summary>
        protected virtual void OnCommunicationStateChanged(object sender, CommunicationStateArgs e)
        {
            UpdateContentEnabled(e.Value);
        }

        private void UpdateContentEnabled(CommunicationState currentComState)
        {
            // The computation runs through UIDispatcherHelper.Invoke, so HasCurrentSensor is read
            // when the delegate runs rather than when the event was raised.
            UIDispatcherHelper.Invoke(() => 
            { 
                // Any state other than None counts as a live link.
                bool isComLive = currentComState != CommunicationState.None;
                bool isSensorSelected = ProjectService.HasCurrentSensor;

                // This expression is true unless the link is live and a sensor is selected
                // together, i.e. it equals !(isComLive && isSensorSelected). Example: connected
                // with a sensor selected gives false; disconnected with no sensor gives true.
                IsContentEnabled = (isComLive ^ isSensorSelected) || (!isComLive && !isSensorSelected);            
            });            
        }

        private void ProjectService_SensorSelected(object sender, SensorEventArgs e)
        {
            try
            {
                // Enablement is recomputed before derived handling so that OnSensorSelected sees
                // the updated IsContentEnabled.
                UpdateContentEnabled(communicationService.CurrentState);
                OnSensorSelected(e.Sensor);
            }
            catch (Exception exc)
            {
                // The error is logged under the hook's name, and the exception is not rethrown to
                // the project service.
                Logger.Error(LogLayer.Presentation, nameof(OnSensorSelected), null, exc);
                TreatException(exc);
            }
        }

        private void ProjectService_ProjectChanged(object sender, ProjectEventArgs e)
        {
            try
            {
                // Unlike sensor selection, a project change does not recompute IsContentEnabled.
                OnProjectChanged(e.Project);
            }
            catch (Exception exc)
            {
                Logger.Error(LogLayer.Presentation, nameof(OnProjectChanged), null, exc);
                TreatException(exc);
            }
        }

        /// <summary>
        /// Each argument object is created once and reused for every notification; the public ones
        /// let other code match the IsSelected and IsEnabled property names.
        /// </summary>
        private static readonly PropertyChangedEventArgs helpPageEventArgs = ObservableHelper.CreateArgs<TabViewModelBase>(x => x.HelpPage);
        public static readonly PropertyChangedEventArgs IsSelectedEventArgs = ObservableHelper.CreateArgs<TabViewModelBase>(x => x.IsSelected);
        public static readonly PropertyChangedEventArgs IsEnabledEventArgs = ObservableHelper.CreateArgs<TabViewModelBase>(x => x.IsEnabled);
        private static readonly PropertyChangedEventArgs isContentEnabledEventArgs = ObservableHelper.CreateArgs<TabViewModelBase>(x => x.IsContentEnabled);


        private string helpPage;
        private bool isSelected;
        private bool isEnabled;
        private bool isContentEnabled;
        private readonly ICommunicationService communicationService;

        public string HelpPage
        {
            get { return helpPage; }
            set
            {
                // Assigning the same text returns without a notification.
                if(helpPage == value)
                {
                    return;
                }

                helpPage = value;
                NotifyPropertyChanged(helpPageEventArgs);
            }
        }

        protected IProjectService ProjectService { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // A derived class can veto the change; on a veto, IsSelected is still notified so
                // that the bound view reverts to the stored value.
                var cancel = new CancelEventArgs(false);
                BeforeIsSelectedChange(cancel);

                if (!cancel.Cancel)
                {
                    // The equality check comes after the veto, so BeforeIsSelectedChange runs even
                    // when the value is unchanged.
                    if (isSelected == value)
                    {
                        return;
                    }

                    isSelected = value;
                    NotifyPropertyChanged(IsSelectedEventArgs);
                    // The hook runs after the notification, so it sees the new value already
                    // stored and published.
                    OnIsSelectedChanged();
                }
                else
                {
                    NotifyPropertyChanged(IsSelectedEventArgs);
                }
            }
        }

        /// <summary>
        /// Empty by default; derived tabs override it to react to selection.
        /// </summary>
        protected virtual void OnIsSelectedChanged()
        {
        }

        /// <summary>
        /// Setting Cancel on the token keeps the stored value and only re-notifies.
        /// </summary>
        protected virtual void BeforeIsSelectedChange(CancelEventArgs cancelToken)
        {
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }

                isEnabled = value;
                NotifyPropertyChanged(IsEnabledEventArgs);
            }
        }

        /// <summary>
        /// Virtual so derived tabs can override it; UpdateContentEnabled assigns it through virtual
        /// dispatch, so an override also receives computed values.
        /// </summary>
        public virtual bool IsContentEnabled
        {
            get { return isContentEnabled; }
            set
            {
                if (isContentEnabled == value)
                {
                    return;
                }

                isContentEnabled = value;
                NotifyPropertyChanged(isContentEnabledEventArgs);
            }
        }

        /// <summary>
        /// The attribute binds this method to the APPLICATION_CLOSING mediator message, and it
        /// receives the CancelEventArgs carried by that message.
        /// </summary>
        [MediatorMessageSink("APPLICATION_CLOSING")]
        protected virtual void OnApplicationClosing(CancelEventArgs closingArg) { }

        /// <summary>
        /// Called inside the try block of the sensor-selection handler after enablement is
        /// recomputed; the sensor argument is passed straight from the event.
        /// </summary>
        protected abstract void OnSensorSelected(Sensor sensor);

        protected abstract void OnProjectChanged(Project project);
    }
}
