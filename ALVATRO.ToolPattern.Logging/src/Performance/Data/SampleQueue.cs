using System;
using System.Threading;
using ALVATRO.ToolPattern.Logging.Performance.Snapshot;

namespace ALVATRO.ToolPattern.Logging.Performance.Data
{
    /// <summary>
    /// Unbounded linked queue. Producers append with compare-and-swap, and one background worker
    /// drains samples into the PerformanceLog.
    /// </summary>
    internal class SampleQueue : IDisposable
    {
        private class SampleNode
        {
            public PerformanceSample Sample;
            public SampleNode Next;
        }

        private SampleNode head;
        private SampleNode tail;
        private volatile bool execute = true;
        private readonly ManualResetEvent processEvent = new ManualResetEvent(false);
        private readonly int procCount = Environment.ProcessorCount;
        private readonly PerformanceLog log = new PerformanceLog();

        public SampleQueue()
        {
            // Starts with a dummy node. Head always points at an already consumed node, and its
            // Next holds the first pending sample.
            head = tail = new SampleNode();

            // Background thread, so it does not keep the process alive; samples still queued at
            // exit are not processed.
            var logWorker = new Thread(() =>
            {
                while (execute)
                {
                    processEvent.WaitOne();
                    ProcessQueue();
                }
            }) 
            { IsBackground = true };
            logWorker.Start();
        }

        ~SampleQueue()
        {
            DisposeInternal();
        }

        public void Post(PerformanceSample sample)
        {
            var node = new SampleNode { Sample = sample };
            
            while (true)
            {
                // Tail may lag one node behind. If its Next is already set, tail is helped forward
                // and the loop retries.
                var originalTail = tail;
                var originalTailNext = originalTail.Next;

                if (originalTail == tail)
                {
                    if (originalTailNext == null)
                    {
                        // Links the node only if Next is still null; if another producer won, the
                        // loop retries.
                        if (CompareAndSwap(ref originalTail.Next, originalTailNext, node))
                        {
                            // check whether the logging thread is waiting for tasks,
                            // and signal it
                            processEvent.Set();
                            break;
                        }
                    }
                    else
                    {
                        // Helps a lagging tail forward; a failure means another thread already
                        // moved it.
                        CompareAndSwap(ref tail, originalTail, originalTailNext);
                    }
                }
            }
        }

        public PerformanceSnapshot GetSnapshot()
        {
            var snapshot = new PerformanceSnapshot();
            log.FillSnapshot(snapshot);
            return snapshot;
        }

        public void Clear()
        {
            log.Clear();
        }

        private void ProcessQueue()
        {
            var spinWait = 0;
            while (true)
            {
                var originalHead = head;
                var originalTail = tail;
                var originalHeadNext = originalHead.Next;

                // Head changed between the reads, so the loop retries with a consistent view.
                if (originalHead != head)
                {
                    continue;
                }

                // Head equals tail: either the queue is empty or tail is lagging.
                if (originalHead == originalTail)
                {
                    if (spinWait < 10 && procCount > 1)
                    {
                        // Delay on multi-processor machine
                        Thread.SpinWait(20 * (spinWait + 1));
                    }
                    else if (spinWait < 15)
                    {
                        // Give up the rest of our time slice, but don't give up control
                        Thread.Sleep(0);
                    }
                    else
                    {
                        // Really give up control
                        Thread.Sleep(1);
                    }

                    // Empty when read, so the event is reset and the worker goes back to waiting,
                    // unless a sample was linked meanwhile: its Post may have set the event before
                    // this reset, so the queue is looked at again after it.
                    if (originalHeadNext == null)
                    {
                        processEvent.Reset();
                        if (head.Next == null)
                        {
                            return;
                        }
                        continue;
                    }
                    spinWait++;

                    // Tail was lagging behind a linked node; it is moved forward before the next
                    // try.
                    CompareAndSwap(ref tail, originalTail, originalHeadNext);
                }
                else
                {
                    // The sample is read before head moves, because this node becomes the new
                    // dummy.
                    var sample = originalHeadNext.Sample;
                    if (CompareAndSwap(ref head, originalHead, originalHeadNext))
                    {
                        log.AddSample(sample);
                    }
                }
            }
        }

#pragma warning disable 0420
        private static bool CompareAndSwap(ref SampleNode original, SampleNode comparand, SampleNode newValue)
        {
            return comparand == Interlocked.CompareExchange(ref original, newValue, comparand);
        }
#pragma warning restore 0420

        public void Dispose()
        {
            DisposeInternal();
            GC.SuppressFinalize(this);
        }

        private void DisposeInternal()
        {
            // execute is cleared before the event is set, so the worker it wakes sees it and ends
            // once ProcessQueue returns.
            execute = false;
            processEvent.Set();
        }
    }
}
