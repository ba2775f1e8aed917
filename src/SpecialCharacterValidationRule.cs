using BelneLia.BatchPlus.ApplicationABPD;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Validation rule class for TextBox whose input string cannot contain special characters
    /// </summary>
    public class SpecialCharacterValidationRule : ValidationRule
    {
        /// <summary>
        /// The code coverage counter
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        /// <summary>
        /// Creates a new instance of a class.
        /// </summary>
        public SpecialCharacterValidationRule()
        {
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
        }

        /// <summary>
        /// When overridden in a derived class, performs validation checks
        /// on a value.
        /// </summary>
        /// <param name="value">The value from the binding target to check.</param>
        /// <param name="cultureInfo">The culture to use in this rule.</param>
        /// <returns>
        /// A <see cref="T:System.Windows.Controls.ValidationResult"/> object.
        /// </returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            string resultStr = value as string;
            string tooltip;
            return Project.HasSpecialCharacters(ref resultStr, out tooltip) ? new ValidationResult(false, tooltip) : new ValidationResult(true, null);
        }
    }
}
