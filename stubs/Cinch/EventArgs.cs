// Stand-in for Cinch's event-argument types: EventToCommandArgs (the event a view passes to a command),
// UICompletedEventArgs (a popup's result and state) and CloseRequestEventArgs (a close request's result).
using System;

namespace Cinch
{
    public class EventToCommandArgs
    {
        public EventToCommandArgs(EventArgs eventArgs)
        {
            EventArgs = eventArgs;
        }

        public EventArgs EventArgs { get; private set; }
    }

    public class UICompletedEventArgs : EventArgs
    {
        public object State { get; set; }

        public bool? Result { get; set; }
    }

    public class CloseRequestEventArgs : EventArgs
    {
        public CloseRequestEventArgs(bool? result)
        {
            Result = result;
        }

        public bool? Result { get; private set; }
    }
}
