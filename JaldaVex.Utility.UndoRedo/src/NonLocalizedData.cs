namespace JaldaVex.Utility.UndoRedo
{
	using System.ComponentModel;

	using ALVATRO.ToolPattern.Localization;

	/// <summary>
	/// Implementation of ILocalizedData returning only non-localized string data.
	/// </summary>
	public class NonLocalizedData : ILocalizedData, INotifyPropertyChanged
	{
		private readonly string _text;

		// ReSharper disable once UnusedMember.Global
		/// <summary>
		/// Initializes a new instance of the <see cref="NonLocalizedData" /> class.
		/// </summary>
		/// <param name="text">
		/// Text.
		/// </param>
		public NonLocalizedData(string text)
		{
			this._text = text;
		}

		/// <summary>
		/// Gets combined string.
		/// </summary>
		public object Data
		{
			get
			{
				// Returned untranslated, exactly as given to the constructor. The field is
				// readonly, so the value never changes after construction and PropertyChanged has
				// nothing to report.
				return this._text;
			}
		}

		/// <summary>
		/// Property is never changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
