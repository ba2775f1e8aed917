/*
 * Runs a WPF dialog for an item whose name exists both in the current project and in imported
 * data, and lets the user keep the project's data or import the item under a new name. The
 * constructor builds the message text and name-length limit in InitialData, then InitialDialog
 * wires the handlers and checks the current-project radio so the controls start in that mode.
 * Choosing the external radio proposes a free numbered name through the caller's IsNameExisted
 * callback. OK checks the typed name against emptiness, length and that same callback before
 * closing with DialogResult true. Callers then read NewName, YesToAll and UseProjectData, and each
 * method and getter logs its call through the coverage object.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using BelneLia.BatchPlus.ErrorReporter;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// PromptUserDlg.xaml 的交互逻辑
    /// </summary>
    public partial class PromptUserDlg : Window
    {
        /// <summary>
        /// Returns true when a proposed name is already taken; both places that call it check for
        /// null first, so with no callback every name counts as free.
        /// </summary>
        public delegate bool IsNameExisted(string strNewName);
        /// <summary>
        /// Chooses the wording and the name-length limit in InitialData; None falls to the default
        /// branch there.
        /// </summary>
        public enum BatchPlusDataType
        { 
            Equipment,
            Material,
            Utility,
            Reaction,
            Packaging,
            EmissionControlPath,
            None
        }

        IsNameExisted m_dIsNameExisted;

        string m_strNewName;
        /// <summary>
        /// Starts true and mirrors the check box while project data is chosen; OK in rename mode
        /// forces it to false.
        /// </summary>
        bool m_bYesToAll ;
        bool m_bUseProjectData ;
        string m_strItemType;
        string m_strOldName;

        string m_strInformation = string.Empty;
        string m_strInstruction = string.Empty;
        /// <summary>
        /// The initial 50 is always replaced by InitialData: 50 for Equipment and the default
        /// branch, 255 for the other types.
        /// </summary>
        int m_maxLength = 50;
        /// <summary>
        /// Highest suffix number the default-name search in m_rbExternalProject_Checked will reach.
        /// </summary>
        const int MaxCount = 100;

        ABPDCodeCoverage abpdcc;

        BatchPlusDataType m_DataType = BatchPlusDataType.None;
        /// <summary>
        /// Resource key for the too-long error, formatted with m_maxLength in m_btnOK_Click.
        /// </summary>
        public string NameLimitationMessagekey
        {
            get;
            private set;
        }
        public PromptUserDlg(Window owner, BatchPlusDataType dataType, string strOldName, IsNameExisted dIsNameExisted)
        {
            // Obtained first because every later method, including handlers raised during
            // InitialDialog, logs through it.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            InitializeComponent();
            Closed += new EventHandler(Form_Closed);
            Owner = owner;
            m_DataType = dataType;
            m_strOldName = strOldName;
            m_bUseProjectData = true;
            m_strNewName = string.Empty;
            m_bYesToAll = true;
            m_dIsNameExisted = dIsNameExisted;
            // InitialData must run before InitialDialog, which copies the information and
            // instruction strings into the text blocks.
            InitialData();
            InitialDialog();


        }

        /// <summary>
        /// Project mode: hides the name box and clears any typed name, so NewName comes back empty.
        /// </summary>
        private void m_rbCurrentProject_Checked(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Going back to the project's data takes "apply to all" from the check box again.
            m_bYesToAll = (true == m_cbYesToAll.IsChecked);
            m_bUseProjectData = true;
            m_cbYesToAll.IsEnabled = true;
            m_cbYesToAll.Visibility = Visibility.Visible;
            m_tbItemType.IsEnabled = true;

            m_tbEnterNewName.IsEnabled = false;
            m_tbEnterNewName.Visibility = Visibility.Hidden;
            
            m_tbItemType.IsEnabled = false;
            m_tbItemType.Visibility = Visibility.Hidden;

            m_tbNewName.Text = string.Empty;
            m_strNewName = string.Empty;
            m_tbNewName.IsEnabled = false;
            m_tbNewName.Visibility = Visibility.Hidden;
            
        }

        private void m_rbExternalProject_Checked(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            m_bUseProjectData = false;
            // Tries "Old (1)", "Old (2)" and so on while the callback reports the name taken; if
            // "Pump (1)" and "Pump (2)" exist, the loop stops with "Pump (3)".
            string strDefaultName = m_strOldName + " (1)";
            int i = 1;
            // When "(1)" through "(99)" are all taken, i reaches 100 and the loop exits offering
            // "(100)" unchecked; OK still checks it against the callback.
            while (m_dIsNameExisted != null && m_dIsNameExisted(strDefaultName) && i<MaxCount)
            {
                i++;
                 strDefaultName = m_strOldName + " (" + i + ")";
                if (i > MaxCount)
                {
                    break;
                }
            }
            
            m_tbNewName.Text = strDefaultName;
            m_tbNewName.IsEnabled = true;
            m_tbNewName.Visibility = Visibility.Visible;

            m_tbEnterNewName.IsEnabled = true;
            m_tbEnterNewName.Visibility = Visibility.Visible;

            m_bUseProjectData = false;

            m_cbYesToAll.IsEnabled = false;
            m_cbYesToAll.Visibility = Visibility.Hidden;

            m_tbItemType.IsEnabled = false;
            m_tbItemType.Visibility = Visibility.Hidden;
            // Focus goes to the proposed name so the user can edit it at once.
            m_tbNewName.Focus();
        }

        /// <summary>
        /// In project mode OK closes at once; in rename mode the name is checked for emptiness,
        /// then length, then duplication, and any failure reports an error and returns with the
        /// dialog still open.
        /// </summary>
        private void m_btnOK_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            if (!UseProjectData)
            {
                m_strNewName = m_tbNewName.Text;
                if (string.IsNullOrEmpty(m_strNewName))
                {
                    string szErrMessage = ResourceKey.GetFormattedString("EnterNewNameForImportedData", m_strOldName);
                    ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Error, szErrMessage, true, false, false);
                    return;
                }
                // For Equipment the limit is 50, so a 51-character name is rejected with the
                // "EquipmentLength" text formatted with 50.
                if(m_strNewName.Length >  m_maxLength)
                {
                    string szErrMessage = ResourceKey.GetFormattedString(NameLimitationMessagekey, m_maxLength);
                    ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Error, szErrMessage, true, false, false);
                    return;
                }
                // YesToAll reports false for a renamed item; this is set before the duplicate
                // check, so it stays false even when that check fails.
                m_bYesToAll = false;
                if (m_dIsNameExisted != null && m_dIsNameExisted(m_strNewName))
                {
                    string szErrMessage = ResourceKey.GetFormattedString("ImportedNewNameDuplicated", m_strNewName, m_strOldName);
                    ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Error, szErrMessage, true, false, false);
                    return;
                }

            }
            // Setting DialogResult makes ShowDialog return true for the caller.
            DialogResult = true;
            Close();
        }
        private void Form_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Starts from 255 and "MaterialLength"; only Equipment and the default branch switch to 50
        /// and "EquipmentLength".
        /// </summary>
        private void InitialData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            m_maxLength = 255;
            NameLimitationMessagekey = "MaterialLength";
            string strItemType;
            switch (m_DataType)
            {
                case BatchPlusDataType.Equipment:
                    // The singular label ends with a space so it joins the old name, e.g. "The
                    // equipment unit P1 exists in both...".
                    strItemType = "equipment unit ";
                    m_strItemType = "equipment units";
                    m_maxLength =50;
                    NameLimitationMessagekey = "EquipmentLength";
                    break;
                case BatchPlusDataType.Material:
                    strItemType = "material ";
                    m_strItemType = "materials";
                    break;
                case BatchPlusDataType.Utility:
                    strItemType = "utility ";
                    m_strItemType = "utilities";
                    break;
                case BatchPlusDataType.Reaction:
                    strItemType = "reaction data set ";
                    m_strItemType = "reaction data sets";
                    break;
                case BatchPlusDataType.Packaging:
                    strItemType = "packaging material ";
                    m_strItemType = "packaging materials";
                    break;
                case BatchPlusDataType.EmissionControlPath:
                    strItemType = "emission control path ";
                    m_strItemType = "emission control paths";
                    break;
                default:
                    strItemType = string.Empty;
                    m_strItemType = string.Empty;
                    m_maxLength = 50;
                    NameLimitationMessagekey = "EquipmentLength";
                    break;
            }
            m_strInformation = "The " + strItemType + m_strOldName + " exists in both the current Project and the imported Data.";
            m_strInstruction = "For simulations use data for " + strItemType + m_strOldName + " from:";
        }
        /// <summary>
        /// Handlers are attached before the controls are set, so checking the radio raises
        /// m_rbCurrentProject_Checked whenever it changes the radio's state.
        /// </summary>
        private void InitialDialog()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // IsDefault lets Enter trigger OK.
            m_btnOK.IsDefault = true;
            m_btnOK.Click += new RoutedEventHandler(m_btnOK_Click);

            m_rbCurrentProject.Checked += new RoutedEventHandler(m_rbCurrentProject_Checked);
            m_rbExternalProject.Checked += new RoutedEventHandler(m_rbExternalProject_Checked);
            m_cbYesToAll.Checked += new RoutedEventHandler(m_cbYesToAll_Checked);
            m_cbYesToAll.Unchecked += new RoutedEventHandler(m_cbYesToAll_Unchecked);

            m_tbInformation.Text = m_strInformation;
            m_tbInstruction.Text = m_strInstruction;
            m_cbYesToAll.IsChecked = true;
            m_rbCurrentProject.IsChecked = true;
        }

        /// <summary>
        /// Reads the check box state, not the event, to set m_bYesToAll.
        /// </summary>
        private void m_cbYesToAll_Unchecked(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (false == m_cbYesToAll.IsChecked)
            {
                m_bYesToAll = false;
            }
            else
            {
                m_bYesToAll = true;
            }
        }

        /// <summary>
        /// Same as the Unchecked handler: m_bYesToAll follows the box's current IsChecked value.
        /// </summary>
        private void m_cbYesToAll_Checked(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (true == m_cbYesToAll.IsChecked)
            {
                m_bYesToAll = true;
            }
            else
            {

                m_bYesToAll = false;
            }
        }
        #region Public Method

        /// <summary>
        /// Set from the text box each time OK is pressed in rename mode, and cleared when the user
        /// goes back to project data.
        /// </summary>
        public string NewName
        {
            get
            {
                abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
                return m_strNewName;
            }
        }
        public bool YesToAll
        {
            get
            {
                abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
                return m_bYesToAll;
            }
        }

        /// <summary>
        /// True while the current-project radio is chosen, false after the external radio is
        /// checked.
        /// </summary>
        public bool UseProjectData
        {
            get
            {
                abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
                return m_bUseProjectData;
            }
        }
        #endregion


    }
}
