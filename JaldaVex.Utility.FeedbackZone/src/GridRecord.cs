using System;

namespace JaldaVex.Utility.FeedbackZone
{
   /// <summary>
   /// A grid row built from one buffer message. The raw message, its context and its token are kept
   /// as received, so GotoSource can hand them back; the shown fields are set by the subclass.
   /// </summary>
   public abstract class GridRecord : IGridRecord
   {
      private readonly string _rawMessage;

      protected GridRecord(string category, string rawMessage, object context, int token)
      {
         Category = category;
         _rawMessage = rawMessage;
         Context = context;
         Token = token;
      }

      public string Category { get; set; }

      public object Context { get; private set; }

      public int Token { get; private set; }

      public virtual int ErrorNumber { get; set; }

      public virtual string Message { get; set; }

      public virtual string OriginTargetName { get; set; }

      public virtual string SearchTerm { get; set; }

      public virtual string TopicId { get; set; }

      public virtual string ResourceKey { get; set; }

      public string Line { get; set; }

      public string Column { get; set; }

      public string GetRawMessage()
      {
         return _rawMessage;
      }

      /// <summary>
      /// True when the message holds the searched text, ignoring case; an empty text matches nothing.
      /// </summary>
      public virtual bool MatchSearch(string target)
      {
         return !string.IsNullOrEmpty(target) && Message != null
            && Message.IndexOf(target, StringComparison.CurrentCultureIgnoreCase) >= 0;
      }
   }
}
