using Microsoft.Win32;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Exported through MEF as the ISoftwareUpdaterService implementation. It launches the updater
    /// with this product's GUID and with the user's language written first to the updater's
    /// registry settings.
    /// </summary>
    [Export(typeof(ISoftwareUpdaterService))]
    public class SoftwareUpdaterService : ISoftwareUpdaterService
    {
        /// <summary>
        /// Product Guid put on the exe in commandline params
        /// </summary>
        private readonly string productGuid;

        /// <summary>
        /// IUserSettingService
        /// </summary>
        private readonly IUserSettingService userSettingsService;

        /// <summary>
        /// Version of the application
        /// </summary>
        private readonly string version = string.Empty;

        /// <summary>
        /// Dictonnary of language, key is the Culture name, value is the SESU language Id
        /// </summary>
        private readonly Dictionary<string, string> sesuLanguageMap = new Dictionary<string, string>()
        {
            { "fr", "12" },
            { "en", "9" },
            { "de", "7" },
            { "es", "10" },
            { "it", "16" },
            { "zh", "30724" },
        };

        public SoftwareUpdaterService(IConfigurationProvider conf, IUserSettingService userSettings)
        {
            this.userSettingsService = userSettings;
            // The "B" format gives the GUID in braces, for example
            // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}, which is the form passed as productGUID on
            // the command line.
            this.productGuid = conf.ProductGuid.ToString("B");
            this.version = ConfigurationManager.AppSettings["ApplicationVersion"];
        }

        /// <summary>
        /// Get Application path foundl in the registry
        /// </summary>
        /// <returns>Path Of SESU</returns>
        public string GetApplicationPath()
        {
            // Reads the 32-bit registry view, so a 64-bit process still sees the keys an installer
            // wrote under WOW6432Node. If the subkey or either value is missing, this throws a
            // NullReferenceException.
            using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey softwareUpdateSubkey = root.OpenSubKey(@"software\JaldeMex\LiveUpdate"))
            {
                return Path.Combine(softwareUpdateSubkey.GetValue("ApplicationDirectory").ToString(), softwareUpdateSubkey.GetValue("ApplicationName").ToString());
            }
        }

        /// <summary>
        /// Perform the update process:
        /// - Kill existing process
        /// - Set its languages
        /// - Start SESU
        /// </summary>
        public void CheckForUpdate()
        {
            // The order matters: an updater instance that is already running is closed first, so
            // the newly started one reads the language value written just before it.
            this.KillRunningSesu();
            this.SetCurrentLanguageToSesu();
            this.StartSesu();
        }

        /// <summary>
        /// Kill existing process
        /// </summary>
        public void KillRunningSesu()
        {
            // Only processes in the current session are considered, so another user's updater on
            // the same machine is left running.
            int sessionId = Process.GetCurrentProcess().SessionId;
            foreach (Process item in Process.GetProcessesByName(@"SoftwareUpdate"))
            {
                if (sessionId == item.SessionId)
                {
                    item.Kill();
                    // Stops after the first match, so at most one process is killed per call.
                    return;
                }
            }
        }

        /// <summary>
        /// Set the language of the SESU depending on our language
        /// </summary>
        public void SetCurrentLanguageToSesu()
        {
            var softwareUpdateKeyPath = @"Software\JaldeMex\Software Update\Persistent";
            // Uses the same 32-bit view as GetApplicationPath. CreateSubKey opens the key if it
            // exists or creates it if it does not.
            using (RegistryKey currentUserKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            using (RegistryKey softwaUpdateKey = currentUserKey.CreateSubKey(softwareUpdateKeyPath))
            {
                if (softwaUpdateKey != null)
                {
                    string sesuLanguageKey = this.sesuLanguageMap["en"];

                    // The culture is lower-cased so it matches the map keys. For example, a
                    // "zh-Hans" culture gives "zh".
                    var applicationLanguage = this.userSettingsService.ApplicationLanguage.TwoLetterISOLanguageName.ToLower();
                    if (this.sesuLanguageMap.Keys.Contains(applicationLanguage))
                    {
                        sesuLanguageKey = this.sesuLanguageMap[applicationLanguage];
                    }

                    softwaUpdateKey.SetValue(@"PreferredGuiCulture", sesuLanguageKey, RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// Start SESU
        /// </summary>
        public void StartSesu()
        {
            try
            {
                var pathExe = GetApplicationPath();

                // Example arguments: startedByApplication productGUID={...} productVersion=2.0 "XX
                // Configuration Software" alwaysShowResult. Invariant culture keeps the formatting
                // independent of the user's locale.
                string arguments = string.Format(CultureInfo.InvariantCulture, "{0} productGUID={1} productVersion={2} \"{3}\" alwaysShowResult", "startedByApplication", this.productGuid, this.version, "XX Configuration Software");

                using (Process p = new Process())
                {
                    p.StartInfo.FileName = pathExe;
                    p.StartInfo.Arguments = arguments;
                    // The Process object is disposed right after Start. This releases only the
                    // handle, and the updater keeps running.
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including a missing registry key from GetApplicationPath,
                // reaches callers as a BusinessLogicException with a translated message.
                throw new BusinessLogicException(Translation.SESUerrorLaunch, ex);
            }
        }
    }
}
