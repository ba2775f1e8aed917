/*
 * Runs a WPF window for viewing and editing the equipment items of a project's plants: general
 * fields, optional location and design fields, a grid of class-defined detail properties and a
 * grid of related equipment. The constructor loads the project's equipment manager and picks a
 * plant and an item. The Loaded handler fills the combo boxes and calls Initialize, which copies
 * the current item into the optional controls and into the two DataTables behind the grids. Edits
 * only mark the dialog modified; Validate and UpdateData copy the controls and tables back into
 * the item and submit the plant, from Update, Close, window closing, or a switch of item or
 * facility. The m_isLoading flag is raised around programmatic changes so that selection and text
 * handlers do not treat them as user edits, and a clone of the current item is kept for Revert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using BelneLia.BatchPlus.ApplicationABPD ;
using BelneLia.BatchPlus.ErrorReporter ;
using BelneLia.BatchPlus.Operations.Configuration;
using System.Globalization;
using ABPDUnmanagedInterface;
using System.Windows.Controls.Primitives;
using System.Text;
using BelneLia.BatchPlus.Types ;
using BelneLia.BatchPlus.Operations.DynamicListManager;
using BelneLia.BatchPlus.Utility;
using System.Linq;
using Cell = Infragistics.Windows.DataPresenter.Cell;


namespace BelneLia.BatchPlus.ResourceDialogs
{
	/// <summary>
	/// EquipmentDialogs.xaml 的交互逻辑
	/// </summary>
	public partial class EquipmentDialogs : Window, ISetNewAndRenameHelpID
	{
		#region Ctr and Fields

		/// <summary>
		/// The related grid is padded with blank rows to this count, and associated items beyond it
		/// are not shown. The delete and duplicate handlers append blank rows after removing some.
		/// </summary>
		private const int RELATED_MAX_ROW = 100;
		/// <summary>
		/// The detail loop tests this limit before adding a row, so rows are added while the count
		/// runs from 0 to 250. The warning appears only when a 252nd non-common property is
		/// reached.
		/// </summary>
		private const int DETAIL_MAX_ROW = 250;
		private Project m_prj = null;
		private EquipmentManager m_eqmManager = null;
		private Plant m_Plant = null;
        private BelneLia.BatchPlus.Types.Equipment m_currentEq = null;
		/// <summary>
		/// Snapshot of the current item, retaken by copyTool each time CurrentEq is set and after
		/// each save; Revert swaps it in as the live item.
		/// </summary>
		private BelneLia.BatchPlus.Types.Equipment m_currentEquipmentClone = null;
		private EquipmentCopyTool copyTool = null;
		private bool m_bIsReadOnly = false;
		/// <summary>
		/// When this is 1, the Loaded handler opens the New-item flow right after the first item is
		/// shown. The constructor also forces such a dialog to be editable.
		/// </summary>
		private int m_nCommand = 0;//0-normal; 1-new
		private CultureHelper m_CulHelper = null;
		private DefaultValuesManager m_DefaultValueMgr = null;
		/// <summary>
		/// Raised while code changes combos, text boxes or tables, so that the selection and text
		/// handlers return early instead of prompting or marking the dialog modified.
		/// </summary>
		private bool m_isLoading = false;
        /// <summary>
        /// Maps names to the current plant's saved items, meaning those neither New nor marked
        /// Delete. It feeds the related-equipment choices, the fallback choice of current item and
        /// the duplicate-name checks. The name validation rule holds this same instance.
        /// </summary>
        private SortedDictionary<string, BelneLia.BatchPlus.Types.Equipment> m_sdNameEquipments = new SortedDictionary<string, BelneLia.BatchPlus.Types.Equipment>(SortHelper.StringComparer);
		private ABPDProjectNamesLocations m_bpProjectNamesLocation = null;
		private Style m_DisableStyle = null;
		private DataOperation m_DOP = null;
		private ABPDProjectNamesLocations m_abpdpnl = null;
		/// <summary>
		/// Set by Rename and cleared by the next save once it has sent the rename notification.
		/// </summary>
		private bool m_isRenamed = false;
		private ABPDCodeCoverage abpdcc = null;

		/// <summary>
		/// Backs the related grid with two text columns, name and class name. Table rows are
		/// addressed by the grid record's index in the delete and cell-change handlers.
		/// </summary>
		private DataTable m_dtRelated = new DataTable();
		/// <summary>
		/// Related items chosen in the grid, keyed by equipment id so the same item cannot be
		/// listed twice. UpdateData copies its values into the item's associated list.
		/// </summary>
		private SortedDictionary<long, BelneLia.BatchPlus.Types.Equipment> m_RelatedEquipment = new SortedDictionary<long, BelneLia.BatchPlus.Types.Equipment>();

		/// <summary>
		/// Backs the detail grid with the four columns added in InitializeTableColumn, one row per
		/// non-common property of the selected class.
		/// </summary>
		private DataTable m_dtDetail = new DataTable();
		/// <summary>
		/// Property definitions of the selected class, keyed by property name, which is the text in
		/// the detail grid's first column. LoadTypeEquipmentPropertyData rebuilds it whenever the
		/// class changes.
		/// </summary>
		private SortedDictionary<string, BelneLia.BatchPlus.Types.TypeEquipmentProperty> m_sdNameTypeEquipmentProperty = new SortedDictionary<string, BelneLia.BatchPlus.Types.TypeEquipmentProperty>(SortHelper.StringComparer);
		/// <summary>
		/// Dependency property whose path the name binding uses, so that the validation rule runs
		/// on the equipment combo's text. Its default is an empty string.
		/// </summary>
		public static readonly DependencyProperty EquipmentNameProperty = DependencyProperty.Register("EquipmentName", typeof(string), typeof(EquipmentDialogs), new FrameworkPropertyMetadata(new string(' ', 0), FrameworkPropertyMetadataOptions.None));
		/// <summary>
		/// Default unit per property name. InitializeDetail fills it, and a unit cell the user
		/// blanks in the detail grid falls back to it.
		/// </summary>
		private SortedDictionary<string, string> m_sdPropertyDefaultUOM = new SortedDictionary<string, string>();
		/// <summary>
		/// Combo-editor styles for the detail grid's unit cells, keyed either by property name (for
		/// fixed choices) or by a shared list name, so properties that share a list reuse one
		/// style.
		/// </summary>
		private Dictionary<string, Style> m_dComboBoxStyle = new Dictionary<string, Style>();
		private EquipmentNameValidationRule m_eqNameRule = null;

		/// <summary>
		/// Heights of the third row of m_gridContent: proportional when the optional expander is
		/// open, a fixed 25 units when it is closed.
		/// </summary>
		private GridLength m_ExpandedWidth = new GridLength(300, GridUnitType.Star);
		private GridLength m_CollapsedWidth = new GridLength(25);

		/// <summary>
		/// These names serve as the DataTable column names and as the grid field names. Localized
		/// text may replace them before the tables are built.
		/// </summary>
		private string m_ColNameEqPropertyName = "PropertyName";
		/// <summary>
		/// The grid field layout in the XAML names these columns as the resources do; the resource
		/// lookup in InitializeColumnName leaves ValidationID alone.
		/// </summary>
		private string m_ColNameEqValue = "Value"; // do not modify
		private string m_ColNameEqUOM = "UOM"; // do not modify
		private string m_ColNameEqValidationID = "ValidationID"; // do not modify
		private string m_ColNameEqEqName = "Equipment Name";
		private string m_ColNameEqEqClass = "Equipment Class";
		#endregion

        #region Constructor
		/// <summary>
		/// Opens the dialog with no particular plant or item, in normal mode and editable. The
		/// chained constructor does all the work, so this body only logs the call.
		/// </summary>
		public EquipmentDialogs(Window owner, ABPDProjectNamesLocations locations, DataOperation dop, bool isNeedReloadEquipments)
            : this(owner, locations, dop, isNeedReloadEquipments, 0, 0, 0, false)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
		}

		/// <summary>
		/// Builds the dialog in a fixed order. Controls, localized column names, tables, event
		/// wiring and the name binding come first; then the project data, the plant and the
		/// starting item. Column names must be final before InitializeTableColumn, because tables
		/// and grid fields are matched by name.
		/// </summary>
		public EquipmentDialogs(Window owner, ABPDProjectNamesLocations locations, DataOperation dop, bool isNeedReloadEquipments, long lEquipmentID, long lPlantID, int nCommand, bool bIsReadOnly)
		{
			// Without an owner, the window is kept above other windows and given a taskbar entry.
			// The Loaded handler clears Topmost again once the window is shown.
			if (owner == null)
			{
				this.Topmost = true;
				this.ShowInTaskbar = true;
			}
			abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			InitializeComponent();

			m_DOP = dop;
			m_abpdpnl = locations; 
			m_nCommand = nCommand;
			// A dialog opened to create a new item is never read-only, whatever the caller passed.
			if ((nCommand == 1) && bIsReadOnly)
			{
				bIsReadOnly = !bIsReadOnly;
			}
			m_bIsReadOnly = bIsReadOnly;
			// Resource strings are read from the assembly that holds PureComponentDlg.
			m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);
			InitializeColumnName();
			m_DefaultValueMgr = DefaultValuesManager.GetDefaultValuesManager(locations);
			m_DefaultValueMgr.NeedUpdateProjectDBSet = true;
			InitializeTableColumn();
			InitializeControl();

			m_prj = Project.GetProject(locations);
			m_eqmManager = m_prj.EquipmentManager;
			copyTool = new EquipmentCopyTool(m_eqmManager);
			// The manager's caches are reloaded only when they have changed;
			// isNeedReloadEquipments is passed through to the plant reload.
			m_eqmManager.ReloadAllPlantIfChanged(isNeedReloadEquipments);
			// A project with no plant cannot host equipment, so construction fails with
			// ABPDInsufficientFacilities and the window is never shown.
			if (m_eqmManager.Plants.Count <= 0)
			{
				throw new ABPDInsufficientFacilities();
			}

			m_eqmManager.ReloadAreaIfChanged();
			m_eqmManager.ReloadBuildingIfChanged();
			m_eqmManager.ReloadFactoryIfChanged();

			Plant plant = null;
			// The caller's plant id is used when it names a known plant. Otherwise
			// SelectValidPlant searches by equipment id, so a plant id of 0 with a valid equipment
			// id still finds the item's plant.
			if (m_eqmManager.Plants.TryGetValue(lPlantID, out plant) && plant != null)
			{
				m_Plant = plant;
			}
			else
			{
				SelectValidPlant(lEquipmentID);
			}

			BelneLia.BatchPlus.Types.Equipment eq = null;
			// If the id is not in the chosen plant, m_currentEq stays null and the Loaded handler
			// falls back to the first saved item by name.
			if (m_Plant.Equipments.TryGetValue(lEquipmentID, out eq) && eq != null)
			{
				m_currentEq = eq;
			}
			
			this.Owner = owner;
			m_bpProjectNamesLocation = m_abpdpnl;

			InitializeDialogStatus();
			DialogHelper.SetExceptionHandler();
		}

        /// <summary>
        /// Picks the first plant, in the order the Plants enumeration yields, whose equipment
        /// contains the id. When none does, the first plant is used; one exists because the
        /// constructor has already checked that Plants is not empty.
        /// </summary>
        private void SelectValidPlant(long lEquipmentID)
        {
            foreach (KeyValuePair<long, Plant> kvp in m_eqmManager.Plants)
            {
                Plant plant = kvp.Value;
                if (plant != null)
                {
                    if ((plant.Equipments.Count > 0) && plant.Equipments.ContainsKey(lEquipmentID))
                    {
                        m_Plant = plant;
                        break;
                    }
                }
            }

            if (m_Plant == null)
            {
                m_Plant = m_eqmManager.Plants.ElementAt(0).Value;
            }
        }

		/// <summary>
		/// Replaces the default column names with localized resource strings when they exist; the
		/// grid fields in the XAML carry those resource names. ValidationID keeps its default.
		/// </summary>
		private void InitializeColumnName()
		{
			// Each lookup keeps the default name when the resource string is missing or empty.
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string strTemp = m_CulHelper.GetString("ColNameEqPropertyName");
			if (!string.IsNullOrEmpty(strTemp))
			{
				m_ColNameEqPropertyName = strTemp;
			}
			strTemp = "";
			strTemp = m_CulHelper.GetString("ColNameEqValue");
			if (!string.IsNullOrEmpty(strTemp))
			{
				m_ColNameEqValue = strTemp;
			}
			strTemp = "";
			strTemp = m_CulHelper.GetString("ColNameEqUOM");
			if (!string.IsNullOrEmpty(strTemp))
			{
				m_ColNameEqUOM = strTemp;
			}
			
			strTemp = "";
			strTemp = m_CulHelper.GetString("ColNameEqEqName");
			if (!string.IsNullOrEmpty(strTemp))
			{
				m_ColNameEqEqName = strTemp;
			}

			strTemp = "";
			strTemp = m_CulHelper.GetString("ColNameEqEqClass");
			if (!string.IsNullOrEmpty(strTemp))
			{
				m_ColNameEqEqClass = strTemp;
			}
			strTemp = "";

		}

		/// <summary>
		/// Other code relies on this column order by index. In the detail table: 0 property name, 1
		/// value, 2 unit, 3 validation id. In the related table: 0 name, 1 class. Only the
		/// validation id is typed as int, and the (int) casts in Validate and UpdateDetail depend
		/// on that.
		/// </summary>
		private void InitializeTableColumn()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_dtDetail.Columns.Add(m_ColNameEqPropertyName); 
			m_dtDetail.Columns.Add(m_ColNameEqValue); 
			m_dtDetail.Columns.Add(m_ColNameEqUOM);
			m_dtDetail.Columns.Add(m_ColNameEqValidationID, typeof(int));

			m_dtRelated.Columns.Add(m_ColNameEqEqName);
			m_dtRelated.Columns.Add(m_ColNameEqEqClass);
		}

		/// <summary>
		/// Restores window placement saved under the window title. The first expander flag is the
		/// one SaveDialogStatus writes, so the two must stay in step.
		/// </summary>
		private void InitializeDialogStatus()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			DialogStatus ds = null;
			string strFrmID = Title;
			if (DialogStatusManager.DialogStatusMgr.LoadDialogStatus(ref strFrmID, out ds))
			{
				DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this, ds);
				if (ds.ExpanderStatusArr.Length > 0)
				{
					m_expanderOptional.IsExpanded = ds.ExpanderStatusArr[0];
				}
			}
		}

		/// <summary>
		/// Hooks every handler once per dialog. The class combo has two SelectionChanged handlers,
		/// one that reloads properties and one that marks the dialog modified; both return early
		/// while m_isLoading is raised. The name binding is set up here, after m_CulHelper exists,
		/// because it reads its messages from resources.
		/// </summary>
		private void InitializeControl()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_DisableStyle = this.FindResource("DisableXamTEStyle") as Style;

			this.Loaded += new RoutedEventHandler(EquipmentDialogs_Loaded);
			this.Closing += new System.ComponentModel.CancelEventHandler(EquipmentDialogs_Closing);
			this.Closed += new EventHandler(EquipmentDialogs_Closed);
			this.KeyDown += new System.Windows.Input.KeyEventHandler(EquipmentDialogs_KeyDown);
			m_expanderOptional.Expanded += new RoutedEventHandler(m_expanderOptional_Expanded);
			m_expanderOptional.Collapsed += new RoutedEventHandler(m_expanderOptional_Collapsed);
			m_btnRename.Click += new RoutedEventHandler(m_btnRename_Click);
			m_btnClose.Click += new RoutedEventHandler(m_btnClose_Click);
			m_btnRevert.Click += new RoutedEventHandler(m_btnRevert_Click);
			m_btnBrowseClass.Click += new RoutedEventHandler(m_btnBrowseClass_Click);
			m_btnSelect.Click += new RoutedEventHandler(m_btnSelect_Click);
			m_dgDetail.InitializeRecord += new EventHandler<InitializeRecordEventArgs>(m_dgDetail_InitializeRecord);
			m_dgRelated.KeyDown += new System.Windows.Input.KeyEventHandler(m_dgRelated_KeyDown);
			m_cbEquipment.SelectionChanged += new SelectionChangedEventHandler(m_cbEquipment_SelectionChanged);
			m_cbEquipmentClass.SelectionChanged += new SelectionChangedEventHandler(m_cbEquipmentClass_SelectionChanged);
			m_cbFacility.SelectionChanged +=new SelectionChangedEventHandler(m_cbFacility_SelectionChanged);
			m_btnArea.Click += new RoutedEventHandler(m_btnArea_Click);
			m_btnBuilding.Click +=new RoutedEventHandler(m_btnBuilding_Click);
			m_btnFactory.Click += new RoutedEventHandler(m_btnFactory_Click);
			m_cbAreas.KeyDown += new KeyEventHandler(m_cbAreaBuildingFactory_KeyDown);
			m_cbBuildings.KeyDown +=new KeyEventHandler(m_cbAreaBuildingFactory_KeyDown);
			m_cbFactories.KeyDown +=new KeyEventHandler(m_cbAreaBuildingFactory_KeyDown);
			m_cbEquipmentClass.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
			m_cbAreas.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
			m_cbBuildings.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
			m_cbFactories.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
			m_cbDesignPressure.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
			m_cbDesignTemperature.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
			m_tbBachType.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
			m_tbCompanyCodeName.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
			m_tbDescirption.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbManufacture.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbMaxPressure.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbMaxTemperature.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbMinPressure.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbMinTemperature.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbModuleNumber.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbSafetyNotes.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			m_tbSerialNumber.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
			ValidationBinding();
			m_tbMinPressure.LostFocus +=new RoutedEventHandler(Pressure_LostFocus);
			m_tbMaxPressure.LostFocus += new RoutedEventHandler(Pressure_LostFocus);
			m_tbMinTemperature.LostFocus += new RoutedEventHandler(Temperature_LostFocus);
			m_tbMaxTemperature.LostFocus += new RoutedEventHandler(Temperature_LostFocus);
			m_dgRelated.CellChanged += new EventHandler<CellChangedEventArgs>(m_dgRelated_CellChanged);

			HasSubmitted = false;
		}

		/// <summary>
		/// The rule receives the current item by ref, but it stores only the value, so later
		/// assignments to m_currentEq do not reach it. CurrentEq, New, New Same As and Revert
		/// therefore set m_eqNameRule.Equipment explicitly. At this point m_currentEq is still
		/// null, so the rule accepts every name until one of those runs.
		/// </summary>
		private void ValidationBinding()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string strtmp1 = m_CulHelper.GetString("NullEquipmentNameMsg");
			string strtmp2 = m_CulHelper.GetString("SameEquipmentNameMsg");
			string strtmp3 = m_CulHelper.GetString("DefaultCondenserEqNameMsg");
			Binding tmpBinding = new Binding();
			tmpBinding.Source = m_cbEquipment.Text;
			tmpBinding.Path = new PropertyPath(EquipmentNameProperty);
			m_eqNameRule = new EquipmentNameValidationRule(ref m_currentEq, m_sdNameEquipments, strtmp1, strtmp2, strtmp3);
			tmpBinding.ValidationRules.Add(m_eqNameRule);
			m_cbEquipment.SetBinding(ComboBox.TextProperty, tmpBinding);
		 }
		#endregion

		#region Proerties

		private BelneLia.BatchPlus.Types.Equipment CurrentEq
		{
			get
			{
				abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
				return m_currentEq;
			}
			set
			{
				// Setting a non-null item loads its stored data through the plant and rebuilds the
				// related-equipment choices without it. It also points the name rule at the item
				// and locks the class combo when the item is already used in the project.
				abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
				m_currentEq = value;
                if (m_currentEq != null)
				{
					LoadEquipmentData(m_currentEq);
					InitializeEquipmentChoices();
					if (m_eqNameRule != null)
					{
						m_eqNameRule.Equipment = m_currentEq;
					}
					m_cbEquipmentClass.IsEnabled = !DialogHelper.IsEquipmentUsedInProject(m_DOP, m_currentEq, null, false);
				}
				// The snapshot that Revert restores is retaken on every assignment, so it matches
				// the item as it was when chosen.
				m_currentEquipmentClone = copyTool.CloneEquipment(m_currentEq);
			}
		}

		public object EquipmentName
		{
			get;
			set;
		}

		private bool m_isModified = false;

		/// <summary>
		/// Every assignment, even of the same value, calls Modified to refresh which buttons and
		/// fields are enabled.
		/// </summary>
		private bool IsModified
		{
			get
			{
				abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
				return m_isModified;
			}
			set
			{
				abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
				m_isModified = value;
				Modified();
			}
		}

		public string HelpTopicID {
			get;
			set;
		}

		/// <summary>
		/// Setting this to true disables the editing controls. Setting it to false changes only the
		/// flag and re-enables nothing.
		/// </summary>
		private bool IsReadOnly
		{
			get
			{
				abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
				return m_bIsReadOnly;
			}
			set
			{
				abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
				m_bIsReadOnly = value;
				if (m_bIsReadOnly)
				{
					DisableControls();
				}
			}
		}

		/// <summary>
		/// Set to true by each successful UpdateData, so the caller can tell whether anything was
		/// submitted. After InitializeControl clears it, nothing here sets it back to false.
		/// </summary>
		public bool HasSubmitted
		{
			get;
			set;
		}

		#endregion

		#region Event Handle

		#region Window Event

		/// <summary>
		/// Order matters here. InitializeChoices fills m_sdNameEquipments before the fallback reads
		/// its first entry. The class properties are loaded and the batch-type box is filled before
		/// Initialize, because InitializeDetail parses that text and the grid records look up those
		/// property definitions. A plant with no items leaves the dialog empty until New or Select
		/// is used.
		/// </summary>
		private void EquipmentDialogs_Loaded(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			Topmost = false;
			m_isLoading = true;
			IsReadOnly = m_bIsReadOnly;
			IsModified = false;
			SortedDictionary<long, BelneLia.BatchPlus.Types.Equipment> eqs = m_Plant.Equipments;
			InitializeChoices();
			if (eqs.Count > 0)
			{
				if (m_currentEq != null)
				{
					CurrentEq = m_currentEq;
				}
				else
				{
                    // With no requested item, the first saved item by name is shown. This reads
                    // m_sdNameEquipments, which holds only items that are neither New nor deleted.
                    CurrentEq = m_sdNameEquipments.ElementAt(0).Value;
				}
                TypeEquipment tempTE = m_eqmManager.TypeEquipments[m_currentEq.EquipmentClassID];
				LoadTypeEquipmentPropertyData(tempTE);
				
				DialogHelper.SetSelectedItem(m_cbFacility, m_currentEq.PlantID);
				DialogHelper.SetSelectedItem(m_cbEquipmentClass, m_currentEq.EquipmentClassID);
				DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEq.EquipmentID);
				m_tbBachType.Text = tempTE.ProcessType.ToString();
				
				Initialize(m_currentEq);

				// A caller asking for a new item gets the name dialog immediately. The first item
				// is already loaded, so the class and facility combos have selections to copy.
				if (m_nCommand == 1)
				{
					m_btnNew_Click(null, null);
				}
			}
			m_isLoading = false;
		}

		private void LoadEquipmentData(BelneLia.BatchPlus.Types.Equipment equip)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_Plant.LoadEquipmentData(equip);
		}

		/// <summary>
		/// Re-keys the class's property definitions by name; Add throws if two definitions share a
		/// name. The unit-cell styles are then rebuilt for the same class.
		/// </summary>
		private void LoadTypeEquipmentPropertyData(BelneLia.BatchPlus.Types.TypeEquipment te)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_sdNameTypeEquipmentProperty.Clear();
			foreach (KeyValuePair<long, TypeEquipmentProperty> kvp in te.Properties)
			{
				m_sdNameTypeEquipmentProperty.Add(kvp.Value.PropertyName, kvp.Value);
			}

			BuildGridComboStyleDictionary(te);
		}
		#endregion

		#region initialize data and UI

		/// <summary>
		/// Class, facility, location and unit combos are filled first, then the equipment combo and
		/// name map, then the related choices, which read that map.
		/// </summary>
		private void InitializeChoices()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			InitializeGeneralChoices(); 
			InitializePlantChoices(); 
			InitializeEquipmentChoices();
		}
				
		/// <summary>
		/// Fills the shared item source of the related grid's combo with every saved item name
		/// except the current item, compared by reference, so an item cannot be related to itself.
		/// Key and display value are both the name, which m_dgRelated_CellChanged uses to find the
		/// item. Any exception from clearing the list is swallowed.
		/// </summary>
		private void InitializeEquipmentChoices()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			ComboBoxItemsProvider dic = this.m_dgRelated.FindResource("relatedEquipmentNames") as ComboBoxItemsProvider;
			try
			{
				dic.Items.Clear();
			}
			catch (Exception)
			{
			}
			
			foreach (KeyValuePair<string, BelneLia.BatchPlus.Types.Equipment> kvp in m_sdNameEquipments)
			{
                if (!ReferenceEquals(m_currentEq, kvp.Value))
				{
					dic.Items.Add(new ComboBoxDataItem(kvp.Key, kvp.Key));
				}
			}

		}

		/// <summary>
		/// Rebuilds the name map from the given plant, skipping New and deleted items. Because it
		/// assigns through the indexer, a later item with an equal name replaces an earlier one
		/// instead of throwing.
		/// </summary>
		private void InitializeEquipmentChoices(Plant plant)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_sdNameEquipments.Clear();
			foreach (KeyValuePair<long, BelneLia.BatchPlus.Types.Equipment> kvp in plant.Equipments)
			{
				if ((kvp.Value.Status != PersistenceStatus.Delete) && (kvp.Value.Status != PersistenceStatus.New))
				{
					m_sdNameEquipments[kvp.Value.EquipmentName] = kvp.Value;
				}
			}
			InitializeEquipmentChoices();
		}

		/// <summary>
		/// Lists every non-deleted item of m_Plant in the equipment combo, each tagged with its id,
		/// but only saved items go into the name map. A New current item not yet added to the plant
		/// gets its own entry, so it can stay selected while unsaved. A second saved item with the
		/// same name makes the map's Add throw.
		/// </summary>
		private void InitializePlantChoices()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_cbEquipment.Items.Clear();
            m_sdNameEquipments.Clear();
			List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
			foreach (KeyValuePair<long, BelneLia.BatchPlus.Types.Equipment> kvp in m_Plant.Equipments)
			{
				if (kvp.Value.Status != PersistenceStatus.Delete)
				{
					ComboBoxItem cbi = new ComboBoxItem();
					cbi.Content = kvp.Value.EquipmentName;
					cbi.Tag = kvp.Key;
					lcbi.Add(cbi);
					if (kvp.Value.Status != PersistenceStatus.New)
					{
						m_sdNameEquipments.Add(kvp.Value.EquipmentName, kvp.Value);
					}
				}
			}
			if ((m_currentEq != null) && (m_currentEq.Status == PersistenceStatus.New) && !m_Plant.Equipments.ContainsKey(m_currentEq.EquipmentID))
			{
				ComboBoxItem cbi = new ComboBoxItem();
				cbi.Content = m_currentEq.EquipmentName;
				cbi.Tag = m_currentEq.EquipmentID;
				lcbi.Add(cbi);
			}

			// Sorted by display name with SortHelper.Compare, as every combo in this dialog is.
			lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
			{
				return SortHelper.Compare(x.Content as string, y.Content as string);
			});

			m_cbEquipment.Items.Clear();
			foreach (ComboBoxItem cb in lcbi)
			{
				m_cbEquipment.Items.Add(cb);
			}
		}

		/// <summary>
		/// Each plant is shown by its project plant name and tagged with its key, which
		/// m_cbFacility_SelectionChanged looks up in ProjectPlants.
		/// </summary>
		private void InitializePlantComboBox()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
			foreach (KeyValuePair<long, Plant> kvp in m_eqmManager.Plants)
			{
				ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = kvp.Value.ProjectPlant.PlantName; 
				cbi.Tag = kvp.Key;
				lcbi.Add(cbi);
			}

			lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
			{
				return SortHelper.Compare(x.Content as string, y.Content as string);
			});

			m_cbFacility.Items.Clear();
			foreach (ComboBoxItem cb in lcbi)
			{
				m_cbFacility.Items.Add(cb);
			}
		}

		/// <summary>
		/// Tags are class ids; UpdateData and New read the selected tag as the item's class.
		/// </summary>
		private void InitializeEquipmentClassChoices()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
			foreach (KeyValuePair<long, BelneLia.BatchPlus.Types.TypeEquipment> kvp in m_eqmManager.TypeEquipments)
			{
				ComboBoxItem cbi = new ComboBoxItem();
				cbi.Content = kvp.Value.EquipmentClassName;
				cbi.Tag = kvp.Key;
				lcbi.Add(cbi);
			}

			lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
			{
				return SortHelper.Compare(x.Content as string, y.Content as string);
			});

			m_cbEquipmentClass.Items.Clear();
			foreach (ComboBoxItem cb in lcbi)
			{
				m_cbEquipmentClass.Items.Add(cb);
			}
		}

		/// <summary>
		/// Fills the class, facility, area, building and factory combos, each sorted by name and
		/// tagged with its id. It then fills the design pressure and temperature unit lists.
		/// </summary>
		private void InitializeGeneralChoices()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			InitializeEquipmentClassChoices(); 
			InitializePlantComboBox();

			List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
			foreach (KeyValuePair<long, Area> kvp in m_eqmManager.Areas)
			{
				ComboBoxItem cbi = new ComboBoxItem();
				cbi.Content = kvp.Value.Name ;
				cbi.Tag = kvp.Key;
				lcbi.Add(cbi);
			}

			lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
			{
				return SortHelper.Compare(x.Content as string, y.Content as string);
			});

			m_cbAreas.Items.Clear();
			foreach (ComboBoxItem cb in lcbi)
			{
				m_cbAreas.Items.Add(cb);
			}

			lcbi.Clear();
			foreach (KeyValuePair<long, Building> kvp in m_eqmManager.Buildings)
			{
				ComboBoxItem cbi = new ComboBoxItem();
				cbi.Content = kvp.Value.Name;
				cbi.Tag = kvp.Key;
				lcbi.Add(cbi);
			}

			lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
			{
				return SortHelper.Compare(x.Content as string, y.Content as string);
			});

			m_cbBuildings.Items.Clear();
			foreach (ComboBoxItem cb in lcbi)
			{
				m_cbBuildings.Items.Add(cb);
			}

			lcbi.Clear();
			foreach (KeyValuePair<long, Factory> kvp in m_eqmManager.Factories)
			{
				ComboBoxItem cbi = new ComboBoxItem();
				cbi.Content = kvp.Value.Name;
				cbi.Tag = kvp.Key;
				lcbi.Add(cbi);
			}

			lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
			{
				return SortHelper.Compare(x.Content as string, y.Content as string);
			});

			m_cbFactories.Items.Clear();
			foreach (ComboBoxItem cb in lcbi)
			{
				m_cbFactories.Items.Add(cb);
			}

			// The preferred unit is stored in Tag as well as selected, so
			// ComboBox_SelectionChanged can restore it when a blank unit is picked.
			m_cbDesignPressure.Items.Clear();
			List<string> lU = DialogHelper.LoadUOMList(m_abpdpnl , m_prj.StepIDCurrent , "Pressure");
			foreach (string sU in lU)
			{
				m_cbDesignPressure.Items.Add(sU);
			}
			string tempStr = DialogHelper.LoadPreferUOM(TypeUnitOfMeasure.Pressure, m_DefaultValueMgr);
			m_cbDesignPressure.Tag = tempStr;
			m_cbDesignPressure.SelectedItem = tempStr;
			m_cbDesignTemperature.Items.Clear();
			lU = DialogHelper.LoadUOMList(m_abpdpnl , m_prj.StepIDCurrent , "Temperature");
			foreach (string sU in lU)
			{
				m_cbDesignTemperature.Items.Add(sU);
			}
			tempStr = DialogHelper.LoadPreferUOM(TypeUnitOfMeasure.Temperature, m_DefaultValueMgr);
			m_cbDesignTemperature.Tag = tempStr;
			m_cbDesignTemperature.SelectedItem = tempStr;
		}

		/// <summary>
		/// Each section is cleared before it is filled from the item. InitializeDetail reads the
		/// process type from m_tbBachType, so callers must set that text first.
		/// </summary>
		private void Initialize(BelneLia.BatchPlus.Types.Equipment equip)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			//Optional
			ResetOptional();
			InitializeOptional(equip);
			//Detail
			ClearDetailGrid();
			InitializeDetail(equip);
			//Related Equipment
			ClearRelatedEquipment();
			InitializeRelatedEquipment(equip);
		}

		/// <summary>
		/// Clears only the general combos and the batch-type text. It is used together with the
		/// other clears when no item remains.
		/// </summary>
		private void ClearGeneral()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_cbEquipment.SelectedIndex = -1;
			m_cbEquipmentClass.SelectedIndex = -1;
			m_cbFacility.SelectedIndex = -1;
			m_tbBachType.Text = null;
		}

		/// <summary>
		/// Blanks the optional fields and puts the design units back to the preferred ones instead
		/// of leaving them empty.
		/// </summary>
		private void ResetOptional()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_cbAreas.SelectedIndex = -1;
			m_cbBuildings.SelectedIndex = -1;
			m_cbFactories.SelectedIndex = -1;
			m_tbCompanyCodeName.Text = null;
			m_tbManufacture.Text = null;
			m_tbSerialNumber.Text = null;
			m_tbModuleNumber.Text = null;
			m_tbDescirption.Text = null;
			m_tbSafetyNotes.Text = null;
			m_tbMinPressure.Text = null;
			m_tbMaxPressure.Text = null;
			m_tbMinTemperature.Text = null;
			m_tbMaxTemperature.Text = null;
			m_cbDesignPressure.SelectedItem = DialogHelper.LoadPreferUOM(TypeUnitOfMeasure.Pressure, m_DefaultValueMgr);
			m_cbDesignTemperature.SelectedItem = DialogHelper.LoadPreferUOM(TypeUnitOfMeasure.Temperature, m_DefaultValueMgr);
		}

		private void ClearDetailGrid()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_dtDetail.Clear();
		}

		/// <summary>
		/// Blanks the Value column (index 1) but keeps units and rows, so the grid keeps the
		/// class's property list.
		/// </summary>
		private void ResetDetailGridValueData()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			foreach (DataRow dr in m_dtDetail.Rows)
			{
				dr[1] = null;
			}
		}

		/// <summary>
		/// Empties both the rows and the id map, so the grid has no blank padding until
		/// InitializeRelatedEquipment runs again.
		/// </summary>
		private void ClearRelatedEquipment()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_dtRelated.Clear();
			m_RelatedEquipment.Clear();
		}

		/// <summary>
		/// Blanks both columns but keeps the rows, and leaves m_RelatedEquipment unchanged.
		/// </summary>
		private void ResetRelatedGridData()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			foreach (DataRow dr in m_dtRelated.Rows)
			{
				dr[0] = null;
				dr[1] = null;
			}
		}

		/// <summary>
		/// Reads the optional fields from fixed property ids of the item. Properties 424, 426 and
		/// 425 hold ids as text, which select entries in the area, building and factory combos.
		/// Numbers are shown in g7 format, so a stored 1234567.89 appears as 1234568 while 101.325
		/// stays 101.325. A null design unit keeps the preferred unit that ResetOptional selected.
		/// </summary>
		private void InitializeOptional(BelneLia.BatchPlus.Types.Equipment equip)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			object obj = equip.Properties[424].Value;
			if (obj != null)
			{
				DialogHelper.SetSelectedItem(m_cbAreas, Convert.ToInt64(obj));
			}
			obj = equip.Properties[426].Value;
			if (obj != null)
			{
				DialogHelper.SetSelectedItem(m_cbBuildings, Convert.ToInt64(obj));
			}
			obj = equip.Properties[425].Value;
			if (obj != null)
			{
				DialogHelper.SetSelectedItem(m_cbFactories, Convert.ToInt64(obj));
			}
			obj = equip.Properties[433].Value;
			m_tbCompanyCodeName.Text = (obj != null) ? obj.ToString() : null;
			obj = equip.Properties[428].Value;
			m_tbManufacture.Text = (obj != null) ? obj.ToString() : null;
			obj = equip.Properties[429].Value;
			m_tbSerialNumber.Text = (obj != null) ? obj.ToString() : null;
			obj = equip.Properties[430].Value;
			m_tbModuleNumber.Text = (obj != null) ? obj.ToString() : null;
			obj = equip.Properties[431].Value;
			m_tbDescirption.Text = (obj != null) ? obj.ToString() : null;
			obj = equip.Properties[432].Value;
			m_tbSafetyNotes.Text = (obj != null) ? obj.ToString() : null;
			obj = equip.Properties[436].Value;
			m_tbMinPressure.Text = (obj != null) ? Convert.ToDouble(obj).ToString("g7") : null;
			obj = equip.Properties[437].Value;
			m_tbMaxPressure.Text = (obj != null) ? Convert.ToDouble(obj).ToString("g7") : null;
			obj = equip.Properties[438].Value;
			m_tbMinTemperature.Text = (obj != null) ? Convert.ToDouble(obj).ToString("g7") : null;
			obj = equip.Properties[439].Value;
			m_tbMaxTemperature.Text = (obj != null) ? Convert.ToDouble(obj).ToString("g7") : null;
			string uom = equip.Properties[440].Value;
			if (uom != null)
			{
				m_cbDesignPressure.SelectedItem = uom;
			}
			uom = equip.Properties[441].Value;
			if (uom != null)
			{
				m_cbDesignTemperature.SelectedItem = uom;
			}
		}

		/// <summary>
		/// Builds one detail row per property definition of the class, skipping those the manager
		/// treats as common. For validation id 0, the stored value goes into the unit column, which
		/// carries the choice combo, and m_dgDetail_InitializeRecord disables the empty Value cell;
		/// UpdateDetail writes it back the same way. Properties the item lacks, and every row when
		/// equip is null, get the default unit.
		/// </summary>
		private void InitializeDetail(BelneLia.BatchPlus.Types.Equipment equip)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			int count = 0;
            // Enum.Parse throws unless m_tbBachType holds a TypeEquipmentProcess name, so the text
            // must be set before this runs.
            TypeEquipmentProcess teProcess = (TypeEquipmentProcess)Enum.Parse(typeof(TypeEquipmentProcess), m_tbBachType.Text);
			m_sdPropertyDefaultUOM.Clear();
			foreach (KeyValuePair<string, BelneLia.BatchPlus.Types.TypeEquipmentProperty> kvp in m_sdNameTypeEquipmentProperty)
			{
				if (m_eqmManager.IsActualCommonProperty(kvp.Value.PropertyID))
				{
					continue;
				}

				if (count > DETAIL_MAX_ROW)
				{
					string strMsg = m_CulHelper.GetString("EquipmentTooManyProperty");
					ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("EquipmentDialogName"), ErrorLevel.Warning, strMsg, true, false, false);
					break;
				}

				string value = "";
				string uom = "";
				string defaultUOM = GetDefaultUOM(teProcess, kvp.Value);
                // The default is recorded for every row, even when the item has its own unit, so a
                // unit blanked later can fall back to it.
                m_sdPropertyDefaultUOM[kvp.Key] = defaultUOM;
				if ((equip != null) && equip.Properties.ContainsKey(kvp.Value.PropertyID))
				{
					EquipmentProperty ep = equip.Properties[kvp.Value.PropertyID];
					if (ep != null)
					{
						if (ep.Property.ValidationID == 0)
						{
							uom = ep.Value;
						}
						else
						{
							value = ep.Value;
							uom = ep.UOM;
						}
					}
				}
				else
				{
					uom = defaultUOM;
				}

				// Example: a property stored as value v in unit u gives the row [name, v, u, id];
				// a property with validation id 0 stored as c gives [name, empty, c, 0].
				m_dtDetail.Rows.Add(new object[] { kvp.Key, value, uom, kvp.Value.ValidationID });

				count++;
			}
			m_dgDetail.DataSource = m_dtDetail.DefaultView;
		}

		/// <summary>
		/// Adds up to RELATED_MAX_ROW rows for the item's associated equipment, each with its class
		/// name, and pads with blanks to that count; three associated items give 3 filled rows and
		/// 97 blank ones. The class lookup indexes TypeEquipments directly, so each associated
		/// item's class must be known to the manager. A repeated id makes the map's Add throw.
		/// </summary>
		private void InitializeRelatedEquipment(BelneLia.BatchPlus.Types.Equipment equip)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			int count = 0;
            foreach (BelneLia.BatchPlus.Types.Equipment eq in equip.AssociatedEquipment)
			{
				if (count >= RELATED_MAX_ROW)
				{
					break;
				}
				m_dtRelated.Rows.Add(new object[] { eq.EquipmentName, m_eqmManager.TypeEquipments[eq.EquipmentClassID].EquipmentClassName});
				m_RelatedEquipment.Add(eq.EquipmentID, eq);
				count++;
			}
			while (count < RELATED_MAX_ROW)
			{
				m_dtRelated.Rows.Add(new object[] { "", ""});
				count++;
			}
			m_dgRelated.DataSource = m_dtRelated.DefaultView;
		}

		#endregion

		#region Window Event
		/// <summary>
		/// F1 opens the user manual at a fixed help topic.
		/// </summary>
		void EquipmentDialogs_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (e.Key == System.Windows.Input.Key.F1)
			{
				DialogHelper.LoadHelpDoc("USERMANUAL", "152");
			}
		}

		/// <summary>
		/// Expander changes resize the window and the optional row through ChangeRowDefinitions.
		/// </summary>
		private void m_expanderOptional_Collapsed(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			ChangeRowDefinitions(false);
		}

		private void m_expanderOptional_Expanded(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			ChangeRowDefinitions(true);
		}
		
		/// <summary>
		/// Renaming changes only the combo entry's text. The item keeps its old name until
		/// UpdateData copies m_cbEquipment.Text into it, and m_isRenamed makes that save also send
		/// a rename notification.
		/// </summary>
		private void m_btnRename_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (CurrentEq == null)
			{
				return;
			}
			// Raised so that any handler fired by changing the entry's text returns early.
			m_isLoading = true;
			string s = (m_cbEquipment.SelectedItem as ComboBoxItem).Content as string;
			string newEquipName = "";
			//Get New Equip Name
			if (GetEquipmentNameFromDlg(s, false, out newEquipName) && (newEquipName.CompareTo(s) != 0))
			{
				(m_cbEquipment.SelectedItem as ComboBoxItem).Content = newEquipName;
				IsModified = true;
                m_isRenamed = true;
			}
			m_isLoading = false;
		}

		/// <summary>
		/// Restores the item as it was when last chosen or saved. For a New item, the plant's first
		/// item is loaded instead; because the CurrentEq setter retakes the clone, the rest of the
		/// method then reloads that item's snapshot. With no items left, the dialog is cleared and
		/// the method returns early.
		/// </summary>
		private void m_btnRevert_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_isLoading = true;
			if (CurrentEq.Status == PersistenceStatus.New)
			{
				if (m_Plant.Equipments.Count > 0)
				{
                    CurrentEq = m_Plant.Equipments.ElementAt(0).Value;
					InitializePlantChoices();
				}
				else
				{
					CurrentEq = null;
					ClearGeneral();
					ResetOptional();
					ClearDetailGrid();
					ClearRelatedEquipment();
					DialogHelper.SetSelectedItem(m_cbFacility, m_Plant.ProjectPlant.PlantID);
					IsModified = false;
					m_isLoading = false;
					return;
				}
			}
			else
			{
				// For a saved item, only the combo text needs restoring, because Rename changes
				// nothing else before a save.
				foreach (ComboBoxItem cbi in m_cbEquipment.Items)
				{
					if ((long)cbi.Tag == m_currentEquipmentClone.EquipmentID)
					{
						cbi.Content = m_currentEquipmentClone.EquipmentName;
						break;
					}
				}
			}
			DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEquipmentClone.EquipmentID);
			// Property definitions are reloaded and the batch type is set before Initialize, which
			// needs both.
			TypeEquipment te = m_eqmManager.TypeEquipments[m_currentEquipmentClone.EquipmentClassID];
			LoadTypeEquipmentPropertyData(te);
			DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEquipmentClone.EquipmentID);
			DialogHelper.SetSelectedItem(m_cbEquipmentClass, m_currentEquipmentClone.EquipmentClassID);
			DialogHelper.SetSelectedItem(m_cbFacility, m_currentEquipmentClone.PlantID);
			m_tbBachType.Text = te.ProcessType.ToString();
			Initialize(m_currentEquipmentClone);
            // From here the clone becomes the plant's live object that the dialog edits, and a
            // fresh clone is kept for the next Revert.
            m_Plant.Equipments[m_currentEquipmentClone.EquipmentID] = m_currentEquipmentClone;
			m_currentEq = m_currentEquipmentClone;
			m_eqNameRule.Equipment = m_currentEq;
			m_currentEquipmentClone = copyTool.CloneEquipment(m_currentEq);
			IsModified = false;
			m_isLoading = false;
		}

		/// <summary>
		/// Delete clears the selected records, or the active cell's record when none is selected.
		/// Indices are removed highest first, so earlier removals do not shift rows still to be
		/// removed. Rows whose name matches no saved item, such as blank padding, stay in place.
		/// </summary>
		private void m_dgRelated_KeyDown(object sender, KeyEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (e.Key == Key.Delete)
			{
				int count = m_dgRelated.SelectedItems.Records.Count;
				List<int> delrows = new List<int>();
				if (count > 0)
				{
					foreach (DataRecord dr in m_dgRelated.SelectedItems.Records)
					{
						delrows.Add(dr.Index);
					}
				}
				else
				{
					if (m_dgRelated.ActiveCell != null)
					{
						delrows.Add(m_dgRelated.ActiveCell.Record.Index);
					}
				}

				delrows.Sort();
				delrows.Reverse();
				foreach (int r in delrows)
				{
					DataRow dr = m_dtRelated.Rows[r];
                    BelneLia.BatchPlus.Types.Equipment eq = null;
					m_sdNameEquipments.TryGetValue(dr[0] as string, out eq);
                    if (eq != null)
                    {
                        if (m_RelatedEquipment.ContainsKey(eq.EquipmentID))
                        {
                            m_RelatedEquipment.Remove(eq.EquipmentID);
                        }
                        m_dtRelated.Rows.RemoveAt(r);
                    }
				}
				//Add new row
				for (int i = 0; i < count; i++)
				{
					// One blank row is appended per selected record, so removing three selected
					// items adds three blanks back.
					m_dtRelated.Rows.Add(new object[] { "", "" });
				}

				IsModified = true;
			}
		}

		/// <summary>
		/// Pairs with the SetExceptionHandler call at the end of the constructor.
		/// </summary>
		void EquipmentDialogs_Closed(object sender, EventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			DialogHelper.ResetExceptionHandler();
		}
		#endregion

		#region Modified

		void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (!m_isLoading)
				IsModified = true;
		}

		/// <summary>
		/// Marks the dialog modified on any user change of the watched combos. The two design unit
		/// combos do not accept a blank unit: the preferred unit kept in Tag is reselected under
		/// m_isLoading, and the change counts only if the earlier selection differed from it.
		/// Example: preferred bar, user had psi and picks blank, so bar is restored and the dialog
		/// is modified. Had the user been on bar, nothing changes.
		/// </summary>
		void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (m_isLoading)
			{
				return;
			}
			
			if (sender.Equals(m_cbDesignPressure) || sender.Equals(m_cbDesignTemperature))
			{
				ComboBox cb = sender as ComboBox;
				if (DialogHelper.IsBlankUOM(cb.SelectedItem as string))
				{
					m_isLoading = true;
					cb.SelectedItem = cb.Tag;
					string oldSelect = e.RemovedItems[0] as string;
					string newSelect = cb.SelectedItem as string;
					if (string.Compare(oldSelect, newSelect) != 0)
					{
						IsModified = true;
					}
					m_isLoading = false;
					return;
				}
				else
				{
					IsModified = true;
					return;
				}
			}

			IsModified = true;
		}
		private bool CheckDoubleTextBox(object sender, out double dv)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			dv = double.MaxValue;
			TextBox tb = sender as TextBox;
			if (tb == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(tb.Text))
			{
				return false;
			}
			try
			{
				dv = Convert.ToDouble(tb.Text);
			}
			catch (Exception ex)
			{
				ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Warning, ex.Message, true, false, false);
				tb.Text = null;
				tb.Focus();
				return false;
			}
			tb.Text = dv.ToString("g7");
			return true;
		}

		/// <summary>
		/// After the numeric check, the temperature is validated against the selected design unit;
		/// with no unit nothing more is checked. A rejected value is cleared, reported and
		/// refocused.
		/// </summary>
		private void Temperature_LostFocus(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			double dv = 0;
			if (!CheckDoubleTextBox(sender, out dv))
			{
				return; 
			}
 
			TextBox tb = sender as TextBox;
			if (string.IsNullOrEmpty(m_cbDesignTemperature.Text))
			{
				return;
			}
			string message;
			if (!Project.ResourceDlgTempValidation(dv, m_cbDesignTemperature.Text, out message))
			{
				tb.Text = null;
				ErrorReporter.ErrorReporter.ReportError(this.Title , ErrorLevel.Warning, message, true, false, false);
				tb.Focus();
				return;
			}
		}

		/// <summary>
		/// Pressure gets only the numeric check and the g7 rewrite, with no range check here.
		/// </summary>
		private void Pressure_LostFocus(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			double dv = 0;
			CheckDoubleTextBox(sender, out dv);
		}

		/// <summary>
		/// Delete clears the area, building or factory choice and marks the dialog modified;
		/// UpdateData then stores null for that property.
		/// </summary>
		private void m_cbAreaBuildingFactory_KeyDown(object sender, KeyEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (e.Key == Key.Delete)
			{
				ComboBox cb = sender as ComboBox;
				if (cb != null)
				{
					cb.SelectedIndex = -1;
					IsModified = true;
				}
			}
		}
		#endregion

		#region Equipment Associate Dialog
		/// <summary>
		/// Opens the factory editor with the id stored on the item (property 425), not the one now
		/// selected, or with -1 when none is stored. After a submit, the combo is rebuilt from the
		/// manager under m_isLoading and that stored id is selected again, so a combo choice not
		/// yet saved gives way to the stored one.
		/// </summary>
		private void m_btnFactory_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			long fid = -1;
			string id = m_currentEq.Properties[425].Value;
			if (!string.IsNullOrEmpty(id))
			{
				fid = Convert.ToInt64(id);
			}
			AreaBuildingFactoryDialog dlg = new AreaBuildingFactoryDialog(this, m_eqmManager, fid, AreaBuildingFactoryDialog.DlgType.Factory);
			dlg.ShowDialog();
			if (dlg.HasSubmitted)
			{
				m_isLoading = true;
				List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
				foreach (KeyValuePair<long, Factory> kvp in m_eqmManager.Factories)
				{
					ComboBoxItem cbi = new ComboBoxItem();
					cbi.Content = kvp.Value.Name ;
					cbi.Tag = kvp.Key;
					lcbi.Add(cbi);
				}

				lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
				{
					return SortHelper.Compare(x.Content as string, y.Content as string);
				});

				m_cbFactories.Items.Clear();
				foreach (ComboBoxItem cb in lcbi)
				{
					m_cbFactories.Items.Add(cb);
				}
				DialogHelper.SetSelectedItem(m_cbFactories, fid);
				m_isLoading = false;
			}
		}

		/// <summary>
		/// Same flow as the factory button, for buildings and property 426.
		/// </summary>
		private void m_btnBuilding_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			long bid = -1;
			string id = m_currentEq.Properties[426].Value;
			if (!string.IsNullOrEmpty(id))
			{
				bid = Convert.ToInt64(id);
			}
			AreaBuildingFactoryDialog dlg = new AreaBuildingFactoryDialog(this, m_eqmManager, bid, AreaBuildingFactoryDialog.DlgType.Building);
			dlg.ShowDialog();
			if (dlg.HasSubmitted)
			{
				m_isLoading = true;
				List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
				foreach (KeyValuePair<long, Building> kvp in m_eqmManager.Buildings)
				{
					ComboBoxItem cbi = new ComboBoxItem();
					cbi.Content = kvp.Value.Name;
					cbi.Tag = kvp.Key;
					lcbi.Add(cbi);
				}

				lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
				{
					return SortHelper.Compare(x.Content as string, y.Content as string);
				});

				m_cbBuildings.Items.Clear();
				foreach (ComboBoxItem cb in lcbi)
				{
					m_cbBuildings.Items.Add(cb);
				}
				DialogHelper.SetSelectedItem(m_cbBuildings, bid);
				m_isLoading = false;
			}
		}

		/// <summary>
		/// Same flow for areas and property 424, with one difference. The stored area is reselected
		/// whether or not the editor was submitted, provided it still exists. This happens outside
		/// m_isLoading, so a change of selection there counts as an edit.
		/// </summary>
		private void m_btnArea_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			long aid = -1;
			string id = m_currentEq.Properties[424].Value;
			if (!string.IsNullOrEmpty(id))
			{
				aid = Convert.ToInt64(id);
			}
			AreaBuildingFactoryDialog dlg = new AreaBuildingFactoryDialog(this , m_eqmManager , aid, AreaBuildingFactoryDialog.DlgType.Area);
			dlg.ShowDialog();
			if (dlg.HasSubmitted)
			{
				m_isLoading = true;
				List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
				foreach (KeyValuePair<long , Area> kvp in m_eqmManager.Areas)
				{
					ComboBoxItem cbi = new ComboBoxItem();
					cbi.Content = kvp.Value.Name ;
					cbi.Tag = kvp.Key;
					lcbi.Add(cbi);
				}

				lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
				{
					return SortHelper.Compare(x.Content as string, y.Content as string);
				});

				m_cbAreas.Items.Clear();
				foreach (ComboBoxItem cb in lcbi)
				{
					m_cbAreas.Items.Add(cb);
				}
				m_isLoading = false;
			}
			if (m_eqmManager.Areas.ContainsKey(aid))
			{
				DialogHelper.SetSelectedItem(m_cbAreas, aid);
			}
		}
		#endregion
		#region Menu Operation
		/// <summary>
		/// Deletes the selected item at once. The plant's delete check and a confirmation come
		/// first; the removal is then submitted and listeners notified, with no later Update
		/// needed. The dialog then shows the first saved item by name, or clears everything when
		/// none remain, and ends unmodified.
		/// </summary>
		private void m_btnDelete_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			ComboBoxItem cbi = m_cbEquipment.SelectedItem as ComboBoxItem;
			string strTitle = Title;
            BelneLia.BatchPlus.Types.Equipment toBeDel = m_Plant.Equipments[(long)cbi.Tag];

            if (!DialogHelper.IsCanBeDeleted(m_DOP, m_Plant, toBeDel, Title))
			{
				return;
			}
			if (MessageBox.Show(m_CulHelper.GetString("ConfirmDeleteEquipment"), strTitle, MessageBoxButton.YesNo) == MessageBoxResult.No)
			{
				return;
			}
            m_Plant.RemoveEquipment(toBeDel);
			m_Plant.SubmitEquipment();
			if (m_DOP != null && m_DOP.StepID != 0)
			{
				DynamicListManager.GetDynamicListManagerSingleton(m_bpProjectNamesLocation, m_DOP.StepID).SourceDataListUpdateNotification(this.ToString(), m_DOP);
			}
			if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
			{
				ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
			}
            m_sdNameEquipments.Remove(toBeDel.EquipmentName);
			DialogHelper.RemoveItem(m_cbEquipment, toBeDel.EquipmentID);
			m_isLoading = true;
			if (m_sdNameEquipments.Count > 0)
			{
                CurrentEq = m_sdNameEquipments.ElementAt(0).Value;
                TypeEquipment te = m_eqmManager.TypeEquipments[CurrentEq.EquipmentClassID];
				LoadTypeEquipmentPropertyData(te);
				DialogHelper.SetSelectedItem(m_cbEquipment, CurrentEq.EquipmentID);
				DialogHelper.SetSelectedItem(m_cbEquipmentClass, CurrentEq.EquipmentClassID);
				DialogHelper.SetSelectedItem(m_cbFacility, CurrentEq.PlantID);
				m_tbBachType.Text = te.ProcessType.ToString();
				Initialize(CurrentEq); 
			}
			else
			{
				CurrentEq = null;
				ClearGeneral();
				ResetOptional();
				ClearDetailGrid();
				ClearRelatedEquipment();
				DialogHelper.SetSelectedItem(m_cbFacility, m_Plant.ProjectPlant.PlantID);
			}
			IsModified = false;
			m_isLoading = false;
		}

		/// <summary>
		/// Saves only after Validate passes. On success, the name map is rebuilt from the plant, so
		/// a just-saved New item now counts as a saved name, and a fresh snapshot is taken for
		/// Revert.
		/// </summary>
		private void m_btnUpdate_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (Validate(m_cbEquipment.Text))
			{
				UpdateData(m_cbEquipment.Text);
				if (HasSubmitted)
				{
					InitializeEquipmentChoices(m_Plant);
					m_currentEquipmentClone = copyTool.CloneEquipment(m_currentEq);
				}
			}
		} 

		/// <summary>
		/// Creates an unsaved item with a new unique id, the entered name, and the class and
		/// facility now selected (or -1 when none is). It joins the plant only when UpdateData
		/// runs. Optional values are reset, and the batch type falls back to Reactor when the class
		/// is unknown.
		/// </summary>
		private void m_btnNew_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string equipName;
			if (!GetEquipmentNameFromDlg("", true, out equipName))
			{
				return;
			}
			if (string.IsNullOrEmpty(equipName))
			{
				return;
			}

			long uid = UniqueID.GetUniqueEquipmentID();
			long ereqcID = -1;
			long prjPlantID = -1;
			if (m_cbEquipmentClass.SelectedItem != null)
			{
				ereqcID = (long)(m_cbEquipmentClass.SelectedItem as ComboBoxItem).Tag;
			}
			if (m_cbFacility.SelectedItem != null)
			{
				prjPlantID = (long)(m_cbFacility.SelectedItem as ComboBoxItem).Tag;
			}
			m_currentEq = new BelneLia.BatchPlus.Types.Equipment(uid, ereqcID, prjPlantID);
			m_currentEq.Status = PersistenceStatus.New;
			m_currentEq.EquipmentName = equipName;

            BelneLia.BatchPlus.Types.TypeEquipment tempTE = null;
			if(m_eqmManager.TypeEquipments.TryGetValue(m_currentEq.EquipmentClassID , out tempTE) && tempTE != null)
			{
				m_currentEq.EquipmentClass = tempTE;
			}

			m_isLoading = true;
			m_eqNameRule.Equipment = m_currentEq;
			ResetOptional();
			ResetDetailGridValueData();
			ResetRelatedGridData();
			InitializePlantChoices();
			InitializeEquipmentChoices();
			m_tbBachType.Text = TypeEquipmentProcess.Reactor.ToString();
            TypeEquipment te = null;
			if (m_eqmManager.TypeEquipments.TryGetValue(m_currentEq.EquipmentClassID, out te) && te != null)
			{
				m_tbBachType.Text = te.ProcessType.ToString();
			}
			Initialize(m_currentEq);
			   
			DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEq.EquipmentID);
			// Marked modified so that Update and Revert are enabled, and New, Select, New Same As
			// and Delete are disabled, until the item is saved or reverted.
			IsModified = true;
			m_isLoading = false;
		}

		/// <summary>
		/// Copies the current item through CopyNew, then gives the copy a new id, the New status
		/// and the entered name. Unlike New, the copied values are kept, because Initialize fills
		/// the form from the copy.
		/// </summary>
		private void m_btnNewSameAs_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string equipName;
			if (!GetEquipmentNameFromDlg("", true, out equipName))
			{
				return;
			}
			if (string.IsNullOrEmpty(equipName))
			{
				return;
			}

            BelneLia.BatchPlus.Types.Equipment eqClone = m_currentEq.CopyNew();
			eqClone.EquipmentID = UniqueID.GetUniqueEquipmentID();
			eqClone.Status = PersistenceStatus.New;
			eqClone.EquipmentName = equipName;
			m_currentEq = eqClone;
			m_isLoading = true;
			m_eqNameRule.Equipment = m_currentEq;
			InitializePlantChoices();
			InitializeEquipmentChoices();
			m_tbBachType.Text = TypeEquipmentProcess.Reactor.ToString();

            TypeEquipment te = null;
			if (m_eqmManager.TypeEquipments.TryGetValue(m_currentEq.EquipmentClassID, out te) && te != null)
			{
				m_tbBachType.Text = te.ProcessType.ToString();
			}
			Initialize(eqClone);
			DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEq.EquipmentID);
			IsModified = true;
			m_isLoading = false;
		}

		/// <summary>
		/// After the selection dialog confirms, every combo and the name map are rebuilt, since
		/// that dialog may have changed the project's items. The current item is kept if it is
		/// still in the plant; otherwise the first saved item by name is shown.
		/// </summary>
		private void m_btnSelect_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			SelectEquipmentDlg dlg = new SelectEquipmentDlg(this, m_abpdpnl, m_DOP, false);
			bool? bRes = dlg.ShowDialog();
            if (bRes == true)
			{
				m_isLoading = true;

				InitializeEquipmentClassChoices();
				InitializePlantComboBox();
				InitializePlantChoices();
				InitializeEquipmentChoices();

				SortedDictionary<long, BelneLia.BatchPlus.Types.Equipment> eqs = m_Plant.Equipments;
				if (eqs.Count > 0)
				{
					if ((m_currentEq == null) || !eqs.ContainsKey(m_currentEq.EquipmentID))
					{
                        CurrentEq = m_sdNameEquipments.ElementAt(0).Value;
					}
                    TypeEquipment te = m_eqmManager.TypeEquipments[m_currentEq.EquipmentClassID];
					LoadTypeEquipmentPropertyData(te);
					DialogHelper.SetSelectedItem(m_cbFacility, m_currentEq.PlantID);
					DialogHelper.SetSelectedItem(m_cbEquipmentClass, m_currentEq.EquipmentClassID);
					DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEq.EquipmentID);
					m_tbBachType.Text = te.ProcessType.ToString();
					Initialize(m_currentEq);
				}
				else
				{
					ClearGeneral();
					ResetOptional();
					ClearDetailGrid();
					ClearRelatedEquipment();
				}
				IsModified = false;
				m_isLoading = false;
			}
		}

		/// <summary>
		/// Runs on every close, including the one the Close button starts. A New or modified item
		/// prompts for a save, and answering Yes with invalid data cancels the close. The item's
		/// status is then set to PersistenceFree and the window placement is saved.
		/// </summary>
		private void EquipmentDialogs_Closing(object sender, CancelEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (m_currentEq != null)
			{
				if ((m_currentEq.Status == PersistenceStatus.New) || IsModified)
				{
					if (MessageBox.Show(m_CulHelper.GetString("ConfirmSave"), this.Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						if (!Validate(m_cbEquipment.Text))
						{
							e.Cancel = true;
							return;
						}
						UpdateData(m_cbEquipment.Text);
					}
				}
				m_currentEq.Status = PersistenceStatus.PersistenceFree;
			}
			SaveDialogStatus();
			IsModified = false;
		}
		/// <summary>
		/// Stores placement under the title with one expander flag, which InitializeDialogStatus
		/// reads back.
		/// </summary>
		private void SaveDialogStatus()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			DialogStatus ds = new DialogStatus(this);
			ds.ExpanderStatusArr = new BitArray(new bool[] { m_expanderOptional.IsExpanded });
			DialogStatusManager.DialogStatusMgr.SetDialogStatus(this.Title, ds);
		}

		/// <summary>
		/// Prompts like the closing handler, but a failed validation keeps the window open by
		/// returning. IsModified and the item's status are reset before Close, so the Closing
		/// handler that follows does not prompt a second time.
		/// </summary>
		private void m_btnClose_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (m_currentEq != null)
			{
				if ((m_currentEq.Status == PersistenceStatus.New) || IsModified)
				{
					if (MessageBox.Show(m_CulHelper.GetString("ConfirmSave"), this.Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						if (!Validate(m_cbEquipment.Text))
						{
							return;
						}
						UpdateData(m_cbEquipment.Text);
					}
				}
				m_currentEq.Status = PersistenceStatus.PersistenceFree;
			}
			IsModified = false;
			Close();
		}
        #endregion
		#region DgDetail and DgRelated Event
		/// <summary>
		/// Sets up each detail record as it is created: the record's Tag becomes the property id
		/// and the value cell's Tag the validation id. Validation id 0 disables the value cell,
		/// since its choice sits in the unit column. Ids 1, 5 and 7 disable the unit cell. Every
		/// other id gives the unit cell the combo style found under the shared list name, or under
		/// the property name when there is no list.
		/// </summary>
		private void m_dgDetail_InitializeRecord(object sender, InitializeRecordEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			DataRecord dr = e.Record as DataRecord;
			string pName = dr.Cells[0].Value.ToString();
			TypeEquipmentProperty tep = m_sdNameTypeEquipmentProperty[pName];
			e.Record.Tag = tep.PropertyID;
			Cell c = dr.Cells[1];
			c.Tag = tep.ValidationID;
			if (tep.ValidationID == 0)
			{
				c.EditorStyle = m_DisableStyle;
			}

			Cell uom = dr.Cells[2];
			if (tep.ValidationID != 1 && tep.ValidationID != 5 && tep.ValidationID != 7)
			{
				TypeEquipmentProcess teProcess = (TypeEquipmentProcess)Enum.Parse(typeof(TypeEquipmentProcess), m_tbBachType.Text);
				string listName = GetAcutalInternalListName(teProcess, tep);
				if (string.IsNullOrEmpty(listName))
				{
					if (m_dComboBoxStyle.ContainsKey(tep.PropertyName))
					{
						uom.EditorStyle = m_dComboBoxStyle[tep.PropertyName];
					}
				}
				else
				{
					if (m_dComboBoxStyle.ContainsKey(listName))
					{
						uom.EditorStyle = m_dComboBoxStyle[listName];
					}
				}
			}
			else
			{
				uom.EditorStyle = m_DisableStyle;
			}
		}

		/// <summary>
		/// Marks the dialog modified for any edit. An edited value is validated and stored in
		/// normalized form, or cleared after a warning; an empty value is left as it is. A unit
		/// changed to blank is replaced by the property's default unit, when there is one.
		/// </summary>
		private void m_dgDetail_CellUpdated(object sender, CellUpdatedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			IsModified = true;

			string cValue = e.Cell.Value as string;
			if (e.Field.Name == m_ColNameEqValue)
			{

				if (string.IsNullOrEmpty(cValue))
				{
					return;
				}
				DataRow r = m_dtDetail.Rows[e.Record.Index];
				// The table row is found by the record's index, which matches only while the grid
				// shows rows in table order.
				int vID = (int)r[m_ColNameEqValidationID];
				string uom = r[m_ColNameEqUOM] as string;
                string pName = r[m_ColNameEqPropertyName] as string;
			    string message = "";
			    if (!ValidateValue(ref cValue, uom, pName, vID , out message))
			     {
			         ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Warning, message, true, false, false);
			         r[e.Field.Index] = null;
			         return;
			        }
			    r[e.Field.Index] = cValue;
			}
			else
			{
				if (e.Field.Name == m_ColNameEqUOM)
				{
					if (DialogHelper.IsBlankUOM(cValue))
					{
						DataRow r = m_dtDetail.Rows[e.Record.Index];
						string pName = r[m_ColNameEqPropertyName] as string;
						string defaultUOM = m_sdPropertyDefaultUOM[pName];
						if (!string.IsNullOrEmpty(defaultUOM))
						{
							r[m_ColNameEqUOM] = defaultUOM;
						}
					}
				}
			}

		}

		/// <summary>
		/// Only changes in the name column (index 0) are handled. The picked name is looked up
		/// among saved items. A name already in the related set is refused with a warning, and its
		/// row is blanked and moved to the end. Otherwise the class column is filled, the new item
		/// is added to the set, and the item named in the row's table data is dropped from it.
		/// </summary>
		void m_dgRelated_CellChanged(object sender, CellChangedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			IsModified = true;
			int fIndex = e.Cell.Field.Index;
			int rIndex = e.Cell.Record.Index;
			if (fIndex != 0)
			{
				return;
			}

			XamComboEditor cb = CellValuePresenter.FromCell(e.Cell).Editor as XamComboEditor;
			if (cb == null || cb.SelectedItem == null)
			{
				return;
			}
			ComboBoxDataItem cbi = cb.SelectedItem as ComboBoxDataItem;
            if (!m_sdNameEquipments.ContainsKey(cbi.Value as string))
            {
                return;
            }
            BelneLia.BatchPlus.Types.Equipment newEq = m_sdNameEquipments[cbi.Value as string];
			if (newEq == null)
			{
				return;
			}
			DataRow dr = m_dtRelated.Rows[rIndex];
            BelneLia.BatchPlus.Types.Equipment oldEq = null;
			m_sdNameEquipments.TryGetValue(dr[0] as string, out oldEq);
			if (m_RelatedEquipment.ContainsKey(newEq.EquipmentID))
			{
				string strMsg = m_CulHelper.GetString("UniqueRelatedSelection");
				strMsg = string.Format(strMsg, newEq.EquipmentName);
				ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Warning, strMsg, true, false, false);
				dr[fIndex] = "";
				dr[fIndex + 1] = "";
				// The row is removed and re-added blank at the end, which keeps the count at 100
				// but changes its position. Its earlier equipment leaves the related set with it.
				m_dtRelated.Rows.RemoveAt(rIndex);
				m_dtRelated.Rows.Add(new object[] { "", "" });
				if (oldEq != null)
				{
					m_RelatedEquipment.Remove(oldEq.EquipmentID);
				}
			}
			else
			{
				dr[fIndex + 1] = m_eqmManager.TypeEquipments[newEq.EquipmentClassID].EquipmentClassName;
				m_RelatedEquipment[newEq.EquipmentID] = newEq;
				if (oldEq != null)
				{
					m_RelatedEquipment.Remove(oldEq.EquipmentID);
				}
			}
		}

		#endregion

		#region ComboBox SelectChange Event
		/// <summary>
		/// Switching away from a New or modified item asks whether to save, discard or cancel. Save
		/// validates and writes under the old name, taken from the removed entry. A failed
		/// validation or Cancel reselects that old entry by name under m_isLoading. Discard puts
		/// the saved name back on the old entry, which undoes a pending rename.
		/// </summary>
		private void m_cbEquipment_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (m_isLoading)
			{
				return;
			}
			if (CurrentEq.Status == PersistenceStatus.New || IsModified)
			{
				string currName = "";
				if (e.RemovedItems.Count > 0)
				{
					currName = (e.RemovedItems[0] as ComboBoxItem).Content.ToString();
				}
				bool bToCancel = false;
				ConfirmChangedDlg dlg = new ConfirmChangedDlg();
				bool? bRes = dlg.ShowDialog();
				ConfirmChangedDlg.UserSelectionType type = dlg.UserSelection;
				if ((bRes != true) || (type == ConfirmChangedDlg.UserSelectionType.Cancel))
				{
					bToCancel = true;
				}
				else if (type == ConfirmChangedDlg.UserSelectionType.Save)
				{
					if (Validate(currName))
					{
						UpdateData(currName);
					}
					else
					{
						bToCancel = true;
					}
				}
				else if (type == ConfirmChangedDlg.UserSelectionType.Discard)
				{
					foreach (ComboBoxItem cbi in m_cbEquipment.Items)
					{
						if (string.Compare(cbi.Content as string, currName) == 0)
						{
                            BelneLia.BatchPlus.Types.Equipment eq = null;
							if (m_Plant.Equipments.TryGetValue((long)cbi.Tag, out eq))
							{
								cbi.Content = eq.EquipmentName;
								break;
							}
						}
					}
					// A discarded New item is not in the plant, so its entry leaves the list.
					if (CurrentEq.Status == PersistenceStatus.New)
					{
						DialogHelper.RemoveItem(m_cbEquipment, CurrentEq.EquipmentID);
					}
					IsModified = false;
				}
				if (bToCancel == true)
				{
					m_isLoading = true;
					DialogHelper.SetSelectedItem(m_cbEquipment, (object)currName);
					m_isLoading = false;
					return;
				}
			}
            // The newly selected entry's item is then loaded, followed by its class properties,
            // class and facility selections and batch type, in the order Initialize needs.
            ComboBoxItem tempCBI = (sender as ComboBox).SelectedItem as ComboBoxItem;
            if (tempCBI == null)
			{
				return;
			}
            m_isLoading = true;
            // This looks the item up in the plant by the combo Tag. A discarded New item's entry
            // was removed above, so every entry left is in the plant.
            CurrentEq = m_Plant.Equipments[(long)tempCBI.Tag];

            TypeEquipment te = m_eqmManager.TypeEquipments[m_currentEq.EquipmentClassID];
			LoadTypeEquipmentPropertyData(te);
			DialogHelper.SetSelectedItem(m_cbEquipmentClass, m_currentEq.EquipmentClassID);
			DialogHelper.SetSelectedItem(m_cbFacility, m_currentEq.PlantID);
			m_tbBachType.Text = te.ProcessType.ToString();
			Initialize(m_currentEq);
            m_isLoading = false;
		}

		/// <summary>
		/// A new class replaces the property definitions and unit styles, then rebuilds the detail
		/// grid with defaults only, because InitializeDetail receives no item. The item's own class
		/// changes only when UpdateData reads this combo.
		/// </summary>
		private void m_cbEquipmentClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (m_isLoading)
			{
				return;
			}
			m_isLoading = true;
			ComboBoxItem tempCBI = (sender as ComboBox).SelectedItem as ComboBoxItem;
            TypeEquipment te = m_eqmManager.TypeEquipments[(long)tempCBI.Tag];
			LoadTypeEquipmentPropertyData(te);
			m_tbBachType.Text = te.ProcessType.ToString();
			m_dtDetail.Clear();
			InitializeDetail(null);
			IsModified = true;
			m_isLoading = false;
		}

		/// <summary>
		/// Switching facility moves an unsaved New item to the new plant. A modified saved item
		/// gets the save-or-cancel prompt and then the new plant's first item. m_Plant is replaced
		/// after the prompt, so a Save writes into the item's own plant.
		/// </summary>
		private void m_cbFacility_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (m_isLoading)
			{
				return;
			}
			ComboBoxItem tempCBI = (sender as ComboBox).SelectedItem as ComboBoxItem;
			// The plant for the chosen facility is fetched before anything changes, so m_Plant
			// still names the item's own plant during the prompt.
			Plant newPlant = Plant.GetPlant(m_eqmManager, m_eqmManager.ProjectPlants[(long)tempCBI.Tag]);
			m_isLoading = true;
            if (m_currentEq != null)
			{
				// An unsaved New item simply moves: its plant id changes and it stays selected.
				if (m_currentEq.Status == PersistenceStatus.New)
				{
					m_currentEq.PlantID = newPlant.ProjectPlant.PlantID;
					IsModified = true;
				}
				else if (IsModified)
				{
					string currName = m_currentEq.EquipmentName;
					// The item belongs to m_Plant, and a Save takes the facility from the combo.
					DialogHelper.SetSelectedItem(m_cbFacility, m_Plant.ProjectPlant.PlantID);
					if (IsModified)
					{
						bool bToCancel = false;
						ConfirmChangedDlg dlg = new ConfirmChangedDlg();
						bool? bRes = dlg.ShowDialog();
						ConfirmChangedDlg.UserSelectionType type = dlg.UserSelection;
						if ((bRes != true) || (type == ConfirmChangedDlg.UserSelectionType.Cancel))
						{
							bToCancel = true;
						}
						else if (type == ConfirmChangedDlg.UserSelectionType.Save)
						{
							if (Validate(currName))
							{
								UpdateData(currName);
							}
							else
							{
								bToCancel = true;
							}
						}
						if (bToCancel == true)
						{
							// On cancel, the facility combo stays on the item's plant.
							m_isLoading = false;
							return;
						}
					}
				}
			}
			// From here on the dialog works on the new plant. Its items fill the combo, and for a
			// saved item the one with the lowest id is shown, or the form is cleared when the
			// plant has none.
			m_Plant = newPlant;
			DialogHelper.SetSelectedItem(m_cbFacility, m_Plant.ProjectPlant.PlantID);

			InitializePlantChoices();
			// For a New item, the name map is rebuilt from the new plant, so duplicate-name checks
			// use that plant's names.
			if (m_currentEq.Status == PersistenceStatus.New)
			{
				InitializeEquipmentChoices(m_Plant);
			}
			else
			{
				InitializeEquipmentChoices();
			}

			if (m_currentEq.Status == PersistenceStatus.New)
			{
				DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEq.EquipmentID);
			}
			else
			{
                SortedDictionary<long, BelneLia.BatchPlus.Types.Equipment> dicEquip = m_Plant.Equipments;
				if (dicEquip.Count > 0)
				{
                    CurrentEq = dicEquip.ElementAt(0).Value;
                    TypeEquipment te = m_eqmManager.TypeEquipments[m_currentEq.EquipmentClassID];
					LoadTypeEquipmentPropertyData(te);
					DialogHelper.SetSelectedItem(m_cbEquipment, m_currentEq.EquipmentID);
					DialogHelper.SetSelectedItem(m_cbEquipmentClass, m_currentEq.EquipmentClassID);
					m_tbBachType.Text = te.ProcessType.ToString();
					Initialize(m_currentEq); 
				}
				else
				{
					CurrentEq = null;
					ClearGeneral();
					ResetOptional();
					ClearDetailGrid();
					ClearRelatedEquipment();
					DialogHelper.SetSelectedItem(m_cbFacility, m_Plant.ProjectPlant.PlantID);
				}
				IsModified = false;
			}
			m_isLoading = false;
		}
		#endregion

		#region Detail Button Click
		/// <summary>
		/// Before the class editor opens, the selected class is set on the item and the detail grid
		/// is pushed into its properties, so the editor sees current data. After a submit, the
		/// class combo is rebuilt; if the item's class no longer exists, the editor's current class
		/// is selected instead. When the editor changed a predefined class, its property list and
		/// the detail grid are reloaded from the item.
		/// </summary>
		private void m_btnBrowseClass_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			ComboBoxItem cbi = m_cbEquipmentClass.SelectedItem as ComboBoxItem;
			TypeEquipment e2c = null;
			if (cbi != null && cbi.Tag != null)
			{
				m_eqmManager.TypeEquipments.TryGetValue((long)cbi.Tag, out e2c);
                m_currentEq.EquipmentClass = e2c;
				UpdateDetail();
			}

			EquipmentClassDlg dlg = new EquipmentClassDlg(this, m_bpProjectNamesLocation , e2c);
			dlg.ShowDialog();
			if (dlg.HasSubmitted)
			{
				m_isLoading = true;
				List<ComboBoxItem> lcbi = new List<ComboBoxItem>();
				foreach (KeyValuePair<long, BelneLia.BatchPlus.Types.TypeEquipment> kvp in m_eqmManager.TypeEquipments)
				{
					cbi = new ComboBoxItem();
					cbi.Content = kvp.Value.EquipmentClassName;
					cbi.Tag = kvp.Key;
					lcbi.Add(cbi);
				}

				lcbi.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
				{
					return SortHelper.Compare(x.Content as string, y.Content as string);
				});

				m_cbEquipmentClass.Items.Clear();
				foreach (ComboBoxItem cb in lcbi)
				{
					m_cbEquipmentClass.Items.Add(cb);
				}
                long eqcid = m_currentEq.EquipmentClassID;
				if (!m_prj.EquipmentManager.TypeEquipments.ContainsKey(m_currentEq.EquipmentClassID))
				{
                    eqcid = dlg.CurrentTypeEquipment.EquipmentClassID;
				}
				DialogHelper.SetSelectedItem(m_cbEquipmentClass, eqcid);
				if (dlg.IsModifiedPredefinedClass)
				{
                    TypeEquipment tempTE = m_eqmManager.TypeEquipments[eqcid];
					LoadTypeEquipmentPropertyData(tempTE);
					m_tbBachType.Text = tempTE.ProcessType.ToString();
					m_dtDetail.Clear();
					m_dgDetail.DataSource = m_dtDetail.DefaultView;
					InitializeDetail(m_currentEq);
				}
				m_isLoading = false;
			}
		}
		#endregion

		#endregion

		#region Help Functions
		#region Validation and Check
		/// <summary>
		/// Checks everything UpdateData will write, reports the first problem and focuses the
		/// control concerned. Read-only dialogs always pass. Ending edit mode first commits any
		/// open grid cell into the tables these checks read.
		/// </summary>
		private bool Validate(string equipmentName)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			if (m_bIsReadOnly)
			{
				return true;
			}
			DialogHelper.EndEditMode(m_dgDetail);
			DialogHelper.EndEditMode(m_dgRelated);
			string eqName = equipmentName; ;
			string title = this.Title;
			string strMsg = "";
			   
			// Names longer than 50 characters fail; exactly 50 passes.
			if (eqName.Length > 50)
			{
				strMsg = ResourceKey.GetFormattedString("EquipmentLength", 50); 
				ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Condition, strMsg, true, false, false);
				m_btnRename.Focus();
				return false;
			}
			if (Project.HasSpecialCharacters(ref eqName, out strMsg))
			{
				ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Warning, strMsg, true, false, false);
				m_cbEquipment.Focus();
				return false;
			}

			// Only New items are checked here, case-insensitively, against the plant's saved
			// names.
			if ((CurrentEq.Status == PersistenceStatus.New) && IsNameExisted(eqName))
			{
				string strDup = m_CulHelper.GetString("SameEquipmentNameMsg");
				ErrorReporter.ErrorReporter.ReportError(title, ErrorLevel.Warning, strDup, true, false, false);
				m_cbEquipment.Focus();
				return false;
			}

			if (m_cbEquipmentClass.SelectedItem == null)
			{
				ErrorReporter.ErrorReporter.ReportError(title, ErrorLevel.Warning, "Please choose an Equipment Class!", true, false, false);
				m_cbEquipmentClass.Focus();
				return false;
			}
			if (m_cbFacility.SelectedItem == null)
			{
				ErrorReporter.ErrorReporter.ReportError(title, ErrorLevel.Warning, "Please specify the name of the Facility!", true, false, false);
				m_cbFacility.Focus();
				return false;
			}

			// Detail rows with validation id 0 or 1, or with no value, are skipped. The rest need
			// a unit unless the id is 5, 6 or 7, and must then pass ValidateValue.
			foreach (DataRow dr in m_dtDetail.Rows)
			{
				int vID = (int)dr[m_ColNameEqValidationID];
				if (vID == 0 || vID == 1)
				{
					continue;
				}
				string value = dr[m_ColNameEqValue] as string;
				if (string.IsNullOrEmpty(value))
				{
					continue;
				}

				string uom = dr[m_ColNameEqUOM] as string;
				string pName = dr[m_ColNameEqPropertyName] as string;
				switch (vID)
				{
					case 0:
					case 5:
					case 7:
						break;
					default:
						if (vID != 6)
						{
							if (string.IsNullOrEmpty(uom))
							{
								strMsg = m_CulHelper.GetString("NoUOMForEqProperty") + pName;
								ErrorReporter.ErrorReporter.ReportError(title, ErrorLevel.Warning, strMsg, true, false, false);
								m_dgDetail.Focus();
								return false;
							}
						}
						break;
				}
				if (!ValidateValue(ref value, uom, pName, vID , out strMsg))
				{
					strMsg = m_CulHelper.GetFormattedString("ValidationFailed" , pName) + strMsg;
					ErrorReporter.ErrorReporter.ReportError(title, ErrorLevel.Warning, strMsg, true, false, false);
					m_dgDetail.Focus();
					return false;
				}
			}

			// The minimum must be strictly below the maximum, so 10 and 10 fail. Both boxes
			// normally hold g7 text left by the lost-focus handlers, which clear anything that
			// does not parse.
			if (!string.IsNullOrEmpty(m_tbMinTemperature.Text) && !string.IsNullOrEmpty(m_tbMaxTemperature.Text))
			{
				double d1 = Convert.ToDouble(m_tbMinTemperature.Text);
				double d2 = Convert.ToDouble(m_tbMaxTemperature.Text);
                if (d1 >= d2)
                {
                    strMsg = m_CulHelper.GetString("MaxTemperatureGreaterThanMin");
                    ErrorReporter.ErrorReporter.ReportError(title, ErrorLevel.Warning, strMsg, true, false, false);
                    m_tbMinTemperature.Focus();
                    return false;
                }
			}

			if (!string.IsNullOrEmpty(m_tbMinPressure.Text) && !string.IsNullOrEmpty(m_tbMaxPressure.Text))
			{
				double d1 = Convert.ToDouble(m_tbMinPressure.Text);
				double d2 = Convert.ToDouble(m_tbMaxPressure.Text);
				if (d1 >= d2)
				{
					strMsg = m_CulHelper.GetString("MaxPressureGreaterThanMin");
					ErrorReporter.ErrorReporter.ReportError(title, ErrorLevel.Warning, strMsg, true, false, false);
					m_tbMinPressure.Focus();
					return false;
				}

			}
			return true;
		}
		/// <summary>
		/// check each property in the Detail Grid should be a valid value
		/// </summary>
		/// <param name="value"></param>
		/// <param name="UOM"></param>
		/// <param name="propertyName"></param>
		/// <param name="message"></param>
		/// <returns></returns>
        private bool ValidateValue(ref string value, string UOM, string propertyName, int validationID, out string message)
		{
			// Validation ids as handled here: 0 and 1 always pass, as does an empty value, and
			// every other id must parse as a double. Id 6 needs nothing more; 4 is checked as a
			// temperature in the given unit; 5 must lie in (0, 1], so 0.5 passes and 1.2 fails; 7
			// must be above zero. The text is then rewritten in default double form, so 5.00
			// becomes 5.
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			message = "";
			if (validationID == 0 || validationID == 1)
			{
				return true;
			}
			if (string.IsNullOrEmpty(value))
			{
				return true;
			}
			double dValue = double.MaxValue;
			try
			{
				dValue = Convert.ToDouble(value);
			}
			catch
			{
				message = m_CulHelper.GetString("NotDoubleValue");
				return false;
			}
            if (validationID == 6)
            {
                return true;
            }
            if (validationID == 4)
            {
                if (!Project.ResourceDlgTempValidation(dValue, UOM, out message))
                {
                    return false;
                }
            }
            else if (validationID == 5)
            {
				if (dValue <= 0 || dValue > 1)
				{
					message = m_CulHelper.GetString("Between0And1") + propertyName;
					return false;
				}
			}
            else if (validationID == 7)
            {
                if (dValue <= 0)
				{
					message = m_CulHelper.GetString("GreaterThanZero") + propertyName;
					return false;
				}
            }
            value = dValue.ToString();
			// For ids 2 and 3, the sign test runs after conversion to internal units when a unit
			// is given and the unmanaged callback exists, while the stored text stays in the
			// user's unit. A value that is negative in the user's unit therefore passes id 3 when
			// its internal equivalent is at least zero.
			if (!string.IsNullOrEmpty(UOM) && ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
			{
                dValue = ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.ConversionUserToInternal(UOM, dValue, 1.0, 1.0);
			}

			switch (validationID)
			{
				case 2:
					if (dValue <= 0)
					{
						message = m_CulHelper.GetString("GreaterThanZero") + propertyName;
						return false;
					}
					break;
				case 3:
					if (dValue < 0)
					{
						message = m_CulHelper.GetString("GreaterThanOrEqualZero") + propertyName;
						return false;
					}
					break;
			}
			return true;
		}


		/// <summary>
		/// Check whether the newly equipment's name is existed in current Plant
		/// </summary>
		/// <param name="strName"></param>
		/// <returns></returns>
		private bool IsNameExisted(string strName)
		{
			// Case-insensitive search of saved names only, so New items, which are not in the map,
			// never match. The rename dialog receives this method as its duplicate check.
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            foreach (KeyValuePair<string, BelneLia.BatchPlus.Types.Equipment> kvp in m_sdNameEquipments)
			{
				if (string.Compare(kvp.Key, strName, true) == 0)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Decides whether a detail row holds anything worth storing. For ids 0, 2, 3, 4 and 6, a
		/// value or a non-blank unit is enough. For 1, 5 and 7, which take no unit, only a value
		/// counts. Any other id gives false.
		/// </summary>
		private bool IsSomething(int validationID, string value, string uom)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			bool b = false;
            switch (validationID)
            {
                case 0:
                case 2:
                case 3:
                case 4:
                case 6:
                    b = !string.IsNullOrEmpty(value) || (!string.IsNullOrEmpty(uom) && !DialogHelper.IsBlankUOM(uom));
                    break;
                case 1:
                case 5:
                case 7:
                    b = !string.IsNullOrEmpty(value);
                    break;
            }
			return b;
		}
		#endregion

		/// <summary>
		/// Writes the form into the current item and submits its plant. Name, class and facility
		/// come from the combos, optional fields from fixed property ids, and the detail grid
		/// through UpdateDetail. A saved item becomes Modified. A New item gets a fresh id if its
		/// id is already taken and is added to the plant before the submit. Listeners are then
		/// notified, with a rename notice when Rename was used.
		/// </summary>
		private void UpdateData(string eqName)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_currentEq.EquipmentName = eqName;
			// Casting the selected tags throws when a combo has no selection, so Validate must run
			// first.
			long cid = (long)(m_cbEquipmentClass.SelectedItem as ComboBoxItem).Tag;
			m_currentEq.EquipmentClassID = cid;
            TypeEquipment te = null;
			if (m_eqmManager.TypeEquipments.TryGetValue(m_currentEq.EquipmentClassID, out te) && te != null)
			{
				m_currentEq.EquipmentClass = te;
			}
			long pid = (long)(m_cbFacility.SelectedItem as ComboBoxItem).Tag;
			m_currentEq.PlantID = pid;

			UpdatePropLongValueFromCB(m_cbAreas, 424);
			UpdatePropLongValueFromCB(m_cbBuildings, 426);
			UpdatePropLongValueFromCB(m_cbFactories, 425);
			UpdatePropValueFromTB(m_tbCompanyCodeName, 433);
			UpdatePropValueFromTB(m_tbManufacture, 428);
			UpdatePropValueFromTB(m_tbSerialNumber, 429);
			UpdatePropValueFromTB(m_tbModuleNumber, 430);
			UpdatePropValueFromTB(m_tbDescirption, 431);
			UpdatePropValueFromTB(m_tbSafetyNotes, 432);
			UpdatePropValueFromTB(m_tbMinPressure, 436);
			UpdatePropValueFromTB(m_tbMaxPressure, 437);
			UpdatePropValueFromTB(m_tbMinTemperature, 438);
			UpdatePropValueFromTB(m_tbMaxTemperature, 439);
			UpdatePropTextValueFromCB(m_cbDesignPressure, 440);
			UpdatePropTextValueFromCB(m_cbDesignTemperature, 441);
			UpdateDetail();
			// The associated list is replaced only when it differs from the related set in count
			// or membership. Example: the item had A and B and the grid holds B and C; the counts
			// match but A is missing, so the list is rebuilt as B and C in id order.
			bool bAdd = !(m_RelatedEquipment.Count == CurrentEq.AssociatedEquipment.Count);
            if (!bAdd)
            {
                foreach (BelneLia.BatchPlus.Types.Equipment eq in m_currentEq.AssociatedEquipment)
                {
                    if (!m_RelatedEquipment.ContainsValue(eq))
                    {
                        bAdd = true;
                        break;
                    }
                }
            }
			if (bAdd)
			{
				m_currentEq.AssociatedEquipment.Clear();
				foreach (KeyValuePair<long, BelneLia.BatchPlus.Types.Equipment> kvp in m_RelatedEquipment)
				{
					m_currentEq.AssociatedEquipment.Add(kvp.Value);
				}
			}
			if (m_currentEq.Status == PersistenceStatus.PersistenceFree)
			{
				m_currentEq.Status = PersistenceStatus.Modified;
			}
			if (m_eqmManager.IsEquipmentIDExisted(m_currentEq.EquipmentID) && (m_currentEq.Status == PersistenceStatus.New))
			{
				m_currentEq.EquipmentID = UniqueID.GetUniqueEquipmentID();
			}

			if (m_currentEq.Status == PersistenceStatus.New)
			{
				m_Plant.AddEquipment(m_currentEq);
			}
			m_Plant.SubmitEquipment();
			HasSubmitted = true;
			IsModified = false;
			if (m_DOP != null && m_DOP.StepID != 0)
			{
				DynamicListManager.GetDynamicListManagerSingleton(m_bpProjectNamesLocation, m_DOP.StepID).SourceDataListUpdateNotification(this.ToString(), m_DOP);
			}
            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                if (m_isRenamed)
                {
                    ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyRenameEquipmentInProject(m_currentEq.EquipmentID , m_currentEq.EquipmentName);
                    m_isRenamed = false;
                }
            }
		}

		/// <summary>
		/// Copies the detail grid into the item's properties. Every non-common property is removed
		/// first, so the rows rebuild the detail set instead of merging into old values; common
		/// properties are left untouched.
		/// </summary>
		private void UpdateDetail()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            DialogHelper.EndEditMode(m_dgDetail);

            if (m_currentEq == null)
            {
                return;
            }
			List<long> lPropIDs = new List<long>();
            foreach (KeyValuePair<long, EquipmentProperty> kvp in m_currentEq.Properties)
			{
				if (!m_eqmManager.IsActualCommonProperty(kvp.Value.Property.PropertyID))
				{
					lPropIDs.Add(kvp.Key);
				}
			}
			foreach (long pid in lPropIDs)
			{
                m_currentEq.Properties.Remove(pid);
			}

			foreach (DataRow dr in m_dtDetail.Rows)
			{
				string pName = dr[m_ColNameEqPropertyName] as string;
				if (string.IsNullOrEmpty(pName))
				{
					continue;
				}
				if (!m_sdNameTypeEquipmentProperty.ContainsKey(pName))
				{
					continue ;
				}
                BelneLia.BatchPlus.Types.TypeEquipmentProperty tep = m_sdNameTypeEquipmentProperty[pName];
                bool isPropertyExisted = m_currentEq.Properties.ContainsKey(tep.PropertyID);
				int validationID = (int)dr[m_ColNameEqValidationID];
				string value = dr[m_ColNameEqValue] as string;
				// A row is skipped when no property exists for it and it is empty: no value and an
				// id other than 0, or no unit and an id that takes a unit (anything but 1, 5 or
				// 7).
				if (string.IsNullOrEmpty(value))
				{
					value = null;
					if ((validationID != 0) && !isPropertyExisted)
					{
						continue;
					}
				}
				string uom = dr[m_ColNameEqUOM] as string;
				if (string.IsNullOrEmpty(uom))
				{
					uom = null;
                    if (validationID != 1 && validationID != 5 && validationID != 7 && !isPropertyExisted)
					{
						continue;
					}
				}
				EquipmentProperty ep = null;

				// For id 0, the unit column holds the choice and is saved as the value, matching
				// how InitializeDetail read it. A row IsSomething rejects removes any existing
				// property.
				if (IsSomething(validationID, value, uom))
				{
					if (!isPropertyExisted)
					{
						ep = new EquipmentProperty();
						ep.Property = tep;
						if (tep.ValidationID == 0)
						{
							ep.Value = uom;
						}
						else
						{
							ep.UOM = uom;
							ep.Value = value;
						}
                        m_currentEq.Properties.Add(ep.Property.PropertyID, ep);
					}
					else
					{
                        ep = m_currentEq.Properties[tep.PropertyID];
						if (tep.ValidationID == 0)
						{
							ep.Value = uom;
						}
						else
						{
							ep.Value = value;
							ep.UOM = uom;
						}
					}
				}
				else
				{
					if (isPropertyExisted)
					{
                        m_currentEq.Properties.Remove(tep.PropertyID);
					}
				}
			}
		}

		#region UI Functions
		/// <summary>
		/// The window height switches between 750 and 490 with the expander, and the third grid row
		/// gets the matching height when the layout has that row.
		/// </summary>
		private void ChangeRowDefinitions(bool isExpanded)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			this.Height = isExpanded ? 750 : 490;
			if (m_gridContent.RowDefinitions.Count < 3)
			{
				return;
			}
			m_gridContent.RowDefinitions[2].Height =  isExpanded ? m_ExpandedWidth : m_CollapsedWidth;
		}

        /// <summary>
        /// Looks up the preferred unit for the property's list name; Capacity on transfer equipment
        /// always uses the Flow Rate list. Any exception yields an empty string, which then counts
        /// as no default.
        /// </summary>
        private string GetDefaultUOM(TypeEquipmentProcess teProcess, TypeEquipmentProperty tep)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string uom = "";
			try
			{
                string listName = GetAcutalInternalListName(teProcess, tep);
                if (teProcess == TypeEquipmentProcess.Transfer && tep.PropertyName == "Capacity")
                {
                    listName = "Flow Rate";
                }
				uom = DialogHelper.LoadPreferUOM(listName , m_DefaultValueMgr);
			}
			catch
			{

			}
			return uom;
		}

		/// <summary>
		/// Recomputes enabled states from two inputs: whether the plant has items or an item is
		/// current, and IsModified. While modified, New, Select, New Same As and Delete are off and
		/// Update and Revert are on. With no item at all, only New and Select work. Detail fields
		/// from index 1 follow haveEq, and the property-name column is left as the layout sets it.
		/// Returns early when the buttons do not exist yet.
		/// </summary>
		private void Modified()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			bool haveEq = (m_Plant.Equipments.Count > 0) || (m_currentEq != null);
			if (m_btnNew == null)
			{
				return;
			}
			if (!haveEq)
			{
				m_btnNew.IsEnabled = true;
				m_btnSelect.IsEnabled = true;
				m_cbFacility.IsEnabled = false;
			}
			else
			{
				m_btnNew.IsEnabled = !IsModified;
				m_btnSelect.IsEnabled = !IsModified;
				m_cbFacility.IsEnabled = true;
			}
			m_btnBrowseClass.IsEnabled = haveEq;
			m_btnArea.IsEnabled = haveEq;
			m_btnBuilding.IsEnabled = haveEq;
			m_btnFactory.IsEnabled = haveEq;
			m_btnRename.IsEnabled = haveEq;
			m_btnNewSameAs.IsEnabled = haveEq && !IsModified;
			m_btnDelete.IsEnabled = haveEq && !IsModified;
			m_btnRevert.IsEnabled = haveEq && IsModified;
			m_btnUpdate.IsEnabled = haveEq && IsModified;
			m_cbEquipment.IsEnabled = haveEq;
			m_cbEquipmentClass.IsEnabled = haveEq;
			for (int i = 1; i < m_dgDetail.FieldLayouts[0].Fields.Count; i++)
			{
				m_dgDetail.FieldLayouts[0].Fields[i].Settings.AllowEdit = haveEq;
			}
			m_cbAreas.IsEnabled = haveEq;
			m_cbBuildings.IsEnabled = haveEq;
			m_cbFactories.IsEnabled = haveEq;
			m_tbCompanyCodeName.IsEnabled = haveEq;
			m_tbManufacture.IsEnabled = haveEq;
			m_tbSerialNumber.IsEnabled = haveEq;
			m_tbModuleNumber.IsEnabled = haveEq;
			m_tbDescirption.IsEnabled = haveEq;
			m_tbSafetyNotes.IsEnabled = haveEq;
			m_tbMinPressure.IsEnabled = haveEq;
			m_tbMaxPressure.IsEnabled = haveEq;
			m_cbDesignPressure.IsEnabled = haveEq;
			m_tbMinTemperature.IsEnabled = haveEq;
			m_tbMaxTemperature.IsEnabled = haveEq;
			m_cbDesignTemperature.IsEnabled = haveEq;
			m_dgRelated.FieldLayouts[0].Fields[0].Settings.AllowEdit = haveEq;
		}

		/// <summary>
		/// Turns off every editing control for read-only use. The equipment combo is disabled only
		/// when there is nothing to show; otherwise it is left as it was, so other items can still
		/// be viewed.
		/// </summary>
		private void DisableControls()
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_btnArea.IsEnabled = false;
			m_btnBrowseClass.IsEnabled = false;
			m_btnBuilding.IsEnabled = false;
			m_btnDelete.IsEnabled = false;
			m_btnFactory.IsEnabled = false;
			m_btnNew.IsEnabled = false;
			m_btnNewSameAs.IsEnabled = false;
			m_btnRename.IsEnabled = false;
			m_btnRevert.IsEnabled = false;
			m_btnSelect.IsEnabled = false;
			m_btnUpdate.IsEnabled = false;
			if (m_Plant.Equipments.Count <= 0 && m_currentEq == null)
			{
				m_cbEquipment.IsEnabled = false;
			}
			m_cbEquipmentClass.IsEnabled = false;
			m_cbFacility.IsEnabled = false;
			for (int i = 1; i < m_dgDetail.FieldLayouts[0].Fields.Count; i++)
			{
				m_dgDetail.FieldLayouts[0].Fields[i].Settings.AllowEdit = false;
			}
			m_cbAreas.IsEnabled = false;
			m_cbBuildings.IsEnabled = false;
			m_cbFactories.IsEnabled = false;
			m_tbCompanyCodeName.IsEnabled = false;
			m_tbManufacture.IsEnabled = false;
			m_tbSerialNumber.IsEnabled = false;
			m_tbModuleNumber.IsEnabled = false;
			m_tbDescirption.IsEnabled = false;
			m_tbSafetyNotes.IsEnabled = false;
			m_tbMinPressure.IsEnabled = false;
			m_tbMaxPressure.IsEnabled = false;
			m_cbDesignPressure.IsEnabled = false;
			m_tbMinTemperature.IsEnabled = false;
			m_tbMaxTemperature.IsEnabled = false;
			m_cbDesignTemperature.IsEnabled = false;
			m_dgRelated.FieldLayouts[0].Fields[0].Settings.AllowEdit = false;
		}

		/// <summary>
		/// Shows the name dialog for a new or renamed item and returns true with the entered name
		/// only when the user confirms. HelpTopicID is set first so the dialog's help opens the new
		/// or rename topic. IsNameExisted is passed in as the duplicate check, along with the
		/// resource key of the empty-name message.
		/// </summary>
		private bool GetEquipmentNameFromDlg(string oldName, bool isNew, out string newName)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string strMsg = m_CulHelper.GetFormattedString("EnterNewEquipmentName", oldName);
			string strTitle = null;
			if (isNew)
			{
				strTitle = m_CulHelper.GetString("NewEquipment");
				strMsg = m_CulHelper.GetString("EnterNewEquipmentNameWithoutPar");
                HelpTopicID = "152";
			}
			else
			{
				strTitle = m_CulHelper.GetString("RenameEquipment");
				strMsg = m_CulHelper.GetFormattedString("RenameEquipmentMessage", oldName);
                HelpTopicID = "20088";
			}
			newName = "";
			RenameEquipmentDlg dlg = new RenameEquipmentDlg(this, oldName, strMsg, strTitle, m_CulHelper);
			dlg.FindExistedItem = IsNameExisted;
			dlg.NULLInputMessage = "NullEquipmentNameMsg";
			bool? res = dlg.ShowDialog();
			if (res == true)
			{
				newName = dlg.EquipmentName;
				return true;
			}
			return false;
		}

        /// <summary>
        /// Maps a property to the name of the shared list that supplies its choices or units; an
        /// empty result means the property has none. Properties without an internal list name are
        /// matched by display name, the others by internal name, and several material names share
        /// one list. The string comparisons are ordinal and case-sensitive, so Principle Of
        /// Operation and Principle of Operation map to different lists.
        /// </summary>
        private string GetAcutalInternalListName(TypeEquipmentProcess teProcess, TypeEquipmentProperty tep)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string ilName = tep.InternalListName;
			if (string.IsNullOrEmpty(ilName))
			{
				if (tep.PropertyName == "Mill #1 Osicillation" || tep.PropertyName == "Mill #2 Osicillation")
				{
					ilName = "JacketOnDish";
				}
				else if (tep.PropertyName == "Material of Liquid Contact Area" || tep.PropertyName == "Material of Construction of Diaphram or Piston" ||
					tep.PropertyName == "Material of Housing" || tep.PropertyName == "Material of Stator" || tep.PropertyName == "Material of Rotor" ||
					tep.PropertyName == "Material Of Impeller" || tep.PropertyName == "Basket Material" || tep.PropertyName == "Filtering Medium Material")
				{
					ilName = "MOCWall";
				}
				else if (tep.PropertyName == "Type of Air Distribution Plate")
				{
					ilName = "AirDistributionPlateType";
				}
                else if (tep.PropertyName == "Principle Of Operation")
                {
                    ilName = "FlowMeterPrincipleOfOperation";
                }
                else if (tep.PropertyName == "Principle of Operation")
                {
                    ilName = "RollerCompactorPrincipleOfOperation";
                }
			}
			else
			{
				#region InternalListName Check
				//Removed the space.
				if (ilName == "MaterialOfConstruction" || ilName == "MaterialofLiquidContactArea" || ilName == "MaterialofConstructionofDiaphramorPiston" ||
					ilName == "MaterialofHousing" || ilName == "MaterialofStator" || ilName == "MaterialofRotor" || ilName == "MaterialofImpeller" ||
					ilName == "BasketMaterial" || ilName == "FilteringMediumMaterial")
				{
					ilName = "MOCWall";
				}
				else if (ilName == "LiningMaterial")
				{
					ilName = "MOCLining";
				}
				else if (ilName == "Mill#1Osicillation" || ilName == "Mill#2Osicillation")
				{
					ilName = "JacketOnDish";
				}
				else if (ilName == "TypeofAirDistributionPlate")
				{
					ilName = "AirDistributionPlateType";
				}
                else if (ilName == "PrincipleOfOperation")
                {
                    ilName = "FlowMeterPrincipleOfOperation";
                }
                else if (ilName == "PrincipleofOperation")
                {
                    ilName = "RollerCompactorPrincipleOfOperation";
                }
				// This override applies only when an internal list name exists; GetDefaultUOM
				// repeats it for the empty case.
				if (teProcess == TypeEquipmentProcess.Transfer && tep.PropertyName == "Capacity")
				{
					ilName = "Flow Rate";
				}
				#endregion
			}
			return ilName;
		}

        /// <summary>
        /// Builds the unit-cell styles for a class. A property without a shared list gets a combo
        /// of its own choices plus an empty entry, sorted, so the cell can be blanked. A property
        /// with a list uses the project's unit list for it, or its own choices when that list is
        /// empty. The first property to claim a key sets its style.
        /// </summary>
        private void BuildGridComboStyleDictionary(TypeEquipment equipmentClass)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			m_dComboBoxStyle.Clear();
			foreach (TypeEquipmentProperty tep in equipmentClass.Properties.Values)
			{
				string listName = GetAcutalInternalListName(equipmentClass.ProcessType, tep);
				if (string.IsNullOrEmpty(listName))
				{
					if (tep.Choices != null && !m_dComboBoxStyle.ContainsKey(tep.PropertyName))
					{
						List<string> listForSort = new List<string>();
						listForSort.AddRange(tep.Choices);
						if (!listForSort.Contains(string.Empty))
						{
							listForSort.Add(string.Empty);
						}
						listForSort.Sort(SortHelper.Compare);
                        m_dComboBoxStyle[tep.PropertyName] = DialogHelper.BuildComboBoxStyleObject(listForSort);
					}

				}
				else
				{
					if (!m_dComboBoxStyle.ContainsKey(listName))
					{
						List<string> lU = DialogHelper.LoadUOMList(this.m_abpdpnl , this.m_prj.StepIDCurrent, listName);
						if (lU != null && lU.Count() > 0)
						{
							m_dComboBoxStyle[listName] = DialogHelper.BuildComboBoxStyleObject(lU);
						}
						else
						{
							if (tep.Choices != null && tep.Choices.Count() > 0)
							{
                                m_dComboBoxStyle[listName] = DialogHelper.BuildComboBoxStyleObject(tep.Choices);
							}
						}
					}
				}
			}
		}

		#endregion

		#region Control Updating
		/// <summary>
		/// Compares the stored id text with the combo's tag text. String != compares content, so
		/// equal text counts as unchanged and null differs from any text.
		/// </summary>
		private bool IsModifiedPropLongValueInCB(ComboBox cb, int pid)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string oldValue = m_currentEq.Properties[pid].Value;
			string newValue = cb.SelectedIndex == -1 ? null : (cb.SelectedItem as ComboBoxItem).Tag.ToString();
			return (oldValue != newValue);
		}

		/// <summary>
		/// Same comparison against the combo's text, with empty text treated as null.
		/// </summary>
		private bool IsModifiedPropTextValueInCB(ComboBox cb, int pid)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string oldValue = m_currentEq.Properties[pid].Value;
			string newValue = string.IsNullOrEmpty(cb.Text) ? null : cb.Text;
			return (oldValue != newValue);
		}

		/// <summary>
		/// Same comparison against a text box, with empty text treated as null.
		/// </summary>
		private bool IsModifiedPropValueInTB(TextBox tb, int pid)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string oldValue = m_currentEq.Properties[pid].Value;
			string newVaule = string.IsNullOrEmpty(tb.Text) ? null : tb.Text;
			return oldValue != newVaule;
		}

		/// <summary>
		/// Stores the selected tag as text, or null when nothing is selected. The property indexer
		/// expects the item to have this property id already.
		/// </summary>
		private void UpdatePropLongValueFromCB(ComboBox cb, int pid)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string newValue = cb.SelectedIndex == -1 ? null : (cb.SelectedItem as ComboBoxItem).Tag.ToString();
			m_currentEq.Properties[pid].Value = newValue;
		}

		/// <summary>
		/// Stores the combo's text, with empty text stored as null.
		/// </summary>
		private void UpdatePropTextValueFromCB(ComboBox cb, int pid)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string newValue = string.IsNullOrEmpty(cb.Text) ? null : cb.Text;
			m_currentEq.Properties[pid].Value = newValue;
		}

		/// <summary>
		/// Stores the box's text, with empty text stored as null; numbers keep the g7 form the
		/// lost-focus handlers gave them.
		/// </summary>
		private void UpdatePropValueFromTB(TextBox tb, int pid)
		{
			abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
			string newValue = string.IsNullOrEmpty(tb.Text) ? null : tb.Text;
			m_currentEq.Properties[pid].Value = newValue;
		}

		#endregion

		#endregion

	    /// <summary>
	    /// Validates the equipment combo's text through the binding set up in ValidationBinding.
	    /// While no equipment is set, every name passes. Otherwise it rejects, in this order: an
	    /// empty name, the reserved name Default Condenser in any letter case, a New item's name
	    /// already in the saved-name map, and names with special characters. The map is the
	    /// dialog's own m_sdNameEquipments instance, so the rule sees each rebuild.
	    /// </summary>
	    public class EquipmentNameValidationRule : ValidationRule
	    {
			public EquipmentNameValidationRule(ref BelneLia.BatchPlus.Types.Equipment eq, SortedDictionary<string, BelneLia.BatchPlus.Types.Equipment> sdEquipments, string nullMsg, string duplicatedMsg,string defaultCondenserMsg)
			{
				m_Equipment = eq;
				m_sdEquipments = sdEquipments;
				m_nullMsg = nullMsg;
				m_dupMsg = duplicatedMsg;
				m_DCMsg = defaultCondenserMsg;
			}

			private BelneLia.BatchPlus.Types.Equipment m_Equipment = null;
			public BelneLia.BatchPlus.Types.Equipment Equipment
			{
				get
				{
					return m_Equipment;
				}
				set
				{
					m_Equipment = value;
				}
			}
			private SortedDictionary<string, BelneLia.BatchPlus.Types.Equipment> m_sdEquipments = null;
			private string m_nullMsg = null;
			private string m_dupMsg = null;
			private string m_DCMsg = null;
	        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
	        {
				if (m_Equipment == null)
				{
					return new ValidationResult(true, null);
				}
	            string eqName = value as string;
	            if (string.IsNullOrEmpty(eqName))
	            {
	                return new ValidationResult(false , m_nullMsg);
	            }
	            if (string.Compare(eqName, "Default Condenser", true) == 0)
	            {
	                return new ValidationResult(false, m_DCMsg);
	            }
	            // The duplicate test uses the map's own comparer, whereas IsNameExisted always
	            // ignores case.
	            if ((m_Equipment.Status == PersistenceStatus.New) && m_sdEquipments.ContainsKey(eqName))
				{
					return new ValidationResult(false , m_dupMsg);
				}
				string message;
				if (Project.HasSpecialCharacters(ref eqName, out message))
				{
					return new ValidationResult(false, message);
				}
	            return new ValidationResult(true , null);
	        }
	    }
	}
}
