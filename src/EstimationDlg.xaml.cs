/*
 * Runs a modal WPF dialog that keeps a component's structure in four DataTables (bond rows,
 * formula atoms, functional groups and estimate results), bound to grids, loads them from the
 * MaterialManager's per-component dictionaries and writes them back through ReadData. Editing a
 * bond cell goes through SetAtomCells or SetIndexCells into RecalBondType and CountAtom, which
 * rebuild the formula grid; a molecule file loaded into the hosted image control can instead fill
 * the bond and formula grids through GetGeneralStructure. An estimate run validates input with
 * CheckInput, writes an input file beside the materials database, starts the external engine,
 * turns its output tree into records in GetAspenPropertiesData and paints them with
 * PaintDataFromDB. The results grid relies on m_lstRemoveCheck, which painting, layout and check
 * handlers all share, to hide check boxes on header and child rows and to copy a parent's check
 * down to its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Microsoft.Win32;

using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Types;

using ABPDUnmanagedInterface;

using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Cell = Infragistics.Windows.DataPresenter.Cell;


namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for EstimationDlg.xaml
    /// </summary>
    public partial class EstimationDlg : System.Windows.Window
    {
        /// <summary>
        /// Signature of d_ImgLoading; the import button runs the molecule loader through this
        /// delegate rather than calling it directly.
        /// </summary>
        public delegate void ImageLoaded();

        /// <summary>
        /// Holds the (row, column) of the atom-type cell being edited together with its value
        /// before the edit; CellUpdating stores it and CellUpdated reads it back only when row and
        /// column match, so SetIndexCells knows which old type to rename in other rows.
        /// </summary>
        private KeyValuePair<KeyValuePair<int, int>, string>
            m_EditingCellPrevAtom = new KeyValuePair<KeyValuePair<int, int>, string>();

        /// <summary>
        /// Combo item whose text equals the preferred temperature unit; it stays null when no
        /// listed unit matches, and the selection handler falls back to it whenever a blank unit
        /// gets selected.
        /// </summary>
        private ComboBoxItem m_cbiPreferUOM;
        /// <summary>
        /// Transform table loaded by the material manager; GetApedPropId looks up estimated
        /// parameter names here to assign each record a PurePropId and to learn how many elements a
        /// parameter spans.
        /// </summary>
        private SortedDictionary<string, APEDTransformData> m_sdTransformInfo;

        // Local copies of main dialog data
        public string ASPENPROPFILE = "Bpprop";
        /// <summary>
        /// Name of the current hosted image control; a globally unique suffix is added each time a
        /// new control replaces the previous one, so two controls never share a name.
        /// </summary>
        private string m_strImgCtrlName;
        /// <summary>
        /// Preferred temperature unit text read from the parent's default values; compared by exact
        /// string with each unit in the list.
        /// </summary>
        private string m_strPreferUOM = "";

        /// <summary>
        /// Project passed to the constructor; it supplies the current step for the unit list, is
        /// handed to the engine wrapper as its location, and its Path is the folder from which the
        /// run history file is read.
        /// </summary>
        private Project
            m_prjOwner;
        /// <summary>
        /// Project names and locations configuration; here it is used only to load the list of
        /// temperature units, and it is stored before InitializeComponent so it is ready for
        /// InitializeWindow.
        /// </summary>
        private Operations.Configuration.ABPDProjectNamesLocations
            m_abpdpnl;
        /// <summary>
        /// m_bInitialization stays true until Startup finishes and keeps the image-control code
        /// idle meanwhile; m_bAspenPropertiesUsed gates ExecuteEstimation; m_bNeedReadChanges marks
        /// grid edits that UpdateUserInterface must save before reloading.
        /// </summary>
        private bool
            m_bInitialization = true,
            m_bAspenPropertiesUsed,
            m_bNeedReadChanges;
        /// <summary>
        /// Number of distinct '*' atoms found by FillSkippedAtomInfo; GetGeneralStructure sets it
        /// back to zero before each bond import.
        /// </summary>
        private int
            m_nFreeRadicals;
		/// <summary>
		/// Assigned as the property history by ReadCheckedProperties; ReadData then overwrites that
		/// history with the contents of the history text box.
		/// </summary>
		private string
			m_strHistory = "";
        /// <summary>
        /// Upper bound on the bond rows scanned by CountAtom, CountHydrogen and
        /// GetGeneralStructure, and the size of the per-row m_iExtraCarbon array.
        /// </summary>
        private static int MAX_ROWS = 655;
        /// <summary>
        /// Number of PPBONDLIST entries searched when a bond description is matched, both for
        /// valence counting and for writing bond keywords.
        /// </summary>
        private static int NBONDS = 8;
        /// <summary>
        /// Sentinel returned by the atom lookups when a symbol is not in the table, and used in
        /// CountHydrogen as the "atom not listed yet" index.
        /// </summary>
        private static int MISSING_INT = -999999999;
        /// <summary>
        /// Cleared together with m_lstRemoveCheck whenever UpdateUserInterface reloads the dialog.
        /// </summary>
        private List<int>
            m_lstYellowRowNum = new List<int>();

        // Holds info to take off check box while doing estimation
        private List<int>
            m_lstRemoveCheck = new List<int>();

        // Data tables
        private DataTable
            m_GeneralSrc,
            m_FormulaSrc,
            m_FuncGroupSrc,
            m_EstimateResultSrc;

        // Parent properties
        private PureComponentDlg
            m_ParentDlg;
        /// <summary>
        /// Material manager of the parent dialog; it owns the per-component dictionaries
        /// (information, general structure, groups, properties), all keyed by m_lSelCompId, which
        /// FillDataIn reads and ReadData writes.
        /// </summary>
        private MaterialManager
            m_mManager;
        /// <summary>
        /// Material ID of the parent's editing component at construction time; it is the key into
        /// every manager dictionary used by this dialog and does not change while the dialog is
        /// open.
        /// </summary>
        private long
            m_lSelCompId;
        /// <summary>
        /// Component name passed to the constructor; shown in the read-only component box and
        /// stored in the estimate information by ReadData.
        /// </summary>
        private string
            m_strComponentName;

        /// <summary>
        /// Raised before the input file is written and cleared only by the last statement of
        /// WriteAspenPropertiesInputFile, so a write that throws leaves it true; the estimate
        /// handler uses it in its final status message.
        /// </summary>
        public bool ErrEstimationDlg_atWriteInputFile { get; set; }
        /// <summary>
        /// True when StartupApp reported failure; read by the estimate handler to describe the
        /// startup step in its status message.
        /// </summary>
        public bool ErrEstimationDlg_atStartAP { get; set; }

        /// <summary>
        /// Current hosted molecule control; NewInstanceMolImage and MolImageLoad replace it with a
        /// new instance rather than reusing it, and it stays null outside the unmanaged runtime,
        /// which every atom and bond getter checks.
        /// </summary>
        private ABPDMoleculeHostedImageControl
            m_hostImageControl;
        /// <summary>
        /// Full path chosen in the import file dialog; MolImageLoad reads the molecule text from
        /// this file.
        /// </summary>
        private string
            m_strMolImgPath;
        /// <summary>
        /// Bound to MolImageLoad in InitializeDataField; invoked by the import button after a file
        /// is chosen.
        /// </summary>
        private ImageLoaded
            d_ImgLoading;
        /// <summary>
        /// Compressed molecule text currently loaded; a non-empty value enables Calculate Bonds,
        /// lets the atom and bond getters query the control, and is what ReadData saves as
        /// CompressMolfile.
        /// </summary>
        private string
            m_strMolCompressedString;

        /// <summary>
        /// Per bond row, the number of implied carbons beyond the two explicit atoms, set by
        /// RecalBondType (for example 4 for the first ring-like type) and summed by CountAtom into
        /// the carbon count; GetGeneralStructure zeroes it.
        /// </summary>
        private int[] m_iExtraCarbon = new int[MAX_ROWS];

        /// <summary>
        /// Wrapper around the external estimation engine; one instance lives for the dialog, and
        /// every estimate run shuts the engine down in a finally block.
        /// </summary>
        private AspenPropApp
            m_AspenPropApp = new AspenPropApp();

        /// <summary>
        /// constructor
        /// </summary>
        public EstimationDlg(PureComponentDlg dlg, Project prj, Operations.Configuration.ABPDProjectNamesLocations abpdpnl, string componentName)
        {
            // The initialization steps below depend on their order: the data tables exist before
            // the grids bind to them, the unit combo is filled before the saved window status is
            // applied, and Startup fills the grids last.
            m_abpdpnl = abpdpnl;
            InitializeComponent();

            // Must run first: it sets m_ParentDlg and m_mManager and builds the DataTables that
            // InitializeWindow and InitializeGrids use.
            InitializeDataField(dlg, componentName);

            InitializeWindow(prj);

            // Binds the tables' default views and hooks the grid and expander events;
            // InitializeDialogStatus below relies on the expander handlers already being attached.
            InitializeGrids();

            InitializeDialogStatus();

            // Startup fills the grids while m_bInitialization is still true, so the molecule image
            // control is not created here but by the Loaded handler once the flag is cleared.
            Startup();
        }

        private void InitializeDialogStatus()
        {
            // Saved status is looked up by the window title; when nothing is stored the XAML sizes
            // and the collapsed expander are kept.
            DialogStatus status;
            string key = Title;
            if (DialogStatusManager.DialogStatusMgr.LoadDialogStatus(ref key, out status))
            {
                DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this, status);

                bool bExpanded = false;
                // An empty expander array leaves the functional-group expander collapsed.
                if (status.ExpanderStatusArr.Length > 0)
                {
                    bExpanded = status.ExpanderStatusArr[0];
                }
                // Setting IsExpanded to true raises Expanded, whose handler grows the window by 60
                // and reshapes the GroupGrid rows, so a restored expanded state gets the same
                // layout as a click.
                expFuncGroup.IsExpanded = bExpanded;
            }

        }

        /// <summary>
        /// Initialize data field.
        /// </summary>
        /// <param name="dlg">main dialog object.</param>
        /// <param name="componentName">selected item name.</param>
        private void InitializeDataField(PureComponentDlg dlg, string componentName)
        {
            // Raised again here so anything that runs during construction treats the dialog as
            // still initializing.
            m_bInitialization = true;
            this.Owner = dlg;
            m_ParentDlg = dlg;
            m_mManager = dlg.MaterialManager;
            // The component ID is captured once; FilledMolImageControl later compares it with the
            // parent's current editing component before using the parent's molecule string.
            m_lSelCompId = dlg.EditingComponent.MaterialID;
            m_strComponentName = componentName;

            m_bNeedReadChanges = false;
            d_ImgLoading = new ImageLoaded(MolImageLoad);

            /// Set all the data tables
            // FunG func group Table
            m_FuncGroupSrc = new DataTable();
            // Six blank functional-group rows with a 1-based index in column 0; the layout handler
            // appends more rows as the last one becomes complete.
            m_FuncGroupSrc.Columns.Add("index");
            m_FuncGroupSrc.Columns.Add("method");
            m_FuncGroupSrc.Columns.Add("funcgroup");
            m_FuncGroupSrc.Columns.Add("numoccr");
            for (int i = 0; i < 6; i++)
            {
                m_FuncGroupSrc.Rows.Add(new Object[] { i + 1, "", "", "" });
            }

            // General structure table
            m_GeneralSrc = new DataTable();
            // Bond table columns by position: 1 atom 1 number, 2 atom 1 type, 3 atom 2 number, 4
            // atom 2 type, 5 bond type; every handler and scan below indexes them by these
            // numbers.
            m_GeneralSrc.Columns.Add("index");
            m_GeneralSrc.Columns.Add("atom1_number");
            m_GeneralSrc.Columns.Add("atom1_type");
            m_GeneralSrc.Columns.Add("atom2_number");
            m_GeneralSrc.Columns.Add("atom2_type");
            m_GeneralSrc.Columns.Add("bondtype");
            // Blank bond rows, each with its 1-based index; the row index is shared with
            // m_iExtraCarbon and with the grid's record index, so rows are cleared in place
            // instead of being removed.
            for (int i = 0; i < MAX_ROWS; i++)
            {
                m_GeneralSrc.Rows.Add(new Object[] { i + 1, "", "", "", "", "" });
            }
            
            // Formula grid table
            m_FormulaSrc = new DataTable();
            m_FormulaSrc.Columns.Add("atom");
            m_FormulaSrc.Columns.Add("number");
            // Ten formula rows match the ten slots of ATOMOArray and NOATOMArray in the stored
            // estimate information, which FillDataIn and ReadData copy slot by slot.
            for (int i = 0; i < 10; i++)
            {
                m_FormulaSrc.Rows.Add(new Object[] { "", "" });
            }

            // Estimated results table
            m_EstimateResultSrc = new DataTable();
            // Column 0 holds the check state and columns 1 to 5 match the XAML fields;
            // PaintDataFromDB and ReadCheckedProperties address them by position.
            m_EstimateResultSrc.Columns.Add("check");
            m_EstimateResultSrc.Columns.Add("propname");
            m_EstimateResultSrc.Columns.Add("parameter");
            m_EstimateResultSrc.Columns.Add("value");
            m_EstimateResultSrc.Columns.Add("units");
            m_EstimateResultSrc.Columns.Add("method");
            // Two header rows, scalar first and temperature-dependent second; PaintDataFromDB
            // inserts scalar results below row 0 and temperature-dependent results below the
            // second header.
            m_EstimateResultSrc.Rows.Add(new Object[] { false, m_ParentDlg.CulHelper.GetString("EstPropScalarProp"), "", "", "", "" });
            m_EstimateResultSrc.Rows.Add(new Object[] { false, m_ParentDlg.CulHelper.GetString("EstPropTempDepdProp"), "", "", "", "" });

            // Load all Estimation Dialog's needed data
            m_mManager.LoadAllEstimateInfo();
            m_mManager.LoadAPEDTrasformTbl(out m_sdTransformInfo);

        }

		/// <summary>
		/// Initialize window.
		/// </summary>
		/// <param name="prj">object contains project relative information.</param>
		private void InitializeWindow(Project prj)
        {
            // Kept for the unit list below, for the engine location and for the folder of the run
            // history file.
            m_prjOwner = prj;

            // Help button
            BitmapImage hlp = DialogHelper.LoadImageFromEmbeddedResx(this.GetType().Namespace, "HelpButton.bmp", this.GetType().Assembly);
            Image img = new Image();
            img.Source = hlp as System.Windows.Media.ImageSource;
            // The help button shows an embedded bitmap instead of text.
            btnHelp.Content = img;

            // Molecule Image and Bond buttons
            btnCalBond.IsEnabled = false;
            // Both calculate buttons start disabled; a loaded molecule enables Calculate Bonds,
            // while stored estimate information, formula data or a bond edit enable Calculate for
            // the weight.
            btnCalMolWeight.IsEnabled = false;

            // Set Units of Temperature combo
            List<string> lstSrc = DialogHelper.LoadUOMList(m_abpdpnl, prj.StepIDCurrent, "Temperature");
            // The preferred unit is read with kelvin as the unit type; only an exact text match
            // with a listed unit becomes m_cbiPreferUOM.
            m_strPreferUOM = DialogHelper.LoadPreferUOM(TypeUnitOfMeasure.K, m_ParentDlg.DefValueManager);
            foreach (string s in lstSrc)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = s;
                cmbTempUOM.Items.Add(cbi);

                if (m_strPreferUOM == s)
                {
                    m_cbiPreferUOM = cbi;
                }
            }
            // When no listed unit matched, m_cbiPreferUOM is null and the combo starts with no
            // selection.
            cmbTempUOM.SelectedItem = m_cbiPreferUOM;

            

            /// Set Event handler
            btnHelp.Click += new RoutedEventHandler(btnHelp_Click);
            // Hooked only after the items and the initial selection are set, so the handler does
            // not run for that initial selection.
            cmbTempUOM.SelectionChanged += new SelectionChangedEventHandler(cmbTempUOM_SelectionChanged);
            // Loaded fires after Startup has cleared m_bInitialization, which is when the molecule
            // control can actually be built.
            Loaded += new RoutedEventHandler(EstimationDlg_Loaded);
            KeyDown += new KeyEventHandler(EstimationDlg_KeyDown);

            // Closing, by any button or the window frame, saves the layout and resets the
            // exception handler.
            Closed += new EventHandler(EstimationDlg_Closed);

        }

        private void EstimationDlg_Closed(object sender, EventArgs e)
        {
            // Saves window geometry and the expander state under the window title, which
            // InitializeDialogStatus reads on the next opening.
            SaveDialogStatus();

            // Undoes the handler installed by DialogHelper.SetExceptionHandler in Startup.
            DialogHelper.ResetExceptionHandler();
        }

        private void SaveDialogStatus()
        {
            // Captures geometry from the window and adds a one-entry BitArray holding the expander
            // state; InitializeDialogStatus reads entry 0 back.
            DialogStatus status = new DialogStatus(this);
            status.ExpanderStatusArr = new BitArray(new bool[] { expFuncGroup.IsExpanded });
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(Title, status);
        }

        /// <summary>
        /// Handle EstimationDlg loaded event.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void EstimationDlg_Loaded(object sender, RoutedEventArgs e)
        {
            // Create a new instance of molecule image control
            NewInstanceMolImage();

            // Filled the molecule image control with the path/binary data saved in blob
            FilledMolImageControl();

            // This is the first point at which the molecule string can be non-empty, because the
            // same two calls made during Startup did nothing while m_bInitialization was true.
            if (!String.IsNullOrEmpty(m_strMolCompressedString))
            {
                btnCalBond.IsEnabled = true;
            }
        }

        /// <summary>
        /// Handle btnHelp Click event.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Opens the same help topic that F1 opens in EstimationDlg_KeyDown.
            DialogHelper.LoadHelpDoc("MODELS", "5670");
        }

        void EstimationDlg_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 anywhere in the window opens the dialog's help topic.
            if (e.Key == System.Windows.Input.Key.F1)
            {
                DialogHelper.LoadHelpDoc("MODELS", "5670");
            }
        }

        /// <summary>
        /// Initialize data grids
        /// </summary>
        private void InitializeGrids()
        {
            // Handle the Layout Update for Function Grid
            dgvFuncGroupStruct.LayoutUpdated += new EventHandler(dgvFuncGroupStruct_LayoutUpdated);

            // Handle method being changed on selected cell editor
            dgvFuncGroupStruct.MethedChanged += new MethodSelectChanged(dgvFuncGroupStruct_MethedChanged);
            // Handle selected property check while the cell is changed
            dgvEstimateProp.CellChanged += new EventHandler<CellChangedEventArgs>(dgvEstimateProp_CellChanged);

            // Handle Remove Check Box for Estimation result grid
            dgvEstimateProp.LayoutUpdated += new EventHandler(dgvEstimateProp_LayoutUpdated);

            // Handle cell changed for general structure grid
            dgvGeneralStruct.CellUpdated += new EventHandler<CellUpdatedEventArgs>(dgvGeneralStruct_CellUpdated);
            // CellUpdating runs before the new value is committed and records the old atom type;
            // CellUpdated then processes the new value, so both handlers are needed for renaming.
            dgvGeneralStruct.CellUpdating += new EventHandler<CellUpdatingEventArgs>(dgvGeneralStruct_CellUpdating);
            
            // Set data sources for data grids
            dgvGeneralStruct.DataSource = m_GeneralSrc.DefaultView;
            // Grids bind to the default views, so grid record order follows table row order as
            // long as the views are not sorted.
            dgvFormla.DataSource = m_FormulaSrc.DefaultView;
            dgvFuncGroupStruct.DataSource = m_FuncGroupSrc.DefaultView;
            dgvEstimateProp.DataSource = m_EstimateResultSrc.DefaultView;

            // Function Groups Expander Controls
            expFuncGroup.Expanded += new RoutedEventHandler(expFuncGroup_Expanded);
            // Collapsing undoes the window growth done on expanding; the two handlers are meant to
            // alternate.
            expFuncGroup.Collapsed += new RoutedEventHandler(expFuncGroup_Collapsed);
            
        }

        void expFuncGroup_Collapsed(object sender, RoutedEventArgs e)
        {
            ResetGroupGridHeight(false);
        }

        void expFuncGroup_Expanded(object sender, RoutedEventArgs e)
        {
            ResetGroupGridHeight(true);
        }

        /// <summary>
        /// Reset function group grid height while expanding/closing the expander.
        /// </summary>
        /// <param name="bExpand">Whether the expander is expand, otherwish it's closed.</param>
        private void ResetGroupGridHeight(bool bExpand)
        {
            // Expanding adds 60 to the window height and shares GroupGrid as 0.4, 0.3 and 0.3
            // stars between structure, results and groups; collapsing takes the 60 back and
            // returns to halves with a fixed 25 for the group row.
            if (bExpand)
            {
                this.Height += 60.0;
                GroupGrid.RowDefinitions[0].Height = new GridLength(0.4, GridUnitType.Star);
                GroupGrid.RowDefinitions[1].Height = new GridLength(0.3, GridUnitType.Star);
                GroupGrid.RowDefinitions[2].Height = new GridLength(0.3, GridUnitType.Star);
            }
            else
            {
                this.Height -= 60.0;
                GroupGrid.RowDefinitions[0].Height = new GridLength(0.5, GridUnitType.Star);
                GroupGrid.RowDefinitions[1].Height = new GridLength(0.5, GridUnitType.Star);
                GroupGrid.RowDefinitions[2].Height = new GridLength(25);
            }
        }

        /// <summary>
        /// Startup the dialog.
        /// </summary>
        private void Startup()
        {
            // Check if Aspen Properties is installed 
            if (!IsAspenPropertiesInstalled())
            {
                // Without the engine the Estimate button is disabled, but the grids are still
                // filled below, so stored results stay visible and can still be imported.
                System.Windows.MessageBox.Show(m_ParentDlg.CulHelper.GetString("EstAspPropAndAspPlusNotInstalledMsg"));
                btnEstimateProp.IsEnabled = false;
            }

            // The matching reset happens in the Closed handler.
            DialogHelper.SetExceptionHandler();

            // Update the UI 
            UpdateUserInterface();
            // Cleared only after UpdateUserInterface, so the image control calls made during
            // construction were skipped; the Loaded handler repeats them.
            m_bInitialization = false;
        }

        /// <summary>
        /// Paint data from data in DB.
        /// </summary>
        /// <param name="Property">Property datato be painted.</param>
        private void PaintDataFromDB(EstPropertyData Property)
        {
            // Starts at row 1, just below the scalar header at row 0; each scalar insert pushes
            // the temperature-dependent header down one row.
            int nCurrentRow = 1;
            bool bEmptyPrimary = false;
            bool bTempDepdColApplied = false;

            // This property is used to take info for the estimate button
            dgvEstimateProp.Tag = Property;

            // Rebuilt on every paint; ResetEstimateGridHeaderStyle at the end adds the header rows
            // back.
            m_lstRemoveCheck.Clear();

            // Get all records data
            foreach (EstPropResultTblRecord rec in Property.ResultRecords)
            {
                // Records with an empty value never get a row. Example: primary A with an empty
                // value, children A1 and A2 with values, then primary B with a value: A is dropped
                // and sets the flag, A1 and A2 are dropped by the flag, and B is painted and
                // clears it.
                if (IsEmpty(rec.Value))
                {
                    // An empty primary property hides its non-primary properties
                    if (rec.IsPrimary)
                    {
                        bEmptyPrimary = true;
                    }
                }
                else if (rec.IsPrimary || !bEmptyPrimary)
                {
                    // Happens once, on the first temperature-dependent record, to step past that
                    // header. Example: two scalar records go into rows 1 and 2, pushing the header
                    // to row 3, so the first temperature-dependent record is inserted at row 4.
                    if (rec.IsTempDepd && !bTempDepdColApplied)
                    {
                        // Row for scalar properties
                        nCurrentRow++;
                        bTempDepdColApplied = true;
                    }

                    // Insert an new empty row and paint data
                    m_EstimateResultSrc.Rows.InsertAt(m_EstimateResultSrc.NewRow(), nCurrentRow);

                    // Add this row number.  Warning: rows are inserted in DataGrid, not added, so we don't have to worry about which sort order is first
                    if (rec.Method == "" || !rec.IsPrimary)
                    {
                        // Child rows and rows without a method are listed so their check boxes get
                        // hidden, and dgvEstimateProp_CellChanged uses the same list to copy a
                        // parent's check to the rows directly below it.
                        m_lstRemoveCheck.Add(nCurrentRow);
                    }

                    // Fill the data
                    m_EstimateResultSrc.Rows[nCurrentRow][1] = rec.Header.Description;
                    // Column 0 is not set, so the check cell of a new row starts as DBNull, which
                    // ReadCheckedProperties treats as unchecked.
                    m_EstimateResultSrc.Rows[nCurrentRow][2] = rec.Header.PropName;
                    m_EstimateResultSrc.Rows[nCurrentRow][3] = rec.Value;

                    // create the units field
                    string strUnitField = rec.UOM;
                    // Records with two units show both in one cell, for example UOM "a" and UOM2
                    // "b" become "a, b".
                    if (rec.IsDoubUOM)
                        strUnitField += ", " + rec.UOM2;

                    m_EstimateResultSrc.Rows[nCurrentRow][4] = strUnitField;
                    m_EstimateResultSrc.Rows[nCurrentRow][5] = rec.Method;

                    // Reset bEmptyPrimary flag for next primary
                    if (rec.IsPrimary)
                    {
                        // A painted primary ends the run of children hidden by an earlier empty
                        // primary.
                        bEmptyPrimary = false;
                    }

                    // Store the record in the grid record, used to link Remove.CheckBox and the selected row information
                    dgvEstimateProp.Records[nCurrentRow].Tag = rec;
                    // Indexing Records by the table row number relies on grid records staying in
                    // table order; the record tag is what ReadCheckedProperties later reads back
                    // as the result to store.
                    nCurrentRow++;
                }
            }

            // Clear remove checkboxes that doesn't apply, because row is empty, depends of IsPrimary, etc.
            // and set style to Scalar and Temp-Dep headers
            ResetEstimateGridHeaderStyle();
        }

        /// <summary>
        /// Paint a new value to estimate grid.
        /// </summary>
        /// <param name="nCurrentRow">current row number.</param>
        /// <param name="strDesc">description.</param>
        /// <param name="strName">property name.</param>
        /// <param name="strValue">property value.</param>
        /// <param name="strUOM">unit of measurement.</param>
        /// <param name="strMethod">estimation method.</param>
        private void PaintValue(int nCurrentRow, string strDesc, string strName, string strValue, string strUOM, string strMethod)
        {
            m_EstimateResultSrc.Rows.InsertAt(m_EstimateResultSrc.NewRow(), nCurrentRow);
            m_EstimateResultSrc.Rows[nCurrentRow][1] = strDesc;
            m_EstimateResultSrc.Rows[nCurrentRow][2] = strName;
            m_EstimateResultSrc.Rows[nCurrentRow][3] = strValue;
            m_EstimateResultSrc.Rows[nCurrentRow][4] = strUOM;
            m_EstimateResultSrc.Rows[nCurrentRow][5] = strMethod;
        }

        /// <summary>
        /// Clear data in general structure grid.
        /// </summary>
        private void ClearGeneralStructureGrid()
        {
            // Clear the grid but don't clear the column headers
            foreach (DataRow row in m_GeneralSrc.Rows)
            {
                // Keeps every row and its index cell so row positions stay aligned with
                // m_iExtraCarbon and the grid records.
                row[1] = "";
                row[2] = "";
                row[3] = "";
                row[4] = "";
                row[5] = "";
            }
        }

        /// <summary>
        /// Clear the formula grid.
        /// </summary>
        private void ClearFormulaGrid()
        {
            foreach (DataRow row in m_FormulaSrc.Rows)
            {
                // Blanks both cells of all ten rows; the row count never changes, which the
                // index-based copies in FillDataIn and ReadData rely on.
                row[0] = "";
                row[1] = "";
            }
        }

        /// <summary>
        /// Clear the function group grid.
        /// </summary>
        private void ClearFunctionGrid()
        {
            // Unlike the other clears, this removes all rows and leaves one blank row with index
            // 1; the layout handler appends further rows as rows become complete.
            m_FuncGroupSrc.Clear();
            m_FuncGroupSrc.Rows.Add(new Object[] { 1, "", "", "" });
        }

        /// <summary>
        /// Check if Aspen Properties is installed.
        /// </summary>
        /// <returns>True if Aspen Properties installed, otherwise false.</returns>
        private bool IsAspenPropertiesInstalled()
        {
            CultureInfo culInfo = m_ParentDlg.CulHelper.CultureInfo;
            // The version subkey name is the unmanaged version number formatted with one decimal
            // place in the parent's culture.
            string strVersion = ABPDUnmanagedAccessManager.GetVersionNumber().ToString("F01", culInfo);
            Microsoft.Win32.RegistryKey key = null;
            Microsoft.Win32.RegistryKey hive = null;
            Microsoft.Win32.RegistryKey software = null;
            Microsoft.Win32.RegistryKey aspenProperties = null;

            // Reads the 64-bit view of the local machine hive and walks down through fixed subkey
            // names; the engine counts as installed only when the final version subkey exists.
            key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
            if (key != null)
            {
                hive = key.OpenSubKey("SoftWare");
                if (hive != null)
                {
                    software = hive.OpenSubKey("BelneLia");
                    if (software != null)
                    {
                        aspenProperties = software.OpenSubKey("Aspen Properties");
                        if (aspenProperties != null)
                        {
                            // Success needs only that this key can be opened; no values inside it
                            // are read.
                            RegistryKey localKey = aspenProperties.OpenSubKey(strVersion);
                            if (localKey != null)
                            {
                                localKey.Close();
                                aspenProperties.Close();
                                software.Close();
                                hive.Close();
                                key.Close();
                                return true;
                            }
                            else
                            {
                                aspenProperties.Close();
                            }
                        }

                        software.Close();
                    }

                    hive.Close();
                }

                key.Close();
            }

            return false;
        }

        /// <summary>
        /// Get value of the cell.
        /// </summary>
        /// <param name="cell">To get the value from.</param>
        /// <returns>Converted string value.</returns>
        private string GetCellValue(Cell cell)
        {
            if (cell.Value != null)
            {
                return cell.Value.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Fill all grids data.
        /// </summary>
        private void FillDataIn()
        {
            // Get estimate information
            if (m_mManager.EstimateInformation.ContainsKey(m_lSelCompId))
            {
                // Each section below loads only when the manager has an entry for this component,
                // so a component never estimated keeps the grids just cleared by
                // UpdateUserInterface.
                EstInformationData estimate = m_mManager.EstimateInformation[m_lSelCompId];
                
                // Molecular weight
                txtMolWeight.Text = (estimate.MW != null ? estimate.MW.Value.ToString() : "");

                // Boiling point
                txtBoilPoint.Text = (estimate.TB != null ? estimate.TB.Value.ToString() : "");

                // Temperature unit of measurement
                cmbTempUOM.Text = estimate.tb_UOM;

                // Enable calculate molecular weight button
                btnCalMolWeight.IsEnabled = true;

                // Filled the molecualar formula and molecular number
                for (int i = 0; i < 10; i++)
                {
                    // The ten atom slots are copied by index; a zero count shows as an empty cell,
                    // so that row reads as unused in the checks and writers.
                    m_FormulaSrc.DefaultView[i][0] = estimate.ATOMOArray[i]; // ATOMTYPE
                    if (estimate.NOATOMArray[i].ToString() != "0")
                    {
                        m_FormulaSrc.DefaultView[i][1] = estimate.NOATOMArray[i]; // ATOMNUMBER
                    }
                    else
                    {
                        m_FormulaSrc.DefaultView[i][1] = ""; // ATOMNUMBER
                    }
                }
            }

            // Get general structure
            if (m_mManager.EstimateGeneralStructure.ContainsKey(m_lSelCompId))
            {
                List<EstStructureGeneralData> lstGeneral = m_mManager.EstimateGeneralStructure[m_lSelCompId];
                for (int i = 0; i < lstGeneral.Count; i++)
                {
                    // Stored bonds fill the grid from the top, one per row; both stored atom
                    // numbers must have values because .Value is read on each.
                    m_GeneralSrc.DefaultView[i][1] = lstGeneral[i].ATOMNUMArray[0].Value.ToString();
                    m_GeneralSrc.DefaultView[i][2] = lstGeneral[i].ATOMTYPEArray[0];
                    m_GeneralSrc.DefaultView[i][3] = lstGeneral[i].ATOMNUMArray[1].Value.ToString();
                    m_GeneralSrc.DefaultView[i][4] = lstGeneral[i].ATOMTYPEArray[1];
                    m_GeneralSrc.DefaultView[i][5] = lstGeneral[i].BondType;
                }
            }
            
            // Get function group structure
            if (m_mManager.EstimateGroupStructure.ContainsKey(m_lSelCompId))
            {
                List<EstStructureGroupsData> lstGroup = m_mManager.EstimateGroupStructure[m_lSelCompId];
                MethodListComparer comparer = new MethodListComparer();
                // Sorting is done in place, so the list held by the manager is reordered as well.
                lstGroup.Sort(comparer);

                for (int i = 0; i < lstGroup.Count; i++)
                {
                    // Rows beyond the six initial blanks are appended as needed, with the next
                    // 1-based index.
                    if (m_FuncGroupSrc.Rows.Count <= i)
                        m_FuncGroupSrc.Rows.Add(new Object[] { i + 1, "", "", "" });

                    PPEstimateMethod.GetMethodObjectbyLable(lstGroup[i].Method);

                    if (!IsEmpty(lstGroup[i].Method))
                    {
                        m_FuncGroupSrc.Rows[i][1] = lstGroup[i].Method;
                    }
                    else
                    {
                        m_FuncGroupSrc.Rows[i][1] = "";
                    }

                    m_FuncGroupSrc.DefaultView[i][2] = lstGroup[i].Group + "\t"; // FUNC_GROUP
                    m_FuncGroupSrc.DefaultView[i][3] = lstGroup[i].Noccur; // NUM_OCCUR
                }
            }

            // Get Estimation Data
            if (m_mManager.EstimateProperties.ContainsKey(m_lSelCompId))
            {
                // A stored null property entry paints nothing and leaves the history box empty.
                if (m_mManager.EstimateProperties[m_lSelCompId] != null)
                {
                    PaintDataFromDB(m_mManager.EstimateProperties[m_lSelCompId]);

                    if (m_mManager.EstimateProperties[m_lSelCompId].History != null)
                        txtEstimateHistory.Text = m_mManager.EstimateProperties[m_lSelCompId].History;
                }
            }
        }

        /// <summary>
        /// Clear estimated result grid.
        /// </summary>
        private void ClearEstResultGrid()
        {
            // Resets the results to just the two header rows; the header check box is reset
            // separately by ResetCheckLableStatus.
            m_EstimateResultSrc.Rows.Clear();
            m_EstimateResultSrc.Rows.Add(new Object[] { false, m_ParentDlg.CulHelper.GetString("EstScalPropes"), "", "", "", "" });
            m_EstimateResultSrc.Rows.Add(new Object[] { false, m_ParentDlg.CulHelper.GetString("EstTempDepPropes"), "", "", "", "" });
        }

        /// <summary>
        /// Gets the atom location.
        /// </summary>
        /// <param name="strAtom">The string atom.</param>
        /// <returns></returns>
        private int GetAtomLoc(string strAtom)
        {
            // Case-insensitive linear search over the first 107 PPATOMLIST2 entries; returns the
            // table position (used to read AtomWeight), not the atomic number that GetAtomNo
            // returns.
            int i = 0;
            string strTempAtom = "";

            for (i = 0; i < 107; i++)
            {
                strTempAtom = EstimateConstant.PPATOMLIST2[i].Atom;
                if (String.Compare(strAtom, strTempAtom, true) == 0)
                {
                    return i;
                }
            }

            return MISSING_INT;
        }

        /// <summary>
        /// Count Atom
        /// </summary>
        /// <param name="nRow">The row.</param>
        /// <param name="nCol">The col.</param>
        /// <param name="Atom">The atom.</param>
        private void CountAtom(int nRow, int nCol, string Atom)
        {
            // Flat list of bond endpoints as (number, type), two per complete row. The caller's
            // Atom text replaces one type cell: nCol 2 replaces atom 1's type, nCol 4 atom 2's
            // type, and any other nCol replaces nothing.
            string[,] strAtom = new string[MAX_ROWS, 2];
            int i = 0;
            int j = 0;
            int k = 0;
            int nSkipThis = 0;


            // Clear Atom array
            for (i = 0; i < MAX_ROWS; i++)
            {
                strAtom[i, 0] = "";
                strAtom[i, 1] = "";
            }

            for (i = 0; i < MAX_ROWS; i++)
            {
				// Grab the atom number from the table
                strAtom[j, 0] = m_GeneralSrc.Rows[i][1].ToString();

                if ((nRow == i) && (nCol == 2))
                    strAtom[j, 1] = Atom;
                else
                    strAtom[j, 1] = m_GeneralSrc.Rows[i][2].ToString();

                // A half with no number or no type is dropped; j advances only for complete
                // halves, so the list stays packed from index 0.
                if (IsEmpty(strAtom[j, 0]) || IsEmpty(strAtom[j, 1]))
                {
                    strAtom[j, 0] = "";
                    strAtom[j, 1] = "";
                    nSkipThis++;
                }
                else
                {
                    j++;
                }

                strAtom[j, 0] = m_GeneralSrc.Rows[i][3].ToString();

                if ((nRow == i) && (nCol == 4))
                    strAtom[j, 1] = Atom;
                else
                    strAtom[j, 1] = m_GeneralSrc.Rows[i][4].ToString();

                if ((strAtom[j, 0] == "") || (strAtom[j, 1] == ""))
                {
                    strAtom[j, 0] = "";
                    strAtom[j, 1] = "";
                    nSkipThis++;
                }
                else
                {
                    j++;
                }

                // More than 20 dropped halves ends the scan, so counting stops after about ten
                // blank rows instead of walking every row.
                if (nSkipThis > 20)
                    break;
            }

            // Nothing to count
            if (j == 0)
            {
                // With no complete endpoint at all, the formula grid is simply emptied and no
                // hydrogen is counted.
                ClearFormulaGrid();
                return;
            }

            // The endpoint count is saved because j is reused below as a loop variable.
            int nAtomLen = j;
            int l = -1;

            // These arrays will have atom number and times counted
            string[] strTmpAtom = new string[MAX_ROWS];
            int[]
                iTmpAtom = new int[MAX_ROWS];

            // Clear temp atom
            for (i = 0; i < MAX_ROWS; i++)
            {
                strTmpAtom[i] = "";
                iTmpAtom[i] = 0;
            }

            // First pass keeps one entry per distinct (number, type) and blanks later duplicates,
            // so an atom shared by several bonds counts once. Example: bonds 1 C–2 C and 2 C–3 O
            // give (1,C), (2,C), (2,C), (3,O); kept types are C, C, O.
            for (i = 0; i < j - 1; i++)
            {
                if (!IsEmpty(strAtom[i, 1]))
                {
                    l++;
                    iTmpAtom[l] = 1;
                    strTmpAtom[l] = strAtom[i, 1];

                    // Now start counting each and remove if there are duplicates.
                    for (k = i + 1; k < j; k++)
                    {
                        if (!IsEmpty(strAtom[k, 1]))
                        {
                            if ((strAtom[i, 1].CompareTo(strAtom[k, 1]) == 0) && (strAtom[i, 0].CompareTo(strAtom[k, 0]) == 0))
                            {
                                strAtom[k, 1] = "";
                            }
                        }
                    }
                } // if (!IsEmpty(strAtom[i,1]))
            } // for (i=0; i<j-1; i++)
            // l becomes the number of kept entries; the last endpoint is handled outside the loop
            // because the loop stops one short, and it was already blanked if it duplicated an
            // earlier one.
            l++;

            if (!IsEmpty(strAtom[j - 1, 1]))
            {
                iTmpAtom[l] = 1;
                strTmpAtom[l] = strAtom[j - 1, 1];
                l++;
            }

            // Second pass merges entries of equal type into the first one and blanks the rest; in
            // the example C becomes 2 and O stays 1.
            for (i = 0; i < l - 1; i++)
            {
                if (!IsEmpty(strTmpAtom[i]))
                {
                    // Carbon also gains the implied carbons of the bond rows, summing
                    // m_iExtraCarbon over the first nAtomLen/2 rows, one row per two collected
                    // endpoints.
                    if (strTmpAtom[i].CompareTo("C") == 0)
                    {
                        for (j = 0; j < nAtomLen / 2; j++)
                        {
                            iTmpAtom[i] = iTmpAtom[i] + m_iExtraCarbon[j];
                        }
                    }

                    j = i + 1;
                    for (j = i + 1; j < l; j++)
                    {
                        if (!IsEmpty(strTmpAtom[j]))
                        {
                            if (strTmpAtom[i].CompareTo(strTmpAtom[j]) == 0)
                            {
                                strTmpAtom[j] = "";
                                iTmpAtom[i] = iTmpAtom[i] + 1;
                            }
                        }
                    } // for (j=i+1; j<l; j++)
                } // if (!IsEmpty(strTmpAtom[i]))
            } // for (i=0; i<l-1; i++)

            // Clear all the data
            ClearFormulaGrid();

            // Sort it
            int j2 = 0;
            // Selection sort by the formula grid's atom index; blank entries get 9999 so they are
            // never picked, and the extra 9999 at position l guards the end.
            int[] nTmpLoc = new int[MAX_ROWS];

            for (i = 0; i < l; i++)
            {
                if (IsEmpty(strTmpAtom[i]))
                {
                    nTmpLoc[i] = 9999;
                }
                else
                {
                    nTmpLoc[i] = dgvFormla.GetAtomIndex(strTmpAtom[i]);
                }
            }

            int nKeep = 0;
            j2 = 0;
            nTmpLoc[l] = 9999;

            for (i = 0; i < l; i++)
            {
                if (nTmpLoc[i] != 9999)
                {
                    nKeep = i;
                    k = nTmpLoc[i];
                    // Finds the smallest index from i onward, writes that entry to the next
                    // formula row, then moves entry i into the slot just used so it is still
                    // considered on later passes.
                    if (i < l - 1)
                    {
                        for (j = i + 1; j < l; j++)
                        {
                            if (k > nTmpLoc[j])
                            {
                                k = nTmpLoc[j];
                                nKeep = j;
                            }
                        }
                    }

                    if (!IsEmpty(strTmpAtom[nKeep]))
                    {
                        // Types whose count is zero are not written; writing any row enables the
                        // weight calculation.
                        if (iTmpAtom[nKeep] != 0)
                        {
                            m_FormulaSrc.Rows[j2][0] = strTmpAtom[nKeep];
                            m_FormulaSrc.Rows[j2][1] = iTmpAtom[nKeep].ToString();
                            j2++;
                            if (!btnCalMolWeight.IsEnabled)
                            {
                                btnCalMolWeight.IsEnabled = true;
                            }
                        }
                    }

                    nTmpLoc[nKeep] = nTmpLoc[i];
                    strTmpAtom[nKeep] = strTmpAtom[i];
                    iTmpAtom[nKeep] = iTmpAtom[i];
                }
            }

            // Hydrogens are appended after the heavy atoms, and SortFormula then reorders the
            // whole grid by PPATOMLIST2 position.
            CountHydrogen(nRow, nCol, Atom);
            SortFormula();
        }

        /// <summary>
        /// Count Hydrogen
        /// </summary>
        /// <param name="nRow">The row.</param>
        /// <param name="nCol">The col.</param>
        /// <param name="Atom">The atom.</param>
        private void CountHydrogen(int nRow, int nCol, string Atom)
        {
            
            List<int> lstAtomLoc = new List<int>();
            List<string> lstAtomStr = new List<string>();
            List<int> lstAtomCnt = new List<int>();

            string strTemp = "";

            int
                i,
                j,
                k,
                valence;          

            // Parse our list
            for (i = 0; i < MAX_ROWS; i++)
            {
                // Only rows with all five cells filled contribute; a partly filled row is ignored
                // entirely, unlike CountAtom, which uses its complete halves.
                strTemp = m_GeneralSrc.DefaultView[i][1].ToString();

                if (!IsEmpty(strTemp))
                {
                    strTemp = m_GeneralSrc.DefaultView[i][2].ToString();
                    if (!IsEmpty(strTemp))
                    {
                        strTemp = m_GeneralSrc.DefaultView[i][3].ToString();
                        if (!IsEmpty(strTemp))
                        {
                            strTemp = m_GeneralSrc.DefaultView[i][4].ToString();
                            if (!IsEmpty(strTemp))
                            {
                                strTemp = m_GeneralSrc.DefaultView[i][5].ToString();
                                if (!IsEmpty(strTemp))
                                {

                                    int Atom1Num, Atom2Num;
                                    string Atom1Str, Atom2Str;

                                    // Atom numbers are parsed as integers; CellUpdated rejects
                                    // non-integer text in the number columns before any recount
                                    // runs.
                                    Atom1Num = Convert.ToInt32(m_GeneralSrc.Rows[i][1]);

                                    if ((nRow == i) && (nCol == 2))
                                    {
                                        Atom1Str = Atom;
                                    }
                                    else
                                    {
                                        Atom1Str = m_GeneralSrc.DefaultView[i][2].ToString();
                                    }

                                    Atom2Num = Convert.ToInt32(m_GeneralSrc.Rows[i][3]);

                                    if ((nRow == i) && (nCol == 4))
                                        Atom2Str = Atom;
                                    else
                                        Atom2Str = m_GeneralSrc.Rows[i][4].ToString();

                                    string BondType;
                                    BondType = m_GeneralSrc.DefaultView[i][5].ToString();

                                    int Atom1HCnt = 0, nBondNum = 0, nAtom1Hcnt2 = 0, nAtom2Hcnt2 = 0;
                                    // Matches the bond description in PPBONDLIST: BondNum is the
                                    // valence each endpoint uses and Atom the number of implied
                                    // carbons after atom 1. For SATC the implied carbons are the
                                    // numbers between the endpoints, e.g. 1 to 5 gives 2, 3 and 4,
                                    // and the endpoints use 1.
                                    for (int l = 0; l < NBONDS; l++)
                                    {
                                        if (String.Compare(BondType, EstimateConstant.PPBONDLIST[l].Description, true) == 0)
                                        {
                                            nBondNum = EstimateConstant.PPBONDLIST[l].BondNum;
                                            Atom1HCnt = EstimateConstant.PPBONDLIST[l].Atom;
                                            nAtom1Hcnt2 = nBondNum;

                                            // Is single saturate bond
                                            if (String.Compare(BondType, "SATC", true) == 0)
                                            {
                                                Atom1HCnt = Atom2Num - Atom1Num - 1;
                                                nAtom1Hcnt2 = 1;
                                            }

                                            nAtom2Hcnt2 = nAtom1Hcnt2;

                                            break;
                                        }
                                    }

                                    // Implied atoms are numbered Atom1Num+1 up to
                                    // Atom1Num+Atom1HCnt and recorded as carbon; an implied atom
                                    // already listed by another bond adds nBondNum to its used
                                    // valence.
                                    for (j = 1; j <= Atom1HCnt; j++)
                                    {
                                        int nKeep = MISSING_INT;
                                        for (k=0; k<lstAtomLoc.Count; k++)
                                        {
                                            if (lstAtomLoc[k] == Atom1Num + j)
                                            {
                                                nKeep = k;
                                            }
                                        }
                                        if (nKeep == MISSING_INT)
                                        {
                                            lstAtomLoc.Add(Atom1Num + j);
                                            lstAtomStr.Add("C");
                                            lstAtomCnt.Add(nBondNum);
                                        }
                                        else
                                        {
                                            lstAtomCnt[nKeep] += nBondNum;
                                        }
                                    }

                                    // On an O–N bond the oxygen side always uses 2, whichever
                                    // column the oxygen is in; the nitrogen side keeps the bond's
                                    // own value.
                                    if (String.Compare(Atom1Str, "O", true) == 0)
                                    {
                                        if (String.Compare(Atom2Str, "N") == 0)
                                        {
                                            nAtom1Hcnt2 = 2;
                                        }
                                    }
                                    else if (String.Compare(Atom1Str, "N", true) == 0)
                                    {
                                        if (String.Compare(Atom2Str, "O", true) == 0)
                                        {
                                            nAtom2Hcnt2 = 2;
                                        }
                                    }


                                    // Looks up both endpoints; a new atom is added with the
                                    // valence this bond uses, a known one accumulates it. Example:
                                    // C1–C2 and C2–O3 with bond value b leave C1 at b, C2 at 2b
                                    // and O3 at b.
                                    int nKeep1 = MISSING_INT, nKeep2 = MISSING_INT;

                                    for (int l=0; l<lstAtomLoc.Count; l++)
                                    {
                                        if (lstAtomLoc[l] == Atom1Num)
                                        {
                                            nKeep1 = l;
                                        }
                                        else if (lstAtomLoc[l] == Atom2Num)
                                        {
                                            nKeep2 = l;
                                        }
                                    }

                                    if (nKeep1 == MISSING_INT)
                                    {
                                        lstAtomLoc.Add(Atom1Num);
                                        lstAtomStr.Add(Atom1Str);
                                        lstAtomCnt.Add(nAtom1Hcnt2);
                                    }
                                    else
                                    {
                                        lstAtomCnt[nKeep1] += nAtom1Hcnt2;
                                    }

                                    if (nKeep2 == MISSING_INT)
                                    {
                                        lstAtomLoc.Add(Atom2Num);
                                        lstAtomStr.Add(Atom2Str);
                                        lstAtomCnt.Add(nAtom2Hcnt2);
                                    }
                                    else
                                    {
                                        lstAtomCnt[nKeep2] += nAtom2Hcnt2;
                                    }
                                } // if (BondType not empty)
                            } // if (Atom 2 type not empty)
                        } // if (Atom 2 num not empty)
                    } // if (Atom 1 type not empty)
                } // if(Atom 1 num not empty)
            } // for

            int nHydrogen = 0;
            k = 0;

            // Hydrogens fill each atom's remaining valence, looked up in the first 23 PPATOMLIST
            // entries; atoms at or over their valence, and unknown symbols, add none. Example:
            // with carbon valence 4 and b = 1, C1 adds 3 and C2 adds 2.
            for (i = 0; i < lstAtomLoc.Count; i++)
            {
                k = 0;
                for (j=0; j<23; j++)
                {
                    if (string.Compare(lstAtomStr[i], EstimateConstant.PPATOMLIST[j].Atom, true) == 0)
                    {
                        valence = EstimateConstant.PPATOMLIST[j].Valence;
                        k += valence - lstAtomCnt[i];
                        break;
                    }
                }
                if (k > 0)
                {
                    nHydrogen += k;
                }
            }


            string strReadFormulaAtom = "", strReadFormulaNum = "";

            List<int> number = new List<int>();
            List<string> strAtoms = new List<string>();

            for (i = 0; i < GetMolecularAtomNum(); i++)
            {
                string strAtomId = GetMoleculeAtomIdAt(i);

                for (j = 0; j < strAtoms.Count; j++)
                {
                    if (String.Compare(strAtoms[j].ToString(), strAtomId, true) == 0)
                        number[j] += 1;
                }
            }


            int nTotalRows = 0;

            for (i=0; i<m_FormulaSrc.Rows.Count; i++)
            {
                strReadFormulaAtom = m_FormulaSrc.Rows[i][0].ToString();
                strReadFormulaNum = m_FormulaSrc.Rows[i][1].ToString();

                if (IsEmpty(strReadFormulaAtom) && IsEmpty(strReadFormulaNum))
                {
                    nTotalRows = i;
                    break;
                }
            }


            for (j = 0; j < strAtoms.Count; j++)
            {
                m_FormulaSrc.Rows[nTotalRows + j][0] = strAtoms[j];
                m_FormulaSrc.Rows[nTotalRows + j][1] = number[j];
            }

            nTotalRows = nTotalRows + strAtoms.Count;

            // No hydrogen row is written when every atom's valence is used up.
            if (nHydrogen <= 0)
                return;

            m_FormulaSrc.Rows[nTotalRows][0] = "H";
            m_FormulaSrc.Rows[nTotalRows][1] = nHydrogen.ToString();
        }

        /// <summary>
        /// Recal Bond Type
        /// </summary>
        /// <param name="nRow">The row.</param>
        /// <param name="strBond">The string bond.</param>
        private bool RecalBondType(int nRow, string strBond)
        {
            bool ReturnValue = false;
            // Zeroed first, so a row whose bond type matches none of the five types contributes no
            // implied carbons.
            m_iExtraCarbon[nRow] = 0;

            string BondType = "";

            // An empty strBond means the type is read from the row; the bond-cell handler passes
            // the new text directly.
            if (IsEmpty(strBond))
            {
                BondType = m_GeneralSrc.Rows[nRow][5].ToString();
            }
            else
                BondType = strBond;

            if (IsEmpty(BondType))
                return false;

            // Only the first five STRBONDTYPES are checked and the match index picks the rule: 0
            // and 2 force atom 2 to atom 1 + 5 with 4 implied carbons, 1 forces + 4 with 3, 3
            // forces + 6 with 5. Example: type 1 with atoms 3 and 4 rewrites atom 2 to 7.
            for (int i = 0; i < 5; i++)
            {
                if ((BondType.CompareTo(EstimateConstant.STRBONDTYPES[i]) == 0))
                {
                    string Atom1 = "";
                    double Atom1Num = 0, Atom2Num = 0;

                    Atom1 = m_GeneralSrc.Rows[nRow][1].ToString();
                    if (!IsEmpty(Atom1))
                    {
                        // Numbers are parsed with the current culture; a blank number counts as 0.
                        Atom1Num = Double.Parse(Atom1);
                    }
                    Atom1 = m_GeneralSrc.Rows[nRow][3].ToString();
                    if (!IsEmpty(Atom1))
                    {
                        Atom2Num = Double.Parse(Atom1);
                    }

                    m_iExtraCarbon[nRow] = 0;

                    switch (i)
                    {
                        case 0:
                        case 2:
                            if (Atom2Num != (Atom1Num + (double)5))
                            {
                                Atom2Num = Atom1Num + 5;
                                ReturnValue = true;
                            }
                            m_iExtraCarbon[nRow] = 4;
                            break;
                        case 1:
                            if (Atom2Num != (Atom1Num + 4.0))
                            {
                                Atom2Num = Atom1Num + 4;
                                ReturnValue = true;
                            }
                            m_iExtraCarbon[nRow] = 3;
                            break;
                        case 3: // BENDB
                            if (Atom2Num != (Atom1Num + 6.0))
                            {
                                Atom2Num = Atom1Num + 6;
                                ReturnValue = true;
                            }
                            m_iExtraCarbon[nRow] = 5;
                            break;
                        // The last type sets both atom types to C; when atom 2 lies more than one
                        // above atom 1, the gap becomes implied carbons, e.g. 2 to 6 gives 3, and
                        // the method returns true without rewriting atom 2.
                        default: // Other BOND TYPES
                            m_GeneralSrc.Rows[nRow][2] = "C";
                            m_GeneralSrc.Rows[nRow][4] = "C";
                            if ((Atom2Num > Atom1Num) && (Atom2Num != (Atom1Num + 1)))
                            {
                                m_iExtraCarbon[nRow] = m_iExtraCarbon[nRow] + (int)(Atom2Num - Atom1Num - 1);
                                return true;
                            }
                            break;
                    } // switch (i)

                    // Writes the corrected atom 2 number back into the table; the true result
                    // signals that the row was changed.
                    if (ReturnValue)
                    {
                        Atom1 = Atom2Num.ToString();
                        m_GeneralSrc.Rows[nRow][3] = Atom1;
                        return true;
                    }
                    break;
                } // if ((BondType.CompareTo(EstimateConstant.STRBONDTYPES[i]) == 0))
            } // for (int i=0; i<5; i++)

            return false;
        }

        /// <summary>
        /// Get MoleculeAtomId at give location
        /// </summary>
        /// <param name="loc">The loc.</param>
        /// <returns></returns>
        private string GetMoleculeAtomIdAt(int loc)
        {
            // Queries the control only when the unmanaged runtime is present, a control exists and
            // a molecule is loaded; otherwise the id is empty.
            if (ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && m_hostImageControl != null && !String.IsNullOrEmpty(m_strMolCompressedString))
            {
                return m_hostImageControl.GetAtomIDAt(loc);
            }

            return "";
        }

        /// <summary>
        /// Get Molecular Atom Number
        /// </summary>
        /// <returns></returns>
        private int GetMolecularAtomNum()
        {
            // Same guard as GetMoleculeAtomIdAt; with no molecule the atom count is 0.
            if (ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && m_hostImageControl != null && !String.IsNullOrEmpty(m_strMolCompressedString))
            {
                return m_hostImageControl.GetNumberOfAtoms();
            }

            return 0;
        }

        /// <summary>
        /// Is Empty
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns></returns>
        private bool IsEmpty(string str)
        {
            // Null and "" count as empty; whitespace counts as content, so a cell holding a space
            // is treated as filled by every check in this dialog.
            if (str == null)
                return true;

            if (str == "")
                return true;

            return false;
        }

        /// <summary>
        /// Get Atom No After Skips
        /// </summary>
        /// <param name="atomNum">The atom num.</param>
        /// <param name="SkippedAtoms">The skipped atoms.</param>
        /// <returns></returns>
        private int GetAtomNoAfterSkips(int atomNum, List<int> SkippedAtoms)
        {
            // Renumbers an atom by subtracting the skipped atoms with lower numbers, so the kept
            // atoms have no gaps. Example: skipped {2, 5} turns atom 6 into 4. A result of zero or
            // less keeps the original number.
            int numSkips = 0;
            foreach (int atomId in SkippedAtoms)
            {
                if (atomId < atomNum)
                    numSkips++;
            }

            int retVal = atomNum - numSkips;
            if (retVal > 0)
                return retVal;

            return atomNum;
        }
        
        /// <summary>
        /// Checks for hydrogen atom
        /// </summary>
        /// <param name="AtomSym">The atom sym.</param>
        /// <returns></returns>
        private int IsSkippedAtom(string AtomSym)
        {
            // Hydrogen returns 1 and '*' returns 2; any nonzero code removes the bond from the
            // bond grid, and FillSkippedAtomInfo counts code 2 as a free radical. The comparison
            // is case-sensitive.
            if (AtomSym == "H")
                return 1;
            else if (AtomSym == "*")
                return 2;

            return 0;
        }

        /// <summary>
        /// Get Molecular Bond Number
        /// </summary>
        /// <returns></returns>
        private int GetMolecularBondNum()
        {
            int retVal;
            if (ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && m_hostImageControl != null && !String.IsNullOrEmpty(m_strMolCompressedString))
            {
                try
                {
                    // The bond count is the length of the bond-order array; any exception from the
                    // control counts as no bonds.
                    retVal = m_hostImageControl.GetBondInfo().bond_order.Length;
                }
                catch
                {
                    retVal = 0;
                }
            }
            else
            {
                return 0;
            }

            return retVal;
            
        }

        /// <summary>
        /// Fill Skipped Atom Info
        /// </summary>
        /// <param name="Atom1Num">The atom1 num.</param>
        /// <param name="Atom2Num">The atom2 num.</param>
        /// <param name="Atom1Symbol">The atom1 symbol.</param>
        /// <param name="Atom2Symbol">The atom2 symbol.</param>
        /// <param name="SkippedAtoms">The skipped atoms.</param>
        /// <returns>Number of skipped atoms added.</returns>
        private int FillSkippedAtomInfo(List<int> Atom1Num, List<int> Atom2Num, List<string> Atom1Symbol, List<string> Atom2Symbol,
        List<int> SkippedAtoms)
        {
            int atom1Id = 0, atom2Id = 0;
            string atom1Sym = "", atom2Sym = "";
            
            // Atom1Num holds one entry per bond, so this is the number of bonds read from the
            // control.
            int numAtoms = Atom1Num.Count;
            int numSkipped = 0;
            int status1, status2;
            // Bonds are read from the highest index down
            for (int i = numAtoms - 1; i >= 0; i--)
            {
                atom1Id = Atom1Num[i];
                atom1Sym = Atom1Symbol[i];
                atom2Id = Atom2Num[i];
                atom2Sym = Atom2Symbol[i];
                status1 = IsSkippedAtom(atom1Sym);
                status2 = IsSkippedAtom(atom2Sym);

                // An atom is added once even if it appears in several bonds; only the first
                // addition counts toward the result and toward m_nFreeRadicals.
                if (status1 > 0 && AddedNonDuplicateToArray(atom1Id, SkippedAtoms))
                {
                    if (status1 == 2)
                        m_nFreeRadicals++;

                    numSkipped++;
                }
                if (status2 > 0 && AddedNonDuplicateToArray(atom2Id, SkippedAtoms))
                {
                    if (status2 == 2)
                        m_nFreeRadicals++;

                    numSkipped++;
                }
            }

            return numSkipped;
        }

        /// <summary>
        /// Added Non-Duplicate To Array
        /// </summary>
        /// <param name="atom">The atom.</param>
        /// <param name="SkippedAtoms">The skipped atoms.</param>
        /// <returns></returns>
        private bool AddedNonDuplicateToArray(int atom, List<int> SkippedAtoms)
        {
            // check for dups
            if (!SkippedAtoms.Contains(atom))
            {
                SkippedAtoms.Add(atom);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sort cell value in function grid, which is arrange Function Group with ascending order.
        /// If number format is incorrect, save will fail.
        /// </summary>
        private void SortFunctionGrid()
        {
            // Builds a list of complete rows (method, group and count all filled); partial rows
            // are left out of the rebuilt grid.
            bool bFormatError = false;
            string strHeader = m_ParentDlg.CulHelper.GetString("MaterialDialog");
            string strError = "Invalid number format in row(s):";
            List<FunctionGridItem> lstItem = new List<FunctionGridItem>();
            foreach (DataRow row in m_FuncGroupSrc.Rows)
            {
                if (!IsEmpty(row[1].ToString()) && !IsEmpty(row[2].ToString()) && !IsEmpty(row[3].ToString()))
                {
                    int nNumOcc = 0;
                    try
                    {
                        // A non-integer count adds the row's index to the error text; its item is
                        // built with count 0, but the grid is left unchanged whenever any error
                        // was found.
                        nNumOcc = Convert.ToInt32(row[3]);
                    }
                    catch (FormatException)
                    {
                        if (bFormatError)
                        {
                            strError += ", ";
                        }
                        else
                        {
                            strError += " ";
                            bFormatError = true;
                        }
                        strError += row[0].ToString();
                    }
                    FunctionGridItem item = new FunctionGridItem(row[1].ToString(), row[2].ToString(), nNumOcc);
                    lstItem.Add(item);
                }
            }
            // Example: bad counts in rows 2 and 4 give "Invalid number format in row(s): 2, 4.
            // Entry must be an integer."
            if (bFormatError)
            {
                strError += ".  Entry must be an integer.";
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(strHeader, ErrorLevel.MediumError, strError, true, true, true);
            }
            else if (lstItem.Count > 1)
            {
                // Rebuilt only with two or more complete rows: rows are ordered by
                // CompareFunctionGridItemByMethodName, renumbered from 1, and partial rows
                // disappear.
                lstItem.Sort(FunctionGridItem.CompareFunctionGridItemByMethodName);
                m_FuncGroupSrc.Clear();

                int nIndex = 0;
                foreach (FunctionGridItem item in lstItem)
                {
                    m_FuncGroupSrc.Rows.Add(new Object[] { nIndex + 1, item.MethodName, item.Functionname, item.Occr });
                    nIndex++;
                }
            }
        }

        /// <summary>
        /// Write PCES Input
        /// </summary>
        /// <param name="CompID">The compo id.</param>
        /// <param name="CompName">Name of the comp.</param>
        /// <param name="PplusInputFile">The ppplus input file.</param>
        private void WritePcesInput(long CompID, string CompName, ref StreamWriter PplusInputFile)
        {
            string strProjectText = "";

            FileStream PPlusInputFile = new FileStream("", FileMode.OpenOrCreate, FileAccess.ReadWrite);

            PplusInputFile = new StreamWriter(PPlusInputFile);
            PplusInputFile.WriteLine("; ");
            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("PCES ");
            string TheTitle = "Project: ";
            TheTitle += strProjectText;
            if (TheTitle.Length > 42)
            {
                TheTitle = TheTitle.Substring(0, 42);
            }
            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("TITLE \"" + TheTitle + "\"");
            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("IN-UNITS SI");
            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("PROPERTY-REP PCES PROP-DATA DFMS ");

            WriteComponents(CompID, CompName, PplusInputFile);

            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("ESTIMATE ALL");
            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("STRUCTURES ");
        }

        /// <summary>
        /// Write Components
        /// </summary>
        /// <param name="CompID">The component ID.</param>
        /// <param name="CompName">Name of the component.</param>
        /// <param name="PplusInputFile">The plus input file.</param>
        private void WriteComponents(long CompID, string CompName, StreamWriter PplusInputFile)
        {
            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("DATABANKS PURE38 / INORGANIC / SOLIDS / NOASPENPCD");
            PplusInputFile.WriteLine();
            PplusInputFile.WriteLine("COMPONENTS");

            string strCompname = "";
            PplusInputFile.WriteLine("    \"" + strCompname + "\"" + "  " + "*" + "  " + "\"" + strCompname + "\"");
        }

        /// <summary>
        /// Write the input file, run Aspen Properties and read the estimation results
        /// </summary>
        private void EstimatePropertiesUsingAspenProperties()
        {
            // The Estimate click has checked the input before clearing the results.
            try
            {
                // The flag goes up before writing and only the writer's last statement lowers it;
                // an IOException is reported below, other exceptions leave this method.
                ErrEstimationDlg_atWriteInputFile = true;
                WriteAspenPropertiesInputFile(m_lSelCompId, m_strComponentName);
            }
            catch (IOException ExceptIO)
            {
                tbEstimate.Text = "Error at Estimate input file.";
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError("Exception happen at write estimate input file.", ErrorLevel.SevereError, ExceptIO.Message, true, false, true);
                return;
            }

            if (ErrEstimationDlg_atWriteInputFile) 
            {
                System.Windows.Forms.MessageBox.Show("Input file was not able to be created. Please check admin rigths and restart application.", "Writing Input File", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // The run path is built from the materials database location
            string Path = GetAspenPropertyRunId();

            try
            {
                // Order matters: run id and location are set before startup, the run follows a
                // successful startup and results are read while the engine is still up; the
                // finally block shuts it down on every path, including the early return after a
                // failed startup.
                m_AspenPropApp.SetRunId(Path);
                m_AspenPropApp.SetABPDLoc(m_prjOwner);
                tbEstimate.Text = "Starting AP aplication";

                // StartupApp reports success as true; the flag stores the opposite for the final
                // status message.
                ErrEstimationDlg_atStartAP = !m_AspenPropApp.StartupApp();

                if (ErrEstimationDlg_atStartAP)
                {
                    System.Windows.Forms.MessageBox.Show("Aspen Properties was not able to startup.\n\nIf problem persist, please restart the application.", "Estimate Properties Using Aspen Properties", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                tbEstimate.Text = "Runing Aspen properties";
                m_AspenPropApp.RunAspenProperties();

                tbEstimate.Text = "Execute estimation";
                // Results are read only because the click handler sets m_bAspenPropertiesUsed
                // before calling this method.
                ExecuteEstimation();

                tbEstimate.Text = "Closing Aspen Properties";
            }
            catch (IOException ExceptIO)
            {
                tbEstimate.Text = "Error at Execute estimation";
                // Only IOException is caught here; ExecuteEstimation reports its own failures.
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError("Exception happen in Execute estimation.", ErrorLevel.SevereError, ExceptIO.Message, false, false, true);
            }
            finally
            {
                m_AspenPropApp.ShutdownApp();
            }
        }

        /// <summary>
        /// Get the Aspen Properties run path, located beside the materials database
        /// </summary>
        private string GetAspenPropertyRunId()
        {
            // Example: a database at D:\Work\mat.db gives root D:\, directory Work, and the run id
            // D:\Work\Bpprop.
            string MaterialDBPath = m_mManager.GetMaterialsDBPath();
            string fullPathName = "";
            string driver = "";
            string dir = "";
            string project = "";
            string ext = "";

            SplitPath(MaterialDBPath, out driver, out dir, out project, out ext);
            MakePath(out fullPathName, driver, dir, ASPENPROPFILE, "");
            
            return fullPathName;
        }

        /// <summary>
        /// Split string path in 4 strings > FullPath = Driver + Path + Filename + Extension 
        /// </summary>
        /// <param name="FullPath">The full path.</param>
        /// <param name="Driver">The driver.</param>
        /// <param name="CurDirectory">The cur directory.</param>
        /// <param name="Project">The project.</param>
        /// <param name="Extention">The extention.</param>
        private void SplitPath(string FullPath, out string Driver, out string CurDirectory, out string Project, out string Extention)
        {
            Driver = System.IO.Path.GetPathRoot(FullPath);

            // CurDirectory is the directory with its root text removed, e.g. D:\A\B\f.db gives
            // root D:\ and directory A\B.
            string currentDirectory = System.IO.Path.GetDirectoryName(FullPath);
            CurDirectory = currentDirectory.Replace(Driver, "");
            Project = System.IO.Path.GetFileNameWithoutExtension(FullPath);
            Extention = System.IO.Path.GetExtension(FullPath);
        }

        /// <summary>
        /// Make full path > FullPath = Driver + Path + Filename + Extension 
        /// </summary>
        /// <param name="FullPath">The full path.</param>
        /// <param name="Driver">The driver.</param>
        /// <param name="CurDirectory">The cur directory.</param>
        /// <param name="Project">The project.</param>
        /// <param name="Extention">The extention.</param>
        private void MakePath(out string FullPath, string Driver, string CurDirectory, string Project, string Extention)
        {            
            // Path.Combine rejoins root and directory, then a backslash, the file name and the
            // extension are appended; an empty extension yields a bare name.
            FullPath = Path.Combine(Driver, CurDirectory);
            FullPath = FullPath + @"\" + Project + Extention;
        }

        /// <summary>
        /// Check Input
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            bool bResult = true;
            int nGeneralGridRowNum = 0;
            int nFuncGroupGridRowNum = 0;

            // Component is required
            if (String.IsNullOrEmpty(txbComponent.Text))
            {
                // The component box is filled from the constructor's name, so this fails only when
                // that name was empty.
                string strError = m_ParentDlg.CulHelper.GetString("EstNoMaterial");
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strError, true, false, false);
                txbComponent.Focus();
                return false;
            }

            // iStep records which field was being parsed so the catch reports the right message: a
            // bad weight is reported as a missing weight, a bad boiling point as a temperature
            // error.
            int iStep = -1;
            try
            {
                iStep = 1;
                // Mol Weight
                if ( (String.IsNullOrEmpty(txtMolWeight.Text)) || (System.Convert.ToDouble(txtMolWeight.Text) < 0))
                {
                    // Negative weights are rejected; zero passes this check.
                    string strError = m_ParentDlg.CulHelper.GetString("EstNoMolWeight");
                    BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                        BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strError, true, false, false);
                    txtMolWeight.Focus();
                    return false;
                }

                iStep = 2;
                // Boiling Point
                if (!String.IsNullOrEmpty(txtBoilPoint.Text))
                {
                    // Parsed only to validate it; PrintMwTb parses it again when writing the file.
                    double dTmp = System.Convert.ToDouble(txtBoilPoint.Text);
                    // With no unit selected the cast gives null, and the exception lands in the
                    // catch as a temperature error.
                    string strUOM = (cmbTempUOM.SelectedItem as ComboBoxItem).Content.ToString();
                    if (String.IsNullOrEmpty(strUOM))
                    {
                        System.Windows.Forms.MessageBox.Show(m_ParentDlg.CulHelper.GetString("EstErrorTempUOM")
                            + "\n\nCurrent selection: " + strUOM,
                            "Pure Component Property Estimation", 
                            System.Windows.Forms.MessageBoxButtons.OK, 
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        cmbTempUOM.Focus();
                        return false;
                    }
                }
                
            }
            catch
            {
                if (iStep == 1)
                {
                    string strError = m_ParentDlg.CulHelper.GetString("EstNoMolWeight");
                    BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                        BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strError, true, false, false);
                    txtMolWeight.Focus();
                    return false;
                }
                else if (iStep == 2)
                {
                    string strError = m_ParentDlg.CulHelper.GetString("EstErrorTemp");
                    BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                        BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strError, true, false, false);
                    txtBoilPoint.Focus();
                    return false;
                }
            }
            
            // Each grid check reports its own message and returns its number of complete rows.
            nGeneralGridRowNum = CheckGeneralInput(ref bResult);
            if (!bResult)
                return false;

            nFuncGroupGridRowNum = CheckFuncGroupInput(ref bResult);
            if (!bResult)
                return false;

            // With neither bonds nor groups the error is reported, but the run still goes on when
            // a molecule is loaded.
            if ((nGeneralGridRowNum <= 0) && (nFuncGroupGridRowNum <= 0))
            {
                string strError = m_ParentDlg.CulHelper.GetString("EstDlgBothGeneralFuncGroupErrorMessage");
                
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strError, true, false, false);

                if (String.IsNullOrEmpty(m_strMolCompressedString))
                {
                    return false;
                }
            }

            // The formula check runs last and its result decides the outcome.
            bResult = CheckFormulaInput();

            return bResult;
        }

        /// <summary>
        /// Check whether there are any unmatched formula input for formula grid.
        /// </summary>
        /// <returns>True if all info provided, otherwise false.</returns>
        private bool CheckFormulaInput()
        {
            // Scans until the first fully empty row; rows after it are not checked. Rows with only
            // an atom or only a count are listed 1-based, e.g. "…message 2, 5.".
            int nRowNum = 0;
            List<int> lstUnMatch = new List<int>();
            foreach (DataRow row in m_FormulaSrc.Rows)
            {
                string strAtom = row[0].ToString();
                string strNum = row[1].ToString();
                if (IsEmpty(strAtom) && IsEmpty(strNum))
                {
                    break;
                }
                else if (IsEmpty(strAtom) || IsEmpty(strNum))
                {
                    lstUnMatch.Add(nRowNum + 1);
                } 

                nRowNum++;
            }

            if (lstUnMatch.Count > 0)
            {
                string strInfo = "";
                strInfo += m_ParentDlg.CulHelper.GetString("EstDlgFormulaErrorMessage");

                for (int i = 0; i < lstUnMatch.Count; i++)
                {
                    if (i == 0)
                    {
                        strInfo += " ";
                    }
                    else
                    {
                        strInfo += ", ";
                    }

                    strInfo += lstUnMatch[i].ToString();
                }

                strInfo += ".";
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strInfo, true, false, false);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Check Function Group Input
        /// </summary>
        /// <param name="Result">The result.</param>
        /// <returns></returns>
        private int CheckFuncGroupInput(ref bool Result)
        {
            // Returns the number of complete rows with an integer count; a non-integer count sets
            // Result false without a message of its own.
            Result = true;
            int nRetValue = 0;
            int nRowNum = 1;
            string strInfo = "";
            //lstUnmatch stores all error lines.
            List<int> lstUnMatch = new List<int>();

            foreach (DataRow row in m_FuncGroupSrc.Rows)
            {
                string strMethod = row[1].ToString();
                string strFuncGroup = row[2].ToString();
                string strNumOfOccr = row[3].ToString();

                // all function group empty.
                if (IsEmpty(strMethod) && IsEmpty(strFuncGroup) && IsEmpty(strNumOfOccr))
                {
                    break;
                }
                else if (IsEmpty(strMethod) || IsEmpty(strFuncGroup) || IsEmpty(strNumOfOccr))
                {
                    // Partly filled rows are collected, 1-based, for a single combined message.
                    lstUnMatch.Add(nRowNum);
                }
                else
                {
                    try
                    {
                        Convert.ToInt32(row[3]);
                        nRetValue += 1;
                    }
                    catch (FormatException)
                    {
                        Result = false;
                    }
                }

                nRowNum++;
            }

            if (lstUnMatch.Count > 0)
            {
                strInfo += m_ParentDlg.CulHelper.GetString("EstDlgFunctionGroupGridErrorMessage");
                for (int i = 0; i < lstUnMatch.Count; i++)
                {
                    if (i == 0)
                    {
                        strInfo += " ";
                    }
                    else
                    {
                        strInfo += ", ";
                    }
                    strInfo += lstUnMatch[i].ToString();
                }
                strInfo += ".";
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strInfo, true, false, false);
                Result = false;
            }
            return nRetValue;
        }

        /// <summary>
        /// Check Generate Input
        /// </summary>
        /// <param name="Result">The result.</param>
        /// <returns></returns>
        private int CheckGeneralInput(ref bool Result)
        {
            // Counts complete bond rows up to the first fully empty row; atom numbers are not
            // checked for integer format here.
            Result = true;
            int nRetValue = 0;
            int nRowNum = 1;
            string strInfo = "";
            List<int> lstUnMatch = new List<int>();

            foreach (DataRow row in m_GeneralSrc.Rows)
            {
                string strAtom1Num = row[1].ToString();
                string strAtom1Type = row[2].ToString();
                string strAtom2Num = row[3].ToString();
                string strAtom2Type = row[4].ToString();
                string strBondType = row[5].ToString();

                if (IsEmpty(strAtom1Num) && IsEmpty(strAtom1Type) && IsEmpty(strAtom2Num) && IsEmpty(strAtom2Type) && IsEmpty(strBondType))
                {
                    break;
                }
                else if (IsEmpty(strAtom1Num) || IsEmpty(strAtom1Type) || IsEmpty(strAtom2Num) || IsEmpty(strAtom2Type) || IsEmpty(strBondType))
                {
                    lstUnMatch.Add(nRowNum);
                }
                else
                {
                    nRetValue++;
                }

                nRowNum++;
            }

            if (lstUnMatch.Count > 0)
            {
                strInfo +=  m_ParentDlg.CulHelper.GetString("EstDlgGeneralGridErrorMessage");
                for (int i = 0; i < lstUnMatch.Count; i++)
                {
                    if (i == 0)
                    {
                        strInfo += " ";
                    }
                    else
                    {
                        strInfo += ", ";
                    }
                    strInfo += lstUnMatch[i].ToString();
                }
                strInfo += ".";
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                    BelneLia.BatchPlus.ErrorReporter.ErrorLevel.MediumError, strInfo, true, false, false);
                Result = false;
            }
            
            return nRetValue;
        }

        /// <summary>
        /// Write the Aspen Properties input file beside the materials database.
        /// </summary>
        /// <param name="CompId">The component id.</param>
        /// <param name="CompName">Name of the component.</param>
        private void WriteAspenPropertiesInputFile(long CompId, string CompName)
        {
            // The input file and its backup sit beside the materials database as ASPENPROPFILE
            // with the .aprinp and .aprbkp extensions.
            string strMaterialDBPath = m_mManager.GetMaterialsDBPath();
            string driver = "";
            string dir = "";
            string project = "";
            string ext = "";
            string strInputExt = ".aprinp";
            string strInputFile = "";
            string strBackupExt = ".aprbkp";
            string strBackupFile = "";

            SplitPath(strMaterialDBPath, out driver, out dir, out project, out ext);
            MakePath(out strInputFile, driver, dir, ASPENPROPFILE, strInputExt);
            MakePath(out strBackupFile, driver, dir, ASPENPROPFILE, strBackupExt);

            // Remove files of a previous run
            if (File.Exists(strInputFile))
            {
                // Files from a previous run are deleted first, so FileMode.CreateNew below does
                // not fail on an existing file.
                File.Delete(strInputFile);
            }
            if (File.Exists(strBackupFile))
            {
                File.Delete(strBackupFile);
            }

            FileStream InputStream = new FileStream(strInputFile, FileMode.CreateNew, FileAccess.ReadWrite);
            StreamWriter InputFile = new StreamWriter(InputStream);
            try
            {
                InputFile.WriteLine(";");
                string strDate = DateTime.Now.ToString("ddd") + " " + DateTime.Now.ToString("MMMM") + " " + DateTime.Now.ToString("dd") + ", " + DateTime.Now.Year.ToString() + " at " + DateTime.Now.ToString("hh:mm:ss tt");
                InputFile.WriteLine("; Input file generated by Aspen Batch Porcess Developer 38.0 on " + strDate);
                InputFile.WriteLine("; Filename: " + ASPENPROPFILE + ".aprinp, located in: " + driver + dir + "\\\\");
                InputFile.WriteLine(";");
                InputFile.WriteLine();
                InputFile.WriteLine("PCES ");
                string TheTitle = "Project: ";
                // The title uses the database file name without its extension.
                TheTitle += project;
                InputFile.WriteLine();
                InputFile.WriteLine("TITLE \"" + TheTitle + "\"");
                InputFile.WriteLine();
                InputFile.WriteLine("IN-UNITS SI");
                InputFile.WriteLine();
                InputFile.WriteLine("PROPERTY-REP PCES PROP-DATA DFMS ");
                InputFile.WriteLine();
                InputFile.WriteLine("DATABANKS PURE38 / INORGANIC / SOLIDS / ASPENPCD");
                InputFile.WriteLine();
                InputFile.WriteLine("PROP-SOURCES PURE38 / INORGANIC / SOLIDS / ASPENPCD");
                InputFile.WriteLine();
                InputFile.WriteLine("PROPERTIES IDEAL ");
                InputFile.WriteLine();
                InputFile.WriteLine("COMPONENTS");

                // AddComponent returns the alias used for the component everywhere in the file, and
                // GetAspenPropertiesData later gets the same alias through GetComponent.
                string strComp = m_AspenPropApp.AddComponent(CompId, ref CompName);
                InputFile.WriteLine("    \"" + strComp + "\"  *  \"" + strComp + "\"");
                InputFile.WriteLine();
                InputFile.WriteLine("ESTIMATE ALL");
                InputFile.WriteLine();
                InputFile.WriteLine("STRUCTURES ");

                // Structures are written before the weight and boiling point; PrintStructures adds its
                // own bond, group and PROP-DATA PURE-1 sections.
                PrintStructures(strComp, InputFile);
                PrintMwTb(strComp, InputFile);
            }
            finally
            {
                InputFile.Close();
                InputStream.Close();
            }

            // Cleared only after the file is fully written and closed.
            ErrEstimationDlg_atWriteInputFile = false;
        }

        /// <summary>
        /// Print molecular weight and boiling point data.
        /// </summary>
        /// <param name="strComp">The component alias.</param>
        /// <param name="PplusInputFile">The input file.</param>
        private void PrintMwTb(string strComp, StreamWriter PplusInputFile)
        {
            // The PROP-DATA PURE-2 header is written if either box has text, even when neither
            // value parses; each value line needs both text and a successful parse.
            if (!String.IsNullOrEmpty(txtBoilPoint.Text) || !String.IsNullOrEmpty(txtMolWeight.Text))
            {
                double dMolWeight = -1.0;
                // Parsed with the current culture and written with en-US formatting, so "1,5"
                // typed under a comma-decimal culture is written as 1.5.
                bool bMolWeight = double.TryParse(txtMolWeight.Text, out dMolWeight);
                double dBoilPoint = -1.0;
                bool bBoilPoint = double.TryParse(txtBoilPoint.Text, out dBoilPoint);

                PplusInputFile.WriteLine();
                PplusInputFile.WriteLine("PROP-DATA PURE-2");

                if (!String.IsNullOrEmpty(txtBoilPoint.Text) && bBoilPoint)
                {
                    // The boiling point carries the unit from the combo; the weight has no unit
                    // line.
                    PplusInputFile.WriteLine("    IN-UNITS SI TEMPERATURE=" + cmbTempUOM.Text);
                    PplusInputFile.WriteLine("    PROP-LIST TB");
                    PplusInputFile.WriteLine("    PVAL \"" + strComp + "\" " + dBoilPoint.ToString(new CultureInfo("en-US")));
                }

                if (!String.IsNullOrEmpty(txtMolWeight.Text) && bMolWeight)
                {
                    PplusInputFile.WriteLine("    PROP-LIST MW");
                    PplusInputFile.WriteLine("    PVAL \"" + strComp + "\" " + dMolWeight.ToString(new CultureInfo("en-US")));
                }
            }
        }

        /// <summary>
        /// Print general structure, functional groups and formula.
        /// </summary>
        /// <param name="strComp">The component alias.</param>
        /// <param name="PplusInputFile">The input file.</param>
        private void PrintStructures(string strComp, StreamWriter PplusInputFile)
        {
            string strValue = "";
            string strAtom1 = "";
            string strAtom2 = "";
            string strBond = "";
            bool bFirst = true;

            // General structure
            foreach (DataRow row in m_GeneralSrc.Rows)
            {
                // Bond rows are written until the first row with no atom 1 number. Example: row 1,
                // C, 2, O becomes "C1 O2" followed by the keyword GetBond returns for the row's
                // description; later rows follow a " /" and an indented new line.
                strValue = row[1].ToString();
                if (String.IsNullOrEmpty(strValue))
                {
                    break;
                }

                if (bFirst)
                {
                    PplusInputFile.Write("    STRUCTURES \"" + strComp + "\" ");
                }

                strAtom1 = row[2].ToString();
                strAtom1 += row[1].ToString();
                strAtom2 = row[4].ToString();
                strAtom2 += row[3].ToString();
                // GetBond maps the displayed description to the engine keyword; an unknown
                // description writes an empty keyword.
                strBond = GetBond(row[5].ToString());

                if (!bFirst)
                {
                    PplusInputFile.WriteLine(" /");
                    PplusInputFile.Write("                  ");
                }

                PplusInputFile.Write(strAtom1 + " " + strAtom2 + " " + strBond);
                bFirst = false;
            }
            PplusInputFile.WriteLine();

            // Functional groups
            bool bGroups = false;
            string strGroup = "";
            string strOccur = "";
            string strMethod = "";
            string strPrevMethod = "";
            bFirst = true;

            // Groups are written until the first row with no group; a method different from the
            // previous row opens a new line with its label in upper case, and consecutive rows of
            // the same method continue that line after " /".
            foreach (DataRow row in m_FuncGroupSrc.Rows)
            {
                strValue = row[2].ToString();
                if (IsEmpty(strValue))
                {
                    break;
                }

                bGroups = true;
                strMethod = row[1].ToString();
                // Any " Method" suffix is removed before the method object is looked up by its
                // description.
                strMethod = strMethod.Replace(" Method", "");
                strMethod = PPEstimateMethod.GetMethodObjByDesc(strMethod).MethodLabel;

                if (strMethod != strPrevMethod)
                {
                    bFirst = true;
                    PplusInputFile.WriteLine();
                }
                else
                {
                    bFirst = false;
                    PplusInputFile.WriteLine(" /");
                    PplusInputFile.Write("                  ");
                }

                if (bFirst)
                {
                    PplusInputFile.Write("    " + strMethod.ToUpper() + " \"" + strComp + "\" ");
                    bFirst = false;
                }

                strGroup = row[2].ToString();
                // Only the first five characters of the group text are used, with trailing spaces
                // trimmed.
                strGroup = strGroup.Substring(0, 5);
                strGroup = strGroup.TrimEnd(' ');
                strOccur = row[3].ToString();
                PplusInputFile.Write(strGroup + " " + strOccur);
                strPrevMethod = strMethod;
            }

            if (bGroups)
            {
                PplusInputFile.WriteLine();
            }

            // Formula, atomic numbers first and then number of atoms
            int nAtomNo = 0;
            string strAtom = "";
            string strNumber = "";
            int nCount = 0;

            // The first pass writes atomic numbers and the second the counts, on one PVAL line
            // split by " /"; both stop at the same incomplete or unknown row, so the lists match.
            // Example: if the table gives C 6 and O 8, rows C 2 and O 1 write 6 8 / 2 1.
            foreach (DataRow row in m_FormulaSrc.Rows)
            {
                strAtom = row[0].ToString();
                strNumber = row[1].ToString();
                nAtomNo = GetAtomNo(strAtom);
                if (IsEmpty(strAtom) || IsEmpty(strNumber) || nAtomNo == MISSING_INT)
                {
                    break;
                }

                if (nCount == 0)
                {
                    PplusInputFile.WriteLine();
                    PplusInputFile.WriteLine("PROP-DATA PURE-1");
                    PplusInputFile.WriteLine("    PROP-LIST      ATOMNO / NOATOM");
                    PplusInputFile.Write("    PVAL \"" + strComp + "\"");
                }

                PplusInputFile.Write(" " + nAtomNo);
                nCount++;
            }

            nCount = 0;
            foreach (DataRow row in m_FormulaSrc.Rows)
            {
                strAtom = row[0].ToString();
                strNumber = row[1].ToString();
                nAtomNo = GetAtomNo(strAtom);
                if (IsEmpty(strAtom) || IsEmpty(strNumber) || nAtomNo == MISSING_INT)
                {
                    break;
                }

                if (nCount == 0)
                {
                    PplusInputFile.Write(" /");
                }

                nCount++;
                PplusInputFile.Write(" " + strNumber);
            }
            PplusInputFile.WriteLine();
        }

        /// <summary>
        /// Get the atomic number of an atom symbol.
        /// </summary>
        /// <param name="strAtom">The atom symbol.</param>
        /// <returns>Atomic number, or MISSING_INT if not found.</returns>
        private int GetAtomNo(string strAtom)
        {
            // Same case-insensitive search as GetAtomLoc, but returns the atomic number of the
            // match.
            int i;
            string strTempAtom = "";

            for (i = 0; i < 107; i++)
            {
                strTempAtom = EstimateConstant.PPATOMLIST2[i].Atom;
                if (String.Compare(strAtom, strTempAtom, true) == 0)
                {
                    return EstimateConstant.PPATOMLIST2[i].AtomicNumber;
                }
            }

            return MISSING_INT;
        }

        /// <summary>
        /// Get the bond type for a bond description.
        /// </summary>
        /// <param name="bondDesc">The bond description.</param>
        /// <returns>The bond type, or an empty string.</returns>
        private string GetBond(string bondDesc)
        {
            // Case-insensitive match on the description; returns the keyword PrintStructures
            // writes, or an empty string.
            for (int i = 0; i < NBONDS; i++)
            {
                if (String.Compare(bondDesc, EstimateConstant.PPBONDLIST[i].Description, true) == 0)
                {
                    return EstimateConstant.PPBONDLIST[i].BondType;
                }
            }

            return "";
        }

        /// <summary>
        /// Get bond information from the molecule image control.
        /// </summary>
        private void GetMolecuarBondInfo(List<int> Atom1Num, List<int> Atom2Num, List<string> Atom1Symbol, List<string> Atom2Symbol, List<string> BondOrder)
        {
            // Fills five parallel lists, one entry per bond; each list is cleared before filling,
            // and nothing changes when no molecule is available.
            if (ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && m_hostImageControl != null && !String.IsNullOrEmpty(m_strMolCompressedString))
            {
                BondInfo bondInfo = m_hostImageControl.GetBondInfo();

                Atom1Num.Clear();
                foreach (long atomNum in bondInfo.atom1_num)
                {
                    // Atom numbers are narrowed from long to int.
                    Atom1Num.Add((int)atomNum);
                }

                Atom2Num.Clear();
                foreach (long atomNum in bondInfo.atom2_num)
                {
                    Atom2Num.Add((int)atomNum);
                }

                Atom1Symbol.Clear();
                foreach (string symbol in bondInfo.atom1_symbol)
                {
                    Atom1Symbol.Add(symbol);
                }

                Atom2Symbol.Clear();
                foreach (string symbol in bondInfo.atom2_symbol)
                {
                    Atom2Symbol.Add(symbol);
                }

                BondOrder.Clear();
                // Each bond order char is kept as a one-character string; GetGeneralStructure
                // converts its first char with Convert.ToInt32, which gives the char's numeric
                // code.
                foreach (char order in bondInfo.bond_order)
                {
                    BondOrder.Add(order.ToString());
                }
            }
        }

        /// <summary>
        /// Fill the formula grid with the atom information of the molecule image control.
        /// </summary>
        private void FillFormulaGridWithoutBondInfo()
        {
            int[] atomNumbers;
            string[] atomSymbols;

            // Writes the control's symbols and counts into the formula rows from the top, then
            // sorts them and enables the weight calculation.
            if (m_hostImageControl.GetAtomInformation(out atomNumbers, out atomSymbols))
            {
                for (int i = 0; i < atomSymbols.Length; i++)
                {
                    m_FormulaSrc.Rows[i][0] = atomSymbols[i];
                    m_FormulaSrc.Rows[i][1] = atomNumbers[i];
                }

                SortFormula();

                if (!btnCalMolWeight.IsEnabled)
                {
                    btnCalMolWeight.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Read dialog data back into the material manager.
        /// </summary>
        /// <param name="ReadAllProps">Whether all properties are read, otherwise only the checked ones.</param>
        private void ReadData(bool ReadAllProps)
        {
            // The four dictionaries are filled together, so the properties dictionary alone
            // decides whether this component needs new empty entries in all four.
            if (!m_mManager.EstimateProperties.ContainsKey(m_lSelCompId))
            {
                m_mManager.EstimateInformation.Add(m_lSelCompId, new EstInformationData());
                m_mManager.EstimateGeneralStructure.Add(m_lSelCompId, new List<EstStructureGeneralData>());
                m_mManager.EstimateGroupStructure.Add(m_lSelCompId, new List<EstStructureGroupsData>());
                m_mManager.EstimateProperties.Add(m_lSelCompId, new EstPropertyData());
            }

            // Estimate information
            EstInformationData estimate = m_mManager.EstimateInformation[m_lSelCompId];
            estimate.ID = m_lSelCompId;
            estimate.Componnet = m_strComponentName;

            // An empty molecule string is stored as null rather than as an empty string.
            if (!String.IsNullOrEmpty(m_strMolCompressedString))
            {
                estimate.CompressMolfile = m_strMolCompressedString;
            }
            else
            {
                estimate.CompressMolfile = null;
            }

            if (!String.IsNullOrEmpty(txtMolWeight.Text))
            {
                // The weight and boiling point are converted with the current culture, matching
                // how FillDataIn displayed them.
                estimate.MW = Convert.ToDouble(txtMolWeight.Text);
            }
            else
            {
                estimate.MW = null;
            }

            // A blank boiling point clears both the value and its unit.
            if (String.IsNullOrEmpty(txtBoilPoint.Text))
            {
                estimate.TB = null;
                estimate.tb_UOM = null;
            }
            else
            {
                estimate.TB = Convert.ToDouble(txtBoilPoint.Text);
                estimate.tb_UOM = cmbTempUOM.Text;
            }

            // Formula rows map one to one onto the ten array slots; a row missing either cell
            // stores null and 0, which FillDataIn shows as blank.
            for (int i = 0; i < m_FormulaSrc.Rows.Count; i++)
            {
                if (!String.IsNullOrEmpty(m_FormulaSrc.Rows[i][0].ToString()) && !String.IsNullOrEmpty(m_FormulaSrc.Rows[i][1].ToString()))
                {
                    estimate.ATOMOArray[i] = m_FormulaSrc.Rows[i][0].ToString();
                    estimate.NOATOMArray[i] = Convert.ToDouble(m_FormulaSrc.Rows[i][1]);
                }
                else
                {
                    estimate.ATOMOArray[i] = null;
                    estimate.NOATOMArray[i] = 0.0;
                }
            }

            // General structure
            m_mManager.EstimateGeneralStructure[m_lSelCompId].Clear();
            List<EstStructureGeneralData> lstGeneral = m_mManager.EstimateGeneralStructure[m_lSelCompId];
            foreach (DataRow row in m_GeneralSrc.Rows)
            {
                EstStructureGeneralData general = new EstStructureGeneralData();
                if (IsEmpty(row[1].ToString()) || IsEmpty(row[2].ToString()) || IsEmpty(row[3].ToString()) || IsEmpty(row[4].ToString()))
                {
                    break;
                }
                if (IsEmpty(row[5].ToString()))
                {
                    break;
                }

                // Atom numbers are stored as 16-bit integers.
                general.ATOMNUMArray[0] = Convert.ToInt16(row[1]);
                general.ATOMNUMArray[1] = Convert.ToInt16(row[3]);
                general.ATOMTYPEArray[0] = row[2].ToString();
                general.ATOMTYPEArray[1] = row[4].ToString();
                general.BondType = row[5].ToString();
                general.ID = m_lSelCompId;
                lstGeneral.Add(general);
            }

            // Function groups
            m_mManager.EstimateGroupStructure[m_lSelCompId].Clear();
            List<EstStructureGroupsData> lstGroup = m_mManager.EstimateGroupStructure[m_lSelCompId];
            foreach (DataRow row in m_FuncGroupSrc.Rows)
            {
                EstStructureGroupsData group = new EstStructureGroupsData();
                if (IsEmpty(row[1].ToString()) || IsEmpty(row[2].ToString()))
                {
                    break;
                }
                if (IsEmpty(row[3].ToString()))
                {
                    break;
                }

                group.ID = m_lSelCompId;
                group.Method = row[1].ToString();
                group.Group = row[2].ToString().TrimEnd('\t');
                try
                {
                    // A non-integer count leaves Noccur at its default and the group is still
                    // stored.
                    group.Noccur = Convert.ToInt16(row[3]);
                }
                catch (FormatException)
                {
                }
                lstGroup.Add(group);
            }

            // Estimated properties
            EstPropertyData property = m_mManager.EstimateProperties[m_lSelCompId];
            // Results are rebuilt from the grid: after an estimate (ReadAllProps true) every
            // painted record is kept, from the import button only checked records and their
            // children.
            property.ResultRecords.Clear();
            ReadCheckedProperties(ref property, ReadAllProps);

            if (!String.IsNullOrEmpty(txtEstimateHistory.Text))
            {
                // Overwrites the history that ReadCheckedProperties set from m_strHistory with the
                // text box contents, or null when the box is empty.
                property.History = txtEstimateHistory.Text;
            }
            else
            {
                property.History = null;
            }
        }

        /// <summary>
        /// Read the checked properties of the estimate grid, with their non-primary properties.
        /// </summary>
        /// <param name="prop">Property data to fill.</param>
        /// <param name="ReadAllProps">Whether all properties are read, otherwise only the checked ones.</param>
        private void ReadCheckedProperties(ref EstPropertyData prop, bool ReadAllProps)
        {
            prop.ID = m_lSelCompId;
            prop.History = m_strHistory;

            string strScalar = m_ParentDlg.CulHelper.GetString("EstPropScalarProp");
            string strTempDepd = m_ParentDlg.CulHelper.GetString("EstPropTempDepdProp");

            // Walks the records in order; only rows that carry a record tag, that is painted
            // results, are read.
            for (int nRow = 0; nRow < dgvEstimateProp.Records.Count; nRow++)
            {
                DataRow row = m_EstimateResultSrc.Rows[nRow];
                if (dgvEstimateProp.Records[nRow].Tag != null && row[0] != null)
                {
                    try
                    {
                        bool bChecked = false;
                        // A check cell never touched holds DBNull and counts as unchecked.
                        if (row[0] != DBNull.Value)
                        {
                            bChecked = Convert.ToBoolean(row[0]);
                        }

                        if ((bChecked || ReadAllProps) && strScalar != row[1].ToString() && strTempDepd != row[1].ToString())
                        {
                            EstPropResultTblRecord rec = dgvEstimateProp.Records[nRow].Tag as EstPropResultTblRecord;
                            List<EstPropResultTblRecord> lstSubRecords = new List<EstPropResultTblRecord>();
                            int nSubCount = 0;

                            EstPropResultTblRecord nextRec = null;
                            // A following child is looked at only when at least two more records
                            // follow; the children of a primary are the consecutive non-primary
                            // tagged rows after it, up to the next primary or header.
                            if (nRow < dgvEstimateProp.Records.Count - 2)
                            {
                                nextRec = dgvEstimateProp.Records[nRow + 1].Tag as EstPropResultTblRecord;
                            }

                            // Collect the non-primary properties following this one
                            if (nextRec != null && !nextRec.IsPrimary && strScalar != m_EstimateResultSrc.Rows[nRow + 1][1].ToString() && strTempDepd != m_EstimateResultSrc.Rows[nRow + 1][1].ToString())
                            {
                                // nSubCount ends as the number of children collected; the
                                // decrement undoes the count of the row that stopped the run.
                                // Example: children at rows 5 and 6 after row 4 and a primary at 7
                                // give nSubCount 2.
                                for (nSubCount = 1; nRow + nSubCount < dgvEstimateProp.Records.Count; nSubCount++)
                                {
                                    int nSubRow = nRow + nSubCount;
                                    EstPropResultTblRecord subRec = dgvEstimateProp.Records[nSubRow].Tag as EstPropResultTblRecord;
                                    if (subRec != null && !subRec.IsPrimary && strScalar != m_EstimateResultSrc.Rows[nSubRow][1].ToString() && strTempDepd != m_EstimateResultSrc.Rows[nSubRow][1].ToString())
                                    {
                                        lstSubRecords.Add(subRec);
                                    }
                                    else
                                    {
                                        nSubCount--;
                                        break;
                                    }
                                }
                            }

                            // Records without a transform id (PurePropId -1) are stored only when
                            // everything is read; children follow their parent's check even if
                            // their own check is empty.
                            if (rec.PurePropId != -1 || ReadAllProps)
                            {
                                prop.ResultRecords.Add(rec);
                            }

                            foreach (EstPropResultTblRecord subRec in lstSubRecords)
                            {
                                if (subRec.PurePropId != -1 || ReadAllProps)
                                {
                                    prop.ResultRecords.Add(subRec);
                                }
                            }

                            lstSubRecords.Clear();
                            // Skips past the children just handled so they are not read again as
                            // separate rows.
                            nRow += nSubCount;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one row is reported and the loop moves on to the next row.
                        BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError("Exception throw in Read check properties", ErrorLevel.SevereError, ex.Message, false, true, true);
                    }
                }
            }
        }

        private void SetDataIntoProp(ref double? DoubVal, ref string Method, object GridVal, object GridMethod)
        {
            DoubVal = Convert.ToDouble(GridVal);
            Method = GridMethod.ToString();
        }

        private void SetDataIntoProp(ref double? DoubVal, ref string UOM, ref string Method, object GridVal, object GridUOM, object GridMethod)
        {
            DoubVal = Convert.ToDouble(GridVal);
            UOM = GridUOM.ToString();
            Method = GridMethod.ToString();
        }

        /// <summary>
        /// Read the estimation results from Aspen Properties.
        /// </summary>
        private void ExecuteEstimation()
        {
            // Both readers set StatusOperation on success; a failure is written to the error
            // report and shown to the user with the report location.
            if (m_bAspenPropertiesUsed)
            {
                try
                {
                    GetAspenPropertiesData();
                    RelateDBColumnAndAPEDRecords();
                }
                catch (Exception ex)
                {
                    tbEstimate.Text = "Execute Estimation fail";
                    string strError = ex.ToString();
                    BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError("EstimateProperties execute estimation.", ErrorLevel.SevereError, strError, false, false, true);
                    System.Windows.Forms.MessageBox.Show("AspenProperties was not able to be executed. If problem persist, please restart the application.\n\nMore details at: " + BelneLia.BatchPlus.ErrorReporter.ErrorReporter.Path, "Pure Component Property Estimation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Relate the estimated records with the database columns of the known results.
        /// </summary>
        private void RelateDBColumnAndAPEDRecords()
        {
            // Uses the EstPropertyData that PaintDataFromDB stored in the grid's Tag, so it must
            // run after GetAspenPropertiesData. Each record takes the column mapping and the
            // primary and temperature flags of the first known result whose description (leading
            // spaces ignored) or parameter name matches case-insensitively.
            foreach (EstPropResultTblRecord rec in (dgvEstimateProp.Tag as EstPropertyData).ResultRecords)
            {
                foreach (EstPropResultTblRecord dbRec in m_mManager.ESTPORPRESULTSLST())
                {
                    string strDesc = "";
                    string strDbDesc = "";
                    string strName = "";
                    string strDbName = "";

                    strDesc = rec.Header.Description.TrimStart(' ');
                    strDbDesc = dbRec.Header.Description.TrimStart(' ');
                    strName = rec.Header.PropName;
                    strDbName = dbRec.Header.PropName;

                    if ((!String.IsNullOrEmpty(strDesc) && !String.IsNullOrEmpty(strDbDesc) && String.Compare(strDesc, strDbDesc, true) == 0)
                        || (!String.IsNullOrEmpty(strName) && !String.IsNullOrEmpty(strDbName) && String.Compare(strName, strDbName, true) == 0))
                    {
                        // These are the same objects tagged on the grid rows, so ReadData stores
                        // them with the columns set here.
                        rec.MethodCol = dbRec.MethodCol;
                        rec.UOMCol = dbRec.UOMCol;
                        rec.UOM2Col = dbRec.UOM2Col;
                        rec.ValCol = dbRec.ValCol;

                        if (rec.IsPrimary != dbRec.IsPrimary)
                        {
                            rec.IsPrimary = dbRec.IsPrimary;
                        }

                        if (rec.IsTempDepd != dbRec.IsTempDepd)
                        {
                            rec.IsTempDepd = dbRec.IsTempDepd;
                        }
                        break;
                    }
                }
            }

            StatusOperation = true;
        }

        /// <summary>
        /// Read the estimation output of Aspen Properties, paint it and load the run history.
        /// </summary>
        private void GetAspenPropertiesData()
        {
            // Builds a fresh result set from two groups of five parallel output columns (scalar,
            // then temperature-dependent), each read by element position; the five columns of a
            // group must have the same number of elements.
            EstPropertyData estData = new EstPropertyData();
            estData.ID = m_lSelCompId;

            int nIndex = 0;
            int nTotalItem = 0;
            long lBasePropId = -1;

            IHNode outputNode = null;
            IHNode node = null;
            IHNodeCol colPropName = null;
            IHNodeCol colParaName = null;
            IHNodeCol colValue = null;
            IHNodeCol colUnit = null;
            IHNodeCol colMethod = null;

            string strPath = "Data\\Properties\\Estimation\\Estimate\\Output";
            // No output node means nothing was estimated: the grid is repainted with no results
            // and the history is cleared.
            outputNode = m_AspenPropApp.GetNodeFromPath(strPath);
            if (outputNode == null)
            {
                PaintDataFromDB(estData);
                txtEstimateHistory.Clear();
                return;
            }

            // objEmpty and objForce fill the node indexer's and get_Value's extra arguments;
            // objIndex later holds the boxed element position.
            object objIndex = new object();
            object objEmpty = new object();
            object objForce = new object();
            object objValue = new object();

            // The alias is upper-cased before being used in the output node paths.
            string strComp = m_AspenPropApp.GetComponent(m_lSelCompId);
            strComp = strComp.ToUpper();

            // Scalar properties
            strPath = "PROPNAME\\" + strComp;
            node = m_AspenPropApp.GetNode(outputNode, strPath);
            // The scalar group is read only when its property-name node exists; its other four
            // nodes are then used without null checks.
            if (node != null)
            {
                colPropName = node.Elements;
                node = null;

                strPath = "PARANAME\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colParaName = node.Elements;
                node = null;

                strPath = "ESTVALUE\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colValue = node.Elements;
                node = null;

                strPath = "VAR_UNIT\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colUnit = node.Elements;
                node = null;

                strPath = "ESTMETHOD2\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colMethod = node.Elements;
                node = null;

                nIndex = 0;
                bool bPrimary = true;
                foreach (IHNode element in colPropName)
                {
                    string strDesc = "";
                    string strParaName = "";
                    string strValue = "";
                    string strUnit = "";
                    string strMethod = "";
                    EstPropResultTblHeader header = new EstPropResultTblHeader();
                    EstPropResultTblRecord rec = new EstPropResultTblRecord();

                    objIndex = nIndex;
                    nIndex++;

                    node = colPropName[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    strDesc = objValue.ToString();
                    header.Description = strDesc;

                    node = colParaName[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strParaName = objValue.ToString();
                    }
                    // Parameter names longer than 16 characters are blanked, which makes the row
                    // count as unnamed in the primary logic below.
                    if (strParaName.Length > 16)
                    {
                        strParaName = "";
                    }
                    header.PropName = strParaName;
                    rec.Header = header;

                    // A named parameter is always primary; the first unnamed row at the start or
                    // after a named one is also primary, and further unnamed rows are children.
                    // Example: names "A", "", "", "B" give primary, primary, child, primary.
                    if (bPrimary && String.IsNullOrEmpty(strParaName))
                    {
                        rec.IsPrimary = true;
                        bPrimary = false;
                    }
                    else if (!bPrimary && String.IsNullOrEmpty(strParaName))
                    {
                        rec.IsPrimary = false;
                    }
                    else
                    {
                        rec.IsPrimary = true;
                        bPrimary = true;
                    }

                    // Sets PurePropId; nTotalItem and lBasePropId carry the element counter from
                    // row to row within the scalar group.
                    GetApedPropId(header.PropName, rec, ref nTotalItem, ref lBasePropId);

                    node = colValue[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strValue = objValue.ToString();
                    }
                    rec.Value = strValue;

                    node = colUnit[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strUnit = objValue.ToString();
                        // Trailing spaces are trimmed from the unit text.
                        strUnit = strUnit.TrimEnd(' ');
                    }
                    rec.UOM = strUnit;

                    node = colMethod[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strMethod = objValue.ToString();
                    }
                    rec.Method = strMethod;

                    node = null;
                    estData.ResultRecords.Add(rec);
                }

                colPropName = null;
                colParaName = null;
                colValue = null;
                colUnit = null;
                colMethod = null;
            }

            // Temperature dependent properties
            int nElement = 1;
            string strBaseName = "";

            strPath = "PROPNAME2\\" + strComp;
            node = m_AspenPropApp.GetNode(outputNode, strPath);
            if (node != null)
            {
                colPropName = node.Elements;
                node = null;
                // The element counters restart for the temperature-dependent group.
                nTotalItem = 0;
                lBasePropId = -1;

                strPath = "PARANAME2\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colParaName = node.Elements;
                node = null;

                strPath = "ESTVALUE2\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colValue = node.Elements;
                node = null;

                strPath = "VAR_UNIT2\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colUnit = node.Elements;
                node = null;

                strPath = "ESTMETHOD3\\" + strComp;
                node = m_AspenPropApp.GetNode(outputNode, strPath);
                colMethod = node.Elements;
                node = null;

                nIndex = 0;
                foreach (IHNode element in colPropName)
                {
                    EstPropResultTblHeader header = new EstPropResultTblHeader();
                    EstPropResultTblRecord rec = new EstPropResultTblRecord();
                    // Marks the record so PaintDataFromDB places it after the
                    // temperature-dependent header.
                    rec.IsTempDepd = true;

                    objIndex = nIndex;
                    nIndex++;

                    string strDesc = "";
                    string strParaName = "";
                    string strValue = "";
                    string strUnit = "";
                    string strMethod = "";

                    node = colPropName[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strDesc = objValue.ToString();
                    }
                    header.Description = strDesc;

                    node = colParaName[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strParaName = objValue.ToString();
                    }
                    if (strParaName.Length > 16)
                    {
                        strParaName = "";
                    }

                    // Elements of a parameter are named by the parameter and their position
                    if (!IsEmpty(strParaName))
                    {
                        // Example: names "K", "", "" become K(1), K(2), K(3); an unnamed first row
                        // becomes "(2)" because the counter starts at 1 with an empty base name.
                        nElement = 1;
                        strBaseName = strParaName;
                    }
                    else
                    {
                        nElement++;
                    }
                    strParaName = strBaseName + "(" + nElement.ToString() + ")";

                    header.PropName = strParaName;
                    rec.Header = header;

                    // GetApedPropId strips the "(n)" suffix before its lookup, so consecutive
                    // elements of one parameter get consecutive ids.
                    GetApedPropId(header.PropName, rec, ref nTotalItem, ref lBasePropId);

                    node = colValue[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strValue = objValue.ToString();
                    }
                    rec.Value = strValue;

                    node = colUnit[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strUnit = objValue.ToString();
                        strUnit = strUnit.TrimEnd();
                    }

                    // Two comma-separated units mark a two-unit record; the second part keeps any
                    // space that followed the comma in the output text.
                    string[] arrUnits = strUnit.Split(',');
                    if (!String.IsNullOrEmpty(arrUnits[0]))
                    {
                        rec.UOM = arrUnits[0];
                    }
                    if (arrUnits.GetLength(0) > 1 && !String.IsNullOrEmpty(arrUnits[1]))
                    {
                        rec.IsDoubUOM = true;
                        rec.UOM2 = arrUnits[1];
                    }

                    node = colMethod[objIndex, objEmpty, objEmpty, objEmpty, objEmpty];
                    objValue = node.get_Value(objForce);
                    if (objValue != null)
                    {
                        strMethod = objValue.ToString();
                    }
                    rec.Method = strMethod;
                    // A row without a method is never primary; otherwise IsPrimary keeps its
                    // default value.
                    if (String.IsNullOrEmpty(strMethod))
                    {
                        rec.IsPrimary = false;
                    }

                    node = null;
                    estData.ResultRecords.Add(rec);
                }

                colPropName = null;
                colParaName = null;
                colValue = null;
                colUnit = null;
                colMethod = null;
            }

            outputNode = null;

            // The click handler reset the results table beforehand, so these rows go below two
            // fresh header rows.
            PaintDataFromDB(estData);
            txtEstimateHistory.Clear();
            txtEstimateHistory.Text = m_ParentDlg.CulHelper.GetString("EstPropEstCompleted");

            // Read the run history
            FileStream HistoryStream = new FileStream(m_prjOwner.Path + m_AspenPropApp.GetRunID() + ".aprhis", FileMode.Open, FileAccess.Read);
            StreamReader HistoryReader = new StreamReader(HistoryStream);
            string strLine = "";
            string strHistory = "";
            bool bFound = false;

            // Copies the lines after the first line containing the translation marker; a line
            // containing the skip marker is dropped together with the two lines after it.
            while (!HistoryReader.EndOfStream)
            {
                strLine = HistoryReader.ReadLine();
                if (strLine.Contains(m_ParentDlg.CulHelper.GetFormattedString("EstInputTransMsg", string.Empty)))
                {
                    bFound = true;
                }
                else if (bFound)
                {
                    if (strLine.Contains(m_ParentDlg.CulHelper.GetString("EstTotalLineSkipToRunClass")))
                    {
                        HistoryReader.ReadLine();
                        HistoryReader.ReadLine();
                    }
                    else
                    {
                        strHistory = strHistory + strLine + "\r\n";
                    }
                }
            }

            // When nothing follows the marker, only the completion message is shown.
            if (IsEmpty(strHistory))
            {
                HistoryStream.Close();
                HistoryReader.Close();
                return;
            }

            string strTrimmed = strHistory.TrimEnd();
            txtEstimateHistory.Text += "\r\n";
            txtEstimateHistory.Text += "\r\n";
            txtEstimateHistory.Text += m_ParentDlg.CulHelper.GetString("EstAspRunHistory");
            // When the copied lines are only whitespace, the no-errors message is appended after
            // them.
            if (IsEmpty(strTrimmed))
            {
                strHistory += m_ParentDlg.CulHelper.GetString("EstNoErrWarningRunHistory");
            }
            txtEstimateHistory.Text += strHistory;

            HistoryStream.Close();
            HistoryReader.Close();

            StatusOperation = true;
        }

        /// <summary>
        /// Set the pure property id of a record from the transform table.
        /// </summary>
        /// <param name="PropName">The property name.</param>
        /// <param name="PropRec">The record to set.</param>
        /// <param name="totalItem">Elements left of the current property.</param>
        /// <param name="basePropId">Property id of the current element.</param>
        private void GetApedPropId(string PropName, EstPropResultTblRecord PropRec, ref int totalItem, ref long basePropId)
        {
            // Strips any element suffix before the lookup, e.g. "K(2)" becomes "K".
            if (PropName.Contains('('))
            {
                PropName = PropName.Remove(PropName.IndexOf('('));
            }

            APEDTransformData transform = APEDTransformData.GetTransformObjByName(PropName, m_sdTransformInfo);
            long lPropId = -1;

            // A transform starts a new run only when fewer than two elements remain; the run's
            // rows get the transform's id and then the following ids. Example: id 40 with 3
            // elements gives 40, 41, 42; a next row with no transform gets -1 and resets the
            // counters.
            if (!String.IsNullOrEmpty(transform.strPropertyName) && totalItem < 2)
            {
                totalItem = transform.nElementNumber;
                basePropId = transform.lPropertyId;
                lPropId = basePropId;
            }
            else if (totalItem > 1)
            {
                basePropId = basePropId + 1;
                lPropId = basePropId;
                totalItem = totalItem - 1;
            }

            PropRec.PurePropId = lPropId;

            if (lPropId == -1)
            {
                totalItem = 0;
                basePropId = -1;
            }
        }

        /// <summary>
        /// Fill the general structure grid from the bonds of the molecule image control.
        /// </summary>
        private void GetGeneralStructure()
        {
            // Implied carbons from hand-entered bond types are zeroed because the bonds are about
            // to be replaced with the control's own.
            for (int i = 0; i < MAX_ROWS; i++)
            {
                m_iExtraCarbon[i] = 0;
            }

            // Needs at least one bond; with none the bond grid keeps its contents.
            if (GetMolecularBondNum() >= 1)
            {
                int nRow = 0;
                int i = 0;
                ClearGeneralStructureGrid();
                int nBondOrder = -1;
                string strBond = "";

                List<int> lstAtom1Num = new List<int>();
                List<int> lstAtom2Num = new List<int>();
                List<string> lstAtom1Symbol = new List<string>();
                List<string> lstAtom2Symbol = new List<string>();
                List<string> lstBondOrder = new List<string>();
                List<int> lstSkippedAtoms = new List<int>();

                m_nFreeRadicals = 0;
                GetMolecuarBondInfo(lstAtom1Num, lstAtom2Num, lstAtom1Symbol, lstAtom2Symbol, lstBondOrder);
                // Skipped atoms (hydrogen and '*') are gathered first so the remaining atoms can
                // be renumbered without gaps.
                FillSkippedAtomInfo(lstAtom1Num, lstAtom2Num, lstAtom1Symbol, lstAtom2Symbol, lstSkippedAtoms);

                int nBonds = lstAtom1Num.Count;
                int nSkipped = 0;

                for (i = 0; i < nBonds; i++)
                {
                    // Kept bonds are packed into consecutive rows; a bond touching a skipped atom
                    // gets no row. Example: C1–H2 and C1–C3 give one row, 1 C – 2 C.
                    nRow = i - nSkipped;
                    if (IsSkippedAtom(lstAtom1Symbol[i]) > 0 || IsSkippedAtom(lstAtom2Symbol[i]) > 0)
                    {
                        nSkipped++;
                    }
                    else
                    {
                        lstAtom1Num[i] = GetAtomNoAfterSkips(lstAtom1Num[i], lstSkippedAtoms);
                        lstAtom2Num[i] = GetAtomNoAfterSkips(lstAtom2Num[i], lstSkippedAtoms);

                        m_GeneralSrc.DefaultView[nRow][1] = lstAtom1Num[i].ToString();
                        m_GeneralSrc.DefaultView[nRow][2] = lstAtom1Symbol[i];
                        m_GeneralSrc.DefaultView[nRow][3] = lstAtom2Num[i].ToString();
                        m_GeneralSrc.DefaultView[nRow][4] = lstAtom2Symbol[i];

                        // The switch compares the char's numeric code (1 to 7 and 99) with
                        // PPBONDLIST entries 0 to 7; any other code leaves the bond cell empty.
                        nBondOrder = Convert.ToInt32(lstBondOrder[i].ToCharArray()[0]);
                        strBond = "";
                        switch (nBondOrder)
                        {
                            case 1:
                                strBond = EstimateConstant.PPBONDLIST[0].Description;
                                break;
                            case 2:
                                strBond = EstimateConstant.PPBONDLIST[1].Description;
                                break;
                            case 3:
                                strBond = EstimateConstant.PPBONDLIST[2].Description;
                                break;
                            case 4:
                                strBond = EstimateConstant.PPBONDLIST[3].Description;
                                break;
                            case 5:
                                strBond = EstimateConstant.PPBONDLIST[4].Description;
                                break;
                            case 6:
                                strBond = EstimateConstant.PPBONDLIST[5].Description;
                                break;
                            case 7:
                                strBond = EstimateConstant.PPBONDLIST[6].Description;
                                break;
                            case 99:
                                strBond = EstimateConstant.PPBONDLIST[7].Description;
                                break;
                        }
                        m_GeneralSrc.DefaultView[nRow][5] = strBond;
                    }
                }
            }

            // The formula is then filled from the control's atom list, even when no bond rows were
            // written.
            if (ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && m_hostImageControl != null && !String.IsNullOrEmpty(m_strMolCompressedString))
            {
                FillFormulaGridWithoutBondInfo();
            }
        }

        /// <summary>
        /// Load the selected molecule file into a new molecule image control.
        /// </summary>
        private void MolImageLoad()
        {
            // Always builds a new control instead of reusing the old one; the file text is
            // compressed by the unmanaged layer and loaded through the compressed string.
            if (ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment)
            {
                gridMolImg.Children.Clear();
                m_strImgCtrlName = "Est_Mole_Image" + BelneLia.BatchPlus.ApplicationABPD.UniqueID.GetGloballyUniqueID().ToString();
                m_hostImageControl = new ABPDMoleculeHostedImageControl(m_strImgCtrlName);
                gridMolImg.Children.Add(m_hostImageControl);
                m_hostImageControl.FileName = m_strMolImgPath;

                try
                {
                    // A failure to read or compress the file is reported and returns at once,
                    // leaving the new empty control in the grid.
                    string strCompressed = ABPDUnmanagedAccessManager.Compress(File.ReadAllText(m_strMolImgPath));
                    if (!String.IsNullOrEmpty(strCompressed))
                    {
                        m_hostImageControl.CompressedString = strCompressed;
                        m_hostImageControl.LoadCompressedString();
                        m_strMolCompressedString = m_hostImageControl.CompressedString;
                    }
                    else
                    {
                        // An empty compressed result is reported as a bad molecule file and the
                        // molecule string is not replaced.
                        BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                            ErrorLevel.MediumError, m_ParentDlg.CulHelper.GetString("BadMolFile"), true, false, false);
                    }
                }
                catch
                {
                    BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(m_ParentDlg.CulHelper.GetString("MaterialDialog"),
                        ErrorLevel.MediumError, m_ParentDlg.CulHelper.GetString("BadMolFile"), true, false, false);
                    return;
                }

                gridMolImg.Visibility = Visibility.Hidden;
                gridMolImg.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Fill the function group grid by estimation method.
        /// </summary>
        private void GetFuncStructure()
        {
            List<string> lstGroups = new List<string>();
            string strMethod = "";
            int i = 0;

            if (GetMolecularBondNum() > 0)
            {
                for (i = 0; i < 19; i++)
                {
                    strMethod = EstimateConstant.PPEstMethods[i].MethodDesc + " Method";

                    if (lstGroups.Count > 0)
                    {
                        ClearFunctionGrid();
                    }

                    int nGroups = 0;
                    int nOccur = 0;
                    for (int j = 0; j < lstGroups.Count; j++)
                    {
                        nGroups++;
                        nOccur = 1;
                        for (int k = 1; k <= lstGroups.Count; k++)
                        {
                            string strGroup = m_FuncGroupSrc.Rows[k][2].ToString();
                            string strOccur = m_FuncGroupSrc.Rows[k][3].ToString();
                            if (String.Compare(strGroup, lstGroups[j], true) == 0)
                            {
                                nOccur += Convert.ToInt32(strOccur);
                                nGroups--;
                                break;
                            }
                        }

                        if (j >= m_FuncGroupSrc.Rows.Count)
                        {
                            m_FuncGroupSrc.Rows.Add(new Object[] { j + 1, "", "", "" });
                        }

                        m_FuncGroupSrc.Rows[j][1] = strMethod;
                        m_FuncGroupSrc.Rows[j][2] = lstGroups[j];
                        m_FuncGroupSrc.Rows[j][3] = nOccur;
                    }
                }
            }
        }

        /// <summary>
        /// Sort the formula grid by the periodic atom list.
        /// </summary>
        private void SortFormula()
        {
            // Orders formula rows by each atom's position in the first 107 PPATOMLIST2 entries;
            // each atom type is taken once, from its first matching row, and rows whose atom is
            // not in the list are dropped.
            List<string> lstAtom = new List<string>();
            List<string> lstNumber = new List<string>();

            for (int i = 0; i < 107; i++)
            {
                foreach (DataRow row in m_FormulaSrc.Rows)
                {
                    string strAtom = row[0].ToString();
                    string strNumber = row[1].ToString();
                    if (String.Compare(strAtom, EstimateConstant.PPATOMLIST2[i].Atom, true) == 0)
                    {
                        lstAtom.Add(strAtom);
                        lstNumber.Add(strNumber);
                        break;
                    }
                }
            }

            // The grid is cleared and refilled from the top, so gaps between filled rows
            // disappear.
            ClearFormulaGrid();

            for (int i = 0; i < lstAtom.Count; i++)
            {
                m_FormulaSrc.Rows[i][0] = lstAtom[i];
                m_FormulaSrc.Rows[i][1] = lstNumber[i];
            }
        }

        /// <summary>
        /// Set the atom type of an edited atom number from another row with the same number.
        /// </summary>
        /// <param name="nRow">The row.</param>
        /// <param name="nCol">The col.</param>
        /// <param name="strNumber">The atom number.</param>
        private void SetAtomCells(int nRow, int nCol, string strNumber)
        {
            // When an atom number is typed, the type is copied from another endpoint with the same
            // number, so each number keeps one type. Example: typing 2 in row 3 while row 1 has
            // atom 2 as O fills O into row 3's type cell.
            bool bFound = false;
            string strAtom = "";
            int nSkip = 0;
            string strValue = "";
            int nIndex = 0;

            foreach (DataRow row in m_GeneralSrc.Rows)
            {
                bool bCheckSecond = true;

                // The edited cell itself is left out of the search.
                if (nIndex != nRow || nCol != 1)
                {
                    strValue = row[1].ToString();
                    if (!IsEmpty(strValue))
                    {
                        if (String.Compare(strValue, strNumber) == 0)
                        {
                            strAtom = row[2].ToString();
                            // A matching number with no type beside it ends the method without any
                            // recount.
                            if (IsEmpty(strAtom))
                            {
                                return;
                            }
                            bFound = true;
                            break;
                        }
                    }
                    else
                    {
                        nSkip++;
                    }
                }

                if (bCheckSecond && (nIndex != nRow || nCol != 3))
                {
                    strValue = row[3].ToString();
                    if (!IsEmpty(strValue))
                    {
                        // A match on a second atom keeps the scan going, so a later row's match
                        // replaces it, while a match on a first atom stops the scan at once.
                        if (String.Compare(strValue, strNumber) == 0)
                        {
                            strAtom = row[4].ToString();
                            if (IsEmpty(strAtom))
                            {
                                return;
                            }
                            bFound = true;
                        }
                    }
                    else
                    {
                        nSkip++;
                    }
                }

                // More than 20 empty number cells end the scan.
                if (nSkip > 20)
                {
                    break;
                }
                nIndex++;
            }

            if (bFound)
            {
                (dgvGeneralStruct.Records[nRow] as DataRecord).Cells[nCol + 1].Value = strAtom;
            }

            // Recounts only when the type cell next to the edited number is filled.
            strValue = m_GeneralSrc.Rows[nRow][nCol + 1].ToString();
            if (!String.IsNullOrEmpty(strValue))
            {
                RecalBondType(nRow, "");
                CountAtom(nRow, nCol + 1, strValue);
            }
        }

        /// <summary>
        /// Replace the previous atom type of the same atom number in the other rows.
        /// </summary>
        /// <param name="nRow">The row.</param>
        /// <param name="nCol">The col.</param>
        /// <param name="strAtom">The new atom type.</param>
        /// <param name="strPrevAtom">The previous atom type.</param>
        private void SetIndexCells(int nRow, int nCol, string strAtom, string strPrevAtom)
        {
            string strNumber = "";
            string strOtherNumber = "";
            int nSkip = 0;

            // With no number beside the edited type there are no other cells to rename; only the
            // bond and formula are recalculated.
            strNumber = m_GeneralSrc.Rows[nRow][nCol - 1].ToString();
            if (IsEmpty(strNumber))
            {
                RecalBondType(nRow, "");
                CountAtom(nRow, nCol, strAtom);
                return;
            }

            int nIndex = 0;
            string strType = "";

            // Renames only when both the new and old types are known: every other endpoint with
            // the same number and the old type gets the new type. Example: changing atom 2 from C
            // to N in row 1 also changes atom 2 in rows that said C.
            if (!IsEmpty(strAtom) && !IsEmpty(strPrevAtom))
            {
                foreach (DataRow row in m_GeneralSrc.Rows)
                {
                    if (nIndex != nRow || nCol != 2)
                    {
                        strType = row[2].ToString();
                        if (!IsEmpty(strType))
                        {
                            strOtherNumber = row[1].ToString();
                            if (String.Compare(strType, strPrevAtom) == 0 && String.Compare(strNumber, strOtherNumber) == 0)
                            {
                                row[2] = strAtom;
                            }
                        }
                        else
                        {
                            nSkip++;
                        }
                    }

                    if (nIndex != nRow || nCol != 4)
                    {
                        strType = row[4].ToString();
                        if (!IsEmpty(strType))
                        {
                            strOtherNumber = row[3].ToString();
                            if (String.Compare(strType, strPrevAtom) == 0 && String.Compare(strNumber, strOtherNumber) == 0)
                            {
                                row[4] = strAtom;
                            }
                        }
                        else
                        {
                            nSkip++;
                        }
                    }

                    // More than 20 empty type cells end the renaming scan.
                    if (nSkip > 20)
                    {
                        break;
                    }
                    nIndex++;
                }
            }

            RecalBondType(nRow, "");
            CountAtom(nRow, nCol, strAtom);
        }

        private void NeedReadChanges(bool changed)
        {
            // Read by UpdateUserInterface, which saves pending edits before it reloads the grids.
            m_bNeedReadChanges = changed;
        }

        /// <summary>
        /// Check or uncheck all estimated properties.
        /// </summary>
        private void chbImportCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Sets the check column of every row, headers and children included; header check
            // boxes are hidden, and ReadCheckedProperties ignores rows without a record tag.
            CheckBox chbImport = sender as CheckBox;
            foreach (DataRow row in m_EstimateResultSrc.Rows)
            {
                row[0] = chbImport.IsChecked;
            }
        }

        private void dgvFuncGroupStruct_MethedChanged(object sender, MethodSelectChangedArg e)
        {
            // A method change in the group grid marks the data as needing to be saved before a
            // reload.
            NeedReadChanges(true);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Reads only checked results and their children into the manager; unlike the estimate
            // path, SubmitEstimateData is not called here.
            ReadData(false);
            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Whether the estimation operation completed.
        /// </summary>
        private bool StatusOperation { get; set; }

        /// <summary>
        /// Handle btnEstimateProp Click event.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void btnEstimateProp_Click(object sender, RoutedEventArgs e)
        {
            // Clear up the error reporter for Estimate Data alone        
            BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ErrNumberWindows = 0;
            // The error counters are reset so ErrNumberOver below reflects only this run.
            BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ErrNumberABPD = 0;
            BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ErrNumberOper = 0;
            BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ErrNumberOver = false;

            tbEstimate.Text = "Starting Estimation Properties ...";
            tbEstimate.Visibility = Visibility.Visible;
            pbProgress.Visibility = Visibility.Visible;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // now check if the molecular weight was entered
            double dMolWeight = 0.0;

            // A weight that fails to parse leaves dMolWeight at 0, so the message shows "Current
            // value: 0".
            if ((String.IsNullOrEmpty(txtMolWeight.Text)) || (!double.TryParse(txtMolWeight.Text, out dMolWeight)))
            {
                System.Windows.Forms.MessageBox.Show("Please, specify the Molecular Weight at Estimation Data section.\n\nCurrent value: " + dMolWeight.ToString(), "Pure Component Property Estimation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                tbEstimate.Text = "Specify Molecular Weight";
                pbProgress.Visibility = Visibility.Hidden;
                return;
            }

            // Estimation Data Confirmation dialog
            if (System.Windows.Forms.MessageBox.Show("Please confirm Estimation Data:" +
                "\n\nMolecular Weight:\t\t" + txtMolWeight.Text +
                "\nBoiling Point:\t\t" + txtBoilPoint.Text +
                "\nTemperature UOM:\t" + cmbTempUOM.Text,
                "Pure Component Property Estimation", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Cancel)
            {
                // Cancelling the confirmation changes nothing: grids and results are still as
                // before.
                tbEstimate.Text = "Operation canceled";
                pbProgress.Visibility = Visibility.Hidden;
                return;
            }

            // Set to true only by the result readers, so it stays false when the run stops early.
            StatusOperation = false;

            // Sort the data grid
            SortFunctionGrid();

            // Input is validated before the current results are cleared, so a failed check keeps
            // them.
            if (!CheckInput())
            {
                tbEstimate.Text = "Operation canceled";
                pbProgress.Visibility = Visibility.Hidden;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return;
            }

            // Clear up the current estimated result grid
            ClearEstResultGrid();
            // Unchecks the check box in the check column's header to match the freshly cleared
            // results.
            ResetCheckLableStatus();

            // Check if Aspen Properties is installed
            if (IsAspenPropertiesInstalled())
            {
                tbEstimate.Text = "Estaimating properties..";
                // Estimate properties using Aspen Properties
                m_bAspenPropertiesUsed = true;
                // The flag set just above lets ExecuteEstimation read results inside this call.
                EstimatePropertiesUsingAspenProperties();
            }
            else
            {
                tbEstimate.Text = "AspenProperties is not installed properly.";
                System.Windows.Forms.MessageBox.Show("AspenProperties is not installed", "Pure Component Property Estimation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                pbProgress.Visibility = Visibility.Hidden;
                return;
            }

            pbProgress.Visibility = Visibility.Hidden;
            // Stores every painted result, checked or not, plus the history, and the next call
            // submits them for this component.
            ReadData(true);

            // Submit the estimation data
            m_mManager.SubmitEstimateData(m_lSelCompId);

            tbEstimate.Text = "Done";
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;


			string strInfo = "Estimation Properties using AspenProperties has been successfully.";
			// A complete run reports success; otherwise the message states whether StatusOperation
			// was set and whether the input-file and startup steps had errors.
			if (StatusOperation == false || ErrEstimationDlg_atWriteInputFile || ErrEstimationDlg_atStartAP)
			{
				string strStatusApp = ErrEstimationDlg_atStartAP ? "with errors" : "completed";
				string strStatusPreparation = ErrEstimationDlg_atWriteInputFile ? "with errors" : "completed";

				strInfo = "Some operations were executed with errors.\n\n" +
				"Operation completed: " + StatusOperation + "\nWrite Aspen Properties Inpunt file status: " + strStatusPreparation + "\nStart Aspen Properties application status: " + strStatusApp + "\n\nMore details at " + BelneLia.BatchPlus.ErrorReporter.ErrorReporter.Path;

			}

			System.Windows.Forms.MessageBox.Show(strInfo, "Pure Component Property Estimation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

			// Check if anything wrong overall
			if (BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ErrNumberOver == true)
			{
				// When ErrNumberOver was set during the run, the dialog closes with a false result
				// after the data submitted above.
				System.Windows.Forms.MessageBox.Show("There was an unexpected error during operations.\n\nPlease reopen Property Estimation, to save your data use Import Selected Properties button and then apply changes.\n\nIf problem persist, please save your work and restart the application.\n\nMore details at:\n" + BelneLia.BatchPlus.ErrorReporter.ErrorReporter.Path, "Pure Component Property Estimation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				DialogResult = false;
				Close();
				return;
			}
		}

        private void ResetCheckLableStatus()
        {
            // This is going to only find the first LabelPresenter in 
            // the visual tree that has a field index of 0.
            LabelPresenter lbp = Infragistics.Windows.Utilities.GetDescendantFromType<LabelPresenter>(
                this.dgvEstimateProp,
                true,
                GetCheckBoxLabel);
            // Finds the check box inside the header template by its XAML name; the header must
            // already be rendered for the label presenter to be found.
            CheckBox CheckImportProp = lbp.Template.FindName("chbImportProp", lbp) as CheckBox;
            CheckImportProp.IsChecked = false;
            
        }

        /// <summary>
        /// Whether the label presenter belongs to the check box column.
        /// </summary>
        private bool GetCheckBoxLabel(LabelPresenter lbp)
        {
            // Field 0 is the check column, whose header template holds the select-all check box.
            if (lbp.Field.Index == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handle layout change for function grid.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void dgvFuncGroupStruct_LayoutUpdated(object sender, EventArgs e)
        {
            // Keeps one blank row at the end: when the last row is complete after a layout pass, a
            // new row with the next index is appended. Example: five complete rows with indices 1
            // to 5 gain row 6.
            int nLastNum = m_FuncGroupSrc.Rows.Count - 1;
            if ((nLastNum >= 0)
                && !IsEmpty(m_FuncGroupSrc.DefaultView[nLastNum][1].ToString())
                && !IsEmpty(m_FuncGroupSrc.DefaultView[nLastNum][2].ToString())
                && !IsEmpty(m_FuncGroupSrc.DefaultView[nLastNum][3].ToString()))
            {
                m_FuncGroupSrc.Rows.Add(new Object[] { nLastNum + 2, "", "" });                
            }
        }

        /// <summary>
        /// Handle btnCalMolWeight Click event.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void btnCalMolWeight_Click(object sender, RoutedEventArgs e)
        {
            int Index;
            string strAtom = "";
            string strNumber = "";
            double dAtomNum = 0, dMolWeight = 0;

            // Sums count times atomic weight over the formula rows; rows with an unknown symbol
            // add nothing. Example: C 2 and O 1 give twice carbon's AtomWeight plus oxygen's.
            foreach (DataRow row in m_FormulaSrc.Rows)
            {
                strAtom = row[0].ToString();
                strNumber = row[1].ToString();
                if (!IsEmpty(strAtom) && !IsEmpty(strNumber))
                {
                    dAtomNum = Convert.ToDouble(strNumber);
                    Index = GetAtomLoc(strAtom);

                    if (Index != MISSING_INT)
                    {
                        dMolWeight += dAtomNum * EstimateConstant.PPATOMLIST2[Index].AtomWeight;
                    }
                }
            }

            // A zero total leaves the existing weight text as it is.
            if (dMolWeight > 0.0)
            {
                txtMolWeight.Text = dMolWeight.ToString();
            }

            // The weight changed, so the data must be saved before a reload.
            NeedReadChanges(true);
        }

        private void dgvEstimateProp_CellChanged(object sender, CellChangedEventArgs e)
        {
            // Copies a parent's new check state to the rows directly below it that are in
            // m_lstRemoveCheck, stopping at the first row not listed. Example: checking row 3 with
            // rows 4 and 5 listed also checks 4 and 5.
            int nRow = e.Cell.Record.Index;
            bool bChecked = false;
            
            if (e.Cell.Field.Index == 0) //check the row is checkbox row
            {
                if (e.Editor.Value != null)  //from Empty cell until a CheckBox is shown
                {
                    if (bool.TryParse(e.Editor.Value.ToString(), out bChecked))   //First CheckBox value change.
                    {
                        int nInd = 1;
                        while (m_lstRemoveCheck.Contains(nRow + nInd))
                        {
                            (dgvEstimateProp.Records[nRow + nInd] as DataRecord).Cells[0].Value = bChecked;
                            // Both the grid cell and the table are set, so the hidden child check
                            // boxes and ReadCheckedProperties agree.
                            m_EstimateResultSrc.Rows[nRow + nInd][0] = bChecked;
                            nInd++;                        
                        } //end while
                    } //end if (bool.TryParse(e.Editor.Value.ToString(), out bChecked))
                } //end if (e.Editor.Value != null)
            } //end if (e.Cell.Field.Index == 0)
        }


        /// <summary>
        /// Set Remove Check Box, and lable background color.
        /// </summary>
        private void dgvEstimateProp_LayoutUpdated(object sender, EventArgs e)
        {
            // Reapplied on every layout pass, so rows realized later also get the right check-box
            // visibility.
            RemoveCheckBox(m_lstRemoveCheck);            
        }

        /// <summary>
        /// Update the user interface.
        /// </summary>
        private void UpdateUserInterface()
        {
			// Read the data if it has been changed
			if (m_bNeedReadChanges)
			{
				// Pending edits are saved into the manager before the grids are cleared and
				// reloaded from it.
				ReadData(true);
			}

			// Component Name
			txbComponent.Text = m_strComponentName;

			// clear the check/background for the estimate grids.
			m_lstRemoveCheck.Clear();
			// The header rows are listed again by ResetEstimateGridHeaderStyle after the reload.
			m_lstYellowRowNum.Clear();

			// Clear previous data in grid.
			ClearFormulaGrid();
			ClearGeneralStructureGrid();
			ClearFunctionGrid();
			// Clears the grids first, so FillDataIn starts from blank rows and two result headers.
			ClearEstResultGrid();

			// Create a new instance of molecule image control
			NewInstanceMolImage();

			// Filled the molecule image control with the path/binary data saved in blob
			FilledMolImageControl();

			// During construction the two calls above do nothing and the molecule string is still
			// empty, so Calculate Bonds stays disabled until the Loaded handler.
			if (!String.IsNullOrEmpty(m_strMolCompressedString))
			{
				btnCalBond.IsEnabled = true; 
			}
			else
			{
				// With no molecule both calculate buttons are disabled; FillDataIn may enable
				// weight calculation again when stored information exists.
				btnCalBond.IsEnabled = false;
				btnCalMolWeight.IsEnabled = false;
			}

			FillDataIn();

			// Runs after FillDataIn painted any stored results so the header rows get listed in
			// their final positions.
			ResetEstimateGridHeaderStyle();
			// A reload leaves nothing pending to save.
			NeedReadChanges(false);
        }

        /// <summary>
        /// Create a new instance of molecule image control
        /// </summary>
        private void NewInstanceMolImage()
        {
            // Does nothing during construction or outside the unmanaged runtime, leaving
            // m_hostImageControl as it was.
            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && !m_bInitialization)
            {
                gridMolImg.Children.Clear();
                m_strImgCtrlName = ("Est_Mole_Image" + BelneLia.BatchPlus.ApplicationABPD.UniqueID.GetGloballyUniqueID());
                m_hostImageControl = new ABPDMoleculeHostedImageControl(m_strImgCtrlName);
                gridMolImg.Children.Add(m_hostImageControl);
            }
        }

        /// <summary>
        /// Filled the molecule image control with the path/binary data saved at blob/DB
        /// </summary>
        private void FilledMolImageControl()
        {
            // The parent's in-memory molecule string is preferred when the parent still edits this
            // component; otherwise the stored CompressMolfile is used when the material also has a
            // non-empty property with key 2L.
            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && !m_bInitialization)
            {
                // Grab the HexaDecimal/Base64 string from the attribute if available
                if (m_lSelCompId == m_ParentDlg.EditingComponent.MaterialID && !String.IsNullOrEmpty(m_ParentDlg.MolCompressedString))
                {
                    m_strMolCompressedString = m_ParentDlg.MolCompressedString;
                    m_hostImageControl.CompressedString = m_strMolCompressedString;
                    m_hostImageControl.LoadCompressedString();
                }
                // Grab the HexaDecimal/Base64 string from the Blob if available
                else if (m_mManager.EstimateInformation.ContainsKey(m_lSelCompId) && !String.IsNullOrEmpty(m_mManager.EstimateInformation[m_lSelCompId].CompressMolfile)
                    && m_mManager.Materials.ContainsKey(m_lSelCompId) && m_mManager.Materials[m_lSelCompId].Properties.ContainsKey(2L) && !String.IsNullOrEmpty(m_mManager.Materials[m_lSelCompId].Properties[2L].Value))
                {
                    if (!String.IsNullOrEmpty(m_mManager.EstimateInformation[m_lSelCompId].CompressMolfile))
                    {
                        m_strMolCompressedString = m_mManager.EstimateInformation[m_lSelCompId].CompressMolfile;
                    }
                    else
                    {
                        m_strMolCompressedString = m_mManager.Materials[m_lSelCompId].Properties[2L].Value;
                    }
                    m_hostImageControl.CompressedString = m_strMolCompressedString;
                    m_hostImageControl.LoadCompressedString();
                }
            }

            // The host grid is hidden and shown again even when nothing was loaded.
            gridMolImg.Visibility = Visibility.Hidden;
            gridMolImg.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Store the Scalar and Temp-Dep header rows in the m_lstRemoveCheck list, so their check boxes are removed.
        /// </summary>
        private void ResetEstimateGridHeaderStyle()
        {
            // Header rows are recognized by their text in column 1; the list is not cleared here,
            // but callers only test membership, so repeated entries change nothing.
            foreach (DataRecord row in dgvEstimateProp.Records)
            {
                if (m_ParentDlg.CulHelper.GetString("EstPropScalarProp") == row.Cells[1].Value.ToString())
                {
                    m_lstRemoveCheck.Add(row.Index);
                }
                else if (m_ParentDlg.CulHelper.GetString("EstPropTempDepdProp") == row.Cells[1].Value.ToString())
                {
                    m_lstRemoveCheck.Add(row.Index);
                }
            } // end foreach (DataRecord row in dgvEstimateProp.Records)
        }

        /// <summary>
        /// Remove check box from estimated result data grid.
        /// </summary>
        /// <param name="RowsLst">rows to remove checks.</param>
        private void RemoveCheckBox(List<int> RowsLst)
        {
            XamCheckEditor checkEditor = null;

            foreach (DataRecord record in dgvEstimateProp.Records)
            {
                // Presenters exist only for rows currently realized; other rows are skipped here
                // and handled on a later layout pass.
                CellValuePresenter cp = CellValuePresenter.FromRecordAndField(record, dgvEstimateProp.FieldLayouts[0].Fields[0]);
                if (cp != null)
                {
                    checkEditor = cp.Editor as XamCheckEditor;

                    // Listed rows keep their cell but show no check box, so column alignment is
                    // unchanged.
                    if (RowsLst.Contains(record.Index))
                    {
                        // hidden shows nothing but keeps its place, that's why it's used.
                        checkEditor.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        checkEditor.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Paint selected row to yellow.
        /// </summary>
        /// <param name="RowsLst">rows to be painted to yellow.</param>
        private void PaintRowToYellow(List<int> RowsLst)
        {
            CellValuePresenter cp = null;
            foreach (DataRecord record in dgvEstimateProp.Records)
            {
                if (RowsLst.Contains(record.Index))
                {
                    // The background is set for each cell in estimate grid.
                    foreach (Cell cell in record.Cells)
                    {
                        cp = CellValuePresenter.FromRecordAndField(record, cell.Field);
                        if (cp != null)
                        {
                            if (RowsLst.Contains(record.Index))
                            {
                                cp.Background = System.Windows.Media.Brushes.LightYellow;
                            }
                            else
                            {
                                cp.Background = System.Windows.Media.Brushes.White;
                            }
                        }
                    }
                }        
            }
        }

        /// <summary>
        /// Handle import structure button's click event.
        /// </summary>
        private void btnImportStruct_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            // Title and filter come from the parent's localized resources, with mol as the default
            // extension.
            dlg.Title = m_ParentDlg.CulHelper.GetString("PureCompEstImportChemStructTitle");
            dlg.Filter = m_ParentDlg.CulHelper.GetString("PureCompEstImportChemFilter");
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = false;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;
            dlg.DefaultExt = "mol";

            if (dlg.ShowDialog() == true)
            {
                // Only the path is stored here; MolImageLoad reads and compresses the file through
                // d_ImgLoading.
                m_strMolImgPath = dlg.FileName;

                // Load the image from the molecule image control
                if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment)
                {
                    d_ImgLoading();
                }

                // Enabled only when loading produced a molecule string.
                if (!String.IsNullOrEmpty(m_strMolCompressedString))
                {
                    btnCalBond.IsEnabled = true;
                }
            }

            // Changes are marked even when the file dialog was cancelled.
            NeedReadChanges(true);
        }

        /// <summary>
        /// Handle btnCalBond Click event.
        /// </summary>
        private void btnCalBond_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the bond rows and formula with the loaded molecule's data and marks the
            // data for saving.
            GetGeneralStructure();
            NeedReadChanges(true);
        }

        /// <summary>
        /// Reset the "Temperature Unit of Measurement" to the preferred unit when a blank unit is selected
        /// </summary>
        /// <param name="sender">control source.</param>
        /// <param name="e">event.</param>
        void cmbTempUOM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection gives a null unit, which is passed to IsBlankUOM like any other text.
            ComboBoxItem cbi = cmbTempUOM.SelectedItem as ComboBoxItem;
            string s = null;
            if (cbi != null)
            {
                s = (this.cmbTempUOM.SelectedItem as ComboBoxItem).Content.ToString();
            }

            if (DialogHelper.IsBlankUOM(s))
            {
                // Reassigning SelectedItem raises this handler again; it stops once a non-blank
                // unit, or the same item, is selected.
                this.cmbTempUOM.SelectedItem = this.m_cbiPreferUOM;
            }
        }

        /// <summary>
        /// Handle default group button's click event.
        /// </summary>
        private void btnDefGroup_Click(object sender, RoutedEventArgs e)
        {
            GetFuncStructure(); 
            NeedReadChanges(true);
        }

        /// <summary>
        /// Handle cell update for general structure grid.
        /// </summary>
        private void dgvGeneralStruct_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            int nRow = e.Cell.Record.Index;
            // Columns follow the bond table: 1 and 3 atom numbers, 2 and 4 atom types, 5 bond
            // type.
            int nCol = e.Cell.Field.Index;

            switch (nCol)
            {
                case 1:
                case 3:
                    string strNumber = m_GeneralSrc.Rows[nRow][nCol].ToString();
                    try
                    {
                        // Number cells must hold integers; a bad entry is reported and emptied,
                        // and the handler returns before any recount.
                        if (!String.IsNullOrEmpty(strNumber))
                        {
                            Convert.ToInt32(strNumber);
                        }
                    }
                    catch
                    {
                        BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError("", ErrorLevel.MediumError, "Please Input a integer for this cell.", true, false, false);
                        e.Cell.Value = "";
                        return;
                    }
                    SetAtomCells(nRow, nCol, strNumber);
                    break;
                case 2:
                case 4:
                    string strAtom = m_GeneralSrc.Rows[nRow][nCol].ToString();
                    KeyValuePair<int, int> k = new KeyValuePair<int, int>(nRow, nCol);
                    string strPrevAtom = "";
                    // The previous type is used only if CellUpdating recorded this very cell;
                    // otherwise it stays empty and SetIndexCells skips renaming.
                    if (k.Key == m_EditingCellPrevAtom.Key.Key && k.Value == m_EditingCellPrevAtom.Key.Value)
                    {
                        strPrevAtom = m_EditingCellPrevAtom.Value;
                    }
                    SetIndexCells(nRow, nCol, strAtom, strPrevAtom);
                    break;
                case 5:
                    string strAtom2Type = m_GeneralSrc.Rows[nRow][4].ToString();
                    string strBondType = m_GeneralSrc.Rows[nRow][5].ToString();

                    // A bond-type edit recalculates the implied atoms and then recounts; nCol 5
                    // makes CountAtom use the table's own types for every cell.
                    RecalBondType(nRow, strBondType);
                    CountAtom(nRow, nCol, strAtom2Type);
                    break;

            }
            // Any bond edit enables the weight calculation.
            if (!btnCalMolWeight.IsEnabled)
            {
                btnCalMolWeight.IsEnabled = true;
            }

            NeedReadChanges(true);
        }

        /// <summary>
        /// Handle cell update for general structure grid.
        /// </summary>
        private void dgvGeneralStruct_CellUpdating(object sender, CellUpdatingEventArgs e)
        {
            int nRow = e.Cell.Record.Index;
            int nCol = e.Cell.Field.Index;

            // Only type columns record the old value, and e.Cell.Value still holds the pre-edit
            // text at this point.
            if ((nCol == 2) || (nCol == 4))
            {
                KeyValuePair<int, int> k = new KeyValuePair<int, int>(nRow, nCol);
                string s = e.Cell.Value.ToString();
                m_EditingCellPrevAtom = new KeyValuePair<KeyValuePair<int, int>, string>(k, s);
            }
        }
    }
}
