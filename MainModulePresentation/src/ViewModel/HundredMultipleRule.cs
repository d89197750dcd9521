/*
 * Validation rule that reports a property as invalid unless its text parses as a number that is an
 * exact multiple of 100.
 */
using System;
using Cinch;
using JaldeMex.XXSoftware.Common;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.ViewModel
{

    [System.CLSCompliant(false)]
    public class HundredMultipleRule : SimpleRule
    {
        public HundredMultipleRule(string propertyName)
            : base(propertyName, null, null)
        {
        }

        protected override Func<object, bool> RuleDelegate
        {
            get
            {
                return obj =>
                {
                    var result = true;
                    double val;
                    if (double.TryParse(obj.GetPropertyValue<string>(this.PropertyName), out val))
                    {
                        // For 250 the remainder is 50, so the rule is broken; for 300 it is 0 and
                        // passes. Text that does not parse keeps result true and also fails.
                        result = val % 100 != 0;
                    }

                    return result;
                };
            }
            set { }
        }

        public override string Description
        {
            get { return Translation.BusinessErrorValidationMessageValueMustBeMultipleOf100; }
            protected set { }
        }
    }

}
