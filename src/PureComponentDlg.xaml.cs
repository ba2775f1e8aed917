/*
 * Edits the pure components of a project, plus type 5 materials when the dialog is opened from a
 * utility, in a four-column grid whose rows are grouped under tree nodes. Selecting a name in the
 * combo loads that material into the grid through FillGridWithData. Each edit then updates the
 * status tags (NEWADD, MODIFIED, DELETED, ORIGINAL, EMPTY) kept in cells 0 and 3 of the record.
 * UpdateChages writes those tags back into the material's property dictionary through
 * UpdateDataFromGrid and has the material manager save them. A shared ModifiedFlag drives the
 * Update and Revert buttons and triggers the save prompt when the selection changes or the window
 * closes; m_bAllowChangeComponent and m_bModifyComment switch those reactions off during changes
 * made by code. The constructor has to build the data fields and style dictionaries before the
 * grid, and the grid before Startup selects the first material.
 */
#pragma warning disable 1591

namespace BelneLia.BatchPlus.ResourceDialogs
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Text;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Media.Animation;
    using System.Data;
    using System.ComponentModel;

    using ABPDTypes = BelneLia.BatchPlus.Types;
    using BelneLia.BatchPlus.ApplicationABPD;
    using BelneLia.BatchPlus.Operations.DynamicListManager;
    using BelneLia.BatchPlus.Operations.Configuration;
    using BelneLia.BatchPlus.ErrorReporter;
    using ErrorReporter = BelneLia.BatchPlus.ErrorReporter;
    using BelneLia.BatchPlus.Utility;

    using Microsoft.Win32;

    using Infragistics.Windows.Editors;
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.DataPresenter.Events;


    /// <summary>
    /// Interaction logic for PureComponentDlg.xaml
    /// </summary>
    public partial class PureComponentDlg : Window, ISetNewAndRenameHelpID
    {
        /// <summary>
        /// Column positions of the name, value and unit cells, in the same order as the FirCol,
        /// SecCol and ThrCol fields.
        /// </summary>
        private const int NAME_INDEX = 0;
        private const int VALUE_INDEX = 1;
        private const int UOM_INDEX = 2;
        private const string EMPTY_MOLIMAGE = "";

        /// <summary>
        /// Set to false while code writes the comment box, so that txtComments_TextChanged does not
        /// count that text as a user edit or set the modified flag.
        /// </summary>
        private bool m_bModifyComment;
        /// <summary>
        /// True when the dialog is opened with isInnerCall; InitializeDataFields then skips
        /// reloading the full material list.
        /// </summary>
        private bool m_bManagedModuleCall;
        /// <summary>
        /// The DataTable bound to the grid. Row i backs grid record i, with the built-in property
        /// rows first and the custom property rows after them.
        /// </summary>
        private DataTable m_dtPureCompSrc;
        /// <summary>
        /// Hosted structure image control. NewMolImgInstance replaces it, and it is only created
        /// when the unmanaged host environment is present.
        /// </summary>
        private ABPDMoleculeHostedImageControl m_MoleImgContrl;
        private DefaultValuesManager m_dvmManager;
        /// <summary>
        /// The material loaded by the last combo selection. btnRevert_Click selects it again when
        /// an unsaved new component is dropped.
        /// </summary>
        private ABPDTypes.MaterialBase m_EditedMaterial;
        /// <summary>
        /// Set when an existing material is renamed, so that UpdateChages sends the host a rename
        /// notification after the save and then clears it.
        /// </summary>
        private bool m_bIsRename;
        private CultureHelper m_CulHelper;
        /// <summary>
        /// True from the start of InitializeDataFields until the end of Startup; image handling is
        /// skipped while it is set.
        /// </summary>
        private bool m_bInitialization;
        private bool m_bFromUtility;
        private bool m_bReadOnly;
        /// <summary>
        /// When true, ShowTreeNode shows every node and ignores m_lstPreferNodes.
        /// </summary>
        private bool m_bDispAllNode;
        private MaterialManager m_mManager;
        private Project m_prjOwner;
        /// <summary>
        /// Data operation passed in by the caller. When it is null the delete check and the
        /// list-update notifications are skipped.
        /// </summary>
        private ABPDTypes.DataOperation dop;
        private ABPDProjectNamesLocations m_abpdpnl;
        /// <summary>
        /// True while a new component exists only in this dialog; EditingComponent then returns
        /// m_lstNewAddMaterials[0].
        /// </summary>
        private bool m_bIsNew;
        private string m_strImagePath;
        /// <summary>
        /// Material IDs given by the caller that SelectMaterialDlg must not let the user edit.
        /// </summary>
        private long[] m_cannotEditMaterialArray;
        private ABPDCodeCoverage abpdcc;
        /// <summary>
        /// The material behind the selected combo item.
        /// </summary>
        private ABPDTypes.MaterialBase m_editingComponent;
        /// <summary>
        /// Cell text captured in dgvPureComp_CellChanged; SetCellWithDefaultUOM compares the
        /// resulting unit against it.
        /// </summary>
        private string m_strOldCellValue = "";
        private SortedList<double, ABPDTypes.SizeDistributionData> m_slSizeDistribution = new SortedList<double, ABPDTypes.SizeDistributionData>();
        /// <summary>
        /// Set to false around combo changes made by code, so that cmbCompName_SelectionChanged
        /// returns at once. Form_Closing also reads a false value to cancel the second close of the
        /// same attempt.
        /// </summary>
        private bool m_bAllowChangeComponent = true;
        /// <summary>
        /// Compressed structure string of the image on display; empty when no structure is loaded.
        /// </summary>
        private string m_strCompressedString = "";
        /// <summary>
        /// Index of the grid record that was active last; -1 until one has been activated.
        /// </summary>
        private int m_nActiveRow = -1;
        /// <summary>
        /// Indexes of the records whose name cell carries the comment star.
        /// </summary>
        private List<int> m_lstCommentRows = new List<int>();
        private string m_strPreferFilePath = "";
        /// <summary>
        /// Node IDs shown when the tree is not showing every node. They are read and saved through
        /// the material manager under the window's Name.
        /// </summary>
        private List<int> m_lstPreferNodes = new List<int>();
        private string m_strPhase = "";
        private Dictionary<string, BitmapImage> m_dictTreeIcons = new Dictionary<string, BitmapImage>();
        /// <summary>
        /// Every tree item, keyed by node ID. The items are created once and reused each time the
        /// tree is rebuilt.
        /// </summary>
        private Dictionary<int, CategoryTreeViewItem> m_dictAllTreeViewItems = new Dictionary<int, CategoryTreeViewItem>();
        /// <summary>
        /// Combo editor styles, keyed by UOM name, by a custom property ID as text, or by
        /// Categories, Periods and Phase.
        /// </summary>
        private Dictionary<string, Style> m_dictComboStyle = new Dictionary<string, Style>();
        private Dictionary<string, Style> m_dictGridStyle = new Dictionary<string, Style>();
        /// <summary>
        /// For each row index, the style key of its unit cell and the default unit the row started
        /// with.
        /// </summary>
        private Dictionary<int, string[]> m_dictGridRowDefaultUOM = new Dictionary<int, string[]>();
        /// <summary>
        /// Maps a UOM rule to the UOM name that keys m_dictUnitOfMeasurement and dyDefaultUOM.
        /// </summary>
        private Dictionary<UOMValidRule, string> m_dictValidateUOM = new Dictionary<UOMValidRule, string>();
        /// <summary>
        /// The unit choices offered for each UOM name.
        /// </summary>
        private Dictionary<string, List<string>> m_dictUnitOfMeasurement = new Dictionary<string, List<string>>();
        /// <summary>
        /// The preferred default unit for each UOM name; it is empty for unitless rules.
        /// </summary>
        private Dictionary<string, string> dyDefaultUOM = new Dictionary<string, string>();
        private List<ABPDTypes.MaterialBase> m_lstDelMaterials = new List<ABPDTypes.MaterialBase>();
        /// <summary>
        /// Holds the single unsaved new component at index 0.
        /// </summary>
        private List<ABPDTypes.MaterialBase> m_lstNewAddMaterials = new List<ABPDTypes.MaterialBase>();
        /// <summary>
        /// Node ID of the tree item on display; -1 until a node has been selected.
        /// </summary>
        private int m_nEditingNode = -1;
        private FieldLayout m_FieldLayout = new FieldLayout();
        private UnboundField m_ufColumn1 = new UnboundField();
        private UnboundField m_ufColumn2 = new UnboundField();
        private UnboundField m_ufColumn3 = new UnboundField();
        private UnboundField m_ufColumn4 = new UnboundField();
        /// <summary>
        /// Custom property definitions in grid order. Entry k belongs to the row at
        /// NodeRangeDict[2700].X plus k.
        /// </summary>
        private List<ABPDTypes.TypeCustomMaterialProperty> m_tcmpCustomViewLst = new List<ABPDTypes.TypeCustomMaterialProperty>();
        /// <summary>
        /// The value that btnCalculate_Click writes into a row, supplied beforehand through the
        /// CalculateResult property.
        /// </summary>
        private string m_strCalculateResult = "";
        /// <summary>
        /// Observable modified flag that Update and Revert are bound to, and that the save prompts
        /// check.
        /// </summary>
        private ModifiedFlag m_ModifiedFlag = new ModifiedFlag();

        /// <summary>
        /// Raised to check whether a pure component is still in use.
        /// </summary>
        public event HasPureComponentBeenUsed HasPureComponentHasBeenUsed;

        /// <summary>
        /// The input parameters for the method are: 
        /// DOP
        /// Abpdprojectnameslocations
        /// Is the material in the readonly mode.
        /// Is the material from utility
        /// </summary>
        /// <param name="locs"></param>
        /// <param name="dop"></param>
        /// <param name="isread"></param>
        /// <param name="isutility"></param>
        public PureComponentDlg(ABPDProjectNamesLocations locs, ABPDTypes.DataOperation dop, bool isread, bool isutility)
            : this(locs, dop, isread, isutility, false)
        {
            // The chained constructors run before this body, and the full constructor assigns
            // abpdcc, so the field exists when this line logs. This overload passes isInnerCall as
            // false.
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// The input parameters for the method are:
        /// DOP
        /// Abpdprojectnameslocations
        /// Is the material in the readonly mode.
        /// Is the material from utility
        /// </summary>
        /// <param name="locs"></param>
        /// <param name="dop"></param>
        /// <param name="isread"></param>
        /// <param name="isutility"></param>
        /// <param name="isInnerCall"></param>
        public PureComponentDlg(ABPDProjectNamesLocations locs, ABPDTypes.DataOperation dop, bool isread, bool isutility, bool isInnerCall)
            : this(locs, dop, isread, isutility, isInnerCall, -1)
		{
            // This body runs after the full constructor has finished. The matid of -1 passed on
            // means Startup finds no matching combo item and selects the first entry.
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
		}

        /// <summary>
        /// The input parameters for the method are:
        /// DOP
        /// Abpdprojectnameslocations
        /// Is the material in the readonly mode.
        /// Is the material from utility
        /// </summary>
        /// <param name="locs"></param>
        /// <param name="dop"></param>
        /// <param name="isread"></param>
        /// <param name="isutility"></param>
        /// <param name="isInnerCall"></param>
        /// <param name="matid"></param>
        /// <param name="cannotEditMaterialArray"></param>
        public PureComponentDlg(ABPDProjectNamesLocations locs, ABPDTypes.DataOperation dop, bool isread, bool isutility, bool isInnerCall, long matid, params long[] cannotEditMaterialArray)
        {
            // Created before anything else, because every method and handler below starts by
            // logging through abpdcc.
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
        
            // Deep copy. Shallow copy is not enough, because the array will get lost
            // after the construction of the dialog window
            if (cannotEditMaterialArray != null)
            {
                // The params array is empty, not null, when the caller passes no IDs, so the field
                // is then an empty array. btnSelect_Click treats null and empty alike.
                this.m_cannotEditMaterialArray = new long[cannotEditMaterialArray.Length];
                for (int i = 0; i < cannotEditMaterialArray.Length; i++)
                {
                    this.m_cannotEditMaterialArray[i] = cannotEditMaterialArray[i];
                }
            }

            // Stored for the delete check, the list-update notifications and SelectMaterialDlg.
            this.dop = dop;
            // Must be set before InitializeDataFields runs, because that method reads it to decide
            // whether to reload all materials.
            this.m_bManagedModuleCall = isInnerCall;
            // The XAML controls and resources must exist before the next steps call FindResource
            // and set properties on the buttons, the tree, the grid and the combo.
            this.InitializeComponent();
            // Loads the material data, UOM lists and tree items, and builds the column objects and
            // style dictionaries that InitializeGrid and the InitializeRecord handler read.
            this.InitializeDataFields(locs, isread, isutility);
            this.InitializeWindow();
            // Needs the tree items created by LoadAllTreeViewItem inside InitializeDataFields.
            this.InitializeCategoryTreeView();
            // Binds the DataTable to the grid. The InitializeRecord handler wired in this call
            // looks up the combo, grid and UOM dictionaries, so those must already be filled.
            this.InitializeGrid();
            // Fills the name combo once the grid exists, because its SelectionChanged handler
            // writes into grid records.
            this.InitializeComboBox();
            DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
            // Runs last. It selects a tree node and a material, which fills the grid through
            // cmbCompName_SelectionChanged while m_bInitialization is still true.
            this.Startup(matid);         
        }

        /// <summary>
        /// Initializes the Data Fields
        /// </summary>
        /// <param name="loc"></param>
        /// <param name="isread"></param>
        /// <param name="isutility"></param>
        private void InitializeDataFields(ABPDProjectNamesLocations loc, bool isread, bool isutility)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Stays true until the end of Startup. While it is set, FillGridWithData and
            // cmbCompName_SelectionChanged leave the structure image alone, because the image
            // control is only created in the Loaded handler.
            this.m_bInitialization = true;
            this.m_abpdpnl = loc;
            // The project, its material manager and the default-values manager are all resolved
            // from the same locations object, so the dialog edits the material data held by that
            // project.
            this.m_prjOwner = Project.GetProject(loc);
            this.m_mManager = this.m_prjOwner.MaterialManager;
            this.m_bFromUtility = isutility;
            this.m_bReadOnly = isread;
            this.m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);
            this.m_dvmManager = DefaultValuesManager.GetDefaultValuesManager(loc);
            this.m_dvmManager.NeedUpdateProjectDBSet = true;

            // When the dialog is opened as an inner call, the full material list is not reloaded.
            // The pure component and custom property loads below run in both cases.
            if (!m_bManagedModuleCall)
            {
                this.m_mManager.LoadAllMaterial();
            }
            this.m_mManager.LoadPureComponents();
            this.m_mManager.DynamicLoadCustomMatProperties();
            // Pseudo components are loaded only for the utility variant, which is also the only
            // case where CollectNameComboItems lists type 5 materials.
            if (this.m_bFromUtility)
            {
                this.m_mManager.LoadPseudoComponent();
            }

            // The path of the temporary category database is stored so that Form_Closing can
            // delete the file through DialogHelper.DeleteTempDbFile.
            this.RegularCateDbPath = DialogHelper.MoveRegulaCateDbFile(this.m_abpdpnl);
            // Icons must be loaded first, because LoadAllTreeViewItem reads all four icon keys
            // from m_dictTreeIcons.
            this.LoadTreeIconImage();
            this.LoadAllTreeViewItem();
            // Fills m_dictValidateUOM, m_dictUnitOfMeasurement and dyDefaultUOM;
            // BuildGridComboStyleDictionary below turns these into combo editor styles.
            this.LoadUOMs(this.m_prjOwner);
            
            //Formulate field layout
            this.m_ufColumn1.Name = "FirCol";
            this.m_ufColumn1.Label = "";
            this.m_ufColumn1.Column = 0;
            // The four unbound fields share a row of 13 layout columns: names take columns 0-4,
            // values 5-7, units or second values 8-10, and the description or button cell 11-12.
            // Their Name values match the DataTable columns created in InitializeGrid, which is
            // how each field gets its data.
            this.m_ufColumn1.ColumnSpan = 5;
            this.m_ufColumn1.Settings.AllowEdit = false;
            this.m_ufColumn1.Settings.LabelClickAction = LabelClickAction.Nothing;
            // Only the name column and the last column get cell presenter styles from the XAML
            // resources. A resource of another type gives null through the as cast.
            this.m_ufColumn1.Settings.CellValuePresenterStyle = this.FindResource("Col1Style") as Style;
            
            this.m_ufColumn2.Name = "SecCol";
            this.m_ufColumn2.Label = "";
            this.m_ufColumn2.Column = 5;
            this.m_ufColumn2.ColumnSpan = 3;
            // The value column is editable at field level. Single cells are turned off later, when
            // dgvPureComp_InitializeRecord assigns them the DisableCellStyle editor.
            this.m_ufColumn2.Settings.AllowEdit = true;
            this.m_ufColumn2.Settings.LabelClickAction = LabelClickAction.Nothing;
            this.m_ufColumn2.Settings.CellMaxWidth = 260;
            
            this.m_ufColumn3.Name = "ThrCol";
            this.m_ufColumn3.Label = "";
            this.m_ufColumn3.Column = 8;
            this.m_ufColumn3.ColumnSpan = 3;
            this.m_ufColumn3.Settings.AllowEdit = true;
            this.m_ufColumn3.Settings.LabelClickAction = LabelClickAction.Nothing;
            
            this.m_ufColumn4.Name = "ForCol";
            // A single space, where the other columns use an empty label, lets IsEmptyLable find
            // this column's header so that DesetButtonOnLable can give it back the theme style.
            this.m_ufColumn4.Label = " ";
            this.m_ufColumn4.Column = 11;
            this.m_ufColumn4.ColumnSpan = 2;
            this.m_ufColumn4.Settings.LabelClickAction = LabelClickAction.Nothing;
            this.m_ufColumn4.Settings.CellValuePresenterStyle = this.FindResource("buttonCellStyle") as Style;

            // Must run after LoadUOMs, because this dictionary is keyed by the UOM names that
            // LoadUOMs produced.
            this.BuildGridComboStyleDictionary();
            this.BuildGridStyleDictionary();
            // Update and Revert follow ModifiedFlagProperty. OneWay means the buttons read the
            // flag and never write it back.
            Binding isenableUpdateSrcFlag = new Binding("ModifiedFlagProperty");
            isenableUpdateSrcFlag.Source = this.m_ModifiedFlag;
            isenableUpdateSrcFlag.Mode = BindingMode.OneWay;
            btnUpdate.SetBinding(Button.IsEnabledProperty, isenableUpdateSrcFlag);
            btnRevert.SetBinding(Button.IsEnabledProperty, isenableUpdateSrcFlag);
            // The handler also stamps the editing material's status whenever the flag changes, so
            // the flag should only be set to true while EditingComponent can be resolved.
            this.m_ModifiedFlag.PropertyChanged += new PropertyChangedEventHandler(this.ModifiedFlag_PropertyChanged);
        }

        /// <summary>
        /// ModifiedFlag_PropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ModifiedFlag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Every notification re-reads the flag. While it is true, the editing material is
            // marked New if it is still an unsaved new component, and Modified otherwise.
            if (this.m_ModifiedFlag.ModifiedFlagProperty)
            {
                if (this.m_bIsNew)
                {
                    this.EditingComponent.MaterialStatus = ABPDTypes.PersistenceStatus.New;
                }
                else
                {
                    this.EditingComponent.MaterialStatus = ABPDTypes.PersistenceStatus.Modified;
                }

                // Select is turned off while edits are pending, because btnSelect_Click rebuilds
                // the custom rows and the name list.
                this.btnSelect.IsEnabled = false;
            }
            else
            {
                this.btnSelect.IsEnabled = true;
            }
        }

        /// <summary>
        /// Load UOMS
        /// </summary>
        /// <param name="prj"></param>
        private void LoadUOMs(Project prj)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // i is the position in UOMNameArray and advances with the enum value, so rule 48 maps
            // to UOMNameArray[0] and rule 71 to UOMNameArray[23]. The array therefore needs at
            // least 24 entries.
            int i = -1;
            // Build UOM mapping to global UOM list.
            for (int nUOMValidation = 48; nUOMValidation <= 71; nUOMValidation++)
            {
                i += 1;
                // Every rule in the range gets a UOM name here. The branches below then give that
                // name its list of choices and its default unit.
                this.m_dictValidateUOM.Add((UOMValidRule)nUOMValidation, PureComponentGridConstant.UOMNameArray[i]);
                if ((UOMValidRule)nUOMValidation == UOMValidRule.EMPTY_UOM)
                {
                    // Rules without a unit get an empty list and an empty default, so their combo
                    // offers no choices.
                    var uomEmptyList = new List<string>();
                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], uomEmptyList);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], string.Empty);
                }
                else if ((UOMValidRule)nUOMValidation == UOMValidRule.NUM_UOM)
                {
                    var uomNumList = new List<string>();
                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], uomNumList);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], string.Empty);
                }
                else if ((UOMValidRule)nUOMValidation == UOMValidRule.DEFINED_UOM)
                {
                    // Fixed-unit rules offer a single unit, and that unit is also the default.
                    var uomDefinedList = new List<string> { "kg/kg" };
                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], uomDefinedList);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], "kg/kg");
                }
                else if ((UOMValidRule)nUOMValidation == UOMValidRule.PERCENT_UOM)
                {
                    var uomPercentList = new List<string> { "%" };
                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], uomPercentList);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], "%");
                }
                else if ((UOMValidRule)nUOMValidation == UOMValidRule.INT_NUMBER_0_5)
                {
                    // The 0-5 rule offers a blank entry followed by the digits: "", "0", "1", up
                    // to "5", seven choices in all. The blank lets the user clear the value.
                    var iNumList05 = new List<string>();
                    iNumList05.Add(string.Empty);
                    for (int num = 0; num < 6; num++)
                    {
                        iNumList05.Add(num.ToString());
                    }

                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], iNumList05);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], string.Empty);
                }
                else if ((UOMValidRule)nUOMValidation == UOMValidRule.INT_NUMBER_1_5)
                {
                    var iNumList15 = new List<string>();
                    iNumList15.Add(string.Empty);
                    // Same as the 0-5 rule but starting at 1: "", "1" up to "5".
                    for (int num = 1; num < 6; num++)
                    {
                        iNumList15.Add(num.ToString());
                    }

                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], iNumList15);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], string.Empty);
                }
                else if ((UOMValidRule)nUOMValidation == UOMValidRule.KST_UOM)
                {
                    var kstList = new List<string> { "bar m/s" };
                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], kstList);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], "bar m/s");
                }
                else if ((UOMValidRule)nUOMValidation == UOMValidRule.YES_NO)
                {
                    // Yes and No with a leading blank; the default is blank, so a new row shows no
                    // answer.
                    var yesnoList = new List<string>();
                    yesnoList.Add(string.Empty);
                    yesnoList.Add("Yes");
                    yesnoList.Add("No");
                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], yesnoList);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], string.Empty);
                }
                else
                {
                    // Every other rule reads its unit list for the project's current step, and the
                    // user's preferred unit from the default-values manager. SetDefaultUOMValue
                    // writes that preferred unit into cleared rows.
                    var uomList = DialogHelper.LoadUOMList(m_abpdpnl, this.m_prjOwner.StepIDCurrent, PureComponentGridConstant.UOMNameArray[i]);
                    this.m_dictUnitOfMeasurement.Add(PureComponentGridConstant.UOMNameArray[i], uomList);
                    string preferUom = DialogHelper.LoadPreferUOM(PureComponentGridConstant.UOMNameArray[i], this.m_dvmManager);
                    this.dyDefaultUOM.Add(PureComponentGridConstant.UOMNameArray[i], preferUom);
                }
            }
        }

        /// <summary>
        /// Initialize the window
        /// </summary>
        private void InitializeWindow()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Reset to false in the Loaded handler, so the window is on top only when it first
            // opens.
            this.Topmost = true;
            // The title depends on whether the dialog serves the utility variant.
            if (this.m_bFromUtility)
            {
                this.SetWindowTitle(this.m_CulHelper.GetString("PureCompWindowUtilityTitle"));
            }
            else
            {
                this.SetWindowTitle(this.m_CulHelper.GetString("PureCompWindowTitle"));
            }

            if (this.m_bReadOnly)
            {
                // Read-only mode turns off every editing path. The AllowEdit changes take effect
                // because InitializeGrid, which runs later, adds these same field objects to the
                // layout.
                this.cmbCompName.IsEnabled = false;
                this.btnNewSameAs.IsEnabled = false;
                this.btnNew.IsEnabled = false;
                // Assigning IsEnabled directly replaces the OneWay binding to the modified flag
                // set up in InitializeDataFields, so in read-only mode these buttons stay off.
                this.btnUpdate.IsEnabled = false;
                this.btnDelete.IsEnabled = false;
                this.m_ufColumn1.Settings.AllowEdit = false;
                this.m_ufColumn2.Settings.AllowEdit = false;
                this.m_ufColumn3.Settings.AllowEdit = false;
                this.m_ufColumn4.Settings.AllowEdit = false;
                this.txtComments.IsEnabled = false;
                this.btnSelect.IsEnabled = false;
            }
            else
            {
                // In edit mode Select starts enabled. ModifiedFlag_PropertyChanged then switches
                // it against the modified flag.
                this.btnSelect.IsEnabled = true;
            }

            // Closing can cancel the close to keep unsaved edits. Closed saves the dialog status
            // and removes the exception handler installed in Startup.
            this.Closing += new CancelEventHandler(Form_Closing);
            this.Closed += new EventHandler(Form_Closed);
            this.KeyDown += PureComponentDlg_KeyDown;
        }

        /// <summary>
        /// Initialize the Category Tree view
        /// </summary>
        private void InitializeCategoryTreeView()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // With no stored preferred-node list, every node is shown and the More button is
            // turned off. That button switches between the preferred nodes and all nodes.
            if (!this.ReadPreferNodes())
            {
                this.SetAllNodeAsPrefer();
                this.SetMoreBtnEable(false);
            }

            // While m_bDispAllNode is true the preferred list is ignored, so an empty list still
            // shows the full tree.
            this.ShowTreeNode(this.m_lstPreferNodes);
        }

        /// <summary>
        /// Initialize the combo box for the component name
        /// </summary>
        private void InitializeComboBox()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Editable so the user can type the name of a new component;
            // cmbCompName_LostKeyboardFocus copies that text to the new material.
            this.cmbCompName.IsReadOnly = false;
            // Subscribed before the items are added. Nothing is selected until Startup, and that
            // selection is what fills the grid.
            this.cmbCompName.SelectionChanged += new SelectionChangedEventHandler(this.cmbCompName_SelectionChanged);

            this.CollectNameComboItems();
        }

        /// <summary>
        /// Collect ComboItems for names
        /// </summary>
        private void CollectNameComboItems()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            List<ABPDTypes.MaterialBase> lstPureComponent = new List<ABPDTypes.MaterialBase>();
            // Walks every material the manager holds. It keeps pure components, and also type 5
            // materials when the dialog was opened from a utility.
            foreach (KeyValuePair<long, ABPDTypes.MaterialBase> kvpMaterial in this.m_mManager.Materials)
            {
                if (kvpMaterial.Value.MaterialTypeID == (int)ABPDTypes.MaterialType.PureComponent)
                {
                    lstPureComponent.Add(kvpMaterial.Value);
                }
                //From Utility we need get both pure component and pseudo component
                //The Value of the pseudo component equal to 5
                else if (this.m_bFromUtility && kvpMaterial.Value.MaterialTypeID == 5)
                {
                    lstPureComponent.Add(kvpMaterial.Value);
                }
            }

            // Sorted with the name comparer so the combo lists names alphabetically.
            // ResetCombItems sorts again after saves and renames.
            lstPureComponent.Sort(MaterialNameComparer.GetSingleton());

            foreach (ABPDTypes.MaterialBase mb in lstPureComponent)
            {
                this.AddMaterialComboItems(mb);
            }
        }

        /// <summary>
        /// Add -Materials ComboItems
        /// </summary>
        /// <param name="mb">mb to add as new item.</param>
        /// <returns>Combo box item.</returns>
        private ComboBoxItem AddMaterialComboItems(ABPDTypes.MaterialBase mb)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            ComboBoxItem item = new ComboBoxItem();
            // Tag carries the material object and Content its display name. The selection handler
            // reads Tag, while a rename changes only Content until the material is saved.
            item.Tag = mb;
            item.Content = mb.Name;
            this.cmbCompName.Items.Add(item);
            return item;
        }

        /// <summary>
        /// LayoutUpdated event of the combo box for the component name
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void cmbCompName_LayoutUpdated(object sender, EventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            
             // Runs on every layout pass of the combo. Estimate stays enabled only while a name is
             // present, because EstimationDlg is opened with the combo text.
             if (this.cmbCompName.Text == System.String.Empty || this.cmbCompName.Text == null)
              {
                   this.btnEstimate.IsEnabled = false;    
              }
              else
              {
                    this.btnEstimate.IsEnabled = true;
              } 
        } 
            
        
        /// <summary>
        /// LostKeyboardFocus event of the combo box for the component name
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">KeyboardFocusChangedEventArgs</param>
        private void cmbCompName_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Applies only to an unsaved new component. When focus moves to another element and
            // the combo text is not empty, the typed text becomes the name of the new material
            // held in m_lstNewAddMaterials[0].
            if (!this.cmbCompName.IsFocused 
                && e.NewFocus != null 
                && this.cmbCompName.Text != String.Empty 
                && this.m_bIsNew)
               
            {
               this.m_lstNewAddMaterials[0].Name = this.cmbCompName.Text;
            }
           
        }

        /// <summary>
        /// Initialize the grid
        /// </summary>
        private void InitializeGrid()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            //Remove the previous one
            this.dgvPureComp.FieldLayouts.Clear();
            this.dgvPureComp.DataSource = null;
            //Fixed name column to not allow edit. but some of the row still can be editable in non validate name column
            this.m_ufColumn1.Settings.AllowEdit = false;
            // The same four field objects set up in InitializeDataFields and InitializeWindow are
            // added here, so later label changes in TreeNodeSelectionChange show in the visible
            // headers.
            this.m_FieldLayout.Fields.Add(this.m_ufColumn1);
            this.m_FieldLayout.Fields.Add(this.m_ufColumn2);
            this.m_FieldLayout.Fields.Add(this.m_ufColumn3);
            this.m_FieldLayout.Fields.Add(this.m_ufColumn4);
            this.dgvPureComp.FieldLayouts.Add(this.m_FieldLayout);
            // InitializeRecord does the setup for each row (tags, editors, default units) when the
            // grid creates a record from a bound row.
            this.dgvPureComp.InitializeRecord += new EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs>(this.dgvPureComp_InitializeRecord);
            this.dgvPureComp.RecordActivated += new EventHandler<Infragistics.Windows.DataPresenter.Events.RecordActivatedEventArgs>(dgvPureComp_RecordActivated);
            this.dgvPureComp.RecordActivating += new EventHandler<Infragistics.Windows.DataPresenter.Events.RecordActivatingEventArgs>(dgvPureComp_RecordActivating);
            this.dgvPureComp.RecordsDeleting += new EventHandler<RecordsDeletingEventArgs>(dgvPureComp_RecordsDeleting);
            this.dgvPureComp.CellUpdated += new EventHandler<CellUpdatedEventArgs>(dgvPureComp_CellUpdated);
            this.dgvPureComp.LayoutUpdated += new EventHandler(dgvPureComp_LayoutUpdated);
            this.dgvPureComp.Loaded += new RoutedEventHandler(dgvPureComp_Loaded);
            this.dgvPureComp.CellChanged += new EventHandler<CellChangedEventArgs>(dgvPureComp_CellChanged);

            // The column names equal the field names. One row is added per built-in property and
            // then one per custom property, so a grid record's index equals its DataTable row
            // index.
            DataTable dt = new DataTable();
            dt.Columns.Add("FirCol");
            dt.Columns.Add("SecCol");
            dt.Columns.Add("ThrCol");
            dt.Columns.Add("ForCol");
            foreach (PureProperty pp in PureComponentGridConstant.Items)
            {
                // The value and unit cells start out holding the rule IDs as text.
                // dgvPureComp_InitializeRecord and SetDefaultUOMValue replace what is shown, but
                // ValidateTemperatureData still reads the rule from column 2 of these DataRows.
                dt.Rows.Add(new object[] { pp.strName, pp.nValidationId.ToString(), pp.nUOMValidationId.ToString(), pp.strDescription });
            }
            //Custom Material properties.
            foreach (KeyValuePair<long, ABPDTypes.TypeCustomMaterialProperty> entry in this.m_mManager.CustomTypeMaterialProperties)
            {
                // Custom rows carry ValidationID and the UOMBasis text in columns 1 and 2.
                // m_tcmpCustomViewLst gets the property at the matching position, so custom row r
                // maps to list index r minus NodeRangeDict[2700].X.
                dt.Rows.Add(new object[] { entry.Value.PropertyName, 
                                            entry.Value.ValidationID,
                                            entry.Value.UOMBasis,
                                            "" });
                this.m_tcmpCustomViewLst.Add(entry.Value);
            }  
            this.m_dtPureCompSrc = dt;
            // Binding the DefaultView means rows added to m_dtPureCompSrc later, as
            // btnSelect_Click does, show up as new grid records.
            this.dgvPureComp.DataSource = dt.DefaultView;
        }

        /// <summary>
        /// RecordsDeleting event of the data view grid.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Record deleting event arguments</param>
        private void dgvPureComp_RecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Suppresses the confirmation prompt so that btnSelect_Click can delete the custom
            // rows one after another without asking the user. AllowDelete is only true during that
            // loop.
            e.DisplayPromptMessage = false;
        }

        /// <summary>
        /// CellChanged for the grid for style updates
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void dgvPureComp_CellChanged(object sender, CellChangedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Reacts only to the value cell of the phase row, the third row of node 1400. Choosing
            // combo entry index 2 styles the fourth cell as an enabled button; any other choice
            // styles it as a disabled one. dgvPureComp_LayoutUpdated applies the same rule on
            // redraw.
            if (e.Cell.Record.Index == (int)PureComponentGridConstant.NodeRangeDict[1400].X + 2
                && e.Cell.Field.Index == 1)
            {
                // The phase cell's editor is the Phase combo style that
                // dgvPureComp_InitializeRecord assigned to this row.
                XamComboEditor xce = e.Editor as XamComboEditor;
                CellValuePresenter presenter = CellValuePresenter.FromCell(e.Cell.Record.Cells[3]);
                if (xce.SelectedIndex == 2)
                {
                    presenter.Style = this.FindResource("EnableButtonStyle") as Style;
                }
                else
                {
                    presenter.Style = this.FindResource("DisableButtonStyle") as Style;
                }
            }

            // The cell value seen here is kept in m_strOldCellValue. SetCellWithDefaultUOM
            // compares the unit that is in place after the edit against it.
            this.m_strOldCellValue = e.Cell.Value != null ? e.Cell.Value.ToString() : string.Empty;
        }

        /// <summary>
        /// Start up        
        /// </summary>
        /// <param name="selectID">The matrailID when open the dialog. if this vaule is matrial ID then the material will be shown, Otherwise, the first part of matrial will be shown.</param>
        private void Startup(long selectID)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            (this.tvCategory.Items[0] as CategoryTreeViewItem).IsSelected = true;

            // The placeholder prompt is written while m_bModifyComment is false. The TextChanged
            // handler is attached only afterwards, so this first text never reaches it.
            this.m_bModifyComment = false;
            this.txtComments.Text = this.m_CulHelper.GetString("EnterPropertyComment");
            this.m_bModifyComment = true;

            this.txtComments.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtComments_TextChanged);
            this.txtComments.GotFocus += new System.Windows.RoutedEventHandler(this.txtComments_GotFocus);

            //Select the Material To Display
            foreach (ComboBoxItem item in this.cmbCompName.Items)
            {
                // Picks the combo item whose material has the requested ID. Setting SelectedItem
                // runs cmbCompName_SelectionChanged, which loads that material into the grid.
                if ((item.Tag as ABPDTypes.MaterialBase).MaterialID == selectID)
                {
                    this.cmbCompName.SelectedItem = item;
                    break;
                }
            }

            // With no match, as with matid -1 from the shorter constructors, the first sorted item
            // is shown. An empty list leaves nothing selected.
            if (this.cmbCompName.SelectedItem == null && this.cmbCompName.Items.Count > 0)
            {
                this.cmbCompName.SelectedItem = this.cmbCompName.Items[0];
            }

            // The image control needs a loaded window, so the first image is created and shown in
            // PureComponentDlg_Loaded rather than here.
            this.Loaded += new System.Windows.RoutedEventHandler(this.PureComponentDlg_Loaded);

            // Paired with DialogHelper.ResetExceptionHandler in Form_Closed.
            DialogHelper.SetExceptionHandler();

            // From here on, selection changes also rebuild the structure image.
            this.m_bInitialization = false;
        }

        /// <summary>
        /// Read the Prefer nodes
        /// </summary>
        /// <returns></returns>
        public bool ReadPreferNodes()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Fills m_lstPreferNodes and m_strPreferFilePath by reference, under the window's
            // Name. The result tells InitializeCategoryTreeView whether stored preferences exist.
            return this.m_mManager.LoadPreferNodes(ref this.m_lstPreferNodes, ref this.m_strPreferFilePath, this.Name);
        }

        /// <summary>
        /// Set property as all node as Prefer.
        /// </summary>
        public void SetAllNodeAsPrefer()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Leaves m_lstPreferNodes unchanged; ShowTreeNode simply ignores the list while this
            // flag is true.
            this.m_bDispAllNode = true;
        }

        /// <summary>
        /// Save the Prefer File Location
        /// </summary>
        public void SavePreferFileLoc()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Writes the list back under the same Name key that ReadPreferNodes reads.
            this.m_mManager.SavePreferNodes(this.m_lstPreferNodes, this.m_strPreferFilePath, this.Name);
        }

        /// <summary>
        /// Build Grid ComboBox Style Dictionary
        /// </summary>
        private void BuildGridComboStyleDictionary()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // One combo style per UOM name, keyed by that name. dgvPureComp_InitializeRecord finds
            // it through m_dictValidateUOM for built-in rows and through UOMNameArray for custom
            // rows.
            foreach (KeyValuePair<string, List<string>> kvp in this.m_dictUnitOfMeasurement)
            {
                this.m_dictComboStyle.Add(kvp.Key, DialogHelper.BuildComboBoxStyleObject(kvp.Value));
            }

            //Custom property drop down list
            foreach (KeyValuePair<long, List<ABPDTypes.CustomMaterialPropDropdownData>> kvp in m_mManager.CustomTypeMaterialProertyDropdown)
            {
                // Each custom dropdown property gets its own style, keyed by the property ID as
                // text. dgvPureComp_InitializeRecord uses that key for ValidationID 0.
                List<string> lstDropdownList = new List<string>();
                foreach (ABPDTypes.CustomMaterialPropDropdownData cmpdd in kvp.Value)
                {
                    lstDropdownList.Add(cmpdd.strPropDropdownChoice);
                }
                // A blank entry is added when missing so the user can clear the choice. Sorting
                // then places it where SortHelper.Compare puts it.
                if (!lstDropdownList.Contains(string.Empty))
                {
                    lstDropdownList.Add(string.Empty);
                }
                lstDropdownList.Sort(SortHelper.Compare);
                this.m_dictComboStyle.Add(kvp.Key.ToString(), DialogHelper.BuildComboBoxStyleObject(lstDropdownList));
            }
            // Adds the Categories, Periods and Phase styles that dgvPureComp_InitializeRecord
            // needs for the category, atom and phase rows.
            this.BuildSecondColStyleObject();
        }

        /// <summary>
        /// Build Grid Style Dictionary
        /// </summary>
        private void BuildGridStyleDictionary()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // DisableCellStyle makes the text editor both disabled and unfocusable, so keyboard
            // navigation skips cells that have no editor.
            Style disableCellStyle = new Style(typeof(XamTextEditor));
            Setter setIsEnabled = new Setter(Control.IsEnabledProperty, false);
            Setter setFocus = new Setter(Control.FocusableProperty, false);
            disableCellStyle.Setters.Add(setIsEnabled);
            disableCellStyle.Setters.Add(setFocus);
            this.m_dictGridStyle.Add("DisableCellStyle", disableCellStyle);
        }

        /// <summary>
        /// Build Second Col Style Objects
        /// </summary>
        private void BuildSecondColStyleObject()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            //Category node
            List<string> catItemList = this.m_mManager.Catergories;
            
            // Category names come from the manager. A blank is added when missing so a category
            // can be cleared.
            if (!catItemList.Contains(string.Empty))
            {
                catItemList.Add(string.Empty);
            }

            catItemList.Sort(SortHelper.Compare);
            this.m_dictComboStyle.Add("Categories", DialogHelper.BuildComboBoxStyleObject(catItemList));
            //Period node
            List<string> atomNameList = this.m_mManager.PeriodsNames;
            // The atom list always gets a blank entry so an atom row can be cleared.
            // GetPropertyValue returns "0" for any name that is not in PerodsAtoms.
            atomNameList.Add("");
            atomNameList.Sort(SortHelper.Compare);
            this.m_dictComboStyle.Add("Periods", DialogHelper.BuildComboBoxStyleObject(atomNameList));
            //Pharse
            List<string> phaselist = new List<string>();

            // The phase choices are localized labels. GetPropertyValue turns the liquid label back
            // into the stored text "Liquid1", and FillGridWithData does the reverse when loading.
            phaselist.Add(this.m_CulHelper.GetString("GasPhase"));
            phaselist.Add(this.m_CulHelper.GetString("LiquidPhase"));
            phaselist.Add(this.m_CulHelper.GetString("SolidPhase"));

            this.m_dictComboStyle.Add("Phase", DialogHelper.BuildComboBoxStyleObject(phaselist));
        }

        /// <summary>
        /// Set Window Title
        /// </summary>
        /// <param name="str">Title String</param>
        private void SetWindowTitle(string str)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            this.Title = str;
        }

        /// <summary>
        /// Display Relate care
        /// </summary>
        /// <param name="Begin"></param>
        /// <param name="End"></param>
        private void DisplayRelateRows(int Begin, int End)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Shows only the records whose index lies in the half-open range [Begin, End) and
            // collapses the rest. For a node range of (10, 25), rows 10 to 24 are visible.
            foreach (DataRecord dr in this.dgvPureComp.Records)
            {
                if (dr.Index < Begin || dr.Index >= End)
                {
                    dr.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    dr.Visibility = System.Windows.Visibility.Visible;
                }
            }

            // Makes the first row of the section active, which raises the record activation
            // handlers that refresh the comment box.
            if (Begin < this.dgvPureComp.Records.Count)
            {
                (this.dgvPureComp.Records[Begin] as DataRecord).IsActive = true;
            }
        }

        /// <summary>
        /// Set more button enable
        /// </summary>
        /// <param name="IsEnabled"></param>
        private void SetMoreBtnEable(bool IsEnabled)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            this.btnMore.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// Set node select btn enable
        /// </summary>
        /// <param name="IsEnabled"></param>
        private void SetNodeSelBtnEable(bool IsEnabled)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            this.btnNodeSel.IsEnabled = IsEnabled;
        }

        /// <summary>
        /// Show the Tree Node
        /// </summary>
        /// <param name="listPreferNode">List Prefer Node</param>
        private void ShowTreeNode(List<int> listPreferNode)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The CategoryTreeViewItem objects in m_dictAllTreeViewItems are reused, so
            // ClearTreeNodes must first detach them from their old parents.
            this.ClearTreeNodes();

            // Placeholder parent. A sub node met before any visible top node is attached to it and
            // therefore never appears in the tree.
            CategoryTreeViewItem newItem = new CategoryTreeViewItem();
            foreach (KeyValuePair<int, CategoryTreeViewItem> kvp in this.m_dictAllTreeViewItems)
            {
                // A node is shown when all nodes are requested or its ID is in the preferred list.
                // Its selection action is bound to TreeNodeSelectionChange at the same time.
                if (this.m_bDispAllNode|| listPreferNode.Contains(kvp.Value.NodeID))
                {
                    kvp.Value.CanbeVisible = true;
                    kvp.Value.Action = new TreeNodeSelectionChange(this.TreeNodeSelectionChange);
                    // Sub nodes attach to the most recent visible top node. This depends on
                    // m_dictAllTreeViewItems being enumerated in the order LoadAllTreeViewItem
                    // added the IDs.
                    if (!kvp.Value.IsSubNode)
                    {
                        this.tvCategory.Items.Add(kvp.Value);
                        newItem = kvp.Value;
                    }
                    else
                    {
                        newItem.Items.Add(kvp.Value);
                    }      
                }
            }
        }

        /// <summary>
        /// Clear Tree Node
        /// </summary>
        private void ClearTreeNodes()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Each top node loses its children before the top nodes are removed, so every item is
            // free of a parent when ShowTreeNode adds it again. WPF refuses to add an element that
            // still has a logical parent to another items control.
            foreach (TreeViewItem tvItem in this.tvCategory.Items)
            {
                if (tvItem.Items.Count > 0)
                {
                    tvItem.Items.Clear();
                }
            }
            this.tvCategory.Items.Clear();
        }

        /// <summary>
        /// Load Tree Icon Image
        /// </summary>
        private void LoadTreeIconImage()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            Assembly selfAssembly = this.GetType().Assembly;
            System.IO.Stream myStream = null;
            string iconKey = "";
            string imgFilename = "";
            string namespaceName = this.GetType().Namespace;
            selfAssembly.GetManifestResourceNames();

            try
            {
                // Each pass picks one embedded file name and its dictionary key: the open and
                // closed images for top folders, then for sub folders.
                for (int i = 0; i < 4; i++)
                {
                    switch (i)
                    {
                        case 0:
                            imgFilename = "opened_folder.bmp";
                            iconKey = "OpenFolder";
                            break;
                        case 1:
                            imgFilename = "opened_s.bmp";
                            iconKey = "OpenSubFolder";
                            break;
                        case 2:
                            imgFilename = "closed_folder.bmp";
                            iconKey = "CloseFolder";
                            break;
                        case 3:
                            imgFilename = "closed_s.bmp";
                            iconKey = "CloseSubFolder";
                            break;
                    }

                    // The images are embedded resources of this assembly, found under the class's
                    // namespace.
                    BitmapImage img = DialogHelper.LoadImageFromEmbeddedResx(namespaceName, imgFilename, selfAssembly);
                    this.m_dictTreeIcons.Add(iconKey, img);
                }
            }
            catch
            {
                 // Any failure is reported and the remaining icons are not loaded.
                 // LoadAllTreeViewItem reads all four keys afterwards.
                 ErrorReporter.ErrorReporter.ReportError("Material Pure Component dialog load the Icons for the TreeViewItems.", ErrorLevel.Medium, " Exception here.", false, true, true);
            }
            finally
            {
                if (myStream != null)
                {
                    myStream.Close();
                }
            }
        }

        /// <summary>
        /// Load all Tree ViewItem Info
        /// </summary>
        private void LoadAllTreeViewItem()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            int i = 0;
            // TreeNodeIDs and TreeNodeNames are parallel arrays walked with the counter i. Slot 0
            // of a TreeNodeNames entry holds a top-node resource key; when slot 0 is empty, slot 1
            // holds a sub-node key.
            foreach (int nodeID in PureComponentTreeViewConstant.TreeNodeIDs)
            {
                CategoryTreeViewItem ctvi = new CategoryTreeViewItem();
                ctvi.NodeID = nodeID;
                if (PureComponentTreeViewConstant.TreeNodeNames[i][0] != string.Empty)
                {
                    string strID = PureComponentTreeViewConstant.TreeNodeNames[i][0];
                    ctvi.NodeName = this.m_CulHelper.GetString(strID);
                    ctvi.IsSubNode = false;
                    ctvi.SelectedImage = this.m_dictTreeIcons["OpenFolder"];
                    ctvi.UnselectedImage = this.m_dictTreeIcons["CloseFolder"];
                }
                else
                {
                    string strID = PureComponentTreeViewConstant.TreeNodeNames[i][1];
                    ctvi.NodeName = this.m_CulHelper.GetString(strID);
                    ctvi.IsSubNode = true;
                    ctvi.SelectedImage = this.m_dictTreeIcons["OpenSubFolder"];
                    ctvi.UnselectedImage = this.m_dictTreeIcons["CloseSubFolder"];
                }
                // Every item starts hidden with its closed icon; ShowTreeNode decides which ones
                // become visible.
                ctvi.CanbeVisible = false;
                ctvi.SetDefaultImage(ctvi.UnselectedImage);
                // Keyed by node ID, which is also the key of
                // PureComponentGridConstant.NodeRangeDict, so each node maps directly to its range
                // of grid rows.
                this.m_dictAllTreeViewItems.Add(ctvi.NodeID, ctvi);
                i++;
            }
        }

        /// <summary>
        /// Material dialog loaded
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void PureComponentDlg_Loaded(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Creates the hosted image control now that the window is loaded. This also empties
            // m_strCompressedString and sets the image tag to EMPTY.
            this.NewMolImgInstance();
            // The compressed structure is read again from property 2 of the material that Startup
            // selected, because FillGridWithData skipped the image during initialization.
            this.FillComprssedString(this.EditingComponent);

            TagStatus imgStatus = TagStatus.EMPTY;
            // An empty string means the material has no stored structure, so there is nothing to
            // show.
            if(1 > m_strCompressedString.Length)
            {
                imgStatus = TagStatus.EMPTY;
            }
            else
            {
                imgStatus = TagStatus.ORIGINAL;
            }
            this.DisplayMoleImage(imgStatus);
            // Ends the on-top start set in InitializeWindow.
            this.Topmost = false;
        }

        /// <summary>
        /// Fill the comprssed string with compress string from the Mol file.
        /// </summary>
        /// <param name="mb">The mat</param>
        private void FillComprssedString(ABPDTypes.MaterialBase mb)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Property ID 2 holds the compressed structure string. A null material, a missing
            // property or a null value all produce an empty string.
            if (mb != null 
                && mb.Properties.ContainsKey(2L) 
                && mb.Properties[2L].Value != null)
            {
                this.m_strCompressedString = mb.Properties[2L].Value;
            }
            else
            {
                this.m_strCompressedString = string.Empty;
            }
        }

        /// <summary>
        /// Display the molecule image with decompression.
        /// </summary>
        /// <param name="imgStatus"></param>
        private void DisplayMoleImage(TagStatus imgStatus)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Acts only when the unmanaged host environment is present, an image control exists
            // and there is data. Otherwise neither the control nor gridMolImg.Tag changes, and the
            // caller's imgStatus is dropped.
            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment && this.m_MoleImgContrl != null && !string.IsNullOrEmpty(this.m_strCompressedString))
            {
                this.m_MoleImgContrl.CompressedString = this.m_strCompressedString;
                this.m_MoleImgContrl.LoadCompressedString();
                // gridMolImg.Tag carries the image's persistence status, which UpdateDataFromGrid
                // turns into an action on property 2.
                gridMolImg.Tag = imgStatus;
                gridMolImg.Visibility = System.Windows.Visibility.Hidden;
                gridMolImg.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Fill Grid with data
        /// </summary>
        /// <param name="mb">Material</param>
        private void FillGridWithData(ABPDTypes.MaterialBase mb)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            //For storing and displaying the molecular image.
            if (mb.Properties.ContainsKey(2L) && !this.m_bInitialization)
            {
                // During initialization the image is left to PureComponentDlg_Loaded. Otherwise,
                // when the material has property 2, the stored structure is shown as ORIGINAL;
                // when it lacks it, an empty image is shown.
                this.FillComprssedString(mb);
                this.DisplayMoleImage(TagStatus.ORIGINAL);
            }
            else
            {
                this.m_strCompressedString = string.Empty;
                this.DisplayMoleImage(TagStatus.EMPTY);
            }

            // For each record, cell 1's Tag holds the value property ID and cell 2's Tag the unit
            // or second property ID, with -1 for none. The branches below cover three cases: value
            // only, value plus second property, and second property only.
            foreach (DataRecord dr in this.dgvPureComp.Records)
            {
                long lProp1 = -1;
                long lProp2 = -1;

                //for Native material properties
                if (dr.Cells[1].Tag != null)
                {
                    lProp1 = Convert.ToInt64(dr.Cells[1].Tag);
                }
                if (dr.Cells[2].Tag != null)
                {
                    lProp2 = Convert.ToInt64(dr.Cells[2].Tag);
                }

                // Value-only rows: the property's value goes to cell 1 and its unit, when there is
                // one, to cell 2. Cells 0 and 3 take the property's persistence status, or EMPTY
                // when the material lacks the property.
                if (-1 != lProp1 && -1 == lProp2)
                {
                    // Property 30 is the phase. The stored text "Liquid1" is shown as the
                    // localized liquid label and any other text as stored. A material without the
                    // property shows the liquid label with status EMPTY, so the label is only
                    // saved once it is edited.
                    if (lProp1 == 30)
                    {
                        if (mb.Properties.ContainsKey(lProp1))
                        {
                            if (mb.Properties[lProp1].Value.Equals("Liquid1"))
                            {
                                dr.Cells[1].Value = this.m_CulHelper.GetString("LiquidPhase");
                            }
                            else if (mb.Properties[lProp1].Value.Equals("Solid"))
                            {
                                dr.Cells[1].Value = mb.Properties[lProp1].Value;
                            }
                            else
                            {
                                dr.Cells[1].Value = mb.Properties[lProp1].Value;
                            }

                            //Set Tool Tip Which Record has Comment
                            this.SetRecordPropertyComment(mb, lProp1, dr);

                            this.SetCellsTag(mb.Properties[lProp1], dr.Cells[0]);
                        }
                        else
                        {
                            dr.Cells[1].Value = this.m_CulHelper.GetString("LiquidPhase");
                            dr.Cells[0].Tag = TagStatus.EMPTY;
                        }

                        // Recorded for the Phase property. The continue skips the comment call at
                        // the end of the loop; for an existing property that call already ran in
                        // the branch above.
                        this.m_strPhase = dr.Cells[1].Value.ToString();
                        continue;
                    }
                    else if (lProp1 == 916)
                    {
                        // Property 916 is shown with two dashes inserted. For a stored string of 4
                        // to 10 characters, one dash goes before the last three characters and
                        // another before the last one, so "1234567" becomes "1234-567" and then
                        // "1234-56-7". Shorter or longer strings are shown as stored.
                        if (mb.Properties.ContainsKey(lProp1))
                        {
                            if (!String.IsNullOrEmpty(mb.Properties[lProp1].Value))
                            {
                                string strValue = mb.Properties[lProp1].Value;
                                if (strValue.Length >= 4 && strValue.Length <= 10)
                                {
                                    strValue = strValue.Insert(strValue.Length-3, "-");
                                    strValue = strValue.Insert(strValue.Length-1, "-");
                                }
                                dr.Cells[1].Value = strValue;
                            }
                            if (!string.IsNullOrEmpty(mb.Properties[lProp1].UOM))
                            {
                                dr.Cells[2].Value = mb.Properties[lProp1].UOM;
                            }
                            this.SetCellsTag(mb.Properties[lProp1], dr.Cells[0]);
                            this.SetCellsTag(mb.Properties[lProp1], dr.Cells[3]);
                        }
                        else
                        {
                            dr.Cells[0].Tag = TagStatus.EMPTY;
                            dr.Cells[3].Tag = TagStatus.EMPTY;
                        }
                        continue;
                    }
                    else
                    {
                        if (mb.Properties.ContainsKey(lProp1))
                        {
                            if (!String.IsNullOrEmpty(mb.Properties[lProp1].Value))
                            {
                                dr.Cells[1].Value = mb.Properties[lProp1].Value;
                            }
                            if (!string.IsNullOrEmpty(mb.Properties[lProp1].UOM))
                            {
                                dr.Cells[2].Value = mb.Properties[lProp1].UOM;
                            }
                            this.SetCellsTag(mb.Properties[lProp1], dr.Cells[0]);
                            this.SetCellsTag(mb.Properties[lProp1], dr.Cells[3]);
                        }
                        else
                        {
                            dr.Cells[0].Tag = TagStatus.EMPTY;
                            dr.Cells[3].Tag = TagStatus.EMPTY;
                        }
                    }                    
                }
                else if (-1 != lProp1 && -1 != lProp2)
                {
                    // Two-property rows: the value side passes through SetPropertyValue, which
                    // turns IDs 38 to 47 into element symbols, and the second side through
                    // SetPropertyUOM, which turns IDs 48 to 57 into numbers.
                    if (mb.Properties.ContainsKey(lProp1))
                    {
                        if (!string.IsNullOrEmpty(mb.Properties[lProp1].Value))
                        {
                            dr.Cells[1].Value = this.SetPropertyValue(mb.Properties[lProp1]);
                        }
                        // The value side's status goes to cell 0, and the second property's status
                        // goes to cell 3 further down.
                        this.SetCellsTag(mb.Properties[lProp1], dr.Cells[0]);
                    }

                    if (mb.Properties.ContainsKey(lProp2))
                    {
                        //Processing the UOM, period must be correctly identified.
                        if (!string.IsNullOrEmpty(mb.Properties[lProp2].Value))
                        {
                            dr.Cells[2].Value = this.SetPropertyUOM(mb.Properties[lProp2]);
                        }
                        else if (!string.IsNullOrEmpty(mb.Properties[lProp2].UOM))
                        {
                            dr.Cells[2].Value = mb.Properties[lProp2].UOM;
                        }
                        this.SetCellsTag(mb.Properties[lProp2], dr.Cells[3]);
                    }
                }
                else if (-1 == lProp1 && -1 != lProp2 && mb.Properties.ContainsKey(lProp2))
                {
                    // Second-property-only rows show the unit of a real-valued property and the
                    // stored value of any other type. Only cell 3 gets a status.
                    if (mb.Properties[lProp2].PropertyType.Type == ABPDTypes.TypeValues.Real
                        && !string.IsNullOrEmpty(mb.Properties[lProp2].UOM))
                    {
                        dr.Cells[2].Value = mb.Properties[lProp2].UOM;
                    }
                    else if(!string.IsNullOrEmpty(mb.Properties[lProp2].Value))
                    {
                        dr.Cells[2].Value = mb.Properties[lProp2].Value;
                    }

                    this.SetCellsTag(mb.Properties[lProp2], dr.Cells[3]);
                }

                //Set Tool Tip Which Record has Comment
                this.SetRecordPropertyComment(mb, lProp1, dr);
            }
        }

        /// <summary>
        /// Set Property value, especially for Second Node
        /// </summary>
        /// <param name="mp">Material properties</param>
        /// <returns>Propertyvalue</returns>
        private object SetPropertyValue(ABPDTypes.MaterialProperty mp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // IDs 38 to 47 store an atomic number as text, which is turned into the element symbol
            // from m_mManager.Periods; a stored "12" shows Periods[12].strSymbol. Empty text,
            // "-1", 0 or a number that is not a key all give an empty cell.
            if (mp.PropertyType.PropertyID >= 38 
                && mp.PropertyType.PropertyID <= 47)
            {
                //Set Atom information here.
                int nID = 0;
                if (this.ValidateValue(mp.Value) && "-1" != mp.Value)
                {
                    nID = Convert.ToInt32(mp.Value);
                }

                if (0 == nID)
                {
                    return string.Empty;
                }
                else
                {
                    if (m_mManager.Periods.ContainsKey(nID))
                    {
                        return m_mManager.Periods[nID].strSymbol;
                    }
                    
                    return string.Empty;
                }
            }
            else
            {
                return mp.Value;
            }
        }

        /// <summary>
        /// Set property UOM, especially for Second Node
        /// </summary>
        /// <param name="mp">Material properties</param>
        /// <returns>Property UOM</returns>
        private object SetPropertyUOM(ABPDTypes.MaterialProperty mp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // IDs 48 to 57 store a number as text. A positive value other than 1e+35 is returned
            // through double.ToString, so "2" stays "2"; empty text, "0", zero, negative values
            // and 1e+35 show as an empty cell.
            if (mp.PropertyType.PropertyID >= 48 
                && mp.PropertyType.PropertyID <= 57)
            {
                double valueAsDouble = 0;
                if (this.ValidateValue(mp.Value) && "0" != mp.Value)
                {
                    valueAsDouble = Convert.ToDouble(mp.Value);
                }

                if (valueAsDouble > 0 && valueAsDouble != 1e+35)
                {
                    return valueAsDouble.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return mp.Value;
            }
        }

        /// <summary>
        /// Check value valid or not.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>if the value is valid.</returns>
        private bool ValidateValue(string value)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (value == null || value == string.Empty)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Check value valid or not.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>if the value is valid.</returns>
        private bool ValidateValue(object value)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Only a non-empty string counts as valid. Any other object, such as a boxed number,
            // returns false even though it holds a value; DataValid, by contrast, accepts anything
            // whose text is not empty.
            if (value != null)
            {
                string strValue = value as string;
                if (strValue == null || strValue == string.Empty)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Highlight Comment Which Record has Comment.
        /// </summary>
        /// <param name="mb">Material</param>
        /// <param name="propId">PropID</param>
        /// <param name="row">Data record</param>
        private void SetRecordPropertyComment(ABPDTypes.MaterialBase mb, long propId, DataRecord row)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // A non-empty comment is stored in the record's Tag, which the comment box shows when
            // the record becomes active. The name cell gets a trailing " *" once, and the row
            // index is added to m_lstCommentRows without duplicates.
            if (mb.Properties.ContainsKey(propId) && 
                mb.Properties[propId].Comment != null &&
                mb.Properties[propId].Comment != String.Empty)
            {
                row.Tag = mb.Properties[propId].Comment;
                if (!(row.Cells[0].Value).ToString().Contains(" *"))
                {
                    row.Cells[0].Value = (row.Cells[0].Value).ToString() + " *";
                }
                if (!this.m_lstCommentRows.Contains(row.Index))
                {
                    this.m_lstCommentRows.Add(row.Index);
                }
            }
        }

        /// <summary>
        /// Set Cells Tag for property
        /// </summary>
        /// <param name="materialProperty">Material property</param>
        /// <param name="cell">cell</param>
        private void SetCellsTag(ABPDTypes.MaterialProperty materialProperty, Cell cell)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Maps the property's persistence status to the cell status one to one. Any other
            // status leaves the cell's existing Tag untouched.
            if (materialProperty.PropertyStatus == ABPDTypes.PersistenceStatus.Original)
            {
                cell.Tag = TagStatus.ORIGINAL;
            }
            else if (materialProperty.PropertyStatus == ABPDTypes.PersistenceStatus.Modified)
            {
                cell.Tag = TagStatus.MODIFIED;
            }
            else if (materialProperty.PropertyStatus == ABPDTypes.PersistenceStatus.Deleted)
            {
                cell.Tag = TagStatus.DELETED;
            }
            else if (materialProperty.PropertyStatus == ABPDTypes.PersistenceStatus.New)
            {
                cell.Tag = TagStatus.NEWADD;
            }
        }

        /// <summary>
        /// Grey the new creation buttons
        /// </summary>
        private void GreyButtons()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Turned off while a new component is being named or edited, so a second one cannot be
            // started. LightButtons turns them back on after a save, a revert or a cancelled name
            // dialog.
            this.btnDelete.IsEnabled = false;
            this.btnNewSameAs.IsEnabled = false;
            this.btnNew.IsEnabled = false;
        }

        /// <summary>
        /// Light the new creation button.
        /// </summary>
        private void LightButtons()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            this.btnDelete.IsEnabled = true;
            this.btnNewSameAs.IsEnabled = true;
            this.btnNew.IsEnabled = true;
        }

        /// <summary>
        /// Clear Grid Data
        /// </summary>
        private void ClearGridData()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            //Set all of the cell value as empty when try to select another material
            foreach (DataRecord dr in this.dgvPureComp.Records)
            {
                // Both status cells return to EMPTY, so the next material's properties start from
                // a clean state in FillGridWithData.
                dr.Cells[0].Tag = TagStatus.EMPTY;
                dr.Cells[3].Tag = TagStatus.EMPTY;

                //for first column defaut value as empty should not be 0.00
                if (Convert.ToInt32(dr.Cells[1].Tag) != -1)
                {
                    dr.Cells[1].Value = string.Empty;
                }
                //for second column defaut value as empty should not be 0.00
                if (Convert.ToInt32(dr.Cells[2].Tag) != -1)
                {
                    dr.Cells[2].Value = string.Empty;
                }
                //Clear All Comment and Highlight
                if (dr.Tag != null && (dr.Tag).ToString() != string.Empty)
                {
                    dr.Tag = string.Empty;
                }
                //remove the star
                if (dr.Cells[0].Value != null && (dr.Cells[0].Value).ToString().Contains(" *"))
                {
                    dr.Cells[0].Value = (dr.Cells[0].Value).ToString().Replace(" *", "");
                }
                // Cleared on every pass. Only the final empty list matters, and
                // SetRecordPropertyComment fills it again while the next material loads.
                this.m_lstCommentRows.Clear();
                //Set Default UOM
                this.SetDefaultUOMValue(dr);
            }

            //Reset Comment in Comment textbox
            this.m_bModifyComment = false;
            // The comment box is cleared while m_bModifyComment is false, so clearing it does not
            // set the modified flag.
            this.txtComments.Clear();
            this.m_bModifyComment = true;
        }

        /// <summary>
        /// Check if Row has comment
        /// </summary>
        /// <param name="cvp">cell value presenter</param>
        /// <returns>if cell is empty</returns>
        private bool RowHasComment(CellValuePresenter cvp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Records without a comment are painted black. For the name cell of a commented
            // record, the list is rotated (its first entry moves to the end) and true is returned;
            // every other cell returns false.
            if (!this.m_lstCommentRows.Contains(cvp.Record.Index))
            {
                cvp.Foreground = Brushes.Black;
            }

            if (this.m_lstCommentRows.Contains(cvp.Record.Index) && cvp.Field.Index == 0)
            {
                int nCellRow = this.m_lstCommentRows[0];
                this.m_lstCommentRows.RemoveAt(0);
                this.m_lstCommentRows.Add(nCellRow);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Set Default UOM Value
        /// </summary>
        /// <param name="dr">Data Record</param>
        private void SetDefaultUOMValue(DataRecord dr)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            int rIndex = dr.Index;
            // Built-in rows end at NodeRangeDict[2600].Y. Their UOM rule is read from Items and
            // turned into the preferred unit through m_dictValidateUOM and dyDefaultUOM.
            Point p = PureComponentGridConstant.NodeRangeDict[2600];
            if (rIndex < Convert.ToInt32(p.Y))
            {
                string uom = this.m_dictValidateUOM[PureComponentGridConstant.Items[dr.Index].nUOMValidationId];
                dr.Cells[2].Value = this.dyDefaultUOM[uom];
            }
            else
            {
                // Custom rows index m_tcmpCustomViewLst by their row minus the start of the 2700
                // range: row 120 with a range starting at 115 uses entry 5. UOMBasis is a
                // one-character digit; subtracting '0' gives its number, so "3" picks
                // UOMNameArray[3]. A null or empty basis leaves the cell unchanged.
                p = PureComponentGridConstant.NodeRangeDict[2700];
                int customProIndex = dr.Index - Convert.ToInt32(p.X);
                if (dr.Index < this.m_dtPureCompSrc.Rows.Count
                    && this.m_tcmpCustomViewLst[customProIndex].UOMBasis != null
                    && this.m_tcmpCustomViewLst[customProIndex].UOMBasis != "")
                {
                    char i = Convert.ToChar(this.m_tcmpCustomViewLst[customProIndex].UOMBasis);
                    i -= '0';
                    string uom = PureComponentGridConstant.UOMNameArray[i];
                    dr.Cells[2].Value = this.dyDefaultUOM[uom];
                }
            }
        }

        /// <summary>
        /// If Cell Not Empty
        /// </summary>
        /// <param name="cvp">cell value presenter</param>
        /// <returns>If cell is not empty</returns>
        private bool IfCellNotEmpty(CellValuePresenter cvp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // True only for a name cell (field 0) with non-empty text; cells in every other column
            // return false.
            if (cvp.Value != null && (cvp.Value).ToString() != string.Empty && cvp.Field.Index == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reset the cell status tags after the data has been saved.
        /// </summary>
        private void ClearTagNote()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Runs after a successful save. DELETED becomes EMPTY, and NEWADD or MODIFIED becomes
            // ORIGINAL, matching what UpdateChages just stored. For rows without a second
            // property, cell 3 follows cell 0 because both describe the same property.
            foreach (DataRecord dr in this.dgvPureComp.Records)
            {
                //Original atom information will not be clear when switch the material
                if (dr.Cells[1].Tag != null && Convert.ToInt64(dr.Cells[1].Tag) != -1)
                {
                    if ((TagStatus)dr.Cells[0].Tag == TagStatus.DELETED)
                    {
                        dr.Cells[0].Tag = TagStatus.EMPTY;
                        if (dr.Cells[2].Tag == null || Convert.ToInt64(dr.Cells[2].Tag) == -1)
                        {
                            dr.Cells[3].Tag = TagStatus.EMPTY;
                        }
                    }
                    else if ((TagStatus)dr.Cells[0].Tag == TagStatus.NEWADD || (TagStatus)dr.Cells[0].Tag == TagStatus.MODIFIED)
                    {
                        dr.Cells[0].Tag = TagStatus.ORIGINAL;
                        if (dr.Cells[2].Tag == null || Convert.ToInt64(dr.Cells[2].Tag) == -1)
                        {
                            dr.Cells[3].Tag = TagStatus.ORIGINAL;
                        }
                    }
                    else if ((int)dr.Cells[0].Tag == 0 || (TagStatus)dr.Cells[0].Tag == TagStatus.EMPTY)
                    {
                        if (dr.Cells[2].Tag == null || Convert.ToInt64(dr.Cells[2].Tag) == -1)
                        {
                            // Rows that are EMPTY or in the status with value 0 copy that status
                            // to cell 3 when they have no second property.
                            dr.Cells[3].Tag = dr.Cells[0].Tag;
                        }
                    }
                }

                // Rows with a second property keep an independent status in cell 3, moved on by
                // the same rules.
                if (dr.Cells[2].Tag != null && Convert.ToInt64(dr.Cells[2].Tag) != -1)
                {
                    if ((TagStatus)dr.Cells[3].Tag == TagStatus.DELETED)
                    {
                        dr.Cells[3].Tag = TagStatus.EMPTY;
                    }
                    else if ((TagStatus)dr.Cells[3].Tag == TagStatus.NEWADD || (TagStatus)dr.Cells[3].Tag == TagStatus.MODIFIED)
                    {
                        dr.Cells[3].Tag = TagStatus.ORIGINAL;
                    }
                }
            }

            //molecule image
            if(null != gridMolImg.Tag)
            {
                // A saved new or replaced image becomes the stored original. A DELETED image tag
                // is left as it is.
                if(TagStatus.NEWADD == (TagStatus)gridMolImg.Tag
                || TagStatus.MODIFIED == (TagStatus)gridMolImg.Tag)
                {
                    gridMolImg.Tag = TagStatus.ORIGINAL;
                }
            }
        }

        /// <summary>
        /// Generate Material Property
        /// </summary>
        /// <param name="propId">PropID</param>
        /// <param name="dr">Data Record</param>
        /// <param name="isSencondProp">if is Second property</param>
        /// <returns>MaterialProperty</returns>
        private ABPDTypes.MaterialProperty GenerateMaterialProperty(long propId, DataRecord dr, bool isSencondProp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Builds a fresh property marked New from the grid row. isSencondProp chooses between
            // reading the value side (cells 1 and 2) and reading only the second cell.
            ABPDTypes.MaterialProperty mp = new ABPDTypes.MaterialProperty();
            mp.PropertyType = this.m_mManager.TypeMaterialProperties[propId];
            mp.PropertyStatus = ABPDTypes.PersistenceStatus.New;
            if (!isSencondProp)
            {
                // A real value takes its unit from cell 2. Without a valid value, both the value
                // and the unit are set to null, so a unit is never stored on its own.
                if (mp.PropertyType.Type == ABPDTypes.TypeValues.Real)
                {
                    if (this.ValidateValue(dr.Cells[2].Value))
                    {
                        mp.UOM = dr.Cells[2].Value.ToString();
                    }
                    else
                    {
                        mp.UOM = null;
                    }

                    if (this.ValidateValue(dr.Cells[1].Value))
                    {
                        mp.Value = this.GetPropertyValue(dr.Cells[1]);
                    }
                    else
                    {
                        mp.Value = null;
                        mp.UOM = null;
                    }
                }
                else 
                { 
                    // Non-real types store only the value.
                    if (this.ValidateValue(dr.Cells[1].Value))
                    {
                        mp.Value = this.GetPropertyValue(dr.Cells[1]);
                        mp.UOM = null;
                    }
                    else
                    {
                        mp.Value = null;
                        mp.UOM = null;
                    }
                }
            }
            else
            {
                // Second property: a real type stores cell 2 as its unit, and any other type
                // stores cell 2 as its value through GetPropertyValue.
                if (mp.PropertyType.Type == ABPDTypes.TypeValues.Real && dr.Cells[2].Value != null)
                {
                    if (this.ValidateValue(dr.Cells[2].Value))
                    {
                        mp.UOM = dr.Cells[2].Value.ToString();
                    }
                    else
                    {
                        mp.UOM = null;
                    }
                }
                else if (dr.Cells[2].Value != null)
                {
                    if (this.ValidateValue(dr.Cells[2].Value))
                    {
                        mp.Value = this.GetPropertyValue(dr.Cells[2]);
                    }
                    else
                    {
                        mp.Value = null;
                    }
                }
            }

            return mp;
        }

        /// <summary>
        /// De Set Button Style for Lable
        /// </summary>
        private void DesetButtonOnLable()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Finds the header whose content is a single space, which is the fourth column's label
            // outside node 1200, and gives it back the theme's default label style.
            LabelPresenter lp = Infragistics.Windows.Utilities.GetDescendantFromType<LabelPresenter>(this.dgvPureComp, true, this.IsEmptyLable);
            if (lp != null)
            {
                lp.Style = Infragistics.Windows.Themes.DataPresenterResourceSet<Infragistics.Windows.Themes.DataPresenterOffice2k7Black.Locator>.LabelPresenter;
            }
        }

        /// <summary>
        /// Set Button Style for Lable
        /// </summary>
        private void SetButtonOnLable()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Finds the header that shows the retrieve caption, which TreeNodeSelectionChange sets
            // for node 1200, and styles it as a button from the XAML resources.
            LabelPresenter lp = Infragistics.Windows.Utilities.GetDescendantFromType<LabelPresenter>(this.dgvPureComp, true, this.IsRetrieveBtnLable);
            if (lp != null)
            {
                lp.Style = this.FindResource("RetrieveBtnLableStyle") as Style;
            }
        }

        /// <summary>
        /// Set Material Property Value
        /// </summary>
        /// <param name="mp">Material Property</param>
        /// <param name="dr">Data Record</param>
        private void SetMaterialPropertyValue(ABPDTypes.MaterialProperty mp, DataRecord dr)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Writes into an existing property, taking the first case that applies. A real type
            // with a non-empty unit takes cell 2 as the unit, and cell 1 as the value when cell 1
            // holds a non-empty string. An enum with a non-empty cell 2 takes cell 2 as the value.
            // Otherwise cell 1, and failing that cell 2, becomes the value if it is not empty.
            // When every test fails, nothing is written and the property keeps its old value.
            if (mp.PropertyType.Type == ABPDTypes.TypeValues.Real && dr.Cells[2].Value != null && !string.IsNullOrEmpty(dr.Cells[2].Value.ToString()))
            {
                mp.UOM = (dr.Cells[2].Value).ToString();
                if (this.ValidateValue(dr.Cells[1].Value))
                {
                    mp.Value = (dr.Cells[1].Value).ToString();
                }
            }
            else if (mp.PropertyType.Type == ABPDTypes.TypeValues.Enum 
                && dr.Cells[2].Value != null 
                && !string.IsNullOrEmpty(dr.Cells[2].Value.ToString()))
            {
                mp.Value = this.GetPropertyValue(dr.Cells[2]);
            }
            else if (this.DataValid(dr.Cells[1]))
            {
                mp.Value = this.GetPropertyValue(dr.Cells[1]);
            }
            else if (this.DataValid(dr.Cells[2]))
            {
                mp.Value = this.GetPropertyValue(dr.Cells[2]);
            }
        }

        /// <summary>
        /// Data Valid or not
        /// </summary>
        /// <param name="cell">Cell</param>
        /// <returns>if data is valid</returns>
        private bool DataValid(Cell cell)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Accepts any non-null value whose text is not empty, numbers included.
            if (cell.Value != null && (cell.Value).ToString() != string.Empty)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// if Retrieve Button Lable
        /// </summary>
        /// <param name="lp">lable present</param>
        /// <returns>if button lable</returns>
        private bool IsRetrieveBtnLable(LabelPresenter lp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (lp.Content.ToString() == this.m_CulHelper.GetString("RetrieveLabelHeader"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Empty Lable or not
        /// </summary>
        /// <param name="lp">lable present</param>
        /// <returns>if content is empty</returns>
        private bool IsEmptyLable(LabelPresenter lp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (lp.Content.ToString() == " ")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Update Data From Grid
        /// </summary>
        /// <param name="mb">material</param>
        private void UpdateDataFromGrid(ABPDTypes.MaterialBase mb)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            //molecule image
            TagStatus imgStatus = (TagStatus)gridMolImg.Tag;
            // gridMolImg.Tag must hold a TagStatus here, and NewMolImgInstance always sets one.
            // MODIFIED overwrites property 2; NEWADD adds it, or marks it Modified when it already
            // exists; DELETED marks an existing property Deleted; the other statuses do nothing.
            switch(imgStatus)
            {
                case TagStatus.ORIGINAL:
                    break;
                case TagStatus.MODIFIED:
                    mb.Properties[2L].PropertyStatus = ABPDTypes.PersistenceStatus.Modified;
                    mb.Properties[2L].Value = this.m_strCompressedString;
                    break;
                case TagStatus.NEWADD:
                    ABPDTypes.MaterialProperty imgProp = new ABPDTypes.MaterialProperty();
                    imgProp.PropertyType = this.m_mManager.TypeMaterialProperties[2L];
                    imgProp.Value = this.m_strCompressedString;
                    imgProp.UOM = null;
                    imgProp.PropertyStatus = ABPDTypes.PersistenceStatus.New;
                    if (!mb.Properties.ContainsKey(2L))
                    {
                        mb.Properties.Add(2L, imgProp);
                    }
                    else
                    {
                        mb.Properties[2L].Value = this.m_strCompressedString;
                        mb.Properties[2L].PropertyStatus = ABPDTypes.PersistenceStatus.Modified;
                    }
                    break;
                case TagStatus.DELETED:
                    if (mb.Properties.ContainsKey(2L))
                    {
                        mb.Properties[2L].PropertyStatus = ABPDTypes.PersistenceStatus.Deleted;
                    }
                    break;
                case TagStatus.EMPTY:
                    break;
                default:
                    break;
            }

            // Each record is written back according to the property IDs it carries, following the
            // three cases of FillGridWithData.
            foreach (DataRecord dr in this.dgvPureComp.Records)
            {
                // Read before the branches so the comment handling at the end of the loop can use
                // it.
                long lProp1 = Convert.ToInt64(dr.Cells[1].Tag);
                //Material properties which only need update one cell
                //Single relative cell can be added to this block
                //for Native material properties
                if (Convert.ToInt32(dr.Cells[1].Tag) != -1 && Convert.ToInt32(dr.Cells[2].Tag) == -1)
                {
                    // Single-property rows: either status cell can carry the change, because both
                    // describe this one property. MODIFIED is checked first, then DELETED, then
                    // NEWADD.
                    if (TagStatus.MODIFIED == (TagStatus)dr.Cells[0].Tag
                        || TagStatus.MODIFIED == (TagStatus)dr.Cells[3].Tag)
                    {
                        mb.Properties[lProp1].PropertyStatus = ABPDTypes.PersistenceStatus.Modified;
                        this.SetMaterialPropertyValue(mb.Properties[lProp1], dr);
                    }
                    else if (TagStatus.DELETED == (TagStatus)dr.Cells[0].Tag
                        || TagStatus.DELETED == (TagStatus)dr.Cells[3].Tag)
                    {
                        mb.Properties[lProp1].PropertyStatus = ABPDTypes.PersistenceStatus.Deleted;
                        // For properties in the actual-common set, the cell text is also copied
                        // into the Value of the property being deleted.
                        if (MaterialDataManager.IsActualCommonProperty(lProp1))
                        {
                            mb.Properties[lProp1].Value = (dr.Cells[1].Value).ToString();
                        }
                    }
                    else if (TagStatus.NEWADD == (TagStatus)dr.Cells[0].Tag 
                            || TagStatus.NEWADD == (TagStatus)dr.Cells[3].Tag)
                    {
                        // A missing property is generated from the row. One already in the
                        // dictionary is reused and refilled, with its status set to New.
                        if (!mb.Properties.ContainsKey(lProp1))
                        {
                            ABPDTypes.MaterialProperty mp = this.GenerateMaterialProperty(lProp1, dr, false);
                            mp.PropertyStatus = ABPDTypes.PersistenceStatus.New;
                            mb.Properties.Add(lProp1, mp);
                        }
                        else
                        {
                            mb.Properties[lProp1].PropertyStatus = ABPDTypes.PersistenceStatus.New;
                            this.SetMaterialPropertyValue(mb.Properties[lProp1], dr);
                        }
                    }
                }

                //Material properties which need update two cells
                //Double relative cell can be added to this block
                //valid UOM Validations
                else if (Convert.ToInt32(dr.Cells[1].Tag) != -1 && Convert.ToInt64(dr.Cells[2].Tag) != -1)
                {
                    // Two-property rows: a MODIFIED tag on either status cell rewrites both
                    // properties, while delete and add follow cell 0's status alone.
                    long lProp2 = Convert.ToInt64(dr.Cells[2].Tag);

                    if (TagStatus.MODIFIED == (TagStatus)dr.Cells[0].Tag 
                        || TagStatus.MODIFIED == (TagStatus)dr.Cells[3].Tag)
                    {
                        if (mb.Properties.ContainsKey(lProp1))
                        {
                            mb.Properties[lProp1].PropertyStatus = ABPDTypes.PersistenceStatus.Modified;
                            mb.Properties[lProp1].Value = this.GetPropertyValue(dr.Cells[1]);
                            mb.Properties[lProp2].PropertyStatus = ABPDTypes.PersistenceStatus.Modified;
                            // A real second property keeps cell 2 as its unit; any other type
                            // keeps it as its value.
                            if (mb.Properties[lProp2].PropertyType.Type == ABPDTypes.TypeValues.Real)
                            {
                                mb.Properties[lProp2].UOM = this.GetPropertyValue(dr.Cells[2]);
                            }
                            else
                            {
                                mb.Properties[lProp2].Value = this.GetPropertyValue(dr.Cells[2]);
                            }
                        }                        
                    }

                    if (TagStatus.DELETED == (TagStatus)dr.Cells[0].Tag)
                    {
                        mb.Properties[lProp1].PropertyStatus = ABPDTypes.PersistenceStatus.Deleted;
                        mb.Properties[lProp2].PropertyStatus = ABPDTypes.PersistenceStatus.Deleted;
                        // The second value is copied as a common property only when the first
                        // property also belongs to that set.
                        if (MaterialDataManager.IsActualCommonProperty(lProp1))
                        {
                            mb.Properties[lProp1].Value = (dr.Cells[1].Value).ToString();
                            if (MaterialDataManager.IsActualCommonProperty(lProp2))
                            {
                                mb.Properties[lProp2].Value = (dr.Cells[2].Value).ToString();
                            }
                        }
                    }

                    // Adding creates each missing property from the row: the value side with
                    // isSencondProp false and the second side with true. Properties that already
                    // exist are refilled and set to New.
                    if (TagStatus.NEWADD == (TagStatus)dr.Cells[0].Tag)
                    {
                        if (!mb.Properties.ContainsKey(lProp1))
                        {
                            ABPDTypes.MaterialProperty mp1 = this.GenerateMaterialProperty(lProp1, dr, false);
                            mp1.PropertyStatus = ABPDTypes.PersistenceStatus.New;
                            mb.Properties.Add(lProp1, mp1);
                        }
                        else if (dr.Cells[1].Value != null)
                        {
                            mb.Properties[lProp1].Value = this.GetPropertyValue(dr.Cells[1]);
                            mb.Properties[lProp1].PropertyStatus = ABPDTypes.PersistenceStatus.New;
                        }

                        if (!mb.Properties.ContainsKey(lProp2))
                        {
                            ABPDTypes.MaterialProperty mp2 = this.GenerateMaterialProperty(lProp2, dr, true);
                            mp2.PropertyStatus = ABPDTypes.PersistenceStatus.New;
                            mb.Properties.Add(lProp2, mp2);
                        }
                        else
                        {
                            this.SetMaterialPropertyValue(mb.Properties[lProp2], dr);
                            mb.Properties[lProp2].PropertyStatus = ABPDTypes.PersistenceStatus.New;
                        }
                    }
                }
                else if (Convert.ToInt32(dr.Cells[2].Tag) != -1 && Convert.ToInt32(dr.Cells[1].Tag) == -1)
                {
                    // Second-property-only rows use only cell 3's status.
                    long lProp2 = Convert.ToInt64(dr.Cells[2].Tag);
                    if (TagStatus.NEWADD == (TagStatus)dr.Cells[3].Tag)
                    {
                        if (!mb.Properties.ContainsKey(lProp2))
                        {
                            ABPDTypes.MaterialProperty mp2 = this.GenerateMaterialProperty(lProp2, dr, true);
                            mb.Properties.Add(lProp2, mp2);
                        }
                        else
                        {
                            this.SetMaterialPropertyValue(mb.Properties[lProp2], dr);
                        }
                        mb.Properties[lProp2].PropertyStatus = ABPDTypes.PersistenceStatus.New;
                    }
                    else if (TagStatus.MODIFIED == (TagStatus)dr.Cells[3].Tag)
                    {
                        mb.Properties[lProp2].PropertyStatus = ABPDTypes.PersistenceStatus.Modified;
                        this.SetMaterialPropertyValue(mb.Properties[lProp2], dr);
                    }
                }

                //update row comment to table
                if (dr.Tag != null)
                {
                    // The comment goes to the value property when there is one, otherwise to the
                    // unit property. A property created only to carry a non-empty comment is added
                    // as New.
                    long propId2 = Convert.ToInt64(dr.Cells[2].Tag);
                    long propId = -1;
                    if (lProp1 != -1)
                    {
                        propId = lProp1;
                    }
                    else if (propId2 != -1)
                    {
                        propId = propId2;
                    }
                    if (mb.Properties.ContainsKey(propId))
                    {
                        mb.Properties[propId].Comment = dr.Tag.ToString();
                    }
                    else if (dr.Tag.ToString() != string.Empty)
                    {
                        ABPDTypes.MaterialProperty mp = new ABPDTypes.MaterialProperty();
                        mp.PropertyType = this.m_mManager.TypeMaterialProperties[propId];
                        mp.PropertyStatus = ABPDTypes.PersistenceStatus.New;
                        mp.Comment = dr.Tag.ToString();
                        mb.Properties.Add(propId, mp);
                    }
                }
            }
        }

        /// <summary>
        /// Get Property Value
        /// </summary>
        /// <param name="cell">cell</param>
        /// <returns>Property Value</returns>
        private string GetPropertyValue(Cell cell)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Turns a grid cell back into the stored property text. The row and the column decide
            // which of the special cases below applies.
            int row = Convert.ToInt32(cell.Record.Index);
            int col = Convert.ToInt32(cell.Field.Index);
            //atom formula with atom nubmer is a speical case
            //cell which in atom formula with atom nubmer return the int value of atom string
            if (row >= this.GetBaseLine(1700)
                && row < this.GetCeilingLine(1700)
                && col == 1)
            {
                // Atom rows, value column: the element name is mapped to its atomic number through
                // PerodsAtoms, with "0" for a blank or unknown name. This reverses
                // SetPropertyValue.
                string periodName = (cell.Value).ToString();
                int atomID = 0;
                if (this.m_mManager.PerodsAtoms.ContainsKey(periodName))
                {
                    atomID = this.m_mManager.PerodsAtoms[periodName].nAtomicNum;
                }
                return atomID.ToString();
            }
            //atom formula with atom nubmer is a speical case
            //return atomic number if cell which in atom formula with atom nubmer.
            else if (row >= this.GetBaseLine(1700)
                && row < this.GetCeilingLine(1700)
                && col == 2)
            {
                // Atom rows, second column: an empty count is stored as "0". ValidateValue(object)
                // returns false for non-string values, so those also give "0".
                if (this.ValidateValue(cell.Value))
                {
                    return (cell.Value).ToString();
                }
                else
                {
                    return "0";
                }
            }
            else if (row == this.GetBaseLine(1400) + 2 && col == 1)
            {

                // Phase row: the localized liquid label goes back to the stored "Liquid1", and
                // other phase texts are stored as shown.
                if(null != cell.Value && (cell.Value).ToString() == this.m_CulHelper.GetString("LiquidPhase"))
                {
                     return "Liquid1";
                }
                else if(null != cell.Value)
                {
                    return (cell.Value).ToString();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // All other cells return their text, or null when the cell holds no object.
                if (cell.Value != null)
                {
                    return (cell.Value).ToString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Get Base Line
        /// </summary>
        /// <param name="viewId">View ID</param>
        /// <returns>Base Line</returns>
        private int GetBaseLine(int viewId)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Node IDs outside 1000..2700 give 0 without touching NodeRangeDict. Inside that span
            // the ID must be a key of the dictionary.
            if (viewId < 1000 || viewId > 2700)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[viewId].X);
            }
        }

        /// <summary>
        /// Get ceiling line
        /// </summary>
        /// <param name="viewId">view id</param>
        /// <returns>Ceiling</returns>
        private int GetCeilingLine(int viewId)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Same guard as GetBaseLine, but returns the exclusive end row Y.
            if (viewId < 1000 || viewId > 2700)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[viewId].Y);
            }
        }

        /// <summary>
        /// Only for Estimated structure 
        /// </summary>
        private void ImportDataFromEstStructure()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Reads the stored estimate for the material being edited; when there is no estimate,
            // nothing changes.
            long materialID = this.EditingComponent.MaterialID;
            if(!this.m_mManager.EstimateInformation.ContainsKey(materialID))
                return;
            //molecule image
            if(!String.IsNullOrEmpty(this.m_mManager.EstimateInformation[materialID].CompressMolfile))
            {    
                // The estimated structure counts as NEWADD when the image held no stored data yet
                // (EMPTY or NEWADD), and as MODIFIED otherwise.
                TagStatus imgStatus = TagStatus.ORIGINAL;
                this.m_strCompressedString = this.m_mManager.EstimateInformation[materialID].CompressMolfile;
                if(String.IsNullOrEmpty(m_strCompressedString) && 0 == (int)(TagStatus)gridMolImg.Tag)
                {
                    imgStatus = TagStatus.DELETED;
                }
                else if(TagStatus.NEWADD == (TagStatus)gridMolImg.Tag
                || TagStatus.EMPTY == (TagStatus)gridMolImg.Tag)
                {
                    imgStatus = TagStatus.NEWADD;
                }
                else
                {
                    imgStatus = TagStatus.MODIFIED;
                }
                // DisplayMoleImage applies the status only when the host environment and the image
                // control are present.
                this.DisplayMoleImage(imgStatus);
            }

            // Each record is matched to the estimate by its property IDs. Values are written
            // through ImportEstimateProperty, which also sets the cell status and the modified
            // flag.
            foreach (DataRecord dr in this.dgvPureComp.Records)
            {
                long lProp1 = -1;
                long lProp2 = -1;

                //for Native material properties
                if (dr.Cells[1].Tag != null)
                {
                    lProp1 = Convert.ToInt64(dr.Cells[1].Tag);
                }

                // A second ID of -1 is left at the -1 default, so the checks below see -1 for
                // none.
                if (dr.Cells[2].Tag != null && -1 != Convert.ToInt64(dr.Cells[2].Tag))
                {
                    lProp2 = Convert.ToInt64(dr.Cells[2].Tag);
                }

                if (lProp1 != -1 || lProp2 != -1)
                {
                    // Property 1 takes the estimated MW, with no unit.
                    if (lProp1 == 1)
                    {
                        this.ImportEstimateProperty(1, this.SetDoubleToString(this.m_mManager.EstimateInformation[materialID].MW), string.Empty, dr, false);
                    }
                    else if (lProp1 == 35 && this.m_mManager.EstimateInformation[materialID].TB != null)
                    {
                        // Property 35 takes TB with its unit tb_UOM, which GetBPUOM converts to
                        // the host's unit name.
                        this.ImportEstimateProperty(lProp1, this.SetDoubleToString(this.m_mManager.EstimateInformation[materialID].TB), this.m_mManager.EstimateInformation[materialID].tb_UOM, dr, false);
                    }
                    else if (lProp1 >= 38 && lProp1 <= 47)
                    {
                        // Atom rows 38 to 47: the index lProp1 + 10 - 48 equals lProp1 - 38, so
                        // property 40 reads NOATOMArray[2] and ATOMOArray[2]. An element is
                        // written only when its count is above zero; a null count compares false
                        // and is skipped.
                        double? doubleObj = this.m_mManager.EstimateInformation[materialID].NOATOMArray[lProp1 + 10 - 48];
                        if (doubleObj > 0)
                        {
                            this.ImportEstimateProperty(lProp1, this.m_mManager.EstimateInformation[materialID].ATOMOArray[lProp1 - 38], SetDoubleToString(this.m_mManager.EstimateInformation[materialID].NOATOMArray[lProp1 + 10 - 48]), dr, false);
                        }
                    }
                    else if (lProp2 == 92)
                    {
                        // Each of these second-property IDs takes its unit from the estimate
                        // result of another property and slot. For example, 92 reads
                        // FindUOMByPropId(81, 2) and 93 reads FindUOMByPropId(81, 1). Only cell 2
                        // is written.
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(81, 2), string.Empty, dr, true);
                    }
                    else if (lProp2 == 93)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(81, 1), string.Empty, dr, true);
                    }
                    else if (lProp2 == 79)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(72, 2), string.Empty, dr, true);
                    }
                    else if (lProp2 == 80)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(80, 1), string.Empty, dr, true);
                    }
                    else if (lProp2 == 147)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(138, 2), string.Empty, dr, true);
                    }
                    else if (lProp2 == 148)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(138, 1), string.Empty, dr, true);
                    }
                    else if (lProp2 == 164)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(159, 2), string.Empty, dr, true);
                    }
                    else if (lProp2 == 165)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(159, 1), string.Empty, dr, true);
                    }
                    else if (lProp2 == 202)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(195, 2), string.Empty, dr, true);
                    }
                    else if (lProp2 == 203)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(195, 1), string.Empty, dr, true);
                    }
                    else if (lProp2 == 101)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(94, 2), string.Empty, dr, true);
                    }
                    else if (lProp2 == 102)
                    {
                        this.ImportEstimateProperty(lProp2, this.m_mManager.EstimateProperties[materialID].FindUOMByPropId(94, 1), string.Empty, dr, true);
                    }
                    else
                    {
                        // Any other property takes every estimate result whose PurePropId matches.
                        // Results with two units, or flagged IsDoubUOM, are written without a
                        // unit; the rest are written with their UOM. When several results match,
                        // each overwrites the one before and the last one wins.
                        foreach (ABPDTypes.EstPropResultTblRecord curr in this.m_mManager.EstimateProperties[materialID].ResultRecords)
                        {
                            if (curr.PurePropId == lProp1)
                            {
                                if ((!string.IsNullOrEmpty(curr.UOM) && !string.IsNullOrEmpty(curr.UOM2)) || curr.IsDoubUOM)
                                {
                                    this.ImportEstimateProperty(lProp1, curr.Value, string.Empty, dr, false);
                                }
                                else
                                {
                                    this.ImportEstimateProperty(lProp1, curr.Value, curr.UOM, dr, false);
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Import Estimate Property
        /// </summary>
        /// <param name="PropID">PropID</param>
        /// <param name="Value">Value</param>
        /// <param name="UOM">UOM</param>
        /// <param name="dr">Data Record</param>
        /// <param name="SencProp">is second property</param>
        private void ImportEstimateProperty(long PropID, object Value, object UOM, DataRecord dr, bool SencProp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Value side: the value goes to cell 1 and the converted unit to cell 2. Cell 0
            // becomes MODIFIED when the material already has the property and NEWADD otherwise. An
            // empty value changes nothing.
            if (!SencProp)
            {
                if (this.EditingComponent.Properties.ContainsKey(PropID))
                {
                    if (Value != null && !string.IsNullOrEmpty(Value.ToString()))
                    {
                        dr.Cells[1].Value = Value.ToString();
                        // UOM must not be null here. Callers pass string.Empty when there is no
                        // unit, and GetBPUOM ignores that.
                        this.GetBPUOM(ref dr, 2, UOM.ToString());
                        dr.Cells[0].Tag = TagStatus.MODIFIED;
                        this.m_ModifiedFlag.ModifiedFlagProperty = true;
                    }
                }
                else
                {
                    if (Value != null && !string.IsNullOrEmpty(Value.ToString()))
                    {
                        dr.Cells[1].Value = Value.ToString();
                        this.GetBPUOM(ref dr, 2, UOM.ToString());
                        dr.Cells[0].Tag = TagStatus.NEWADD;
                        this.m_ModifiedFlag.ModifiedFlagProperty = true;
                    }
                }
            }
            else
            {
                // Second side: Value is the unit text itself. It is converted into cell 2, and
                // cell 3 takes the status.
                if (this.EditingComponent.Properties.ContainsKey(PropID))
                {
                    if (Value != null && !string.IsNullOrEmpty(Value.ToString()))
                    {
                        this.GetBPUOM(ref dr, 2, Value.ToString());
                        dr.Cells[3].Tag = TagStatus.MODIFIED;
                        this.m_ModifiedFlag.ModifiedFlagProperty = true;
                    }
                }
                else
                {
                    if (Value != null && !string.IsNullOrEmpty(Value.ToString()))
                    {
                        this.GetBPUOM(ref dr, 2, Value.ToString());
                        dr.Cells[3].Tag = TagStatus.NEWADD;
                        this.m_ModifiedFlag.ModifiedFlagProperty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Get BP Unit
        /// </summary>
        /// <param name="dr">Data Record</param>
        /// <param name="col">Colume</param>
        /// <param name="APUOM">APUOM</param>
        private void GetBPUOM(ref DataRecord dr, int col, string APUOM)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Turns the estimate's unit into the host's unit name. When the host environment is
            // absent or the unit is empty, the cell keeps its previous text.
            if (APUOM != null && !string.IsNullOrEmpty(APUOM.ToString()) && ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment)
            {
                dr.Cells[col].Value = ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.GetBPUnit(APUOM.ToString());
            }
        }

        /// <summary>
        /// Set Double To string
        /// </summary>
        /// <param name="DoubNum">Double Number</param>
        /// <returns>String</returns>
        private object SetDoubleToString(double? DoubNum)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // A null estimate becomes an empty string, which ImportEstimateProperty treats as
            // nothing to import.
            if (DoubNum == null)
            {
                return string.Empty;
            }
            else
            {
                return DoubNum.ToString();
            }
        }

        /// <summary>
        /// Validate Atom Formula View input
        /// </summary>
        /// <returns>If validate sucessfully return true otherwise return false</returns>
        private bool ValidateFormulaViewInput()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Checks each atom row in the 1700 range. A row is valid when both cells are filled or
            // both are empty.
            int row = this.GetBaseLine(1700);
            int seed;
            for (seed = row; seed < this.GetCeilingLine(1700); seed++)
            {
                DataRecord dr = this.dgvPureComp.Records[seed] as DataRecord;
                if (!this.ValidateValue(dr.Cells[1].Value) || !this.ValidateValue(dr.Cells[2].Value))
                {
                    // For a half-filled row, the atom section is brought into view and the missing
                    // cell is activated. The number in the message is the row's 1-based position
                    // in the section, so the third atom row reports 3.
                    if (this.ValidateValue(dr.Cells[1].Value) || this.ValidateValue(dr.Cells[2].Value))
                    {
                        // Only top-level tree items are searched, so the 1700 node is selected
                        // when it is shown as a top node.
                        CategoryTreeViewItem stTreeItemTemp = this.m_dictAllTreeViewItems[1700];
                        foreach (CategoryTreeViewItem tvItem in this.tvCategory.Items)
                        {
                            if (tvItem.NodeID == stTreeItemTemp.NodeID)
                            {
                                tvItem.IsSelected = true;
                                break;
                            }
                        }

                        if (this.ValidateValue(dr.Cells[1].Value))
                        {
                            ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, this.m_CulHelper.GetFormattedString("AtomNumNotFinished", (seed + 1 - row)));
                            dr.Cells[2].IsActive = true;
                            return false;
                        }
                        else
                        {
                            ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, this.m_CulHelper.GetFormattedString("AtomTypeNotFinished", (seed + 1 - row)));
                            dr.Cells[1].IsActive = true;
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validate Data
        /// </summary>
        /// <param name="CompName">Compname</param>
        /// <returns>if validate sucessfully</returns>
        private bool ValidateData(string CompName)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Called only on close. A new component whose name already exists is rejected before
            // the length and atom checks.
            if (this.m_bIsNew && this.EditingComponent.MaterialStatus == ABPDTypes.PersistenceStatus.New)
            {
                if (this.m_mManager.IsNameDuplicated(this.cmbCompName.Text, this.EditingComponent, true))
                {
                    ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"),
                                                            ErrorLevel.Medium,
                                                            this.m_CulHelper.GetString("DuplicateMaterialName"));
                    return false;
                }
            }

            // Names are limited to 255 characters; the Rename button gets focus so the user can
            // change the name.
            if (CompName.Length > 255)
            {
                string sUPS = ResourceKey.GetString("MaterialDialog");
                string sErrMsg = ResourceKey.GetFormattedString("MaterialLength", 255);
                ErrorReporter.ErrorReporter.ReportError(sUPS, ErrorLevel.Medium, sErrMsg);
                btnRename.Focus();
                return false;
            }

            return this.ValidateFormulaViewInput();
        }

        /// <summary>
        /// Update Formula Grid
        /// </summary>
        /// <param name="atomArray">AtomArray</param>
        /// <param name="atomNumberArray">AtomNumberArray</param>
        private void UpdateFormulaGrid(string[] atomArray, int[] atomNumberArray)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Clearing first means rows beyond the new formula do not keep old atoms. Arrays of
            // unequal length leave the section empty.
            this.ClearFormulaGrid();

            if (atomArray == null || atomNumberArray == null || atomArray.Length != atomNumberArray.Length)
            {
                return;
            }

            int row = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].X);
            int ceiling = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].Y);
            int i = 0;
            // Fills rows from the start of the 1700 range and stops at the end of the range or of
            // the arrays, whichever comes first. A formula with more elements than rows is cut off
            // at the row count.
            for (int seed = row; seed < ceiling && i < atomArray.Length; i++, seed++)
            {
                DataRecord dr = this.dgvPureComp.Records[seed] as DataRecord;
                // Written through SetCellValue, so each cell's status and the material's status
                // change as if the user had typed the values.
                this.SetCellValue(dr, atomArray[i], 1);
                this.SetCellValue(dr, atomNumberArray[i].ToString(), 2);
            }
        }

        /// <summary>
        /// Clear Formula Grid
        /// </summary>
        private void ClearFormulaGrid()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            int row = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].X);
            // Every atom row's value and count are emptied through SetCellValue. Rows that held
            // stored data therefore become DELETED, and rows that were new become EMPTY.
            for (int seed = row; seed < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].Y); seed++)
            {
                DataRecord dr = this.dgvPureComp.Records[seed] as DataRecord;
                this.SetCellValue(dr, string.Empty, 1);
                this.SetCellValue(dr, string.Empty, 2);
            }
        }

        /// <summary>
        /// Set Cell Value
        /// </summary>
        /// <param name="record">Record</param>
        /// <param name="value">Value</param>
        /// <param name="cellPosition">Cell Position</param>
        private void SetCellValue(DataRecord record, string value, int cellPosition)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (record == null)
            {
                return;
            }

            record.Cells[cellPosition].Value = value;
            this.SetRecordStatus(record, value, cellPosition);
            // Marks an Original material as Modified; new materials keep their status.
            this.SetMaterialStatus(this.EditingComponent);
        }

        /// <summary>
        /// Form is Closing
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Event arguments</param>
        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // A false flag means a close of the same attempt was just refused because saving
            // failed. This close is cancelled too and the flag is reset, so the next close attempt
            // goes through the save prompt again.
            if (!this.m_bAllowChangeComponent)
            {
                this.m_bAllowChangeComponent = true;
                e.Cancel = true;
                return;
            }

            // Commits an open cell edit, so its value reaches CellUpdated and the modified flag
            // before the check below.
            Cell activeCell = this.dgvPureComp.ActiveCell;
            if (activeCell != null)
            {
                activeCell.EndEditMode();
            }

            if (this.m_ModifiedFlag.ModifiedFlagProperty)
            {
                // Answering No discards the edits: the flag is cleared and the window closes
                // without saving.
                if (MessageBoxResult.Yes == System.Windows.MessageBox.Show(this.CulHelper.GetString("ConfirmSave"), this.Title, MessageBoxButton.YesNo, MessageBoxImage.Warning))
                {
                    if (!this.ValidateData(this.cmbCompName.Text) || !this.UpdateChages(this.cmbCompName.Text))
                    {
                        // Leaving the flag false makes the immediate next Closing be cancelled as
                        // well, so the window stays open after a failed validation or save. (The
                        // Cancel button closes twice: its handler, then IsCancel.) Once the attempt
                        // is handled the flag is set again, so the name list keeps reacting.
                        this.m_bAllowChangeComponent = false;
                        this.Dispatcher.BeginInvoke(new Action(delegate { this.m_bAllowChangeComponent = true; }));
                        e.Cancel = true;
                        return;
                    }
                }
                this.m_ModifiedFlag.ModifiedFlagProperty = false;
            }
            // Reached on every close that is not cancelled.
            DialogHelper.DeleteTempDbFile(RegularCateDbPath);
        }

        /// <summary>
        /// Form closed
        /// </summary>
        /// <param name="sender">StepParmeterDlg</param>
        /// <param name="e">EventArgs</param>
        private void Form_Closed(object sender, EventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Stores the window's status, then undoes the exception handler set in Startup.
            this.SaveDialogStatus();
            DialogHelper.ResetExceptionHandler();
        }

        /// <summary>
        /// Save Dialog Status
        /// </summary>
        private void SaveDialogStatus()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);
        }

        /// <summary>
        /// Path of the temporary regular category database file.
        /// </summary>
        public string RegularCateDbPath { get; set; }

        /// <summary> 
        /// DefValueManager
        /// </summary>
        public DefaultValuesManager DefValueManager
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.m_dvmManager;
            }
        }

        /// <summary> 
        /// The ImagePath which save the path of the importing folder
        /// </summary>
        public string ImagePath
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.m_strImagePath;
            }
            set
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                this.m_strImagePath = value;
            }
        }

        /// <summary> 
        /// MolCompressedString
        /// </summary>
        public string MolCompressedString
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // The compressed structure on display, or empty when no structure is loaded.
                return this.m_strCompressedString;
            }
        }

        /// <summary>
        /// btnCalculate_Click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Routed event args</param>
        private void btnCalculate_Click(object sender, RoutedEventArgs args)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The CalculateButton carries the row it belongs to. The result written comes from
            // m_strCalculateResult, which must have been set through CalculateResult beforehand.
            int row = (sender as CalculateButton).Row;

            DataRecord dr = this.dgvPureComp.Records[row] as DataRecord;

            this.m_ModifiedFlag.ModifiedFlagProperty = true;

            dr.Cells[1].Value = this.m_strCalculateResult;
            // Updating the status makes the computed value part of the next save.
            this.SetRecordStatus(dr, dr.Cells[1].Value, 1);
        }

        /// <summary> 
        /// CalculateResult
        /// </summary>
        public string CalculateResult
        {
            set
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                this.m_strCalculateResult = value;
            }
        }

        /// <summary>
        /// Material manager of the project
        /// </summary>
        public MaterialManager MaterialManager
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.m_mManager;
            }
        }

        /// <summary>
        /// Phase of the current component
        /// </summary>
        public string Phase
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // Text shown in the phase row as last loaded by FillGridWithData, so a liquid
                // phase is returned as the localized label.
                return this.m_strPhase;
            }
        }

        /// <summary>
        /// Active row of the grid
        /// </summary>
        public int ActiveRow
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // The last row index taken from GetActiveRecordIndex; -1 until a record has been
                // activated or the comment text has changed.
                return this.m_nActiveRow;
            }
        }

        /// <summary>
        /// Text of the comment box
        /// </summary>
        public string CommentText
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.txtComments.Text;
            }
        }

        /// <summary>
        /// Culture helper
        /// </summary>
        public CultureHelper CulHelper
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.m_CulHelper;
            }
        }

        /// <summary>
        /// All category tree view items
        /// </summary>
        public Dictionary<int, CategoryTreeViewItem> CategoryTreeViewItems
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // Returns the dialog's own dictionary, so changes made through it affect the tree
                // that this dialog shows.
                return this.m_dictAllTreeViewItems;
            }
        }

        /// <summary>
        /// Path of the prefer file
        /// </summary>
        public string PreferFilePath
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.m_strPreferFilePath;
            }
            set
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                this.m_strPreferFilePath = value;
            }
        }

        /// <summary>
        /// Prefer nodes
        /// </summary>
        public List<int> PreferNodes
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.m_lstPreferNodes;
            }
            set
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // Replaces the list object; ShowTreeNode and SavePreferFileLoc use whichever list
                // is set.
                this.m_lstPreferNodes = value;
            }
        }

        /// <summary>
        /// Prefer node at the given position
        /// </summary>
        /// <param name="pos">Position</param>
        /// <returns>Node ID</returns>
        [System.Runtime.CompilerServices.IndexerName("PreferNode")]
        public int this[int pos]
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // Reads the preferred-node list by position; a position out of range throws, as
                // List indexing does.
                return this.m_lstPreferNodes[pos];
            }
            set
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                this.m_lstPreferNodes[pos] = value;
            }
        }

        /// <summary>
        /// The component being edited
        /// </summary>
        public ABPDTypes.MaterialBase EditingComponent
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // While a new component is unsaved, the getter returns m_lstNewAddMaterials[0]
                // instead of the combo's material. Every read therefore needs that list filled
                // whenever m_bIsNew is true.
                ABPDTypes.MaterialBase mb = this.m_editingComponent;
                if (this.m_bIsNew)
                {
                    mb = this.m_lstNewAddMaterials[0];
                }
                return mb;
            }
        }

        /// <summary>
        /// Particle size distribution of the component
        /// </summary>
        public SortedList<double, ABPDTypes.SizeDistributionData> SizeDistributionList
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                return this.m_slSizeDistribution;
            }
            set
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // FillParticleSizeData sets it from the material; it is null for materials that
                // are not pure components.
                this.m_slSizeDistribution = value;
            }
        }

        /// <summary>
        /// Marks the grid data as modified
        /// </summary>
        public bool GridDataModified
        {
            set
            {
                this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

                // Only true has an effect. False never clears the flag, so outside code can mark
                // edits but cannot discard them.
                if (value)
                {
                    this.m_ModifiedFlag.ModifiedFlagProperty = true;
                }
            }
        }

        /// <summary>
        /// Help topic ID
        /// </summary>
        public string HelpTopicID { get; set; }

        /// <summary>
        /// Find the first object in the visual tree that matches the predicate.
        /// </summary>
        /// <param name="current">Start object</param>
        /// <param name="match">Predicate</param>
        /// <returns>Matching object or null</returns>
        internal static DependencyObject GetObjectByWalkTree(DependencyObject current, Predicate<DependencyObject> match)
        {
            // Depth-first: a node is checked before its children, and children in index order. The
            // first match in that order is returned, or null when nothing matches.
            if (match(current))
            {
                return current;
            }

            int count = VisualTreeHelper.GetChildrenCount(current);
            for (int i = 0; i < count; i++)
            {
                DependencyObject found = GetObjectByWalkTree(VisualTreeHelper.GetChild(current, i), match);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Btn load structure clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event args</param>
        private void btnImportStructure_Click(object sender, System.Windows.RoutedEventArgs args)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Ends any cell edit first, so its value is committed before the import sets the
            // modified flag.
            if (this.dgvPureComp.ActiveCell != null)
            {
                this.dgvPureComp.ActiveCell.EndEditMode();
            }

            //Open a Dialog Box to Load the Structure
            OpenFileDialog loadStructureDialogBox = new OpenFileDialog();
            loadStructureDialogBox.Title = this.m_CulHelper.GetString("PCChooseMolFileTitle");
            loadStructureDialogBox.Filter = "Mol Files (*.mol)|*.mol|All files (*.*)|*.*";
            loadStructureDialogBox.FilterIndex = 1;
            loadStructureDialogBox.RestoreDirectory = false;
            loadStructureDialogBox.CheckFileExists = true;
            loadStructureDialogBox.CheckPathExists = true;
            loadStructureDialogBox.Multiselect = false;
            loadStructureDialogBox.DefaultExt = "mol";

            // Nothing happens when the file dialog is cancelled or the host environment is absent.
            if (true == loadStructureDialogBox.ShowDialog())
            {
                // Import molfile and show image.
                if(ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment)
                {
                    //if possible preserve the material already defined
                    TagStatus imgStatus = TagStatus.EMPTY;
                    if(null != gridMolImg.Tag && gridMolImg.Tag is TagStatus)
                    {
                        // The previous status is kept so that a failed load can restore it.
                        imgStatus = (TagStatus)gridMolImg.Tag;
                    }
                    this.m_MoleImgContrl.FileName = loadStructureDialogBox.FileName;
                    bool bFileLoaded = this.m_MoleImgContrl.LoadFile();
                    gridMolImg.Visibility = System.Windows.Visibility.Collapsed;
                    gridMolImg.Visibility = System.Windows.Visibility.Visible;

                    // The new structure counts as added when nothing was stored before (an empty
                    // string, or status NEWADD or EMPTY), and as a replacement otherwise.
                    if (String.IsNullOrEmpty(this.m_strCompressedString)
                        || (null != gridMolImg.Tag && (TagStatus.NEWADD == (TagStatus)gridMolImg.Tag || TagStatus.EMPTY == (TagStatus)gridMolImg.Tag)))
                    {
                        gridMolImg.Tag = TagStatus.NEWADD;
                    }
                    else
                    {
                        gridMolImg.Tag = TagStatus.MODIFIED;
                    }
                    
                    string compressedString = "";
                    string mol2000String = "";
                    try
                    {
                        // The file text is compressed by the host. Any exception here is treated
                        // the same as a failed load.
                        mol2000String = System.IO.File.ReadAllText(loadStructureDialogBox.FileName);
                        compressedString = ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.Compress(mol2000String);
                        this.m_MoleImgContrl.CompressedString = compressedString;
                    }
                    catch
                    {
                        compressedString = String.Empty;
                        mol2000String = string.Empty;
                        bFileLoaded = false;
                    }
                    this.m_strCompressedString = compressedString;
                    // On failure, the structure string is emptied, the earlier status restored and
                    // an error reported. The modified flag is still set afterwards.
                    if (false == bFileLoaded)
                    {
                        compressedString = String.Empty;
                        mol2000String = string.Empty;
                        this.m_strCompressedString = "";
                        gridMolImg.Tag = imgStatus;
                        string sUPS = ResourceKey.GetString("MaterialDialog");
                        string sErrMsg = ResourceKey.GetString("BadMolFile");
                        ErrorReporter.ErrorReporter.ReportError(sUPS, ErrorLevel.Low, sErrMsg);
                    }
                    else
                    {
                        // On success, the atoms of the structure give a molecular weight. When
                        // Equals reports it different from the object in the first row of node
                        // 1000, the user is asked whether to accept it; accepting also rewrites
                        // the atom rows.
                        int[] atomNoArray = null;
                        string[] atomNoSymbolArray = null;
                        m_MoleImgContrl.GetAtomInformation(out atomNoArray, out atomNoSymbolArray);
                        //molecule weight
                        double? dblMwCalculatedResult = null;
                        if (atomNoSymbolArray != null && atomNoArray != null && atomNoSymbolArray.Length == atomNoArray.Length)
                        {
                            dblMwCalculatedResult = MaterialManager.CalculateMW(atomNoSymbolArray, atomNoArray);
                        }
                        int row = this.GetBaseLine(1000);
                        DataRecord dr = this.dgvPureComp.Records[row] as DataRecord;
                        object oldMw = dr.Cells[1].Value;
                        if (dblMwCalculatedResult != null && !dblMwCalculatedResult.Equals(oldMw))
                        {
                            string sUPS = ResourceKey.GetString("MaterialDialog");
                            string errMsg = ResourceKey.GetFormattedString("MolecularWeightChanged", dblMwCalculatedResult);
                            if (MessageBoxResult.Yes == System.Windows.MessageBox.Show(errMsg, sUPS, MessageBoxButton.YesNo))
                            {
                                this.UpdateFormulaGrid(atomNoSymbolArray, atomNoArray);
                                dr.Cells[1].Value = dblMwCalculatedResult.ToString();
                                this.SetRecordStatus(dr, dr.Cells[1].Value, 1);                          
                            }
                        }
                    }
                    m_ModifiedFlag.ModifiedFlagProperty = true;
                }
            }
        }

        /// <summary>
        /// Btn delete structure clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Event args</param>
        private void btnDeleteStructure_Click(object sender, System.Windows.RoutedEventArgs args)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            
            TagStatus previousImgStatus = TagStatus.EMPTY;
            if( null != gridMolImg.Tag && gridMolImg.Tag is TagStatus)
            {
                previousImgStatus = (TagStatus)gridMolImg.Tag;
            }
            TagStatus newImgStatus = TagStatus.EMPTY;
            // Status table: a stored image (ORIGINAL, MODIFIED or already DELETED) becomes
            // DELETED, so UpdateDataFromGrid removes property 2. An unsaved NEWADD image, or an
            // EMPTY one, becomes EMPTY because there is nothing stored to delete.
            switch(previousImgStatus)
            {
                case TagStatus.EMPTY:
                    newImgStatus = TagStatus.EMPTY;
                    break;
                case TagStatus.ORIGINAL:
                    newImgStatus = TagStatus.DELETED;
                    break;
                case TagStatus.MODIFIED:
                    newImgStatus = TagStatus.DELETED;
                    break;
                case TagStatus.DELETED:
                    newImgStatus = TagStatus.DELETED;
                    break;
                case TagStatus.NEWADD:
                    newImgStatus = TagStatus.EMPTY;
                    break;
                default:
                    break;
            }
            
            // A fresh control replaces the one on display and resets the tag to EMPTY; the next
            // line overrides that with the computed status.
            this.NewMolImgInstance();
            gridMolImg.Tag = newImgStatus;
            m_ModifiedFlag.ModifiedFlagProperty = true;
        }

        /// <summary>
        /// Btn Delete Clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Routed Event Args</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            string sUPS = this.m_CulHelper.GetString("MaterialDialog");
            string errMsg = null;
            
            // A material listed among dop's long values is refused with an error.
            if (this.dop != null &&
                this.dop.HasLongValue(this.EditingComponent.MaterialID))
            {
                errMsg = ResourceKey.GetFormattedString("CannotDeleteItem", this.EditingComponent.Name);
                ErrorReporter.ErrorReporter.ReportError(sUPS, ErrorLevel.Medium, errMsg);
                return;
            }

            // Make sure the pure component we're deleting isn't one of the native elements or water.
            if (MaterialManager.IsWaterNitrogenOxygen(this.EditingComponent.MaterialID))
            {
                string chemicalName = "";
                // Each of the three protected IDs picks its own localized name for the message. An
                // ID that IsWaterNitrogenOxygen accepts but none of these match leaves the name
                // blank.
                if (this.EditingComponent.MaterialID == 11450)
                {
                    chemicalName = this.m_CulHelper.GetString("MaterialWaterName");
                }
                else if (this.EditingComponent.MaterialID == 11507)
                {
                    chemicalName = this.m_CulHelper.GetString("MaterialOxygenName");
                }
                else if (this.EditingComponent.MaterialID == 11488)
                {
                    chemicalName = this.m_CulHelper.GetString("MaterialNitrogenName");
                }

                ErrorReporter.ErrorReporter.ReportError(sUPS, ErrorLevel.Low,
                    this.m_CulHelper.GetFormattedString("CannotDeleteH20N2O2", chemicalName));

                return;
            }


            
                // check the material usage from host
                if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment
                    && ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.MaterialInProject(this.EditingComponent.MaterialID, this.EditingComponent.Name, ref errMsg))
                {
                    // The host reports whether the material is used in the project, filling errMsg
                    // with the reason.
                    ErrorReporter.ErrorReporter.ReportError(sUPS, ErrorLevel.Low, errMsg);
                    return;
                }

                // check the material usage from pure component
                if (this.HasPureComponentHasBeenUsed != null)
                {
                    // The handler reports through the out argument whether deletion may go on;
                    // false stops it without a message here.
                    bool bCanBeDeleted = true;
                    this.HasPureComponentHasBeenUsed(this.EditingComponent.MaterialID, out bCanBeDeleted);
                    if (!bCanBeDeleted)
                    {
                        return;
                    }
                }

                // remind the user the impact of the deletion
                errMsg = this.m_CulHelper.GetFormattedString("DeleteMaterial", this.EditingComponent.Name);
                if (MessageBoxResult.No == System.Windows.MessageBox.Show(errMsg, sUPS, MessageBoxButton.YesNo))
                {
                    return;
                }

                // Cleared before the selection moves, so the selection handler neither prompts to
                // save nor stamps the status of the material being deleted.
                this.m_ModifiedFlag.ModifiedFlagProperty = false;
            
                // Switch selected item to the next item
                ComboBoxItem cbitem = this.cmbCompName.SelectedItem as ComboBoxItem;

                ABPDTypes.MaterialBase mb = cbitem.Tag as ABPDTypes.MaterialBase;

                // The next item is selected, or the first when the last one is being removed,
                // while the old item is still in the list. The handler therefore loads another
                // material before the old item disappears.
                if (this.cmbCompName.SelectedIndex < this.cmbCompName.Items.Count - 1)
                {
                    this.cmbCompName.SelectedIndex += 1;
                }
                else
                {
                    this.cmbCompName.SelectedIndex = 0;
                }

                this.cmbCompName.Items.Remove(cbitem);

                // The material object taken from the removed item's Tag is deleted through the
                // manager.
                m_mManager.DeleteMaterial(mb);
                if (this.dop != null)
                {
                    // Other dialogs are told that the source list has changed.
                    DynamicListManager.GetDynamicListManagerSingleton(this.m_abpdpnl, this.dop.StepID).SourceDataListUpdateNotification(this.ToString(), this.dop);
                }

                if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
                {
                    ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                }
            
        }

        /// <summary>
        /// Btn Update Clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // The result is ignored. Failures are reported inside UpdateChages, and the edits stay
            // pending.
            this.UpdateChages(this.cmbCompName.Text);
        }

        /// <summary>
        /// Update Changes
        /// </summary>
        /// <param name="CompName">New Component Name</param>
        /// <returns>If update successfully</returns>
        private bool UpdateChages(string CompName)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // ValidateGridData checks the name, the atom rows, the temperatures and the max/min
            // pairs, in that order, and stops at the first failure.
            if (!this.ValidateGridData(CompName))
            {
                return false;
            }

            // Atom rows are compacted before saving, so the stored formula has no gaps.
            this.TransferAtomItems();

            // New component path: the name is checked again for duplicates, written with status
            // New, filled from the grid, and added to the manager if it is not there yet. m_bIsNew
            // is then cleared, so EditingComponent returns the combo's material again.
            if (this.m_bIsNew && this.EditingComponent.MaterialStatus == ABPDTypes.PersistenceStatus.New)
            {
                if (this.m_mManager.IsNameDuplicated(this.cmbCompName.Text, this.EditingComponent, true))
                {
                    ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, this.m_CulHelper.GetString("DuplicateMaterialName"));
                    return false;
                }

                this.m_lstNewAddMaterials[0].Name = CompName;
                this.m_lstNewAddMaterials[0].MaterialStatus = ABPDTypes.PersistenceStatus.New;
                this.UpdateDataFromGrid(this.m_lstNewAddMaterials[0]);

                if (!this.m_mManager.Materials.ContainsKey(this.m_lstNewAddMaterials[0].MaterialID))
                {
                    this.m_mManager.AddMaterial(this.m_lstNewAddMaterials[0]);
                }

                this.m_bIsNew = false;
                this.cmbCompName.IsEnabled = true;
                this.LightButtons();
            }
            else
            {
                // Existing component: the combo text becomes the name, and the grid is written
                // into the same object.
                this.EditingComponent.Name = CompName;
                this.UpdateDataFromGrid(this.EditingComponent);
            }

            //Add user input to DB.
            this.m_mManager.UpdateDBData();

            //Source data change notification, to notify All UI that the current material is changed.
            if (this.dop != null)
            {
                DynamicListManager.GetDynamicListManagerSingleton(this.m_abpdpnl, this.dop.StepID).SourceDataListUpdateNotification(this.ToString(), this.dop);
            }

            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();

                // A rename is announced to the host once, after the save, and the rename flag is
                // then reset.
                if (this.m_bIsRename)
                {
                    ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyRenameComponentInProject(this.EditingComponent.MaterialID, this.EditingComponent.Name);
                    this.m_bIsRename = false;
                }
            }

            // Sorted again because a new or renamed name may now be out of order.
            this.ResetCombItems();
            // Statuses become ORIGINAL or EMPTY, so a second Update does not write the same
            // changes again.
            this.ClearTagNote();

            // Clearing the flag turns off Update and Revert through the binding and turns Select
            // back on.
            this.m_ModifiedFlag.ModifiedFlagProperty = false;
            return true;
        }

        /// <summary>
        /// Validate Grid Data
        /// </summary>
        /// <param name="compName">Component Name</param>
        /// <returns>If data validated successfully</returns>
        private bool ValidateGridData(string compName)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            return this.ValidateMatname(compName) && 
                   this.ValidateFormulaViewInput() &&
                   this.ValidateTemperatureData() &&
                   this.ValidateMaxMinValue();
        }

        /// <summary>
        /// Validate material name
        /// </summary>
        /// <param name="compName">Component name</param>
        /// <returns>If validated</returns>
        private bool ValidateMatname(string compName)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            string unexpectedSpecialChar = string.Empty;

            // Componentname should not be empty for adding
            if (this.cmbCompName.Items.Count <= 0 || this.EditingComponent == null)
            {
                // Fails when the list is empty or nothing is being edited.
                ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, this.m_CulHelper.GetFormattedString("MatNameEmpty", "PureCompTypeName"));
                return false;
            }
            // A name that Project.HasSpecialCharacters rejects is refused with that method's
            // message.
            if (Project.HasSpecialCharacters(ref compName, out unexpectedSpecialChar))
            {
                ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, unexpectedSpecialChar);
                return false;
            }

            foreach (KeyValuePair<long, ABPDTypes.MaterialBase> kvpMatilal in this.m_prjOwner.MaterialManager.Materials)
            {
                // A name may not repeat the name of any pure component or of material types 3 and
                // 2. A match with the edited material itself is allowed unless that material is
                // new.
                if (kvpMatilal.Value.MaterialTypeID == (int)ABPDTypes.MaterialType.PureComponent
                    || kvpMatilal.Value.MaterialTypeID == 3
                    || kvpMatilal.Value.MaterialTypeID == 2)
                {
                    if (kvpMatilal.Value.Name == compName)
                    {
                        if (this.m_bIsNew || kvpMatilal.Value != this.EditingComponent)
                        {
                            ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, this.m_CulHelper.GetString("DuplicateMaterialName"));
                            return false;
                        }
                    }
                }
            }

            // Names are limited to 255 characters.
            if (compName.Length > 255)
            {
                string sUPS = ResourceKey.GetString("MaterialDialog");
                string sErrMsg = ResourceKey.GetFormattedString("MaterialLength", 255);
                ErrorReporter.ErrorReporter.ReportError(sUPS, ErrorLevel.Medium, sErrMsg);
                btnRename.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate Temperature Data
        /// </summary>
        /// <returns>If validated successfully</returns>
        private bool ValidateTemperatureData()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            int i = -1;

            // DataTable rows and grid records are walked together by index i. Column 2 of a
            // DataRow still holds the row's UOM rule name from InitializeGrid, so only built-in
            // temperature rows match; custom rows hold a UOMBasis digit there instead.
            foreach (DataRow kvp in this.m_dtPureCompSrc.Rows)
            {
                i += 1;
                DataRecord dr = this.dgvPureComp.Records[i] as DataRecord;
                if (dr.Cells[1].Value != null 
                    && dr.Cells[2].Value != null 
                    && !string.IsNullOrEmpty(dr.Cells[1].Value.ToString()) 
                    && !string.IsNullOrEmpty(dr.Cells[2].Value.ToString()))
                {
                    if (kvp[2].ToString() == UOMValidRule.TEMPERATURE.ToString())
                    {
                        string errInfo = string.Empty;
                        // Both cells must be filled. The value is converted to a number and
                        // checked with its unit by Project.ResourceDlgTempValidation; on failure
                        // the row is brought into view.
                        if (!Project.ResourceDlgTempValidation(Convert.ToDouble(dr.Cells[1].Value), dr.Cells[2].Value.ToString(), out errInfo))
                        {
                            this.SetGridView(i);
                            ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, errInfo);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Validate Maximum Minimum Data
        /// </summary>
        /// <returns>True for validate sucessfully.</returns>
        private bool ValidateMaxMinValue()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // MaxTapAct
            int maxIndex = this.GetBaseLine(1300) + 10;
            int minIndex = maxIndex + 1;

            // MaxTap
            int maxTapIndex = this.GetBaseLine(1300) + 12;
            int minTapIndex = maxTapIndex + 1;

            // Both pairs must pass, and the second pair is checked only when the first passes.
            return this.ValidateMaxMinValue(maxIndex, minIndex) && this.ValidateMaxMinValue(maxTapIndex, minTapIndex);
        }

        /// <summary>
        /// Validate Maximum Minimum Data
        /// </summary>
        /// <param name="maxIndex">maximum Index</param>
        /// <param name="minIndex">minimum Index</param>
        /// <returns>True for validate successfully.</returns>
        private bool ValidateMaxMinValue(int maxIndex, int minIndex)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Maximum
            double? maxValue = null;
            string maxUOM = null;
            DataRecord maxDataRecord = this.dgvPureComp.Records[maxIndex] as DataRecord;
            // GetValueUOM fails only for a value without a unit, and that case is reported inside
            // it.
            if (!this.GetValueUOM(maxDataRecord, out maxValue, out maxUOM))
            {
                return false;
            }

            // Minimum
            double? minValue = null;
            string minUOM = null;

            DataRecord minDataRecord = this.dgvPureComp.Records[minIndex] as DataRecord;
            if (!this.GetValueUOM(minDataRecord, out minValue, out minUOM))
            {
                return false;
            }

            // validate null value
            if (!maxValue.HasValue || !minValue.HasValue)
            {
                // A pair with either value missing or not numeric is accepted.
                return true;
            }

            // Check the value
            if (!this.CheckMaxMinValue(maxValue, maxUOM, minValue, minUOM))
            {
                // The minimum row is brought into view and its name cell activated; the message
                // names both rows.
                Cell maxCell = maxDataRecord.Cells[0];
                Cell minCell = minDataRecord.Cells[0];

                object[] args = new object[] { maxCell.Value, minCell.Value };
                this.SetGridView(minIndex);

                minCell.IsActive = true;
                string sTitle = this.m_CulHelper.GetString("MaterialDialog");
                string strErrorMessage = ResourceKey.GetFormattedString("MaxNotGreaterThanMin", args);
                ErrorReporter.ErrorReporter.ReportError(sTitle, ErrorLevel.Medium, strErrorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get Value and UOM 
        /// </summary>
        /// <param name="record">Data record</param>
        /// <param name="value">value</param>
        /// <param name="UOM">UOM</param>
        /// <returns>If validate sucessfully</returns>
        private bool GetValueUOM(DataRecord record, out double? value, out string UOM)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            value = null;
            UOM = null;
            if (record == null)
            {
                return false;
            }
            Cell valueCell = record.Cells[1];
            Cell uomCell = record.Cells[2];

            // Text that does not parse as a number counts as no value.
            if (valueCell.Value != null && !string.IsNullOrEmpty(valueCell.Value.ToString()))
            {
                try
                {
                    value = Convert.ToDouble(valueCell.Value.ToString());
                }
                catch
                {
                    value = null;
                }
            }

            if (uomCell.Value != null)
            {
                UOM = uomCell.Value.ToString();
            }

            
            string sTitle = this.m_CulHelper.GetString("MaterialDialog");
            string strChkMsg = this.m_CulHelper.GetString("NULLUOM");
            // A number without a unit is an error, and the unit cell is activated for the user.
            if (value != null && string.IsNullOrEmpty(UOM))
            {
                ErrorReporter.ErrorReporter.ReportError(sTitle, ErrorLevel.Medium, strChkMsg);
                uomCell.IsActive = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check maximum minimum value
        /// </summary>
        /// <param name="maxValue">Maximum value</param>
        /// <param name="maxUOM">Maximum UOM</param>
        /// <param name="minValue">Minimum value</param>
        /// <param name="minUOM">Minimum UOM</param>
        /// <returns>If check successfully</returns>
        private bool CheckMaxMinValue(double? maxValue, string maxUOM, double? minValue, string minUOM)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The minimum is converted into the maximum's unit and must then be strictly less. For
            // example, 500 g against 1 kg becomes 0.5 < 1. A null after conversion compares false,
            // so the check fails.
            minValue = ABPDConversion.ConvertUOM(minUOM, minValue, maxUOM);
            return minValue < maxValue;
        }


        /// <summary>
        /// SetGridView
        /// </summary>
        /// <param name="nActRow">ActiveRow</param>
        private void SetGridView(int nActRow)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Searches the visible top-level tree items, and the children of each, for the node
            // whose row range contains nActRow. When a child matches, its top-level parent is the
            // item that gets selected.
            foreach (CategoryTreeViewItem tvItem in this.tvCategory.Items)
            {
                int nViewID = tvItem.NodeID;

                if (this.InThisView(nActRow, nViewID))
                {
                    this.HighlightRecord(tvItem, nActRow);
                    return;
                }
                else
                {
                    if (tvItem.Items.Count > 0)
                    {
                        foreach (object item in tvItem.Items)
                        {
                            nViewID = (item as CategoryTreeViewItem).NodeID;
                            if (this.InThisView(nActRow, nViewID))
                            {
                                //if the active row in this view
                                this.HighlightRecord(tvItem, nActRow);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check whether the Active row is in this view
        /// </summary>
        /// <param name="nActRow">ActiveRow</param>
        /// <param name="nViewId">View ID</param>
        /// <returns>If in this view</returns>
        private bool InThisView(int nActRow, int nViewId)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Half-open range: X is the first row and Y is one past the last row.
            if (nActRow >= (int)PureComponentGridConstant.NodeRangeDict[nViewId].X)
            {
                if(nActRow < (int)PureComponentGridConstant.NodeRangeDict[nViewId].Y)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Highlight the record
        /// </summary>
        /// <param name="ViewItem">View Item</param>
        /// <param name="nActRow">Active Row</param>
        private void HighlightRecord(CategoryTreeViewItem ViewItem, int nActRow)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            ViewItem.IsSelected = true;
            this.dgvPureComp.Records[nActRow].IsSelected = true;
        }

        /// <summary>
        /// Transfer Atom Items
        /// </summary>
        private void TransferAtomItems()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            int row = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].X);
            // Closes gaps in the atom section: each fully empty row is filled from the next row
            // that has both cells set, and that source row is emptied. Rows [empty, A:2, empty,
            // B:1] become [A:2, empty, empty, B:1] at row 0 and [A:2, B:1, empty, empty] at row 1.
            // A half-filled row is neither moved nor filled; ValidateGridData has already rejected
            // such rows.
            while (row < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].Y))
            {
                string c1Value = ((this.dgvPureComp.Records[row] as DataRecord).Cells[1].Value).ToString();
                string c2Value = ((this.dgvPureComp.Records[row] as DataRecord).Cells[2].Value).ToString();

                if (string.IsNullOrEmpty(c1Value) && string.IsNullOrEmpty(c2Value))
                {
                    int filRow = this.FindNextFilledRow(row);

                    if (filRow > -1)
                    {
                        this.MoveAtomData(row, filRow);
                    }
                }
                row++;
            }
        }

        /// <summary>
        /// Move Atom Data
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="filRow">filRow</param>
        private void MoveAtomData(int row, int filRow)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            (this.dgvPureComp.Records[row] as DataRecord).Cells[1].Value = (this.dgvPureComp.Records[filRow] as DataRecord).Cells[1].Value;
            // Each move goes through SetRecordStatus. The target row's status follows its new
            // data, and the source row becomes DELETED or EMPTY.
            this.SetRecordStatus(this.dgvPureComp.Records[row] as DataRecord, (this.dgvPureComp.Records[row] as DataRecord).Cells[1].Value, 1);
            (this.dgvPureComp.Records[row] as DataRecord).Cells[2].Value = (this.dgvPureComp.Records[filRow] as DataRecord).Cells[2].Value;
            this.SetRecordStatus(this.dgvPureComp.Records[row] as DataRecord, (this.dgvPureComp.Records[row] as DataRecord).Cells[2].Value, 2);
            (this.dgvPureComp.Records[filRow] as DataRecord).Cells[1].Value = string.Empty;
            this.SetRecordStatus(this.dgvPureComp.Records[filRow] as DataRecord, (this.dgvPureComp.Records[filRow] as DataRecord).Cells[1].Value, 1);
            (this.dgvPureComp.Records[filRow] as DataRecord).Cells[2].Value = string.Empty;
            this.SetRecordStatus(this.dgvPureComp.Records[filRow] as DataRecord, (this.dgvPureComp.Records[filRow] as DataRecord).Cells[2].Value, 2);
        }

        /// <summary>
        /// Find Next Filled Row
        /// </summary>
        /// <param name="row">Row</param>
        /// <returns>Next filled row</returns>
        private int FindNextFilledRow(int row)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (row < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].X)
                || row > Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].Y))
            {
                return -1;
            }

            // Returns the first later row in the atom section with both cells non-empty, or -1
            // when there is none.
            for (int seed = row + 1; seed < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].Y); seed++)
            {
                string c1Value = ((this.dgvPureComp.Records[seed] as DataRecord).Cells[1].Value).ToString();
                string c2Value = ((this.dgvPureComp.Records[seed] as DataRecord).Cells[2].Value).ToString();

                if (!string.IsNullOrEmpty(c1Value) && !string.IsNullOrEmpty(c2Value))
                {
                    return seed;
                }
            }

            return -1;
        }

        /// <summary>
        /// Reset Combo Items
        /// </summary>
        private void ResetCombItems()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            ComboBoxItem cbItem = null;

            // Selection changes are suppressed while the items are cleared and added again, so the
            // handler neither prompts nor reloads the grid. The same item object is selected again
            // afterwards.
            this.m_bAllowChangeComponent = false;
            cbItem = this.cmbCompName.SelectedItem as ComboBoxItem;
            List<ComboBoxItem> lstTempItems = new List<ComboBoxItem>();

            foreach (ComboBoxItem currCbi in this.cmbCompName.Items)
            {
                lstTempItems.Add(currCbi);
            }

            // using an additional list instead of sorting the source list is done due to the suspicion
            // that sorting the combobox items in place destroys synchronization with the DataPresenter
            // bound to the other list
            lstTempItems.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
            {
                return SortHelper.Compare(x.Content as string, y.Content as string);
            });

            this.cmbCompName.Items.Clear();
            foreach (ComboBoxItem item in lstTempItems)
            {
                this.cmbCompName.Items.Add(item);
            }
            
            this.cmbCompName.SelectedItem = cbItem;
            this.m_bAllowChangeComponent = true;
        }

        /// <summary>
        /// Btn cancel clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The in-memory materials are dropped and reloaded, which loses unsaved edits to
            // material objects. Close then runs Form_Closing, which still asks about saving while
            // the modified flag is set.
            this.m_mManager.Materials.Clear();
            this.m_mManager.LoadAllMaterial();
            this.Close();
        }

        /// <summary>
        /// Node Sel Btn Clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void btnNodeSel_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The setup dialog receives this window and can change the preferred nodes. On OK,
            // only those nodes are shown, More is turned on and the first node is selected.
            PureComponetSetupDlg dlg = new PureComponetSetupDlg(this);
            if (true == dlg.ShowDialog())
            {
                this.m_bDispAllNode = false;
                this.ShowTreeNode(this.m_lstPreferNodes);
                this.SetMoreBtnEable(true);
                (this.tvCategory.Items[0] as CategoryTreeViewItem).IsSelected = true;
            }
            this.tvCategory.InvalidateVisual();
        }

        /// <summary>
        /// btn more Clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void btnMore_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The button text shows the current mode. Showing all nodes turns off the node-setup
            // button, and returning to the preferred nodes turns it back on; the tree is rebuilt
            // in both cases.
            if (this.btnMore.Content.ToString() == this.m_CulHelper.GetString("btnExpandAllContent"))
            {
                this.btnMore.Content = this.m_CulHelper.GetString("btnCollapseUnselContent");
                this.m_bDispAllNode = true;
                this.SetNodeSelBtnEable(false);
            }
            else
            {
                this.btnMore.Content = this.m_CulHelper.GetString("btnExpandAllContent");
                this.m_bDispAllNode = false;
                this.SetNodeSelBtnEable(true);
            }

            this.ShowTreeNode(this.m_lstPreferNodes);
        }

        /// <summary>
        /// Component Name ComboBox Changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Args</param>
        private void cmbCompName_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Set to false around combo changes made by code (rename, re-sort, rollback, new
            // component), so those changes do not reload the grid.
            if (!this.m_bAllowChangeComponent)
            {
                return;
            }

            // With pending edits, the user picks Cancel (stay on the old item), Save (save under
            // the old item's displayed name, staying on it if the save fails) or Discard (put back
            // the old item's displayed name).
            if (this.m_ModifiedFlag.ModifiedFlagProperty)
            {
                ConfirmChangedDlg dlg = new ConfirmChangedDlg();
                if (true == dlg.ShowDialog())
                {
                    //cancel button
                    if (dlg.UserSelection == ConfirmChangedDlg.UserSelectionType.Cancel)
                    {
                        this.RollBackComboSel(e);
                        return;
                    }
                    else if (ConfirmChangedDlg.UserSelectionType.Save == dlg.UserSelection)
                    {
                        // RemovedItems[0] is the previously selected item. Its Content may hold a
                        // rename that has not been saved yet.
                        string compName = (e.RemovedItems[0] as ComboBoxItem).Content.ToString();
                        if (!this.UpdateChages(compName))
                        {
                            this.RollBackComboSel(e);
                            return;
                        }
                    }
                    else if (dlg.UserSelection == ConfirmChangedDlg.UserSelectionType.Discard)
                    {
                        ComboBoxItem comboBoxItem = e.RemovedItems[0] as ComboBoxItem;
                        ABPDTypes.MaterialBase mb = comboBoxItem.Tag as ABPDTypes.MaterialBase;
                        comboBoxItem.Content = mb.Name;
                        this.m_bIsRename = false;
                    }
                }
                // After Save or Discard, or when the confirm dialog does not return true, the flag
                // is cleared before the next material loads.
                this.m_ModifiedFlag.ModifiedFlagProperty = false;
            }

            // The grid is emptied and every status reset before the next material is written in.
            this.ClearGridData();
            if (!this.m_bInitialization)
            {
                // During Startup the image control does not exist yet; PureComponentDlg_Loaded
                // creates it.
                this.NewMolImgInstance();
            }

            // The new selection's material becomes m_editingComponent. m_EditedMaterial keeps it
            // as the target btnRevert_Click returns to after a later new component.
            this.m_editingComponent = (this.cmbCompName.SelectedItem as ComboBoxItem).Tag as ABPDTypes.MaterialBase;

            if (this.m_editingComponent != null)
            {
                this.FillGridWithData(this.m_editingComponent);
                this.FillParticleSizeData(this.m_editingComponent);
                this.m_EditedMaterial = this.m_editingComponent;

                // m_nEditingNode must be a key of NodeRangeDict here; the first row of the current
                // node is the default row to activate.
                int nActRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[this.m_nEditingNode].X);
                // When a row was active before, the same row index is activated for the new
                // material and its comment shown; otherwise the node's first row is used.
                if (this.m_nActiveRow >= 0)
                {
                    //same material different page
                    this.dgvPureComp.Records[this.m_nActiveRow].IsActive = true;
                    this.SwitchActiveRecord(this.m_nActiveRow, false);
                    this.SetRecordComment(this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord);
                }
                else
                {
                    //The first time open this material or create a new material
                    if (nActRow < this.dgvPureComp.Records.Count)
                    {
                        (this.dgvPureComp.Records[nActRow] as DataRecord).IsActive = true;
                        this.SwitchActiveRecord(nActRow, false);
                        this.SetRecordComment(this.dgvPureComp.Records[nActRow] as DataRecord);
                    }
                }
                //molecule image
                this.gridMolImg.Visibility = System.Windows.Visibility.Hidden;
                this.gridMolImg.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Let the selection of the combo box fall back to the old one
        /// </summary>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void RollBackComboSel(System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            
            // Selection handling is turned off while the old item is selected again, so the
            // handler does not run a second time.
            this.m_bAllowChangeComponent = false;
            ComboBoxItem cbItem = e.RemovedItems[0] as ComboBoxItem;
            this.cmbCompName.SelectedItem = cbItem;
            this.m_editingComponent = cbItem.Tag as ABPDTypes.MaterialBase;
            this.m_bAllowChangeComponent = true;
        }

        /// <summary>
        /// Fill ParticleSize data
        /// </summary>
        /// <param name="mb">Material base</param>
        private void FillParticleSizeData(ABPDTypes.MaterialBase mb)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Only pure components carry a size distribution; for other types the list is set to
            // null.
            if (mb.MaterialTypeID == (int)ABPDTypes.MaterialType.PureComponent)
            {
                this.SizeDistributionList = (mb as ABPDTypes.PureComponent).ParticleSizeDistribution;
            }
            else
            {
                this.SizeDistributionList = null;
            }
        }

        /// <summary>
        /// new mole image instance
        /// </summary>
        private void NewMolImgInstance()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            //molecule image
            gridMolImg.Children.Clear();
            this.m_strCompressedString = string.Empty;
            // Each control gets a unique name from the global ID generator. Without the host
            // environment no control is created, and m_MoleImgContrl keeps its previous value.
            if(ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment)
            {
                this.m_MoleImgContrl = new ABPDMoleculeHostedImageControl("PureComp_Mole_Image" + BelneLia.BatchPlus.ApplicationABPD.UniqueID.GetGloballyUniqueID().ToString());
                gridMolImg.Children.Add(this.m_MoleImgContrl);
            }
            // The tag is reset even without a control, so UpdateDataFromGrid always finds a
            // status.
            gridMolImg.Tag = TagStatus.EMPTY;
        }

        /// <summary>
        /// TreeNodeSelectionChange
        /// </summary>
        /// <param name="item">TreeView item</param>
        private void TreeNodeSelectionChange(TreeViewItem item)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // A null item keeps the current node, so labels and rows are refreshed for that node.
            if (item != null)
            {
                this.m_nEditingNode = (item as CategoryTreeViewItem).NodeID;
            }

            // The name column header comes from a resource named after the node; node 1700 uses
            // "Node1700".
            string strCol1Label = "Node" + this.m_nEditingNode.ToString();
            this.m_ufColumn1.Label = this.m_CulHelper.GetString(strCol1Label);

            // Headers for each node: a detail caption for 1000 and 1100, a retrieve caption in the
            // fourth column for 1200, atom and occurrence captions for 1700, and default captions
            // for the rest.
            switch (this.m_nEditingNode)
            {
                case 1000:
                case 1100:
                    this.m_ufColumn2.Label = this.m_CulHelper.GetString("Col2Detail");
                    this.m_ufColumn3.Label = string.Empty;
                    this.m_ufColumn4.Label = " ";
                    break;
                case 1200:
                    this.m_ufColumn2.Label = string.Empty ;
                    this.m_ufColumn3.Label = string.Empty;
                    this.m_ufColumn4.Label = this.m_CulHelper.GetString("RetrieveLabelHeader");
                    this.SetButtonOnLable();
                    break;
                case 1700:
                    this.m_ufColumn2.Label = this.m_CulHelper.GetString("Col2AtomNum");
                    this.m_ufColumn3.Label = this.m_CulHelper.GetString("Col3Occuren");
                    this.m_ufColumn4.Label = " ";
                    break;
                default:
                    this.m_ufColumn2.Label = this.m_CulHelper.GetString("Col2Default");
                    this.m_ufColumn3.Label = this.m_CulHelper.GetString("Col3Default");
                    this.m_ufColumn4.Label = " ";
                    break;
            }
            // For nodes other than 1200, the fourth header reads a single space again and gets the
            // theme style back, which undoes SetButtonOnLable. For node 1200 no header matches.
            this.DesetButtonOnLable();

            // The node's rows are shown and its first row is activated.
            int row = (int)PureComponentGridConstant.NodeRangeDict[this.m_nEditingNode].X;
            int ceiling = (int)PureComponentGridConstant.NodeRangeDict[this.m_nEditingNode].Y;
            this.DisplayRelateRows(row, ceiling);
        }

        /// <summary>
        /// Revert Material
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Reverting a new component drops it. The material loaded before it was created
            // (m_EditedMaterial) is selected again, estimation data for the new ID is deleted, and
            // the temporary combo item is removed.
            if (this.m_bIsNew)
            {
                if (this.cmbCompName.Items.Count > 0)
                {
                    ComboBoxItem tempComboItem = this.cmbCompName.SelectedItem as ComboBoxItem;
                    ComboBoxItem comboItemRevert = null;
                    foreach (ComboBoxItem cmbItem in this.cmbCompName.Items)
                    {
                        if (cmbItem.Tag is ABPDTypes.PureComponent && (cmbItem.Tag as ABPDTypes.PureComponent).MaterialID == this.m_EditedMaterial.MaterialID ||
                            cmbItem.Tag is ABPDTypes.PseudoComponent && (cmbItem.Tag as ABPDTypes.PseudoComponent).MaterialID == this.m_EditedMaterial.MaterialID)
                        {
                            comboItemRevert = cmbItem;
                            break;
                        }
                    }

                    // The flag is cleared before the selection changes, so the selection handler
                    // does not prompt.
                    m_mManager.DeleteEstimationData(new long[] { this.EditingComponent.MaterialID });
                    this.m_ModifiedFlag.ModifiedFlagProperty = false;
                    this.cmbCompName.SelectedItem = comboItemRevert;
                    this.cmbCompName.Items.Remove(tempComboItem);
                    this.m_bIsNew = false;
                    this.m_lstNewAddMaterials.Clear();
                    this.cmbCompName.IsEnabled = true;
                    this.LightButtons();

                }                
            }
            else
            {
                // Existing component: the grid is rebuilt from the material object, which discards
                // cell edits not yet written by UpdateDataFromGrid.
                ABPDTypes.MaterialBase mb = (this.cmbCompName.SelectedItem as ComboBoxItem).Tag as ABPDTypes.MaterialBase;
                this.ClearGridData();
                this.FillGridWithData(mb);
                //Recover the highlighted comment
                if (this.m_nActiveRow >= 0)
                {
                    if (this.dgvPureComp.Records[this.m_nActiveRow].Tag != null && 0 != this.dgvPureComp.Records[this.m_nActiveRow].Tag.ToString().Length)
                    {
                        this.txtComments.Text = this.dgvPureComp.Records[this.m_nActiveRow].Tag.ToString();
                    }
                }

                // The particle data and, on the next line, the displayed name go back to the
                // stored material, which undoes an unsaved rename.
                this.FillParticleSizeData(mb);
                (this.cmbCompName.SelectedItem as ComboBoxItem).Content = mb.Name;
                this.m_bIsRename = false;
            }
            this.m_ModifiedFlag.ModifiedFlagProperty = false;
        }

        /// <summary>
        /// Get MaterialName From RenameDlg
        /// </summary>
        /// <param name="oldName">Old name</param>
        /// <param name="isNew">If is new</param>
        /// <returns>New name</returns>
        private string GetMaterialNameFromRenameDlg(string oldName, bool isNew)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            string msg = "";
            string caption = "";
            FindExistedItem findExistedItem = null;
            
            // For a new name the duplicate check covers all pure components. For a rename it
            // leaves out the material's own ID, so keeping the same name is allowed.
            if (isNew)
            {
                caption = this.m_CulHelper.GetString("EnterNewPureCompNameTitle");
                msg = this.m_CulHelper.GetString("EnterNewPureCompName");
                findExistedItem = delegate(string newName)
                {
                    return this.m_mManager.IsNameDuplicated(newName, null, (int)ABPDTypes.MaterialType.PureComponent, true);
                };
            }
            else
            {
                caption = this.m_CulHelper.GetString("RenamePureCompTitle");
                msg = this.m_CulHelper.GetFormattedString("RenamePureCompMessage", oldName);
                findExistedItem = delegate(string newName)
                {
                    return this.m_mManager.IsNameDuplicated(newName, this.EditingComponent.MaterialID, (int)ABPDTypes.MaterialType.PureComponent, true);
                };
                // Help topic for the rename dialog; NewComponentAction sets its own topic before
                // calling this.
                this.HelpTopicID = "15";
            }

            RenameEquipmentDlg dlg = new RenameEquipmentDlg(this, oldName, msg, caption, this.m_CulHelper);
            dlg.FindExistedItem = findExistedItem;
            dlg.DuplicateInputMessage = "DuplicateMaterialName";
            dlg.NULLInputMessage = "EnterNewPureCompNameState";

            if (true == dlg.ShowDialog())
            {
                return dlg.EquipmentName;
            }
            else
            {
                // A cancelled dialog returns the old name. For a new component that name is empty,
                // which makes NewComponentAction back out.
                return oldName;
            }
        }

        /// <summary>
        /// Rename button clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Suppresses the selection handler while the displayed name changes.
            this.m_bAllowChangeComponent = false;
            string oldName = (this.cmbCompName.SelectedItem as ComboBoxItem).Content.ToString();
            string newName = this.GetMaterialNameFromRenameDlg(oldName, false);

            if (newName.CompareTo(oldName) != 0)
            {
                // A new component only has its displayed name changed; UpdateChages takes its name
                // from the combo text, and it needs no host rename notice. An existing component
                // is marked modified and flagged for the rename notification sent after the save.
                if (this.m_bIsNew)
                {
                    (this.cmbCompName.SelectedItem as ComboBoxItem).Content = newName;
                }
                else
                {
                    (this.cmbCompName.SelectedItem as ComboBoxItem).Content = newName;
                    this.m_ModifiedFlag.ModifiedFlagProperty = true;
                    this.m_bIsRename = true;
                }
            }
            this.m_bAllowChangeComponent = true;
        }

        /// <summary>
        /// OK button clicked
        /// </summary>      
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Notifies listeners before closing; Form_Closing still prompts when edits are
            // pending.
            DynamicListManager.SourceDataListUpdateNotification();
            this.Close();
        }

        /// <summary>
        /// SameAs button Clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void btnNewSameAs_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Copies the component on display: the new material gets the current material's type,
            // and the grid values are kept as new data.
            this.NewComponentAction(true, this.EditingComponent.MaterialTypeID);
        }

        /// <summary>
        /// New pure component
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Starts a blank pure component.
            this.NewComponentAction(false, (int)ABPDTypes.MaterialType.PureComponent);
        }

        /// <summary>
        /// RetrieveButton Clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void RetrieveButton_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            RetrieveButton btn = sender as RetrieveButton;

            // Only a retrieve that actually filled the category counts as an edit.
            if (btn != null && btn.IsCategoryRetrived)
            {
                this.m_ModifiedFlag.ModifiedFlagProperty = true;
            }
        }

        /// <summary>
        /// New component action
        /// </summary>
        /// <param name="bSameAS">SameAS flag</param>
        /// <param name="nMatType">Material type</param>
        private void NewComponentAction(bool bSameAS, int nMatType)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            
            // The new, copy and delete buttons and the name list stay off until the new component
            // is saved or reverted, or naming is cancelled.
            this.GreyButtons();
            this.cmbCompName.IsEnabled = false;

            if (bSameAS)
            {
                this.HelpTopicID = "11";
            }
            else
            {
                this.HelpTopicID = "10";
            }
            string newName = this.GetMaterialNameFromRenameDlg(string.Empty, true);
            // An empty name means the dialog was cancelled.
            if (newName == string.Empty)
            {
                this.LightButtons();
                this.cmbCompName.IsEnabled = true;
                this.m_bIsNew = false;
                return;
            }

            // m_bIsNew is set before the list that EditingComponent reads for new components is
            // filled again, so nothing between here and the Add below may read EditingComponent.
            this.m_bIsNew = true;
            ABPDTypes.MaterialBase mb = this.CreateNewMaterial(newName, nMatType);
            // The new item is added and selected with selection handling suppressed, so the
            // handler does not clear the grid. For a copy, the grid still shows the source
            // material.
            this.m_bAllowChangeComponent = false;
            ComboBoxItem item = new ComboBoxItem();
            item.Content = newName;
            item.Tag = mb;
            this.cmbCompName.Items.Add(item);
            this.cmbCompName.SelectedItem = item;

            this.m_lstNewAddMaterials.Clear();

            if (bSameAS)
            {
                // Copy: the grid and the image are kept, and their data is tagged NEWADD.
                this.NewSameAsAction();                
            }
            else
            {
                // Blank: a fresh image, an empty grid and the default phase.
                this.NewMolImgInstance();
                this.ClearGridData();
                this.SetNewComponentPhase();
            }

            this.m_lstNewAddMaterials.Add(mb);
            this.m_editingComponent = mb;
            this.m_bAllowChangeComponent = true;
            // Marked modified at once, so Update and Revert become available and closing prompts
            // to save.
            this.m_ModifiedFlag.ModifiedFlagProperty = true;
        }

        /// <summary>
        /// SameAs next action
        /// </summary>
        private void NewSameAsAction()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            //molecule image
            if (!String.IsNullOrEmpty(this.m_strCompressedString))
            {
                // The structure still loaded from the source material becomes a new image for the
                // copy.
                this.gridMolImg.Tag = TagStatus.NEWADD;
            }
            else
            {
                this.gridMolImg.Tag = TagStatus.EMPTY;
            }

            foreach (DataRecord dr in this.dgvPureComp.Records)
            {

                #region rule for same cell who has have datas

                // Rows with a value become NEWADD on cell 0. Cell 3 also becomes NEWADD when there
                // is a second property holding data, and always when there is no second property,
                // because cell 3 then mirrors cell 0.
                if ((TagStatus)dr.Cells[0].Tag != TagStatus.EMPTY &&
                                (TagStatus)dr.Cells[0].Tag != TagStatus.DELETED &&
                                null != dr.Cells[1].Tag &&
                                dr.Cells[1].Value != null &&
                                !string.IsNullOrEmpty(dr.Cells[1].Value.ToString()))
                {

                    dr.Cells[0].Tag = TagStatus.NEWADD;

                    if (null != dr.Cells[2].Tag &&
                        Convert.ToInt32(dr.Cells[2].Tag) != -1 &&
                        (TagStatus)dr.Cells[3].Tag != TagStatus.EMPTY &&
                        (TagStatus)dr.Cells[3].Tag != TagStatus.DELETED)
                    {
                        dr.Cells[3].Tag = TagStatus.NEWADD;
                    }
                    else if (dr.Cells[2].Tag == null || Convert.ToInt32(dr.Cells[2].Tag) == -1)
                    {

                        dr.Cells[3].Tag = TagStatus.NEWADD;
                    }
                }
                #endregion

                #region rule for same cell which only cell 3 or cell 2 hve datas
                else if ((TagStatus)dr.Cells[3].Tag != TagStatus.EMPTY &&
                                        (TagStatus)dr.Cells[3].Tag != TagStatus.DELETED &&
                                        null != dr.Cells[2].Tag &&
                                        dr.Cells[2].Value != null &&
                                        !string.IsNullOrEmpty(dr.Cells[2].Value.ToString()))
                {

                    // Rows with data only on the second side become NEWADD on cell 3.
                    dr.Cells[3].Tag = TagStatus.NEWADD;
                }

                #endregion

                else
                {
                    // Everything else, DELETED rows included, becomes EMPTY, so nothing is written
                    // for those rows.
                    dr.Cells[0].Tag = TagStatus.EMPTY;
                    dr.Cells[3].Tag = TagStatus.EMPTY;
                }
            }
        }

        /// <summary>
        /// Set the new component phase as liquid phase
        /// </summary>
        private void SetNewComponentPhase()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The project's default available phase goes into the phase row, the third row of node
            // 1400, and is tagged through SetRecordStatus so that it is saved.
            string defaultPharse = this.m_dvmManager.GetDefaultCompAvailablePhase(this.m_abpdpnl);

            int row = (int)PureComponentGridConstant.NodeRangeDict[1400].X + 2;
            (this.dgvPureComp.Records[row] as DataRecord).Cells[1].Value = defaultPharse;
            this.SetRecordStatus(this.dgvPureComp.Records[row] as DataRecord, defaultPharse, 1);
        }

        /// <summary>
        /// Create New Material
        /// </summary>
        /// <param name="strName">name</param>
        /// <param name="nMatType">Material type</param>
        /// <returns>New material</returns>
        private ABPDTypes.MaterialBase CreateNewMaterial(string strName, int nMatType)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            ABPDTypes.MaterialBase mb = null;
            // Pure components and type 5 materials are the two types this dialog creates; callers
            // pass one of them.
            switch (nMatType)
            {
                case (int)ABPDTypes.MaterialType.PureComponent:
                    mb = new ABPDTypes.PureComponent();
                    break;
                case 5:
                    mb = new ABPDTypes.PseudoComponent();
                    break;
            }

            mb.MaterialTypeID = nMatType;
            this.SetActualCommonPropType(mb);

            // A fresh unique ID from the global generator.
            mb.MaterialID = (long)BelneLia.BatchPlus.ApplicationABPD.UniqueID.GetUniqueMaterialID();
            mb.MaterialStatus = ABPDTypes.PersistenceStatus.New;
            mb.Name = strName;
            return mb;
        }


        /// <summary>
        /// Set Actual Common Property TypeID
        /// The actual and literature properties (density, heat capacity, viscosity,
        /// thermal conductivity, moisture content...) are specified directly by the
        /// creator of the pure component and may carry a wrong property type,
        /// so they are redefined with the expected property types.
        /// </summary>
        /// <param name="mb">Material to operation.</param>
        private void SetActualCommonPropType(ABPDTypes.MaterialBase mb)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Property IDs 903 to 920 get their type definitions from BPTypeMaterialProperties
            // wherever both the definition and the property exist.
            for (long i = 903; i <= 920; i++)
            {
                if (MaterialManager.BPTypeMaterialProperties.ContainsKey(i)
                    && mb.Properties.ContainsKey(i))
                {
                    mb.Properties[i].PropertyType = MaterialManager.BPTypeMaterialProperties[i];
                }
            }
        }

        /// <summary>
        /// Set up particle size
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Routed event args</param>
        private void btnParticleSize_Click(object sender, RoutedEventArgs args)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The material is cast to PureComponent; for any other type the dialog receives null.
            ParticleSizeDistributionDlg dlg = new ParticleSizeDistributionDlg(this, this.m_prjOwner, this.m_abpdpnl, this.EditingComponent as ABPDTypes.PureComponent, false);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Estimate data retrieve
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Routed event args</param>
        private void btnEstimate_Click(object sender, RoutedEventArgs args)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            EstimationDlg dlg = new EstimationDlg(this, this.m_prjOwner, this.m_abpdpnl, this.cmbCompName.Text);
           
            // Data is imported only from an accepted estimation in an editable dialog. The atom
            // rows are cleared first, so rows absent from the estimate do not keep old atoms.
            if (dlg.ShowDialog() == true)
            {
                //only for evaluating the cases when can save Estimation tab from EstimationDlg
                if (!this.m_bReadOnly)
                {
                    this.ClearAtomsInfo();
                    this.ImportDataFromEstStructure();
                }
            }
        }

        /// <summary>
        /// Clear atoms information
        /// </summary>
        private void ClearAtomsInfo()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The atom rows are the formula rows, cleared through the cell status.
            this.ClearFormulaGrid();
        }

        /// <summary>
        /// InitializeRecord event of the data view grid.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Initialize Record Event arguments</param>
        private void dgvPureComp_InitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Custom rows start at NodeRangeDict[2700].X. Records below NodeRangeDict[2600].Y are
            // built-in rows described by PureComponentGridConstant.Items at the same index.
            int customPropStart = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[2700].X);

            DataRecord dr = e.Record as DataRecord;
            //The value of Record Index is 0,1,2,3.... used to Identify which record active 
            if (dr.Index < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[2600].Y))
            {
                //first column initialization
                dr.Cells[0].Value = PureComponentGridConstant.Items[dr.Index].strName;
                // Every record starts with status EMPTY; FillGridWithData sets the real statuses
                // when a material loads.
                dr.Cells[0].Tag = TagStatus.EMPTY;
                CellValuePresenter firCVP = CellValuePresenter.FromRecordAndField(dr, this.dgvPureComp.FieldLayouts[0].Fields[0]);
                if (firCVP != null && firCVP.Value != null && firCVP.Value.ToString() != string.Empty)
                {
                    // Name cells with text get a light background once their presenter exists.
                    firCVP.Background = Brushes.AliceBlue;
                }

                //second column initialization(Editor)
                dr.Cells[1].Tag = (int)PureComponentGridConstant.Items[dr.Index].lPropertyId;
                //there is no editor for this cell.
                if (PureComponentGridConstant.Items[dr.Index].nValidationId == CntValidRule.EMPTY)
                {
                    // Rows without a value rule get the disabled editor. Category rows, atom rows
                    // and the phase row get their combo styles, and all other rows keep the
                    // default editor.
                    dr.Cells[1].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
                }
                else
                {
                    if (PureComponentGridConstant.Items[dr.Index].nValidationId == CntValidRule.TEXT_INPUT
                        && dr.Index >= Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1200].X)
                        && dr.Index < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1200].Y))
                    {
                        dr.Cells[1].EditorStyle = this.m_dictComboStyle["Categories"];
                    }
                    else if (PureComponentGridConstant.Items[dr.Index].nValidationId == CntValidRule.DEF_TEXT_INPUT
                            && dr.Index >= Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].X)
                            && dr.Index < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].Y))
                    {
                        dr.Cells[1].EditorStyle = this.m_dictComboStyle["Periods"];
                    }
                    else if (PureComponentGridConstant.Items[dr.Index].nValidationId == CntValidRule.DEF_TEXT_INPUT
                            && dr.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1400].X) + 2)
                    {
                        dr.Cells[1].EditorStyle = this.m_dictComboStyle["Phase"];
                    }
                }

                //third column initialization(Editor)
                dr.Cells[2].Tag = (int)PureComponentGridConstant.Items[dr.Index].lPropertyId2;
                //there is no editor for this cell.
                if (PureComponentGridConstant.Items[dr.Index].nUOMValidationId == UOMValidRule.EMPTY_UOM)
                {
                    // Unitless rows are disabled and remember a blank default; numeric rows keep
                    // the default editor. Unit rows get their unit combo and the preferred unit
                    // through SetDefaultUOMValue, and that unit is remembered per row for
                    // SetCellWithDefaultUOM.
                    dr.Cells[2].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
                    this.AddRowDefualtUOMDict(dr.Index, "DisableCellStyle", string.Empty);
                }
                else if (PureComponentGridConstant.Items[dr.Index].nUOMValidationId == UOMValidRule.NUM_UOM)
                {
                    dr.Cells[2].EditorStyle = null;
                    this.AddRowDefualtUOMDict(dr.Index, "DisableCellStyle", string.Empty);
                }
                else
                {
                    string uom = this.m_dictValidateUOM[PureComponentGridConstant.Items[dr.Index].nUOMValidationId];
                    dr.Cells[2].EditorStyle = this.m_dictComboStyle[uom];
                    this.SetDefaultUOMValue(dr);
                    this.AddRowDefualtUOMDict(dr.Index, uom, (dr.Cells[2].Value).ToString());
                }
                // The description text fills the fourth cell, and rows without a description have
                // that cell disabled.
                dr.Cells[3].Value = PureComponentGridConstant.Items[dr.Index].strDescription;
                dr.Cells[3].Tag = TagStatus.EMPTY;
                //there is descript for this property
                if (PureComponentGridConstant.Items[dr.Index].strDescription == "")
                {
                    dr.Cells[3].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
                }
                //for utility case.
                if (this.m_bFromUtility)
                {
                    // The utility variant locks a fixed set of rows.
                    this.ReSetCellStyleForUtility(dr);
                }
            }
            else
            {
                //Custom Properties

                //Get Custom property index first
                int tempIdx = dr.Index - customPropStart;
                // For custom rows, UOMBasis is a one-character digit: "2" gives nUOMValidation 2
                // and the unit name UOMNameArray[2]. Without a basis, index 0 is used.
                int nUOMValidation = 0;
                if ((this.m_tcmpCustomViewLst[tempIdx].UOMBasis) != null && (this.m_tcmpCustomViewLst[tempIdx].UOMBasis) != "")
                {
                    nUOMValidation = Convert.ToChar(this.m_tcmpCustomViewLst[tempIdx].UOMBasis);
                    nUOMValidation -= '0';
                }

                dr.Cells[0].Value = ((ABPDTypes.TypeMaterialProperty)this.m_tcmpCustomViewLst[tempIdx]).PropertyName;
                dr.Cells[0].Tag = TagStatus.EMPTY;

                dr.Cells[1].Tag = ((ABPDTypes.TypeMaterialProperty)this.m_tcmpCustomViewLst[tempIdx]).PropertyID;
                // Custom properties use only the value cell, so the second ID is -1 and they
                // follow the value-only branches everywhere.
                dr.Cells[2].Tag = -1;

                int cv = ((ABPDTypes.TypeMaterialProperty)this.m_tcmpCustomViewLst[tempIdx]).ValidationID;
                // ValidationID chooses the editors: 0 a dropdown keyed by the property ID, 1 a
                // value without unit, 2, 3 and 6 a unit combo chosen by UOMBasis, 4 the
                // Temperature units, 5 the Percent units. Other IDs keep the default editors.
                switch (cv)
                {
                    case 0:
                        dr.Cells[1].EditorStyle = this.m_dictComboStyle[((ABPDTypes.TypeMaterialProperty)this.m_tcmpCustomViewLst[tempIdx]).PropertyID.ToString()];
                        dr.Cells[2].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
                        break;
                    case 1:
                        dr.Cells[2].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
                        break;
                    case 2:
                    case 3:
                    case 6:
                        string uom = PureComponentGridConstant.UOMNameArray[nUOMValidation];
                        dr.Cells[2].EditorStyle = this.m_dictComboStyle[uom];
                        this.SetDefaultUOMValue(dr);
                        this.AddRowDefualtUOMDict(dr.Index, uom, (dr.Cells[2].Value).ToString());
                        break;
                    case 4:
                        dr.Cells[2].EditorStyle = this.m_dictComboStyle["Temperature"];
                        break;
                    case 5:
                        dr.Cells[2].EditorStyle = this.m_dictComboStyle["Percent"];
                        break;
                }
                dr.Cells[3].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
                dr.Cells[3].Tag = TagStatus.EMPTY;

                //Extend the custom property range by the added record.
                Point p = (Point)PureComponentGridConstant.NodeRangeDict[2700];
                // The entry is replaced rather than edited because Point is a value type. The new
                // end is visible to every later lookup through the type-level dictionary.
                Point curP = new Point(p.X, p.Y + 1);
                PureComponentGridConstant.NodeRangeDict.Remove(2700);
                PureComponentGridConstant.NodeRangeDict.Add(2700, curP);
            }
        }

        /// <summary>
        /// Add Row Default UOM to Dictionary
        /// </summary>
        /// <param name="RowIndx">rowindex</param>
        /// <param name="UOMType">uomtype</param>
        /// <param name="DefUOM">default UOM</param>
        private void AddRowDefualtUOMDict(int RowIndx, string UOMType, string DefUOM)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Only the first registration for a row is kept, so building a record again does not
            // change its remembered default.
            if (!this.m_dictGridRowDefaultUOM.ContainsKey(RowIndx))
            {
                this.m_dictGridRowDefaultUOM.Add(RowIndx, new string[] { UOMType, DefUOM });
            }
        }

        /// <summary>
        /// Reset Cell Style For Utility
        /// </summary>
        /// <param name="row">Data Record</param>
        private void ReSetCellStyleForUtility(DataRecord row)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Rows are picked by offsets from their node ranges: the fifth, sixth and
            // second-to-last rows of node 1000, the second row of node 1100, and the first, second
            // and last rows of node 1400.
            if (row.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1000].X) + 4
                || row.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1000].X) + 5
                || row.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1000].Y) - 2
                || row.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1100].X) + 1
                || row.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1400].X)
                || row.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1400].X) + 1
                || row.Index == Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1400].Y) - 1)
            {
                this.FreezeTheRow(row);
            }
        }

        /// <summary>
        /// Freeze the Row
        /// </summary>
        /// <param name="row">Row</param>
        private void FreezeTheRow(DataRecord row)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The value and unit editors are both replaced by the disabled style.
            row.Cells[1].EditorStyle = null;
            row.Cells[1].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
            row.Cells[2].EditorStyle = null;
            row.Cells[2].EditorStyle = this.m_dictGridStyle["DisableCellStyle"];
        }

        /// <summary>
        /// CellUpdated Event of the data view grid.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Cell update event Argument</param>
        private void dgvPureComp_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Any committed edit marks both the dialog and the material as modified.
            this.m_ModifiedFlag.ModifiedFlagProperty = true;
            this.SetMaterialStatus(this.EditingComponent);
            bool valueChanged = true;
            // A unit cell set to a single space is replaced with the row's default unit.
            // valueChanged becomes false when that unit equals the one before the edit, and the
            // status is then left alone.
            this.SetCellWithDefaultUOM(e.Cell, ref valueChanged);
            if (valueChanged)
            {
                // Runs before validation, so ValidateUserInput sees the updated status.
                this.SetRecordStatus(e.Cell.Record, e.Cell.Value, e.Cell.Field.Index);
            }
            string errInfo = string.Empty;
            // Only cells whose Tag holds a property ID other than -1 are validated. A rejected
            // value is put back from the material, or emptied for a new cell.
            if (-1 != Convert.ToInt64(e.Cell.Tag) && !this.ValidateUserInput(e.Cell.Record, e.Cell.Value, e.Cell.Field.Index, ref errInfo))
            {
                ErrorReporter.ErrorReporter.ReportError(this.m_CulHelper.GetString("MaterialDialog"), ErrorLevel.Low, errInfo);
                this.ReSetCellValue(e.Cell.Record, e.Cell.Value, e.Cell.Field.Index);
            }
        }

        /// <summary>
        /// Set the Cell with Default UOM and check which one changed
        /// </summary>
        /// <param name="cell">Cell</param>
        /// <param name="ValueChanged">if the value changed</param>
        private void SetCellWithDefaultUOM(Cell cell, ref bool ValueChanged)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // When the unit text is a single space it is replaced by the row's remembered default.
            // A default of "kg" with "kg" in the cell before the edit reports no change.
            if (cell.Field.Index == 2 && (cell.Value).ToString() == " ")
            {
                cell.Value = this.m_dictGridRowDefaultUOM[cell.Record.Index][1];
                if (this.m_strOldCellValue == (cell.Value).ToString())
                {
                    ValueChanged = false;
                }
                else
                {
                    ValueChanged = true;
                }
            }
        }

        /// <summary>
        /// Set Material Status
        /// </summary>
        /// <param name="mEditedMaterial">mEditedMaterial</param>
        private void SetMaterialStatus(ABPDTypes.MaterialBase mEditedMaterial)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            //Do not change the status of a new material
            if (mEditedMaterial.MaterialStatus == ABPDTypes.PersistenceStatus.Original)
            {
                mEditedMaterial.MaterialStatus = ABPDTypes.PersistenceStatus.Modified;
            }
        }

        /// <summary>
        /// Reset Cell Value
        /// </summary>
        /// <param name="dr">Data record</param>
        /// <param name="cvalue">Cell value</param>
        /// <param name="pos">Position</param>
        private void ReSetCellValue(DataRecord dr, object cvalue, int pos)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Status cell 0 belongs to the value cell, and status cell 3 to the unit cell.
            int cellPos = -1;
            if (pos == 1)
            {
                cellPos = 0;
            }
            else
            {
                cellPos = 3;
            }

            // A cell added in this session is emptied. Otherwise the stored property text is put
            // back through SetPropertyValue, or the cell is emptied when the material lacks the
            // property.
            if (TagStatus.NEWADD == (TagStatus)dr.Cells[cellPos].Tag)
            {
                dr.Cells[pos].Value = string.Empty;
            }
            else
            {
                long proID = Convert.ToInt64(dr.Cells[pos].Tag);
                if (this.EditingComponent.Properties.ContainsKey(proID))
                {
                    dr.Cells[pos].Value = this.SetPropertyValue(this.EditingComponent.Properties[proID]);
                }
                else
                {
                    dr.Cells[pos].Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Validate User's Input
        /// </summary>
        /// <param name="dr">Data Record</param>
        /// <param name="cvalue">cell value</param>
        /// <param name="pos">position</param>
        /// <param name="errinfo">Error info</param>
        /// <returns>If validate sucessfully</returns>
        private bool ValidateUserInput(DataRecord dr, object cvalue, int pos, ref string errinfo)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            int cellPos = -1;
            if (pos == 1)
            {
                cellPos = 0;
            }
            else
            {
                cellPos = 3;
            }

            // A cell whose status is EMPTY after SetRecordStatus holds nothing new to validate.
            if (TagStatus.EMPTY == (TagStatus)dr.Cells[cellPos].Tag || TagStatus.EMPTY == (TagStatus)dr.Cells[cellPos].Tag)
            {
                return true;
            }

            //Atom formular view with atom number validates check
            if (dr.Index >= this.GetBaseLine(1700)
               && dr.Index < this.GetCeilingLine(1700)
               && pos == 1)
            {
                // Atom rows, value column: an empty choice is accepted. Otherwise the element may
                // not appear in another atom row, compared without regard to case.
                if (cvalue != null && string.IsNullOrEmpty(cvalue.ToString()))
                {
                    return true;
                }

                for (int row = this.GetBaseLine(1700); row < this.GetCeilingLine(1700); row++)
                {
                    DataRecord currRow = this.dgvPureComp.Records[row] as DataRecord;

                    if (currRow.Cells[1].Value != null 
                        && string.Compare((currRow.Cells[1].Value).ToString(), cvalue.ToString(), true) == 0 
                        && currRow.Index != dr.Index)
                    {
                        errinfo = this.m_CulHelper.GetString("AtomDuplicateError");
                        return false;
                    }
                }
                return true;
            }

            // The property type comes from the edited cell's ID, or from the other cell's ID when
            // the edited cell has none.
            long propID = Convert.ToInt64(dr.Cells[pos].Tag);

            if (propID == -1)
            {
                propID = Convert.ToInt64(dr.Cells[pos == 2 ? 1 : 2].Tag);
            }

            ABPDTypes.TypeMaterialProperty type = this.m_mManager.TypeMaterialProperties[propID];
            string temperatureStr = string.Empty;

            //Get temperature to do specail validation(validatepropertyvalue).
            if (pos == 1)
            {
                // For a value edit, the unit cell supplies the temperature context. When it is
                // empty, the unit cell of the row above is used instead.
                if (dr.Cells[pos + 1].Value == null || string.IsNullOrEmpty(dr.Cells[pos + 1].Value.ToString()))
                {
                    if (dr.Index > 0 && (this.dgvPureComp.Records[dr.Index - 1] as DataRecord).Cells[pos + 1].Value != null)
                    {
                        temperatureStr = ((this.dgvPureComp.Records[dr.Index - 1] as DataRecord).Cells[pos + 1].Value).ToString();
                    }
                }
                else
                {
                    temperatureStr = (dr.Cells[pos + 1].Value).ToString();
                }
            }

            // The manager applies the rules of the property type and fills errinfo.
            return this.m_mManager.ValidateMaterialPropertyValue(type, cvalue, temperatureStr, ref errinfo);
        }

        /// <summary>
        /// Set Record Status
        /// </summary>
        /// <param name="dr">Data Record</param>
        /// <param name="cvalue">cvalue</param>
        /// <param name="pos">position</param>
        public void SetRecordStatus(DataRecord dr, object cvalue, int pos)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Position 1 (the value) maps to status cell 0; any other position maps to cell 3.
            int cellPos = -1;
            if (pos == 1)
            {
                cellPos = 0;
            }
            else
            {
                cellPos = 3;
            }

            // EMPTY and NEWADD become NEWADD with data and EMPTY without. The status with value 0,
            // MODIFIED and DELETED become MODIFIED with data and DELETED without. Clearing a
            // stored value therefore turns it DELETED, and typing it back turns it MODIFIED.
            if (TagStatus.EMPTY == (TagStatus)dr.Cells[cellPos].Tag)
            {
                if (cvalue != null && cvalue.ToString() != string.Empty)
                {
                    dr.Cells[cellPos].Tag = TagStatus.NEWADD;
                }
                else
                {
                    dr.Cells[cellPos].Tag = TagStatus.EMPTY;
                }
            }
            else if (TagStatus.NEWADD == (TagStatus)dr.Cells[cellPos].Tag)
            {
                if (cvalue != null && cvalue.ToString() != string.Empty)
                {
                    dr.Cells[cellPos].Tag = TagStatus.NEWADD;
                }
                else
                {
                    dr.Cells[cellPos].Tag = TagStatus.EMPTY;
                }
            }
            else if ((int)dr.Cells[cellPos].Tag == 0)
            {
                if (cvalue != null && cvalue.ToString() != string.Empty)
                {
                    dr.Cells[cellPos].Tag = TagStatus.MODIFIED;
                }
                else
                {
                    dr.Cells[cellPos].Tag = TagStatus.DELETED;
                }
            }
            else if (TagStatus.MODIFIED == (TagStatus)dr.Cells[cellPos].Tag)
            {
                if (cvalue != null && cvalue.ToString() != string.Empty)
                {
                    dr.Cells[cellPos].Tag = TagStatus.MODIFIED;
                }
                else
                {
                    dr.Cells[cellPos].Tag = TagStatus.DELETED;
                }
            }
            else if (TagStatus.DELETED == (TagStatus)dr.Cells[cellPos].Tag)
            {
                if (cvalue != null && cvalue.ToString() != string.Empty)
                {
                    dr.Cells[cellPos].Tag = TagStatus.MODIFIED;
                }
                else
                {
                    dr.Cells[cellPos].Tag = TagStatus.DELETED;
                }
            }
        }

        /// <summary>
        /// LayoutUpdated event of the data view grid.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event Args</param>
        private void dgvPureComp_LayoutUpdated(object sender, EventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // On each layout pass while the phase row is visible, its fourth cell is styled as an
            // enabled button only for material type 1 with phase index 2 chosen. This matches
            // dgvPureComp_CellChanged.
            int row = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1400].X + 2);

            if (this.dgvPureComp.Records[row].Visibility == System.Windows.Visibility.Visible)
            {
                CellValuePresenter cvp = CellValuePresenter.FromRecordAndField(this.dgvPureComp.Records[row] as DataRecord, this.dgvPureComp.FieldLayouts[0].Fields[3]);
                CellValuePresenter cvp2 = CellValuePresenter.FromRecordAndField(this.dgvPureComp.Records[row] as DataRecord, this.dgvPureComp.FieldLayouts[0].Fields[1]);

                if (cvp2 != null &&
                    this.EditingComponent != null && 
                    this.EditingComponent != null && 
                    this.EditingComponent.MaterialTypeID == 1 && 
                    (((cvp2.Editor as XamComboEditor).SelectedIndex == 2)))
                {
                    if (cvp != null)
                    {
                        cvp.Style = this.FindResource("EnableButtonStyle") as Style;
                    }
                }
                else if (cvp != null)
                {
                    cvp.Style = this.FindResource("DisableButtonStyle") as Style;
                }
            }
        }

        /// <summary>
        /// RecordActivating event of the data view grid.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RecordActivatingEventArgs</param>
        private void dgvPureComp_RecordActivating(object sender, Infragistics.Windows.DataPresenter.Events.RecordActivatingEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Runs before the new record becomes active, so m_nActiveRow still names the record
            // being left.
            this.SwitchActiveRecord(e.Record.Index, true);
        }

        /// <summary>
        /// Switch Active Record
        /// </summary>
        /// <param name="ActivingIndx">Activing Index</param>
        /// <param name="bSameComp">bSameComp flag</param>
        private void SwitchActiveRecord(int ActivingIndx, bool bSameComp)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (bSameComp)
            {
                // When leaving a row above index 0 while the comment box is empty, that row's
                // comment, its list entry and its star are removed.
                if (ActivingIndx != this.m_nActiveRow && string.IsNullOrEmpty(this.txtComments.Text) && this.m_nActiveRow > 0)
                {
                    this.m_lstCommentRows.Remove(this.m_nActiveRow);
                    this.dgvPureComp.Records[this.m_nActiveRow].Tag = string.Empty;
                    if ((((this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0]).Value.ToString()).Contains(" *"))
                    {
                        string tempstr = ((this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0].Value).ToString();
                        (this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0].Value = tempstr.Replace(" *", "");
                    }
                }
                // The placeholder prompt is shown without setting the modified flag;
                // SetRecordComment replaces it when the new row has a comment.
                this.m_bModifyComment = false;
                this.txtComments.Text = this.m_CulHelper.GetString("EnterPropertyComment");
                this.m_bModifyComment = true;
            }
            else
            {
                this.m_bModifyComment = false;
                this.txtComments.Text = this.m_CulHelper.GetString("EnterPropertyComment");
                this.m_bModifyComment = true;
            }
        }

        /// <summary>
        /// RecordActivated event of the data view grid.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RecordActivated Event arguments</param>
        private void dgvPureComp_RecordActivated(object sender, RecordActivatedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            DataRecord dr = e.Record as DataRecord;
            // Shows the new row's comment, then records its index.
            this.SetRecordComment(dr);
            this.m_nActiveRow = this.GetActiveRecordIndex();
        }

        /// <summary>
        /// Set Record Comment
        /// </summary>
        /// <param name="dr">Data record</param>
        private void SetRecordComment(DataRecord dr)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Rows without a comment leave the placeholder that SwitchActiveRecord showed.
            if (null != dr.Tag && dr.Tag.ToString() != string.Empty)
            {
                this.m_bModifyComment = false;
                this.txtComments.Text = dr.Tag.ToString();
                this.m_bModifyComment = true;
            }
        }

        /// <summary>
        /// Tex changed for the comment
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">TextChanged Event arguments</param>
        private void txtComments_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Comment edits always apply to the active record.
            this.m_nActiveRow = this.GetActiveRecordIndex();

            TextBox commentChanged = sender as TextBox;
            // Text other than empty or the placeholder becomes the row's comment and adds a star
            // to its name. An empty box removes both.
            if (commentChanged.Text != string.Empty && commentChanged.Text != this.m_CulHelper.GetString("EnterPropertyComment"))
            {
                this.dgvPureComp.Records[this.m_nActiveRow].Tag = commentChanged.Text;
                if (!(((this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0]).Value).ToString().Contains("*"))
                {
                    string tempstr = ((this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0].Value).ToString();
                    tempstr += " *";
                    (this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0].Value = tempstr;
                }
            }
            else if (commentChanged.Text == string.Empty && this.m_nActiveRow >= 0)
            {
                this.dgvPureComp.Records[this.m_nActiveRow].Tag = string.Empty;
                if ((((this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0]).Value).ToString().Contains("*"))
                {
                    string tempstr = ((this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0].Value).ToString();
                    (this.dgvPureComp.Records[this.m_nActiveRow] as DataRecord).Cells[0].Value = tempstr.Replace(" *", "");
                }
            }

            // Only user typing marks the dialog modified; code that sets the text first sets
            // m_bModifyComment to false.
            if (this.m_bModifyComment)
            {
                this.m_ModifiedFlag.ModifiedFlagProperty = true;
            }

        }

        /// <summary>
        /// GetActiveRecordIndex
        /// </summary>
        /// <returns>Active record index</returns>
        private int GetActiveRecordIndex()
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Later checks override earlier ones: the active record wins, then the active cell,
            // then the first selected cell, then the first selected record. The result is 0 when
            // none is set.
            int temp = 0;
            if (this.dgvPureComp.SelectedItems.Records.Count != 0)
            {
                temp = this.dgvPureComp.SelectedItems.Records[0].Index;
            }
            if (this.dgvPureComp.SelectedItems.Cells.Count != 0)
            {
                temp = this.dgvPureComp.SelectedItems.Cells[0].Record.Index;
            }
            if (this.dgvPureComp.ActiveCell != null)
            {
                temp = this.dgvPureComp.ActiveCell.Record.Index;
            }
            if (this.dgvPureComp.ActiveRecord != null)
            {
                temp = this.dgvPureComp.ActiveRecord.Index;
            }
            return temp;
        }

        /// <summary>
        /// txtComments got focus
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void txtComments_GotFocus(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            int nActiveRow = this.GetActiveRecordIndex();
            //if the value is 0, it could be that no record clicked after the page is initialized
            if (0 == nActiveRow)
            {
                nActiveRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[this.m_nEditingNode].X);
            }
            // The active row joins the comment-row list when focus enters the box.
            if (!this.m_lstCommentRows.Contains(nActiveRow))
            {
                this.m_lstCommentRows.Add(nActiveRow);
            }
            //Clear the highlight and Comment if the user click the comment textbox

            if (this.dgvPureComp.Records[this.m_nActiveRow].Tag == null || (this.dgvPureComp.Records[this.m_nActiveRow].Tag).ToString() == string.Empty)
            {
                // When the row at m_nActiveRow has no comment, the placeholder is removed so the
                // user types into an empty box.
                this.m_bModifyComment = false;
                this.txtComments.Text = string.Empty;
                this.m_bModifyComment = true;
            }
        }

        /// <summary>
        /// Grid view loaded
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void dgvPureComp_Loaded(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The button cells reach the grid and this dialog through static fields, so they act
            // on the dialog whose grid loaded last.
            BelneLia.BatchPlus.ResourceDialogs.CalculateButton.dgvGridView = this.dgvPureComp;
            BelneLia.BatchPlus.ResourceDialogs.CalculateButton.PureCompDlg = this;
            BelneLia.BatchPlus.ResourceDialogs.RetrieveButton.PureCompDlg = this;
        }

        /// <summary>
        /// Dialog key down
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Key events args</param>
        private void PureComponentDlg_KeyDown(object sender, KeyEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // F1 opens the user manual topic for this dialog.
            if (e.Key == Key.F1)
            {
                DialogHelper.LoadHelpDoc("USERMANUAL", "20100");
            }
        }

        #region Select Button Method
        /// <summary>
        /// BtnSelect Clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The material being edited and the IDs passed to the constructor are both barred from
            // editing in SelectMaterialDlg.
            List<long> notEditIDList = new List<long>();
            if (this.EditingComponent != null)
            {
                notEditIDList.Add(this.EditingComponent.MaterialID);
            }
            if (this.m_cannotEditMaterialArray != null && this.m_cannotEditMaterialArray.Length > 0)
            {
                notEditIDList.AddRange(this.m_cannotEditMaterialArray);
            }

            SelectMaterialDlg dlg = new SelectMaterialDlg(this, this.m_abpdpnl, this.dop, true, notEditIDList.ToArray());
            //Create new material or change the current material event.
            dlg.HasPureComponentHasBeenUsed += this.HasPureComponentHasBeenUsed;
            // After the dialog is accepted, the custom rows are rebuilt from the manager and the
            // name list reloaded; then the previous tree node and row are restored.
            if (true == dlg.ShowDialog())
            {
                //Get the current Category ID.
                CategoryTreeViewItem stTreeItem = this.tvCategory.SelectedItem as CategoryTreeViewItem;

                //Get the active record ID.
                int nActRow = DialogHelper.GetActiveRecordIndex(this.dgvPureComp);

                // The custom node is selected while its rows are replaced.
                foreach (CategoryTreeViewItem stTreeItemTemp in this.tvCategory.Items)
                {
                    if (stTreeItemTemp.NodeID == 2700)
                    {
                        stTreeItemTemp.IsSelected = true;
                        break;
                    }
                }

                //Get Custom start position.
                int iCheckPoint = GetBaseLine(2700);

                //Remove exist custom items.
                this.dgvPureComp.FieldLayoutSettings.AllowDelete = true;

                // Deletes from the last row down to the start of the custom range, so the indexes
                // of rows still to be deleted do not shift.
                for (int idx = this.m_dtPureCompSrc.Rows.Count - 1; idx >= iCheckPoint; idx--)
                {
                    this.dgvPureComp.Records[idx].IsSelected = true;
                    this.dgvPureComp.ExecuteCommand(DataPresenterCommands.DeleteSelectedDataRecords);
                }

                this.dgvPureComp.FieldLayoutSettings.AllowDelete = false;

                //Add new items if have.
                this.m_tcmpCustomViewLst.Clear();

                // count tracks the record count, so each added row's record is found at count - 1.
                int count = this.dgvPureComp.Records.Count;

                //Add custom specific phases to dataview grid.
                foreach (ABPDTypes.TypeCustomMaterialProperty cmp in this.m_mManager.CustomTypeMaterialProperties.Values)
                {
                    this.m_tcmpCustomViewLst.Add(cmp);

                    List<string> lstVal = new List<string>();
                    foreach (ABPDTypes.CustomMaterialPropDropdownData cmpdd in cmp.DropDownList)
                    {
                        lstVal.Add(cmpdd.strPropDropdownChoice);
                    }
                    if (!lstVal.Contains(string.Empty))
                    {
                        lstVal.Add(string.Empty);
                    }

                    lstVal.Sort(SortHelper.Compare);
                    // The style is replaced with one built from the property's current dropdown
                    // choices, with a blank added when missing.
                    this.m_dictComboStyle.Remove(cmp.PropertyID.ToString());
                    this.m_dictComboStyle[cmp.PropertyID.ToString()] = DialogHelper.BuildComboBoxStyleObject(lstVal);

                    //Add new record in the table src.
                    this.m_dtPureCompSrc.Rows.Add(new object[] { cmp.PropertyName,
                                                                            cmp.ValidationID,
                                                                            cmp.UOMBasis,
                                                                            "" });
                    count++;
                    // New rows stay hidden unless the custom node is the one on display.
                    if (this.m_nEditingNode != 2700)
                    {
                        this.dgvPureComp.Records[count - 1].Visibility = System.Windows.Visibility.Collapsed;
                    }
                }

                string Name = string.Empty;
                // The last material added in the dialog is selected again when its type fits this
                // variant: a pure component normally, type 4 from a utility. Otherwise Name stays
                // empty.
                if (dlg.LastAddInMat != null)
                {
                    if (dlg.LastAddInMat.MaterialTypeID == (int)ABPDTypes.MaterialType.PureComponent && !this.m_bFromUtility)
                    {
                        Name = dlg.LastAddInMat.Name;
                    }
                    else if (dlg.LastAddInMat.MaterialTypeID == 4 && this.m_bFromUtility)
                    {
                        Name = dlg.LastAddInMat.Name;
                    }
                }
                // The list is rebuilt with selection handling suppressed, so the grid reloads only
                // once, when an item is selected below.
                this.m_bAllowChangeComponent = false;
                this.cmbCompName.Items.Clear();
                //Get Item.
                this.CollectNameComboItems();
                this.m_bAllowChangeComponent = true;

                //Set UI combobox select.
                foreach (ComboBoxItem item in this.cmbCompName.Items)
                {
                    // There is no break, so the last item with that name wins.
                    if (item.Content.ToString() == Name)
                    {
                        this.cmbCompName.SelectedItem = item;
                    }
                }

                // Falls back to the first item when nothing matched.
                if (this.cmbCompName.SelectedItem == null && this.cmbCompName.Items.Count > 0)
                {
                    this.cmbCompName.SelectedItem = this.cmbCompName.Items[0];
                }

                if (stTreeItem == null)
                {
                    stTreeItem = this.tvCategory.Items[0] as CategoryTreeViewItem;
                }

                
                // Remember what node the user had selected before we pulled in the custom properties
                stTreeItem.IsSelected = true;

                // The saved row is kept when it lies inside the restored node's range; otherwise
                // the node's first row is activated.
                int nDesCellIdx = nActRow;
                if (nDesCellIdx >= this.dgvPureComp.Records.Count
                    || nDesCellIdx < Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[stTreeItem.NodeID].X)
                    || nDesCellIdx > Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[stTreeItem.NodeID].Y))
                {
                    nDesCellIdx = this.GetBaseLine(stTreeItem.NodeID);
                }

                // The row is activated only when that changes the active row.
                if (nDesCellIdx < this.dgvPureComp.Records.Count && nDesCellIdx != DialogHelper.GetActiveRecordIndex(this.dgvPureComp))
                {
                    this.dgvPureComp.Records[nDesCellIdx].IsActive = true;
                }
            }
        }

        #endregion
    }
}
#pragma warning restore 1591
