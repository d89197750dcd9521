/*
 * Drives the on/off state of a green LED from two inputs: mediator messages and parameter-change
 * events. SET_GREEN_LED switches the LED straight from an echo value. TARGET_HAS_MOVED_O1 and
 * changes to selected parameters both lead to UpdateGreenLEDState. That method checks the current
 * sensor's first output and detection mode, then uses the shared CurrentPosition to decide. Every
 * LED write goes through the UI dispatcher so that bound views are notified on the UI thread.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class GreenLEDViewModel : ViewModelBase
    {
        /// <summary>
        /// Built once from the property expression and reused for every GreenLEDState notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs greenLEDStateEventArgs =
           ObservableHelper.CreateArgs<GreenLEDViewModel>(x => x.GreenLEDState);

        private LedState greenLEDState;

        [ImportingConstructor]
        public GreenLEDViewModel(IMessageBoxService msgBoxService, IParameterService paramService,
            IProjectService projectService, ILogService logService)
            : base(msgBoxService, logService)
        {
            ParameterService = paramService;
            ProjectService = projectService;

            // Registering with the mediator lets it route the two MediatorMessageSink methods
            // below to this instance.
            Mediator.Instance.Register(this);

            paramService.ParameterChanged += OnParamServiceParameterChanged;
        }

        private IParameterService ParameterService { get; set; }

        private IProjectService ProjectService { get; set; }

        private void OnParamServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            // The re-evaluation is queued on the UI dispatcher without blocking whoever raised the
            // event.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                switch (e.Parameter.Address)
                {
                    // Only these parameter addresses can change the LED outcome, and any other
                    // address is ignored.
                    case ParameterId.TypeOfOutput1:
                    case ParameterId.SensorMode:
                    case ParameterId.EcholossLimit:
                    case ParameterId.EcholossState:
                    case ParameterId.PulseLength:
                    case ParameterId.UseFartherEchoes:
                    case ParameterId.TypeOfOutput2:
                        UpdateGreenLEDState();
                        break;
                }
            }, DispatcherPriority.Normal);
        }

        public LedState GreenLEDState
        {
            get
            {
                return greenLEDState;
            }

            set
            {
                // An unchanged value raises no PropertyChanged notification.
                if (value != greenLEDState)
                {
                    greenLEDState = value;
                    NotifyPropertyChanged(greenLEDStateEventArgs);
                }
            }
        }

        /// <summary>
        /// Holds the last area reported by TARGET_HAS_MOVED_O1 and is the input TreatGeneralSensor
        /// switches on.
        /// </summary>
        public TargetArea CurrentPosition { get; set; }

        [MediatorMessageSink("SET_GREEN_LED")]
        public void SetGreenLedAccordingEchoValue(int echoValue)
        {
            // Zero switches the LED off and any other value, including a negative one, switches it
            // on, bypassing the sensor-mode logic.
            if (echoValue == 0)
                SwitchOffGreenLED();
            else
                SwitchOnGreenLED();

            // After the reset, a later move message for None is equal to CurrentPosition and
            // triggers no update, while any other area does.
            CurrentPosition = TargetArea.None;
        }

        [MediatorMessageSink("TARGET_HAS_MOVED_O1")]
        public void TargetHasMoved(TargetArea newPosition)
        {
            // This runs on a pool task, and a repeated position is skipped, so only a real move
            // re-evaluates the LED.
            Task.Factory.StartNew(() =>
            {
                if (newPosition != CurrentPosition)
                {
                    CurrentPosition = newPosition;
                    UpdateGreenLEDState();
                }
            });
        }

        private void SwitchOnGreenLED()
        {
            // Invoke is synchronous, so the caller waits until the UI thread has applied the
            // state.
            UIDispatcherHelper.Invoke(() => GreenLEDState = LedState.LightOn);
        }

        private void SwitchOffGreenLED()
        {
            UIDispatcherHelper.Invoke(() => GreenLEDState = LedState.LightOff);
        }

        private void UpdateGreenLEDState()
        {
            // With no current sensor the LED keeps its previous state.
            if (ProjectService.HasCurrentSensor)
            {
                var sensor = ProjectService.CurrentProject.CurrentSensor;
                // Only the first output decides between the discrete path and the general path.
                if (sensor.Outputs[0] is DiscreteOutput)
                    TreatDiscreteSensor();
                else
                    TreatGeneralSensor();
            }
        }

        private void TreatDiscreteSensor()
        {
            // Reflex always lights the LED, and the other three listed modes defer to the target
            // position. Any unlisted mode leaves the LED unchanged.
            switch (ParameterService.GetCurrentSensorMode())
            {
                case SensorDetectionMode.Proxi:
                    TreatGeneralSensor();
                    break;
                case SensorDetectionMode.Window:
                    TreatGeneralSensor();
                    break;
                case SensorDetectionMode.Reflex:
                    SwitchOnGreenLED();
                    break;
                case SensorDetectionMode.Hysteresis:
                    TreatGeneralSensor();
                    break;
            }
        }

        private void TreatGeneralSensor()
        {
            // None and Other switch the LED off, and unlisted areas switch it on. For example, if
            // the area is BetweenDeadbandAndForeground and UseFartherEchoes reads "1", the LED
            // goes off. It goes on only when that parameter exists and reads exactly "0".
            switch (CurrentPosition)
            {
                case TargetArea.None:
                    SwitchOffGreenLED();
                    break;
                case TargetArea.Other:
                    SwitchOffGreenLED();
                    break;
                case TargetArea.BetweenDeadbandAndForeground:
                    if (ParameterService.ParameterExists(ParameterId.UseFartherEchoes)
                        && ParameterService.ReadParameter(ParameterId.UseFartherEchoes) == "0")
                        SwitchOnGreenLED();
                    else
                        SwitchOffGreenLED();
                    break;
                default:
                    SwitchOnGreenLED();
                    break;
            }
        }
    }
}
