/*
 * Checks the name rule of CommonValidation, which reports errors through its string indexer, and
 * the temperature check that Project offers the resource dialogs.
 */
using BelneLia.BatchPlus.ApplicationABPD;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// The name rule of the dialogs, through CommonValidation and the project.
    /// </summary>
    public class ValidationTests
    {
        [Fact]
        public void NameWithSpecialCharacterIsRefused()
        {
            CommonValidation validation = new CommonValidation();
            validation.Name = "Tank/1";
            // The error for a refused character quotes it, so the message contains '/'.
            Assert.Contains("'/'", validation["Name"]);
        }

        [Fact]
        public void PlainNameIsAcceptedAndTrimmed()
        {
            CommonValidation validation = new CommonValidation();
            // Commas, apostrophes, hyphens, parentheses and inner spaces are allowed; leading and
            // trailing spaces are removed when the name is set.
            validation.Name = "  2,2'-Bipyridine (N-oxide) ";
            // A null indexer result means no error.
            Assert.Null(validation["Name"]);
            Assert.Equal("2,2'-Bipyridine (N-oxide)", validation.Name);
        }

        [Fact]
        public void TemperatureBelowAbsoluteZeroIsRefused()
        {
            string strMessage;
            // -300 °C lies below -273.15 °C and is refused; -459 °F is just above -459.67 °F and
            // passes; any negative Kelvin value is refused.
            Assert.False(Project.ResourceDlgTempValidation(-300.0, "C", out strMessage));
            Assert.Contains("absolute zero", strMessage);
            Assert.True(Project.ResourceDlgTempValidation(-459.0, "F", out strMessage));
            Assert.False(Project.ResourceDlgTempValidation(-1.0, "K", out strMessage));
        }
    }
}
