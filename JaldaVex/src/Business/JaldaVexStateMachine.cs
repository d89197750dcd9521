using System;
using System.Collections.Generic;
using JaldaVex.Business.Interfaces;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;
using Sanford.StateMachineToolkit;

namespace JaldaVex.Business
{
    /// <summary>
    /// This class facilitates the JaldaVex StateMachine thereby performing Transitions and handling events and exceptions in Transitions
    /// </summary>

    public class JaldaVexStateMachine<T> : IJaldaVexStateMachine<T>
    {
        private readonly StateMachineRelaxed4JaldaVex _innerStateMachine;
        /// <summary>
        /// Keys are the numeric ids; in the configurable variant they are the hash codes of the
        /// state names.
        /// </summary>
        private readonly Dictionary<int, IJaldaVexState<T>> _states;
        private string _transitionCompletedEventSubject;
        public IEventBroker EventBroker { get; set; }

        /// <summary>
        /// Occurs when a transition is completed without errors.
        /// </summary>
        public event JaldaVexTransitionCompletedEventHandler TransitionCompleted;

        /// <summary>
        /// Gets or Sets States in the State Machine
        /// </summary>
        /// <value>The states in the state machine as Dictionary</value>
        public Dictionary<int, IJaldaVexState<T>> States { get { return new Dictionary<int, IJaldaVexState<T>>(_states); } }

        /// <summary>
        /// Gets of Sets Transition Completed Event Subject
        /// </summary>
        /// <value>The Event Subject for Transition Completion Event</value>
        public string TransitionCompletedEventSubject
        {
            get { return _transitionCompletedEventSubject; }
            set
            {
                // Any assignment throws when EventBroker is null, including an assignment of null.
                Requires.NotNull(EventBroker, "Event Broker");
                if (value != _transitionCompletedEventSubject)
                {
                    // This condition is always true, so the old subject is unregistered whenever
                    // it is non-null and differs from the new value.
                    if (!string.IsNullOrEmpty(_transitionCompletedEventSubject) || string.IsNullOrWhiteSpace(_transitionCompletedEventSubject))
                    {
                        if (_transitionCompletedEventSubject != null)
                            EventBroker.UnregisterPublisher(_transitionCompletedEventSubject, this, "TransitionCompleted");
                    }
                }

                // A null or whitespace value unregisters the old subject but leaves the field
                // holding the old text, so a later setter call tries to unregister it again.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    EventBroker.RegisterPublisher(value, this, "TransitionCompleted");
                    _transitionCompletedEventSubject = value;
                }
            }
        }

        private readonly object _lockObject = new object();
        /// <summary>
        /// Maps the hash of a text id back to the text. Only the first text registered for a given
        /// hash is kept.
        /// </summary>
        private readonly Dictionary<int, string> _id = new Dictionary<int, string>();

        /// <overloads>
        ///   <summary>
        ///   Initializes a new instance of the JaldaVexStateMachine class.
        ///   </summary>
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the JaldaVexStateMachine class.
        /// </summary>
        /// <remarks>
        ///   <para>
        ///   There must be a state, a transition and a source state
        ///   before a start state can be specified.
        ///   </para>
        /// </remarks>
        public JaldaVexStateMachine()
        {
            _innerStateMachine = new StateMachineRelaxed4JaldaVex();
            // The inner event is forwarded as TransitionCompleted, and a publisher registered with
            // the broker relies on this forwarding.
            _innerStateMachine.TransitionCompleted += innerStateMachine_TransitionCompleted;
            _states = new Dictionary<int, IJaldaVexState<T>>();

        }
        /// <summary>
        /// Initializes a new instance of the JaldaVexStateMachine class.
        /// </summary>
        /// <param name="eventBroker">EventBroker <see cref="ALVATRO.ToolPattern.Events.IEventBroker"/> is object</param>
        /// <remarks>
        ///   <para>
        ///   There must be a state, a transition and a source state
        ///   before a start state can be specified.
        ///   </para>
        /// </remarks>
        public JaldaVexStateMachine(IEventBroker eventBroker)
            : this()
        {
            EventBroker = eventBroker;
        }

