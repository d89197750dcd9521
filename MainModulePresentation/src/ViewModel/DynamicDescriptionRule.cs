using System;
using Cinch;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// Validation rule whose message is rebuilt on every read. It can therefore show limits that
    /// changed after the rule was created.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DynamicDescriptionRule : SimpleRule
    {
        private Func<string> messageDelegate;

        /// <summary>
        /// Rule whose error message is computed each time it is requested
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="messageDelegate"> Expression to get the error messsage</param>
        /// <param name="ruleDelegate"> Returns true when the value is invalid</param>
        public DynamicDescriptionRule(string propertyName, Func<string> messageDelegate, Func<object, bool> ruleDelegate)
            : base(propertyName, string.Empty, ruleDelegate)
        {
            // Called on every Description read, so it must not be null and should be cheap.
            this.messageDelegate = messageDelegate;
        }

        public override string Description
        {
            get { return messageDelegate.Invoke(); }
            // Setter ignored: the base class's fixed description is replaced by the delegate.
            protected set { }
        }
    }
}
