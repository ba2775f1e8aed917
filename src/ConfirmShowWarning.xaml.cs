using System;
using System.Reflection;
using System.Windows;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for ConfirmShowWarning.xaml
    /// </summary>
    public partial class ConfirmShowWarning : Window
    {
        /// <summary>
        /// The code coverage counter
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmShowWarning"/> class.
        /// </summary>
        private ConfirmShowWarning()
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.Closed += new EventHandler(this.Form_Closed);
            this.InitializeComponent();
        }

        public ConfirmShowWarning(string title, string text) : this()
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.Title = title;
            this.textBlock.Text = text;
            this.btnOK.Click += new RoutedEventHandler(this.btnOK_Click);
        }

        /// <summary>
        /// Gets a value indicating whether [do not show warning].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [do not show warning]; otherwise, <c>false</c>.
        /// </value>
        public bool NotShowWarning
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                return this.cbNotShowWarning.IsChecked == true;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.Close();
        }

        /// <summary>
        /// Handles the Closed event of the Form control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Form_Closed(object sender, EventArgs e)
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
        }
    }
}
