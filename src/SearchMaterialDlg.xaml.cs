/*
 * Searches a MaterialDataBank for materials and lets the user import chosen results through the
 * ImportMaterial event. A search runs ValidateInput, then CollectData, which turns empty fields
 * into sentinel values and converts the boiling-point range to K, and then the databank's
 * ExecuteSearch, which returns a dictionary keyed by material ID. The results are added as rows of
 * a DataTable bound to the grid, and each grid record's Tag holds the key back into that
 * dictionary. A double-click or the add button raises ImportMaterial, and any returned material
 * that matches a chosen one has its grid record hidden. The constructor installs a global
 * exception handler and restores the window layout, and Closing saves the layout and resets the
 * handler.
 */
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Utility;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cell = Infragistics.Windows.DataPresenter.Cell;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for SearchMaterialDlg.xaml
    /// </summary>
    public partial class SearchMaterialDlg : Window
    {
        /// <summary>
        /// Sentinel for an empty or unparsable numeric field, returned by GetDouble and checked in
        /// CollectData to decide whether to convert the boiling-point bounds.
        /// </summary>
        private const double EMPTY_DOUBLE = 1.0e+35;

        #region Member Variables
        /// <summary>
        /// Sentinel that GetString returns for empty text, so the search always receives a
        /// non-empty string for name, CAS number and component code.
        /// </summary>
        private string              NULL_STRING = "_Not_Specified_String_Varable_";
        private string              m_strMatName;
        private double              m_dMolWLow;
        private double              m_dMolWHig;
        private double              m_dBoilTempLow;
        private double              m_dBoilTempHig;
        private string              m_strBoilUOM;
        private string              m_strCASNum;
        private string              m_strCompCode;
        private MaterialDataBank    m_mdbUsingDataBank;
        private DataTable           m_dtResultMaterials;
        /// <summary>
        /// Results of the last search, keyed by material ID; ExecuteSearch replaces the whole
        /// dictionary, and grid record Tags hold these keys so clicks and selections can find the
        /// MaterialBase again.
        /// </summary>
        private Dictionary<long, MaterialBase> m_dcSearchResult = new Dictionary<long, MaterialBase>();
        private ABPDCodeCoverage    abpdcc = null;
        #endregion

        /// <summary>
        /// Constructor with parameter.
        /// </summary>
        /// <param name="owner">parent window</param>
        /// <param name="LocalMdb">specify material dabase object</param>
        public SearchMaterialDlg(Window owner, MaterialDataBank LocalMdb)
        {
            // obtains an ABPDCodeCoverage for tracking code coverage and logging method calls
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());

            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Subscribed before InitializeComponent so the logging handler is attached for the
            // whole lifetime of the window.
            this.Closed += new EventHandler(Form_Closed);
            this.Owner = owner;
            InitializeComponent();
            // Must follow InitializeComponent, because InitializeData uses dgvSearchResult, which
            // exists only after the XAML has been loaded.
            InitializeData(LocalMdb);

            // global exception handler
            DialogHelper.SetExceptionHandler();

            // set window size & position
            DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
        }

        /// <summary>
        /// initialize data
        /// </summary>
        private void InitializeData(MaterialDataBank LocalMdb)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            m_mdbUsingDataBank = LocalMdb;
            // Column order matters: SetResultToDataGridView adds rows by position, so each value
            // it passes fills the column at the same place in this list.
            m_dtResultMaterials = new DataTable();
            m_dtResultMaterials.Columns.Add("fMatName");
            m_dtResultMaterials.Columns.Add("fAlias");
            m_dtResultMaterials.Columns.Add("fFormula");
            m_dtResultMaterials.Columns.Add("fMW");
            m_dtResultMaterials.Columns.Add("fBP");
            m_dtResultMaterials.Columns.Add("fCASNum");
            m_dtResultMaterials.Columns.Add("fCompCode");

            // The grid is bound to the table's default view, so adding rows to m_dtResultMaterials
            // creates grid records that SetResultToDataGridView then reaches by index.
            dgvSearchResult.DataSource = m_dtResultMaterials.DefaultView;
            dgvSearchResult.Theme = "Office2k7Blue";
            dgvSearchResult.MouseDoubleClick += new MouseButtonEventHandler(dgvSearchResult_MouseDoubleClick);
            this.KeyDown += new KeyEventHandler(SearchMaterialDlg_KeyDown);
            Closing += new CancelEventHandler(SearchMaterialDlg_Closing);
        }

        #region ImporMaterial event
        /// <summary>
        /// ImportMaterial event, gets fired when user double click on datagrid to confirm import operation.
        /// </summary>
        /// 
        public event ImportMaterialHandler ImportMaterial;
        #endregion

        /// <summary>
        /// logs the call of the close method
        /// </summary>
        /// <remarks>
        /// the attachment to the Closed event is done in the constructor.
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_Closed(object sender, EventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// save dialog size & postion & exception handler
        /// </summary>
        private void SearchMaterialDlg_Closing(object sender, CancelEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Saves window size & position
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);

            // Recover original global exception handler.
            DialogHelper.ResetExceptionHandler();
        }

        /// <summary>
        /// to add selected material to current active materialbank.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvSearchResult_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Uses IsClickedCell as the filter, so the cell found is the one under the mouse; a
            // double-click on a header, scrollbar or blank area finds none and does nothing.
            System.Windows.DependencyObject targetElem = Utilities.GetDescendantFromType<CellValuePresenter>(this.dgvSearchResult, true, IsClickedCell);
            if (targetElem == null)
            {
                return;
            }

            DataRecord clickedRecord = ((CellValuePresenter)targetElem).Record;
            // The Tag was set from MaterialID in SetResultToDataGridView, so it is a key of
            // m_dcSearchResult as long as no new search has replaced the dictionary.
            long materialID = Convert.ToInt64(clickedRecord.Tag);
            MaterialBase mb = m_dcSearchResult[materialID];
            List<MaterialBase> reassignMaterial = null;
            if (ImportMaterial != null)
            {
                // Handlers hand back, through reassignMaterial, the materials they took; only a
                // returned entry with the same MaterialID hides the clicked record.
                ImportMaterial(out reassignMaterial, m_mdbUsingDataBank, new MaterialBase[] { mb });
                if (reassignMaterial != null)
                {
                    foreach (MaterialBase rmb in reassignMaterial)
                    {
                        if (rmb.MaterialID == mb.MaterialID)
                        {
                            // Hides the record in place without deleting the table row, so the row
                            // indexes of the other records stay valid.
                            RemoveRecordFromGrid(clickedRecord.Index);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// open the help document on F1.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchMaterialDlg_KeyDown(object sender, KeyEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            if (e.Key == Key.F1)
            {
                // F1 anywhere in the dialog opens the user manual through DialogHelper with fixed
                // arguments.
                DialogHelper.LoadHelpDoc("USERMANUAL", "545");
            }
        }

        /// <summary>
        /// judge cell  is mouse over
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private bool IsClickedCell(CellValuePresenter cell)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Returns true only for the cell the pointer is over, which is how the double-click
            // handler picks the clicked cell.
            if (cell.IsMouseOver)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// name input
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbName_TextInput(object sender, TextCompositionEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            string str = e.ControlText;
            ComboBoxItem cbtemp = new ComboBoxItem();
            cbtemp.Content = str;
        }

        /// <summary>
        /// execute search button clicked
        /// </summary>
        private void btnFindNow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Shares ExecuteSearch with CriterionText_KeyDown, so the button and the Return key
            // behave the same way.
            ExecuteSearch(); 
        }

        /// <summary>
        /// close the dialog
        /// </summary>
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Reports true to the caller whether or not anything was imported; the import itself
            // is carried out only through the ImportMaterial event.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// bind enter key to search action.
        /// </summary>
        private void CriterionText_KeyDown(object sender, KeyEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            if (e.Key == Key.Return)
            {
                ExecuteSearch();
            }
        }

        /// <summary>
        /// clear criterions and result table.
        /// </summary>
        private void btnNewSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Clears both the table and the dictionary together, so no grid record keeps a Tag
            // pointing at a result that is gone.
            this.m_dtResultMaterials.Clear();
            this.m_dcSearchResult.Clear();
            // Only the text is cleared; the name history built by AddMaterailNameToComboBox stays
            // in the combo box items.
            this.cmbName.Text = "";
            this.txtMWFrom.Text = "";
            this.txtMWTo.Text = "";
            this.txtBPFrom.Text = "";
            this.txtBPTo.Text = "";
            this.cmbTemperature.Text = "";
            this.txtCASNum.Text = "";
            this.txtCompCode.Text = "";
            this.spResultCount.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// add selected materail to active materialbank.
        /// </summary>
        private void btnAddToPrj_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Indexes come back without duplicates, which keeps materialIndxMap.Add from meeting
            // the same key twice, since each record's Tag is a distinct dictionary key.
            List<int> rowIndxLst = FindUserSelectRowIndx();

            //Key is material id which selected by user, value is table row index.
            //Store this information to remove materials from grid which already imported.
            Dictionary<long, int> materialIndxMap = new Dictionary<long, int>();

            List<MaterialBase> usrSelectedMats = new List<MaterialBase>();
            // With no selection and no active record nothing happens, and ImportMaterial is not
            // raised.
            if (rowIndxLst.Count > 0)
            {
                foreach (int indx in rowIndxLst)
                {
                    long materialID = Convert.ToInt64(dgvSearchResult.Records[indx].Tag);
                    MaterialBase mb = m_dcSearchResult[materialID];
                    usrSelectedMats.Add(mb);
                    materialIndxMap.Add(materialID, indx);
                }

                List<MaterialBase> reassignMaterial = null;
                if (ImportMaterial != null)
                {
                    // All chosen materials go to the handlers in one call, in the order
                    // FindUserSelectRowIndx returned them.
                    ImportMaterial(out reassignMaterial, m_mdbUsingDataBank, usrSelectedMats.ToArray());
                }
                if (reassignMaterial != null)
                {
                    List<int> removeIndxLst = new List<int>();
                    foreach (MaterialBase rmb in reassignMaterial)
                    {
                        // Returned materials that were not part of this selection are ignored, so
                        // only the records the user chose can be hidden.
                        if (materialIndxMap.ContainsKey(rmb.MaterialID))
                        {
                            removeIndxLst.Add(materialIndxMap[rmb.MaterialID]);
                        }
                    }

                    //We must remove larger index row first.
                    removeIndxLst.Reverse();
                    // RemoveRecordFromGrid only collapses each record, so the other indexes in the
                    // list still point at the same records.
                    foreach (int index in removeIndxLst)
                    {
                        RemoveRecordFromGrid(index);
                    }
                }
            }
        }

        /// <summary>
        /// find user selected row indexes
        /// </summary>
        /// <returns></returns>
        private List<int> FindUserSelectRowIndx()
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Merges three selection sources in this order: whole selected records, then the
            // active record, then the records of any selected cells, adding each record index at
            // most once.
            List<int> rtnSelectIndxLst = new List<int>();
            if (this.dgvSearchResult.SelectedItems.Records.Count != 0)
            {
                foreach (DataRecord dr in dgvSearchResult.SelectedItems.Records)
                {
                    rtnSelectIndxLst.Add(dr.Index);
                }
            }

            // Counts the active record even when it is not selected, so a record that only has
            // focus can still be added.
            if (this.dgvSearchResult.ActiveRecord != null &&
                rtnSelectIndxLst.Contains(this.dgvSearchResult.ActiveRecord.Index) == false)
            {
                rtnSelectIndxLst.Add(this.dgvSearchResult.ActiveRecord.Index);
            }

            if (this.dgvSearchResult.SelectedItems.Cells.Count != 0)
            {
                // Selecting cells, not only whole rows, is enough to mark their record for import.
                foreach (Cell c in dgvSearchResult.SelectedItems.Cells)
                {
                    if (rtnSelectIndxLst.Contains(c.Record.Index) == false)
                    {
                        rtnSelectIndxLst.Add(c.Record.Index);
                    }
                }
            }
            return rtnSelectIndxLst;
        }

        #region execute search.
        /// <summary>
        /// 1.execute search
        /// 2.show search result.
        /// </summary>
        private void ExecuteSearch()
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Validation comes first, so an invalid search leaves the previous results and the
            // count on screen.
            if (!ValidateInput()) return;
            pbProgress.Visibility = Visibility.Visible;
            // Clears the old dictionary and all table rows before the new search, so grid indexes
            // restart at zero for SetResultToDataGridView.
            m_dcSearchResult.Clear();
            this.m_dtResultMaterials.Clear();
            // CollectData fills the fields read by the next line; the search depends on this
            // order.
            CollectData();
            m_dcSearchResult = m_mdbUsingDataBank.ExecuteSearch(m_strMatName, m_dMolWLow, m_dMolWHig, m_dBoilTempLow, m_dBoilTempHig, m_strCASNum, m_strCompCode);
            // The count shown is the number of materials returned, including those of type 4 or 5
            // that SetResultToDataGridView leaves out of the grid.
            tbMatNum.Text = m_dcSearchResult.Count.ToString();
            this.spResultCount.Visibility = Visibility.Visible;
     
            // Runs after the search, so a name is added to the history only once its search has
            // taken place.
            AddMaterailNameToComboBox();
            SetResultToDataGridView();
            pbProgress.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// show search result.
        /// </summary>
        private void SetResultToDataGridView()
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            int index = 0;
            foreach (KeyValuePair<long, MaterialBase> kvp in m_dcSearchResult)
            {
                // Materials with MaterialTypeID 4 or 5 are skipped, and index is not advanced for
                // them, so index always matches the number of rows added so far.
                if (kvp.Value.MaterialTypeID != 4 &&
                    kvp.Value.MaterialTypeID != 5)
                {
                    // Property keys are given in the column order set in InitializeData, for
                    // example the value at key 901 fills fMatName and the value at key 915 fills
                    // fCompCode.
                    this.m_dtResultMaterials.Rows.Add(
                        kvp.Value.Properties[901L].Value,
                        kvp.Value.Properties[903L].Value,
                        kvp.Value.Properties[3L].Value,
                        kvp.Value.Properties[1L].Value,
                        kvp.Value.Properties[35L].Value,
                        kvp.Value.Properties[916L].Value,
                        kvp.Value.Properties[915L].Value);

                    // Relies on the record for the row just added being at Records[index]; the Tag
                    // links that record back to m_dcSearchResult.
                    dgvSearchResult.Records[index].Tag = kvp.Value.MaterialID;
                    index++;
                }
            }
        }

        /// <summary>
        /// add matetial name to combobox of material name.
        /// </summary>
        private void AddMaterailNameToComboBox()
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Empty text comes back as NULL_STRING, so the next check treats both empty text and
            // the sentinel as having no name to record.
            string str = GetString(this.cmbName.Text);

            if (!string.IsNullOrEmpty(str)
                && !NULL_STRING.Equals(str))
            {
                // Starts with the current text and then adds existing item texts, skipping
                // duplicates; for example, text "x" with items "y" and "x" gives the list "x", "y"
                // before sorting.
                List<string> mat = new List<string>();
                mat.Add(str);
                foreach (var v in cmbName.Items)
                {
                    // Assumes every item is a ComboBoxItem with string content; items with empty
                    // content are dropped when the list is rebuilt.
                    string content = ((ComboBoxItem)v).Content as string;
                    if (!string.IsNullOrEmpty(content)
                        && !mat.Contains(content))
                    {
                        mat.Add(content);
                    }
                }
                // The order of the history list comes from SortHelper.Compare.
                mat.Sort(new Comparison<string>(SortHelper.Compare));

                cmbName.Items.Clear();
                foreach (string value in mat)
                {
                    ComboBoxItem cbtemp = new ComboBoxItem();
                    cbtemp.Content = value;
                    cmbName.Items.Add(cbtemp);
                }

                // Rebuilding the items clears the selection, so the searched name is selected
                // again here.
                DialogHelper.SetSelectedItem(this.cmbName, str);
            }
        }
        #endregion

        /// <summary>
        /// hide a record of the grid.
        /// </summary>
        /// <param name="index"></param>
        private void RemoveRecordFromGrid(int index)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Collapsing keeps the DataTable row and the index order intact, unlike removing the
            // row.
            dgvSearchResult.Records[index].Visibility = Visibility.Collapsed;
        }

        #region collect search Data & validate input.
        /// <summary>
        /// collect user inputed data.
        /// </summary>
        private void CollectData()
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Every text criterion goes through GetString, so empty fields reach the search as
            // NULL_STRING.
            m_strMatName = GetString(cmbName.Text);
            m_strCASNum = GetString(txtCASNum.Text);
            m_strCompCode = GetString(txtCompCode.Text);
            // Empty or unparsable bounds become EMPTY_DOUBLE, which is how an open-ended range
            // reaches the search.
            m_dMolWLow = GetDouble(txtMWFrom.Text);
            m_dMolWHig = GetDouble(txtMWTo.Text);
            m_strBoilUOM = GetString(cmbTemperature.Text);
            m_dBoilTempLow = GetDouble(txtBPFrom.Text);
            m_dBoilTempHig = GetDouble(txtBPTo.Text);
            // Converts only when both bounds are present; for example, From "100" with an empty To
            // leaves the low bound at 100 as entered and the high bound at EMPTY_DOUBLE.
            if (m_dBoilTempLow != EMPTY_DOUBLE
                && m_dBoilTempHig != EMPTY_DOUBLE)
            {
                // Converts from the unit chosen in cmbTemperature to K; ValidateInput has already
                // made sure a unit is chosen when both bounds are numeric.
                m_dBoilTempLow = ABPDConversion.ConvertUOM(m_strBoilUOM, m_dBoilTempLow, "K").Value;
                m_dBoilTempHig = ABPDConversion.ConvertUOM(m_strBoilUOM, m_dBoilTempHig, "K").Value;
            }
        }

        /// <summary>
        /// Convert string to double.
        /// </summary>
        /// <param name="numberString"></param>
        /// <returns></returns>
        private double GetDouble(string numberString)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Starts from the sentinel, so empty text returns EMPTY_DOUBLE without trying to
            // parse.
            double d = EMPTY_DOUBLE;
            if (!string.IsNullOrEmpty(numberString))
            {
                try
                {
                    d = Convert.ToDouble(numberString);
                }
                catch
                {
                    d = EMPTY_DOUBLE;
                }
            }
            return d;
        }

        /// <summary>
        /// Convert empty string or null string to _Not_Specified_String_Varable_
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <returns></returns>
        private string GetString(string sourceValue)
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            string str = sourceValue;
            // Both null and "" map to the sentinel; any other text, including whitespace, is
            // returned unchanged.
            if (string.IsNullOrEmpty(sourceValue))
            {
                str = NULL_STRING;
            }
            return str;
        }

        /// <summary>
        /// validate input.
        /// </summary>
        /// <returns></returns>
        private bool ValidateInput()
        {
            // logs entering method
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Get resource string for "MaterialDialog"
            string caption = ResourceKey.GetString("MaterialDialog");
            // Member for report error information.
            string msg = string.Empty;
            // Checks the four numeric boxes in this order; the first non-empty box that is not a
            // number gets the error and focus, and validation stops there.
            List<TextBox> txtBoxs = new List<TextBox>();
            txtBoxs.Add(txtMWFrom);
            txtBoxs.Add(txtMWTo);
            txtBoxs.Add(txtBPFrom);
            txtBoxs.Add(txtBPTo);
            foreach (TextBox txt in txtBoxs)
            {
                if (!string.IsNullOrEmpty(txt.Text) && (!DialogHelper.IsDouble(txt.Text)))
                {
                    msg = ResourceKey.GetString("NotDoubleValue");
                    ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Critical, msg, true, false, false);
                    txt.Focus();
                    return false;
                }
            }
            // Read once and used by the unit and boiling-point checks below.
            string boilTemp = cmbTemperature.Text;
            // A search needs at least one criterion.
            if (string.IsNullOrEmpty(cmbName.Text)
                && string.IsNullOrEmpty(txtCompCode.Text)
                && string.IsNullOrEmpty(txtCASNum.Text)
                 && string.IsNullOrEmpty(boilTemp)
                 && (!DialogHelper.IsDouble(txtMWFrom.Text))
                 && (!DialogHelper.IsDouble(txtMWTo.Text))
                 && (!DialogHelper.IsDouble(txtBPFrom.Text))
                 && (!DialogHelper.IsDouble(txtBPTo.Text)))
            {
                // Reached only when every text criterion is empty and no numeric box holds a
                // number.
                msg = ResourceKey.GetString("NullSearchCriterion");
                ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Critical, msg, true, false, false);
                cmbName.Focus();
                return false;
            }
            // Two numeric boiling-point bounds need a unit, because CollectData will convert them
            // to K.
            if (DialogHelper.IsDouble(txtBPFrom.Text)
                && DialogHelper.IsDouble(txtBPTo.Text)
                && string.IsNullOrEmpty(boilTemp))
            {
                msg = ResourceKey.GetString("NullBoilPointUOM");
                ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Critical, msg, true, false, false);
                cmbTemperature.Focus();
                return false;
            }
            if (!(string.IsNullOrEmpty(boilTemp)))
            {
                // A chosen unit needs both bounds; for example, unit set, From "300" and To empty
                // fails here and moves focus to txtBPFrom.
                if (!DialogHelper.IsDouble(txtBPFrom.Text) || !DialogHelper.IsDouble(txtBPTo.Text))
                {
                    msg = ResourceKey.GetString("NullBoilPointValue");
                    ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Critical, msg, true, false, false);
                    txtBPFrom.Focus();
                    return false;
                }
            }
            // Passing means CollectData can read the fields and ExecuteSearch can go ahead.
            return true;
        }
        #endregion
    }
}
