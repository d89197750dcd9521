/*
 * Aggregates performance samples into one record per module, type, method, target and logging
 * point, keeping a call count plus time and memory averages and maxima. The dictionaries are
 * guarded by a small spin-then-sleep lock. Each thread's latest Enter timestamp is kept so later
 * points can measure elapsed time. The record is updated after the lock is released, and
 * FillSnapshot copies records under the lock into a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ALVATRO.ToolPattern.Logging.Performance.Snapshot;

namespace ALVATRO.ToolPattern.Logging.Performance.Data
{
    internal class PerformanceLog
    {
        private readonly Dictionary<string, PerformanceLogRecord> records = new Dictionary<string, PerformanceLogRecord>();
        /// <summary>
        /// Maps each managed thread id to the timestamp of its latest Enter sample, or 0 until one
        /// arrives.
        /// </summary>
        private readonly Dictionary<int, long> counters = new Dictionary<int, long>();
        private readonly Lock lockObj = new Lock();

        public void AddSample(PerformanceSample sample)
        {
            // The key is formatted before Enter so the string work stays outside the locked
            // section.
            var key = GenerateKey(sample);

            lockObj.Enter();

            PerformanceLogRecord record;
            if (!records.ContainsKey(key))
            {
                record = new PerformanceLogRecord(sample);
                records.Add(key, record);
            }
            else
            {
                record = records[key];
            }

            // A thread's counter entry is created with its first sample, whatever its point.
            if (!counters.ContainsKey(sample.ThreadId))
            {
                counters.Add(sample.ThreadId, 0);
            }

            lockObj.Exit();

            FillRecordData(sample, record);
        }

        private void FillRecordData(PerformanceSample sample, PerformanceLogRecord record)
        {
            record.CallCount++;

            switch (sample.LoggingPoint)
            {
                case LoggingPoint.Enter:
                    counters[sample.ThreadId] = sample.Timestamp;
                    break;
                case LoggingPoint.BeforeCall:
                case LoggingPoint.AfterCall:
                case LoggingPoint.BeforeNew:
                case LoggingPoint.AfterNew:
                case LoggingPoint.Exit:
                    // Timer ticks are divided by Frequency to give seconds; with Frequency
                    // 10,000,000, Enter at 1,000 and Exit at 11,000 give 0.001. With no Enter yet
                    // on the thread the counter is 0, so the whole timestamp is used.
                    var time = (sample.Timestamp - counters[sample.ThreadId]) / PerformanceLogger.Frequency;
                    // Each new value counts for half, and a zero average is treated as empty: an
                    // average of 4 followed by a time of 2 becomes 3.
                    record.TimeAverage = record.TimeAverage == 0 ? time : (record.TimeAverage / 2) + (time / 2);
                    if (record.TimeMax < time)
                    {
                        record.TimeMax = time;
                    }
                    break;
            }

            // Each half is shifted separately, which drops odd low bits: an average of 5 and a
            // sample of 3 give 2 + 1 = 3.
            record.MemoryAverage = record.MemoryAverage == 0
                                       ? sample.Memory
                                       : (record.MemoryAverage >> 1) + (sample.Memory >> 1);

            if (record.MemoryMax < sample.Memory)
            {
                record.MemoryMax = sample.Memory;
            }
        }

        public void FillSnapshot(PerformanceSnapshot snapshot)
        {
            lockObj.Enter();

            // The count cannot change while the lock is held, so every MoveNext below finds an
            // element.
            var recordsArray = new PerformanceLogRecord[records.Count];

            var enumerator = records.Values.GetEnumerator();
            for (int i = 0; i < recordsArray.Length; i++)
            {
                enumerator.MoveNext();
                // The clones keep the snapshot unchanged by later samples.
                recordsArray[i] = enumerator.Current.Clone();
            }

            lockObj.Exit();

            snapshot.SetRecords(recordsArray);
        }

        public void Clear()
        {
            lockObj.Enter();
            // Only records are cleared; thread counters stay.
            records.Clear();
            lockObj.Exit();
        }

        private static string GenerateKey(PerformanceSample sample)
        {
            return string.Format("{0},{1},{2},{3},{4}", sample.ModuleName, sample.TypeName,
                sample.MethodName, sample.TargetName, sample.LoggingPoint);
        }

        /// <summary>
        /// Not reentrant: lockCount is 0 when free and 1 when held, so a second Enter on the same
        /// thread waits forever.
        /// </summary>
        private class Lock
        {
            private int lockCount;

            public void Enter()
            {
                // If not in lock spin first
                if (Interlocked.CompareExchange(ref lockCount, 1, 0) == 0)
                {
                    return;
                }

                var procCount = Environment.ProcessorCount;

                for (var i = 0; ; i++)
                {
                    // Wait and spin
                    if (i < 10 && procCount > 1)
                    {
                        // The spin grows as 20, 40, … 200 iterations over the first ten retries,
                        // and only when there is more than one processor.
                        Thread.SpinWait(20 * (i + 1));         // Delay on multi-processor machine
                    }
                    else if (i < 15)
                    {
                        Thread.Sleep(0);            // Give up the rest of our time slice, but don't give up control
                    }
                    else
                    {
                        Thread.Sleep(1);            // Really give up control
                    }

                    // Recheck
                    if (lockCount == 0 && Interlocked.CompareExchange(ref lockCount, 1, 0) == 0)
                    {
                        return;
                    }
                }
            }

            public void Exit()
            {
                // Any caller can release the lock; ownership is not checked.
                lockCount = 0;
            }
        }
    }
}
