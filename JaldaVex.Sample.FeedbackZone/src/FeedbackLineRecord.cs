using System.Xml;
using System.Xml.Linq;
using JaldaVex.Business;
using JaldaVex.Utility.FeedbackZone;

namespace JaldaVex.Sample.FeedbackZone
{
  /// <summary>
  /// A line of the output and FDT/DTM panels: the text of the feedback message (its Message
  /// element), or the raw text when the message is no feedback XML.
  /// </summary>
  internal class FeedbackLineRecord : GridRecord
  {
    public FeedbackLineRecord(string category, string rawMessage, object context, int token)
      : base(category, rawMessage, context, token)
    {
      try
      {
        Message = XElement.Parse(rawMessage).Element(FeedbackTags.Message)?.Value ?? rawMessage;
      }
      catch (XmlException)
      {
        Message = rawMessage;
      }
    }
  }
}
