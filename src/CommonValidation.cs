using BelneLia.BatchPlus.ApplicationABPD;
using System.ComponentModel;
using System.Reflection;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This class is used to handle the exception for procedure resource name
    /// and to handle the exception for resource description.
    /// </summary>
    public class CommonValidation : IDataErrorInfo
    {
        /// <summary>
        /// The code coverage counter
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        /// <summary>
        /// The resource name
        /// </summary>
        private string m_Name;

        /// <summary>
        /// Creates a new instance of a class.
        /// </summary>
        public CommonValidation()
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
#endif
        }

        /// <summary>
        /// Gets or sets the resource name.
        /// </summary>
        /// <value>The resource name.</value>
        public string Name
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                return this.m_Name;
            }

            set
            {
#if DEBUG
                // Turn on the code coverage count
                abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                this.m_Name = value;
            }
        }

        /// <summary>
        /// Gets complete error message, in case multiple properties are not valid.
        /// </summary>
        /// <value>A complete error message.</value>
        public string Error
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                return null;
            }
        }

        /// <summary>
        /// Gets the error message for the property with the error.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        /// <returns>
        /// A specific error message.
        /// </returns>
        public string this[string name]
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                string result = null;

                if (name == "Name")
                {
                    Project.HasSpecialCharacters(ref this.m_Name, out result);
                }

                return result;
            }
        }
    }
}
