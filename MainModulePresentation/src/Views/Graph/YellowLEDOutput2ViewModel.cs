/*
 * Drives the yellow LED for the sensor's second output, which is used only on sensors with dual
 * output. Like output 1, it binds the base to its own parameter ids and to index 2. It also
 * watches output 1's YellowLEDState: in complementary mode, every change there sets this LED to
 * the opposite state and broadcasts the O2 wiring image. Outside complementary mode the observer
 * callback does nothing, and the base handlers decide the LED.
 */
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    [System.CLSCompliant(false)]
    public class YellowLEDOutput2ViewModel : YellowLEDViewModelBase
    {
        /// <summary>
        /// Holds the observer registered on output 1 for as long as this view model holds the
        /// field.
        /// </summary>
        private Cinch.PropertyObserver<YellowLEDOutput1ViewModel> led1Observer;
        /// <summary>
        /// Kept so that UpdateLEDStates can work out the complementary state from output 1 on
        /// demand, and not only when output 1 changes.
        /// </summary>
        private YellowLEDOutput1ViewModel output1;

        public YellowLEDOutput2ViewModel(Cinch.IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, YellowLEDOutput1ViewModel led1ViewModel, ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            this.PulseLengthId = ParameterId.PulseLength2;
            this.DelaysOnId = ParameterId.DelaysOn2;
            this.DelaysOffId = ParameterId.DelaysOff2;
            this.ChangeOnId = ParameterId.ChangeOn2;
            this.ChangeOffId = ParameterId.ChangeOff2;
            this.EcholossLimitId = ParameterId.EcholossLimit2;
            this.EcholossStateId = ParameterId.EcholossState2;
            this.TypeOfOutputId = ParameterId.TypeOfOutput2;

            // The handler runs on each change of output 1's YellowLEDState. The complementary
            // check is made inside the handler, so the registration does not depend on the current
            // mode.
            led1Observer = new Cinch.PropertyObserver<YellowLEDOutput1ViewModel>(led1ViewModel).RegisterHandler(x => x.YellowLEDState, (vm) => { UpdateLedAccordingOutput1(vm); });
            output1 = led1ViewModel;
        }

        private void UpdateLedAccordingOutput1(YellowLEDOutput1ViewModel vm)
        {
            // Reads CurrentProject.CurrentSensor only after checking HasCurrentSensor.
            if (ProjectService.HasCurrentSensor && ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Complementary)
            {
                var newState = LedState.None;
                // Inverts output 1. LightOn gives LightOff with O2_NO, and LightOff gives LightOn
                // with O2_NC. Any other state, such as None, gives None and sends no wiring
                // message.
                switch (vm.YellowLEDState)
                {
                    case LedState.LightOn:
                        Cinch.Mediator.Instance.NotifyColleagues<DiscreteOutputCombinaison>("SET_WIRING_IMAGE", DiscreteOutputCombinaison.O2_NO);
                        newState = LedState.LightOff;
                        break;

                    case LedState.LightOff:
                        Cinch.Mediator.Instance.NotifyColleagues<DiscreteOutputCombinaison>("SET_WIRING_IMAGE", DiscreteOutputCombinaison.O2_NC);
                        newState = LedState.LightOn;
                        break;

                    default:
                        newState = LedState.None;
                        break;
                }

                // The assignment is handed to UIDispatcherHelper.Invoke instead of being made
                // directly in the observer callback.
                UIDispatcherHelper.Invoke(() => YellowLEDState = newState);
            }
        }



        protected override int OutputIndex
        {
            get
            {
                return 2;
            }
        }


        /// <summary>
        /// Requires a current sensor, because CurrentSensor is read without a HasCurrentSensor
        /// check. The LED is set even when the sensor has no dual output, but the wiring image is
        /// sent only for dual-output discrete sensors.
        /// </summary>
        protected override void SetLEDAndImageOpenState()
        {
            this.YellowLEDState = LedState.LightOff;
            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput && IsDiscretOutput())
            {
                Cinch.Mediator.Instance.NotifyColleagues<DiscreteOutputCombinaison>("SET_WIRING_IMAGE", DiscreteOutputCombinaison.O2_NO);
            }
        }

        protected override void SetLEDAndImageCloseState()
        {
            this.YellowLEDState = LedState.LightOn;
            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput && IsDiscretOutput())
            {
                Cinch.Mediator.Instance.NotifyColleagues<DiscreteOutputCombinaison>("SET_WIRING_IMAGE", DiscreteOutputCombinaison.O2_NC);
            }
        }


        /// <summary>
        /// With no sensor the LED becomes None, but a sensor without dual output leaves the LED as
        /// it was. Complementary mode takes its state from output 1 rather than from this output's
        /// own parameters, and modes outside the four cases leave the LED unchanged.
        /// </summary>
        protected override void UpdateLEDStates()
        {
            if (ProjectService.HasCurrentSensor)
            {
                if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                {
                    if (IsDiscretOutput())
                    {
                        switch (ParameterService.GetCurrentSensorMode2())
                        {
                            case SensorDetectionMode2.Window:
                                TreatWindowMode();
                                break;
                            case SensorDetectionMode2.Hysteresis:
                                TreatHysteresisMode();
                                break;
                            case SensorDetectionMode2.Complementary:
                                UpdateLedAccordingOutput1(output1);
                                break;
                            case SensorDetectionMode2.Proxi:
                                TreatProxiMode();
                                break;
                        }
                    }
                    else // Sensor not in Discret analog
                    {
                        TreatAnalogSensor();
                    }
                }
            }
            else
            {
                this.YellowLEDState = LedState.None;
            }
        }

    }
}
