using System;
using System.Collections.Generic;
using JaldaVex.Business.Interfaces;
using Sanford.StateMachineToolkit;

namespace JaldaVex.Business
{
    /// <summary>
    /// This class faciltates Complex entry exit Actions
    /// </summary>

    public class JaldaVexState<T> : IJaldaVexState<T>
    {
        /// <summary>
        /// Gets or sets Internal StateRelaxed4JaldaVex
        /// </summary>
        internal StateRelaxed4JaldaVex InnerState { get; set; }
        private T _data;
        private JaldaVexEntryHandler<T> _myJaldaVexEntryHandler;
        private JaldaVexExitHandler<T> _myJaldaVexExitHandler;

        /// <summary>
        /// Gets or sets entry handler of the state
        /// </summary>
        public JaldaVexEntryHandler<T> JaldaVexEntryHandler
        {
            get { return _myJaldaVexEntryHandler; }
            set { _myJaldaVexEntryHandler = value; }
        }
        /// <summary>
        /// Gets or sets exit handler of the state
        /// </summary>
        public JaldaVexExitHandler<T> JaldaVexExitHandler
        {
            get { return _myJaldaVexExitHandler; }
            set { _myJaldaVexExitHandler = value; }
        }

        /// <summary>
        /// Gets or sets Data Associated with this state
        /// </summary>
        public T Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// State Id Property which returns the State Id.
        /// </summary>
        /// <value>The id of the state.</value>
        public int ID
        {
            get
            {
                // This throws if InnerState has been set to null.
                return InnerState.ID;
            }
        }

        /// <summary>
        /// Get Parent State 
        /// </summary>
        public IJaldaVexState<T> ParentState
        {
            get
            {
                // Data on the inner state is the owning JaldaVexState wrapper, so this cast goes back
                // to the outer parent.
                StateRelaxed4JaldaVex state = InnerState.Superstate as StateRelaxed4JaldaVex;
                if (state != null)
                    return (IJaldaVexState<T>)state.Data;
                return null;
            }
        }

        /// <summary>
        /// Gets Initial State 
        /// </summary>
        public IJaldaVexState<T> InitialState
        {
            get
            {
                StateRelaxed4JaldaVex state = InnerState.InitialState as StateRelaxed4JaldaVex;
                if (state != null)
                    return (JaldaVexState<T>)state.Data;
                return null;
            }
            set
            {
                // Only the concrete JaldaVexState type carries an InnerState, so other
                // implementations are rejected.
                JaldaVexState<T> state = value as JaldaVexState<T>;
                if (state == null)
                    throw new InvalidCastException("Expected JaldaVexState<T>");

                InnerState.InitialState = state.InnerState;
            }
        }

        /// <summary>
        /// Builds the path from the outermost ancestor down to this state, with this state last. It
        /// creates a new list on every call.
        /// </summary>
        public List<IJaldaVexState<T>> StateList
        {
            get
            {
                // ParentState is evaluated twice here, and each call casts again.
                if (ParentState != null)
                    return new List<IJaldaVexState<T>>(ParentState.StateList) { this };

                return new List<IJaldaVexState<T>> { this };
            }
        }

        /// <summary>
        /// Initializes a new instance of the JaldaVexState&lt;T&gt; class.
        /// </summary>
        /// <param name="id">The state's numeric identifier.</param>
        /// <param name="data">The data <typeparamref name="T"/> is an data object for this State</param>
        /// <param name="entryHandler">The entry handler <see cref="JaldaVexEntryHandler&lt;T&gt;"/> is called when the state machine
        /// enters this state.</param>
        /// <param name="exitHandler">The exit handler <see cref="JaldaVexExitHandler&lt;T&gt;"/> is called when
        /// the state machine exits this state.</param>
        /// <remarks>
        ///   <para>
        ///   The <paramref name="id"/> parameter is a value under which the state
        ///   is registered in the parent state (or state machine when the state has no parent)
        ///   state table.
        ///   </para>
        ///   <para>
        ///   The parameters <paramref name="entryHandler"/> and <paramref name="exitHandler"/> allow the
        ///   application developer to specify the actions needed when the state machine
        ///   enters and exits this state.</para></remarks>
        public JaldaVexState(int id, T data, JaldaVexEntryHandler<T> entryHandler, JaldaVexExitHandler<T> exitHandler)
        {
            _myJaldaVexEntryHandler = entryHandler;
            _myJaldaVexExitHandler = exitHandler;
            // The inner state gets this wrapper as its data and gets the private adapters as
            // handlers, so setting the handler properties later still takes effect.
            InnerState = new StateRelaxed4JaldaVex(id, this, MyEntryHandler, MyExitHandler);
            _data = data;
        }
        private void MyEntryHandler()
        {
            // A null handler means no action runs on entry.
            if (_myJaldaVexEntryHandler != null)
                _myJaldaVexEntryHandler(this);
        }
        private void MyExitHandler()
        {
            if (_myJaldaVexExitHandler != null)
                _myJaldaVexExitHandler(this);
        }

        /// <summary>
        /// Add Sub State
        /// </summary>
        public void AddSubState(IJaldaVexState<T> state)
        {
            JaldaVexState<T> localState = state as JaldaVexState<T>;
            if (localState == null)
                throw new InvalidCastException("Type error, expected JaldaVexState<T> ");

            // The substate rules, such as single ownership and no additions while active, are
            // enforced by the inner state.
            InnerState.AddSubState(localState.InnerState);
        }

    }


}
