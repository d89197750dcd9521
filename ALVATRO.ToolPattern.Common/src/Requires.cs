/*
 * Argument guards: each check throws at method entry, naming the offending parameter, so callers
 * fail early instead of deeper in.
 */
namespace ALVATRO.ToolPattern
{
    using System;

    /// <summary>Argument checks: each throws when its condition does not hold.</summary>
    public static class Requires
    {
        public static void NotNull(object value, string parameterName)
        {
            if (value == null)
                throw new ArgumentNullException(parameterName);
        }

        public static void NotNullOrEmpty(string value, string parameterName)
        {
            NotNull(value, parameterName);
            // Runs only after the null check, so null gives ArgumentNullException and an empty
            // string gives ArgumentException.
            if (value.Length == 0)
                throw new ArgumentException("The value must not be empty.", parameterName);
        }
    }
}
