/*
 * Stores per-user settings in three places. The application language and the help flags live in
 * the current user's registry. The distance unit and the GUI culture go through the injected
 * parameters service under the "User" context. Arbitrary objects are saved as JSON files under
 * AppData. The language and graph-help properties read the registry on every get, and their
 * setters write and raise their change event only when the new value differs from the stored one.
 * The constructor also sends missing translation keys to the log and creates the registry key
 * chain up front.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;
using JaldeMex.XXSoftware.Common.Resource;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;
using ALVATRO.ToolPattern.Parameters.Contexts;
using ALVATRO.ToolPattern.Logging;
using System.Text;
using WPFLocalizeExtension.Engine;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// User setting service implementation.
    /// </summary>
    [Export(typeof(IUserSettingService))]
    public class UserSettingService : IUserSettingService
    {
        #region Constants
        /// <summary>
        /// Used both as the folder under Documents for projects and as the folder under
        /// AppData\JaldeMex for the JSON settings.
        /// </summary>
        private const string DefaultProjectFolderName = "XXConfigurationSoftware";
        /// <summary>
        /// Version segment of the registry path that holds the preferred language, used as ...\XX
        /// Configuration Software\02.00\Language\Preferred.
        /// </summary>
        private const string SEP_Determinant = "02.00";
        #endregion

        #region Attributes

        /// <summary>
        /// The distanceUnit ALVATRO.
        /// </summary>
        UserDistanceUnit distanceUnitALVATRO;
        #endregion

        #region Parameters name
        /// <summary>
        /// Key of the GUI culture in the parameters service, read and written by CultureALVATRO.
        /// </summary>
        public string CurrentCultureParameter
        {
            get { return "http://jaldemex.com/parameters/workbench/shell/currentculture"; }
        }

        /// <summary>
        /// Key of the distance unit in the parameters service, stored as the enum's integer value.
        /// </summary>
        public string DistanceUnitParameterName
        {
            get { return "http://jaldemex.com/parameters/workbench/XXConfiguration/DistanceUnit"; }
        }

        private IParametersService TSFparametersService { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// Subscribes to the missing-key event of the localizer's shared instance. It also creates
        /// the registry key chain at once and closes the returned key, because only its creation
        /// matters here.
        /// </summary>
        [ImportingConstructor]
        public UserSettingService(IParametersService TSFparametersService)
        {
            this.TSFparametersService = TSFparametersService;
            //Manage missing translation keys: log error

            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.MissingKeyEvent += new EventHandler<WPFLocalizeExtension.Engine.MissingKeyEventArgs>(Instance_MissingKeyEvent);
            // verify the application registry key exists at application startup
            GetSoftwareRegisterKey().Close();
        }

        /// <summary>
        /// Logs each missing translation key as a warning that includes the key name.
        /// </summary>
        private void Instance_MissingKeyEvent(object sender, MissingKeyEventArgs e)
        {
            ALVATRO.ToolPattern.Logging.Logger.Warning("Instance_MissingKeyEvent", 0, $"Missing translation key {e.Key}");
        }
        #endregion

        /// <summary>
        /// The Documents folder combined with the project folder name; the folder itself is not
        /// created here.
        /// </summary>
        public string GetDefaultSaveDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DefaultProjectFolderName);
        }

        #region Private attributes

        /// <summary>
        /// Creates the key chain Software\JaldeMex\XX Configuration Software under the current user
        /// if it is missing. The intermediate keys are disposed, and the caller owns and must
        /// dispose the returned key.
        /// </summary>
        private static RegistryKey GetSoftwareRegisterKey()
        {
            using (var softwareKey = Registry.CurrentUser.CreateSubKey(@"Software", RegistryKeyPermissionCheck.ReadWriteSubTree))
            using (RegistryKey zallanexKey = softwareKey.CreateSubKey("JaldeMex", RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                return zallanexKey.CreateSubKey("XX Configuration Software", RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
        }

        /// <summary>
        /// Stores the culture's LCID under the version-specific Language\Preferred subkey, creating
        /// that subkey if needed.
        /// </summary>
        private void WriteApplicationLanguageInRegistrery(CultureInfo value)
        {
            using (RegistryKey keySoft = GetSoftwareRegisterKey())
            {
                const string subKeyName = SEP_Determinant + "\\Language\\Preferred";
                using (RegistryKey subKey = keySoft.CreateSubKey(subKeyName))
                {
                    if (subKey != null)
                    {
                        subKey.SetValue("LCID", value.LCID);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the current culture, which is kept only if the subkey cannot be opened. When
        /// the LCID value is missing, the default 9 is used instead.
        /// </summary>
        private CultureInfo ReadApplicationLanguage()
        {
            CultureInfo cultureInfo = CultureInfo.CurrentCulture;
            using (RegistryKey keySoft = GetSoftwareRegisterKey())
            {
                const string subKeyName = SEP_Determinant + "\\Language\\Preferred";
                using (RegistryKey subKey = keySoft.CreateSubKey(subKeyName))
                {
                    if (subKey != null)
                    {
                         // GetCultureInfo throws for an LCID that maps to no culture, and the
                         // exception reaches the caller of ApplicationLanguage.
                         cultureInfo = CultureInfo.GetCultureInfo(Convert.ToInt32(subKey.GetValue("LCID", 9)));
                    }
                }
            }

            //LCID= 4 corresponds to neutral culture. It is not possible to use it. We will use the complet culture
            if (cultureInfo.LCID == 4 && cultureInfo.Name.ToUpper() != "zh-Hans".ToUpper())
            {
                // The name check is case-insensitive through ToUpper, so any other LCID 4 culture
                // is replaced by zh-Hans.
                cultureInfo = new CultureInfo("zh-Hans");
            }
            return cultureInfo;
        }

        /// <summary>
        /// Booleans are stored as DWORD 0 or 1 and read back through Convert.ToBoolean.
        /// </summary>
        private void WriteViewHelpInRegistery(bool value)
        {
            using (RegistryKey keySoft = GetSoftwareRegisterKey())
            {
                keySoft.SetValue("ViewHelp", Convert.ToInt32(value), RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// A missing value reads as true.
        /// </summary>
        private bool ReadViewHelpFromRegistery()
        {
            using (RegistryKey keySoft = GetSoftwareRegisterKey())
            {
                return Convert.ToBoolean(keySoft.GetValue("ViewHelp", true));
            }
        }

        private void WriteGraphHelpInRegistery(bool value)
        {
            using (RegistryKey keySoft = GetSoftwareRegisterKey())
            {
                keySoft.SetValue("GraphHelp", Convert.ToInt32(value), RegistryValueKind.DWord);
            }
        }

        private bool ReadGraphHelpFromRegistery()
        {
            using (RegistryKey keySoft = GetSoftwareRegisterKey())
            {
                return Convert.ToBoolean(keySoft.GetValue("GraphHelp", true));
            }
        }

        /// <summary>
        /// Converts whatever value is stored to a string. When the value is missing, the default
        /// true becomes "True", and any exception, including one from opening the key, yields an
        /// empty string.
        /// </summary>
        public string ReadChangeRefNameKeyFromRegistery()
        {
            try
            {
                string val = "";
                using (RegistryKey keySoft = GetSoftwareRegisterKey())
                {
                    val = Convert.ToString(keySoft.GetValue("ChangeRefNameKey", true));
                }
                return val;
            }
            catch
            {
                return "";
            }

        }

        #endregion

        #region Public Methods
        public event System.EventHandler<ApplicationLanguageArgs> ApplicationLanguageChanged;

        /// <summary>
        /// Gets or sets the application language.
        /// </summary>
        /// <value>The name of application language.</value>
        public CultureInfo ApplicationLanguage
        {
            get
            {
                return this.ReadApplicationLanguage();
            }

            set
            {
                // Writes and notifies only when the value differs from what the registry currently
                // yields; the event carries the new culture and fires after the write.
                if(this.ReadApplicationLanguage() != value)
                {
                    this.WriteApplicationLanguageInRegistrery(value);
                    if(this.ApplicationLanguageChanged != null)
                    {
                        this.ApplicationLanguageChanged(this, new ApplicationLanguageArgs(value));
                    }
                }
            }
        }

        public event EventHandler<UserGraphHelpArgs> GraphHelpChanged;

        public bool GraphHelp
        {
            get
            {
                return this.ReadGraphHelpFromRegistery();
            }

            set
            {
                // Same write-then-notify order as ApplicationLanguage, using the GraphHelp
                // registry value.
                if (this.ReadGraphHelpFromRegistery() != value)
                {
                    this.WriteGraphHelpInRegistery(value);
                    if (this.GraphHelpChanged != null)
                    {
                        this.GraphHelpChanged(this, new UserGraphHelpArgs(value));
                    }
                }
            }
        }

        /// <summary>
        /// The getter always re-reads the parameters service and refreshes the cached field. The
        /// setter compares only with that cache, so before any get it compares with the enum's zero
        /// value, and a matching value skips the write.
        /// </summary>
        public UserDistanceUnit DistanceUnitALVATRO
        {
            get
            {
                // Stored as an int under the User context and cast back to the enum.
                distanceUnitALVATRO = (UserDistanceUnit)TSFparametersService.GetValue<int>(DistanceUnitParameterName, "User");
                return distanceUnitALVATRO;
            }

            set
            {
                if (distanceUnitALVATRO == value)
                    return;
                distanceUnitALVATRO = value;
                TSFparametersService.SetValue(DistanceUnitParameterName, "User", (int)distanceUnitALVATRO);
            }
        }

        public CultureInfo CultureALVATRO
        {
            // Reads the stored culture name; a name that maps to no culture makes GetCultureInfo
            // throw.
            get { return CultureInfo.GetCultureInfo(TSFparametersService.GetValue<string>(this.CurrentCultureParameter, "User")); }
            set
            {
                TSFparametersService.SetValue(this.CurrentCultureParameter, "User", value.Name);
                // Applies the new culture to the localizer right after storing it, so bound UI
                // text switches at once.
                this.RefreshCultureGUI();
            }
        }
        #endregion

        public void RefreshCultureGUI()
        {
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = this.CultureALVATRO;
        }

        public string GetCurrentDistanceUnitLabel()
        {
            string currentDistanceUnitLabel = string.Empty;
            // Units not listed in the switch produce an empty label.
            switch (this.DistanceUnitALVATRO)
            {
                case UserDistanceUnit.Millimeter:
                    currentDistanceUnitLabel = Translation.MillimeterLbl;
                    break;
                case UserDistanceUnit.Inch:
                    currentDistanceUnitLabel = Translation.InchLbl;
                    break;
            }

            return currentDistanceUnitLabel;
        }

        /// <summary>
        /// Writes the values as indented UTF-8 JSON to
        /// AppData\JaldeMex\XXConfigurationSoftware\&lt;repositoryName&gt;.json and replaces any
        /// existing file. An empty name throws.
        /// </summary>
        public void SaveAsJsonFile<T>(string repositoryName, T values)
        {
            if (string.IsNullOrEmpty(repositoryName))
            {
                throw new ArgumentNullException(nameof(repositoryName));
            }

            // Serialization happens before the file is touched, so a serialization error leaves
            // any existing file in place.
            string valuesInString = JsonConvert.SerializeObject(values, Formatting.Indented);

            string storageFolderPath = GetSettingsFolderPath();
            string fileName = Path.Combine(storageFolderPath, repositoryName + ".json");

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            using (var file = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                file.WriteLine(valuesInString);
            }
        }

        /// <summary>
        /// Creates the folder on every call when it is missing, so save and load need no prior
        /// setup.
        /// </summary>
        private static string GetSettingsFolderPath()
        {
            const string settingsFolder = DefaultProjectFolderName;
            string storageFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JaldeMex", settingsFolder);
            Directory.CreateDirectory(storageFolderPath);

            return storageFolderPath;
        }

        /// <summary>
        /// Returns a new default T when no file exists, so callers always get an object on first
        /// run. A file holding the JSON literal null deserializes to null for a reference type.
        /// </summary>
        public T LoadFromJsonFile<T>(string repositoryName) where T : new()
        {
            if (string.IsNullOrEmpty(repositoryName))
            {
                // Throws ArgumentException here, while SaveAsJsonFile throws ArgumentNullException
                // for the same null or empty input.
                throw new ArgumentException("Repository name cannot be null", nameof(repositoryName));
            }

            string storageFolderPath = GetSettingsFolderPath();
            string fileName = Path.Combine(storageFolderPath, repositoryName + ".json");

            if (!File.Exists(fileName))
            {
                return new T();
            }

            using (var file = new StreamReader(fileName, Encoding.UTF8))
            {
                string stringFile = file.ReadToEnd();
                return JsonConvert.DeserializeObject<T>(stringFile);
            }
        }
    }
}
