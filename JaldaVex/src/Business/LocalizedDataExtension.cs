using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Localization;

namespace JaldaVex.Business
{
	/// <summary>
	/// Class LocalizedDataExtension
	/// </summary>
	public static class LocalizedDataExtension
	{
		/// <summary>
		/// Determines whether two localized data are equals.
		/// </summary>
		/// <param name="localizedData">The localized data.</param>
		/// <param name="otherLocalizedData">The other localized data.</param>
		/// <returns>
		///   <c>true</c> if [is localized] [the specified localized data]; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">data or treatment</exception>
		public static bool DataEquals(this ILocalizedData localizedData, ILocalizedData otherLocalizedData)
		{
			Requires.NotNull(localizedData, "localizedData");
			Requires.NotNull(otherLocalizedData, "otherLocalizedData");

			if (localizedData.Data == null || otherLocalizedData.Data == null)
			{
				return false;
			}

			return string.Equals(localizedData.Data.ToString(), otherLocalizedData.Data.ToString());
		}
	}
}
