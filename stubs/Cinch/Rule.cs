// Stand-in for Cinch's validation rules: Rule names the property it checks and describes the fault;
// ValidateRule returns true when the rule is broken. SimpleRule checks through a delegate.
using System;

namespace Cinch
{
    public abstract class Rule
    {
        private string description;

        protected Rule(string propertyName, string description)
        {
            PropertyName = propertyName;
            this.description = description;
        }

        public string PropertyName { get; private set; }

        public virtual string Description
        {
            get { return description; }
            protected set { description = value; }
        }

        /// <summary>Returns true when the rule is broken for the given object.</summary>
        public abstract bool ValidateRule(object domainObject);
    }

    public class SimpleRule : Rule
    {
        private Func<object, bool> ruleDelegate;

        public SimpleRule(string propertyName, string description, Func<object, bool> ruleDelegate)
            : base(propertyName, description)
        {
            this.ruleDelegate = ruleDelegate;
        }

        protected virtual Func<object, bool> RuleDelegate
        {
            get { return ruleDelegate; }
            set { ruleDelegate = value; }
        }

        public override bool ValidateRule(object domainObject)
        {
            return RuleDelegate(domainObject);
        }
    }
}
