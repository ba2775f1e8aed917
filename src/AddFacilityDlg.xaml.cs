/*
 * Runs a modal dialog that lets the user either pick an existing facility from a combo box or type
 * a name for a new one, and hands the choice back through public properties. The constructor wires
 * the button, key and radio handlers, stores the facility map and fills the combo through
 * InitializeData, so the radio buttons start in a state that matches whether any facility exists.
 * The OK handler validates the active input, fills SelectedFacilityName, SelectedFacilityID and
 * IsNew, and closes with a true DialogResult. A custom exception handler is installed when the
 * dialog is constructed and removed when it closes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;



namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for AddFacilityDlg.xaml
    /// </summary>
    public partial class AddFacilityDlg : Window
    {
        //This class Must not reference any WPFICS classess

        #region Code Coverage Variables

        private BelneLia.ABPDCodeCoverage abpdcc;

        #endregion
        /// <summary>
        /// Created in InitializeData, so the validation messages in the click handlers depend on
        /// InitializeData having run from the constructor.
        /// </summary>
        private CultureHelper m_CulHelper;
        #region Dataview Mapping Data
        /// <summary>
        /// Keys are facility IDs, so the combo lists names in ascending ID order; for example, IDs
        /// 7 and 3 are shown as 3 first, then 7.
        /// </summary>
        private SortedDictionary<long, string> m_facilityMap = new SortedDictionary<long, string>();
        public SortedDictionary<long, string> FacilityMap
        {
            // Both accessors log through abpdcc, so they must not be used before the constructor
            // has assigned it.
            get { abpdcc.LogMethodCall(MethodBase.GetCurrentMethod()); return m_facilityMap; }
            set { abpdcc.LogMethodCall(MethodBase.GetCurrentMethod()); m_facilityMap = value; }
        }
        #endregion
        #region Public members
        /// <summary>
        /// Only read inside InitializeData during construction, where the item whose key equals it
        /// becomes the preselected combo entry.
        /// </summary>
        public long CurrentFacilityID { get; set; }
        public string SelectedFacilityName { get; set; } 
        /// <summary>
        /// Only set when an existing facility is chosen; on the new-name path it keeps whatever
        /// value it had before.
        /// </summary>
        public long SelectedFacilityID { get; set; } 
        public bool IsNew { get; set; }
        #endregion
        public AddFacilityDlg(Window owner, SortedDictionary<long, string> facilityMap)
        {
            #region Code Coverage Automated Code
            // Must come before the FacilityMap assignment further down, because the property
            // setter logs through this object.
            abpdcc = BelneLia.ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            #endregion

            InitializeComponent();

            Owner = owner;
            // IsCancel lets Esc trigger the Cancel button, and IsDefault lets Enter trigger OK, so
            // keyboard input goes through the same validation as a mouse click.
            m_btnCancel.IsCancel = true;
            m_btnOK.IsDefault = true;
            KeyDown += new KeyEventHandler(AddFacilityDlg_KeyDown);
            this.Closed += new EventHandler(AddFacilityDlg_Closed);
            m_btnCancel.Click += new RoutedEventHandler(m_btnCancel_Click);
            m_btnOK.Click += new RoutedEventHandler(m_btnOK_Click);
            m_rbOver.Click += new RoutedEventHandler(m_rbOver_Click);
            FacilityMap = facilityMap;
            InitializeData();
          
            // Paired with ResetExceptionHandler in the Closed handler, so each dialog instance
            // installs and removes the handler once.
            DialogHelper.SetExceptionHandler();
        }

      
        void AddFacilityDlg_Closed(object sender, EventArgs e)
        {
            #region Code Coverage Automated Code
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            #endregion
            DialogHelper.ResetExceptionHandler();
        }

        void AddFacilityDlg_KeyDown(object sender, KeyEventArgs e)
        {
            #region Code Coverage Automated Code
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            #endregion
            // Only F1 is handled; every other key passes through untouched.
            if (e.Key == Key.F1)
            {
                try
                {
                    DialogHelper.LoadHelpDoc("USERMANUAL", "20008");
                }
                catch (Exception ex)
                {
                    // A failure to open the help document is shown as an error message instead of
                    // escaping the key handler.
                    ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
                }
            }
        }

        void m_rbOver_Click(object sender, RoutedEventArgs e)
        {
            #region Code Coverage Automated Code
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            #endregion
            // Picking "overwrite" with no existing facilities is refused, and the radio selection
            // is forced back to "new".
            if (m_cbFacility.Items.Count <= 0)
            {
                string sMsg = m_CulHelper.GetString("NoFacilityInLocalDB");
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Info, sMsg, true, false, false);
                m_rbOver.IsChecked = false;
                m_rbNew.IsChecked = true;
            }
        }
        
        /// <summary>
        /// Initializes the data displayed in the dialog
        /// </summary>
        private void InitializeData()
        {
            #region Code Coverage Automated Code
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            #endregion
            m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);

            foreach (KeyValuePair<long, string> facility in m_facilityMap)
            {
                ComboBoxItem cbitem = new ComboBoxItem();
                cbitem.Content = facility.Value;
                cbitem.Tag = facility.Key;
                m_cbFacility.Items.Add(cbitem);
                if (facility.Key == CurrentFacilityID)
                {
                    m_cbFacility.SelectedItem = cbitem;
                }
            }

            // With at least one facility, "overwrite" is the default; with none, it is disabled
            // and "new" is checked, so the user can only enter a name.
            if (m_cbFacility.Items.Count > 0)
            {
                m_rbOver.IsChecked = true;
                m_rbOver.IsEnabled = true;
                m_rbNew.IsChecked = false;
            }
            else
            {
                m_rbOver.IsChecked = false;
                m_rbOver.IsEnabled = false;
                m_rbNew.IsChecked = true;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Event Handler for the Ok Button
        /// </summary>
        /// <param name="sender">Object that invoked the Event</param>
        /// <param name="e">Args of Event</param>
        void m_btnOK_Click(object sender, RoutedEventArgs e)
        {
            #region Code Coverage Automated Code
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            #endregion
            // The branch follows whether the combo is enabled, not which radio button is checked;
            // IsNew is still read from the radio button further down.
            if (m_cbFacility.IsEnabled)
            {
                SelectedFacilityName = m_cbFacility.Text;
                // Typed text that matches no item leaves SelectedItem null, so this also rejects
                // free text.
                if (!(m_cbFacility.SelectedItem is ComboBoxItem))
                {
                    this.m_cbFacility.Focus();
                    String sMsg = m_CulHelper.GetString("NULLFacility");
                    ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Error, sMsg, true, false, false);
                    return;
                }
                // The Tag holds the boxed long stored in InitializeData, so the unboxing cast
                // matches.
                SelectedFacilityID = (long)((ComboBoxItem)m_cbFacility.SelectedItem).Tag;
            }
            else
            {
                // Trimming means input made only of spaces is treated as empty and rejected.
                SelectedFacilityName = m_tbNewName.Text.Trim();
                string msg = null;
                if (string.IsNullOrEmpty(SelectedFacilityName))
                {
                    msg = m_CulHelper.GetString("EnterNewNameForFacility");
                    ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Info, msg, true, false, false); 
                    this.m_tbNewName.Focus();
                    return;
                }
                else
                {
                    // A separate copy is passed by ref, so whatever HasSpecialCharacters does to
                    // it cannot change SelectedFacilityName.
                    string facName = SelectedFacilityName;
                    if (Project.HasSpecialCharacters(ref facName, out msg))
                    {
                        ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Error, msg, true, false, false); 
                        this.m_tbNewName.Focus();
                        return;
                    }
                    else
                    {
                        foreach (KeyValuePair<long, string> keyPair in m_facilityMap)
                        {
                            // string.Compare is case-sensitive here, so "Plant" and "plant" count
                            // as different names and both are accepted.
                            if ((string.Compare(keyPair.Value, SelectedFacilityName) == 0))
                            {
                                msg = m_CulHelper.GetString("EnterDifferentNameForFacility");
                                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Info, msg, true, false, false); 
                                this.m_tbNewName.Focus();
                                return;
                            }
                        }
                    }
                }
            }
            IsNew = m_rbNew.IsChecked == true;
            // Every validation failure above returns before this line, leaving the dialog open
            // with focus on the faulty field.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Event Handler for the Cancel Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            #region Code Coverage Automated Code
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            #endregion
            // DialogResult is never set here, so a caller using ShowDialog sees a non-true result
            // and should ignore the Selected properties.
            Close();
        }

        #endregion

    }

}
