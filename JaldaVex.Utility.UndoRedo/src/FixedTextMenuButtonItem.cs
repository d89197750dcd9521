/*
 * Supplies a menu item whose header and tooltip are the same fixed, non-localized text given to
 * the constructor, and which shows no icon.
 */
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;

namespace JaldaVex.Utility.UndoRedo
{
	public abstract class FixedTextMenuButtonItem : ToolBarMenuButtonMenuItem
	{
		private readonly ILocalizedData _resource;

		public override ILocalizedData Header => _resource;

		public override ILocalizedData ToolTip => _resource;

		public override object Icon => null;

		protected FixedTextMenuButtonItem(string text)
		{
			_resource = new NonLocalizedData(text);
		}
	}
}
