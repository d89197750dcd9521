using System.Collections.Generic;

namespace JaldaVex.Business.Interfaces
{
    /// <summary>
    /// States can nest: ParentState, StateList and InitialState make up the hierarchy.
    /// </summary>
    public interface IJaldaVexState<T>
    {
        /// <summary>
        /// getter & setter for default entry handler
        /// </summary>
        JaldaVexEntryHandler<T> JaldaVexEntryHandler { get; set; }

        /// <summary>
        /// getter & setter for default exit Handler
        /// </summary>
        JaldaVexExitHandler<T> JaldaVexExitHandler { get; set; }

        /// <summary>
        /// getter & setter for data
        /// </summary>
        T Data { get; set; }

        /// <summary>
        /// getter for state ID
        /// </summary>
        int ID { get; }

        /// <summary>
        /// getter for Parent state
        /// </summary>
        IJaldaVexState<T> ParentState { get; }

        /// <summary>
        /// getter for sub state list
        /// </summary>
        List<IJaldaVexState<T>> StateList { get; }

        /// <summary>
        /// getter & setter for sub initial state 
        /// </summary>
        IJaldaVexState<T> InitialState { set; get; }

        /// <summary>
        /// adds a sub state for this state
        /// </summary>
        /// <param name="state">state</param>
        void AddSubState(IJaldaVexState<T> state);
    }
}