        private void innerStateMachine_TransitionCompleted(object sender, TransitionCompletedEventArgs e)
        {
            // With no subscribers, the event is dropped.
            if (TransitionCompleted != null)
                TransitionCompleted(this, new JaldaVexTransitionCompletedEventArgs(e.StateID, e.EventID, e.ActionResult, e.Error));
        }

        /// <summary>
        /// Sets the Start State for the StateMachine.
        /// </summary>
        /// <param name="startState">Start state for the state machine</param>
        /// <returns>Returns Nothing</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="startState"/> is a null reference.
        /// </exception>
        /// <exception cref="InvalidCastException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or</para>
        ///   <para>Current state has no bookmark</para>
        /// </exception>
        /// <exception cref="NotSupportedException">
        ///   <para>
        ///   Cannot start a state machine that is already active.
        ///   </para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started true before it can process
        ///   a transition.
        ///   </para>
        /// </remarks>
        public void Initialize(IJaldaVexState<T> startState)
        {
            Requires.NotNull(startState, "startState");
            lock (_lockObject)
            {
                // The check for membership uses ContainsValue, which is a linear scan.
                if (!_states.ContainsValue(startState))
                    throw new NotSupportedException(Messages.StartStateDoesNotBelongToThisMachine);
                JaldaVexState<T> localState = startState as JaldaVexState<T>;
                if (localState == null)
                    throw new InvalidCastException("Expected JaldaVexState<T>");
                _innerStateMachine.PublicInitialize(localState.InnerState);
            }

        }

        /// <summary>
        /// Sets the Start State for the StateMachine.
        /// </summary>
        /// <param name="stateId">Id of the state</param>
        /// <returns>Returns Nothing</returns>
        /// <exception cref="InvalidCastException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or</para>
        ///   <para>Current state has no bookmark</para>
        /// </exception>
        /// <exception cref="NotSupportedException">
        ///   <para>
        ///   Cannot start a state machine that is already active.
        ///   </para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started true before it can process
        ///   a transition.
        ///   </para>
        /// </remarks>
        public void Initialize(int stateId)
        {
            // An unknown id throws KeyNotFoundException.
            Initialize(_states[stateId]);
        }

        /// <summary>
        /// Perform a transition.
        /// </summary>
        /// <param name="eventId">The event that occurred.</param>
        /// <remarks>
        /// <para>The events identify the transition that
        /// you want to take (<paramref name="eventId"/>).</para>
        /// </remarks>
        public void Transition(int eventId)
        {
            lock (_lockObject)
            {
                // The passive machine only queues the event on Send; Execute then processes the
                // queue inside the same lock, so callers see the transition finished when the call
                // returns.
                _innerStateMachine.Send(eventId, new object[0]);
                _innerStateMachine.Execute();
            }
        }

        /// <summary>
        /// Perform a transition.
        /// </summary>
        /// <param name="eventId">The event that occurred. Not Null</param>
        /// <remarks>
        /// <para>The events identify the transition that
        /// you want to take (<paramref name="eventId"/>).</para>
        /// </remarks>
        public void Transition(string eventId)
        {
            if (string.IsNullOrEmpty(eventId)) return;
            // The string is hashed with the same function as AddTransition(string, ...), so event
            // names and transition names must match exactly. string.GetHashCode is not guaranteed
            // to be stable across processes, so these ids must not be persisted.
            Transition(eventId.GetHashCode());
        }

        /// <summary>
        /// Perform a transition.
        /// </summary>
        /// <param name="eventId">The event that occurred.</param>
        /// <param name="args">All the parameters required for action handler may be 
        /// passed as object arrays</param>
        /// <remarks>
        /// <para>The events identify the transition that
        /// you want to take (<paramref name="eventId"/>).</para>
        /// </remarks>
        public void Transition(int eventId, object[] args)
        {
            lock (_lockObject)
            {
                _innerStateMachine.Send(eventId, args);
                _innerStateMachine.Execute();
            }
        }

        /// <summary>
        /// Perform a transition.
        /// </summary>
        /// <param name="eventId">The event that occurred. Not Null</param>
        /// <param name="args">All the parameters required for action handler may be 
        /// passed as object arrays</param>
        /// <remarks>
        /// <para>The events identify the transition that
        /// you want to take (<paramref name="eventId"/>).</para>
        /// </remarks>
        public void Transition(string eventId, object[] args)
        {
            if (string.IsNullOrEmpty(eventId)) return;
            Transition(eventId.GetHashCode(), args);
        }

