/*
 * Holds the URI string that identifies the feedback zone's localization resources.
 */
namespace JaldaVex.Utility.FeedbackZone
{
   /// <summary>
   /// Resource keys
   /// </summary>
   public static class ResourceKeys
   {
      public const string FeedbackZone = "http://zallanex-electric.com/workbench/localization/FeedbackZoneResources";
   }
}
