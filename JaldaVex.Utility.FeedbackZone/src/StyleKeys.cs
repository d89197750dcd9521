/*
 * Holds the resource key strings for the styles and templates of three views: error, output and
 * FdtDtm. Each group names a view style, a grid style, a toolbar template and a grid template.
 * Every constant's value is the same as its name, so code and resource dictionaries use one
 * spelling.
 */
namespace JaldaVex.Utility.FeedbackZone
{
   /// <summary>
   /// Style keys
   /// </summary>
   public static class StyleKeys
   {
      public const string ErrorViewStyle = "ErrorViewStyle";
      public const string TopErrorGridStyle = "TopErrorGridStyle";
      public const string ErrorToolbarTemplate = "ErrorToolbarTemplate";
      public const string ErrorGridTemplate = "ErrorGridTemplate";

      public const string OutputViewStyle = "OutputViewStyle";
      public const string TopOutputGridStyle = "TopOutputGridStyle";
      public const string OutputToolbarTemplate = "OutputToolbarTemplate";
      public const string OutputGridTemplate = "OutputGridTemplate";

      public const string FdtDtmViewStyle = "FdtDtmViewStyle";
      public const string FdtDtmGridStyle = "FdtDtmGridStyle";
      public const string FdtDtmToolbarTemplate = "FdtDtmToolbarTemplate";
      public const string FdtDtmGridTemplate = "FdtDtmGridTemplate";
   }
}
