/*
 * Builds and shows the About window on request. The header and footer come from the localized
 * AboutBox text, read as XML. The body lines come from the application settings, the licence text
 * and the names and versions of the loaded assemblies that the Modules setting names. The window
 * is modal, centred on the main window, and closes on Enter.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using ALVATRO.ToolPattern.Client.About;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.Workbench.Shell.ToolBars;

namespace ALVATRO.Workbench.Hosting
{
    /// <summary>
    /// The About box: the "AboutBox" layout of the About resources (header, lines, footer) with the
    /// product, its version and manufacturer, the licence state, and the name and version of each
    /// loaded module.
    /// </summary>
    public class AboutManager : IAboutManager
    {
        private readonly ILocalizationProvider localization;

        public AboutManager(ILocalizationProvider localization)
        {
            this.localization = localization;
        }

        /// <summary>
        /// No licensing engine is part of the program, so no licence state is known.
        /// </summary>
        public string LicenseMessage
        {
            get { return string.Empty; }
        }

        public string GoToLicensing
        {
            get { return Text("OpenLicenseManager"); }
        }

        public void Show()
        {
            // Wrapping the localized text in one root element lets it hold sibling Header and
            // Footer elements; text that is not well-formed XML makes Parse throw.
            var layout = XElement.Parse("<AboutBox>" + Text("AboutBox") + "</AboutBox>");
            var settings = ConfigurationManager.AppSettings;
            var lines = new List<string>
            {
                settings["ApplicationName"] + " " + settings["ApplicationVersion"],
                settings["ApplicationManufacturer"],
                Text("CurrentLicenseState") + ": " + LicenseMessage
            };
            string[] modules = WorkbenchHost.ModuleAssemblies(settings);
            lines.AddRange(AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetName())
                .Where(a => modules.Contains(a.Name))
                .Select(a => a.Name + " " + a.Version));

            var panel = new StackPanel { Margin = new Thickness(12) };
            // Casting a missing element to string gives null, so an absent Header or Footer leaves
            // an empty text block and an untitled window.
            panel.Children.Add(new TextBlock { Text = (string)layout.Element("Header"), FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 0, 8) });
            lines.ForEach(l => panel.Children.Add(new TextBlock { Text = l }));
            panel.Children.Add(new TextBlock { Text = (string)layout.Element("Footer"), Margin = new Thickness(0, 8, 0, 0) });
            var window = new Window
            {
                Title = (string)layout.Element("Header"),
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow
            };
            window.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    window.Close();
                }
            };
            window.ShowDialog();
        }

        private string Text(string name)
        {
            return localization.GetString(AboutButtonMenuItem.ResourceKey, name, localization.Culture);
        }
    }
}
