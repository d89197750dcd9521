/*
 * Wraps the application's current UI dispatcher to run work on the UI thread, synchronously,
 * asynchronously or with a returned value. Each call reads the dispatcher again. DoEvents lets
 * queued UI work run before it returns.
 */
using System;
using System.Security.Permissions;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Presentation;

namespace MainModulePresentation.Helper
{
    public static class UIDispatcherHelper
    {
        public static Dispatcher GetDispatcher()
        {
            return UIDispatcher.Current;
        }

        public static void Invoke(Action action)
        {
            GetDispatcher().Invoke(action);
        }

        public static void InvokeAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            GetDispatcher().BeginInvoke(action, priority);
        }

        internal static T Invoke<T>(Func<T> action)
        {
            return GetDispatcher().Invoke(action);
        }

        [SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            // Pushes a nested message loop that ends only when ExitFrame runs. ExitFrame is queued
            // at Background priority, so pending work at higher priority is processed first.
            DispatcherFrame frame = new DispatcherFrame();
            GetDispatcher().BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
