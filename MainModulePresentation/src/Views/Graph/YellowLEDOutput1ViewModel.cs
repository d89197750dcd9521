/*
 * Drives the yellow LED for the sensor's first output. It points the shared base at output 1's
 * parameter ids, reports index 1, and maps the output's open and closed states to LED off and on.
 * For discrete outputs, each state also broadcasts the matching O1 wiring image through the Cinch
 * mediator under the "SET_WIRING_IMAGE" message.
 */
using Cinch;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{

    [System.CLSCompliant(false)]
    public class YellowLEDOutput1ViewModel : YellowLEDViewModelBase
    {
        public YellowLEDOutput1ViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, Service.ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            // These ids tell the base class which output 1 parameters to read. The output 2 view
            // model fills the same slots with its own ids.
            PulseLengthId = ParameterId.PulseLength;
            DelaysOnId = ParameterId.DelaysOn;
            DelaysOffId = ParameterId.DelaysOff;
            ChangeOnId = ParameterId.ChangeOn;
            ChangeOffId = ParameterId.ChangeOff;
            EcholossLimitId = ParameterId.EcholossLimit;
            EcholossStateId = ParameterId.EcholossState;
            TypeOfOutputId = ParameterId.TypeOfOutput1;
        }


        protected override int OutputIndex
        {
            get
            {
                return 1;
            }
        }


        protected override void SetLEDAndImageOpenState()
        {
            this.YellowLEDState = LedState.LightOff;
            if (IsDiscretOutput())
            {
                // Sent only for a discrete output. Otherwise the LED changes but no wiring image
                // message goes out.
                Cinch.Mediator.Instance.NotifyColleagues<DiscreteOutputCombinaison>("SET_WIRING_IMAGE", DiscreteOutputCombinaison.O1_NO);
            }
        }

        protected override void SetLEDAndImageCloseState()
        {
            this.YellowLEDState = LedState.LightOn;
            if (IsDiscretOutput())
            {
                Cinch.Mediator.Instance.NotifyColleagues<DiscreteOutputCombinaison>("SET_WIRING_IMAGE", DiscreteOutputCombinaison.O1_NC);
            }
        }


        /// <summary>
        /// With no current sensor, the LED is cleared to None. With a discrete output, the sensor's
        /// detection mode picks the handler, and any mode outside the four cases leaves the LED
        /// unchanged. Every other output goes to the analog handler.
        /// </summary>
        protected override void UpdateLEDStates()
        {
            if (ProjectService.HasCurrentSensor)
            {
                if (IsDiscretOutput())
                {
                    switch (ParameterService.GetCurrentSensorMode())
                    {
                        case SensorDetectionMode.Window:
                            TreatWindowMode();
                            break;
                        case SensorDetectionMode.Hysteresis:
                            TreatHysteresisMode();
                            break;
                        case SensorDetectionMode.Reflex:
                            TreatReflexMode();
                            break;
                        case SensorDetectionMode.Proxi:
                            TreatProxiMode();
                            break;
                    }
                }
                else // Sensor not in Discret analog
                {
                    TreatAnalogSensor();
                }
            }
            else
            {
                this.YellowLEDState = LedState.None;
            }
        }
    }
}
