using System.Runtime.InteropServices;
using Xunit;

namespace Catalogue.Tests
{
    /// <summary>
    /// A test that opens the SQLite catalogue: skipped on Arm, for which no served package has a native SQLite.Interop.
    /// </summary>
    public sealed class CatalogueFactAttribute : FactAttribute
    {
        public CatalogueFactAttribute()
        {
            Architecture arch = RuntimeInformation.ProcessArchitecture;
            if (arch == Architecture.Arm || arch == Architecture.Arm64)
            {
                Skip = "No Arm build of SQLite.Interop is served for System.Data.SQLite 1.0.115.5, so the catalogue cannot be opened here.";
            }
        }
    }
}
