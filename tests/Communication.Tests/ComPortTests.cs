/*
 * Checks how ComPortSelectorService picks the port shared by the communication and bootloader
 * services, either by name among the ports the machine lists or through AutoSetup reading USB
 * entries under the local-machine registry. Registry-based tests write their entries through
 * WithRegistry, which removes the device keys afterwards even when an assertion fails, so one
 * test's entries never feed AutoSetup in the next. Tests needing a real port are skipped when the
 * machine lists none.
 */
using System;
using System.IO.Ports;
using System.Linq;
using JaldeMex.XXSoftware.BusinessLogic;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// A test that needs a serial port on the machine (Mono lists /dev/ttyS*, /dev/ttyUSB*, ...): skipped where there is none.
/// </summary>
public sealed class SerialPortFactAttribute : FactAttribute
{
    public SerialPortFactAttribute()
    {
        // Checked when the attribute is created, so with an empty port list the test is marked
        // skipped instead of failing on First().
        if (SerialPort.GetPortNames().Length == 0)
        {
            Skip = "This machine has no serial port, and only a present port can be chosen.";
        }
    }
}

/// <summary>
/// Choosing the box's COM port. AutoSetup finds the box by its USB ids under HKLM\SYSTEM\CurrentControlSet\Enum
/// (emulated by Mono), as Windows records it when the box is plugged.
/// </summary>
public class ComPortTests
{
    private const string EnumKey = @"SYSTEM\CurrentControlSet\Enum\USB";
    private const string BoxKey = "VID_16DE&PID_0088";

    private readonly ComPortSelectorService selector = new ComPortSelectorService(Box.Com, Box.Boot);

    /// <summary>
    /// fill writes the device keys and then test runs. The finally block deletes both device keys
    /// the tests use, and passes false so that a key which was never written raises no error.
    /// </summary>
    private static void WithRegistry(Action<RegistryKey> fill, Action test)
    {
        using (RegistryKey usb = Registry.LocalMachine.CreateSubKey(EnumKey))
        {
            try
            {
                fill(usb);
                test();
            }
            finally
            {
                usb.DeleteSubKeyTree(BoxKey, false);
                usb.DeleteSubKeyTree("VID_1234&PID_0088", false);
            }
        }
    }

    [SerialPortFact]
    public void APortIsChosenByNameOnlyAmongThePresentOnes()
    {
        string port = selector.GetAvailableComPort().First();

        selector.SetComPort(port);

        Assert.Equal(port, Box.Com.COMPort);
        Assert.Equal(port, Box.Boot.COMPort);
        // COM99 is taken to be absent, so the test expects a refusal that leaves the chosen port
        // unchanged.
        Assert.Throws<ArgumentException>(() => selector.SetComPort("COM99"));
        Assert.Equal(port, Box.Com.COMPort);
    }

    [SerialPortFact]
    public void AutoSetupTakesThePortOfThePluggedBoxAndSkipsAnInstanceWithoutDeviceParameters()
    {
        string port = selector.GetAvailableComPort().First();
        WithRegistry(usb =>
        {
            // The first box instance has no Device Parameters subkey, and the other vendor's entry
            // names COM98. AutoSetup is expected to pass over both and take the port of the second
            // box instance.
            usb.CreateSubKey(BoxKey + @"\5&1A2B3C&0&1").Dispose();
            usb.CreateSubKey(@"VID_1234&PID_0088\1\Device Parameters").SetValue("PortName", "COM98");
            usb.CreateSubKey(BoxKey + @"\5&1A2B3C&0&2\Device Parameters").SetValue("PortName", port);
        }, () =>
        {
            selector.AutoSetup();

            Assert.Equal(port, Box.Com.COMPort);
            Assert.Equal(port, Box.Boot.COMPort);
            Assert.False(selector.PortMustBeChosen());
        });
    }

    [Fact]
    public void WithoutAPluggedBoxThePortIsNCAndTheBoxCannotBeReached()
    {
        // The only entry names COM97, which the test treats as not present. Both services are then
        // expected to read "NC", and neither can reach the box.
        WithRegistry(usb => usb.CreateSubKey(BoxKey + @"\5&1A2B3C&0&1\Device Parameters").SetValue("PortName", "COM97"), () =>
        {
            selector.AutoSetup();

            Assert.Equal("NC", Box.Com.COMPort);
            Assert.Equal("NC", Box.Boot.COMPort);
            Assert.Throws<CommunicationException>(() => Box.Com.Connect());
            Assert.Null(Box.Boot.GetFirmwareVersion());
        });
    }
}
