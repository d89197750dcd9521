/*
 * Starts the desktop application. It first hashes three libraries beside the executable and runs a
 * broader integrity check, showing a message box and exiting with code 1 on any mismatch, then
 * applies the configured language to the main thread. When single-instance mode is on, a named
 * mutex decides whether this process goes on or hands activation to the running instance and
 * exits. It then shows an optional splash screen described in the app config and runs the
 * application object, which blocks until shutdown.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using ALVATRO.ToolPattern.Snapshot;

namespace ALVATRO.Workbench.Generic
{
    internal static class EntryPoint
    {
        /// <summary>
        /// Key in the app config's appSettings that GetSplashScreen reads.
        /// </summary>
        private const string SplashScreen = "SplashScreen";

        /// <summary>
        /// Held in a static field so the mutex stays referenced for the whole run, letting later
        /// launches find it by name.
        /// </summary>
        private static Mutex mutex;

        /// <summary>
        /// Start the application.
        /// </summary>
        [STAThread]
        internal static void Main()
        {
            // Check the application
            CheckApplication();

            // we modify the culture language, so it's no longer the "system culture"
            GeneralConfiguration.GlobalConfig.CultureTransforme();

            // Re-activate the culture language in this thread
            Thread.CurrentThread.CurrentCulture = GeneralConfiguration.GlobalConfig.ReadApplicationLanguage();
            // Both cultures are set, so formatting and resource lookup both use the configured
            // language; the reads must come after CultureTransforme.
            Thread.CurrentThread.CurrentUICulture = GeneralConfiguration.GlobalConfig.ReadApplicationLanguage();

            // Check if already launched (specify a name based on the application name and version)
            if (AppSettings.Current.Workbench.SingleInstance)
            {
                StringBuilder instanceName = new StringBuilder(string.Format("ALVATRO_{0}_{1}", AppSettings.Current.Application.Name, AppSettings.Current.Application.Version));
                // Each character that is invalid in a path becomes '_', so a name with, say, '|'
                // in the version still forms a valid mutex name.
                foreach (char invalidChar in Path.GetInvalidPathChars())
                {
                    instanceName.Replace(invalidChar, '_');
                }
                bool appStartingNew;
                // createdNew comes back false when another process already created a mutex with
                // this name.
                mutex = new Mutex(true, instanceName.ToString(), out appStartingNew);
                if (!appStartingNew)
                {
                    ActivatableManager.ActivateSingleton();
                    // Exit code 0 here, because a second launch is not an error.
                    Environment.Exit(0);
                    return;
                }
            }

            SplashScreen splashScreen = GetSplashScreen();
            if (splashScreen != null)
            {
                splashScreen.Show(true, true);
            }

            SoftwareFoundationSDK.Application app = new SoftwareFoundationSDK.Application();
            app.InitializeComponent();
            app.Run();
        }

        private static void CheckApplication()
        {
            // The trailing backslash lets each file name below be appended directly.
            string basePath = Path.GetFullPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + "\\";
            CheckSignature(basePath + "Microsoft.Practices.Unity.dll", "201655CD2F641AC05E450FB03CE763AFBC5E859D6CE1A25AE7FEF3C27A2EE39A");
            CheckSignature(basePath + "ALVATRO.ToolPattern.Common.dll", "7B924E27671C0A664253D5637CAA7CBF3EBDB0C489BB496C502F544867A40037");
            CheckSignature(basePath + "ALVATRO.Workbench.Hosting.dll", "2BC71E939447F450E436A98975D39881D9F9D3F5A92268E622C4323241186112");
            // Verify the integrity of the application files
            if (!new CheckIntegrity().Check())
            {
                MessageBox.Show("A problem was detected in the application files. Please reinstall the application.");
                Environment.Exit(1);
            }
        }

        private static void CheckSignature(string filename, string signature)
        {
            using (BufferedStream bs = new BufferedStream(new FileStream(filename, FileMode.Open, FileAccess.Read), 32768))
            {
                SHA256Managed sha = new SHA256Managed();
                byte[] hash = sha.ComputeHash(bs);

                // BitConverter gives uppercase pairs joined by '-', such as "7B-92-…"; once the
                // dashes are removed the compare is ordinal, so expected values must be 64
                // uppercase hex characters.
                if (!String.Equals(signature, BitConverter.ToString(hash).Replace("-", String.Empty)))
                {
                    MessageBox.Show("A problem was detected in the application files. Please reinstall the application.");
                    Environment.Exit(1);
                }
            }
        }

        private static SplashScreen GetSplashScreen()
        {
            // Load the extended splash screen settings
            string config = ConfigurationManager.AppSettings[SplashScreen];
            // A missing or empty key means no splash screen; Main skips Show on null.
            if (string.IsNullOrEmpty(config))
            {
                return null;
            }

            string[] configParts = config.Split(';');

            // The setting has the form "assemblyName;resourceName": part 0 is loaded as an
            // assembly and part 1 names the image resource inside it.
            return new SplashScreen(Assembly.Load(configParts[0]), configParts[1]);
        }
    }
}
