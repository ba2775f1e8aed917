/*
 * Lets the user edit a material's composition as grid rows of component, amount, unit and phase,
 * backed by a four-column DataTable. Callers construct the control with a project and call
 * UpdateView to load a component list. After the user edits, IsInputValid checks the rows and
 * GetCompositions reads them back. Each grid record carries its chosen PureComponent in its Tag.
 * During loading, m_dcInitRowPureComp supplies that Tag by row index when the grid initializes the
 * record. Cell updates rebuild the ingredient list and raise ChangingPureComponent and
 * ChangedPureComponent around the change, and phase edits raise HasSolidPhase. The m_bInitializing
 * flag keeps loads and refreshes from setting the modified flag.
 */
using BelneLia.BatchPlus.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;

using Infragistics.Windows.Editors;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Cell = Infragistics.Windows.DataPresenter.Cell;

using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for MaterialComposition.xaml
    /// </summary>
    public partial class MaterialComposition : UserControl
    {
        #region Private Attributes
        /// <summary>
        /// Column names shared by the DataTable and the grid field layout. Other code reaches the
        /// same columns by position 0 to 3 in this order, so the order the columns are added in
        /// must not change.
        /// </summary>
        private const string FIELD_COMPONENT = "component";
        private const string FIELD_AMOUNT = "amount";
        private const string FIELD_UNIT = "unit";
        private const string FIELD_PHASE = "phase";
        /// <summary>
        /// Every project material whose type ID is 1, ordered by name. It is the item source of the
        /// component combo style. It is refilled in place, never replaced, so the style built from
        /// it once keeps pointing at the current list.
        /// </summary>
        private ObservableCollection<PureComponent> m_obscPureComponents = new ObservableCollection<PureComponent>();
        /// <summary>
        /// The blank item first, then each distinct component tagged on a row, ordered by name. It
        /// is exposed through IngredientsList.
        /// </summary>
        private ObservableCollection<PureComponent> m_obscIngredients = new ObservableCollection<PureComponent>();
        /// <summary>
        /// Shared with callers through CompositionModifiedFlag. It is set on user edits, row adds
        /// and row deletes, but only while m_bInitializing is false.
        /// </summary>
        private ModifiedFlag m_ModifiedFlag = new ModifiedFlag();
        /// <summary>
        /// True during UpdateView and RefreshCompositionGrid, so the programmatic cell writes they
        /// cause do not mark the composition modified.
        /// </summary>
        private bool m_bInitializing;
        /// <summary>
        /// Guards the default-unit write in dgvComposition_CellUpdated. If that write raises
        /// CellUpdated again, the handler returns at once instead of re-validating.
        /// </summary>
        private bool m_bSetDefaulUOM;
        /// <summary>
        /// Cell-dialog mode. It hides the phase column and defaults every row's phase to liquid. It
        /// also makes a repeated component a duplicate whatever its phase.
        /// </summary>
        private bool m_bFromCell;
        /// <summary>
        /// Preferred amount unit loaded from the project. It is written into any row whose unit is
        /// empty or blank.
        /// </summary>
        private string m_strDefaulUOM = "";
        /// <summary>
        /// Grid data source. Rows added or removed here appear or vanish as grid records, and
        /// record index is used as row index throughout.
        /// </summary>
        private DataTable m_dtCompositionSrc;
        private ApplicationABPD.Project m_prjOwner;
        private ABPDProjectNamesLocations m_abpdpnl;
        private DataOperation m_Dop;
        /// <summary>
        /// Supplies the localized phase names. Those names are what the grid and table store, so
        /// every phase comparison goes through this helper.
        /// </summary>
        private CultureHelper m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(MaterialComposition).Assembly);
        /// <summary>
        /// Empty component that always sits first in m_obscIngredients.
        /// </summary>
        private PureComponent pcBlankItem;
        /// <summary>
        /// Maps a row index to its material while rows are being loaded. FillCompositions writes
        /// it, dgvComposition_InitializeRecord reads it to set the record Tag, and a row delete
        /// removes its entry.
        /// </summary>
        private Dictionary<int, PureComponent> m_dcInitRowPureComp = new Dictionary<int, PureComponent>();
        private Style m_styBlank;
        private Style m_styComponents;
        private Style m_styUOMCol;
        private Style m_styPhase;
        /// <summary>
        /// Name of the button inside the component column header template, looked up in
        /// dgvComposition_Loaded.
        /// </summary>
        private const string PureComponentEditorTemplateName = "btnPureComponents";
        /// <summary>
        /// Extra room, in layout units, kept between the grid and the buttons when the grid's
        /// maximum height is computed.
        /// </summary>
        private const double DeltHeight = 3;
        /// <summary>
        /// NaN until the first Control_SizeChanged. Any comparison with NaN is false, so until then
        /// AdjustCompositionGridHeight leaves the grid auto-sized.
        /// </summary>
        private double xamGridMaxHeight = Double.NaN;

        /// <summary>
        /// Coverage logger used by every method and property accessor.
        /// </summary>
        private ABPDCodeCoverage abpdcc = null;
        #endregion //Private Attributes

        #region Constructors
        /// <summary>
        /// Constructor for testing and the base (private) constructor for used in production.
        /// </summary>
        private MaterialComposition()
        {
            // Get the code coverage tool static instance.
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());

            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Creates the named elements such as dgvComposition and the buttons. The public
            // constructor chains here so those elements exist before it touches them.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor with parameters (production)
        /// </summary>
        /// <param name="prj">The ABPD Project</param>
        /// <param name="bFromCell">This page will be used by the Cell dialog</param>
        public MaterialComposition(DataOperation dop, ApplicationABPD.Project prj, ABPDProjectNamesLocations abpdpnl, bool bFromCell)
            : this()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // m_abpdpnl must be assigned before InitializeDataFields, which passes it to
            // LoadUOMList.
            m_Dop = dop;
            m_bFromCell = bFromCell;
            m_abpdpnl = abpdpnl;
            // Order matters here. InitializeDataFields builds the styles and data source that
            // InitializeControl applies. ClearContent then leaves one empty row through
            // UpdateView(null).
            InitializeDataFields(prj, bFromCell);
            InitializeControl();

            ClearContent();
        }
        #endregion //Constructors

        #region Private Members
        // Initialize the controls
        private void InitializeControl()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Per-column combo or editor styles. They must already be built by
            // InitializeDataFields, or the fields get null styles.
            dgvComposition.FieldLayouts[0].Fields[FIELD_COMPONENT].Settings.EditorStyle = m_styComponents;
            dgvComposition.FieldLayouts[0].Fields[FIELD_UNIT].Settings.EditorStyle = m_styUOMCol;
            dgvComposition.FieldLayouts[0].Fields[FIELD_PHASE].Settings.EditorStyle = m_styPhase;
            
            // In cell mode the phase column is hidden, but rows still receive a liquid phase. That
            // keeps the phase check in IsInputCompleted satisfied.
            if (m_bFromCell)
                dgvComposition.FieldLayouts[0].Fields[FIELD_PHASE].Visibility = System.Windows.Visibility.Collapsed;

            // Event handler
            dgvComposition.InitializeRecord += new EventHandler<InitializeRecordEventArgs>(dgvComposition_InitializeRecord);
            dgvComposition.CellUpdated += new EventHandler<CellUpdatedEventArgs>(dgvComposition_CellUpdated);
            dgvComposition.CellChanged += new EventHandler<CellChangedEventArgs>(dgvComposition_CellChanged);
            dgvComposition.Loaded += new RoutedEventHandler(dgvComposition_Loaded);
            dgvComposition.SizeChanged += new SizeChangedEventHandler(dgvComposition_SizeChanged);
            // The control's own size sets the grid's maximum height. The grid's SizeChanged then
            // re-applies that limit as rows change its height.
            this.SizeChanged += new SizeChangedEventHandler(Control_SizeChanged);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(Control_IsEnabledChanged);

            btnAddRow.Click += new RoutedEventHandler(btnAddRow_Click);
            btnDeleteSelectedRow.Click += new RoutedEventHandler(btnDeleteSelectedRow_Click);

            // Header-like look for the add and delete buttons. SetButtonDisplay ignores null.
            SetButtonDisplay(btnAddRow);
            SetButtonDisplay(btnDeleteSelectedRow);
        }

        /// <summary>
        /// If there are more than one same pure components in the material, return true, else return false.
        /// </summary>
        /// <param name="Ingred"></param>
        /// <returns></returns>
        private bool IsPurecomponentDuplicated(PureComponent Ingred, int nCurIndx)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Returns true if any record other than the one at nCurIndx is tagged with a component
            // of the same MaterialID. Deleting a row uses this to keep the ingredient listed while
            // another row still uses it. Ingred must not be null.
            foreach (DataRecord dr in dgvComposition.Records)
            {
                if (dr.Tag != null && dr.Tag is PureComponent && Ingred.MaterialID == (dr.Tag as PureComponent).MaterialID && dr.Index != nCurIndx)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Initialize data fields.
        /// </summary>
        private void InitializeDataFields(ApplicationABPD.Project prj, bool bCell)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Check the information source.
            m_prjOwner = prj;
            m_bFromCell = bCell;
            // Needs m_prjOwner, which is assigned just above.
            ReFillPureComponentDataSource();

            // create an empty material for the 1st line in every comboxbox of every component material
            pcBlankItem = new PureComponent();

            // Fill in material in datasource
            m_dtCompositionSrc = new DataTable("MaterialComposition");
            m_dtCompositionSrc.Columns.Add(FIELD_COMPONENT);
            m_dtCompositionSrc.Columns.Add(FIELD_AMOUNT);
            m_dtCompositionSrc.Columns.Add(FIELD_UNIT);
            m_dtCompositionSrc.Columns.Add(FIELD_PHASE);
            // The grid binds to the table's default view, so rows added to m_dtCompositionSrc
            // become grid records and raise InitializeRecord.
            dgvComposition.DataSource = m_dtCompositionSrc.DefaultView;    

            // Create Style
            m_styComponents = DialogHelper.BuildComboBoxStyleObject(m_obscPureComponents);
            
            // Default UOM
            m_strDefaulUOM = DialogHelper.LoadPreferUOM("Amount", m_prjOwner.Path, m_prjOwner.FileName);

            // Localized phase names in gas, liquid, solid order. These exact strings are stored in
            // the phase cells, and GetCompositions maps them back to "Gas", "Liquid" or "Solid".
            List<string> strPhaseForGrid = new List<string>();
            strPhaseForGrid.Add(m_CultureHelper.GetString("GasPhase"));
            strPhaseForGrid.Add(m_CultureHelper.GetString("LiquidPhase"));
            strPhaseForGrid.Add(m_CultureHelper.GetString("SolidPhase"));
            m_styPhase = DialogHelper.BuildComboBoxStyleObject(strPhaseForGrid);

            // Amount units for the project's current step, offered in the unit column's combo.
            List<string> strUOMs = DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, "Amount");
            m_styUOMCol = DialogHelper.BuildComboBoxStyleObject(strUOMs);

            // Create a blank style
            m_styBlank = new Style(typeof(XamTextEditor));
            // Style whose editor is always disabled.
            Setter settingStyle = new Setter(XamTextEditor.IsEnabledProperty, false);
            m_styBlank.Setters.Add(settingStyle);
        }

        /// <summary>
        /// ReFill the material list of cocombox.
        /// </summary>
        public void ReFillPureComponentDataSource()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Clearing and refilling the same collection keeps the combo style bound to it.
            m_obscPureComponents.Clear();
            // Keyed by name, so the list comes out ordered by name. The indexer assignment also
            // means two materials with the same name leave only the last one seen.
            SortedList<string, MaterialBase> matSorts = new SortedList<string, MaterialBase>();
            foreach (KeyValuePair<long, MaterialBase> kvPair in m_prjOwner.MaterialManager.Materials)
            {
                // Only materials whose type ID is 1 go into the pure component list.
                if (kvPair.Value.MaterialTypeID == 1)
                {
                    matSorts[kvPair.Value.Name] = kvPair.Value;
                }
            }

            foreach (KeyValuePair<string, MaterialBase> kvPair in matSorts)
            {
                // The Contains check keeps the list free of repeats when a material appears twice.
                if (!m_obscPureComponents.Contains(kvPair.Value as PureComponent))
                    m_obscPureComponents.Add(kvPair.Value as PureComponent);
            }
        }

        /// <summary>
        /// Is the changed Material.
        /// </summary>
        /// <param name="drRec"></param>
        /// <returns></returns>
        private bool IsTheNameChangedMaterial(DataRecord drRec, PureComponent pcMat)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // True when the record is tagged with this material's ID but its component text no
            // longer matches the material's current name. For example, a tag of ID 7 with text
            // "A", when material 7 is now named "B", returns true.
            if (drRec.Tag != null && drRec.Tag is PureComponent
                   && (drRec.Tag as PureComponent).MaterialID == pcMat.MaterialID
                   && drRec.Cells[0].Value.ToString() != pcMat.Name)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Is the deleted Material.
        /// </summary>
        private bool IsTheDeletedMaterial(DataRecord drRec, PureComponent pcMat)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // True when the record is tagged with a component of this material's ID, regardless of
            // its displayed name.
            if (drRec.Tag != null && drRec.Tag is PureComponent && (drRec.Tag as PureComponent).MaterialID == pcMat.MaterialID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// clear all select states of rows
        /// </summary>
        private void ClearAllSelectRowStatus()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            foreach (DataRecord dr in dgvComposition.Records)
            {
                // Only the selection state changes; record contents stay as they are.
                dr.IsSelected = false;
            }
        }

        /// <summary>
        /// Clear Content.
        /// </summary>
        public void ClearContent()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Passing null leaves the table with a single empty row and the ingredient list
            // holding only the blank item.
            UpdateView(null);
        }
        #endregion //Private Members

        #region Event Handler
        /// <summary>
        /// When the control's Enabled changed, all the fields of the grid must be disabled or enabled.
        /// </summary>
        private void Control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                // NewValue of IsEnabled is always a bool, so the cast holds.
                bool bEnable = (bool)e.NewValue;
                foreach (Field field in dgvComposition.FieldLayouts[0].Fields)
                {
                    // Editing is toggled per field. This is separate from the grid-wide AllowEdit
                    // used by IsReadOnly.
                    field.Settings.AllowEdit = bEnable;
                }

                if (!bEnable)
                {
                    // Clearing the active record when disabled leaves no cell in edit mode.
                    // Re-enabling restores the first record only if none is active.
                    dgvComposition.ActiveRecord = null;
                }
                else if (dgvComposition.ActiveRecord == null && dgvComposition.Records.Count > 0)
                {
                    dgvComposition.ActiveRecord = dgvComposition.Records[0];
                }
            }
            catch (Exception me)
            {
                // Any failure is reported at information level and swallowed, so toggling
                // IsEnabled never throws out of this handler.
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Information, ResourceKey.GetFormattedString("UnexpectError", me.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event handler for xamDataGrid Event.
        /// </summary>
        private void dgvComposition_InitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Runs for each record the grid creates, both during UpdateView loads and for rows
            // added by the buttons.
            DataRecord dr = e.Record as DataRecord;
            // An empty unit cell gets the preferred unit. Position 2 is the unit column.
            if (dr.Cells[2].Value == null || (dr.Cells[2].Value != null && string.IsNullOrEmpty(dr.Cells[2].Value.ToString())))
            {
                dr.Cells[2].Value = m_strDefaulUOM;
            }

            if (m_bFromCell)
            {
                // In cell mode an empty phase defaults to the localized liquid name.
                if (dr.Cells[FIELD_PHASE].Value == null || string.IsNullOrEmpty(dr.Cells[FIELD_PHASE].Value.ToString()))
                {
                    dr.Cells[FIELD_PHASE].Value = m_CultureHelper.GetString("LiquidPhase");
                }
            }
            
            // A stored phase of exactly "Liquid1" is rewritten to the localized liquid name, in
            // both the table row and the cell. That keeps it matching the combo items and the
            // phase checks. This relies on record index equal to table row index.
            if (m_dtCompositionSrc.Rows[dr.Index][FIELD_PHASE].ToString() == "Liquid1")
            {
                m_dtCompositionSrc.Rows[dr.Index][FIELD_PHASE] = m_CultureHelper.GetString("LiquidPhase");
                dr.Cells[FIELD_PHASE].Value = m_CultureHelper.GetString("LiquidPhase");
            }

            // Restores the material recorded by FillCompositions for this row index. Records
            // created before their row was mapped get their Tag from FillCompositions instead.
            if (m_dcInitRowPureComp.ContainsKey(e.Record.Index))
            {
                e.Record.Tag = m_dcInitRowPureComp[e.Record.Index];
            }

            // Reports the solid state including this record. It is passed with isDel false.
            MakeCallToPhaseEvent(dr, false);
        }

        /// <summary>
        /// Event handler for xamDataGrid Event.
        /// </summary>
        private void dgvComposition_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Returns early while the default unit is being written back below.
            if (m_bSetDefaulUOM) return;

            // Validate input for Amount value.
            if (e.Cell.Field.Index == 1)
            {
                string strFieldName = string.Empty;
                if (!ValidateInput(e.Cell.Value, ref strFieldName))
                {
                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"), ErrorLevel.Warning, strFieldName + m_CultureHelper.GetString("CompNotValueRowNeed") + (e.Cell.Record.Index + 1) + m_CultureHelper.GetString("CompNotValueColNeed") + (e.Cell.Field.Index + 1) + ". ", true, false, false);
                    e.Cell.IsSelected = true;
                    e.Cell.Value = "";
                }
            }

            // Change curMaterilID.
            if (e.Cell.Field.Index == 0)
            {
                // Reads the PureComponent chosen in the cell's combo editor. A null selection
                // leaves the record's previous Tag unchanged.
                CellValuePresenter cp = CellValuePresenter.FromCell(e.Cell);
                PureComponent pc = (cp.Editor as XamComboEditor).SelectedItem as PureComponent;
                if (pc != null) dgvComposition.Records[e.Record.Index].Tag = pc;

                // Builds a name-ordered set of every tagged component. Two tagged components with
                // the same name keep only the last one.
                SortedList<string, PureComponent> matSorts = new SortedList<string, PureComponent>();
                foreach (DataRecord dr in dgvComposition.Records)
                {
                    if (dr.Tag != null)
                    {
                        PureComponent matPuere = dr.Tag as PureComponent;
                        matSorts[matPuere.Name] = matPuere;
                    }
                }

                // Call the outside event.
                if (ChangingPureComponent != null)
                    ChangingPureComponent();

                m_obscIngredients.Clear();
                // The blank item is re-added first so it stays at the head of the list.
                m_obscIngredients.Add(pcBlankItem);
                foreach (KeyValuePair<string, PureComponent> kvPair in matSorts)
                {
                    if (!m_obscIngredients.Contains(kvPair.Value))
                        m_obscIngredients.Add(kvPair.Value);
                }

                // Call the outside event.
                if (ChangedPureComponent != null)
                    ChangedPureComponent();
            }

            // Validate input for unit value.
            if (e.Cell.Field.Index == 2)
            {
                // A blank unit is replaced by the preferred unit. The guard flag stops the write
                // from re-entering this handler.
                if (e.Cell.Value != null && DialogHelper.IsBlankUOM(e.Cell.Value.ToString()))
                {
                    m_bSetDefaulUOM = true;
                    e.Cell.Value = m_strDefaulUOM;
                    m_bSetDefaulUOM = false;
                }
            }

            // Make the call back.
            if (e.Cell.Field.Index == 3)
            {
                // A committed phase change reports whether any row, this one included, is now
                // solid.
                MakeCallToPhaseEvent(e.Cell.Record, false);
            }

            // Edits made while loading or refreshing leave the modified flag alone.
            if (!m_bInitializing)
                m_ModifiedFlag.ModifiedFlagProperty = true;
        }

        /// <summary>
        /// Event handler for xamDataGrid Event.
        /// </summary>
        private void dgvComposition_CellChanged(object sender, CellChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Make the call back.
            if (e.Cell.Field.Index == 3)
            {
                // CellChanged fires while the phase combo is still being edited. The editor's
                // current selection is passed along before it is committed to the row.
                XamComboEditor phaseComboEditor = e.Editor as XamComboEditor;
                MakeCallToPhaseEvent(e.Cell.Record.Index, phaseComboEditor.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Validate the user input is valid or not before saving data to DataSource.
        /// </summary>
        private bool ValidateInput(object val, ref string err)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Null and empty values count as valid, so a cleared amount passes here.
            // IsInputCompleted rejects it later.
            if (val != null)
            {
                string strValue = val.ToString();
                if (!string.IsNullOrEmpty(strValue))
                {
                    try
                    {
                        // Parsing uses the current culture. "abc" throws, which sets err to the
                        // localized prefix and returns false.
                        Convert.ToDouble(strValue);
                        return true;
                    }
                    catch
                    {
                        err = m_CultureHelper.GetString("NotDoubleValueFor");
                        return false;
                    }
                }
                else
                    return true;
            }
            else
                return true;

        }

        /// <summary>
        /// Make the call to check whether there is solid phase in component.
        /// </summary>
        private void MakeCallToPhaseEvent(DataRecord dr, bool isDel)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // In the normal path, solid is reported if any other row is solid or the given record
            // is solid. With isDel set, only the other rows are checked.
            bool bIsSolid = false;
            // Scans the committed phase values of every row except this record's own. The first
            // solid row found is enough.
            for (int i = 0; i < m_dtCompositionSrc.Rows.Count; i++)
            {
                DataRow curDR = m_dtCompositionSrc.Rows[i];

                if (dr.Index != i && curDR[FIELD_PHASE].ToString() == m_CultureHelper.GetString("SolidPhase"))
                {
                    bIsSolid = true;
                    break;
                }
            }

            // Added the new solid phase.
            if (!isDel && dr.Cells[3].Value.ToString() == m_CultureHelper.GetString("SolidPhase"))
            {
                bIsSolid = true;
            }

            // Copying the event to a local before the null check means a handler removed in
            // between does not cause a null call.
            AddPhaseEventHandler addPhaseEvent = HasSolidPhase;
            if (addPhaseEvent != null)
            {
                SolidPhaseEventArgs all = null;
                // The arguments carry the record's component, or null for an untagged row,
                // together with the solid state.
                if (dr.Tag != null)
                {
                    all = new SolidPhaseEventArgs(dr.Tag as PureComponent, bIsSolid);
                }
                else
                {
                    all = new SolidPhaseEventArgs(null, bIsSolid);
                }

                addPhaseEvent(this, all);
            }
        }

        /// <summary>
        /// Make the call to check whether there is solid phase in component.
        /// </summary>
        private void MakeCallToPhaseEvent(int recIndx, string curText)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Collects the indexes of rows whose committed phase is solid.
            List<int> lstRowsIndx = new List<int>();
            int rowIndx = -1;
            foreach (DataRow dr in m_dtCompositionSrc.Rows)
            {
                rowIndx++;
                if (dr[3] != null && dr[3].ToString() == m_CultureHelper.GetString("SolidPhase"))
                {
                    lstRowsIndx.Add(rowIndx);
                }
            }

            // Raises only when this record is the single solid row, because only then can the edit
            // change the overall answer. For rows [Solid, Liquid], editing row 0 to Liquid raises
            // false. With two solid rows, or none, nothing is raised here, and the commit in
            // CellUpdated reports instead.
            if (lstRowsIndx.Count == 1 && lstRowsIndx[0] == recIndx)
            {
                AddPhaseEventHandler addPhaseEvent = HasSolidPhase;
                if (addPhaseEvent != null)
                {
                    SolidPhaseEventArgs all = new SolidPhaseEventArgs(null, curText == m_CultureHelper.GetString("SolidPhase"));
                    addPhaseEvent(this, all);
                }
            }
        }

        /// <summary>
        /// Pure component button handler.
        /// </summary>
        private void btnPureComponents_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // -1 when there is no active row or the active row has no component. The value goes to
            // the dialog as the component to preselect.
            long matId = -1;
            int curIndx = DialogHelper.GetActiveRecordIndex(dgvComposition);
            if (curIndx != -1)
            {
                PureComponent curPC = ((dgvComposition.Records[curIndx] as DataRecord).Tag as PureComponent);
                if(curPC != null)
                    matId = curPC.MaterialID;
            }

            PureComponentDlg frmPureDlg = null;
            //recovery a cell pure component id when we change mixture calc basis from mass to mole.
            if (!MixtureCellID.HasValue)
                frmPureDlg = new PureComponentDlg(m_abpdpnl, m_Dop, false, false, true, matId);
            else
                frmPureDlg = new PureComponentDlg(m_abpdpnl, m_Dop, false, false, true, matId, MixtureCellID.Value);

            // Removing before adding keeps the handler from being attached twice.
            frmPureDlg.HasPureComponentHasBeenUsed -= new HasPureComponentBeenUsed(puredlg_HasPureCompBeenUsed);
            frmPureDlg.HasPureComponentHasBeenUsed += new HasPureComponentBeenUsed(puredlg_HasPureCompBeenUsed);

            // Modal. Once it closes, the pure component list is refilled and the grid refreshed,
            // so renamed components show their new names.
            frmPureDlg.ShowDialog();

            ReFillPureComponentDataSource();
            RefreshCompositionGrid();
        }

        private void puredlg_HasPureCompBeenUsed(long lPureCompId, out bool bNotUsed)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            //we need to find a material which use the pure component which will be deleted.
            bNotUsed = true;
            foreach (DataRecord dr in dgvComposition.Records)
            {
                PureComponent pc = dr.Tag as PureComponent;
                if (pc != null && pc.MaterialID == lPureCompId)
                {
                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("MaterialDialog"), ErrorLevel.Warning, m_CultureHelper.GetFormattedString("PureCompUsedInSomeWhere", new object[] { m_bFromCell ? m_CultureHelper.GetString("CellTypeName") : m_CultureHelper.GetString("MixtureTypeName") }), true, false, false);
                    bNotUsed = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Set the display of the pure component button in the component label.
        /// </summary>
        private void dgvComposition_Loaded(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Finds the header label of the component column and styles the button in its
            // template. If either is missing, nothing changes.
            LabelPresenter labelPresenter = Infragistics.Windows.Utilities.GetDescendantFromType<LabelPresenter>(dgvComposition, true, IsComponentLable);
            if (labelPresenter != null)
            {
                Button btnPureComponent = labelPresenter.Template.FindName(PureComponentEditorTemplateName, labelPresenter) as Button;
                SetButtonDisplay(btnPureComponent);
            }
        }

        /// <summary>
        /// ReSize the height of dataXamData Grid if the size of Control is changed.
        /// </summary>
        private void Control_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Available height for the grid area. For example, an ActualHeight of 300 with 5 and 5
            // grid margins gives 290. With button margins of 4 and 4, a button height of 25 and
            // DeltHeight 3, the grid limit becomes 290 - 8 - 25 - 3 = 254.
            double newHeight = this.ActualHeight - spXamDataGrid.Margin.Top - spXamDataGrid.Margin.Bottom;
            xamGridMaxHeight = newHeight - spButton.Margin.Top - spButton.Margin.Bottom - spButton.ActualHeight - DeltHeight;
            AdjustCompositionGridHeight();
        }

        /// <summary>
        /// ReSize the height of dataXamData Grid if the height grid grid changedand exceeding the margin.
        /// </summary>
        private void dgvComposition_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Returns the grid to auto height, so the limit is judged against its natural size.
            dgvComposition.Height = Double.NaN;
            AdjustCompositionGridHeight();
        }

        /// <summary>
        /// Add addional row button handler.
        /// </summary>
        private void btnAddRow_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // A row of four nulls. The grid creates its record, and InitializeRecord fills in the
            // default unit.
            m_dtCompositionSrc.Rows.Add(new object[4]);
            // Assumes the new row's record is the last one in the grid.
            int newDataIndex = dgvComposition.Records.Count - 1;
            DataRecord dr = dgvComposition.Records[newDataIndex] as DataRecord;
            dgvComposition.ActiveRecord = dr;

            if (!m_bInitializing)
                m_ModifiedFlag.ModifiedFlagProperty = true;

            if (m_bFromCell)
                dr.Cells[FIELD_PHASE].Value = m_CultureHelper.GetString("LiquidPhase");

            AdjustCompositionGridHeight();
        }

        /// <summary>
        /// Delete the selected row button handler.
        /// </summary>
        private void btnDeleteSelectedRow_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            dgvComposition.Height = Double.NaN;

            int curIndx = -1;
            //Check whether the dgvComposition's datasource has at least one row.
            if (dgvComposition.Records.Count > 0)
            {

                // The active record's position, or -1 when none is active.
                curIndx = DialogHelper.GetActiveRecordIndex(dgvComposition);

                if (curIndx > -1 && curIndx < dgvComposition.Records.Count)
                {
                    DataRecord curDr = dgvComposition.Records[curIndx] as DataRecord;
                    // The component leaves the ingredient list only when no other row still uses
                    // it.
                    if (curDr.Tag != null)
                    {
                        PureComponent curMat = (curDr.Tag as PureComponent);
                        if (!IsPurecomponentDuplicated(curMat, curDr.Index))
                        {
                            m_obscIngredients.Remove(curMat);
                        }
                    }

                    // Map keys of the later rows are not shifted. The map only matters during
                    // loading.
                    m_dcInitRowPureComp.Remove(curDr.Index);

                    // This must run before the row is removed, because it reads the record. For a
                    // deletion it reports solid only if another row remains solid.
                    MakeCallToPhaseEvent(curDr, true);

                    // Removing the table row also removes its grid record.
                    m_dtCompositionSrc.Rows.RemoveAt(curIndx);

                    if (!m_bInitializing)
                        m_ModifiedFlag.ModifiedFlagProperty = true;
                }
                else
                {
                    // An out-of-range active index reports "no row to delete" and stops, leaving
                    // the grid as it is.
                    string strTemp = ResourceKey.GetString("MaterialDialog");
                    string strMsg = ResourceKey.GetString("NoRowDelete");
                    ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Information, strMsg, true, false, false);
                    return;
                }
            }

            if (dgvComposition.Records.Count > 0)
            {
                // Keeps the active position in range. With 3 rows, deleting index 2 leaves 2 rows,
                // and curIndx 2 becomes 1.
                if (curIndx >= dgvComposition.Records.Count)
                    curIndx = dgvComposition.Records.Count - 1;
                if (curIndx < 0)
                    curIndx = 0;
            }
            else
            {
                // Deleting the last row adds an empty one, so there is always a record to
                // activate.
                m_dtCompositionSrc.Rows.Add(new object[4]);
                curIndx = 0;
            }

            dgvComposition.ActiveRecord = dgvComposition.Records[curIndx];
            btnDeleteSelectedRow.IsEnabled = true;
            AdjustCompositionGridHeight();
        }
        #endregion //Event Handler

        #region Interface Members
        /// <summary>
        /// Set by the mixture caller. When it has a value, it is passed to PureComponentDlg through
        /// the longer constructor.
        /// </summary>
        public long? MixtureCellID //for mixture only.
        {
            get;
            set;
        }

        /// <summary>
        /// Is the current material readable?
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

                // Reads the grid-wide edit setting. Only an explicit false counts as read-only.
                if (dgvComposition.FieldSettings.AllowEdit == false)
                    return true;
                else
                    return false;
            }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

                bool enableEdit = !value;
                // Blocks adding new rows as well as editing. This does not touch the per-field
                // settings changed by IsEnabledChanged.
                dgvComposition.FieldSettings.AllowEdit = enableEdit;
                dgvComposition.FieldLayouts[0].Settings.AllowAddNew = enableEdit;
            }
        }

        /// <summary>
        /// Does any component material is Solid?
        /// </summary>
        public bool HasSolidComponent
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

                // Checks committed table values against the localized solid name, so an
                // uncommitted combo edit is not seen.
                foreach (DataRow dr in m_dtCompositionSrc.Rows)
                {
                    if (dr[3].ToString() == m_CultureHelper.GetString("SolidPhase"))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Composition Modified Flag.
        /// </summary>
        public ModifiedFlag CompositionModifiedFlag
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

                // The same object is returned each time, so callers can watch ModifiedFlagProperty
                // as the grid is edited.
                return m_ModifiedFlag;
            }
        }

        /// <summary>
        /// Compostion Collection.
        /// </summary>
        public ObservableCollection<PureComponent> IngredientsList
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

                // The live collection, with the blank item always first.
                return m_obscIngredients;
            }
        }

        /// <summary>
        /// Add solid phase to property page.
        /// </summary>
        public event AddPhaseEventHandler HasSolidPhase;

        /// <summary>
        /// Changed Pure Component
        /// </summary>
        public event ChangedPureComponentHandler ChangedPureComponent;

        /// <summary>
        /// Changing Pure Component
        /// </summary>
        public event ChangingPureComponentHandler ChangingPureComponent;

        /// <summary>
        /// Update the material's compositions.
        /// </summary>
        public void UpdateView(List<Component> componentList)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Call the outside event.
            if (ChangingPureComponent != null)
                ChangingPureComponent();

            dgvComposition.Height = Double.NaN;
            // Sets the loading flag and clears the row map. EndInitialization at the end clears
            // the flag.
            StartInitialization();    //Start to update the View

            // clear the content of data source
            m_dtCompositionSrc.Clear();
            m_obscIngredients.Clear();
            m_dcInitRowPureComp.Clear();
            // Drops stale selections along with the old rows.
            dgvComposition.ExecuteCommand(DataPresenterCommands.ClearAllSelected);

            //insert a blank empty item
            m_obscIngredients.Add(pcBlankItem);

            if (componentList != null && componentList.Count > 0)
            {
                List<MaterialBase> tempMatList = new List<MaterialBase>();
                foreach (Component cp in componentList)
                {
                    // Each component adds a row and records its material by row index for
                    // InitializeRecord.
                    FillCompositions(cp);
                    if (!tempMatList.Contains(cp.Material))
                        tempMatList.Add(cp.Material);
                }
                // Distinct materials are ordered by name before they are appended after the blank
                // item.
                tempMatList.Sort(MaterialNameComparer.GetSingleton());
                // Each material is cast to PureComponent here.
                foreach (PureComponent pc in tempMatList)
                {
                    m_obscIngredients.Add(pc);
                }
            }

            if (m_dtCompositionSrc.Rows.Count == 0)
            {
                // Guarantees at least one row, so Records[0] below exists.
                m_dtCompositionSrc.Rows.Add(new object[4]);
            }

            // reactivate the row
            dgvComposition.ActiveRecord = dgvComposition.Records[0];  //set the composition cell selected
            AdjustCompositionGridHeight();

            // Call the outside event.
            if (ChangedPureComponent != null)
                ChangedPureComponent();

            // Comes last, so cell updates raised while loading do not mark the composition
            // modified.
            EndInitialization();
        }

        /// <summary>
        /// Validate the user input is valid or not before saving data to DataSource.
        /// All fields need non-empty field and duplicate.
        /// </summary>
        public bool IsInputValid()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Duplicates are checked only once every row is complete. Each check shows its own
            // warning and activates the offending cell.
            return IsInputCompleted() && !IsInputDuplicated();
        }

        /// <summary>
        /// Returns datasource as a List.
        /// </summary>
        /// <returns></returns>
        public List<Component> GetCompositions()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            List<Component> compositionList = new List<Component>();
            foreach (DataRecord dr in dgvComposition.Records)
            {
                // Rows with no tagged component are left out of the result.
                PureComponent curPurCmpt = dr.Tag as PureComponent;
                if (curPurCmpt != null)
                {
                    Component comp = new Component();
                    comp.Material = curPurCmpt;
                    comp.Amount = Convert.ToString(dr.Cells[FIELD_AMOUNT].Value);
                    comp.UOM = Convert.ToString(dr.Cells[FIELD_UNIT].Value);
                    // An unmatched or empty phase falls back to "liquid". The match against the
                    // localized names ignores case, so a cell holding "solid" when the localized
                    // name is "Solid" maps to "Solid".
                    string tempStr = "liquid";
                    string strPhase = Convert.ToString(dr.Cells[FIELD_PHASE].Value);
                    if (strPhase.ToLower().Equals(m_CultureHelper.GetString("GasPhase").ToLower()))
                        tempStr = "Gas";
                    if (strPhase.ToLower().Equals(m_CultureHelper.GetString("LiquidPhase").ToLower()))
                        tempStr = "Liquid";
                    if (strPhase.ToLower().Equals(m_CultureHelper.GetString("SolidPhase").ToLower()))
                        tempStr = "Solid";

                    comp.Phase = tempStr;
                    compositionList.Add(comp);
                }
            }

            return compositionList;
        }

        /// <summary>
        /// Clear the modified flag.
        /// </summary>
        public void ClearModifiedFlag()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            m_ModifiedFlag.ModifiedFlagProperty = false;
        }

        /// <summary>
        /// End the Editting mode for acitive cell.
        /// </summary>
        public void EndEditMode()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Commits a pending cell edit, so the value reaches the record before callers read or
            // validate.
            Cell activeCell = dgvComposition.ActiveCell;
            if (activeCell != null)
            {
                activeCell.EndEditMode();
            }
        }
        #endregion //Interface Members

        #region Helper functions
        /// <summary>
        /// Start Initialization before update view.
        /// </summary>
        private void StartInitialization()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Clearing the map here drops entries left over from an earlier load.
            m_bInitializing = true;
            m_dcInitRowPureComp.Clear();
        }

        /// <summary>
        /// End Initialization after update view.
        /// </summary>
        private void EndInitialization()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            m_bInitializing = false;
        }

        /// <summary>
        /// Fill in the materials of list as material's ingredients.
        /// </summary>
        private void FillCompositions(Component comp)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Components whose material has no name add no row.
            if (comp.Material.Name == null)
                return;
            
            // One past the current count, so rowIndx - 1 is the index the new row will get. With 2
            // rows, rowIndx is 3 and the map key is 2.
            int rowIndx = m_dtCompositionSrc.Rows.Count + 1;
            m_dcInitRowPureComp[rowIndx - 1] = comp.Material;
            // The phase is shown under its localized name looked up from phase + "Phase", with the
            // raw phase as fallback. "Solid" therefore looks up "SolidPhase".
            m_dtCompositionSrc.Rows.Add(new object[4] { comp.Material.Name, comp.Amount, comp.UOM, m_CultureHelper.GetString(comp.Phase + "Phase", comp.Phase) });
            // If the grid already created the record for the new row, it is tagged here. Otherwise
            // InitializeRecord takes the Tag from the map.
            if (dgvComposition.Records.Count > rowIndx - 1)
            {
                if ((dgvComposition.Records[rowIndx - 1] as DataRecord).FieldLayout != null)//fix a error when change mass/mole
                    dgvComposition.Records[rowIndx - 1].Tag = comp.Material;
            }
        }

        /// <summary>
        /// All fields must have no empty fields.
        /// </summary>
        /// <returns></returns>
        private bool IsInputCompleted()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            string strTemp = ResourceKey.GetString("MaterialDialog");
            string strMsg = ResourceKey.GetString("CompDataNotComplete");
            // An empty grid is reported with the cell or mixture type name.
            if (dgvComposition.Records.Count == 0)
            {
                string strName = (m_bFromCell) ? ResourceKey.GetString("CellTypeName") : ResourceKey.GetString("MixtureTypeName");
                strMsg = ResourceKey.GetFormattedString("CompNoSpecified", strName);
                ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Warning, strMsg, true, false, false);
                return false;
            }

            // Stops at the first problem in row order, warns with its 1-based row number and
            // activates the cell at fault.
            for (int recIndx = 0; recIndx < dgvComposition.Records.Count; recIndx++)
            {
                DataRecord dr = dgvComposition.Records[recIndx] as DataRecord;
                object objCellVal = dr.Cells[FIELD_COMPONENT].Value;
                if (objCellVal == null || string.IsNullOrEmpty(objCellVal.ToString()))
                {
                    strMsg = strMsg + (recIndx + 1).ToString() + "\n\n" + ResourceKey.GetString("NULLComponent");
                    ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Warning, strMsg, true, false, false);
                    dr.Cells[FIELD_COMPONENT].IsActive = true;
                    return false;
                }

                objCellVal = dr.Cells[FIELD_AMOUNT].Value;
                if (!DialogHelper.IsDouble(objCellVal))
                {
                    strMsg = strMsg + (recIndx + 1).ToString() + "\n\n" + ResourceKey.GetString("MatCompositionAmountError");
                    ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Warning, strMsg, true, false, false);
                    dr.Cells[FIELD_AMOUNT].IsActive = true;
                    return false;
                }
                else if (Convert.ToDouble(objCellVal) <= 0)
                {
                    strMsg = ResourceKey.GetString("MatCompositionAmountError");
                    ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Warning, strMsg, true, false, false);
                    dr.Cells[FIELD_AMOUNT].IsActive = true;
                    return false;
                }

                objCellVal = dr.Cells[FIELD_PHASE].Value;
                if (objCellVal == null || string.IsNullOrEmpty(objCellVal.ToString()))
                {
                    strMsg = strMsg + (recIndx + 1).ToString() + "\n\n" + ResourceKey.GetString("NULLComponent");
                    ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Warning, strMsg, true, false, false);
                    dr.Cells[FIELD_PHASE].IsActive = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Should not exist duplicated records.
        /// </summary>
        /// <returns></returns>
        private bool IsInputDuplicated()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            string strTemp = ResourceKey.GetString("MaterialDialog");
            string strMsg = string.Empty;
            // Compares every pair of rows once, with the earlier row first, by the component text
            // shown.
            for (int lastRecIndx = 0; lastRecIndx < dgvComposition.Records.Count; lastRecIndx++)
            {
                DataRecord drLast = dgvComposition.Records[lastRecIndx] as DataRecord;
                for (int curRecIndx = lastRecIndx + 1; curRecIndx < dgvComposition.Records.Count; curRecIndx++)
                {
                    DataRecord drCur = dgvComposition.Records[curRecIndx] as DataRecord;
                    object objLastVal = drLast.Cells[FIELD_COMPONENT].Value;
                    object objCurVal = drCur.Cells[FIELD_COMPONENT].Value;
                    if (objLastVal.Equals(objCurVal) || string.Compare(objLastVal.ToString(), objCurVal.ToString()) == 0)
                    {
                        // In cell mode the same component twice is a duplicate whatever the phase.
                        if (m_bFromCell)
                        {
                            strMsg = ResourceKey.GetFormattedString("ComponentDataDuplicate", new object[] { lastRecIndx + 1, curRecIndx + 1 });
                            ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Warning, strMsg, true, false, false);
                            dgvComposition.ActiveCell = drCur.Cells[FIELD_COMPONENT];
                            return true;
                        }
                        else
                        {
                            object objLastPhase = drLast.Cells[FIELD_PHASE].Value;
                            object objCurPhase = drCur.Cells[FIELD_PHASE].Value;
                            // Otherwise the same component is allowed once per phase. "Water" as
                            // liquid and "Water" as gas pass, while two liquid "Water" rows fail.
                            if (objLastPhase.Equals(objCurPhase) || string.Compare(objLastPhase.ToString(), objCurPhase.ToString()) == 0)
                            {
                                strMsg = ResourceKey.GetString("RepeatComponentSamePhaseError");
                                ErrorReporter.ErrorReporter.ReportError(strTemp, ErrorLevel.Warning, strMsg, true, false, false);
                                dgvComposition.ActiveCell = drCur.Cells[FIELD_PHASE];
                                return true;
                            }
                        }
                    }
                }
            }
            return  false;
        }

        /// <summary>
        /// Refresh the composition xamData Grid.
        /// </summary>
        private void RefreshCompositionGrid()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Keeps the writes below from setting the modified flag.
            m_bInitializing = true;

            foreach (DataRecord dr in dgvComposition.Records)
            {
                // update the combo box list
                PureComponent curPurCmpt = dr.Tag as PureComponent;
                CellValuePresenter cp = CellValuePresenter.FromCell(dr.Cells[FIELD_COMPONENT]);

                // Rows without a cell presenter or without a tag are skipped.
                if (cp != null && curPurCmpt != null)
                {
                    XamComboEditor componentComboEditor = cp.Editor as XamComboEditor;

                    if (componentComboEditor != null)
                    {
                        foreach (PureComponent pc in m_obscPureComponents)
                        {
                            // Call the outside event.
                            if (ChangingPureComponent != null)
                                ChangingPureComponent();

                            // The match is by material ID. The cell then takes the current name,
                            // and the combo selection is reset to null before being set, so the
                            // editor sees a change.
                            if (curPurCmpt.MaterialID == pc.MaterialID)
                            {
                                string oldText = dr.Cells[FIELD_COMPONENT].Value as string;
                                dr.Cells[FIELD_COMPONENT].Value = pc.Name;
                                componentComboEditor.SelectedItem = null;
                                componentComboEditor.SelectedItem = pc;
                                dr.Tag = pc;
                                // When the name is unchanged, the loop breaks without the inner
                                // ChangedPureComponent. The one after the loop still runs for
                                // every row that has a combo editor.
                                if (string.Compare(oldText, pc.Name) == 0) //if we havn't changed the component, we needn't update grid drop-down list.
                                    break;

                                // Call the outside event.
                                if (ChangedPureComponent != null)
                                    ChangedPureComponent();

                                break;
                            }
                        }

                        // Call the outside event.
                        if (ChangedPureComponent != null)
                            ChangedPureComponent();
                    }
                }
            }
            m_bInitializing = false;
        }

        /// <summary>
        /// Adjust the Height of xamDataGrid.
        /// </summary>
        private void AdjustCompositionGridHeight()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Returns to auto height first. The grid is then pinned to xamGridMaxHeight when its
            // laid-out height reaches that limit.
            dgvComposition.Height = Double.NaN;

            if (dgvComposition.ActualHeight >= xamGridMaxHeight)
            {
                dgvComposition.Height = xamGridMaxHeight;
            }
        }

        /// <summary>
        /// Set the display of button in the XamCombox xamCombo edit.
        /// </summary>
        /// <param name="button"></param>
        private void SetButtonDisplay(Button button)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // A null button is ignored, since dgvComposition_Loaded may not find one.
            if (button == null)
                return;
            
            button.Background = ABPDMediaResources.lgbGridHeader;
            button.BorderBrush = Brushes.Transparent;
            button.Margin = new Thickness(0.0);
            button.Padding = new Thickness(0.0);
            button.Background = ABPDMediaResources.lgbGridHeader;
            button.Foreground = ABPDMediaResources.scbSubHeaderForeground;
        }

        /// <summary>
        /// Lable Checkup.
        /// </summary>
        private bool IsComponentLable(LabelPresenter labelPresenter)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            // Predicate for the header label search. It matches only the label of the component
            // field.
            if (labelPresenter != null && labelPresenter.Field != null &&
                string.Compare(labelPresenter.Field.Name, FIELD_COMPONENT) == 0)
            {
                return true;
            }

            return false;
        }
        #endregion //Helper functions

    }

}
