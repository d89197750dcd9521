// Stand-in for Cinch's EventHandlerUtils.MakeWeak: wraps an event handler so that the subscription does
// not keep the handler's object alive; once that object is collected the wrapper unsubscribes itself
// through the given action. A lambda's closure object (which only the subscription holds) is kept, so
// such handlers keep working as long as the event source lives.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Cinch
{
    public static class EventHandlerUtils
    {
        public static EventHandler<TArgs> MakeWeak<TArgs>(EventHandler<TArgs> handler, Action<EventHandler<TArgs>> unregister)
            where TArgs : EventArgs
        {
            if (handler.Target == null || WeakDelegate.IsClosure(handler.Target))
            {
                return handler;
            }
            WeakReference target = new WeakReference(handler.Target);
            MethodInfo method = handler.Method;
            EventHandler<TArgs> weak = null;
            weak = (sender, e) =>
            {
                object receiver = target.Target;
                if (receiver == null)
                {
                    unregister?.Invoke(weak);
                    return;
                }
                try
                {
                    method.Invoke(receiver, new object[] { sender, e });
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            };
            return weak;
        }
    }

    internal static class WeakDelegate
    {
        /// <summary>True for the compiler-made object that holds a lambda's captured variables.</summary>
        public static bool IsClosure(object target)
        {
            return target != null && target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false);
        }
    }
}
