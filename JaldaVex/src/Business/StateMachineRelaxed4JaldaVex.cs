using Sanford.StateMachineToolkit;

namespace JaldaVex.Business
{
    /// <summary>
    /// Implemenation of PassiveStateMachine specific to JaldaVexStateMachine 
    /// </summary>

    internal class StateMachineRelaxed4JaldaVex : PassiveStateMachine
    {
        /// <summary>
        /// Returns the current state 
        /// </summary>
        public StateRelaxed4JaldaVex PublicCurrentState
        {
            // This cast assumes that every state given to this machine is a StateRelaxed4JaldaVex;
            // any other State subclass would throw InvalidCastException.
            get { return (StateRelaxed4JaldaVex)currentState; }
        }

        /// <summary>
        /// Exposes the protected Initialize method
        /// </summary>
        /// <param name="initialState">The start state</param>
        public void PublicInitialize(State initialState)
        {
            // This wraps the protected Initialize from the toolkit so the outer JaldaVexStateMachine
            // can set the start state.
            base.Initialize(initialState);
        }

        /// <summary>
        ///  Get or set result of the transition action
        /// </summary>
        /// 
        /// <remarks>
        ///   <para>
        ///   Use this property within a transition action to set the result that will be
        ///   returned to the client.  In the case of supplied state machines all action
        ///   handlers are built by the framework. Therefore, to allow the actions for 
        ///   transitions of an FSM which is created using our api to indicate results we 
        ///   had to make ActionResult property public so that any action next to framework's 
        ///   transition action can set it.
        ///   </para>
        /// </remarks>
        public object PublicActionResult
        {
            // This reads and writes the same protected property, so a value set by any action
            // becomes the result reported for the transition.
            get { return base.ActionResult; }
            set { base.ActionResult = value; }
        }
    }
}
