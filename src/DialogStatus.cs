using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This class is used to save the dialog status for dialog's re-open and status saving after relogin.
    /// </summary>
    public class DialogStatus
    {
        /// <summary>
        /// The code coverage counter
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DialogStatus" /> class.
        /// </summary>
        public DialogStatus()
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            // For most dialog, the weight and height value will be set.
            this.Width = 640;
            this.Height = 480;
            this.Top = -1;
            this.Left = -1;            
        }

        public DialogStatus(ContentControl dialog)
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
        }
        #endregion

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public double Height { get; set; }      

        /// <summary>
        /// Gets or sets the expander status arr.
        /// </summary>
        /// <value>The expander status arr.</value>
        public BitArray ExpanderStatusArr { get; set; }

        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>The top.</value>
        public double Top { get; set; }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>The left.</value>
        public double Left { get; set; }

        /// <summary>
        /// Gets the expander status string.
        /// The default value is for the case when there is no expander in the current dialog.
        /// </summary>
        /// <returns>The string to show the expander state bitarray
        /// A new string of 0s and 1s will be returned as the new string will be presisted in Project file in xml format.</returns>
        public string GetExpanderStatusString()
        {
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            string resultStr = string.Empty;

            // No expander, then there is no need for this property
            if (this.ExpanderStatusArr != null && this.ExpanderStatusArr.Length != 0)
            {
                char[] charArr = new char[this.ExpanderStatusArr.Length];

                for (int i = 0; i < this.ExpanderStatusArr.Length; i++)
                {
                    charArr[i] = this.ExpanderStatusArr.Get(i) == false ? '0' : '1';
                }

                resultStr = new string(charArr);
            }

            return resultStr;
        }
    }
}
