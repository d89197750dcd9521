using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Interop;

using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// USB notification service.
    /// </summary>
    [Export(typeof(IUsbNotificationService))]
    public class UsbNotificationService : IUsbNotificationService
    {
        // USB descriptor Guid.
        private readonly Guid GuidDevinterfaceUSBDevice = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        // Intern Constants
        private const int WmDeviceChange = 0x0219;
        /// <summary>
        /// This type value is written into the registration filter and also compared on incoming
        /// broadcasts, so the two uses must stay the same.
        /// </summary>
        private const int DbtDevtypDeviceInterface = 0x00000005;

        // Private vars
        private readonly object handlerLocker = new object();
        /// <summary>
        /// This lock is separate from handlerLocker so that a slow event subscriber holding it
        /// cannot block add, remove or registration.
        /// </summary>
        private readonly object eventSerializer = new object();
        private IntPtr mainWindowhandle;
        private IntPtr notificationHandle;
        /// <summary>
        /// This count is kept only under handlerLocker and counts every add, including adding the
        /// same handler more than once.
        /// </summary>
        private int UsbNotificationEventUsers;

        /// <summary>
        /// Registers for device notification.
        /// </summary>
        /// <param name="recipient">The recipient.</param>
        /// <param name="notificationFilter">The notification filter.</param>
        /// <param name="flags">The flags.</param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [SuppressMessage("Microsoft.Interoperability", "CA1414:MarkBooleanPInvokeArgumentsWithMarshalAs", Justification = "Reviewed")]
        private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

        /// <summary>
        /// Unregisters for device notification.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        [SuppressMessage("Microsoft.Security", "CA2118:ReviewSuppressUnmanagedCodeSecurityUsage", Justification = "Reviewed")]
        [SuppressMessage("Microsoft.Security", "CA5122:PInvokesShouldNotBeSafeCriticalFxCopRule", Justification = "Reviewed")]
        [SuppressMessage("Microsoft.Usage", "CA2205:UseManagedEquivalentsOfWin32Api", Justification = "Reviewed")]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        /// <summary>
        /// Executes the initialization in background.
        /// </summary>
        private void ExecuteInitializationInBackground()
        {
            // Wait for Process main window handle
            var process = Process.GetCurrentProcess();
            // The window handle may not exist yet when Start runs, so this loop polls every 250 ms
            // until an HwndSource is found. It has no timeout and retries for as long as no main
            // window appears.
            HwndSource source = null;
            IntPtr MainWindowHandle;
            do
            {
                Thread.Sleep(250);

                // https://blogs.msdn.microsoft.com/winsdk/2010/01/27/how-to-retrieve-the-mainwindowhandle-from-a-wpf-process/
                process.WaitForInputIdle();
                process.Refresh();
                MainWindowHandle = process.MainWindowHandle;
                // ToInt32 on IntPtr throws on a 64-bit process if the handle value does not fit in
                // 32 bits.
                if (MainWindowHandle.ToInt32() != 0)
                {
                    source = HwndSource.FromHwnd(MainWindowHandle);
                }
            }
            while (source == null);

            // Register to received message
            source.AddHook(WndProc);

            // And register notification
            lock (this.handlerLocker)
            {
                // The handle is published under the same lock the event accessors use, so a
                // subscriber added before this point is registered here exactly once. One added
                // after it is registered from add.
                this.mainWindowhandle = MainWindowHandle;
                if (this.UsbNotificationEventUsers > 0)
                {
                    this.RegisterUsbDeviceNotification();
                }
            }
        }

        /// <summary>
        /// Called when winproc message is received.
        /// </summary>
        /// <param name="hwnd">The hwnd.</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="wParam">The w param.</param>
        /// <param name="lParam">The l param.</param>
        /// <param name="handled">The handled.</param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The filter requires WM_DEVICECHANGE with a non-null lParam and a wParam that is a
            // member of UsbNotificationType, so the struct is only read for known notification
            // codes.
            if (msg == WmDeviceChange && lParam != IntPtr.Zero && Enum.IsDefined(typeof(UsbNotificationType), wParam.ToInt32()))
            {
                // Check if the event triggered is a device interface event
                var strucDeviceInterface = (DevBroadcastDeviceinterfaceEvent)Marshal.PtrToStructure(lParam, typeof(DevBroadcastDeviceinterfaceEvent));
                // Broadcasts of other device types have a different layout, so the name is read
                // only when the type is device interface.
                if (strucDeviceInterface.DeviceType == DbtDevtypDeviceInterface)
                {
                    // and that it is our device (VID & PID).
                    if (new string(strucDeviceInterface.Name).Contains(@"VID_16DE&PID_0088"))
                    {
                        // wParam was already checked by Enum.IsDefined above, so this conversion
                        // always yields a defined value.
                        var notificationArg = (UsbNotificationType)Enum.ToObject(typeof(UsbNotificationType), wParam.ToInt32());

                        // The event is raised on a pool thread, so WndProc returns at once without
                        // waiting for subscribers. Events may still be delivered in a different
                        // order from how the messages arrived, since the tasks compete for the
                        // lock.
                        Task.Factory.StartNew(() =>
                        {
                            // Serialize all down events
                            lock (this.eventSerializer)
                            {
                                // Fire the event.
                                this.UsbNotificationEvent_internal.Invoke(this, new UsbNotificationArgs(notificationArg));
                            }
                        });
                    }
                }
            }

            // Returning zero and leaving handled false lets other hooks on the window still see
            // the message.
            return IntPtr.Zero;
        }

        /// <summary>
        /// The local event handler.
        /// </summary>
        private event EventHandler<UsbNotificationArgs> UsbNotificationEvent_internal;

        /// <summary>
        /// This provides us a windows message hook to our own window.
        /// </summary>
        public event EventHandler<UsbNotificationArgs> UsbNotificationEvent
        {
            add
            {
                // Register notifcation if required.
                lock (this.handlerLocker)
                {
                    // Registration happens only on the first subscriber. If the window handle is
                    // not known yet, ExecuteInitializationInBackground registers later instead.
                    if (this.UsbNotificationEventUsers == 0 && this.mainWindowhandle.ToInt32() != 0)
                    {
                        this.RegisterUsbDeviceNotification();
                    }

                    this.UsbNotificationEventUsers++;
                }

                // The handler is attached after the count is raised and outside the lock.
                this.UsbNotificationEvent_internal += value;
            }

            remove
            {
                this.UsbNotificationEvent_internal -= value;

                // Unregistered hook if nothing on the forward chiain
                lock (this.handlerLocker)
                {
                    // No guard stops the count going below zero when an unknown handler is
                    // removed.
                    this.UsbNotificationEventUsers--;
                    if (this.UsbNotificationEventUsers == 0 && this.mainWindowhandle.ToInt32() != 0)
                    {
                        // The native notification is dropped when the last subscriber leaves.
                        UnregisterDeviceNotification(notificationHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Registers for USB device notification.
        /// </summary>
        private void RegisterUsbDeviceNotification()
        {
            // The Name field is a two-byte placeholder, so Size covers only the fixed part of the
            // structure plus that placeholder.
            DevBroadcastDeviceinterface devBroadcastDeviceinterface = new DevBroadcastDeviceinterface
            {
                DeviceType = DbtDevtypDeviceInterface,
                Reserved = 0,
                ClassGuid = GuidDevinterfaceUSBDevice,
                Name = 0
            };

            // Size is taken from the managed struct layout, which is sequential, and must match
            // the native DEV_BROADCAST_DEVICEINTERFACE header.
            devBroadcastDeviceinterface.Size = Marshal.SizeOf(devBroadcastDeviceinterface);
            IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(devBroadcastDeviceinterface.Size);
            Marshal.StructureToPtr(devBroadcastDeviceinterface, devBroadcastDeviceInterfaceBuffer, true);
            // Flag 0 means the recipient is a window handle, so the window must already exist
            // before this is called.
            this.notificationHandle = RegisterDeviceNotification(mainWindowhandle, devBroadcastDeviceInterfaceBuffer, 0);
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // Start returns at once, and registration happens on a pool thread once the main
            // window exists.
            Task.Factory.StartNew(() =>
            {
                this.ExecuteInitializationInBackground();
            });
        }

        /// <summary>
        /// Unexposed structure need to map native structure.
        /// </summary>
        /// <seealso cref="https://msdn.microsoft.com/en-us/library/aa363244(v=vs.85).aspx" />
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Reviewed")]
        public class DevBroadcastDeviceinterfaceEvent
        {
            // Notification lenght
            public int Size;

            // Type of the device being added or removed.
            public int DeviceType;

            // Of treatment
            public int Reserved;

            // Guid identifying the type of device which changes.
            public Guid ClassGuid;

            // Device path.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Reviewed")]
            public char[] Name;
        }

        /// <summary>
        /// Unexposed structure need to map native structure.
        /// </summary>
        /// <seealso cref="https://msdn.microsoft.com/en-us/library/windows/desktop/aa363246(v=vs.85).aspx"/>
        [StructLayout(LayoutKind.Sequential)]
        private struct DevBroadcastDeviceinterface
        {
            // Notification length
            internal int Size;

            // Type of the device being added or removed.
            internal int DeviceType;

            // Of treatment
            internal int Reserved;

            // Guid identifying the type of device which changes.
            internal Guid ClassGuid;

            // Not used but needed to map structure element!
            internal short Name;
        }
    }
}
