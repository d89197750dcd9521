/*
 * Keeps the help panel's current page descriptor and replaces it in response to mediator messages
 * and application language changes. The "SHOW_HELP_IN_PANEL" message loads a new page by id, and
 * "REFRESH_HELP_PAGE" rebuilds the current page so its sensor flags are current again. A language
 * change keeps the same page and refreshes only its Language. Each path assigns CurrentUrl, and
 * the view is notified of the change through property-changed notification.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.HelpPanel
{
    /// <summary>
    /// ViewModel of the help panel.
    /// </summary>
    /// <seealso cref="MainModulePresentation.ViewModel.ViewModelBase" />
    [CLSCompliant(false)]
    public class HelpPanelViewModel : ViewModelBase
    {
        private IUIVisualizerService uiService;
        private HelpService helpService;
        private IUserSettingService userSettingService;
        private HelpPageDescriptor currentUrl;

        #region properties

        /// <summary>
        /// Created once and reused on every notification, so a new event-args object is not
        /// allocated on each set.
        /// </summary>
        private static readonly PropertyChangedEventArgs currentUrlEventArgs = ObservableHelper.CreateArgs<HelpPanelViewModel>(x => x.CurrentUrl);

        public HelpPageDescriptor CurrentUrl
        {
            get
            {
                return this.currentUrl;
            }

            set
            {
                // Compares references, so assigning the same descriptor object again raises no
                // notification even if its properties were changed in place.
                if (this.currentUrl == value)
                {
                    return;
                }

                this.currentUrl = value;
                this.NotifyPropertyChanged(currentUrlEventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpPanelViewModel"/> class.
        /// </summary>
        /// <param name="msgBoxService">Pop up windows service.</param>
        /// <param name="logService">Log service.</param>
        /// <param name="uiService">User interface designer.</param>
        /// <param name="helpService">Help service.</param>
        /// <param name="userSettings">User Settings Service.</param>
        public HelpPanelViewModel(
            IMessageBoxService msgBoxService,
            IUIVisualizerService uiService,
            HelpService helpService,
            IUserSettingService userSettings,
            ILogService logService)
            : base(msgBoxService, logService)
        {
            this.uiService = uiService;
            this.helpService = helpService;

            // Subscribed for the lifetime of this view model; the handler does nothing until a
            // page has been shown.
            userSettings.ApplicationLanguageChanged += this.OnUserSettingsApplicationLanguageChanged;
            this.userSettingService = userSettings;

            // Register the methods listening for actions
            Mediator.Instance.Register(this);
        }

        private void OnUserSettingsApplicationLanguageChanged(object sender, ApplicationLanguageArgs e)
        {
            if (this.CurrentUrl != null)
            {
                this.UpdateHelpLanguage(this.CurrentUrl);
            }
        }

        /// <summary>
        /// Changes the current descriptor in place, so the descriptor keeps its page id, URI and
        /// sensor flags and only its Language is replaced.
        /// </summary>
        private void UpdateHelpLanguage(HelpPageDescriptor anUrl)
        {
            var desc = anUrl;
            // Builds a separate descriptor only to read the current language from it; its other
            // values are discarded.
            var tmpDesc = this.helpService.GetHtmlPageUrl("dummy");
            desc.Language = tmpDesc.Language;
            // Setting null first is needed because desc is the same object already held; without
            // it, the reference check in the setter would suppress the notification and the view
            // would not reload.
            this.CurrentUrl = null;
            this.CurrentUrl = desc;
        }

        /// <summary>
        /// Rebuilds the descriptor from the stored PageId, so it picks up the current sensor state
        /// and language. Nothing happens if no page has been shown yet.
        /// </summary>
        [MediatorMessageSink("REFRESH_HELP_PAGE")]
        public void RefreshCurrentPage(object dummy)
        {
            if (this.CurrentUrl != null)
            {
                this.CurrentUrl = this.helpService.GetHtmlPageUrl(this.CurrentUrl.PageId);
            }
        }

        /// <summary>
        /// Runs when a "SHOW_HELP_IN_PANEL" message arrives, because the constructor registered
        /// this instance with the mediator; the message payload is the page id.
        /// </summary>
        [MediatorMessageSink("SHOW_HELP_IN_PANEL")]
        public void ShowHelpInPanel(string page)
        {
            try
            {
                this.CurrentUrl = this.helpService.GetHtmlPageUrl(page);
            }
            catch (Exception ex)
            {
                // A failure while building the descriptor is logged and handled here, and
                // CurrentUrl keeps its previous value.
                Logger.Error(2, nameof(this.ShowHelpInPanel), null, ex);
                TreatException(ex);
            }
        }
    }
}
