// Stand-in for the XX Box hardware: reads the box and the sensor the stand-in starts with from
// XXBoxStandIn.ini beside this dll. Lines are "key=value"; blank lines and lines starting with '#'
// are skipped. "box=<hardware>.<firmware>.<internal code>" gives the box's firmware version;
// "sensor.<address>=<value>" a value stored in the sensor. No file or no "box" line: no box is plugged.
using System.Collections.Generic;
using System.IO;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.XXBoxStandIn
{
    internal class BoxSettings
    {
        private const string SensorKey = "sensor.";

        /// <summary>Firmware version of the box; null when no box is plugged.</summary>
        public BoxVersion Version { get; set; }

        /// <summary>Values stored in the sensor, by parameter address.</summary>
        public Dictionary<int, string> SensorValues { get; } = new Dictionary<int, string>();

        public static BoxSettings Load(string path)
        {
            var settings = new BoxSettings();
            if (!File.Exists(path))
            {
                return settings;
            }

            foreach (string line in File.ReadAllLines(path))
            {
                string text = line.Trim();
                int equal = text.IndexOf('=');
                if (text.StartsWith("#") || equal < 0)
                {
                    continue;
                }

                string key = text.Substring(0, equal).Trim();
                string value = text.Substring(equal + 1).Trim();
                int address;
                if (key == "box")
                {
                    settings.Version = ParseVersion(value);
                }
                else if (key.StartsWith(SensorKey) && int.TryParse(key.Substring(SensorKey.Length), out address))
                {
                    settings.SensorValues[address] = value;
                }
            }

            return settings;
        }

        /// <summary>Reads "hardware.firmware.internal code"; null unless all three are bytes.</summary>
        public static BoxVersion ParseVersion(string text)
        {
            string[] parts = text.Split('.');
            byte hardware, firmware, internalCode;
            if (parts.Length != 3 || !byte.TryParse(parts[0], out hardware) || !byte.TryParse(parts[1], out firmware) || !byte.TryParse(parts[2], out internalCode))
            {
                return null;
            }

            return new BoxVersion { Hardware = hardware, Firmware = firmware, InternalCode = internalCode };
        }
    }
}
