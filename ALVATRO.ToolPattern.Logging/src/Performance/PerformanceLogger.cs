using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using ALVATRO.ToolPattern.Logging.Performance.Data;
using ALVATRO.ToolPattern.Logging.Performance.Snapshot;

namespace ALVATRO.ToolPattern.Logging.Performance
{
    /// <summary>
    /// The performance logger class.
    /// </summary>
    public static class PerformanceLogger
    {
        #region Private static fields

        /// <summary>
        /// The underlying log storage.
        /// </summary>
        private static readonly SampleQueue queue = new SampleQueue();

        /// <summary>
        /// Whether or the <see cref="QueryPerformanceCounter"/> methods are supported.
        /// </summary>
        private static readonly bool highResolution;

        // The save snapshot action.
        private static Action<PerformanceSnapshot> saveAction;

        #endregion

        #region Public static properties

        /// <summary>
        /// Gets and sets the frequency of timer.
        /// </summary>
        internal static double Frequency { get; set; }

        #endregion

        #region Public static constructors

        /// <summary>
        /// Initializes static members of the <see cref="PerformanceLogger"/> class.
        /// </summary>
        static PerformanceLogger()
        {
            // Frequency is counter ticks per second, so dividing a tick difference by it gives
            // seconds.
            long frequency;
            // When the high-resolution counter is unavailable, timestamps come from
            // DateTime.UtcNow.Ticks instead. Those run at 10,000,000 per second, so Frequency is
            // set to match that unit. Off Windows there is no kernel32, hence no such counter.
            bool available;
            try { available = QueryPerformanceFrequency(out frequency); }
            catch (TypeLoadException) { available = false; frequency = 0; }
            if (available)
            {
                highResolution = true;
                Frequency = frequency;
            }
            else
            {
                highResolution = false;
                Frequency = 10000000;
            }
        }

        #endregion

        #region Public static methods and operators

        /// <summary>
        /// Adds the sample to the current active log.
        /// </summary>
        public static void AddSample(string moduleName, string typeName, string methodName, string targetName, LoggingPoint loggingPoint)
        {
            // Timestamp and memory are read on the calling thread before posting, so time spent in
            // the queue does not enter the measurement.
            var timestamp = GetTimestamp();
            // false means no collection is forced; the value is the current estimate of the whole
            // managed heap, not of this call.
            var memory = GC.GetTotalMemory(false);

            // Post only enqueues and aggregation runs on the queue's background thread. A snapshot
            // taken right afterwards may not include this sample yet.
            queue.Post(new PerformanceSample
            {
                ModuleName = moduleName,
                TypeName = typeName,
                MethodName = methodName,
                TargetName = targetName,
                LoggingPoint = loggingPoint,
                ThreadId = Thread.CurrentThread.ManagedThreadId,
                Timestamp = timestamp,
                Memory = memory
            });
        }

        /// <summary>
        /// Saves the snapshot.
        /// </summary>
        public static void SaveSnapshot(string snapshotName)
        {
            var snap = queue.GetSnapshot();
            snap.Name = snapshotName;

            // Copied to a local so the null check and the invocation see the same delegate even if
            // a handler is added meanwhile.
            var action = saveAction;
            if (action != null)
            {
                // Handlers run on a thread-pool thread, not on the caller's thread. All registered
                // handlers receive the same snapshot instance.
                ThreadPool.QueueUserWorkItem(state => action(snap));
            }
        }

        /// <summary>
        /// Adds the action that is invoked with each saved snapshot.
        /// </summary>
        public static void AddSnapshotSaveAction(Action<PerformanceSnapshot> action)
        {
            // Delegates are combined here, so adding the same handler twice makes it run twice per
            // snapshot.
            saveAction += action;
        }
        #endregion

        #region Public static methods

        /// <summary>
        /// Reset the contents of the current log in same process environment.
        /// </summary>
        public static void Reset()
        {
            // Clears the aggregated records only; samples still in the queue are added after the
            // reset.
            queue.Clear();
        }

        #endregion

        #region Non-public static methods from unmanaged code

        /// <summary>
        /// Retrieves the performance counter in the high-resolution (greater than 1-microsecond).
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long value);

        /// <summary>
        /// Retrieves the frequency of the high-resolution performance counter.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long value);

        /// <summary>
        /// Gets the current timestamp.
        /// </summary>
        private static long GetTimestamp()
        {
            if (highResolution)
            {
                long value;
                // Reached only once QueryPerformanceFrequency has succeeded; the return value of
                // this call is not checked.
                QueryPerformanceCounter(out value);
                return value;
            }

            return DateTime.UtcNow.Ticks;
        }

        #endregion
    }
}
