/*
 * Lookup entity for a sensor sensing distance, with translated names, an integer Value and the
 * sensors that use it. CompareTo, Equals and GetHashCode use only Id, so two entries with the same
 * Id are equal even when Value differs.
 */
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    public class SensingDistance : TranslatedNameObject, System.IComparable<SensingDistance>
    {
        public List<Sensor> Sensors { get; set; }

        public int CompareTo(SensingDistance other)
        {
            // A null other returns 1, so this instance sorts after null.
            var returnValue = 1;
            if (other != null)
            {
                returnValue = this.Id.CompareTo(other.Id);
            }

            return returnValue;
        }

        public override bool Equals(object obj)
        {
            var toCompare = obj as SensingDistance;

            if (toCompare != null)
            {
                return this.CompareTo(toCompare) == 0;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
        public virtual int Id { get; set; }
        public virtual int Value { get; set; }
    }
}
