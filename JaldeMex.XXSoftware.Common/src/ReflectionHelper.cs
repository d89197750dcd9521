using System;
using System.Reflection;

namespace JaldeMex.XXSoftware.Common
{
    /// <summary>
    /// Reads properties by name, for the entities that hold one property per language (LabelFr, NameDe...), and constants by name.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Gets the value of the public instance property <paramref name="propertyName"/> of <paramref name="source"/>,
        /// or the default of <typeparamref name="T"/> when the object has no such property.
        /// </summary>
        public static T GetPropertyValue<T>(this object source, string propertyName)
        {
            if (source == null || string.IsNullOrEmpty(propertyName))
            {
                return default(T);
            }

            PropertyInfo property = source.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property == null)
            {
                return default(T);
            }

            return (T)property.GetValue(source, null);
        }

        /// <summary>
        /// Gets the value of the public constant <paramref name="fieldName"/> of <paramref name="type"/>.
        /// </summary>
        public static T GetConstantFieldValue<T>(this Type type, string fieldName)
        {
            return (T)type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetRawConstantValue();
        }
    }
}
