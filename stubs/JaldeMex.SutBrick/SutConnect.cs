// Stand-in for the usage-statistics client (JaldeMex.SutBrick.SutConnect). The real one reports to a
// statistics service; this one keeps the counters and values it is given in memory and sends nothing.
using System;
using System.Collections.Generic;
using JaldeMex.SutContracts;

namespace JaldeMex.SutBrick
{
    public class SutConnect : IDisposable
    {
        private readonly Dictionary<string, double> counters = new Dictionary<string, double>();
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly Dictionary<string, double[]> minMaxAvg = new Dictionary<string, double[]>();
        private readonly object sync = new object();
        private bool disposed;

        /// <summary>Nothing to reach: the statistics stay in this process.</summary>
        public bool PingService(out string message)
        {
            message = disposed ? "Disposed" : "Local statistics store";
            return !disposed;
        }

        public void IncreaseProductCounter(GroupSelector group, string tag, double amount)
        {
            lock (sync)
            {
                double current;
                counters.TryGetValue(Key(group, tag), out current);
                counters[Key(group, tag)] = current + amount;
            }
        }

        public void SetProductValue(GroupSelector group, string tag, string value)
        {
            lock (sync)
            {
                values[Key(group, tag)] = value;
            }
        }

        /// <summary>Keeps min, max, sum and count of the values given for a tag.</summary>
        public void UpdateProductMinMaxAvgValue(GroupSelector group, string tag, double value)
        {
            lock (sync)
            {
                double[] entry;
                if (!minMaxAvg.TryGetValue(Key(group, tag), out entry))
                {
                    minMaxAvg[Key(group, tag)] = new[] { value, value, value, 1d };
                    return;
                }
                entry[0] = Math.Min(entry[0], value);
                entry[1] = Math.Max(entry[1], value);
                entry[2] += value;
                entry[3]++;
            }
        }

        public void SetApplicationCharacteristic(GroupSelector group, string projectFileName, string tag, string value)
        {
            SetProductValue(group, projectFileName + "/" + tag, value);
        }

        public void Dispose()
        {
            disposed = true;
        }

        private static string Key(GroupSelector group, string tag)
        {
            return (group == null ? string.Empty : group.ToString()) + "|" + tag;
        }
    }
}
