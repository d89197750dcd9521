/*
 * Shared logic for the undo and redo split buttons. It watches the active views of the "Main"
 * region and follows the edit context of the first active view. It also subscribes to that
 * context's undo and redo change events. Each such change, and each switch of view, calls the
 * subclass's OnContextChanged, which rebuilds the menu catalog. The button's UndoRedoButtonCommand
 * gets this instance as its provider, and menu items are exposed through Items, which is
 * re-announced when the extension point recomposes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.ComponentModel;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Data;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using Prism.Regions;
using JaldaVex.Business;
using System.ComponentModel.Composition.Primitives;

namespace JaldaVex.Utility.UndoRedo
{
	public abstract class UndoStackButtonBase : DefaultSplitButton, IUndoRedoExecutor, IEditContextProvider
	{
		private readonly IRegion mainRegion;
		private const string WorkbenchResourceKey = "http://zallanex-electric.com/workbench/localization/toolbar";

		private readonly IExtensionPoint<ToolBarMenuButtonItem> _menuItems;
		private IJaldaVexEditContext _editContext;
		private readonly int _maxItems;
		private readonly IExtensibilityManager _extensibilityManager;
		/// <summary>
		/// Last view seen, compared by reference, so repeated notifications for the same view do
		/// not rebind the context.
		/// </summary>
		private object oldActiveView;

		public abstract bool CanExecute { get; }
		internal abstract void OnContextChanged(object sender, EventArgs args);
		public abstract void Execute(int count);

		public event EventHandler StackChanged;

		protected IExtensibilityManager ExtensibilityManager => _extensibilityManager;

		protected int MaxItems => _maxItems;

		protected IJaldaVexEditContext EditContext => _editContext;

		protected ExtensionCatalog Catalog { get; set; }

		/// <summary>
		/// Builds a new list from the extension point on every read, so callers get a snapshot.
		/// </summary>
		public override IEnumerable<ToolBarMenuButtonItem> Items => new List<ToolBarMenuButtonItem>(_menuItems);

		protected UndoStackButtonBase(IExtensionPoint<ToolBarMenuButtonItem> menuItems, IRegionManager regionManager, ILocalizationProvider provider, IExtensibilityManager extensibilityManager, int maxItems, string tooltipResourceName, string shapeResourceName, int priority) : base(new UndoRedoButtonCommand(), provider, WorkbenchResourceKey, tooltipResourceName, shapeResourceName, priority)
		{
			Requires.NotNull(menuItems, "menu items");
			Requires.NotNull(regionManager, "region");
			Requires.NotNull(extensibilityManager, "extensibilityManager");
			Requires.NotNull(tooltipResourceName, "resourceName"); 
			Requires.NotNull(shapeResourceName, "shapeResource");

			((UndoRedoButtonCommand)this.Command).Provider = this;
			mainRegion = regionManager.Regions["Main"];
			mainRegion.ActiveViews.CollectionChanged += OnActiveViewsChanged;

			// Only a positive maxItems is accepted; zero or a negative value throws.
			if (maxItems <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(maxItems), "maxItems must be greater or equal to 0");
			}

			this._menuItems = menuItems;
			this._maxItems = maxItems;
			this._extensibilityManager = extensibilityManager;

			menuItems.Recomposed += OnToolsRecomposed;
		}

		#region Command Methods

		/// <summary>
		/// Switches the tracked edit context when the active main view changes. Views that are not
		/// IEditContextAware, or whose context is not an IJaldaVexEditContext, leave the button with
		/// no context and disabled.
		/// </summary>
		internal void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only the first active view counts. A view that is not IEditContextAware yields null,
			// which still counts as a change from a previous view.
			var view = mainRegion.ActiveViews.FirstOrDefault() as IEditContextAware;
			if (oldActiveView != view)
			{
				oldActiveView = view;
				// Detaches from the old context first, so its stack changes no longer rebuild this
				// button's menu.
				if (_editContext != null)
				{
					_editContext.UndoChanged -= OnContextChanged;
					_editContext.RedoChanged -= OnContextChanged;
					_editContext = null;
				}
				if (view != null)
				{
					_editContext = view.EditContext as IJaldaVexEditContext;
					if (_editContext != null)
					{
						_editContext.UndoChanged += OnContextChanged;
						_editContext.RedoChanged += OnContextChanged;
					}
				}
				// Runs even when the new context is null, so the old catalog is unregistered and
				// the command re-evaluates CanExecute, which returns false without a context.
				OnContextChanged(this, new EventArgs());
			}
		}

		#endregion

		private void OnToolsRecomposed(object sender, RecomposeEventArgs<ToolBarMenuButtonItem> args)
		{
			// Tells bindings that Items changed, so they re-read a fresh copy of the menu items.
			OnPropertyChanged(nameof(Items));
		}
	}
}
