using BelneLia.BatchPlus.Operations.Configuration;
using System;
using System.ComponentModel;
using System.Reflection;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This class is used to validate the string see whether can be converted to a double.
    /// </summary>
    internal class DoubleValueValidation : IDataErrorInfo
    {
        /// <summary>
        /// The code coverage counter
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        /// <summary>
        /// The culture information
        /// </summary>
        private CultureHelper cultureHelper = null;

        /// <summary>
        /// The string value
        /// </summary>
        private string stringValue = string.Empty;

        /// <summary>
        /// The message
        /// </summary>
        private string message = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleValueValidation" /> class.
        /// </summary>        
        public DoubleValueValidation()
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.cultureHelper = new CultureHelper(@"BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(DoubleValueValidation).Assembly);
        }

        /// <summary>
        /// Gets or sets the string value.
        /// </summary>
        /// <value>The string value.</value>
        public string StringValue
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                return this.stringValue;
            }

            set
            {
#if DEBUG
                // Turn on the code coverage count
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                this.stringValue = value;
            }
        }

        /// <summary>
        /// Gets  error  message.
        /// </summary>
        /// <value>A complete error message.</value>
        public string Error
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                return this.message;
            }
        }

        /// <summary>
        /// Gets the specific error message for the property with the error.
        /// </summary>
        /// <param name="columnName">Name of the column (property).</param>
        /// <returns>A specific error message.</returns>
        public string this[string columnName]
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

                // Set Message to empty             
                this.message = string.Empty;

                if (!string.IsNullOrEmpty(this.stringValue))
                {
                    try
                    {
                        Convert.ToDouble(this.stringValue);
                    }
                    catch
                    {
                        this.message = this.cultureHelper.GetString("NotDoubleValue");
                    }
                }

                return this.message;
            }
        }
    }
}
