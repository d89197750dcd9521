using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.ComponentModel;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.Dialogs;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using ALVATRO.Modules.Settings.Extensibility;

namespace ALVATRO.Modules.Settings.WorkItems.Root.Screens.Settings
{
    /// <summary>
    /// Defines a view model for the settings dialog.
    /// </summary>
    /// <seealso cref="ViewModel{ISettingsController}"/>
    /// <seealso cref="IDialogViewModel"/>
    public class SettingsViewModel : ViewModel<ISettingsController>, IDialogViewModel, IDisposable
    {
        private const string ResourceKey = "http://zallanex-electric.com/2017/modules/settings/settings";
        private const string HasChangesProperty = "HasChanges";
        private readonly IExtensionPoint<ISettingsCategory> extension;
        private readonly ObservableCollection<ISettingsCategory> settings = new ObservableCollection<ISettingsCategory>();
        private readonly IExtensionPoint<ISettingsOptions> options;
        private readonly ILocalizationProvider localization;
        private ISettingsCategory selected;
        private bool hasChanges;
        private ISettingsOptions current;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        /// <param name="extension">The settings categories extension.</param>
        /// <param name="options">The settings options extension.</param>
        /// <param name="localization">The localization provider.</param>
        /// <param name="controller">The controller.</param>
        public SettingsViewModel(IExtensionPoint<ISettingsCategory> extension, IExtensionPoint<ISettingsOptions> options, ILocalizationProvider localization, ISettingsController controller)
            : base(controller)
        {
            Requires.NotNull(extension, nameof(extension));
            Requires.NotNull(options, nameof(options));
            Requires.NotNull(localization, nameof(localization));

            this.extension = extension;
            this.options = options;
            this.localization = localization;
            this.Initialize();
        }

        /// <summary>
        /// Occurs when view should close.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Gets the settings observable collection.
        /// </summary>
        public ObservableCollection<ISettingsCategory> Settings
        {
            get { return this.settings; }
        }

