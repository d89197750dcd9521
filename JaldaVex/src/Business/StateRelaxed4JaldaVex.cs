using System;
using Sanford.StateMachineToolkit;

namespace JaldaVex.Business
{
    /// <summary>
    /// The Relaxed State class for entry exit handlers
    /// </summary>
    internal class StateRelaxed4JaldaVex : State
    {
        /// <summary>
        /// Gets or sets Associated data for this state 
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the StateRelaxed4JaldaVex class.
        /// </summary>
        /// <param name="stateID">The state's numeric identifier.</param>
        /// <param name="data">The data <see cref="Object"/> is an data object for this State</param>
        /// <param name="entryHandler">The entry handler <see cref="EntryHandler"/> is called when the state machine
        /// enters this state.</param>
        /// <param name="exitHandler">The exit handler <see cref="ExitHandler"/> is called when
        /// the state machine exits this state.</param>
        /// <remarks>
        ///   <para>
        ///   The <paramref name="stateID"/> parameter is a value under which the state
        ///   is registered in the parent state (or state machine when the state has no parent)
        ///   state table.
        ///   </para>
        ///   <para>
        ///   The parameters <paramref name="entryHandler"/> and <paramref name="exitHandler"/> allow the
        ///   application developer to specify the actions needed when the state machine
        ///   enters and exits this state.</para>
        /// </remarks>
        public StateRelaxed4JaldaVex(int stateID, object data, EntryHandler entryHandler, ExitHandler exitHandler)
            : base(stateID, entryHandler, exitHandler)
        {
            // Data holds the owning JaldaVexState wrapper, which is how the wrapper classes get from
            // an inner state back to the outer object.
            Data = data;
        }

        /// <summary>
        /// Adds a substate to the collection of substates.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <exception cref="NullReferenceException">
        ///   <paramref name="state"/> is a null reference.
        /// </exception>
        /// <exception cref="NotSupportedException">
        ///   <para>
        ///   The state being added already belongs to the state machine before we attempt the add.
        ///   </para>
        ///   <para>
        ///   - or -
        ///   </para>
        ///   <para>
        ///   Cannot add a state when the state machine is active.
        ///   </para>
        /// </exception>
        /// <remarks>
        ///   <para>
        ///   Avoid adding a state twice or trying to add a state to
        ///   multiple state machines.
        ///   </para>
        ///   <para>
        ///   A state can only exist in one state machine and can be added
        ///   only once.
        ///   </para>
        /// </remarks>
        public void AddSubState(StateRelaxed4JaldaVex state)
        {
            // The toolkit's substate collection enforces the rules listed above, such as not
            // adding a state that is already owned.
            Substates.Add(state);
        }
    }

}
