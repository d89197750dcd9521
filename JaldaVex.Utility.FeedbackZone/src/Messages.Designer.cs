namespace JaldaVex.Utility.FeedbackZone
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   Strongly typed access to the strings of Messages.resx (the feedback zone's own messages).
    /// </summary>
    internal static class Messages
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("JaldaVex.Utility.FeedbackZone.Messages", typeof(Messages).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Buffer
        {
            get { return ResourceManager.GetString("Buffer", Culture); }
        }

        internal static string CannotReinitializeFeedbackProvider
        {
            get { return ResourceManager.GetString("CannotReinitializeFeedbackProvider", Culture); }
        }

        internal static string Error
        {
            get { return ResourceManager.GetString("Error", Culture); }
        }

        internal static string ErrorLoadingMessagesWhileGridRecordDelegateIsNull
        {
            get { return ResourceManager.GetString("ErrorLoadingMessagesWhileGridRecordDelegateIsNull", Culture); }
        }

        internal static string ErrorUnknownFeedbackBuffer
        {
            get { return ResourceManager.GetString("ErrorUnknownFeedbackBuffer", Culture); }
        }

        internal static string EventArgsForOnNewTraceMustImplementFeedbackEventArgs
        {
            get { return ResourceManager.GetString("EventArgsForOnNewTraceMustImplementFeedbackEventArgs", Culture); }
        }

        internal static string InitializingErrorModelViewWithEmptyFeedbackProvider
        {
            get { return ResourceManager.GetString("InitializingErrorModelViewWithEmptyFeedbackProvider", Culture); }
        }

        internal static string InitializingOutputModelViewWithEmptyFeedbackProvider
        {
            get { return ResourceManager.GetString("InitializingOutputModelViewWithEmptyFeedbackProvider", Culture); }
        }

        internal static string InternalError
        {
            get { return ResourceManager.GetString("InternalError", Culture); }
        }

        internal static string InvalidBufferName0
        {
            get { return ResourceManager.GetString("InvalidBufferName0", Culture); }
        }

        internal static string ReceivedMessageOfUnknownCategory
        {
            get { return ResourceManager.GetString("ReceivedMessageOfUnknownCategory", Culture); }
        }

        internal static string TheTargetMustBeOfTypeSystemWindowsMediaBrush
        {
            get { return ResourceManager.GetString("TheTargetMustBeOfTypeSystemWindowsMediaBrush", Culture); }
        }

        internal static string UnknownFeedbackBuffer
        {
            get { return ResourceManager.GetString("UnknownFeedbackBuffer", Culture); }
        }
    }
}
