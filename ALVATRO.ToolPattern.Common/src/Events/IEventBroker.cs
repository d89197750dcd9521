namespace ALVATRO.ToolPattern.Events
{
    using System;

    /// <summary>
    /// Connects publishers and subscribers by topic: an event of a registered publisher reaches every
    /// subscriber of its topic.
    /// </summary>
    public interface IEventBroker
    {
        /// <summary>Forwards the event named <paramref name="eventName"/> of <paramref name="publisher"/> to the topic.</summary>
        void RegisterPublisher(string topic, object publisher, string eventName);

        void UnregisterPublisher(string topic, object publisher, string eventName);

        void RegisterSubscriber(string topic, EventHandler handler);

        /// <summary>Subscribes a handler that receives the topic's events whose arguments are a <typeparamref name="TArgs"/>.</summary>
        void RegisterSubscriber<TArgs>(string topic, EventHandler<TArgs> handler) where TArgs : EventArgs;

        /// <summary>Removes the handlers of the topic that are the method <paramref name="methodName"/> of <paramref name="subscriber"/>.</summary>
        void UnregisterSubscriber(string topic, object subscriber, string methodName);
    }
}
