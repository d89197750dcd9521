/*
 * Holds the three category names used to label feedback messages. They are static readonly fields
 * rather than constants, so assemblies that reference them read the values at run time.
 */
using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.Business
{
    /// <summary>
    /// associate categories and color
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors",
     Justification = "The compiler create a public constructor by default. I don't want to create a fake private constructor just for that rule")]
    public class FeedbackCategory
    {
        public static readonly string Error = "Error";
        public static readonly string Warning = "Warning";
        public static readonly string Information = "Information";
    }
}
