using System.Collections.Generic;
using System.Text;
using Cinch;
using System;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Exception;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// Implementation of a <see cref="Rule"/> which uses validation data obtained from a validation result provider function.
    /// </summary>
    [CLSCompliant(false)]
    public class ValidationResultRule : Rule
    {
        public Func<object, ValidationResult> ValidationResultProvider { get; protected set; }

        /// <summary>
        /// Creates a new instance of the <see cref="ValidationResultRule"/>.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="validationResultProvider">Function for obtaining validation data.</param>
        public ValidationResultRule(string propertyName, Func<object, ValidationResult> validationResultProvider)
            : base(propertyName, string.Empty)
        {
            if (validationResultProvider == null)
                throw new ArgumentNullException("validationResultProvider");
            this.ValidationResultProvider = validationResultProvider;
        }

        /// <summary>
        /// Formats errors. 
        /// </summary>
        /// <param name="errors">Sequence of errors to format.</param>
        /// <returns>New multiline message containing all formatted error messages.</returns>
        private static string FormatErrors(IEnumerable<string> errors)
        {
            StringBuilder sb = new StringBuilder();
            if (errors != null)
            {
                foreach (string er in errors)
                {
                    sb.AppendLine(er);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Cinch treats true as a broken rule, so validity is inverted; Description is updated on
        /// every check and is empty when there are no errors.
        /// </summary>
        public override bool ValidateRule(object domainObject)
        {
            ValidationResult validationResult = ValidationResultProvider.Invoke(domainObject);
            // Each error goes on its own line, with a trailing newline; null errors give an empty
            // text.
            this.Description = FormatErrors(validationResult.Errors);
            return !validationResult.IsValid;
        }
    }
}
