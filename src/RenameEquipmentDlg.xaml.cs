/*
 * Shows a modal WPF dialog that asks for a new equipment name and closes with DialogResult true
 * only after the OK handler accepts the trimmed input. The checks run in a fixed order: empty
 * input, special characters through Project.HasSpecialCharacters, a name equal to the old one,
 * then the optional lookup delegate. Each failure is reported at Low level through ErrorReporter,
 * and the text box gets focus back while the dialog stays open. The constructor installs the
 * DialogHelper exception handler and the Closed handler resets it. F1 opens a help topic only when
 * the owner window supplies one.
 */
#region NameSpaces

using System;
using System.Windows;
using System.Windows.Input;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.ApplicationALTAVAN;
using BelneLia.BatchPlus.Operations.Configuration;

#endregion

namespace BelneLia.BatchPlus.ResourceDialogs
{
    public partial class RenameEquipmentDlg
    {
        #region Private Member
        /// <summary>
        /// Set first in the six-argument constructor; every property and handler calls
        /// LogMethodCall on it, so none of them may run before that constructor has assigned it.
        /// </summary>
        private ALTAVANCodeCoverage abpdcc;
        private CultureHelper m_CulHelper;
        private FindExistedItem findExistedItem;
        /// <summary>
        /// Compared with == against the trimmed input, so the match is ordinal and case-sensitive:
        /// renaming "Pump" to "pump" passes this check.
        /// </summary>
        private string m_oldEquipmentName = "";
        #endregion

        #region Properties

        /// <summary>
        /// Write-only; it replaces the delegate given to the constructor, and null turns the
        /// existing-name lookup off.
        /// </summary>
        public FindExistedItem FindExistedItem
        {
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                findExistedItem = value;
            }
        }

        /// <summary>
        /// The getter trims, so "  Tank1 " reads as "Tank1".
        /// </summary>
        public string EquipmentName
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                return m_textBox.Text.Trim();
            }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                m_textBox.Text = value;
            }
        }

        public string Message
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                return m_textBlock.Text;
            }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                m_textBlock.Text = value;
            }
        }

        /// <summary>
        /// These hold resource keys, not message text: when non-empty they are passed to
        /// m_CulHelper.GetString in place of the default keys.
        /// </summary>
        public string NULLInputMessage { get; set; }
        public string DuplicateInputMessage { get; set; }
        #endregion

        #region Constructors and Event Handlers

        /// <summary>
        /// Chains with a null finder, so only the empty, special-character and same-name checks
        /// apply.
        /// </summary>
        public RenameEquipmentDlg(Window owner, string oldEquipmentName, string msg, string title, CultureHelper culHelper)
            : this(owner, oldEquipmentName, msg, title, culHelper, null)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
        }

        public RenameEquipmentDlg(Window owner, string oldEquipmentName, string msg, string title, CultureHelper culHelper, FindExistedItem findMethod)
        {
            abpdcc = ALTAVANCodeCoverage.GetALTAVANCodeCoverage(GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            InitializeComponent();
            // A null or empty title keeps the title already set by InitializeComponent.
            if (!string.IsNullOrEmpty(title))
            {
                this.Title = title;
            }
           
            m_oldEquipmentName = oldEquipmentName;
            this.Owner = owner;
            this.m_textBlock.Text = msg;

            this.m_CulHelper = culHelper;
            // Without a supplied helper, strings come from the resources of the assembly that
            // holds PureComponentDlg.
            if (this.m_CulHelper == null)
            {
                this.m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);
            }

            // Esc then acts as Cancel and Enter as OK.
            this.m_btnCancel.IsCancel = true;
            this.m_btnOK.IsDefault = true;
            this.m_btnOK.Click += new RoutedEventHandler(m_btnOK_Click);
            this.m_btnCancel.Click += new RoutedEventHandler(m_btnCancel_Click);

            this.Closed += RenameEquipmentDlg_Closed;
            this.KeyDown += Form_KeyDown;
            this.m_textBox.Focus();

            // Paired with ResetExceptionHandler in RenameEquipmentDlg_Closed, which runs when the
            // dialog closes.
            DialogHelper.SetExceptionHandler();

            findExistedItem = findMethod;
        }

        void RenameEquipmentDlg_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            DialogHelper.ResetExceptionHandler();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.Close();
        }

        private void m_btnOK_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            string errMsg = "";
            string trimEquipmentName = m_textBox.Text.Trim();
            if (string.IsNullOrEmpty(trimEquipmentName))
            {
                errMsg = m_CulHelper.GetString("NULLItemValue");
                if (!string.IsNullOrEmpty(NULLInputMessage))
                {
                    errMsg = m_CulHelper.GetString(NULLInputMessage);
                }
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Low, errMsg, true, false, false);
                m_textBox.Focus();
                return;
            }

            // The name is passed by ref, so the later checks and the stored text use whatever
            // value this call leaves, and errMsg comes from its out parameter.
            if (Project.HasSpecialCharacters(ref trimEquipmentName, out errMsg))
            {
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Low, errMsg, true, false, false);
                m_textBox.Focus();
                return;
            }

            // Runs before the lookup, so keeping the old name reports the duplicate message even
            // when the finder would not match it.
            if (m_oldEquipmentName == trimEquipmentName)
            {
                errMsg = m_CulHelper.GetString("SameEquipmentNameMsg");
                if (!string.IsNullOrEmpty(DuplicateInputMessage))
                {
                    errMsg = m_CulHelper.GetString(DuplicateInputMessage);
                }
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Low, errMsg, true, false, false);
                m_textBox.Focus();
                return;
            }
            // The delegate returns true when the name is already taken; it is skipped when none
            // was given.
            if (findExistedItem != null && findExistedItem.Invoke(trimEquipmentName))
            {
                errMsg = m_CulHelper.GetString("SameEquipmentNameMsg");
                if (!string.IsNullOrEmpty(DuplicateInputMessage))
                {
                    errMsg = m_CulHelper.GetString(DuplicateInputMessage);
                }
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Low, errMsg, true, false, false);
                m_textBox.Focus();
                return;
            }

            // Writes the cleaned value back, so EquipmentName and the caller see exactly the
            // validated name.
            m_textBox.Text = trimEquipmentName;
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Handle the F1 key.
        /// </summary>
        /// <param name="sender">Informaton</param>
        /// <param name="e">Event informaton</param>		
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                // on F1, show the help topic given by the owner window
                if (e.Key == Key.F1)
                {
                    string helpId = GetHelpID();
                    if (!string.IsNullOrEmpty(helpId))
                    {
                        DialogHelper.LoadHelpDoc("USERMANUAL", helpId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from help loading is reported as Critical here instead of leaving
                // the key handler.
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        private string GetHelpID()
        {
            string helpId = string.Empty;

            // When the owner does not implement ISetNewAndRenameHelpID, the empty string is
            // returned and F1 does nothing.
            if (Owner is ISetNewAndRenameHelpID)
            {
                helpId = (Owner as ISetNewAndRenameHelpID).HelpTopicID;
            }
            return helpId;
        }

        #endregion
    }
}
