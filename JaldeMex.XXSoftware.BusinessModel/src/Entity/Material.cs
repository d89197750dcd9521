/*
 * Lookup entity for a sensor material, with translated names and the sensors that use it. Sorting,
 * equality and hashing go by Id alone.
 */
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    public class Material : TranslatedNameObject, System.IComparable<Material>
    {
        public List<Sensor> Sensors { get; set; }

        public int CompareTo(Material other)
        {
            var returnValue = 1;
            if (other != null)
            {
                // For example, Id 2 against Id 7 gives a negative value, so material 2 sorts
                // first.
                returnValue = this.Id.CompareTo(other.Id);
            }

            return returnValue;
        }

        public override bool Equals(object obj)
        {
            var toCompare = obj as Material;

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
    }
}
