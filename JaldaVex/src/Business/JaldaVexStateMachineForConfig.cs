using System;
using System.Collections.Generic;
using JaldaVex.Business.Interfaces;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Events;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;


namespace JaldaVex.Business
{

    /// <summary>
    /// JaldaVex State machine for configuration 
    /// </summary>
    public class JaldaVexStateMachineForConfig<T> : JaldaVexStateMachine<T>, IJaldaVexStateMachineForConfig<T>
    {
        /// <summary>
        /// Each entry keeps the original text names of a transition and its states, so the copy
        /// constructor can rebuild the same transitions on a new machine.
        /// </summary>
        private readonly List<ConfigTransition> _TransitionList = new List<ConfigTransition>();
        public List<ConfigTransition> TransitionList { get { return _TransitionList; } }
        private readonly Dictionary<ConfigTransition, JaldaVexGuardHandler> _TransitionGuards = new Dictionary<ConfigTransition, JaldaVexGuardHandler>();

        private string GetStateName(IJaldaVexState<T> state)
        {
            foreach (KeyValuePair<int, IJaldaVexState<T>> item in States)
                if (ReferenceEquals(item.Value, state)) return GetID(item.Key);
            return null;
        }
        /// <summary>
        /// Holds the text name last passed to Initialize; it stays null when the machine was never
        /// initialized by name.
        /// </summary>
        public string InitialState { get; private set; }


        /// <overloads>
        ///   <summary>
        ///   Initializes a new instance of the StateMachine class.
        ///   </summary>
        /// </overloads>
        /// <summary>
        /// Initializes a new instance of the StateMachine class.
        /// </summary>
        /// <remarks>
        ///   <para>
        ///   There must be a state, a transition and a source state
        ///   before a start state can be specified.
        ///   </para>
        /// </remarks>
        public JaldaVexStateMachineForConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StateMachine class.
        /// </summary>
        /// <param name="eventBroker">EventBroker <see cref="IEventBroker"/> is object</param>
        /// <remarks>
        ///   <para>
        ///   There must be a state, a transition and a source state
        ///   before a start state can be specified.
        ///   </para>
        /// </remarks>
        public JaldaVexStateMachineForConfig(IEventBroker eventBroker)
            : base(eventBroker)
        {
        }

