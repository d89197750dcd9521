using System;
using System.Threading.Tasks;
using ALVATRO.ToolPattern.Logging;
using Quartz;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Service.TaskScheduler
{
    /// <summary>
    /// Quartz job that stops the running recording when its trigger fires.
    /// </summary>
    internal class StopRecordJob : IJob
    {
        private IAnalyzerRecordService recordService;

        /// <summary>
        /// The record service is supplied through the constructor, so the job factory must be able
        /// to resolve IAnalyzerRecordService.
        /// </summary>
        public StopRecordJob(IAnalyzerRecordService recordService)
        {
            this.recordService = recordService;
        }

        /// <summary>
        /// Called by the <see cref="T:Quartz.IScheduler" /> when a
        /// <see cref="T:Quartz.ITrigger" /> fires that is associated with
        /// the <see cref="T:Quartz.IJob" />.
        /// </summary>
        /// <remarks>
        /// The implementation may wish to set a result object on the
        /// JobExecutionContext before this method exits.  The result itself
        /// is meaningless to Quartz, but may be informative to
        /// <see cref="T:Quartz.IJobListener" />s or
        /// <see cref="T:Quartz.ITriggerListener" />s that are watching the job's
        /// execution.
        /// If an exception is thrown by the job, then this will be logged with the stack trace.
        /// If one does not want the context displayed as well, then use the exception type JobExecutionException.
        /// </remarks>
        /// <seealso cref="T:Quartz.JobExecutionException" />
        /// <param name="context">
        /// The execution context with which the <see cref="T:Quartz.IJob" />
        /// instance is being executed.
        /// </param>
        public async Task Execute(IJobExecutionContext context)
        {
            // The stop call runs on a thread-pool thread so the scheduler thread is not blocked by
            // the service.
            await Task.Run(() =>
            {
                Logger.Information(nameof(StopRecordJob), 0, "stop recording by scheduled task");

                try
                {
                    this.recordService.StopRecording();
                }
                catch (Exception ex)
                {
                    Logger.Error(2, "Error while stoping record by scheduled task", null, ex);
                    // Wrapping in JobExecutionException lets Quartz treat the failure as a job
                    // error; the success message below is then not logged.
                    throw new JobExecutionException(ex);
                }

                Logger.Information(nameof(StopRecordJob), 0, "stop recording by scheduled task ... OK !");
            });
        }
    }
}
