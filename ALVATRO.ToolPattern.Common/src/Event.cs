namespace ALVATRO.ToolPattern
{
    using System;
    using System.ComponentModel;

    /// <summary>Raises an event whose handler may be null (no subscriber).</summary>
    public static class Event
    {
        public static void Raise(EventHandler handler, object sender)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }

        public static void Raise(PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
