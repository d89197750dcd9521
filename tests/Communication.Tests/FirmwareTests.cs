/*
 * Exercises BootloaderService on firmware files it builds itself. FirmwareFile writes a small text
 * image with a version line and encrypts it into .xxb, and Decrypted turns that into the .hex file
 * the checks read. Versions are derived from the box's current firmware, so a file can be newer,
 * older, or for other hardware. Flashing needs the session closed and the bootloader connected
 * first, and KillConnection in finally leaves the box reachable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using Xunit;

/// <summary>
/// The box firmware update in the order of the update wizard: signature, decryption, file check, bootloader, flash.
/// </summary>
public class FirmwareTests
{
    /// <summary>A firmware file (.xxb) for that box hardware and firmware version, made from an image by the service.</summary>
    private static string FirmwareFile(int hardware, int firmware)
    {
        // Each hardware and firmware pair gets its own temp file. The VERSION line holds
        // hardware.firmware.0, which VerifyFirmwareFile is expected to read back.
        string image = Path.Combine(Path.GetTempPath(), $"xxbox-{hardware}-{firmware}.img");
        File.WriteAllLines(image, new[] { "XXBOX-IMAGE", $"VERSION={hardware}.{firmware}.0", "DATA=0A0B0C", "CHECKSUM=0021" });
        string file = Path.ChangeExtension(image, ".xxb");
        Assert.True(Box.Boot.FileEncryption(image, file));
        return file;
    }

    private static string Decrypted(string file)
    {
        string hex = Path.ChangeExtension(file, ".hex");
        Assert.True(Box.Boot.FileDecryption(file, hex));
        return hex;
    }

    [Fact]
    public void TheBoxIsFlashedWithANewerFirmwareForItsHardware()
    {
        Box.Com.COMPort = Box.Port;
        BoxVersion current = Box.Boot.GetFirmwareVersion();
        string hex = Decrypted(FirmwareFile(current.Hardware, current.Firmware + 1));
        var log = new List<string>();
        EventHandler<UpdateLogArgs> onLog = (sender, e) => log.Add(e.Value);
        Box.Boot.UpdateLogEvent += onLog;
        try
        {
            // an unsigned program (this test host) may not update the box: the wizard stops at this check
            Assert.False(Box.Boot.CheckDigitalSignature());
            BoxVersion file = Box.Boot.VerifyFirmwareFile(hex);
            Assert.Equal(current.Hardware, file.Hardware);
            Assert.Equal(current.Firmware + 1, file.Firmware);

            // The normal session is closed before ConnectBootloader. After KillConnection,
            // GetFirmwareVersion reads the flashed version, one above the starting one.
            Box.Com.Disconnect();
            Box.Boot.ConnectBootloader();
            Box.Boot.UpdateFirmware(hex);
            Box.Boot.KillConnection();

            Assert.Equal(current.Firmware + 1, Box.Boot.GetFirmwareVersion().Firmware);
            Assert.Contains(log, x => x.StartsWith("Writing flash"));
        }
        finally
        {
            Box.Boot.UpdateLogEvent -= onLog;
            Box.Boot.KillConnection();
        }
    }

    [Fact]
    public void AFileForOtherHardwareOrOfAnOlderVersionIsToldAndOtherHardwareIsNotFlashed()
    {
        Box.Com.COMPort = Box.Port;
        BoxVersion current = Box.Boot.GetFirmwareVersion();
        string older = Decrypted(FirmwareFile(current.Hardware, current.Firmware - 1));
        string otherHardware = Decrypted(FirmwareFile(current.Hardware + 1, current.Firmware + 1));

        Assert.True(Box.Boot.VerifyFirmwareFile(older).Firmware < current.Firmware);
        Assert.NotEqual(current.Hardware, Box.Boot.VerifyFirmwareFile(otherHardware).Hardware);
        // Decrypting an already decrypted file is expected to return false rather than throw.
        Assert.False(Box.Boot.FileDecryption(older, older + ".txt"));
        try
        {
            Box.Boot.ConnectBootloader();
            // The file for other hardware is expected to be refused, so the final version read
            // equals the starting one.
            Assert.Throws<BootloaderException>(() => Box.Boot.UpdateFirmware(otherHardware));
        }
        finally
        {
            Box.Boot.KillConnection();
        }

        Assert.Equal(current.Firmware, Box.Boot.GetFirmwareVersion().Firmware);
    }
}
