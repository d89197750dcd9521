/*
 * Checks that the scheduler ends an analyzer recording at the scheduled time. It schedules an end
 * an hour away, replaces it with one a second away, then waits for the state-changed event and
 * verifies that the recording was stopped once and without error.
 */
using System;
using System.Threading;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using MainModulePresentation.Service;
using Moq;
using Xunit;

namespace Presentation.Tests
{
    public class TaskSchedulerTests
    {
        [Fact]
        public void ScheduledEndStopsTheRecording()
        {
            var record = new Mock<IAnalyzerRecordService>();
            var scheduler = new QuartzTaskScheduler();
            ScheduledAnalyserRecordEndedArgs ended = null;
            var done = new ManualResetEventSlim();
            // The handler stores the arguments and signals the event, so the test thread can block
            // until the scheduled job reports.
            scheduler.OnAnalyzerRecordStateChanged += (s, e) => { ended = e; done.Set(); };
            try
            {
                var end = DateTime.Now.AddSeconds(1);
                // a new end replaces one still pending
                scheduler.ScheduleAnalyzerEndRecord(end.AddHours(1), record.Object);
                scheduler.ScheduleAnalyzerEndRecord(end, record.Object);
                // The next execution must match the later call, which is one second away, not the
                // hour-away end.
                Assert.InRange(scheduler.GetNextAnalyzerEndRecordExecution().Value, end.AddSeconds(-1), end.AddSeconds(1));

                // The wait allows up to ten seconds for an end due in about one.
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
                record.Verify(x => x.StopRecording(), Times.Once());
                Assert.False(ended.HasError);
            }
            finally
            {
                // Stopping in finally shuts the scheduler down even when an assertion fails.
                scheduler.StopScheduler();
            }
        }
    }
}
