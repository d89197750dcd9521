/*
 * Error model view whose record factory turns each feedback item into a MyErrorGridRecord stamped
 * with the current local time.
 */
using System;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Localization;
using JaldaVex.Utility.FeedbackZone;

namespace JaldaVex.Sample.FeedbackZone.Presentation
{
    internal class MyErrorModelView : ErrorModelView
    {
        /// <summary>
        /// This is the navigation attribute value the records look for. Changing it affects all
        /// later decoding.
        /// </summary>
        public static string PanelName = "panel";
        public MyErrorModelView(IEventBroker eventBroker, ILocalizationProvider localizationProvider) : base(eventBroker, localizationProvider)
        {
            TheGridRecordDelegate = (Category, Message, Context, Token) => {
                return new MyErrorGridRecord(Category, Message, Context, Token, DateTime.Now);
            };
        }
    }
}
