using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

using ALVATRO.ToolPattern.Logging;

using Cinch;
using JaldeMex.XXSoftware.Common;
using JaldeMex.XXSoftware.BusinessModel.Entity;

using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// yellow led image
    /// </summary>
    [CLSCompliant(false)]
    public abstract class YellowLEDViewModelBase : ViewModelBase
    {
        #region private fields
        /// <summary>
        /// Built once and reused for every YellowLEDState change notification, so no new event args
        /// are allocated per change.
        /// </summary>
        private static readonly PropertyChangedEventArgs yellowLEDStateEventArgs = ObservableHelper.CreateArgs<YellowLEDViewModelBase>(x => x.YellowLEDState);
        /// <summary>
        /// Marked volatile because pulse tasks on pool threads clear it, and the delay-off task
        /// reads it to avoid switching the LED while a pulse is still running.
        /// </summary>
        private volatile bool pulsing = false;
        /// <summary>
        /// Set false by TreatHysteresisMode and true by the proxi, reflex and window modes;
        /// ManagePulse starts no pulse while it is false.
        /// </summary>
        private bool enablePulseSimulation = true;
        /// <summary>
        /// Pending delay-on, delay-off, echoloss and pulse timers, one list each. Every access
        /// locks the list object itself, because pool tasks add and remove entries while UI code
        /// cancels them.
        /// </summary>
        private List<CancellationTokenSource> delayOnCancelationToken = new List<CancellationTokenSource>();
        private List<CancellationTokenSource> delayOffCancelationToken = new List<CancellationTokenSource>();
        private List<CancellationTokenSource> echolossCancelationToken = new List<CancellationTokenSource>();
        private List<CancellationTokenSource> pulseCancelationToken = new List<CancellationTokenSource>();
        private TargetArea currentPosition;
        private TargetArea formerPosition;
        /// <summary>
        /// History of distinct former positions, most recent on top; TreatHysteresisMode reads its
        /// top two entries to learn which way the target crossed the near-far band.
        /// </summary>
        private Stack<TargetArea> formerPositions = new Stack<TargetArea>(6);
        private LedState yellowLEDState;
        #endregion

        #region constructor, initialization
        /// <summary>
        /// Default constructor
        /// </summary>
        [ImportingConstructor]
        public YellowLEDViewModelBase(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
            : base(msgBoxService, logService)
        {
            ParameterService = paramService;
            ProjectService = projectService;

            // The message name is built from OutputIndex, so output 1 listens to the constant
            // named TargetHasMovedO1 in MediatorMessages. OutputIndex is read here, during base
            // construction, so a derived override must not depend on fields set by its own
            // constructor.
            Mediator.Instance.RegisterHandler<TargetArea>(typeof(MediatorMessages).GetConstantFieldValue<string>($"TargetHasMovedO{OutputIndex}"), (position) => { TargetHasMoved(position); });
            Mediator.Instance.RegisterHandler<int>(typeof(MediatorMessages).GetConstantFieldValue<string>($"SetYellowLedO{OutputIndex}"), (value) => { SetYellowLedAccordingOutputState(value); });

            // Timed simulation is on by default; SetYellowLedAccordingOutputState switches it off
            // only while it applies a real output value.
            OutputSimulationEnabled = true;
            IsChangingOutputState = false;
            paramService.ParameterChanged += OnParamServiceParameterChanged;
            projectService.SensorSelected += OnProjectServiceSensorSelected;
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Resetting to None lets the next UpdateLEDStates pass the early-return guards in
        /// SetDetectionAreaLedState and SetNoDetectionAreaLedState, so the LED is re-evaluated for
        /// the new sensor.
        /// </summary>
        private void OnProjectServiceSensorSelected(object sender, SensorEventArgs e)
        {
            CurrentDetectionState = DetectionState.None;
            UpdateLEDStates();
        }

        /// <summary>
        /// Each listed parameter resets the detection state to None and re-evaluates the LED, so
        /// the new setting takes effect even if the target has not moved. Parameters that scale
        /// running timers also cancel those timers first.
        /// </summary>
        private void OnParamServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            switch (e.Parameter.Address)
            {
                // Every filter and echoloss wait is multiplied by the cycle time, so all pending
                // delay and echoloss timers are dropped, not left running on the old value.
                case ParameterId.CycleDetectionTime: //det delays
                    CancelDelayOff();
                    CancelDelayOn();
                    CancelEcholossState();
                    CurrentDetectionState = DetectionState.None;
                    UpdateLEDStates();
                    break;

                case ParameterId.EcholossLimit: //dbw
                    CancelEcholossState();
                    CurrentDetectionState = DetectionState.None;
                    UpdateLEDStates();
                    break;

                case ParameterId.TypeOfOutput1:
                case ParameterId.SensorMode:
                case ParameterId.EcholossState:
                case ParameterId.PulseLength:
                case ParameterId.TypeOfOutput2:
                case ParameterId.SensorMode2:
                case ParameterId.EcholossState2: //echoloss detection
                    CurrentDetectionState = DetectionState.None;
                    UpdateLEDStates();
                    break;

                case ParameterId.EcholossLimit2: //echoloss limit
                    CancelEcholossState();
                    CurrentDetectionState = DetectionState.None;
                    UpdateLEDStates();
                    break;
            }
        }

        /// <summary>
        /// Cancelling runs on a pool task, so the caller never waits on the list lock. Each source
        /// is cancelled and disposed, and an exception from one (for example from a source already
        /// disposed) is swallowed so the rest are still handled.
        /// </summary>
        private void CancelEcholossState()
        {
            Task.Factory.StartNew(() =>
            {
                lock (echolossCancelationToken)
                {
                    echolossCancelationToken.ForEach(x =>
                    {
                        try { x.Cancel(); x.Dispose(); } catch { }
                    });
                    echolossCancelationToken.Clear();
                }
            });
        }

        /// <summary>
        /// Runs synchronously, unlike CancelEcholossState, so ManagePulse can start a new pulse
        /// right after it returns.
        /// </summary>
        private void CancelPulseState()
        {
            lock (pulseCancelationToken)
            {
                pulseCancelationToken.ForEach(x =>
                {
                    try { x.Cancel(); x.Dispose(); } catch { }
                });
                pulseCancelationToken.Clear();
            }
        }

        #endregion      

        #region Public properties, commands, constructor and finalizer

        /// <summary>
        /// The current position of the target
        /// </summary>
        public TargetArea CurrentPosition
        {
            // Plain storage without change notification; TargetHasMoved and
            // SetYellowLedAccordingOutputState are its writers.
            get { return currentPosition; }
            set
            {
                if (value == currentPosition)
                    return;
                currentPosition = value;
            }
        }

        /// <summary>
        /// The former position of the target
        /// </summary>
        public TargetArea FormerPosition
        {
            // Besides storing the value, the setter pushes it onto formerPositions when the stack
            // is empty or its top differs, so the history never holds the same area twice in a
            // row.
            get { return formerPosition; }
            set
            {
                if (value == formerPosition)
                    return;
                formerPosition = value;
                if (formerPositions.Count > 5) { formerPositions.TrimExcess(); }
                if (formerPositions.Any() && formerPositions.Peek() != value) { formerPositions.Push(value); }
                if (!formerPositions.Any()) { formerPositions.Push(value); }
            }
        }

        /// <summary>
        /// Returns if the output is a discrete output
        /// </summary>
        protected bool IsDiscretOutput()
        {
            // OutputIndex is 1-based, so output 2 is read as element 1 of the sensor's outputs;
            // ElementAt throws if the sensor has fewer outputs.
            return (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(OutputIndex - 1) as DiscreteOutput) != null;
        }

        /// <summary>
        /// Returns if the output is a current output
        /// </summary>
        protected bool IsCurrentOutput()
        {
            return (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(OutputIndex - 1) as CurrentOutput) != null;
        }

        /// <summary>
        /// Pulse will be allowed for discrete output
        /// </summary>
        public bool OutputSimulationEnabled
        {
            // When false, SetDetectionAreaLedState and SetNoDetectionAreaLedState switch the LED
            // at once, with no filter, delay or pulse timing.
            get; set;
        }

        /// <summary>
        /// The current Detection state
        /// </summary>
        public DetectionState CurrentDetectionState
        {
            // Holds the last state requested, not the LED shown, which may still be waiting on a
            // delay; the two Set…AreaLedState methods use it to ignore a repeated request.
            get; private set;
        }

        /// <summary>
        /// The current Output state
        /// </summary>
        public LedState YellowLEDState
        {
            get { return yellowLEDState; }
            set
            {
                // Notifies only on a real change, so repeated writes of the same state do not
                // refresh the view.
                if (value != yellowLEDState)
                {
                    yellowLEDState = value;
                    NotifyPropertyChanged(yellowLEDStateEventArgs);
                }
            }
        }

        /// <summary>
        /// 1-based index of the output
        /// </summary>
        protected abstract int OutputIndex { get; }

        /// <summary>
        /// Derived hooks that draw the LED. A detection calls the close state on a normally open
        /// output and the open state on a normally closed one; no detection does the reverse. Timed
        /// paths call them through the UI dispatcher.
        /// </summary>
        protected abstract void SetLEDAndImageOpenState();

        protected abstract void SetLEDAndImageCloseState();

        /// <summary>
        /// Re-evaluates the LED from the current position; it is called after a move, a sensor
        /// selection, a parameter change and a cancelled echoloss wait.
        /// </summary>
        protected abstract void UpdateLEDStates();

        /// <summary>
        /// Indicate if changing output state is in progress
        /// </summary>
        public bool IsChangingOutputState { get; private set; }

        /// <summary>
        /// Parameter service
        /// </summary>
        protected IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Project service
        /// </summary>
        protected IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Yellow Led Pulse *100 µs
        /// </summary>
        protected int PulseLengthId { get; set; }

        /// <summary>
        /// Yellow Led Detection: Delay On *100 µs
        /// </summary>
        protected int DelaysOnId { get; set; }

        /// <summary>
        /// Yellow Led Detection: Delay Off *100 µs
        /// </summary>
        protected int DelaysOffId { get; set; }

        /// <summary>
        /// ON filter *Value
        /// </summary>
        protected int ChangeOnId { get; set; }

        /// <summary>
        /// OFF filter *Value
        /// </summary>
        protected int ChangeOffId { get; set; }

        /// <summary>
        /// Yellow Led Echoloss: Repeat Counter
        /// </summary>
        protected int EcholossLimitId { get; set; }

        /// <summary>
        /// Yellow Led Echoloss: Condition
        /// </summary>
        protected int EcholossStateId { get; set; }

        /// <summary>
        /// Yellow Led: NO/NC
        /// </summary>
        protected int TypeOfOutputId { get; set; }

        #endregion       

        #region protected Methods

        /// <summary>
        /// Updates the yellow LED status on new TargetArea input
        /// </summary>
        /// <param name="newPosition"></param>
        public void TargetHasMoved(TargetArea newPosition)
        {
            // The mediator may deliver on any thread, so the update is marshalled to the UI
            // dispatcher at DataBind priority. A repeated position changes nothing. FormerPosition
            // is set before CurrentPosition so the history receives the old position.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                if (newPosition != CurrentPosition)
                {
                    // get and set the former positions
                    FormerPosition = CurrentPosition;
                    CurrentPosition = newPosition;

                    UpdateLEDStates();
                }
            }, System.Windows.Threading.DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Set Detection Area Led state
        /// </summary>
        private void SetDetectionAreaLedState(System.Windows.Threading.Dispatcher dispatcher = null)
        {
            // Any pending echoloss wait is dropped first, because a position was seen again. A
            // repeated detection request then returns before any new timer starts.
            CancelEcholossState();

            if (CurrentDetectionState == DetectionState.Detection)
                return;

            CurrentDetectionState = DetectionState.Detection;

            var delayOn = 0.0;
            var changeOn = 0.0;
            var pulse = 0;
            if (IsDiscretOutput() && OutputSimulationEnabled)
            {
                // An opposite no-detection timer must not switch the LED back after this
                // detection.
                CancelDelayOff();
                delayOn = double.Parse(ParameterService.ReadParameter(DelaysOnId), CultureInfo.InvariantCulture);
                pulse = int.Parse(ParameterService.ReadParameter(PulseLengthId));
                if (IsDiscretOutput())
                {
                    // The on-filter is a count of detection cycles: a ChangeOn of 3 with a
                    // CycleDetectionTime of 20 gives 3 × 20 = 60 ms of sleep before the delay-on
                    // starts.
                    changeOn = double.Parse(ParameterService.ReadParameter(ChangeOnId), CultureInfo.InvariantCulture) * int.Parse(ParameterService.ReadParameter(ParameterId.CycleDetectionTime));
                }

                // The dispatcher is fetched here, before the task starts, so the pool task has it
                // for its UI calls.
                if (dispatcher == null)
                {
                    dispatcher = UIDispatcherHelper.GetDispatcher();
                }

                var cancelationToken = new CancellationTokenSource();

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        lock (delayOnCancelationToken)
                        {
                            delayOnCancelationToken.Add(cancelationToken);
                        }
                        // The filter wait applies only while a real position is known. If a
                        // no-detection arrives during the wait, the detection is dropped.
                        if (changeOn != 0.0 && CurrentPosition != TargetArea.Other)
                        {
                            System.Threading.Thread.Sleep((int)changeOn);

                            if (CurrentDetectionState == DetectionState.NoDetection)
                                return;
                        }
                        if (delayOn != 0.0)
                        {
                            System.Threading.Thread.Sleep((int)delayOn);
                        }

                        // CancelDelayOn or CancelDelayOff cancel this source when the parameters
                        // or the state change during the sleeps, and then the LED is left alone.
                        if (!cancelationToken.IsCancellationRequested)
                        {
                            IsChangingOutputState = true;
                            // Invoke blocks until the LED is switched, so ManagePulse below sees
                            // the output after the change.
                            dispatcher.Invoke(() =>
                            {
                                if (IsNormallyOpen())
                                {
                                    SetLEDAndImageCloseState();
                                }
                                else
                                {
                                    SetLEDAndImageOpenState();
                                }
                            });

                        }

                        dispatcher.Invoke(() =>
                        {
                            ManagePulse(dispatcher, pulse);
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(2, "Set detection Area Led state Asynchronous task", null, ex);
                    }
                    finally
                    {
                        // Runs on success, failure and early return, so the flag is cleared and
                        // the source leaves the pending list in every case.
                        IsChangingOutputState = false;
                        lock (delayOnCancelationToken)
                        {
                            delayOnCancelationToken.Remove(cancelationToken);
                        }
                    }

                }, cancelationToken.Token);
            }
            else
            {
                // The immediate path for real output values or analog outputs. An analog output
                // always shows the close state on detection, whatever its NO/NC setting.
                if (IsDiscretOutput())
                {
                    if (IsNormallyOpen())
                    {
                        SetLEDAndImageCloseState();
                    }
                    else
                    {
                        SetLEDAndImageOpenState();
                    }
                }
                else
                {
                    SetLEDAndImageCloseState();
                }
                IsChangingOutputState = false;
            }
        }

        /// <summary>
        /// Stops pending delay-off timers so a no-detection that has not yet fired cannot undo a
        /// new detection.
        /// </summary>
        private void CancelDelayOff()
        {
            lock (delayOffCancelationToken)
            {
                delayOffCancelationToken.ForEach(x =>
                {
                    x.Cancel();
                    x.Dispose();
                });
                delayOffCancelationToken.Clear();
            }
        }

        /// <summary>
        /// Manages the pulse
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="pulseLength"></param>
        private void ManagePulse(System.Windows.Threading.Dispatcher dispatcher, int pulseLength)
        {
            // Only a non-zero pulse length starts a pulse, and only outside hysteresis mode.
            // Example: with a length of 500 the LED switches on detection and goes back 500 ms
            // later.
            if (pulseLength != 0 && enablePulseSimulation)
            {
                // With the echoloss condition set to No Detection, a running pulse is cancelled
                // and restarted, so its timing counts from this detection.
                if (IsEcholossNoDetection() && pulsing)
                {
                    CancelPulseState();
                    pulsing = false;
                }
                if (!pulsing)
                {
                    pulsing = true;
                    var cancelationToken = new System.Threading.CancellationTokenSource();
                    lock (pulseCancelationToken)
                    {
                        pulseCancelationToken.Add(cancelationToken);
                    }
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            System.Threading.Thread.Sleep(pulseLength);
                            // Cancellation is checked both before queueing and inside the queued
                            // action, because CancelPulseState can run between the two.
                            if (!cancelationToken.IsCancellationRequested)
                            {
                                dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (cancelationToken.IsCancellationRequested)
                                        return;
                                    // A pulse end restores the no-detection look: the open state
                                    // for a normally open output, the close state otherwise.
                                    if (IsNormallyOpen())
                                    {
                                        SetLEDAndImageOpenState();
                                    }
                                    else
                                    {
                                        SetLEDAndImageCloseState();
                                    }
                                }));
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Cleared on end or error, unless a restart already replaced this pulse,
                            // so later detections can pulse again.
                            lock (pulseCancelationToken)
                            {
                                if (pulseCancelationToken.Remove(cancelationToken))
                                {
                                    pulsing = false;
                                }
                            }
                        }
                    }, cancelationToken.Token);
                }
            }
        }

        /// <summary>
        /// Set No Detection Area Led state
        /// </summary>
        private void SetNoDetectionAreaLedState(System.Windows.Threading.Dispatcher dispatcher = null, bool isEcholoss = false)
        {
            // As with detection, a pending echoloss wait is dropped first. A repeated no-detection
            // is ignored unless echoloss forces it, which must reapply the state even if the state
            // already is no detection.
            CancelEcholossState();

            if (CurrentDetectionState == DetectionState.NoDetection && !isEcholoss)
                return;

            CurrentDetectionState = DetectionState.NoDetection;

            if (IsDiscretOutput() && OutputSimulationEnabled)
            {
                // ^ binds tighter than ||, so this reads (pulse default XOR delay-on default) OR
                // on-filter changed. Example: default pulse with a set delay-on gives true, and
                // the pending detection is cancelled; with both at default and a default filter it
                // is left to finish.
                if (ParameterService.ParameterHasDefaultValue(PulseLengthId) ^ ParameterService.ParameterHasDefaultValue(DelaysOnId) || !ParameterService.ParameterHasDefaultValue(ChangeOnId))
                {
                    CancelDelayOn();
                }

                var delayOff = double.Parse(ParameterService.ReadParameter(DelaysOffId), CultureInfo.InvariantCulture);
                var changeOff = 0.0;

                if (IsDiscretOutput())
                {
                    // The off-filter is a count of detection cycles times the cycle time, like the
                    // on-filter in SetDetectionAreaLedState.
                    changeOff = double.Parse(ParameterService.ReadParameter(ChangeOffId), CultureInfo.InvariantCulture) * int.Parse(ParameterService.ReadParameter(ParameterId.CycleDetectionTime));
                }

                if (dispatcher == null)
                {
                    dispatcher = UIDispatcherHelper.GetDispatcher();
                }

                var cancellationToken = new CancellationTokenSource();

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        lock (delayOffCancelationToken)
                        {
                            delayOffCancelationToken.Add(cancellationToken);
                        }

                        var changeIsNotReach = true;

                        // The filter applies only when the target left a known position and
                        // echoloss did not force the change. If the target is back between near
                        // and far after the wait, the LED is not switched.
                        if (changeOff != 0.0 && FormerPosition != TargetArea.Other && FormerPosition != TargetArea.None && !isEcholoss)
                        {
                            Thread.Sleep((int)changeOff);

                            changeIsNotReach = CurrentPosition != TargetArea.BetweenNearAndFar;
                        }

                        if (changeIsNotReach)
                        {
                            if (delayOff != 0.0)
                            {
                                Thread.Sleep((int)delayOff);
                            }
                            // While a pulse is running the LED stays as it is; the end of the
                            // pulse switches it back instead.
                            if (!cancellationToken.IsCancellationRequested && !pulsing)
                            {
                                IsChangingOutputState = true;
                                // BeginInvoke queues the change without waiting, so the flag set
                                // above is cleared in finally right after queueing.
                                dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (IsNormallyOpen())
                                    {
                                        SetLEDAndImageOpenState();
                                    }
                                    else
                                    {
                                        SetLEDAndImageCloseState();
                                    }
                                }));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(2, "Set NO detection Area Led state Asynchronous task", null, ex);
                    }
                    finally
                    {
                        IsChangingOutputState = false;
                        lock (delayOffCancelationToken)
                        {
                            delayOffCancelationToken.Remove(cancellationToken);
                        }
                    }
                }, cancellationToken.Token);
            }
            else
            {
                // The immediate path. An analog output always shows the open state on no
                // detection, whatever its NO/NC setting.
                Action setLedState = () =>
                {
                    if (IsDiscretOutput())
                    {
                        if (IsNormallyOpen())
                        {
                            SetLEDAndImageOpenState();
                        }
                        else
                        {
                            SetLEDAndImageCloseState();
                        }
                    }
                    else
                    {
                        SetLEDAndImageOpenState();
                    }
                };
                // A dispatcher is passed in only by the echoloss task, which runs on a pool thread
                // and must marshal the change. Other callers are already on the UI thread.
                if (dispatcher != null)
                {
                    dispatcher.Invoke(setLedState);
                }
                else
                {
                    setLedState();
                }
                IsChangingOutputState = false;
            }
        }

        /// <summary>
        /// Cancel delay on value
        /// </summary>
        private void CancelDelayOn()
        {
            lock (delayOnCancelationToken)
            {
                delayOnCancelationToken.ForEach(x =>
                {
                    x.Cancel();
                    x.Dispose();
                });
                delayOnCancelationToken.Clear();
            }
        }

        /// <summary>
        /// Set Echoloss Area Led state
        /// </summary>
        private void SetEcholossAreaLedState()
        {
            // IsChangingOutputState doubles as a re-entry guard: while a wait or an output change
            // is running, a further echoloss request is ignored.
            if (!IsChangingOutputState)
            {
                IsChangingOutputState = true;
                var guiDispatcher = UIDispatcherHelper.GetDispatcher();
                var cancelationToken = new CancellationTokenSource();

                // The source is registered on its own pool task, so this method returns without
                // waiting on the list lock.
                Task.Factory.StartNew(() =>
                {
                    lock (echolossCancelationToken)
                    {
                        echolossCancelationToken.Add(cancelationToken);
                    }
                });

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The echoloss wait is the repeat count times the cycle time: a limit of 5
                        // with a CycleDetectionTime of 20 sleeps 100 ms before echoloss takes
                        // effect.
                        System.Threading.Thread.Sleep(int.Parse(ParameterService.ReadParameter(EcholossLimitId), CultureInfo.InvariantCulture) * int.Parse(ParameterService.ReadParameter(ParameterId.CycleDetectionTime), CultureInfo.InvariantCulture));

                        if (!cancelationToken.IsCancellationRequested)
                        {
                            if (IsDiscretOutput())
                            {
                                // Discrete outputs follow the echoloss condition. For No
                                // Detection, pending delay-off timers are dropped and isEcholoss:
                                // true forces a no-detection with no off-filter. Detection forces
                                // a detection.
                                if (IsEcholossNoDetection())
                                {
                                    CancelDelayOff();
                                    SetNoDetectionAreaLedState(guiDispatcher, isEcholoss: true);
                                }
                                else if (IsEcholossDetection())
                                {
                                    SetDetectionAreaLedState(guiDispatcher);
                                }
                            }
                            else if (IsEcholossDetection() || IsEcholossNoDetection())
                            {
                                SetNoDetectionAreaLedState(guiDispatcher);
                            }
                        }
                        else
                        {
                            // A cancelled wait means a position was seen or a parameter changed,
                            // so the LED is re-evaluated from the current position at Render
                            // priority.
                            guiDispatcher.BeginInvoke(new Action(() =>
                            {
                                UpdateLEDStates();
                            }), System.Windows.Threading.DispatcherPriority.Render);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(2, "SetEcholossAreaLedState Asynchronous task", null, ex);
                    }
                    finally
                    {
                        IsChangingOutputState = false;

                        Task.Factory.StartNew(() =>
                        {
                            lock (echolossCancelationToken)
                            {
                                echolossCancelationToken.Remove(cancelationToken);
                            }
                        });
                    }
                }, cancelationToken.Token);
            }
        }

        /// <summary>
        /// The condition is parsed with the current culture; any value other than 0 or 1 makes both
        /// IsEcholossDetection and IsEcholossNoDetection false.
        /// </summary>
        private bool IsEcholossDetection()
        {
            return int.Parse(ParameterService.ReadParameter(EcholossStateId)) == 1; // Echoloss Condition is set to Detection
        }

        private bool IsEcholossNoDetection()
        {
            return int.Parse(ParameterService.ReadParameter(EcholossStateId)) == 0; // Echoloss Condition is set to No Detection
        }

        /// <summary>
        /// Output type 0 is normally open; any other value is treated as normally closed.
        /// </summary>
        private bool IsNormallyOpen()
        {
            return int.Parse(ParameterService.ReadParameter(TypeOfOutputId)) == 0; // is set to NO
        }

        /// <summary>
        /// Set the yellow LED according to current output state (LO/PNP)
        /// </summary>
        /// <param name="outputState"></param>
        public void SetYellowLedAccordingOutputState(int outputState)
        {
            // Applies a measured output value. Simulation is switched off so the Set…AreaLedState
            // calls below take their immediate branch with no timers. It is restored at the end,
            // and CurrentPosition becomes None until the next move.
            var previousOutputSimulation = OutputSimulationEnabled;

            OutputSimulationEnabled = false;
            CurrentPosition = TargetArea.None;

            switch (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(OutputIndex - 1).OutputFunction)
            {
                // For normally open, 0 means no detection and any other value means detection;
                // normally closed reverses this.
                case "NO/NC":
                    if (outputState == 0)
                    {
                        if (IsNormallyOpen())
                        {
                            SetNoDetectionAreaLedState(isEcholoss: false);
                        }
                        else
                        {
                            SetDetectionAreaLedState();
                        }
                    }
                    else
                    {
                        if (IsNormallyOpen())
                        {
                            SetDetectionAreaLedState();
                        }
                        else
                        {
                            SetNoDetectionAreaLedState(isEcholoss: false);
                        }
                    }
                    break;

                case "4 ... 20 mA":

                    // The configured current limits are scaled to a 4096-count range over 20 mA.
                    // Example: MinValue 4 gives 4 × 4096 / 20 = 819 and MaxValue 20 gives 4096, so
                    // values up to 820 or from 4095 upward mean no detection.
                    var MinLo_4_20mAPwm = (int)(ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(OutputIndex - 1).MinValue * 4096 / 20);
                    var MaxHi_4_20mAPwm = (int)(ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(OutputIndex - 1).MaxValue * 4096 / 20);
                    var underMinLo_4_20mAPwm = outputState <= MinLo_4_20mAPwm + 1;
                    var overMaxHi_4_20mAPwm = outputState >= MaxHi_4_20mAPwm - 1;

                    if (underMinLo_4_20mAPwm || overMaxHi_4_20mAPwm)
                    {
                        SetNoDetectionAreaLedState(isEcholoss: false);
                    }
                    else
                    {
                        SetDetectionAreaLedState();
                    }
                    break;

                case "0 ... 10 V":
                case "0.5 ... 4.5 V":
                    // Both voltage functions scale over 10: MinValue 0 gives 0 and MaxValue 10
                    // gives 4096, so values up to 1 or from 4095 upward mean no detection. An
                    // OutputFunction that matches no case changes no LED state.
                    var MinLo_0_10VPwm = (int)(ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(OutputIndex - 1).MinValue * 4096 / 10);
                    var MaxHi_0_10VPwm = (int)(ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(OutputIndex - 1).MaxValue * 4096 / 10);
                    var underMinLo_0_10VPwm = outputState <= MinLo_0_10VPwm + 1;
                    var overMaxHi_0_10VPwm = outputState >= MaxHi_0_10VPwm - 1;
                    if (underMinLo_0_10VPwm || overMaxHi_0_10VPwm)
                    {
                        SetNoDetectionAreaLedState(isEcholoss: false);
                    }
                    else
                    {
                        SetDetectionAreaLedState();
                    }
                    break;
            }
            OutputSimulationEnabled = previousOutputSimulation;
        }

        /// <summary>
        /// Treat the yellow LED on when analog sensor
        /// </summary>
        protected void TreatAnalogSensor()
        {
            // None and Other start the echoloss wait. The near-far band and its hysteresis edges
            // mean detection, and the foreground and background mean no detection. Any other area
            // leaves the state unchanged.
            switch (CurrentPosition)
            {
                case TargetArea.None:
                case TargetArea.Other:
                    SetEcholossAreaLedState();
                    break;

                case TargetArea.BetweenNearAndFar:
                case TargetArea.BetweenNearAndHysteresisNear:
                case TargetArea.BetweenFarAndHysteresisFar:
                    SetDetectionAreaLedState();
                    break;

                case TargetArea.BetweenForegroundAndNear:
                case TargetArea.BetweenFarAndBackground:
                    SetNoDetectionAreaLedState(isEcholoss: false);
                    break;
            }
        }

        /// <summary>
        /// Treat the yellow LED on when in PROXI mode
        /// </summary>
        protected void TreatProxiMode()
        {
            // Proxi mode allows pulses; a detection happens only before the proximity threshold.
            enablePulseSimulation = true;

            switch (CurrentPosition)
            {
                case TargetArea.None:
                case TargetArea.Other:
                    SetEcholossAreaLedState();
                    break;

                case TargetArea.BetweenDeadbandAndForeground:
                case TargetArea.AfterProximityThreshold:
                    SetNoDetectionAreaLedState(isEcholoss: false);
                    break;

                // Inside a hysteresis zone the previous state is kept, so the output switches only
                // once the target has fully crossed the zone.
                case TargetArea.BetweenNearAndHysteresisNear:
                case TargetArea.BetweenThresholdAndHysteresisProximity:
                case TargetArea.BetweenFarAndHysteresisFar:
                    break;

                case TargetArea.BeforeProximityThreshold:
                    SetDetectionAreaLedState();
                    break;
            }
        }

        /// <summary>
        /// Treat the yellow LED on when in HYST mode
        /// </summary>
        protected void TreatHysteresisMode()
        {
            // Hysteresis mode runs without pulses. When FormerPosition is None no earlier position
            // is known yet, so SetHysteresisInitialState picks a state from the current position
            // alone.
            enablePulseSimulation = false;

            if (FormerPosition != TargetArea.None)
            {
                switch (CurrentPosition)
                {
                    case TargetArea.BetweenNearAndFar:
                        //Initial conditions 
                        //      stayed very close (normal input mix)
                        //  OR
                        //      sensor teached in between near and far, initial detection state
                        CancelEcholossState();
                        // Coming back from Other, that is after an echo loss, starts the echoloss
                        // wait again; otherwise the band keeps the state it had.
                        if (FormerPosition == TargetArea.Other)
                        {
                            SetEcholossAreaLedState();
                        }
                        break;

                    // ElementAt(0) is the most recently pushed former position and ElementAt(1)
                    // the one before, since a Stack enumerates from its top.
                    case TargetArea.BetweenFarAndBackground:
                        //Target was very close to sensor and is stopped for hyst after far tresh away from sensor
                        if (formerPositions.Count() >= 2 &&
                            formerPositions.ElementAt(0) == TargetArea.BetweenNearAndFar &&
                            formerPositions.ElementAt(1) == TargetArea.BetweenForegroundAndNear)
                        {
                            SetNoDetectionAreaLedState(isEcholoss: false);
                        }
                        else if (FormerPosition == TargetArea.BetweenNearAndFar || FormerPosition == TargetArea.Other)
                        {
                            SetNoDetectionAreaLedState(isEcholoss: false);
                        }
                        break;

                    case TargetArea.BetweenForegroundAndNear:
                        //Target was far and is now stopped and inside hyst after far tresh
                        if (formerPositions.Count() >= 2 &&
                            formerPositions.ElementAt(0) == TargetArea.BetweenNearAndFar &&
                            formerPositions.ElementAt(1) == TargetArea.BetweenFarAndBackground)
                        {
                            SetDetectionAreaLedState();
                        }
                        else if (FormerPosition == TargetArea.BetweenNearAndFar || FormerPosition == TargetArea.Other)
                        {
                            SetDetectionAreaLedState();
                        }
                        break;

                    case TargetArea.Other:
                        SetEcholossAreaLedState();
                        break;
                }
            }
            else
            {
                SetHysteresisInitialState();
            }
        }

        /// <summary>
        /// Background means no detection and the band or foreground mean detection; any other area,
        /// None included, starts the echoloss wait.
        /// </summary>
        private void SetHysteresisInitialState()
        {
            switch (CurrentPosition)
            {
                case TargetArea.BetweenFarAndBackground:
                    SetNoDetectionAreaLedState(isEcholoss: false);
                    break;

                case TargetArea.BetweenNearAndFar:
                case TargetArea.BetweenForegroundAndNear:
                    SetDetectionAreaLedState();
                    break;

                default:
                    SetEcholossAreaLedState();
                    break;
            }
        }

        /// <summary>
        /// Treat the yellow LED on when in REFLX mode
        /// </summary>
        protected void TreatReflexMode()
        {
            // Reflex mode has no echoloss wait: losing the echo (None, Other) and the areas behind
            // the reflector all mean no detection, and only BeforeReflectorNear means detection.
            enablePulseSimulation = true;

            switch (CurrentPosition)
            {
                case TargetArea.None:
                case TargetArea.Other:
                case TargetArea.AfterReflector:
                    SetNoDetectionAreaLedState(isEcholoss: false);
                    break;

                case TargetArea.BeforeReflectorNear:
                    SetDetectionAreaLedState();
                    break;

                case TargetArea.AfterReflectorNear:
                    SetNoDetectionAreaLedState(isEcholoss: false);
                    break;
            }
        }

        /// <summary>
        /// Window mode allows pulses: inside the near-far window means detection and outside it
        /// means no detection. In the two hysteresis edges the result depends on where the target
        /// came from.
        /// </summary>
        protected void TreatWindowMode()
        {
            enablePulseSimulation = true;

            switch (CurrentPosition)
            {
                case TargetArea.None:
                case TargetArea.Other:
                    SetEcholossAreaLedState();
                    break;

                case TargetArea.BetweenNearAndFar:
                    SetDetectionAreaLedState();
                    break;

                case TargetArea.BetweenForegroundAndNear:
                case TargetArea.BetweenFarAndBackground:
                    SetNoDetectionAreaLedState(isEcholoss: false);
                    break;

                case TargetArea.BetweenNearAndHysteresisNear:
                    // Entering the edge from outside the window means no detection, entering it
                    // after an echo loss starts the echoloss wait, and entering it from any other
                    // area means detection. Staying in the same zone keeps the state.
                    if (FormerPosition == TargetArea.BetweenForegroundAndNear)
                    {
                        SetNoDetectionAreaLedState(isEcholoss: false);
                    }
                    else if (FormerPosition == TargetArea.Other)
                    {
                        SetEcholossAreaLedState();
                    }
                    else if (FormerPosition != TargetArea.BetweenNearAndHysteresisNear)
                    {
                        SetDetectionAreaLedState();
                    }
                    break;

                case TargetArea.BetweenFarAndHysteresisFar:
                    // The far edge mirrors the near edge: from the background it means no
                    // detection, from Other it starts the echoloss wait, and from any other area
                    // except itself it means detection.
                    if (FormerPosition == TargetArea.BetweenFarAndBackground)
                    {
                        SetNoDetectionAreaLedState(isEcholoss: false);
                    }
                    else if (FormerPosition == TargetArea.Other)
                    {
                        SetEcholossAreaLedState();
                    }
                    else if (FormerPosition != TargetArea.BetweenFarAndHysteresisFar)
                    {
                        SetDetectionAreaLedState();
                    }
                    break;
            }
        }

        #endregion
    }
}
