/*
 * Mutable category, text and context triple; IFeedbackBuffer.GetMessages returns a list of these.
 */
namespace JaldaVex.Business
{
    public class MessageRecord
    {
        public string Category { get; set; }
        public string Message { get; set; }
        public object Context { get; set; }
        public MessageRecord(string category, string message, object context)
        {
            this.Category = category;
            this.Message = message;
            this.Context = context;
        }
    }
}
