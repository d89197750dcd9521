using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.Business
{
    /// <summary>
    /// Define all the tags used in the feedback and their values.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors",
       Justification = "The compiler create a public constructor by default. I don't want to create a fake private constructor just for that rule")]
    public class FeedbackTags
    {
        /// <summary>
        /// Element and attribute names for feedback data; renaming any of them changes the names
        /// that are written and read.
        /// </summary>
        public static readonly string FeedbackData = "FeedbackData";
        public static readonly string TimeStamp = "TimeStamp";
        public static readonly string Source = "Source";
        public static readonly string AttributeId = "Id";
        public static readonly string Message = "Message";
        public static readonly string NavigationPoint = "NavigationPoint";
        public static readonly string Path = "Path";
        public static readonly string PathItem = "PathItem";
        /// <summary>
        /// Lower case, unlike the other tags, so it must match the exact case in the data.
        /// </summary>
        public static readonly string AttributeName = "name";
        public static readonly string HelpResourceKey = "HelpResourceKey"; // Alias to tag attribute name of the default help
        public static readonly string HelpTopicId = "HelpTopicId"; // Alias to tag attribute name of the default help
        public static readonly string HelpSearchTerm = "HelpSearchTerm"; // Alias to tag attribute name of the default help
    }
}
