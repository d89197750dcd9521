namespace ALVATRO.ToolPattern.Localization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>Localized strings by resource key (the URI naming a resource set) and string name.</summary>
    public interface ILocalizationProvider
    {
        /// <summary>The culture of the user interface; setting another one raises <see cref="CultureChanged"/>.</summary>
        CultureInfo Culture { get; set; }

        IEnumerable<CultureInfo> SupportedCultures { get; }

        event EventHandler CultureChanged;

        string GetString(string resourceKey, string name, CultureInfo culture);

        /// <summary>The string, in the current <see cref="Culture"/>, that follows the culture when it changes.</summary>
        ILocalizedData GetLocalizedData(string resourceKey, string name);
    }

    public interface ILocalizedData
    {
        object Data { get; }
    }
}
