/*
 * Drives a countdown panel showing the time left until the scheduler's next analyzer end-record
 * execution, split into whole minutes and remaining seconds. Making the panel visible starts a
 * one-second DispatcherTimer whose tick queries the scheduler and updates the two string
 * properties, each of which notifies only when its text changes. Hiding the panel stops and drops
 * the timer, and the tick also stops it once the scheduler reports no pending execution.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;

namespace MainModulePresentation.ViewModel.Analyzer
{
    [CLSCompliant(false)]
    public class EndPanelViewModel : ViewModelBase
    {
        private bool isEndPanelVisible;
        private string recordEndMinuteValue;
        private string recordEndSecondValue;
        /// <summary>
        /// Exists only while counting down: created on each change to visible and set to null when
        /// stopped.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer watchdog;
        private ITaskScheduler scheduler;
        private static readonly PropertyChangedEventArgs isEndPanelVisibleEventArgs = ObservableHelper.CreateArgs<EndPanelViewModel>(x => x.IsEndPanelVisible);
        private static readonly PropertyChangedEventArgs recordEndValueEventArgs = ObservableHelper.CreateArgs<EndPanelViewModel>(x => x.RecordEndMinuteValue);
        private static readonly PropertyChangedEventArgs recordEndSecondValueEventArgs = ObservableHelper.CreateArgs<EndPanelViewModel>(x => x.RecordEndSecondValue);

        public bool IsEndPanelVisible
        {
            get
            {
                return isEndPanelVisible;
            }

            set
            {
                if (isEndPanelVisible == value)
                {
                    return;
                }

                isEndPanelVisible = value;
                NotifyPropertyChanged(isEndPanelVisibleEventArgs);

                // The early return above means this runs only on a real change, so repeated sets
                // of true never create a second timer.
                EnableTimer(value);
            }
        }

        public string RecordEndMinuteValue
        {
            get
            {
                return recordEndMinuteValue;
            }

            set
            {
                if (recordEndMinuteValue == value)
                {
                    return;
                }

                recordEndMinuteValue = value;
                NotifyPropertyChanged(recordEndValueEventArgs);
            }
        }

        public string RecordEndSecondValue
        {
            get
            {
                return recordEndSecondValue;
            }

            set
            {
                if (recordEndSecondValue == value)
                {
                    return;
                }

                recordEndSecondValue = value;
                NotifyPropertyChanged(recordEndSecondValueEventArgs);
            }
        }

        public EndPanelViewModel(IMessageBoxService msgBoxService, ITaskScheduler scheduler, ILogService logService)
            : base(msgBoxService, logService)
        {
            this.scheduler = scheduler;
        }

        private void EnableTimer(bool value)
        {
            if (value)
            {
                watchdog = new System.Windows.Threading.DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
                watchdog.Tick += OnWatchdogTick;
                watchdog.Start();
                // Called directly once so the countdown shows at once instead of after the first
                // one-second interval.
                OnWatchdogTick(null, null);
            }
            else
            {
                // Null when the panel was never shown or the tick already stopped the timer.
                if (watchdog != null)
                {
                    watchdog.Stop();
                    watchdog = null;
                }
            }
        }

        private void OnWatchdogTick(object sender, EventArgs e)
        {
            var value = scheduler.GetNextAnalyzerEndRecordExecution();
            if (value != null)
            {
                var deltaTime = value.Value - DateTime.Now;
                // Example: 2 min 35 s left gives TotalMinutes 2.58, so minutes "2" and seconds
                // "35"; with 45 s left, minutes becomes null and only "45" is set. Seconds is the
                // seconds component, not the total.
                if (deltaTime.TotalMinutes >= 1)
                {
                    RecordEndMinuteValue = ((int)deltaTime.TotalMinutes).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    RecordEndMinuteValue = null;
                }

                RecordEndSecondValue = deltaTime.Seconds.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // No pending execution, so ticking stops while IsEndPanelVisible stays true.
                EnableTimer(false);
            }
        }
    }
}
