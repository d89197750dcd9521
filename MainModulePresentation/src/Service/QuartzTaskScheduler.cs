namespace MainModulePresentation.Service
{
    using MainModulePresentation.Service.TaskScheduler;
    using Quartz;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Quartz.Impl;
    using Quartz.Impl.Matchers;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using Quartz.Spi;

    /// <summary>
    /// Inject a Service to be able to start a TimedAnalyzerRecord With a precise DateTime.
    /// </summary>
    [CLSCompliant(false)]
    public class QuartzTaskScheduler : ITaskScheduler, IJobListener, IJobFactory
    {
        private IAnalyzerRecordService recordService;

        public const string StopJobName = "StopAnalyzer";
        private readonly IScheduler scheduler;

        public string Name => "JobListener";

        public event EventHandler<ScheduledAnalyserRecordEndedArgs> OnAnalyzerRecordStateChanged;

        public QuartzTaskScheduler()
        {
            // Blocks on the asynchronous factory; the default scheduler is shared process-wide.
            this.scheduler = StdSchedulerFactory.GetDefaultScheduler(CancellationToken.None).Result;
            this.scheduler.ListenerManager.AddJobListener(this, GroupMatcher<JobKey>.AnyGroup());
            this.scheduler.Start();
            // The factory is set after Start; jobs only fire at their trigger time, so
            // StopRecordJob is built here with the stored record service.
            this.scheduler.JobFactory = this;
        }

        /// <summary>
        /// Schedule an AnalyzerRecord to end at the specified time.
        /// </summary>
        /// <param name="end">DateTime to stop the Analyzerrecord.</param>
        /// <param name="recordService">IAnalyzerRecordService.</param>
        public void ScheduleAnalyzerEndRecord(DateTime end, IAnalyzerRecordService recordService)
        {
            // Only one service is kept; a later schedule replaces it for any job still pending.
            this.recordService = recordService;
            var job = JobBuilder.Create<StopRecordJob>()
                .WithIdentity(StopJobName)
                .Build();

            var trigger = TriggerBuilder.Create()
                .StartAt(end)
                .WithIdentity(StopJobName)
                .WithSimpleSchedule(builder => builder.WithRepeatCount(0))
                .Build();

            // A stop job still pending under the same name is replaced by this one.
            this.scheduler.ScheduleJob(job, new[] { trigger }, true);
        }

        /// <summary>
        /// Stop a scheduled AnalyzerEndRecord.
        /// </summary>
        public void StopScheduledAnalyzerEndRecord()
        {
            // Clear removes every job and trigger in the scheduler, not only the stop job;
            // listeners get a null error, which reads as a normal end.
            scheduler.Clear();
            OnAnalyzerRecordStateChanged?.Invoke(this, new ScheduledAnalyserRecordEndedArgs(null));
        }

        /// <summary>
        /// Stop the StdScheduler.
        /// </summary>
        public void StopScheduler()
        {
            this.scheduler.Clear();
            // Resumed before shutdown so nothing stays paused; false means running jobs are not
            // waited for.
            this.scheduler.ResumeAll();
            this.scheduler.Shutdown(false);
        }

        public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            if (bundle.JobDetail.JobType == typeof(StopRecordJob))
            {
                return new StopRecordJob(recordService);
            }

            // Any other job type gets null, which Quartz cannot run.
            return null;
        }

        public void ReturnJob(IJob job)
        {
        }

        /// <summary>
        /// Try to get the next date where the analyzer record will end.
        /// </summary>
        /// <returns>null if no record scheduled</returns>
        public DateTime? GetNextAnalyzerEndRecordExecution()
        {
            DateTime? executionTime = null;
            var trigger = scheduler.GetTrigger(new TriggerKey(StopJobName)).Result;
            if (trigger != null && trigger.FinalFireTimeUtc != null)
            {
                // Local time, as the end was given and as the end panel compares it with DateTime.Now.
                executionTime = trigger.FinalFireTimeUtc.Value.LocalDateTime;
            }

            return executionTime;
        }

        public Task JobToBeExecuted(IJobExecutionContext context, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        public Task JobExecutionVetoed(IJobExecutionContext context, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.CompletedTask;
        }

        public Task JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, 
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the stop job has an entry; a job under any other name throws
            // KeyNotFoundException here.
            var dictionary = new Dictionary<string, Action>
            {
                [StopJobName] = () => OnAnalyzerRecordStateChanged?.Invoke(this, new ScheduledAnalyserRecordEndedArgs(jobException?.InnerException))
            };

            dictionary[context.JobDetail.Key.Name].Invoke();

            return Task.CompletedTask;
        }
    }

    public class ScheduledAnalyserRecordEndedArgs : EventArgs
    {
        /// <summary>
        /// True only when the job failed; a stop through StopScheduledAnalyzerEndRecord also
        /// reports no error.
        /// </summary>
        public bool HasError => Error != null;

        public Exception Error { get; private set; }

        public ScheduledAnalyserRecordEndedArgs(Exception error)
        {
            Error = error;
        }
    }
}
