/*
 * Interface exposing a settable context object, message text and integer token.
 */
namespace JaldaVex.Sample.FeedbackZone.Presentation
{
    internal interface IFeedbackFixer
    {
        object Context { get; set; }
        string Message { get; set; }
        int Token { get; set; }
    }
}
