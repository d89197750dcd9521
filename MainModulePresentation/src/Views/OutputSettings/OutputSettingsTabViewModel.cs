/*
 * Builds the output settings tab. It creates child view models for the output function, one
 * echo-loss view model, and separate output 1 and output 2 instances for pulse length, average
 * response time and delays, all sharing the injected services. The constructor also subscribes to
 * ParameterChanged. When sutBrickService has a SutConnect, the handler matches the changed address
 * against parameter ids exposed by those children and increments the matching product counter by
 * one. The OnSensorSelected and OnProjectChanged overrides drive the tab's IsSelected and
 * IsEnabled flags.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Threading;
using MainModulePresentation.Helper;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.OutputSettings
{
    [CLSCompliant(false)]
    public class OutputSettingsTabViewModel : MainModulePresentation.ViewModel.SettingTabViewModelBase
    {
        IParameterService ParameterService { get; set; }
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="msgBoxService">messagebox service</param>
		/// <param name="projectService">Interface for manipulating projects</param>
		/// <param name="paramService">Interface for managing changes of parameters</param> 
		[ImportingConstructor]
		public OutputSettingsTabViewModel(Cinch.IMessageBoxService msgBoxService, 
            IProjectService projectService, 
            IParameterService paramService,
            IUserSettingService userSettingService,
            ICommunicationService communicationService,
            MainModulePresentation.Service.IViewModelResolver viewModelResolver,
            IParametersService TSFparametersService,
            MainModulePresentation.Service.ILogService logService,
            ISutBrickService sutBrickService)
			: base(msgBoxService, projectService, communicationService, viewModelResolver,logService)
        {
            // help file
            HelpPage = "3_output_setting";

            // Output Function
            OutputFunction = new FunctionViewModel(projectService, paramService, userSettingService, msgBoxService, logService);

            // Pulse Length
			PulseLength1 = new PulseLengthViewModel(outputId:1,projectService:projectService,paramService:paramService,userSettingService:userSettingService,TSFparametersService:TSFparametersService, msgBoxService:msgBoxService, logService:logService);
			// The second pulse-length instance differs only in outputId: 2. PulseLengthViewModel
			// throws for any id other than 1 or 2.
			PulseLength2 = new PulseLengthViewModel(outputId: 2, projectService: projectService, paramService: paramService, userSettingService: userSettingService, TSFparametersService: TSFparametersService, msgBoxService: msgBoxService, logService: logService);

            // Average Response Time
            AverageResponseTime1 = new AverageViewModel(outputId:1,projectService:projectService,paramService:paramService,userSettingService:userSettingService,TSFparametersService:TSFparametersService, msgBoxService: msgBoxService, logService: logService);
		    // Output 2 has its own average instance, and its AverageParameterId is the one tested
		    // for output 2 in the counter handler below.
		    AverageResponseTime2 = new AverageViewModel(outputId:2, projectService:projectService, paramService:paramService, userSettingService:userSettingService, TSFparametersService:TSFparametersService, msgBoxService: msgBoxService, logService: logService);

        

            // Echolooss output
            EcholossOutput = new EcholossViewModel(projectService:projectService,paramService:paramService,userSettingService:userSettingService,msgBoxService:msgBoxService,TSFparametersService:TSFparametersService, logService: logService);


            // Time delays for UT, THRU-Beam, RETRO configurations
            Delays1 = new DelaysViewModel(outputId: 1, projectService:projectService,paramService:paramService,userSettingService:userSettingService,msgBoxService:msgBoxService,TSFparametersService:TSFparametersService, logService: logService);
            // The on and off delay ids of both Delays instances all feed the same delay counter
            // below.
            Delays2 = new DelaysViewModel(outputId: 2, projectService:projectService,paramService:paramService,userSettingService:userSettingService,msgBoxService:msgBoxService, TSFparametersService: TSFparametersService, logService: logService);

            // The handler runs directly in the event, not through the dispatcher. It reads the
            // child view models' ids on each call, so it relies on the children assigned above.
            paramService.ParameterChanged += (sender, args) =>
            {
                // Without a SutConnect, parameter changes update no counters at all.
                if (sutBrickService.SutConnect != null)
                {
                    // The groups are separate if statements, not else-if. Each change is tested
                    // against every group, and each matching group adds 1 to its own counter.
                    if (args.Parameter.Address == this.OutputFunction.TypeOfOutput1
                        || args.Parameter.Address == this.OutputFunction.TypeOfOutput2)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductOutputFunctionCounter, 1);
                    }

                    // Either output's pulse-length address counts toward the single pulse-length
                    // product counter.
                    if (args.Parameter.Address == this.PulseLength1.PulseLengthParameterId
                        || args.Parameter.Address == this.PulseLength2.PulseLengthParameterId)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductPulseLenghtCounter, 1);
                    }

                    // The echo-loss counter covers three addresses: the limit and the echo-loss
                    // state of each output.
                    if (args.Parameter.Address == this.EcholossOutput.EcholossLimitParameterId
                        || args.Parameter.Address == this.EcholossOutput.EcholossStateO1ParameterId
                        || args.Parameter.Address == this.EcholossOutput.EcholossStateO2ParameterId)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductLossOfEchoesCounter, 1);
                    }

                    // A change to any of the four delay parameters (on and off for outputs 1 and
                    // 2) increments the delay counter once.
                    if (args.Parameter.Address == this.Delays1.DelayOnParameterId
                        || args.Parameter.Address == this.Delays1.DelayOffParameterId
                        || args.Parameter.Address == this.Delays2.DelayOnParameterId
                        || args.Parameter.Address == this.Delays2.DelayOffParameterId)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductDelayCounter, 1);
                    }

                    // The address test comes first, so the current sensor's outputs are read only
                    // for average parameter changes. For output 2, HasDualOutput is checked before
                    // ElementAt(1). For example, an output 1 average change is counted only when
                    // the sensor's first output is an AnalogOutput.
                    if ((args.Parameter.Address == this.AverageResponseTime1.AverageParameterId
                            && projectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is AnalogOutput)
                        || (args.Parameter.Address == this.AverageResponseTime2.AverageParameterId
                            && projectService.CurrentProject.CurrentSensor.HasDualOutput
                            && projectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1) is AnalogOutput))
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductAverageCounter, 1);
                    }
                }
            };
		}

		/// <summary>
		/// Sensor selected changed.
		/// </summary>
		/// <param name="sensor">
		/// Current sensor.
		/// </param>
		protected override void OnSensorSelected(Sensor sensor)
		{
            // The update is queued through UIDispatcherHelper at Normal priority. The lambda
            // captures the sensor argument.
            UIDispatcherHelper.InvokeAsync(
                () =>
                {
                    try
                    {
                        // A non-null sensor both selects and enables the tab. A null sensor clears
                        // both flags.
                        this.IsSelected = (sensor != null);
                        this.IsEnabled = (sensor != null);
                    }
					catch (Exception e)
					{
						// An exception inside the queued action is logged and passed to
						// TreatException, so it does not escape the dispatcher callback.
						Logger.Error(2, "Outputsettings VM OnSensorSelected", null, e);
						TreatException(e);
					}
                },
                DispatcherPriority.Normal
            );
        }

		/// <summary>
		/// Project changed.
		/// </summary>
		/// <param name="project">
		/// Current project
		/// </param>
		protected override void OnProjectChanged(Project project)
		{
			// Disable tab if no project
			this.IsEnabled = (project != null) && project.CurrentSensor != null;
				}

        #region OutputSettings

        /// <summary>
        /// An Output Function View model.
        /// </summary>
        public FunctionViewModel OutputFunction { get; set; }


		#region Echoloss Output
		/// <summary>
		/// Representing the Echoloss display and states.
		/// </summary>
		public EcholossViewModel EcholossOutput { get; set; }
		#endregion

		#region Delays
		/// <summary>
		/// An Delays View Model ( output 1).
		/// </summary>
		public DelaysViewModel Delays1 { get; set; }

		/// <summary>
		/// An Delays View Model ( output 2).
		/// </summary>
		public DelaysViewModel Delays2 { get; set; }
        #endregion

        #region Pulse Length
        /// <summary>
        /// gets and sets the Pulse Length View Model ( output 1)
        /// </summary>
        public PulseLengthViewModel PulseLength1 { get; set; }


        /// <summary>
        /// gets and sets the Pulse Length View Model ( output 2)
        /// </summary>
        public PulseLengthViewModel PulseLength2 { get; set; }
        #endregion

        #region Average Response Time 
        /// <summary>
        /// Gets or sets The Average view model ( output 1)
        /// </summary>
        public AverageViewModel AverageResponseTime1 { get; set; }

        /// <summary>
        /// Gets or sets The Average view model ( output 2)
        /// </summary>
        public AverageViewModel AverageResponseTime2 { get; set; }
        #endregion

        #endregion
    }
}
