/*
 * Wraps the help panel view model from the HelpPanel namespace so the shell can host it. The
 * constructor builds the inner view model from the injected services, then broadcasts the first
 * help page key so the panel opens on that page.
 */
namespace MainModulePresentation
{
    using System;
    using Cinch;
    using MainModulePresentation.HelpPanel;
    using MainModulePresentation.Service;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using ALVATRO.ToolPattern.Controllers;
    using ALVATRO.ToolPattern.Presentation.ViewModels;

    [System.CLSCompliant(false)]
    public class HelpPanelViewModel : ALVATRO.ToolPattern.Presentation.ViewModels.ViewModel
    {
        /// <summary>
        /// Help page key broadcast once at construction; tabs later send their own HelpPage through
        /// the same message.
        /// </summary>
        public const string InitialHelpPage = "1_sensor_selection";

        public HelpPanelViewModel(IController controller, IMessageBoxService msgBoxService, IUserSettingService userSettings, IUIVisualizerService visualizerService, HelpService helpService, ILogService logService)
            :
            base(controller)
        {
            this.Initialize();
            this.HelpViewModel = new MainModulePresentation.HelpPanel.HelpPanelViewModel(msgBoxService, visualizerService, helpService, userSettings, logService);
            // Sent after HelpViewModel is assigned. Every mediator colleague listening on
            // SHOW_HELP_IN_PANEL receives the key, the same message MainViewModel sends when the
            // current tab changes.
            Mediator.Instance.NotifyColleagues("SHOW_HELP_IN_PANEL", InitialHelpPage);
        }

        public MainModulePresentation.HelpPanel.HelpPanelViewModel HelpViewModel { get; set; }
    }
}
