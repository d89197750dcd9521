/*
 * String-keyed form of the state machine contract, in which states, transitions, initialization
 * and events are addressed by string IDs. States stays keyed by int, and GetID maps an int back to
 * its string form. TransitionList exposes the transitions as ConfigTransition records.
 */
using System.Collections.Generic;

namespace JaldaVex.Business.Interfaces
{
    public interface IJaldaVexStateMachineForConfig<T>
    {
        IJaldaVexState<T> AddState(string stateID, T data, JaldaVexEntryHandler<T> entryHandler, JaldaVexExitHandler<T> exitHandler);

        void AddTransition(string transitionID, IJaldaVexState<T> sourceState, IJaldaVexState<T> destinationState);

        void AddTransition(string transitionID, JaldaVexGuardHandler guard, string sourceStateID, string destinationStateID);

        void AddTransition(string transitionID, string sourceStateID, string destinationStateID);

        void AddTransition(string transitionID, JaldaVexGuardHandler guard, IJaldaVexState<T> sourceState, IJaldaVexState<T> destinationState);

        IJaldaVexState<T> CurrentState { get; }

        void Initialize(IJaldaVexState<T> startState);

        void Initialize(string stateID);

        void Transition(string eventID);

        void Transition(string eventID, object[] args);

        event JaldaVexTransitionCompletedEventHandler TransitionCompleted;

        string TransitionCompletedEventSubject { set; get; }

        string GetID(int id);

        /// <summary>
        /// Keyed by int even though states are added by string ID, so use GetState to look a state
        /// up by its string.
        /// </summary>
        Dictionary<int, IJaldaVexState<T>> States { get; }

        List<ConfigTransition> TransitionList { get; }

        /// <summary>
        /// Try-style lookup: the bool reports whether a state matches the string, and the match is
        /// returned through the out parameter.
        /// </summary>
        bool GetState(string id, out IJaldaVexState<T> state);
    }
}
