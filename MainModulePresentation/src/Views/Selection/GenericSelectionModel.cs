/*
 * Wraps a value with an integer Id so it can be shown in a selection list, with the Id alone
 * deciding ordering, equality and hash code. Label shows the value's text, or a translated "clear
 * selection" label when Value is null.
 */
using System;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Views.Selection
{
    public class GenericSelectionModel<T> : IComparable<GenericSelectionModel<T>>
    {
        public int Id { get; set; }

        public string Label
        {
            get
            {
                return Value != null ? GetLabelFromValue() : Translation.SelectionClearItemLabel;
            }
        }

        public virtual string GetLabelFromValue()
        {
            return Value.ToString();
        }

        public T Value { get; set; }

        public int CompareTo(GenericSelectionModel<T> other)
        {
            // A null other yields 1, so this item sorts after a null. Otherwise the result is the
            // Id comparison, e.g. Id 3 against Id 5 gives a negative number.
            int compareResult = 1;
            if (other != null)
            {
                compareResult = Id.CompareTo(other.Id);
            }

            return compareResult;
        }

        public override bool Equals(object obj)
        {
            var other = obj as GenericSelectionModel<T>;
            if (other != null)
            {
                return CompareTo(other) == 0;
            }

            // Reached for null or for objects of another type. The base here is object, so this is
            // reference equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
