/*
 * Checks the undo and redo toolbar buttons against the edit context of the screen active in the
 * Main region. Three edits are recorded on the activated screen, and the undo button lists only
 * the latest two. Choosing the older listed entry undoes both edits in order, and the redo button
 * then offers them back, newest-undone first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Data;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using JaldaVex.Business;
using JaldaVex.Utility.UndoRedo;
using Prism.Regions;
using Xunit;

public class UndoRedoButtonTests
{
    /// <summary>
    /// Activating this screen in the Main region is what gives the buttons an edit context to
    /// follow.
    /// </summary>
    private class Screen : IEditContextAware
    {
        public IEditContext EditContext { get; } = new JaldaVexEditContext();
    }

    private class Participant : IUndoRedoParticipant
    {
        public readonly List<string> Calls = new List<string>();

        public void Undo(object reference) => Calls.Add("undo " + reference);

        public void Redo(object reference) => Calls.Add("redo " + reference);
    }

    [Fact]
    public void TheButtonsListTheLastActionsOfTheActiveScreenAndUndoOrRedoUpToTheChosenOne()
    {
        var manager = new ExtensibilityManager();
        var regions = new RegionManager();
        var main = new Region("Main");
        regions.Regions.Add(main);
        var localization = new LocalizationProvider(new Dictionary<string, ResourceManager> { ["http://zallanex-electric.com/workbench/localization/toolbar"] = new ResourceManager("ALVATRO.Workbench.Hosting.Resources.ToolBar", System.Reflection.Assembly.Load("ALVATRO.Workbench.Hosting")) }, new CultureInfo[0]);
        var undo = new UndoStackButton(manager.GetExtensionPoint<ToolBarMenuButtonItem>(UndoStackButton.ExtensionContract), regions, localization, manager, 2);
        var redo = new RedoStackButton(manager.GetExtensionPoint<ToolBarMenuButtonItem>(RedoStackButton.ExtensionContract), regions, localization, manager, 2);
        var screen = new Screen();
        main.Add(screen);
        main.Activate(screen);
        var participant = new Participant();
        // The foreach variable is fresh on each iteration, so each name lambda returns its own
        // action name rather than the last one.
        foreach (var name in new[] { "gain", "range", "delay" })
            new EditAction(screen.EditContext, () => name).Changed(new ActiveUndoable(participant, name), name);

        // Headers read newest first with a 1-based position: delay was recorded last, so it is
        // delay#1, then range#2; gain, the oldest, is not listed.
        Assert.Equal(new[] { "delay#1", "range#2" }, undo.Items.Select(i => i.Header.Data));
        // Before any undo the redo button has nothing to offer, so its command cannot execute.
        Assert.False(redo.Command.CanExecute(null));
        // Executing the last entry, range#2, undoes everything down to it, so the participant sees
        // delay undone before range.
        undo.Items.Last().Command.Execute(null);

        Assert.Equal(new[] { "undo delay", "undo range" }, participant.Calls);
        Assert.Equal(new[] { "gain#1" }, undo.Items.Select(i => i.Header.Data));
        // The redo list is ordered by what comes back next: range was undone last, so it is
        // range#1, and the plain redo command replays just that one step.
        Assert.Equal(new[] { "range#1", "delay#2" }, redo.Items.Select(i => i.Header.Data));
        redo.Command.Execute(null);
        Assert.Equal("redo range", participant.Calls.Last());
    }
}
