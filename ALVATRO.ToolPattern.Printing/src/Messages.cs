/*
 * Supplies the page setup error texts by name from this assembly's Messages resources, looked up
 * each time a property is read, so the current UI culture chooses the translation.
 */
namespace ALVATRO.ToolPattern.Printing
{
    using System.Resources;

    /// <summary>The texts of the page setup errors (Messages.resx).</summary>
    internal static class Messages
    {
        /// <summary>
        /// The base name must equal the embedded resource's full name; GetString returns null for a
        /// name the resources lack.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("ALVATRO.ToolPattern.Printing.Messages", typeof(Messages).Assembly);

        internal static string InvalidPageSize => ResourceManager.GetString(nameof(InvalidPageSize));

        internal static string InvalidPageSizeMargin => ResourceManager.GetString(nameof(InvalidPageSizeMargin));

        internal static string InvalidMargin => ResourceManager.GetString(nameof(InvalidMargin));

        internal static string InvalidMarginPageSize => ResourceManager.GetString(nameof(InvalidMarginPageSize));
    }
}

