/*
 * Binds an adsorption record to a panel made of two text boxes, a term combo box and a
 * driving-force detail control. SetData fills the text boxes, and writing the term count fires
 * txtTermNumber_TextChanged. That handler rebuilds the combo with one item per term and gives each
 * item a working DrivingForceTerm in m_dtTempDriveTemps. Switching combo items saves the detail
 * control into the outgoing item's term and loads the incoming one, but refuses the switch while
 * the detail is invalid. GetData writes the power, the count and every working term back into the
 * same adsorption object; it is meant to run after ValidateData passes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Operations.Configuration;
using ABPDTypes = BelneLia.BatchPlus.Types;
using System;
using System.Reflection;
namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for AdsorptionDlg.xaml
    /// </summary>
    public partial class AdsorptionDlg : UserControl
    {
        private BelneLia.BatchPlus.ApplicationABPD.ReactionDataCopyTool copyTool = ReactionDataCopyTool.GetSingleton();
        #region Private Members
        private CultureHelper m_CultureHelper;
        /// <summary>
        /// The object handed to SetData; GetData and ReadTermsData write into this same instance,
        /// so the caller sees the edits without any return value.
        /// </summary>
        private Adsorption m_adsorptionData;
        /// <summary>
        /// Working terms keyed by the exact ComboBoxItem instances in cmbTerm. Edits live here
        /// until ReadTermsData copies them into m_adsorptionData, and the dictionary is emptied
        /// whenever the combo items are rebuilt.
        /// </summary>
        private Dictionary<ComboBoxItem, DrivingForceTerm> m_dtTempDriveTemps;

        /// <summary>
        /// True only while SetData writes the text boxes, so ClearTermItems skips reading back into
        /// the record it is still loading.
        /// </summary>
        private bool m_bInitialization;
        /// <summary>
        /// One-shot guards: each is set just before the code itself reverts the combo selection or
        /// the term text, so the change event this raises is swallowed once instead of being
        /// validated again.
        /// </summary>
        private bool m_bTermNotChange;
        private bool m_bTermTxtNotChange;
        private ABPDCodeCoverage abpdcc;
        #endregion

        #region Construction
        public AdsorptionDlg(Dictionary<long, ReactElement> dtReactants, Dictionary<long, ReactElement> dtProducts)
        {
			 //ABPD COVERAGE CODE
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            InitializeComponent();            			

            // Fields are initialised after InitializeComponent because they use the named controls
            // from the XAML.
            this.InitializeDataField(dtReactants, dtProducts);
        }

        private void InitializeDataField(Dictionary<long, ReactElement> dtReactants, Dictionary<long, ReactElement> dtProducts)
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Every ReportError title and message in this class is looked up through this helper.
            m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(KineticDlg).Assembly);
            detailControl.InitializeGrid(dtReactants, dtProducts, m_CultureHelper.GetString("ReactionAdsorption"));
            SetDetailControlDisable();
            m_dtTempDriveTemps = new Dictionary<ComboBoxItem, DrivingForceTerm>();
            // Subscribed only after m_dtTempDriveTemps exists, because the handler reads that
            // dictionary on its first call.
            cmbTerm.SelectionChanged += new SelectionChangedEventHandler(cmbTerm_SelectionChanged);
        }

        #endregion

		#region Event handle function
        /// <summary>
        /// Rebuilds the term list whenever the count text is accepted. Tag holds the last accepted
        /// text, used for reverting. Example: Tag is "3" and the user types "abc";
        /// ValidateTermNumber reports an error, the guard is set and the text goes back to "3".
        /// That restore raises this event again, and the guard swallows it.
        /// </summary>
        private void txtTermNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (m_bTermTxtNotChange)
            {
                m_bTermTxtNotChange = false;
                return;
            }

            if (this.ValidateTermNumber() && this.ValidateData() == true)
            {
                // Keeps the selected term label so the same term stays selected after the rebuild,
                // falling back to "1".
                string sTemp = "1";
                if (cmbTerm.SelectedItem != null && (cmbTerm.SelectedItem as ComboBoxItem).Content != null)
                {
                    sTemp = (cmbTerm.SelectedItem as ComboBoxItem).Content.ToString();
                }

                // If the count drops from 3 to 2 while term 3 is shown, ClearTermItems first saves
                // all three terms into m_adsorptionData. SetTermComboItems then finds no "3" and
                // selects the first item; term 3 stays in the record and is reused if the count
                // goes back up.
                this.ClearTermItems();
                this.SetTermComboItems(sTemp);
                txtTermNumber.Tag = txtTermNumber.Text;
            }
            else
            {
                // Empty text is let through without reverting, so the user can clear the box
                // before typing a new count; the detail control is then cleared and disabled.
                if (string.IsNullOrEmpty(txtTermNumber.Text))
                {
                    SetDetailControlDisable();                    
                }
                else
                {
                    m_bTermTxtNotChange = true;
                    txtTermNumber.Text = txtTermNumber.Tag as string;
                }
            }
        }

        private void SetDetailControlEnabled()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            detailControl.IsEnabled = true;
        }

        /// <summary>
        /// Clearing comes before disabling so a disabled detail control never shows the values of
        /// the term that was last selected.
        /// </summary>
        private void SetDetailControlDisable()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            detailControl.ClearData();
            detailControl.IsEnabled = false;
        }
        
        /// <summary>
        /// Fires for user picks and also for selections made in code by SetTermComboItems. The
        /// first branch is the echo of a revert done by this handler.
        /// </summary>
        private void cmbTerm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if(m_bTermNotChange)
            {
                m_bTermNotChange = false;
                return;
            }

            // While the detail control holds invalid input, the previous item is selected again.
            // This keeps invalid values from being saved into a working term or silently dropped.
            if (detailControl.ValidateData() == false && e.RemovedItems.Count > 0)
            {
                m_bTermNotChange = true;
                cmbTerm.SelectedItem = e.RemovedItems[0] as ComboBoxItem;
                return;
            }

            // RemovedItems is empty on the first selection after a rebuild, so nothing is saved
            // and only the new term is loaded.
            ComboBoxItem preComboBox = e.RemovedItems.Count == 0 ? null : e.RemovedItems[0] as ComboBoxItem;
            if (preComboBox != null && preComboBox.Content != null && m_dtTempDriveTemps.ContainsKey(preComboBox))
            {
                detailControl.GetData(m_dtTempDriveTemps[preComboBox]);
            }

            detailControl.ClearData();
            SetDetailData();
        }

        private bool ValidateTermNumber()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (string.IsNullOrEmpty(txtTermNumber.Text))
            {
                return false;
            }

            try
            {
                if (Convert.ToDouble(txtTermNumber.Text) < 0)
                {
                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"),
                                                            ErrorLevel.Low,
                                                            m_CultureHelper.GetString("InvalidTermNum"),
                                                            true, false, false);
                    return false;
                }
            }
            catch
            {
                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"),
                                                        ErrorLevel.Low,
                                                        m_CultureHelper.GetString("InvalidTermNum"),
                                                        true, false, false);
                return false;
            }

            return true;
        }

        #endregion

        #region public functions for load and get data
        /// <summary>
        /// A null argument leaves the panel and the stored record unchanged. Power is written
        /// before the term count because setting the count raises TextChanged, whose ValidateData
        /// call reads the power box.
        /// </summary>
        public void SetData(Adsorption adsorption)
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (adsorption != null)
            {
                m_bInitialization = true;
                m_adsorptionData = adsorption;
                SetTextBox(txtAdsorptionPower, adsorption.AdsorptionPower);
                SetTextBox(txtTermNumber, adsorption.AdsorptionTerms);
                m_bInitialization = false;
            }
        }
        #endregion

        #region private function to Set term configure
        /// <summary>
        /// Requires SetData to have stored m_adsorptionData and the term text to have passed
        /// ValidateTermNumber. The count goes through Convert.ToInt32, which rounds to the nearest
        /// even integer, so "2.5" gives 2 items and "3.5" gives 4.
        /// </summary>
        private void SetTermComboItems(string curSel)
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            this.SetDetailControlEnabled();
            double iTermCount = Convert.ToDouble(txtTermNumber.Text);
            ComboBoxItem curItem = null;
            for (int i = 1; i <= Convert.ToInt32(iTermCount); i++)
            {
                ComboBoxItem cmbItem = new ComboBoxItem();
                cmbItem.Content = i.ToString();
                if (i.ToString() == curSel)
                {
                    curItem = cmbItem;
                }

                cmbTerm.Items.Add(cmbItem);
                // A term already in the record gets the object DeepCopyTool returns for it rather
                // than the stored term, so edits reach the record only through ReadTermsData.
                if (m_adsorptionData.DrivingForceTerms.ContainsKey(i))
                {
                    m_dtTempDriveTemps.Add(cmbItem, DeepCopyTool.GetCopyToolSingleton().GetObject(m_adsorptionData.DrivingForceTerms[i]) as DrivingForceTerm);                    
                }
                else
                {
                    m_dtTempDriveTemps.Add(cmbItem, DrivingForceTermDetail.GetNewDrivignFroceTerm());
                }
            }

            // Setting SelectedItem raises SelectionChanged, which loads the chosen term into the
            // detail control. A count of zero adds no items, so the detail control is disabled
            // instead.
            if (curItem != null)
            {
                cmbTerm.SelectedItem = curItem;
            }
            else if (cmbTerm.Items.Count > 0)
            {
                cmbTerm.SelectedIndex = 0;                
            }
            else
            {
                this.SetDetailControlDisable();
            }
        }

        /// <summary>
        /// Outside SetData the visible detail and all working terms are written into the record
        /// before the items and their working terms are discarded, so a rebuild loses no edits.
        /// </summary>
        private void ClearTermItems()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (!m_bInitialization)
            {
                ReadCurrentTerm();
                ReadTermsData();
            }
            cmbTerm.Items.Clear();
            m_dtTempDriveTemps.Clear();
        }

        private void SetDetailData()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (cmbTerm.SelectedItem != null && m_dtTempDriveTemps.ContainsKey(cmbTerm.SelectedItem as ComboBoxItem))
            {
                detailControl.SetData(m_dtTempDriveTemps[cmbTerm.SelectedItem as ComboBoxItem]);
            }
        }
        #endregion

        #region private functions to set data
        /// <summary>
        /// A null value leaves the box as it was and raises no TextChanged, so a null term count
        /// builds no combo items.
        /// </summary>
        private void SetTextBox(TextBox txtBox, double? dValue)
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (dValue == null)
            {
                return;
            }
                
            txtBox.Text = dValue.ToString();
        }
        #endregion

		#region public functions to Get data
        public void GetData()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (m_adsorptionData != null)
            {
                ReadCurrentTerm();
                GetTextBox(txtAdsorptionPower);
                GetTextBox(txtTermNumber);
                ReadTermsData();
            }
        }

        private void ReadCurrentTerm()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (cmbTerm.SelectedItem != null && m_dtTempDriveTemps.ContainsKey(cmbTerm.SelectedItem as ComboBoxItem))
            {
                detailControl.GetData(m_dtTempDriveTemps[cmbTerm.SelectedItem as ComboBoxItem]);
            }
        }

        /// <summary>
        /// Term numbers come from each item's Content, "1" to the count. An existing entry is
        /// updated in place; a missing number gets a new DrivingForceTerm added under it. Entries
        /// above the current count are not removed here.
        /// </summary>
        private void ReadTermsData()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            foreach (object tempComboItem in cmbTerm.Items)
            {
                ComboBoxItem comboItem = tempComboItem as ComboBoxItem;
                if (m_dtTempDriveTemps.ContainsKey(comboItem) && comboItem.Content != null)
                {
                    int iTerm = Convert.ToInt32(comboItem.Content);
                    if (m_adsorptionData.DrivingForceTerms.ContainsKey(iTerm))
                    {
                        DrivingForceDlg.ReadTermData(m_adsorptionData.DrivingForceTerms[iTerm], comboItem, m_dtTempDriveTemps);
                    }
                    else
                    {
                        DrivingForceTerm dft = new DrivingForceTerm();
                        DrivingForceDlg.ReadTermData(dft, comboItem, m_dtTempDriveTemps);
                        m_adsorptionData.DrivingForceTerms.Add(iTerm,dft);
                    }
                }
            }
        }

        private void GetTextBox(TextBox txtBox)
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            double? dValue = null;
            if (!string.IsNullOrEmpty(txtBox.Text))
            {
                dValue = Convert.ToDouble(txtBox.Text);
            }

            if (txtBox == this.txtAdsorptionPower)
            {
                m_adsorptionData.AdsorptionPower = dValue;
            }
            else if (txtBox == this.txtTermNumber)
            {
                // The cast to long? truncates toward zero, so a count text of "2.7" is stored as
                // 2.
                m_adsorptionData.AdsorptionTerms = dValue == null ? null : (long?)dValue;
            }
        }
        #endregion

        #region Check input data
        /// <summary>
        /// A panel with all three inputs empty counts as valid, so an unused adsorption section
        /// does not block the dialog. Otherwise the power is checked first and gets focus on
        /// failure; after that the detail control checks itself.
        /// </summary>
        public bool ValidateData()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (this.HasData() == false)
            {
                return true;
            }

            //Validate Adsorption Power
            if (!ValidateAdsorptionPower())
            {
                txtAdsorptionPower.Focus();
                return false;
            }            
              
            //Validate Driving force
            if (!detailControl.ValidateData())
            {
                return false;
            }
            
            //Validate Adsorption Terms
            int iTerm = 0;
            if (string.IsNullOrEmpty(txtTermNumber.Text) || !int.TryParse(txtTermNumber.Text, out iTerm))
            {
                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"),
                                                        ErrorLevel.Low,
                                                        m_CultureHelper.GetString("EnterIntForTerm"),
                                                        true, false, false);
                txtTermNumber.Focus();
                return false;
            }            

            return true;
        }

        private bool ValidateAdsorptionPower()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (string.IsNullOrEmpty(txtAdsorptionPower.Text))
            {
                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"),
                                                        ErrorLevel.Low,
                                                        m_CultureHelper.GetString("EnterAValForAdsorpPower"),
                                                        true, false, false);
                return false;
            }

            double dPower = 0;
            if (!double.TryParse(txtAdsorptionPower.Text, out dPower))
            {
                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"),
                                                        ErrorLevel.Low,
                                                        m_CultureHelper.GetString("EnterNumForAdsorpPower"),
                                                        true, false, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The detail control counts as part of the data, so a term entered with both text boxes
        /// empty still triggers validation.
        /// </summary>
        private bool HasData()
        {
			 //ABPD COVERAGE CODE
        	abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (string.IsNullOrEmpty(txtAdsorptionPower.Text)
                && string.IsNullOrEmpty(txtTermNumber.Text)
                && detailControl.HasData() == false)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
