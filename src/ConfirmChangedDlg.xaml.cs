using System;
using System.Reflection;
using System.Windows;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for ConfirmChangedDlg.xaml
    /// </summary>
    public partial class ConfirmChangedDlg : Window
    {
        public enum UserSelectionType : int { Save = 0, Cancel, Discard };

        /// <summary>
        /// The code coverage counter
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        /// <summary>
        /// The selection type
        /// </summary>
        private UserSelectionType m_selectionType = UserSelectionType.Save;

        /// <summary>
        /// Gets the type of the user selection.
        /// </summary>
        /// <value>The type of the user selection.</value>
        public UserSelectionType UserSelection
        {
            get
            {
#if DEBUG
                // Turn on the code coverage count
                abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
                return m_selectionType;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmChangedDlg" /> class.
        /// </summary>
        public ConfirmChangedDlg()
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.InitializeComponent();
            this.InitialControl();
        }

        /// <summary>
        /// Initials the control.
        /// </summary>
        private void InitialControl()
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            this.Closed += new EventHandler(this.Form_Closed);
            m_btnContinue.Click += new RoutedEventHandler(m_btnContinue_Click);

            if(m_selectionType == UserSelectionType.Cancel)
            {
                m_rbCancel.IsChecked = true;
            }
            else if(m_selectionType == UserSelectionType.Save)
            {
                m_rbSave.IsChecked = true;
            }
            else if(m_selectionType == UserSelectionType.Discard)
            {
                m_rbDiscard.IsChecked = true;
            }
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

        private void m_btnContinue_Click(object sender, RoutedEventArgs e)
        {
#if DEBUG
            // Turn on the code coverage count
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            if(m_rbCancel.IsChecked == true)
            {
                m_selectionType = UserSelectionType.Cancel;
            }
            else if(m_rbDiscard.IsChecked == true)
            {
                m_selectionType = UserSelectionType.Discard;
            }
            else if(m_rbSave.IsChecked == true)
            {
                m_selectionType = UserSelectionType.Save;
            }

            this.DialogResult = true;
            this.Close();
        }
    }
}
