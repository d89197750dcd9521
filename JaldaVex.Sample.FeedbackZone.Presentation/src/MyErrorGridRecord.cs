/*
 * Builds a grid row from an XML feedback message. The constructor decodes the message into its
 * text, the optional help key, topic and search term, and the text of the navigation point named
 * by MyErrorModelView.PanelName. It also takes a sequence number from the static counter on
 * ErrorModelView, which all records share, and stores the creation date and time as display
 * strings. MatchSearch then filters rows on the decoded message and that origin name.
 */
using System;
using System.IO;
using System.Xml;
using JaldaVex.Business;
using JaldaVex.Utility.FeedbackZone;

namespace JaldaVex.Sample.FeedbackZone.Presentation
{
    internal class MyErrorGridRecord : GridRecord
    {
        private int _errorNumber;
        private string _message;
        private string _resourceKey;
        private string _topicId;
        private string _searchTerm;
        private string _originTargetName;

        public override int ErrorNumber
        {
            get { return _errorNumber; }
            set { _errorNumber = value; }
        }

        public override string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public override string OriginTargetName
        {
            get { return _originTargetName; }
            set { _originTargetName = value; }
        }

        public override string SearchTerm
        {
            get { return _searchTerm; }
            set { _searchTerm = value; }
        }

        public override string TopicId
        {
            get { return _topicId; }
            set { _topicId = value; }
        }

        public override string ResourceKey
        {
            get { return _resourceKey; }
            set { _resourceKey = value; }
        }

        public string Date
        {
            get;
            set;
        }

        public string Time
        {
            get; set;
        }

        public MyErrorGridRecord(string category, string rawMessage, object context, int token, DateTime dateTime)
            : base(category, rawMessage, context, token)
        {
            // Decoding replaces the raw XML with the plain message text, so Message and search
            // work on readable text rather than markup.
            DecodeRawMessageWithHelpContext(rawMessage);
            Category = category;
            // Date and time are formatted once, in the current culture, when the record is
            // created.
            Date = dateTime.ToShortDateString();
            Time = dateTime.ToLongTimeString();
        }

        public override bool MatchSearch(string target)
        {
            // A null or empty search term matches no row rather than every row.
            if (string.IsNullOrEmpty(target))
                return false;

            // OriginTargetName stays null unless a navigation child matched the panel name, and
            // only then is it also searched. For example, the target "disk" matches the message
            // "Disk full" because the comparison ignores case.
            if (OriginTargetName != null)
                return (-1 != Message.IndexOf(target, StringComparison.CurrentCultureIgnoreCase)
                    || -1 != OriginTargetName.IndexOf(target, StringComparison.CurrentCultureIgnoreCase));
            else
                return -1 != Message.IndexOf(target, StringComparison.CurrentCultureIgnoreCase);
        }

        private void DecodeRawMessageWithHelpContext(string rawMessage)
        {
            // This is a post-increment, so the record takes the counter's current value and the
            // next record gets one more.
            _errorNumber = ErrorModelView.ErrorSequenceNumber++;
            XmlDocument xmlDocument = new XmlDocument();
            using (StringReader reader = new StringReader(rawMessage))
            {
                try
                {
                    xmlDocument.Load(reader);
                }
                catch (XmlException xe)
                {
                    // Any XML parse failure is rethrown as a general Exception, with the
                    // XmlException kept as the inner exception.
                    throw new Exception("Error while decoding message", xe);
                }
            }
            // The message element is required. The help elements are optional, because
            // XmlNodeList's indexer returns null past the end, and their fields then stay null.
            _message = xmlDocument.GetElementsByTagName(FeedbackTags.Message)[0].InnerText;
            if (xmlDocument.GetElementsByTagName(FeedbackTags.HelpResourceKey)[0] != null)
                _resourceKey = xmlDocument.GetElementsByTagName(FeedbackTags.HelpResourceKey)[0].InnerText;
            if (xmlDocument.GetElementsByTagName(FeedbackTags.HelpTopicId)[0] != null)
                _topicId = xmlDocument.GetElementsByTagName(FeedbackTags.HelpTopicId)[0].InnerText;
            if (xmlDocument.GetElementsByTagName(FeedbackTags.HelpSearchTerm)[0] != null)
                _searchTerm = xmlDocument.GetElementsByTagName(FeedbackTags.HelpSearchTerm)[0].InnerText;

            var rawNavigation = xmlDocument.GetElementsByTagName(FeedbackTags.NavigationPoint);
            // A message may carry at most one navigation point. Otherwise decoding fails and the
            // exception text includes the raw message.
            if (rawNavigation.Count > 1)
            {
                throw new Exception("Oops too many navigationPoints in message: " + rawMessage);
            }

            if (rawNavigation.Count == 1)
            {
                // Only the children of the navigation point's first child are scanned. Each child
                // must have the name attribute. If several children match, the last one wins.
                foreach (XmlNode navigationPoint in rawNavigation[0].ChildNodes[0].ChildNodes)
                {
                    // The comparison is ordinal and case-sensitive.
                    if (navigationPoint.Attributes.GetNamedItem(FeedbackTags.AttributeName).Value
                        .Equals(MyErrorModelView.PanelName))
                    {
                        _originTargetName = navigationPoint.InnerText;
                    }
                }
            }
        }
    }
}
