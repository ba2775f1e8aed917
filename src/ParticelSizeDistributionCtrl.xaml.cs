/*
 * Presents a particle size distribution as an editable grid of 21 intervals with a unit-of-measure
 * combo box, backed by a DataTable whose five columns are interval number, lower limit, upper
 * limit, mass fraction and sieve assay. The constructor builds the table, wires the grid and combo
 * events, loads the unit list and fills empty rows, all inside a
 * StartInitialization/EndInitialization window so that setup writes neither validate nor mark the
 * control modified. After that, each cell edit is checked by ValidateCellInput and either reverted
 * or chained into the next row's lower limit. Callers use ValidationUserInput to reject partly
 * filled rows and read the results through the table, UsingUOM and the shared ModifiedFlag.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.Windows.Controls;

using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;

namespace BelneLia.BatchPlus.ResourceDialogs {
    public partial class ParticelSizeDistributionCtrl : UserControl {
        public ParticelSizeDistributionCtrl(Project prjOwner, ABPDProjectNamesLocations abpdpnl, bool bFromMixture) {
            // The logger must be created first because every method, including the ones called
            // below, logs through abpdcc.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            m_abpdpnl = abpdpnl;

            // The order matters: InitializeData creates the table and loads the preferred unit,
            // which InitializeWindow binds and matches against the combo items, and ClearContent
            // can only select that unit once the items exist. Running under the initialization
            // flag keeps these setup changes from setting the modified flag.
            StartInitialization();
            InitializeComponent();
            InitializeData(prjOwner, bFromMixture);
            InitializeWindow();
            ClearContent();
            EndInitialization();
        }

        private void InitializeWindow()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Binding to DefaultView means grid edits land directly in m_dtDataSrc, which is the
            // table exposed by PaticleSizeDistributionDataTable.
            dgvPartSize.DataSource = m_dtDataSrc.DefaultView;
            dgvPartSize.InitializeRecord += new EventHandler<InitializeRecordEventArgs>(dgvPartSize_InitializeRecord);
            dgvPartSize.LayoutUpdated += new EventHandler(dgvPartSize_LayoutUpdated);
            dgvPartSize.CellUpdated += new EventHandler<CellUpdatedEventArgs>(dgvPartSize_CellUpdated);
            dgvPartSize.CellActivated += new EventHandler<CellActivatedEventArgs>(dgvPartSize_CellActivated);
            cmbUOM.SelectionChanged += new SelectionChangedEventHandler(cmbUOM_SelectionChanged);

            List<string> lstUOM = DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, "ParticleSize");
            foreach (string str in lstUOM)
            {
                ComboBoxItem cb = new ComboBoxItem();
                cb.Content = str;
                cmbUOM.Items.Add(cb);
                // Remembers the item that matches the preferred unit so a blank selection can fall
                // back to it. It stays null if the preferred unit is not in the list.
                if (str == m_strPreferUOM)
                {
                    m_cbiPreferUOM = cb;
                }
            }
            
        }

        private void dgvPartSize_CellActivated(object sender, Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Field 2 is the upper limit. When the user enters a row's upper limit cell, that
            // row's lower limit is filled from the previous row's upper limit in the table, so
            // consecutive intervals meet, for example row 2 gets lower limit 10 when row 1's upper
            // limit is 10.
            if (e.Cell.Field.Index == 2)
            {
                DataRecord dr = e.Cell.Record as DataRecord;
                int nIndex = dr.Index;
                int nIndexPrevious = 0;
                if (nIndex > 0) {
                    nIndexPrevious = nIndex - 1;
                    string strValue = m_dtDataSrc.Rows[nIndexPrevious][2].ToString();
                    if (!String.IsNullOrEmpty(strValue)) {
                        dr.Cells[1].Value = strValue;
                    }
                }
            }
        }

        private void cmbUOM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // SelectedItem is null when nothing is selected, including after the fallback below
            // when no preferred item was found.
            if (cmbUOM.SelectedItem == null)
            {
                return;
            }
            string strItem = (cmbUOM.SelectedItem as ComboBoxItem).Content.ToString();
            if (DialogHelper.IsBlankUOM(strItem))
            {
                // A blank unit is not accepted. Assigning SelectedItem raises SelectionChanged
                // again, and that second call records the preferred unit in m_strUsingUOM.
                cmbUOM.SelectedItem = m_cbiPreferUOM;
            }
            else
            {
                m_strUsingUOM = strItem;
            }
            if (!m_bIsInitializing)
            {
                m_ModifiedFlag.ModifiedFlagProperty = true;      
            }
        }

        private void dgvPartSize_CellUpdated(object sender, Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Set while a rejected value is written back below, so the write-back itself is not
            // validated or chained.
            if (m_bValidating) {
                return;
            }
            DataRecord dr = e.Cell.Record;

            if (!this.ValidateCellInput(e.Cell)) {
                m_bValidating = true;
                // Tag holds the last accepted value of the cell, so an invalid entry reverts to
                // it, or to an empty string if the cell was never accepted.
                if (e.Cell.Tag != null) {
                    e.Cell.Value = e.Cell.Tag.ToString();
                }
                else {
                    e.Cell.Value = "";
                }
                m_bValidating = false;
            }
            else {
                // copy the lower limits to upper limits
                if ((e.Field.Index == 2) && (dr.Index < 19)) { 
                    DataRecord drNext = dgvPartSize.Records[dr.Index + 1] as DataRecord;
                    drNext.Cells[1].Value = dr.Cells[2].Value;
                }
                // set the unvalid value as valid value
                e.Cell.Tag = e.Cell.Value;
            }

            if (!m_bIsInitializing)
            {
                m_ModifiedFlag.ModifiedFlagProperty = true;
            }
        }

        private void InitializeData(Project prjOwner, bool bFromMixture) {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            //Table
            m_dtDataSrc = new DataTable("ParticleSizeDistributeTable");
            m_dtDataSrc.Columns.Add("interval");
            m_dtDataSrc.Columns.Add("llimit");
            m_dtDataSrc.Columns.Add("ulimit");
            m_dtDataSrc.Columns.Add("massfrac");
            m_dtDataSrc.Columns.Add("sieveassay");

            //grid style
            m_styBlank = new Style(typeof(XamTextEditor));

            // Cells given this style get a disabled editor, which is how the grid makes individual
            // cells read-only.
            Setter sRead = new Setter(XamTextEditor.IsEnabledProperty, false);
            m_styBlank.Setters.Add(sRead);


            // When true, the sieve assay column is editable and required in every row, not only in
            // row 20.
            m_bFromMixture = bFromMixture;
            m_prjOwner = prjOwner;
            m_strPreferUOM = DialogHelper.LoadPreferUOM("ParticleSize", m_prjOwner.Path, m_abpdpnl.FileNameMaterial);
            m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(ParticelSizeDistributionCtrl).Assembly);
            m_bValidating = false;
            m_ModifiedFlag = new ModifiedFlag();
        }

        private void dgvPartSize_InitializeRecord(object sender, InitializeRecordEventArgs e) {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Wraps the record setup in the initialization flag so the values written here pass
            // ValidateCellInput unchecked and do not set the modified flag.
            StartInitialization();
            DataRecord dr = e.Record as DataRecord;
            // The interval cell shows the 1-based row number, so record 0 displays 1 and record 20
            // displays 21.
            dr.Cells[0].Value = dr.Index + 1;
            // Only rows 0 and 20 allow typing a lower limit. The other rows receive theirs from
            // the previous row's upper limit.
            if ((dr.Index != 0) && (dr.Index != 20)) {
                dr.Cells[1].EditorStyle = m_styBlank;
            }

            if ((dr.Index != 20) && !m_bFromMixture) {
                dr.Cells[4].EditorStyle = m_styBlank;
            }
            EndInitialization();
        }

        public void ClearModifiedFlag()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            m_ModifiedFlag.ModifiedFlagProperty = false;      
        }

        private void dgvPartSize_LayoutUpdated(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Row 20 stays collapsed until row 19 has both an upper limit and a mass fraction.
            // Once shown, its lower limit is refreshed from row 19's upper limit on every layout
            // pass.
            if ((m_dtDataSrc.Rows.Count > 19) && !IsEmpty(m_dtDataSrc.Rows[19][2]) && !IsEmpty(m_dtDataSrc.Rows[19][3]))
            {
                dgvPartSize.Records[20].Visibility = Visibility.Visible;
                DataRecord dr20 = dgvPartSize.Records[20] as DataRecord;
                DataRecord dr19 = dgvPartSize.Records[19] as DataRecord;
                dr20.Cells[1].Value = dr19.Cells[2].Value;
            }
            else
            {
                // The count check guards against layout passes that run before all 21 records
                // exist.
                if (dgvPartSize.Records.Count > 20)
                {
                    dgvPartSize.Records[20].Visibility = Visibility.Collapsed;
                }
            }
        }

        //check object is empty or not
        private bool IsEmpty(object obj) {
            // DBNull values also count as empty because their ToString() gives an empty string.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (obj == null) {
                return true;
            }
            if (obj.ToString() == "") {
                return true;
            }
            return false;
        }

        public bool ValidationUserInput() {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Maps each record index to the columns within its required range that hold a value.
            // Rows with no values at all are not added, so fully empty rows pass.
            Dictionary<int, List<int>> dcValided = new Dictionary<int, List<int>>();
            int nIndexSearched = -1;
            int nIndexSearch = -1;
            bool bFound = false;

            // The column range depends on the row. Rows 0 and 20 start at the lower limit and the
            // others at the upper limit. The range ends at the sieve assay for row 20 or in
            // mixture mode, otherwise at the mass fraction.
            foreach (DataRecord dr in dgvPartSize.Records) {
                int nStartIndex = this.GetStartIndex(dr);
                int nEndIndex = this.GetEndIndex(dr);
                List<int> colIndex = new List<int>();
                for (int index = nStartIndex; index <= nEndIndex; index ++ ) {
                    if (this.ValidateCell(dr.Cells[index])) {
                        colIndex.Add(index);
                    }
                }
                if (colIndex.Count != 0) {
                    dcValided.Add(dr.Index, colIndex);
                }
            }

            foreach (KeyValuePair<int, List<int>> kvp in dcValided) {
                int nCount = this.GetEndIndex(kvp.Key) - this.GetStartIndex(kvp.Key) + 1;
                // A row fails when only some of its required cells are filled. For example, record
                // 2 with only an upper limit, outside mixture mode, has range 2..3 and one value,
                // so column 3 is reported as missing.
                if (kvp.Value.Count != nCount) {
                    for (int i = this.GetStartIndex(kvp.Key); i <= this.GetEndIndex(kvp.Key); i ++) {
                        if (!kvp.Value.Contains(i)) {
                            nIndexSearched = i;
                            nIndexSearch = kvp.Key;
                            bFound = true;
                            break;
                        }
                    }
                    // Stops at the first gap found, so only one error is reported per call.
                    if (bFound) {
                        break;
                    }
                }
            }

            if ((nIndexSearch != -1) && (nIndexSearched != -1)) {
                // The message uses the 1-based row number, and the missing cell is selected so the
                // user can see where to fill in.
                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                    ErrorLevel.Error, m_CultureHelper.GetFormattedString("PartSizeDistributeNotCompelete", nIndexSearch + 1),
                    true, false, false);
                (dgvPartSize.Records[nIndexSearch] as DataRecord).Cells[nIndexSearched].IsSelected = true;
                return false;
            }
            return true;
        }

        private int GetStartIndex(int pos) {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // This overload gives the same result as GetStartIndex(DataRecord) and takes a record
            // index from the dictionary key.
            if (pos == 0 || pos == 20) {
                return 1;
            }
            else {
                return 2;
            }
        }

        private int GetEndIndex(int pos) {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Matches GetEndIndex(DataRecord). Column 4 (sieve assay) is required for row 20 and
            // in mixture mode, otherwise the range ends at column 3 (mass fraction).
            if (pos == 20) {
                return 4;
            }
            if (m_bFromMixture) {
                return 4;
            }
            return 3;
        }

        private int GetEndIndex(DataRecord dr)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if ((dr.Index == 20) || (m_bFromMixture))
            {
                return 4;
            }
            return 3;
        }

        private int GetStartIndex(DataRecord dr)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if ((dr.Index == 0) || (dr.Index == 20))
            {
                return 1;
            }
            return 2;
        }

        private bool ValidateCellInput(Cell cell) {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // All writes made during initialization are accepted without checks.
            if (m_bIsInitializing) {
                return true;
            }
            // get row and col index
            int rowIndex = (cell.Record as DataRecord).Index;
            int colIndex = cell.Field.Index;

            //if empty ,return true
            if (cell.Value == null || cell.Value.ToString() == "") {
                return true;
            }
            // Columns 0 to 2 are the interval and the limits, which must be non-negative numbers.
            // Columns 3 and 4 are percentages checked in the else branch.
            if (cell.Field.Index < 3) {
                double d = -1;
                try {
                    d = Convert.ToDouble(cell.Value);
                    if (d < 0) {
                        // A negative value in column 0 is rejected without any message. Only the
                        // two limit columns report an error.
                        if (cell.Field.Index == 1) {
                            ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                ErrorLevel.Error, m_CultureHelper.GetFormattedString("LowerLimitGreaterThan0", rowIndex + 1),
                                true, false, false);
                        }
                        else if (cell.Field.Index == 2) {
                            ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                ErrorLevel.Error, m_CultureHelper.GetFormattedString("UpperLimitGreaterThan0", rowIndex + 1),
                                true, false, false);
                        }
                        return false;
                    }
                }
                catch {
                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                        ErrorLevel.Error, m_CultureHelper.GetString("NotDoubleValue"),
                        true, false, false);
                    return false;
                }
                if (d >= 0) {
                    // >= row 2
                    if (colIndex == 2 && rowIndex != 0) {
                        if (ValidateCell((dgvPartSize.Records[rowIndex] as DataRecord).Cells[1])) {
                            if (d <= Convert.ToDouble((dgvPartSize.Records[rowIndex] as DataRecord).Cells[1].Value)) {
                                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                    ErrorLevel.Error, m_CultureHelper.GetFormattedString("UpperLimitGreater", rowIndex + 1),
                                    true, false, false);
                                (dgvPartSize.Records[rowIndex] as DataRecord).Cells[2].IsSelected = true;
                                return false;
                            }
                            else {
                                // The next row's check is skipped for the last record and when the
                                // next upper limit is empty. The message then names the next row,
                                // which is rowIndex + 2 in 1-based terms.
                                if ((rowIndex + 1 < dgvPartSize.Records.Count) &&
                                    ((dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].Value != null) &&
                                    (!String.IsNullOrEmpty((dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].Value.ToString())) &&
                                    (d >= Convert.ToDouble((dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].Value))) {
                                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                        ErrorLevel.Error, m_CultureHelper.GetFormattedString("UpperLimitGreater", rowIndex + 2),
                                        true, false, false);
                                    (dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].IsSelected = true;
                                    return false;
                                }
                            }
                        }
                    }
                    // first row
                    else if (rowIndex == 0) {
                        // In the first row, a lower limit must stay below an existing upper limit,
                        // and an upper limit must stay above an existing lower limit.
                        if (cell.Field.Index == 1) {//lower limit
                            if (ValidateCell((dgvPartSize.Records[rowIndex] as DataRecord).Cells[2]))
                            {
                                if (Convert.ToDouble((dgvPartSize.Records[rowIndex] as DataRecord).Cells[2].Value) <= d) {
                                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                        ErrorLevel.Error, m_CultureHelper.GetFormattedString("UpperLimitGreater", rowIndex + 1),
                                        true, false, false);
                                    (dgvPartSize.Records[rowIndex] as DataRecord).Cells[2].IsSelected = true;
                                    return false;
                                }
                            }
                        }
                        else if (cell.Field.Index == 2){//upper limit
                            if (ValidateCell((dgvPartSize.Records[rowIndex] as DataRecord).Cells[1])) {
                                if (Convert.ToDouble((dgvPartSize.Records[rowIndex] as DataRecord).Cells[1].Value) >= d) {
                                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                        ErrorLevel.Error, m_CultureHelper.GetFormattedString("UpperLimitGreater", rowIndex + 1),
                                        true, false, false);
                                    cell.IsSelected = true;
                                    return false;
                                }
                            }
                        }

                        // For both limit columns of row 0, the value must also stay below row 1's
                        // upper limit when that is filled. A lower limit entered in row 20 passes
                        // all of these branches.
                        if (((dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].Value != null) &&
                                (!String.IsNullOrEmpty((dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].Value.ToString())) &&
                                (d >= Convert.ToDouble((dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].Value))) {
                                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                    ErrorLevel.Error, m_CultureHelper.GetFormattedString("UpperLimitGreater", rowIndex + 2),
                                    true, false, false);
                                (dgvPartSize.Records[rowIndex + 1] as DataRecord).Cells[2].IsSelected = true;
                                return false;
                        }
                    }
                }
                return true;
            }
            //sieve_assay //mass frac
            else {
                double d = -1;
                try {
                    d = Convert.ToDouble(cell.Value);
                    // Mass fraction and sieve assay are percentages and are accepted only in the
                    // range 0 to 100 inclusive. Column 4 reports the sieve assay message and
                    // column 3 the mass fraction message.
                    if (d > 100 || d < 0) {
                        if (cell.Field.Index > 3) {
                            ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                ErrorLevel.Error, m_CultureHelper.GetFormattedString("InvalidSieveAssay", rowIndex + 1),
                                true, false, false);
                        }
                        else {
                            ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                                ErrorLevel.Error, m_CultureHelper.GetFormattedString("InvalidMassFrac", rowIndex + 1),
                                true, false, false);
                        }
                        return false;
                    }
                }
                catch {
                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"),
                        ErrorLevel.Error, m_CultureHelper.GetString("NotDoubleValue"),
                        true, false, false);
                    return false;
                }
            }
            return true;
        }

        public bool IsEnabled {
            get {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // The getter reflects only the combo box, while the setter also changes column
                // visibility.
                return this.cmbUOM.IsEnabled; ;
            }
            set {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                this.cmbUOM.IsEnabled = value;
                // Hidden, unlike Collapsed, keeps the space of the columns while hiding them, so
                // the grid layout stays the same when disabled.
                if (value) {
                    dgvPartSize.FieldLayouts[0].Fields[0].Visibility = Visibility.Visible;
                    dgvPartSize.FieldLayouts[0].Fields[1].Visibility = Visibility.Visible;
                    dgvPartSize.FieldLayouts[0].Fields[2].Visibility = Visibility.Visible;
                    dgvPartSize.FieldLayouts[0].Fields[3].Visibility = Visibility.Visible;
                    dgvPartSize.FieldLayouts[0].Fields[4].Visibility = Visibility.Visible;
                }
                else {
                    dgvPartSize.FieldLayouts[0].Fields[0].Visibility = Visibility.Hidden;
                    dgvPartSize.FieldLayouts[0].Fields[1].Visibility = Visibility.Hidden;
                    dgvPartSize.FieldLayouts[0].Fields[2].Visibility = Visibility.Hidden;
                    dgvPartSize.FieldLayouts[0].Fields[3].Visibility = Visibility.Hidden;
                    dgvPartSize.FieldLayouts[0].Fields[4].Visibility = Visibility.Hidden;
                }
                dgvPartSize.UpdateLayout();
            }
        }

        public bool IsReadOnly {
            get {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // AllowEdit is a nullable bool, so both false and an unset value count as
                // read-only.
                if (this.dgvPartSize.FieldSettings.AllowEdit == true) {
                    return false;
                }
                else {
                    return true;
                }
            }
            set {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                bool bNotReadOnly = !value;
                // The grid editing and the unit combo box are switched together.
                dgvPartSize.FieldSettings.AllowEdit = bNotReadOnly;
                cmbUOM.IsEnabled = bNotReadOnly;
            }
        }

        //valid value must be not null and != ""
        private bool ValidateCell(Cell cell) {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Used as a simple filled-or-not check by ValidationUserInput and the cross-row
            // comparisons in ValidateCellInput.
            if (cell.Value != null && cell.Value.ToString() != "") {
                return true;
            }
            return false;
        }

        public void ClearContent() {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Nothing is selected if the preferred unit is not in the list. Outside the
            // initialization window, a change of selection here sets the modified flag.
            foreach (ComboBoxItem cb in cmbUOM.Items) {
                if (cb.Content.ToString() == m_strPreferUOM) {
                    cmbUOM.SelectedItem = cb;
                    break;
                }
            }
            m_dtDataSrc.Rows.Clear();
            // Rebuilds exactly 21 rows, numbered "1" to "21", with empty limits and mass fraction.
            // The sieve assay column is not given a value and stays DBNull.
            for (int i = 0; i < 21; i++) {
                m_dtDataSrc.Rows.Add(new object[] { (i + 1).ToString(), "", "", "" });
            }
        }

        /// <summary>
        /// While the flag is set, cell validation is skipped and selection or cell changes do not
        /// set the modified flag. Calls are not nested, so any EndInitialization clears it.
        /// </summary>
        public void StartInitialization() {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            m_bIsInitializing = true;
        }

        public void EndInitialization() {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            m_bIsInitializing = false;
        }

        public void EndEditMode()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Ends editing of the active cell so a value still in its editor is finished before
            // callers read the table or run ValidationUserInput.
            Cell cell = this.dgvPartSize.ActiveCell;
            if (cell != null)
            {
                cell.EndEditMode();
            }
        }

        public DataTable PaticleSizeDistributionDataTable {
            get {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // Returns the table the grid is bound to, so changes made through it show in the
                // grid.
                return m_dtDataSrc;
            }
        }

        public string UsingUOM {
            get {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                return m_strUsingUOM;
            }
            set {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // A value that matches no combo item leaves the selection unchanged. m_strUsingUOM
                // is updated by cmbUOM_SelectionChanged when the selection actually changes.
                foreach (ComboBoxItem cbi in cmbUOM.Items) {
                    if (cbi.Content.ToString() == value) {
                        cmbUOM.SelectedItem = cbi;
                        break;
                    }
                }
            }
        }

        public ModifiedFlag DistributionModifiedFlag {
            get {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // Set by cell, selection and unit changes made outside initialization, and cleared
                // only through ClearModifiedFlag.
                return m_ModifiedFlag;        
            }
        }

        

        #region Privates/Protecteds

        private CultureHelper m_CultureHelper;
        private Project m_prjOwner;
        private ABPDProjectNamesLocations m_abpdpnl;
        private bool m_bFromMixture;
        private DataTable m_dtDataSrc;
        private Style m_styBlank;
        private string m_strPreferUOM;
        /// <summary>
        /// The fallback item for a blank unit choice. It can be null when the preferred unit was
        /// not loaded.
        /// </summary>
        private ComboBoxItem m_cbiPreferUOM;
        /// <summary>
        /// The last non-blank unit chosen in the combo box. It stays null until a selection is
        /// made.
        /// </summary>
        private string m_strUsingUOM;
        /// <summary>
        /// True between StartInitialization and EndInitialization. It suppresses validation and
        /// modified tracking.
        /// </summary>
        private bool m_bIsInitializing;
        /// <summary>
        /// Guards dgvPartSize_CellUpdated while it writes a rejected cell back to its previous
        /// value.
        /// </summary>
        private bool m_bValidating;
        private ModifiedFlag m_ModifiedFlag;
        private BelneLia.ABPDCodeCoverage abpdcc;
        #endregion Privates/Protecteds


    }
}