        /// <summary>
        /// Gets or sets selected view model.
        /// </summary>
        public ISettingsCategory Selected
        {
            get { return this.selected; }
            set
            {
                this.selected = value;
                // Storing the type on the controller lets the next dialog reopen on the same page.
                // A null selection clears it.
                this.Controller.LastSelectedType = this.selected?.GetType();
                this.OnPropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Gets a value indicating whether settings has been changed.
        /// </summary>
        public bool HasChanges
        {
            get { return hasChanges; }
            private set
            {
                this.hasChanges = value;
                this.OnPropertyChanged(HasChangesProperty);
                // The Apply command's availability depends on HasChanges, so it must be re-queried
                // on every change of the flag.
                this.Commands["Apply"].RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating current settings options.
        /// </summary>
        public ISettingsOptions Current
        {
            get { return current; }
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.Commands.Add("Reset", CommandModelFactory.Create<object>(this.OnResetCommandExecuted));
            this.Commands.Add("Apply", CommandModelFactory.Create<object>(this.OnApplyCommandCanExecute, this.OnApplyCommandExecuted));
            this.Commands.Add("Cancel", CommandModelFactory.Create<object>(this.OnCancelCommandExecuted));
            this.Commands.Add("OK", CommandModelFactory.Create<object>(this.OnOkCommandExecuted));
            this.options.Recomposed += this.OnOptionsRecomposed;
            this.PopulateOptions();
            this.extension.Recomposing += this.OnExtensionRecomposing;
            this.extension.Recomposed += this.OnExtensionRecomposed;
            this.PopulateSettings();
        }

        /// <summary>
        /// Handles options extension recomposition event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnOptionsRecomposed(object sender, RecomposeEventArgs<ISettingsOptions> e)
        {
            // recompose dialog title/caption
            this.PopulateOptions();
        }

        /// <summary>
        /// Handles extension recomposing event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnExtensionRecomposing(object sender, RecomposeEventArgs<ISettingsCategory> e)
        {
            // Handlers are detached before the collection is cleared. Otherwise categories dropped
            // by recomposition would keep calling back into this view model.
            foreach (var settings in this.settings)
            {
                settings.PropertyChanged -= this.OnCategoryPropertyChanged;
            }

            this.settings.Clear();
            // After clearing, nothing is pending. Setting this also disables Apply until
            // PopulateSettings recomputes the flag.
            this.HasChanges = false;
        }

        /// <summary>
        /// Handles extension recomposed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnExtensionRecomposed(object sender, RecomposeEventArgs<ISettingsCategory> e)
        {
            this.PopulateSettings();
        }

        /// <summary>
        /// Populates static settings.
        /// </summary>
        private void PopulateSettings()
        {
            var hasChanges = false;
            ISettingsCategory selected = null;
            // Pages are shown in ascending Order. A duplicate Order keeps the extension's own
            // sequence because OrderBy is stable.
            foreach (var viewModel in this.extension.OrderBy(c => c.Order))
            {
                this.settings.Add(viewModel);
                viewModel.PropertyChanged += this.OnCategoryPropertyChanged;
                // The previous selection is matched by runtime type, not by instance, so it
                // survives recomposition and reopening. If two categories share a type, the last
                // one wins.
                if (viewModel.GetType() == this.Controller.LastSelectedType)
                {
                    selected = viewModel;
                }

                // Once one category reports changes, the rest are not asked.
                hasChanges = hasChanges || viewModel.HasChanges;
            }

            // If no category matches the remembered type, the first page is selected. With no
            // categories at all, the selection becomes null.
            this.Selected = selected ?? (this.settings.Count > 0 ? this.settings[0] : null);
            this.HasChanges = hasChanges;
        }

        /// <summary>
        /// Handles settings category property changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCategoryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only HasChanges notifications matter here.
            if (e.PropertyName == HasChangesProperty)
            {
                // The flag is recomputed across all categories, because one category clearing its
                // changes does not mean the others have none.
                var hasChanges = false;
                foreach (var settings in this.settings)
                {
                    hasChanges = hasChanges || settings.HasChanges;
                }

                this.HasChanges = hasChanges;
            }
        }

        /// <summary>
        /// Handles reset command execute event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnResetCommandExecuted(object sender, ExecutedEventArgs<object> e)
        {
            // Nothing is reset unless the controller confirms. Reset does not apply or close;
            // categories report any resulting changes through HasChanges.
            if (this.Controller.CheckReset())
            {
                foreach (var settings in this.settings)
                {
                    settings.Reset();
                }
            }
        }

        /// <summary>
        /// Handles apply command execute event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnApplyCommandExecuted(object sender, ExecutedEventArgs<object> e)
        {
            this.Apply();
        }

        /// <summary>
        /// Validates and applies the changed settings.
        /// </summary>
        /// <returns>True if the changes were applied; otherwise, false.</returns>
        private bool Apply()
        {
            // Validation runs over every changed category before any Apply call. If one category
            // fails, none is applied, so settings are never left half saved.
            var updated = new System.Collections.Generic.List<ISettingsCategory>();
            foreach (var settings in this.settings)
            {
                if (settings.HasChanges)
                {
                    updated.Add(settings);
                    string message;
                    if (!settings.Validate(out message))
                    {
                        // Selecting the failing category brings its page into view before the
                        // error is shown. That also records its type as the last selected one.
                        this.Selected = settings;
                        this.Controller.ShowError(message);
                        // Returning false stops OK from closing the dialog, so the user can
                        // correct the input.
                        return false;
                    }
                }
            }

            // Only categories that had changes and passed validation are applied. Unchanged
            // categories are not touched.
            foreach (var settings in updated)
            {
                settings.Apply();
            }

            return true;
        }
        /// <summary>
        /// Handles apply command can execute event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnApplyCommandCanExecute(object sender, CanExecuteEventArgs<object> e)
        {
            // Apply is enabled only while some category has unsaved changes.
            e.CanExecute = this.HasChanges;
        }

        /// <summary>
        /// Handles cancel command execute event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCancelCommandExecuted(object sender, ExecutedEventArgs<object> e)
        {
            // Cancel closes without applying anything.
            this.OnClosed();
        }

        /// <summary>
        /// Handles ok command execute event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnOkCommandExecuted(object sender, ExecutedEventArgs<object> e)
        {
            // OK closes only when every changed category validated and was applied.
            if (this.Apply())
            {
                this.OnClosed();
            }
        }

        /// <summary>
        /// Populates options.
        /// </summary>
        private void PopulateOptions()
        {
            // A fresh instance is built on each recomposition, so values from removed option
            // plug-ins do not linger.
            var options = new SettingsOptions();
            foreach (var option in this.options)
            {
                // For each field, the first plug-in that supplies a non-null value wins. Later
                // plug-ins cannot override it.
                options.Title = options.Title ?? option.Title;
                options.Caption = options.Caption ?? option.Caption;
                options.ShowReset = options.ShowReset ?? option.ShowReset;
                options.ShowInToolbar = options.ShowInToolbar ?? option.ShowInToolbar;
            }

            // Localized defaults fill any title or caption that no plug-in supplied.
            options.Title = options.Title ?? this.localization.GetLocalizedData(ResourceKey, "Title");
            options.Caption = options.Caption ?? this.localization.GetLocalizedData(ResourceKey, "Caption");
            // The Reset button is shown unless some plug-in turns it off.
            options.ShowReset = options.ShowReset ?? true;
            // Current has no setter, so the change notification below is what makes bindings pick
            // up the new options.
            this.current = options;
            this.OnPropertyChanged("Current");
        }

        /// <summary>
        /// Request to close the view.
        /// </summary>
        /// <returns>
        /// True if view was closed; otherwise, false.
        /// </returns>
        public bool Close()
        {
            // Close always succeeds. It does not check for or apply pending changes.
            this.OnClosed();
            return true;
        }

        /// <summary>
        /// Raises the <see cref="Closed"/> event.
        /// </summary>
        private void OnClosed()
        {
            Event.Raise(this.Closed, this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting
        /// unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached so the extension points do not keep this view model alive
            // after disposal.
            this.options.Recomposed -= this.OnOptionsRecomposed;
            this.extension.Recomposing -= this.OnExtensionRecomposing;
            this.extension.Recomposed -= this.OnExtensionRecomposed;
            foreach (var settings in this.settings)
            {
                settings.PropertyChanged -= this.OnCategoryPropertyChanged;
                // Each category is told the dialog has closed. Its handler is detached first, so
                // anything it raises while closing is ignored here.
                settings.OnClosed();
            }
        }
    }
}
