namespace ALVATRO.ToolPattern.Events
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public class EventBroker : IEventBroker
    {
        private readonly Dictionary<string, List<Subscription>> subscribers = new Dictionary<string, List<Subscription>>();
        private readonly Dictionary<(string Topic, object Publisher, string EventName), Delegate> publishers = new Dictionary<(string, object, string), Delegate>();
        private readonly object sync = new object();

        public void RegisterPublisher(string topic, object publisher, string eventName)
        {
            Requires.NotNullOrEmpty(topic, nameof(topic));
            Requires.NotNull(publisher, nameof(publisher));
            EventInfo info = GetEvent(publisher, eventName);
            Action<object, EventArgs> forward = (sender, e) => this.Publish(topic, sender, e);
            Delegate handler = Delegate.CreateDelegate(info.EventHandlerType, forward.Target, forward.Method);
            lock (this.sync)
            {
                if (this.publishers.ContainsKey((topic, publisher, eventName)))
                    return;
                this.publishers.Add((topic, publisher, eventName), handler);
            }

            info.AddEventHandler(publisher, handler);
        }

        public void UnregisterPublisher(string topic, object publisher, string eventName)
        {
            Delegate handler;
            lock (this.sync)
            {
                if (!this.publishers.TryGetValue((topic, publisher, eventName), out handler))
                    return;
                this.publishers.Remove((topic, publisher, eventName));
            }

            GetEvent(publisher, eventName).RemoveEventHandler(publisher, handler);
        }

        public void RegisterSubscriber(string topic, EventHandler handler)
        {
            this.Subscribe(topic, handler, (sender, e) => handler(sender, e));
        }

        public void RegisterSubscriber<TArgs>(string topic, EventHandler<TArgs> handler) where TArgs : EventArgs
        {
            this.Subscribe(topic, handler, (sender, e) =>
            {
                if (e is TArgs args)
                    handler(sender, args);
            });
        }

        public void UnregisterSubscriber(string topic, object subscriber, string methodName)
        {
            lock (this.sync)
            {
                if (topic != null && this.subscribers.TryGetValue(topic, out List<Subscription> list))
                    list.RemoveAll(s => s.Handler.Target == subscriber && s.Handler.Method.Name == methodName);
            }
        }

        private void Subscribe(string topic, Delegate handler, Action<object, EventArgs> invoke)
        {
            Requires.NotNullOrEmpty(topic, nameof(topic));
            Requires.NotNull(handler, nameof(handler));
            lock (this.sync)
            {
                if (!this.subscribers.TryGetValue(topic, out List<Subscription> list))
                    this.subscribers.Add(topic, list = new List<Subscription>());
                list.Add(new Subscription(handler, invoke));
            }
        }

        private void Publish(string topic, object sender, EventArgs e)
        {
            Subscription[] targets;
            lock (this.sync)
            {
                if (!this.subscribers.TryGetValue(topic, out List<Subscription> list))
                    return;
                targets = list.ToArray();
            }

            foreach (Subscription target in targets)
                target.Invoke(sender, e);
        }

        private static EventInfo GetEvent(object publisher, string eventName)
        {
            EventInfo info = publisher.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
                throw new ArgumentException($"{publisher.GetType().FullName} has no event {eventName}.", nameof(eventName));
            return info;
        }

        private sealed class Subscription
        {
            public Subscription(Delegate handler, Action<object, EventArgs> invoke)
            {
                this.Handler = handler;
                this.Invoke = invoke;
            }

            public Delegate Handler { get; }

            public Action<object, EventArgs> Invoke { get; }
        }
    }
}
