/*
 * Exposes two linked integer editors and a command that resets both to their defaults. One editor
 * holds the number of interconnected sensors and the other holds the multiplexer sensor address.
 * The constructor creates each editor for its own parameter address and adds the other address to
 * its AssociatedParameters, so the two are tied to each other. The reset command works through
 * ParameterService and skips any address the service reports as missing.
 */
using System;
using System.ComponentModel;
using Cinch;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;
using MainModulePresentation.Service;

namespace MainModulePresentation.Views.DetectionSettings
{
    [CLSCompliant(false)]
    public class MultiplexerViewModel : ViewModel.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Parameters to display the number of sensor.
        /// </summary>
        private IntParameterUpDownEditorViewModel numberOfSensor;

        /// <summary>
        /// Parameters to display the address of sensor.
        /// </summary>
        private IntParameterUpDownEditorViewModel multiplexerAddress;

        /// <summary>
        /// Parameters to the number of sensor.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Parameter address for number of sensor.
        /// </summary>
        public int parameterIdInterconnectedSensor { get; private set; }

        /// <summary>
        /// Parameter address for multiplexer address.
        /// </summary>
        public int parameterIdSensorAddress { get; private set; }

        #endregion
        #region Constructors

        /// <summary>
        /// No events are subscribed here. The constructor only builds the two editors and the reset
        /// command, and stores paramService for that command.
        /// </summary>
        public MultiplexerViewModel(Cinch.IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            parameterIdInterconnectedSensor = ParameterId.MultiplexerInterconnectedSensor;
            parameterIdSensorAddress = ParameterId.MultiplexerSensorAddress;

            // Each editor lists the other's address as associated, which makes the link two-way:
            // NumberOfSensor carries the sensor address, and MultiplexerAddress carries the sensor
            // count.
            NumberOfSensor = new IntParameterUpDownEditorViewModel(parameterIdInterconnectedSensor, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            NumberOfSensor.AssociatedParameters.Add(parameterIdSensorAddress);

            MultiplexerAddress = new IntParameterUpDownEditorViewModel(parameterIdSensorAddress, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            MultiplexerAddress.AssociatedParameters.Add(parameterIdInterconnectedSensor);

            ParameterService = paramService;

            // CanExecute always returns true, so the reset command is always enabled.
            multiplexerByDefault = new SimpleCommand<Object, Object>(x => CanExecuteMultiplexerByDefaultCommand, x => ExecuteMultiplexerByDefaultCommand());
        }

        #endregion

        #region Properties

        static readonly PropertyChangedEventArgs numberOfSensorEventArgs = ObservableHelper.CreateArgs<MultiplexerViewModel>(x => x.NumberOfSensor);
        /// <summary>
        /// The setter writes the numberOfSensor field and raises PropertyChanged only on a real
        /// change. The constructor's first assignment replaces null, so it raises the event once.
        /// </summary>
        public IntParameterUpDownEditorViewModel NumberOfSensor
        {
            get { return numberOfSensor; }
            set
            {
                if (numberOfSensor == value)
                    return;

                numberOfSensor = value;
                NotifyPropertyChanged(numberOfSensorEventArgs);
            }
        }

        static readonly PropertyChangedEventArgs multiplexerAddressEventArgs = ObservableHelper.CreateArgs<MultiplexerViewModel>(x => x.MultiplexerAddress);
        /// <summary>
        /// Follows the same pattern for the multiplexerAddress field, notifying only when a
        /// different editor instance is assigned.
        /// </summary>
        public IntParameterUpDownEditorViewModel MultiplexerAddress
        {
            get { return multiplexerAddress; }
            set
            {
                if (multiplexerAddress == value)
                    return;

                multiplexerAddress = value;
                NotifyPropertyChanged(multiplexerAddressEventArgs);
            }
        }
        #endregion

        #region By default command

        private SimpleCommand<Object, Object> multiplexerByDefault;

        /// <summary>
        /// Gets the MultiplexerByDefault.
        /// </summary>
        public SimpleCommand<Object, Object> MultiplexerByDefault
        {
            get { return this.multiplexerByDefault; }
        }

        /// <summary>
        /// Returns true if MultiplexerByDefaultCommand can be executed
        /// </summary>
        private Boolean CanExecuteMultiplexerByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Executes the MultiplexerByDefaultCommand command
        /// </summary>
        private void ExecuteMultiplexerByDefaultCommand()
        {
            // Each address is checked separately, so a missing count parameter does not prevent
            // the address from being reset, and the reverse.
            if (ParameterService.ParameterExists(parameterIdInterconnectedSensor))
            {
                ParameterService.ApplyDefaultValue(parameterIdInterconnectedSensor);
            }
            if (ParameterService.ParameterExists(parameterIdSensorAddress))
            {
                ParameterService.ApplyDefaultValue(parameterIdSensorAddress);
            }
        }

        #endregion
    }
}
