using System;
using System.Collections.Generic;

namespace JaldaVex.Business.Interfaces
{
    /// <summary>
    /// Property names are lower case and are part of the public contract, so renaming them breaks
    /// callers.
    /// </summary>
    public class JaldaVexTransitionCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// getter & setter for stateID
        /// </summary>
        public int stateID { set; get; }
        /// <summary>
        /// getter & setter for eventID
        /// </summary>
        public int eventID { set; get; }
        /// <summary>
        /// getter & setter for actionResult
        /// </summary>
        public object actionResult { set; get; }
        /// <summary>
        /// getter & setter for error
        /// </summary>
        public Exception error { set; get; }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="stateID">state ID</param>
        /// <param name="eventID">event ID</param>
        /// <param name="actionResult">action result</param>
        /// <param name="error">error</param>
        public JaldaVexTransitionCompletedEventArgs(int stateID, int eventID, object actionResult, Exception error)
        {
            this.stateID = stateID;
            this.eventID = eventID;
            this.actionResult = actionResult;
            // May be null; a null error means the transition completed without an exception.
            this.error = error;
        }
    }

    /// <summary>
    /// Raised after a transition finishes, carrying both the result and any error.
    /// </summary>
    public delegate void JaldaVexTransitionCompletedEventHandler(Object sender, JaldaVexTransitionCompletedEventArgs e);

    /// <summary>
    /// Entry and exit handlers take the state being entered or left, so one handler can be shared
    /// among several states.
    /// </summary>
    public delegate void JaldaVexEntryHandler<T>(IJaldaVexState<T> state);
    public delegate void JaldaVexExitHandler<T>(IJaldaVexState<T> state);
    /// <summary>
    /// Receives the args passed to Transition; returning false stops that transition from being
    /// taken.
    /// </summary>
    public delegate bool JaldaVexGuardHandler(object[] args);

    /// <summary>
    /// Machine keyed by integer ids, where a transition id is the event id given to Transition.
    /// </summary>
    public interface IJaldaVexStateMachine<T>
    {
        /// <summary>
        /// adds a state to a state machine
        /// </summary>
        /// <param name="stateId">state id</param>
        /// <param name="data">data</param>
        /// <param name="entryHandler">entry handler</param>
        /// <param name="exitHandler">exit handler</param>
        /// <returns></returns>
        IJaldaVexState<T> AddState(int stateId, T data, JaldaVexEntryHandler<T> entryHandler, JaldaVexExitHandler<T> exitHandler);

        /// <summary>
        /// adds a transition by its ID, source and destination states
        /// </summary>
        /// <param name="transitionId">transition id</param>
        /// <param name="sourceState">source state</param>
        /// <param name="destinationState">destination state</param>
        void AddTransition(int transitionId, IJaldaVexState<T> sourceState, IJaldaVexState<T> destinationState);

        /// <summary>
        /// adds a transition by its ID, guard and source and destination state IDs
        /// </summary>
        /// <param name="transitionId">transition id</param>
        /// <param name="guard">guard</param>
        /// <param name="sourceStateId">source state id</param>
        /// <param name="destinationStateId">destination state id</param>
        void AddTransition(int transitionId, JaldaVexGuardHandler guard, int sourceStateId, int destinationStateId);

        /// <summary>
        /// adds a transition by its ID, source and destination states
        /// </summary>
        /// <param name="transitionId">transition id</param>
        /// <param name="sourceStateId">source state id</param>
        /// <param name="destinationStateId">destination state id</param>
        void AddTransition(int transitionId, int sourceStateId, int destinationStateId);

        /// <summary>
        /// adds a transition by its ID, guard and source and destination states
        /// </summary>
        /// <param name="transitionId">transition id</param>
        /// <param name="guard">guard</param>
        /// <param name="sourceState">source state</param>
        /// <param name="destinationState">destination state</param>
        void AddTransition(int transitionId, JaldaVexGuardHandler guard, IJaldaVexState<T> sourceState, IJaldaVexState<T> destinationState);

        /// <summary>
        /// gets the current state
        /// </summary>
        IJaldaVexState<T> CurrentState { get; }

        /// <summary>
        /// initializes a state machine by a given start state
        /// </summary>
        /// <param name="startState">start state</param>
        void Initialize(IJaldaVexState<T> startState);

        /// <summary>
        /// initializes a state machine by a given start state id
        /// </summary>
        /// <param name="stateId">start state id</param>
        void Initialize(int stateId);

        /// <summary>
        /// transitions a state machine by its event id
        /// </summary>
        /// <param name="eventId">event id</param>
        void Transition(int eventId);

        /// <summary>
        /// transitions a state machine by its event id and an arguments array
        /// </summary>
        /// <param name="eventId">event id</param>
        /// <param name="args">arguments</param>
        void Transition(int eventId, object[] args);

        /// <summary>
        /// An event, raised upon each successful state transitions completion.
        /// </summary>
        event JaldaVexTransitionCompletedEventHandler TransitionCompleted;

        /// <summary>
        /// defiens the string used to publish the state completed event via PubSubEvent
        /// </summary>
        string TransitionCompletedEventSubject
        {
            // Subject name used to publish the completion event in addition to the
            // TransitionCompleted event.
            set;
            get;
        }

        /// <summary>
        /// given a state id, returns its string representation
        /// </summary>
        /// <param name="id">The state id</param>
        /// <returns></returns>
        string GetID(int id);

        /// <summary>
        /// returns teh Dictionary of states in this state machine
        /// </summary>
        Dictionary<int, IJaldaVexState<T>> States { get; }

        /// <summary>
        /// Given a string(guid) returns the corrsponding state
        /// </summary>
        /// <param name="id">string id</param>
        /// <param name="state">the state for which the string is the corresponding gui</param>
        /// <returns></returns>
        bool GetState(string id, out IJaldaVexState<T> state);
    }
}
