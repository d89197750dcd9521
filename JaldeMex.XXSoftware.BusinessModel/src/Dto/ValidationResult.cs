using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.Dto
{
    /// <summary>
    /// Represents Validation result
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// Gets a value indicating whether validation is successful or not
        /// </summary>
        public bool IsValid { get; protected set; }

        /// <summary>
        /// Gets validation errors
        /// </summary>
        public IEnumerable<string> Errors { get; protected set; }

        /// <summary>
        /// Instantiates a new <see cref="ValidationResult"/> object
        /// </summary>
        /// <param name="isValid">A value indicating whether validation is successful or not</param>
        /// <param name="errors">All the validation errors</param>
        public ValidationResult(bool isValid, IEnumerable<string> errors)
        {
            // Errors is stored as passed; it may be null or lazily evaluated.
            IsValid = isValid;
            Errors = errors;
        }
    }
}
