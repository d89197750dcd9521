using System.Configuration;
using System.Globalization;
using Microsoft.Win32;

/// <summary>
/// The application language: the culture the user chose (stored under the registry key named by
/// the "LanguageRegistryKey" setting, value LCID), English when none was chosen.
/// </summary>
public class GeneralConfiguration
{
    private const int DefaultLcid = 9;

    private readonly string languageKey;

    public GeneralConfiguration(string languageKey)
    {
        this.languageKey = languageKey;
    }

    public static GeneralConfiguration GlobalConfig { get; } = new GeneralConfiguration(ConfigurationManager.AppSettings["LanguageRegistryKey"]);

    /// <summary>
    /// Makes the application language the default culture of every thread of the process.
    /// </summary>
    public void CultureTransforme()
    {
        CultureInfo culture = ReadApplicationLanguage();
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }

    public CultureInfo ReadApplicationLanguage()
    {
        object lcid = null;
        if (!string.IsNullOrEmpty(languageKey))
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(languageKey))
            {
                lcid = key?.GetValue("LCID");
            }
        }
        CultureInfo culture = CultureInfo.GetCultureInfo(lcid is int ? (int)lcid : DefaultLcid);
        // LCID 4 is the neutral Chinese culture, which cannot format: the full culture is used.
        return culture.LCID == 4 ? new CultureInfo("zh-Hans") : culture;
    }
}
