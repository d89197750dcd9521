// Stand-in for Cinch's Mediator: a message bus between view models. Objects register methods marked
// [MediatorMessageSink("MESSAGE")] (one parameter) or handlers for a message; NotifyColleagues calls
// every live handler of that message whose parameter accepts the value. Receivers are held weakly, so
// registering does not keep a view model alive (a lambda's closure object, which nothing else holds,
// is kept).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Cinch
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MediatorMessageSinkAttribute : Attribute
    {
        public MediatorMessageSinkAttribute(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class Mediator
    {
        private static readonly Mediator instance = new Mediator();
        private readonly Dictionary<string, List<Handler>> handlers = new Dictionary<string, List<Handler>>();

        public static Mediator Instance
        {
            get { return instance; }
        }

        /// <summary>Registers every [MediatorMessageSink] method of the object.</summary>
        public void Register(object view)
        {
            foreach (MethodInfo method in view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (MediatorMessageSinkAttribute sink in method.GetCustomAttributes(typeof(MediatorMessageSinkAttribute), true))
                {
                    Add(sink.Message, new Handler(method.IsStatic ? null : view, method));
                }
            }
        }

        public void RegisterHandler<T>(string message, Action<T> handler)
        {
            Add(message, new Handler(handler.Target, handler.Method));
        }

        public void NotifyColleagues<T>(string message, T arg)
        {
            NotifyColleagues(message, (object)arg);
        }

        public void NotifyColleagues(string message, object arg)
        {
            List<Handler> targets;
            lock (handlers)
            {
                if (!handlers.TryGetValue(message, out targets))
                {
                    return;
                }
                targets.RemoveAll(h => !h.IsAlive);
                targets = targets.ToList();
            }
            foreach (Handler handler in targets)
            {
                handler.Invoke(arg);
            }
        }

        private void Add(string message, Handler handler)
        {
            lock (handlers)
            {
                List<Handler> list;
                if (!handlers.TryGetValue(message, out list))
                {
                    list = new List<Handler>();
                    handlers.Add(message, list);
                }
                list.Add(handler);
            }
        }

        private sealed class Handler
        {
            private readonly WeakReference target;
            private readonly object closure;
            private readonly MethodInfo method;
            private readonly Type parameterType;

            public Handler(object target, MethodInfo method)
            {
                if (WeakDelegate.IsClosure(target))
                {
                    closure = target;
                }
                this.target = target == null ? null : new WeakReference(target);
                this.method = method;
                parameterType = method.GetParameters().Single().ParameterType;
            }

            public bool IsAlive
            {
                get { return target == null || target.IsAlive; }
            }

            public void Invoke(object arg)
            {
                bool accepts = arg == null ? !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null : parameterType.IsInstanceOfType(arg);
                object receiver = target?.Target;
                if (accepts && (target == null || receiver != null))
                {
                    try
                    {
                        method.Invoke(receiver, new[] { arg });
                    }
                    catch (TargetInvocationException ex)
                    {
                        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    }
                }
            }
        }
    }
}
