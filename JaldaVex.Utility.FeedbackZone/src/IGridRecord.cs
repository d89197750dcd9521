/*
 * Defines one feedback grid row: an error number and text fields, with line and column held as
 * strings.
 */
namespace JaldaVex.Utility.FeedbackZone
{
   public interface IGridRecord
   {
      int ErrorNumber { get; set; }

      string Message { get; set; }

      string OriginTargetName { get; set; }

      string Line { get; set; }

      string Column { get; set; }

      string SearchTerm { get; set; }

      string TopicId { get; set; }

      string ResourceKey { get; set; }
   }
}
