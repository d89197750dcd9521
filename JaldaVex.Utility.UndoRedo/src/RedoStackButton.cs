/*
 * Redo split button. Whenever the tracked edit context changes, it rebuilds a catalog of menu-item
 * definitions, one per redo action up to MaxItems, and registers it with the extensibility
 * manager. Picking the nth item redoes n steps through Execute.
 */
using System;
using System.Linq;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Data;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using Prism.Regions;

namespace JaldaVex.Utility.UndoRedo
{
	/// <summary>
	/// This button can be bound to a redo command and it will show a menu item for each item on the redo stack.
	/// </summary>
	public class RedoStackButton : UndoStackButtonBase
	{
		public static readonly string ExtensionContract = "http://zallanex-electric.com/workbench/shell/toolbar/RedoStack";

		public RedoStackButton(IExtensionPoint<ToolBarMenuButtonItem> menuItems, IRegionManager regionManager, ILocalizationProvider localizationProvider, IExtensibilityManager extensibilityManager, int maxItems)
			: base(menuItems, regionManager, localizationProvider, extensibilityManager, maxItems, "Redo", "Redo", 71)
		{
		}

		#region Command Methods

		/// <summary>
		/// Unregisters the previously registered catalog before a new one is built.
		/// </summary>
		internal override void OnContextChanged(object sender, EventArgs args)
		{
			if (Catalog != null)
				ExtensibilityManager.Unregister(Catalog);

			var count = 0;

			// With 8 redo actions and MaxItems 5, count is 5. With no context it stays 0, and no
			// new catalog is registered.
			if (EditContext != null)
				count = Math.Min(EditContext.RedoActions.Count(), MaxItems);

			if (count > 0)
			{
				var definitions = new IExtensionDefinition[count];
				var i = 0;
				foreach (var s in EditContext.RedoActions)
				{
					// The first enumerated action gets order 1. Order is both the suffix shown in
					// the item text and the number of steps redone when that item is clicked.
					var order = i + 1;
					// The factory runs later, so it captures this iteration's own s and order
					// rather than the loop counter.
					definitions[i] = new ExtensionDefinition(ExtensionContract, () => new UndoRedoStackItem(s, order, this));
					i++;
					if (i >= count) break;
				}

				Catalog = new ExtensionCatalog(definitions);
				ExtensibilityManager.Register(Catalog);
			}
			
			// Makes the bound command re-query CanExecute after the context or its stacks changed.
			if (Command != null)
				((UndoRedoButtonCommand)Command).RaiseCanExecuteChanged();
		}

		public override void Execute(int count)
		{
			EditContext?.Redo(count);
		}

		public override bool CanExecute
		{
			get
			{
				if (EditContext == null) return false;
				return EditContext.CanRedo;
			}
		}
		#endregion
	}
}
