/*
 * Formats the executing assembly's version for display; the property recomputes it on each read.
 */
using System;
using System.Reflection;

namespace MainModulePresentation.Helper
{
    public static class SoftwareVersionHelper
    {
        public static string GetSoftwareVersion()
        {
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string versionText = $"V {version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
            return versionText;
        }

        public static string SoftwareVersion
        {
            get {
                return GetSoftwareVersion();
            }
        }
    }
}