        /// <summary>
        /// Initializes a new instance of the JaldaVexStateMachineForConfig class.
        /// </summary>
        /// <param name="stateMachine">Configured JaldaVexStateMachineForConfig <see cref="IJaldaVexStateMachineForConfig{T}"/>.</param>
        /// <remarks>
        ///   <para>
        ///   Use the JaldaVexStateMachineForConfig to Copy a Configured StateMachine.
        ///   </para>
        /// </remarks>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors",
            Justification = "Only for GetHashCode")]
        public JaldaVexStateMachineForConfig(IJaldaVexStateMachineForConfig<T> stateMachine)
            : this()
        {
            // The copy needs the concrete type because InitialState is only on this class, not on
            // the interface; any other implementation fails the second check.
            Requires.NotNull(stateMachine, "stateMachine");
            JaldaVexStateMachineForConfig<T> localStateMachine = stateMachine as JaldaVexStateMachineForConfig<T>;
            Requires.NotNull(localStateMachine, "localStateMachine");
            // The broker must be set before TransitionCompletedEventSubject is assigned below,
            // because that setter requires a non-null broker.
            EventBroker = localStateMachine.EventBroker;

            // States are rebuilt by their registered text names with the same data but no entry or
            // exit handlers, so the copy runs no state actions. A state with no registered name
            // yields a null name and is skipped by AddState.
            foreach (KeyValuePair<int, IJaldaVexState<T>> state in stateMachine.States)
                AddState(stateMachine.GetID(state.Key), state.Value.Data, null, null);

            // Transitions are added after all states exist, because the string overload looks both
            // states up by the hash of their names.
            JaldaVexGuardHandler guard;
            foreach (var item in stateMachine.TransitionList)
                if (localStateMachine._TransitionGuards.TryGetValue(item, out guard))
                    AddTransition(item.TransitionId, guard, item.SourceId, item.DestId);
                else
                    AddTransition(item.TransitionId, item.SourceId, item.DestId);
            // The hash code of this instance is appended to the subject so the copy registers
            // under a different subject from the source. For example, a subject of "Order" with a
            // hash of 1234 becomes "Order1234".
            TransitionCompletedEventSubject = stateMachine.TransitionCompletedEventSubject + GetHashCode().ToString(CultureInfo.InvariantCulture);
            // This is the last step because it starts the machine, and states or transitions
            // cannot be added once it is active. A null initial state leaves the copy
            // uninitialized.
            Initialize(localStateMachine.InitialState);

        }

        /// <summary>
        /// Sets the State Machine in an initialized state.
        /// </summary>
        /// <param name="stateID">Id of the state</param>
        /// <returns>Returns Nothing</returns>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started before it can process
        ///   a transition.
        ///   </para>
        /// </remarks>
        public void Initialize(string stateID)
        {
            // A null or empty name is ignored silently, and InitialState then keeps its previous
            // value.
            if (string.IsNullOrEmpty(stateID)) return;
            // State keys are the hash codes of the names, so two different names that hash the
            // same would refer to the same state.
            Initialize(stateID.GetHashCode());
            // The name is recorded only after the inner initialize succeeds, so a failed start
            // leaves InitialState unchanged.
            InitialState = stateID;
        }

        /// <summary>
        /// Adds a state to the state machine.
        /// </summary>
        /// <param name="stateID">as state identifier.</param>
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
        public IJaldaVexState<T> AddState(string stateID, T data, JaldaVexEntryHandler<T> entryHandler, JaldaVexExitHandler<T> exitHandler)
        {
            // A null or empty name returns null without adding a state, so callers must check the
            // result.
            if (string.IsNullOrEmpty(stateID)) return null;
            // A second state whose name hashes to an existing key throws from the dictionary Add
            // in the base class.
            IJaldaVexState<T> result = AddState(stateID.GetHashCode(), data, entryHandler, exitHandler);
            // The name is registered only after the add succeeds, so GetID can turn the hashed key
            // back into the name.
            SetID(stateID);
            return result;
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionID">The transition identifier.</param>
        /// <param name="sourceStateID">The source state (where the transition originates from).</param>
        /// <param name="destinationStateID">The destination state (where the transition goes to).</param>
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
        public void AddTransition(string transitionID, string sourceStateID, string destinationStateID)
        {
            // If any name is null or empty, nothing is added and no error is raised.
            if (string.IsNullOrEmpty(transitionID) || string.IsNullOrEmpty(sourceStateID) || string.IsNullOrEmpty(destinationStateID)) return;
            // An unknown state name throws KeyNotFoundException from the States lookup before
            // anything is recorded.
            AddTransition(transitionID.GetHashCode(), States[sourceStateID.GetHashCode()], States[destinationStateID.GetHashCode()]);
            // The entry is recorded only after the inner add succeeds, so TransitionList matches
            // the transitions that were actually added.
            _TransitionList.Add(new ConfigTransition(transitionID, sourceStateID, destinationStateID));
            SetID(transitionID);
            SetID(sourceStateID);
            SetID(destinationStateID);
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionID">The transition identifier.</param>
        /// <param name="guard">The guard.</param>
        /// <param name="sourceStateID">The source state (where the transition originates from).</param>
        /// <param name="destinationStateID">The destination state (where the transition goes to).</param>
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
        public void AddTransition(string transitionID, JaldaVexGuardHandler guard, string sourceStateID, string destinationStateID)
        {
            if (string.IsNullOrEmpty(transitionID) || string.IsNullOrEmpty(sourceStateID) || string.IsNullOrEmpty(destinationStateID)) return;
            AddTransition(transitionID.GetHashCode(), guard, States[sourceStateID.GetHashCode()], States[destinationStateID.GetHashCode()]);
            ConfigTransition entry = new ConfigTransition(transitionID, sourceStateID, destinationStateID);
            _TransitionList.Add(entry);
            _TransitionGuards[entry] = guard;
            SetID(transitionID);
            SetID(sourceStateID);
            SetID(destinationStateID);
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionID">The transition identifier.</param>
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
        public void AddTransition(string transitionID, IJaldaVexState<T> sourceState, IJaldaVexState<T> destinationState)
        {
            if (sourceState == null || destinationState == null || string.IsNullOrEmpty(transitionID)) return;
            AddTransition(transitionID.GetHashCode(), sourceState, destinationState);
            // Here the source and destination names are stored as the registered state names
            // looked up from the state objects.
            _TransitionList.Add(new ConfigTransition(transitionID, GetStateName(sourceState), GetStateName(destinationState)));
            SetID(transitionID);
        }

        /// <summary>
        /// Adds a transition to the state machine.
        /// </summary>
        /// <param name="transitionID">The transition identifier.</param>
        /// <param name="guard">The guard.</param>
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
        ///   <para>or</para>
        ///   <para>Back state has no bookmark</para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   The state machine must be started before it can process a
        ///   transition.
        ///   </para>
        /// </remarks>
        public void AddTransition(
          string transitionID,
          JaldaVexGuardHandler guard,
          IJaldaVexState<T> sourceState,
          IJaldaVexState<T> destinationState)
        {
            if (sourceState == null || destinationState == null || string.IsNullOrEmpty(transitionID)) return;
            AddTransition(transitionID.GetHashCode(), guard, sourceState, destinationState);
            ConfigTransition entry = new ConfigTransition(transitionID, GetStateName(sourceState), GetStateName(destinationState));
            _TransitionList.Add(entry);
            _TransitionGuards[entry] = guard;
            SetID(transitionID);
        }

    }
}
