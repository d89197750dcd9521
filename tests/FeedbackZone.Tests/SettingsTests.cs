/*
 * Drives SettingsViewModel with fake pages and a fake controller to check the settings dialog's
 * commands. Dialog registers the pages and one options entry under the controller's contracts,
 * adds English resources, and returns the view model together with the controller. This lets a
 * test script the reset confirmation and read the errors shown. Page records its Apply, Reset and
 * OnClosed calls and raises PropertyChanged for HasChanges, on which the Apply command's state
 * depends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using ALVATRO.Modules.Settings.Extensibility;
using ALVATRO.Modules.Settings.WorkItems.Root;
using ALVATRO.Modules.Settings.WorkItems.Root.Screens.Settings;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.WorkItems;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// CheckReset answers with ConfirmReset, and ShowError collects messages instead of displaying
    /// them.
    /// </summary>
    private class Controller : ISettingsController
    {
        public bool ConfirmReset;
        public readonly List<string> Errors = new List<string>();

        public WorkItem WorkItem => null;

        public Type LastSelectedType { get; set; }

        public bool CheckReset() => ConfirmReset;

        public void ShowError(string message) => Errors.Add(message);
    }

    private class Page : ISettingsCategory
    {
        public readonly List<string> Calls = new List<string>();
        public string Invalid;
        private bool hasChanges;

        public Page(int order) { Order = order; }

        public event PropertyChangedEventHandler PropertyChanged;

        public ILocalizedData Title => null;

        public ILocalizedData Description => null;

        public int Order { get; }

        public bool HasChanges
        {
            get => hasChanges;
            // Raising the event lets the view model re-evaluate whether any page has unsaved
            // changes.
            set { hasChanges = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HasChanges")); }
        }

        /// <summary>
        /// A null Invalid means the page passes; any other text becomes the validation message.
        /// </summary>
        public bool Validate(out string message) { message = Invalid; return Invalid == null; }

        /// <summary>
        /// Apply clears HasChanges itself, so after OK the dialog reports no pending changes.
        /// </summary>
        public void Apply() { Calls.Add("apply"); HasChanges = false; }

        public void Reset() => Calls.Add("reset");

        public void OnClosed() => Calls.Add("closed");
    }

    private static (SettingsViewModel, Controller) Dialog(params Page[] pages)
    {
        var manager = new ExtensibilityManager();
        var categories = manager.GetExtensionPoint<ISettingsCategory>(RootWorkItemController.CategoriesContract);
        var options = manager.GetExtensionPoint<ISettingsOptions>(RootWorkItemController.OptionsContract);
        manager.Register(new ExtensionCatalog(pages.Select(p => (IExtensionDefinition)new ExtensionDefinition(RootWorkItemController.CategoriesContract, () => p))
            .Append(new ExtensionDefinition(RootWorkItemController.OptionsContract, () => new SettingsOptions { ShowInToolbar = true, ShowReset = false })).ToArray()));
        var localization = new LocalizationProvider(new Dictionary<string, ResourceManager>
            { [SettingsController.ResourceKey] = new ResourceManager("ALVATRO.Modules.Settings.Resources.Settings", typeof(SettingsController).Assembly) },
            new[] { CultureInfo.GetCultureInfo("en") });
        var controller = new Controller();
        return (new SettingsViewModel(categories, options, localization, controller), controller);
    }

    [Fact]
    public void OkAppliesTheChangedPagesInOrderAndClosesTheDialog()
    {
        Page general = new Page(0), other = new Page(5);
        // Pages are passed with Order 5 first, yet are expected to be listed by Order, with the
        // lowest one selected.
        var (dialog, _) = Dialog(other, general);
        int closed = 0;
        dialog.Closed += (s, e) => closed++;

        Assert.Equal(new[] { general, other }, dialog.Settings);
        Assert.Same(general, dialog.Selected);
        Assert.Equal((true, false, "Settings"), (dialog.Current.ShowInToolbar, dialog.Current.ShowReset, dialog.Current.Title.Data));
        Assert.False(dialog.Commands["Apply"].CanExecute(null));

        general.HasChanges = true;
        Assert.True(dialog.Commands["Apply"].CanExecute(null));
        // OK applies only the changed page and raises Closed once. OnClosed reaches the page only
        // when the dialog is disposed.
        dialog.Commands["OK"].Execute(null);

        Assert.Equal(new[] { "apply" }, general.Calls);
        Assert.Empty(other.Calls);
        Assert.False(dialog.HasChanges);
        Assert.Equal(1, closed);
        dialog.Dispose();
        Assert.Equal("closed", general.Calls.Last());
    }

    [Fact]
    public void AFailedValidationAppliesNothingAndResetNeedsConfirmation()
    {
        Page first = new Page(0) { HasChanges = true }, second = new Page(1) { HasChanges = true, Invalid = "Out of range" };
        var (dialog, controller) = Dialog(first, second);
        int closed = 0;
        dialog.Closed += (s, e) => closed++;

        // The second page fails validation, so OK applies neither page. It selects the failing
        // page, records its type on the controller, shows its message and keeps the dialog open.
        dialog.Commands["OK"].Execute(null);
        Assert.Empty(first.Calls);
        Assert.Same(second, dialog.Selected);
        Assert.Equal(typeof(Page), controller.LastSelectedType);
        Assert.Equal(new[] { "Out of range" }, controller.Errors);
        Assert.Equal(0, closed);

        // Reset asks the controller first. If refused, nothing is reset. If confirmed, every page
        // is reset, including the invalid one.
        dialog.Commands["Reset"].Execute(null);
        Assert.Empty(first.Calls);
        controller.ConfirmReset = true;
        dialog.Commands["Reset"].Execute(null);
        Assert.Equal(new[] { "reset" }, first.Calls);
        Assert.Equal(new[] { "reset" }, second.Calls);
    }
}
