using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for ConfirmReplaceDlg.xaml
    /// </summary>
    public partial class ConfirmReplaceDlg : Window
    {
        /// <summary>
        /// The code coverage counter
        /// </summary>
        private static ABPDCodeCoverage abpdcc;

        /// <summary>
        /// Initializes the <see cref="ConfirmReplaceDlg" /> class.
        /// </summary>
        static ConfirmReplaceDlg()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(ConfirmReplaceDlg));
#endif
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmReplaceDlg" /> class.
        /// </summary>
        private ConfirmReplaceDlg()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmReplaceDlg"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        public ConfirmReplaceDlg(Window owner, string title, string text) : this()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.Closed += new EventHandler(this.Form_Closed);
            this.Owner = owner;
            this.Title = title;
            this.textBlock.Text = text;
            this.ReplaceType = ReplaceType.Cancel;
            this.btnYes.Click += new RoutedEventHandler(this.btnYes_Click);
            this.btnNo.Click += new RoutedEventHandler(this.btnNo_Click);
        }

        /// <summary>
        /// Gets the type of the replace.
        /// </summary>
        public ReplaceType ReplaceType { get; private set; }

        /// <summary>
        /// Confirms the replace.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="replaceType">Type of the replace.</param>
        public static void ConfirmReplace(Window owner, string title, string message, ref ReplaceType replaceType)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            System.Windows.Input.Mouse.OverrideCursor = null;

            switch (replaceType)
            {
                case ReplaceType.YesToAll:
                case ReplaceType.NotToAll:
                case ReplaceType.Cancel:
                    break;
                default:
                    {
                        ConfirmReplaceDlg confirmDialog = new ConfirmReplaceDlg(owner, title, message);

                        confirmDialog.ShowDialog();

                        replaceType = confirmDialog.ReplaceType;
                    }

                    break;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnYes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.ReplaceType = ReplaceType.Yes;

            if (this.cbDoAlways.IsChecked == true)
            {
                this.ReplaceType = ReplaceType.YesToAll;
            }

            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the btnNo control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

            this.ReplaceType = ReplaceType.No;

            if (this.cbDoAlways.IsChecked == true)
            {
                this.ReplaceType = ReplaceType.NotToAll;
            }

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
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
        }
    }
}