        /// <summary>
        /// Gets current working of the State Machine
        /// </summary>
        /// <value>The current state of the state machine</value>
        public IJaldaVexState<T> CurrentState
        {
            get
            {
                if (_innerStateMachine.PublicCurrentState != null)
                    return (JaldaVexState<T>)_innerStateMachine.PublicCurrentState.Data;
                return null;
            }
        }

        /// <summary>
        /// Adds a state to the state machine.
        /// </summary>
        /// <param name="stateId">as state identifier.</param>
        /// <param name="data">a data for the state.</param>
        /// <param name="entryHandler">the entry handler to add.</param>
        /// <param name="exitHandler">the exit handler to add.</param>
        /// <returns>
        ///   <para> JaldaVexState </para>
        /// </returns>
        /// <exception cref="NotSupportedException">
        ///   <para>Cannot have more than one state with the same identifier</para>
        ///   <para>or</para>
        ///   <para>Cannot add a state when the state machine is active.</para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started before it can process
        ///   a transition.
        ///   </para>
        /// </remarks>
        public IJaldaVexState<T> AddState(int stateId, T data, JaldaVexEntryHandler<T> entryHandler, JaldaVexExitHandler<T> exitHandler)
        {
            IJaldaVexState<T> state = new JaldaVexState<T>(stateId, data, entryHandler, exitHandler);
            // A duplicate id throws ArgumentException from the dictionary.
            _states.Add(stateId, state);
            return state;
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionId">The transition identifier.</param>
        /// <param name="sourceState">The source state (where the transition originates from).</param>
        /// <param name="destinationState">The destination state (where the transition goes to).</param>
        /// <exception cref="NotSupportedException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or </para>
        ///   <para>
        ///   Cannot add a transition when the state machine is active.
        ///   </para>
        /// </exception>
        /// <exception cref="InvalidCastException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or </para>
        ///   <para>Back state has no bookmark</para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started before it can process
        ///   a transition.
        ///   </para>
        /// </remarks>
        public void AddTransition(int transitionId, IJaldaVexState<T> sourceState, IJaldaVexState<T> destinationState)
        {
            if (!_states.ContainsValue(sourceState) || !_states.ContainsValue(destinationState))
                throw new NotSupportedException(Messages.SourceOrDestinationStateDoesNotBelongToThisMachine);
            JaldaVexState<T> localState = destinationState as JaldaVexState<T>;
            if (localState == null)
                throw new InvalidCastException("Expected JaldaVexState<T>");
            // Each transition gets TransitionAction, so every successful transition reports a
            // non-null action result.
            Transition backTransition = new Transition(localState.InnerState);
            backTransition.Actions.Add(TransitionAction);
            JaldaVexState<T> jaldaVexState = sourceState as JaldaVexState<T>;
            if (jaldaVexState == null)
                throw new InvalidCastException("Expected JaldaVexState<T>");
            // A transition id that already exists on the same source state throws from the Add
            // call.
            jaldaVexState.InnerState.Transitions.Add(transitionId, backTransition);
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionId">The transition identifier.</param>
        /// <param name="sourceStateId">The source state (where the transition originates from).</param>
        /// <param name="destinationStateId">The destination state (where the transition goes to).</param>
        /// <exception cref="NotSupportedException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or </para>
        ///   <para>
        ///   Cannot add a transition when the state machine is active.
        ///   </para>
        /// </exception>
        /// <exception cref="InvalidCastException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or </para>
        ///   <para>Back state has no bookmark</para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started before it can process
        ///   a transition.
        ///   </para>
        /// </remarks>
        public void AddTransition(int transitionId, int sourceStateId, int destinationStateId)
        {
            AddTransition(transitionId, _states[sourceStateId], _states[destinationStateId]);
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionId">The transition identifier.</param>
        /// <param name="guard">The guard.</param>
        /// <param name="sourceState">The source state (where the transition originates from).</param>
        /// <param name="destinationState">The destination state (where the transition goes to).</param>
        /// <exception cref="NotSupportedException">
        ///   <para>No state exists that belongs to state machine </para>
        ///   <para>or </para>
        ///   <para>
        ///   Cannot add a transition when the state machine is active.
        ///   </para>
        /// </exception>
        /// <exception cref="InvalidCastException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or</para>
        ///   <para>Back state has no bookmark</para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started before it can
        ///   process a transition.
        ///   </para>
        /// </remarks>
        public void AddTransition(int transitionId, JaldaVexGuardHandler guard, IJaldaVexState<T> sourceState, IJaldaVexState<T> destinationState)
        {
            if (!_states.ContainsValue(sourceState) || !_states.ContainsValue(destinationState))
                throw new NotSupportedException(Messages.SourceOrDestinationStateDoesNotBelongToThisMachine);
            // A null guard throws NullReferenceException here, after the membership check.
            Transition transition = new Transition(guard.Invoke, ((JaldaVexState<T>)destinationState).InnerState);
            transition.Actions.Add(TransitionAction);
            JaldaVexState<T> jaldaVexState = sourceState as JaldaVexState<T>;
            if (jaldaVexState == null)
                throw new InvalidCastException("Expected JaldaVexState<T>");
            jaldaVexState.InnerState.Transitions.Add(transitionId, transition);
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionId">The transition identifier.</param>
        /// <param name="guard">The guard.</param>
        /// <param name="sourceStateId">The source state (where the transition originates from).</param>
        /// <param name="destinationStateId">The destination state (where the transition goes to).</param>
        /// <exception cref="NotSupportedException">
        ///   <para>No state exists that belongs to state machine </para>
        ///   <para>or </para>
        ///   <para>
        ///   Cannot add a transition when the state machine is active.
        ///   </para>
        /// </exception>
        /// <exception cref="InvalidCastException">
        ///   <para>No state exists that belongs to state machine</para>
        ///   <para>or</para>
        ///   <para>Back state has no bookmark</para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started before it can
        ///   process a transition.
        ///   </para>
        /// </remarks>
        public void AddTransition(int transitionId, JaldaVexGuardHandler guard, int sourceStateId, int destinationStateId)
        {
            AddTransition(transitionId, guard, _states[sourceStateId], _states[destinationStateId]);
        }

        private void TransitionAction(object[] args)
        {
            // This is the fixed result that is reported through TransitionCompleted for every
            // transition.
            _innerStateMachine.PublicActionResult = "Transition processed.";
        }

        /// <summary>
        /// Gets the string mapped to int value 
        /// </summary>
        /// <param name="id">integer id mapped to a string </param>
        /// <returns>string mapped to int or null</returns>
        /// <remarks>
        ///        If id is not mapped then returns null </remarks>
        public string GetID(int id)
        {
            string val;
            if (!_id.TryGetValue(id, out val))
            {
                val = null;
            }
            return val;
        }

        /// <summary>
        /// Sets the string Id to register it in an internal Hastable for later reference
        /// </summary>
        /// <param name="stringId"> A name of the state which later would be its Id in eventID</param>
        /// <returns>true if it was newly added or false otherwise</returns>
        /// <remarks>
        /// <para>Later GetState(Id, out state) could be used</para>
        /// </remarks>
        protected bool SetID(string stringId)
        {
            if (string.IsNullOrEmpty(stringId)) return false;
            bool added = false;
            int id = stringId.GetHashCode();
            // If two names collide, the first one registered is kept and the second one returns
            // false.
            if (!_id.ContainsKey(id))
            {
                _id.Add(id, stringId);
                added = true;
            }
            return added;
        }

        /// <summary>
        /// Gets the state by name Id 
        /// </summary>
        /// <param name="id"> A name of the state registered with Id as state.GetHashCode()</param>
        /// <param name="state">State as IJaldaVexState&lt;T&gt;</param>
        /// <returns>true if state was previously registered. False otherwise.</returns>
        public bool GetState(string id, out IJaldaVexState<T> state)
        {
            state = null;
            if (string.IsNullOrEmpty(id)) return false;
            // The lookup uses the name's hash, so it finds only states that were added through the
            // string overloads or added with the matching hash as their id.
            return _states.TryGetValue(id.GetHashCode(), out state);
        }
    }
}
