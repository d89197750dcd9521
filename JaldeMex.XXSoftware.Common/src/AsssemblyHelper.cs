using System.IO;
using System.Reflection;

namespace JaldeMex.XXSoftware.Common
{
    /// <summary>
    /// Where the program's assemblies lie: the folder the plug-in assemblies and the Database folder are looked up in.
    /// </summary>
    public static class AsssemblyHelper
    {
        /// <summary>
        /// Gets the folder of this assembly, which is the program's folder.
        /// </summary>
        public static string GetExecutingAssemblyDirectoryPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
