/*
 * Checks the edit context's undo and redo stacks, which send each step back to the participant
 * with the reference it was recorded with, and an extension point that follows the catalogs
 * registered for its contract.
 */
using System.Collections.Generic;
using System.Linq;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Presentation.Data;
using JaldaVex.Business;
using Xunit;

public class UndoTests
{
    private class Participant : IUndoRedoParticipant
    {
        public readonly List<string> Calls = new List<string>();

        public void Undo(object reference) => Calls.Add("undo " + reference);

        public void Redo(object reference) => Calls.Add("redo " + reference);
    }

    [Fact]
    public void ChangesGoThroughTheUndoAndRedoStacksToTheParticipant()
    {
        var context = new EditContext();
        var participant = new Participant();
        int changes = 0;
        context.UndoChanged += (s, e) => changes++;
        // Recording an action pushes it on the undo stack; its display name comes from the lambda.
        new EditAction(context, () => "gain").Changed(new ActiveUndoable(participant, "g0"), "g0");
        new EditAction(context, () => "range").Changed(new ActiveUndoable(participant, "r0"), "r0");
        // UndoActions lists newest first.
        Assert.Equal(new[] { "range", "gain" }, context.UndoActions);

        // Undo moves range from the undo to the redo stack and calls the participant with r0.
        context.Undo();
        Assert.Equal(new[] { "range" }, context.RedoActions);
        context.Redo();
        context.Undo();
        // A new action after an undo clears the redo stack, so range can no longer be redone.
        new EditAction(context, () => "delay").Changed(new ActiveUndoable(participant, "d0"), "d0");

        Assert.Equal(new[] { "undo r0", "redo r0", "undo r0" }, participant.Calls);
        Assert.Equal(new[] { "delay", "gain" }, context.UndoActions);
        Assert.False(context.CanRedo);
        // Three recordings, two undos and one redo make six changes; the test asks for at least
        // that many.
        Assert.True(changes >= 6);
    }

    [Fact]
    public void ExtensionPointFollowsTheCatalogsOfItsContract()
    {
        var manager = new ExtensibilityManager();
        // The point is taken before any catalog exists and still picks up later registrations.
        IExtensionPoint<string> point = manager.GetExtensionPoint<string>("undo");
        int recomposed = 0;
        point.Recomposed += (s, e) => recomposed++;
        var catalog = new ExtensionCatalog(new ExtensionDefinition("undo", () => "step 1"), new ExtensionDefinition("redo", () => "other"));

        manager.Register(catalog);
        // Only the definition whose contract matches is listed.
        Assert.Equal(new[] { "step 1" }, point.ToArray());
        manager.Unregister(catalog);

        Assert.Empty(point);
        // One recomposition for the register and one for the unregister.
        Assert.Equal(2, recomposed);
    }
}
