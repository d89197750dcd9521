/*
 * Binds the J1939 bus-speed selection to parameter index 181 and declares the protocol panel's
 * code-behind. The selectable list holds every J1939_BusSpeedValue member, and the current choice
 * starts as Kbs250 without touching the service. Selecting a sensor refreshes visibility and loads
 * the stored speed through CurrentJ1939BusSpeedStateValue, whose setter notifies the UI and writes
 * any changed value back as an integer string. The default command applies the service default and
 * reloads it the same way, and parameter changes only refresh ShowParamPanel.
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
    public class J1939_ProtocolViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared argument objects reused by every PropertyChanged raised for these three
        /// properties.
        /// </summary>
        private static readonly PropertyChangedEventArgs busSpeedStateValuesEventArgs = ObservableHelper.CreateArgs<J1939_ProtocolViewModel>(x => x.BusSpeedStateValues);
        private static readonly PropertyChangedEventArgs currentJ1939BusSpeedStateValueEventArgs = ObservableHelper.CreateArgs<J1939_ProtocolViewModel>(x => x.CurrentJ1939BusSpeedStateValue);
        private static readonly PropertyChangedEventArgs showParamPanelEventArgs = ObservableHelper.CreateArgs<J1939_ProtocolViewModel>(x => x.ShowParamPanel);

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
        /// Index used for every exists, read, write and default call on the bus speed; only the
        /// constructor assigns it, to 181.
        /// </summary>
        public int J1939BusSpeedParamIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores the parameter and project services before any handler or command can use them,
        /// and starts with the panel hidden.
        /// </summary>
        public J1939_ProtocolViewModel(IProjectService projectService,
                                            IParameterService paramService,
                                            IUserSettingService userSettingService,
                                            IMessageBoxService msgBoxService,
                                            IParametersService TSFparametersService,
                                            ILogService logService
                                            ) : base(msgBoxService, logService)
        { 
            this.J1939BusSpeedParamIndex = 181;

            ParameterService = paramService;
            this.ProjectService = projectService;
            this.ShowParamPanel = false;

            // All bus-speed members as boxed objects, ordered as Enum.GetValues returns them.
            this.BusSpeedStateValues = System.Enum.GetValues(typeof(J1939_BusSpeedValue)).Cast<object>().ToList();
            // This sets the field directly, so an existing parameter 181 is not written
            // during construction.
            this.currentJ1939BusSpeedStateValue = J1939_BusSpeedValue.Kbs250;         

            #region add event handlers

            // Refreshes only visibility for any changed parameter; the current speed is left as
            // is.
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
                    // Without a sensor nothing is refreshed or read.
                    if (args.Sensor != null)
                    {
                        this.UpdateVisibilityPanelView();
                        if (ParameterService.ParameterExists(this.J1939BusSpeedParamIndex))
                        {
                            // Stored text such as "3" is parsed and cast to the member with value
                            // 3; a value outside the enum's members still casts without error. The
                            // setter writes it back only if it differs from the current field.
                            this.CurrentJ1939BusSpeedStateValue = (J1939_BusSpeedValue)(int.Parse(ParameterService.ReadParameter(this.J1939BusSpeedParamIndex)));
                        }
                    }
                }, DispatcherPriority.Normal);
            };

            #endregion

            #region Commands

            // The command can always run and ignores its argument.
            this.valueByDefault = new SimpleCommand<object, object>(x => CanExecuteValueByDefaultCommand, x => ExecuteValueByDefaultCommand());

            #endregion                             
        }

        #region Methods

        private void UpdateVisibilityPanelView()
        {
            // Visibility comes straight from the parameter service, and the setter only notifies
            // on an actual change.
            ShowParamPanel = ParameterService.isVisibility_PanelView_J1939Bus();
        }

        #endregion

        #region Properties

        private List<object> busSpeedStateValues;
       public  List<object> BusSpeedStateValues
        {
            get
            {
                return this.busSpeedStateValues;
            }
            set
            {
                if (this.busSpeedStateValues == value)
                {
                    return;
                }

                this.busSpeedStateValues = value;
                this.NotifyPropertyChanged(busSpeedStateValuesEventArgs);
            }
        }

        private object currentJ1939BusSpeedStateValue;
        /// <summary>
        /// Object-typed so the bound selection can be one of the boxed items in
        /// BusSpeedStateValues.
        /// </summary>
        public object CurrentJ1939BusSpeedStateValue
        {
            get
            {
                return this.currentJ1939BusSpeedStateValue;
            }
            set
            {               
                // The field starts as Kbs250, so assigning that value first does nothing. An
                // equal value returns early and nothing is written.
                if (this.currentJ1939BusSpeedStateValue != null &&
                    this.currentJ1939BusSpeedStateValue.Equals(value))
                {
                    return;
                }

                this.currentJ1939BusSpeedStateValue = value;
                // Notification is raised before the write, and happens even when the parameter is
                // missing and nothing is written.
                this.NotifyPropertyChanged(currentJ1939BusSpeedStateValueEventArgs);

                if (ParameterService.ParameterExists(this.J1939BusSpeedParamIndex))
                {
                    // Unboxes the selection to int and stores it as decimal text.
                    ParameterService.WriteParameter(this.J1939BusSpeedParamIndex, ((int)value).ToString());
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
        /// Has no effect when parameter 181 is absent; otherwise the default is applied first and
        /// then read back through the property.
        /// </summary>
        private void ExecuteValueByDefaultCommand()
        {
            if (ParameterService.ParameterExists(this.J1939BusSpeedParamIndex))
            {
                ParameterService.ApplyDefaultValue(this.J1939BusSpeedParamIndex);
                this.CurrentJ1939BusSpeedStateValue = (J1939_BusSpeedValue)(int.Parse(ParameterService.ReadParameter(this.J1939BusSpeedParamIndex)));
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

    public partial class J1939_ProtocolView : SettingPanelViewItem
    {
        /// <summary>
        /// Code-behind that only builds the protocol panel's XAML content.
        /// </summary>
        public J1939_ProtocolView()
        {
            InitializeComponent();
        }
    }
}
