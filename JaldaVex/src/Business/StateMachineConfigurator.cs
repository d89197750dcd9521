/*
 * Lets each configurator instance run Configure only once, using a private flag that the first
 * call sets and nothing resets.
 */
using System;

namespace JaldaVex.Business
{
    /// <summary>
    /// StateMachineConfigurator base class.
    /// </summary>
    public abstract class StateMachineConfigurator<T>
    {
        private bool _configured;

        /// <summary>
        /// Configure.
        /// </summary>
        /// <returns>Nothing.</returns>
        public void Configure()
        {
            // Any second call on the same instance throws here, before the flag is touched.
            if (_configured)
                throw new Exception(Messages.CanConfigureOnlyOnce);
            _configured = true;
        }
    }
}
