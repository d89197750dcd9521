/*
 * Contract for scheduling the end of an analyzer recording at a given time, cancelling it,
 * stopping the scheduler and raising a state-change event.
 */
using System;
using Quartz;


namespace MainModulePresentation.Service
{
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

    [CLSCompliant(false)]
    public interface ITaskScheduler
    {
        event EventHandler<ScheduledAnalyserRecordEndedArgs> OnAnalyzerRecordStateChanged;
        void ScheduleAnalyzerEndRecord(DateTime endTime, IAnalyzerRecordService recordService);
        void StopScheduledAnalyzerEndRecord();
        void StopScheduler();
        /// <summary>
        /// Nullable, so callers must handle having no next execution time.
        /// </summary>
        DateTime? GetNextAnalyzerEndRecordExecution();
    }
}
