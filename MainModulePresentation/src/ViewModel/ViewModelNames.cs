using System;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// class to register all ViewModel name. Use to inject depencity
    /// </summary>
    [CLSCompliant(false)]
    public class ViewModelNames
    {
#region Constants
        /// <summary>
        /// Main Window ViewModel Name
        /// </summary>
        public const string MainWindowViewModel = "MainWindowViewModel";
        /// <summary>
        /// Selection ViewModel Name
        /// </summary>
        public const string SelectionViewModel = "SelectionViewModel";
        /// <summary>
        /// SettingsTabViewModel View Model name as registered in IoC.
        /// </summary>
        public const string SettingsTabViewModel = "SettingsTabViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string AnalyzerTabViewModel = "AnalyzerTabViewModel";
        /// <summary>
        /// View Model name for measure
        /// </summary>
        public const string MeasureViewModel = "MeasureViewModel";

        #region __String VM
        /// <summary>
        /// OutputSettingsViewModel View Model name as registered in IoC.
        /// </summary>
        public const string OutputSettingsViewModel = "OutputSettingsTabViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string DetectionSettingsViewModel = "DetectionSettingsTabViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string TeachMethodSettingsViewModel = "TeachMethodSettingsViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string AdvancedParametersViewModel = "AdvancedParametersViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string CAN_J1939_ParametersViewModel = "CAN_J1939_ParametersViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string NoiseParametersViewModel = "NoiseParametersViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphViewModel = "GraphViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphDeadbandViewModel = "GraphDeadbandViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphRangeViewModel = "GraphRangeViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphTargetViewModel = "GraphTargetViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphNearViewModel = "GraphNearViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphReflectorViewModel = "GraphReflectorViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphLEDViewModel = "GraphLEDViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GreenLEDViewModel = "GreenLEDViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string YellowLEDOutput1ViewModel = "YellowLEDOutput1ViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string YellowLEDOutput2ViewModel = "YellowLEDOutput2ViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphWiringImageViewModel = "GraphWiringImageViewModel";

        /// <summary>
        /// View Model name
        /// </summary>
        public const string MenuViewModel = "MenuViewModel";
        #endregion

#region __TEST ALVATRO__
        /// <summary>
        /// View Model name
        /// </summary>
        public const string UnitLabelViewModel = "UnitLabelViewModel";
#endregion

        /// <summary>
        /// View Model name
        /// </summary>
        public const string AboutPopupViewModel = "AboutPopupViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string LoadingViewModel = "LoadingViewModel";

        #region __TEST ALVATRO__
        /// <summary>
        /// View Model name
        /// </summary>
        public const string RegistrationViewModel = "RegistrationViewModel";
        #endregion

        /// <summary>
        /// View Model name
        /// </summary>
        public const string ComPortSelectorWarningViewModel = "ComPortSelectorWarningViewModel";


        /// <summary>
        /// View Model name
        /// </summary>
        public const string ComPortSelectorViewModel = "ComPortSelectorViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string LogViewModel = "LogViewModel";
        /// <summary>
        /// View Model name
        /// </summary>
        public const string AboutLicenseAgreement = "AboutLicenseAgreement";

        /// <summary>
        /// View Model name
        /// </summary>
        public const string XXBoxUpdateViewModel = "XXBoxUpdateViewModel";

        /// <summary>
        /// View Model name
        /// </summary>
        public const string ChangeRefNameViewModel = "ChangeRefNameViewModel";

        /// <summary>
        /// View Model name
        /// </summary>
        public const string GraphModeSelector = "GraphModeSelector";

        /// <summary>
        /// View Model name
        /// </summary>
        public const string AnalyzerRecordPanel = "AnalyzerRecordPanelViewModel";

#endregion
    }
}
