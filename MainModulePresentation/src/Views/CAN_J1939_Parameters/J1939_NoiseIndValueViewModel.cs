/*
 * Keeps the J1939 noise-indication choice in step with parameter index 186 through the parameter
 * service, and declares the matching panel's code-behind. On sensor selection the view model
 * re-checks panel visibility and, if the parameter exists, parses its stored text into
 * J1939_NoiseIndicationValue and assigns it through CurrentJ1939NoiseDecStateValue. That setter
 * notifies the UI and writes the number back, so reads, UI picks and the default command all share
 * one path. Handler work is posted through UIDispatcherHelper at Normal priority.
 */
using Cinch;
using MainModulePresentation.Control;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    [CLSCompliant(false)]
    public class J1939_NoiseIndValueViewModel : ViewModelBase
    {
        /// <summary>
        /// Built once for the type and reused by the setters below each time they raise
        /// PropertyChanged.
        /// </summary>
        private static readonly PropertyChangedEventArgs noiseIndicationStateValuesEventArgs = ObservableHelper.CreateArgs<J1939_NoiseIndValueViewModel>(x => x.NoiseIndicationStateValues);
        private static readonly PropertyChangedEventArgs currentJ1939NoiseDecStateValueEventArgs = ObservableHelper.CreateArgs<J1939_NoiseIndValueViewModel>(x => x.CurrentJ1939NoiseDecStateValue);
        private static readonly PropertyChangedEventArgs showParamPanelEventArgs = ObservableHelper.CreateArgs<J1939_NoiseIndValueViewModel>(x => x.ShowParamPanel);

        public IParameterService ParameterService
        {
            get;
            private set;
        }

        public IProjectService ProjectService
        {
            get;
            private set;
        }

        /// <summary>
        /// Parameter index for the exists, read, write and default calls; the constructor sets it
        /// to 186 and nothing shown changes it afterwards.
        /// </summary>
        public int J1939NoiseIndValueParamIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Services are stored before the handlers are attached, and ShowParamPanel starts false
        /// until a sensor selection or parameter change posts a visibility check.
        /// </summary>
        public J1939_NoiseIndValueViewModel(IProjectService projectService,
                                            IParameterService paramService,
                                            IUserSettingService userSettingService,
                                            IMessageBoxService msgBoxService,
                                            IParametersService TSFparametersService,
                                            ILogService logService
                                            ) : base(msgBoxService, logService)
        {
            this.J1939NoiseIndValueParamIndex = 186;

            ParameterService = paramService;
            this.ProjectService = projectService;
            this.ShowParamPanel = false;

            // Every enum member boxed as object, in the order Enum.GetValues returns, forming the
            // list of selectable values.
            this.NoiseIndicationStateValues = System.Enum.GetValues(typeof(J1939_NoiseIndicationValue)).Cast<object>().ToList();
            // This sets the field directly, so parameter 186 is not written here.
            this.currentJ1939NoiseDecStateValue = J1939_NoiseIndicationValue.MaximumProtection;
            

            #region add event handlers

            // A parameter change re-checks only panel visibility and does not re-read the selected
            // value; the posted work is not awaited.
            ParameterService.ParameterChanged += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    UpdateVisibilityPanelView();
                }, DispatcherPriority.Normal);
            };

            this.ProjectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    // A null sensor is ignored, so visibility and the selected value stay as they
                    // were.
                    if (args.Sensor != null)
                    {
                        this.UpdateVisibilityPanelView();
                        if (ParameterService.ParameterExists(this.J1939NoiseIndValueParamIndex))
                        {
                            // The stored text is parsed as an integer and cast to the enum, e.g.
                            // "2" gives the member whose value is 2; int.Parse throws on text that
                            // is not an integer. Assigning through the property also writes the
                            // number back when it differs from the field.
                            this.CurrentJ1939NoiseDecStateValue = (J1939_NoiseIndicationValue)(int.Parse(ParameterService.ReadParameter(this.J1939NoiseIndValueParamIndex)));
                        }
                    }
                }, DispatcherPriority.Normal);
            };

            #endregion

            #region Commands

            // Always executable; the command argument is ignored and the body is
            // ExecuteValueByDefaultCommand.
            this.valueByDefault = new SimpleCommand<object, object>(x => CanExecuteValueByDefaultCommand, x => ExecuteValueByDefaultCommand());

            #endregion   
        }

        #region Methods

        private void UpdateVisibilityPanelView()
        {
            // The parameter service alone decides visibility; the setter raises PropertyChanged
            // only when the result changes.
            ShowParamPanel = ParameterService.isVisibility_PanelView_J1939NoiseIndValue();
        }

        #endregion

        #region Properties

        private List<object> noiseIndicationStateValues;
        public List<object> NoiseIndicationStateValues
        {
            get
            {
                return this.noiseIndicationStateValues;
            }
            set
            {
                if (this.noiseIndicationStateValues == value)
                {
                    return;
                }

                this.noiseIndicationStateValues = value;
                this.NotifyPropertyChanged(noiseIndicationStateValuesEventArgs);
            }
        }

        private object currentJ1939NoiseDecStateValue;
        /// <summary>
        /// Typed as object so it holds the same boxed values as NoiseIndicationStateValues.
        /// </summary>
        public object CurrentJ1939NoiseDecStateValue
        {
            get
            {
                return this.currentJ1939NoiseDecStateValue;
            }
            set
            {               
                // The field starts as MaximumProtection, so assigning that value first does nothing.
                // Boxed enums compare equal only with the same type and value.
                if (this.currentJ1939NoiseDecStateValue != null &&
                    this.currentJ1939NoiseDecStateValue.Equals(value))
                {
                    return;
                }

                // The field and notification change before the write, so the UI shows the new
                // value even when the parameter does not exist and nothing is stored.
                this.currentJ1939NoiseDecStateValue = value;
                this.NotifyPropertyChanged(currentJ1939NoiseDecStateValueEventArgs);

                if (ParameterService.ParameterExists(this.J1939NoiseIndValueParamIndex))
                {
                    // The value is unboxed to int and stored as decimal text, e.g. a value of 1 is
                    // written as "1".
                    ParameterService.WriteParameter(this.J1939NoiseIndValueParamIndex, ((int)value).ToString());
                }
            }
        }

        SimpleCommand<object, object> valueByDefault;
        public SimpleCommand<object, object> ValueByDefault
        {
            get
            {
                return valueByDefault;
            }
        }
        private bool CanExecuteValueByDefaultCommand
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Applies the service default, then reads it back through the property so the field
        /// matches; the setter writes that same number again only if it differs from the current
        /// field.
        /// </summary>
        private void ExecuteValueByDefaultCommand()
        {
            if (ParameterService.ParameterExists(this.J1939NoiseIndValueParamIndex))
            {
                ParameterService.ApplyDefaultValue(this.J1939NoiseIndValueParamIndex);
                this.CurrentJ1939NoiseDecStateValue = (J1939_NoiseIndicationValue)(int.Parse(ParameterService.ReadParameter(this.J1939NoiseIndValueParamIndex)));
            }
        }

        private bool showParamPanel;
        public bool ShowParamPanel
        {
            get
            {
                return this.showParamPanel;
            }
            set
            {
                if (showParamPanel == value)
                {
                    return;
                }

                showParamPanel = value;
                NotifyPropertyChanged(showParamPanelEventArgs);
            }
        }
        #endregion
    }    

    public partial class J1939_NoiseIndValueView : SettingPanelViewItem
    { 
        /// <summary>
        /// Code-behind that only builds the panel's XAML content.
        /// </summary>
        public J1939_NoiseIndValueView()
        {
            InitializeComponent();
        }
    }
}
