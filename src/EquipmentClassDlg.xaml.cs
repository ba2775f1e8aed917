/*
 * Maintains the equipment classes of one project in a WPF window. The constructor picks a starting
 * class, InitializeChoices fills the class combo box, and selecting a class runs InitializeData,
 * which loads the class's properties into a name-keyed dictionary, a choices dictionary and a
 * DataTable bound to the grid. Grid edits, category ticks and type changes set a shared modified
 * flag, and bindings on that flag enable Update, Revert, New and New Same As. Update, closing the
 * window, or switching to another class runs Validate and then SubmitChange, which writes name,
 * type, categories and grid properties back into the current class and submits them through the
 * equipment manager. The m_isLoading flag makes the class selection handler return at once while
 * code changes the selection itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Data;

using ABPDTypes = BelneLia.BatchPlus.Types;
using Configuration = BelneLia.BatchPlus.Operations.Configuration;
using ErrReport = BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.ResourceDialogs
{
	/// <summary>
	/// EquipmentClassDlg.xaml - Interaction logic.
	/// </summary>
	public partial class EquipmentClassDlg : Window, ISetNewAndRenameHelpID
	{
		#region Members
		/// <summary>
		/// Localized message lookup; it must exist before any handler reads a message, so the
		/// constructor creates it right after InitializeComponent.
		/// </summary>
		Configuration.CultureHelper m_CulHelper;

		/// <summary>
		/// Display strings for the Value Type column. The same strings are stored in the DataTable
		/// and matched in AddProperty, InitializeRecord, CellUpdated, Validate and
		/// GetTypeAndValidateRule, so changing one here changes what is both written and compared.
		/// </summary>
		private static string PROP_VALUE_TYPE_NUMERIC = "Numeric Value";
		private static string PROP_VALUE_TYPE_TEXT = "Text Value";
		private static string PROP_VALUE_TYPE_MULTIPLE = "Multiple Choices";
		/// <summary>
		/// Matched against the Type combo's item text to choose between the batch and the
		/// continuous category tables.
		/// </summary>
		private static string CLASS_TYPE_BATCH = "Batch";

		/// <summary>
		/// Column names of m_dtProperty; they must equal the Field Name values in the grid's field
		/// layout, because the grid does not generate fields and binds each field to the column of
		/// the same name.
		/// </summary>
		private const string PropertyNameField = "PropertyName";
		private const string PropertyValueTypeField = "PropertyValueType";
		private const string UnitChoicesField = "UnitChoices";
		private const string BrowseButtonField = "BrowseButton";

		/// <summary>
		/// Class being edited; every handler reads and writes this one object, and only
		/// SubmitChange copies the dialog's edits into it.
		/// </summary>
		ABPDTypes.TypeEquipment m_currentTE;
		/// <summary>
		/// Class passed to the constructor, kept so SubmitChange can tell when that same class was
		/// saved.
		/// </summary>
		ABPDTypes.TypeEquipment m_predefinedTE;
		EquipmentManager m_eqmManager;
		/// <summary>
		/// Coverage logger; every method logs its own call through it on entry.
		/// </summary>
		ABPDCodeCoverage abpdcc;

		/// <summary>
		/// Backing table for the grid. Its rows are in the same order as the grid's records, and
		/// CellUpdated, Validate and GetPropertyFromGrid index both with the same number.
		/// </summary>
		DataTable m_dtProperty = new DataTable();
		/// <summary>
		/// Choice lists keyed by property name. Renames and row deletes move or remove entries
		/// here, and GetPropertyFromGrid and Validate look lists up by the name in the row.
		/// </summary>
		SortedDictionary<string, List<string>> m_sdChoices = new SortedDictionary<string, List<string>>();
		/// <summary>
		/// Properties shown in the grid, keyed by name with the shared sort comparer;
		/// InitializeRecord looks each row's name up here to attach the property object to the
		/// record's Tag.
		/// </summary>
		SortedDictionary<string, ABPDTypes.TypeEquipmentProperty> m_sdTEProperty =
			new SortedDictionary<string, ABPDTypes.TypeEquipmentProperty>(BelneLia.BatchPlus.Utility.SortHelper.StringComparer);
		/// <summary>
		/// Drives IsEnabled of Update and Revert directly, and of New and New Same As through
		/// SelectButtonConverter.
		/// </summary>
		ModifiedFlag m_ModifiedFlag = new ModifiedFlag();
		/// <summary>
		/// Reports whether the current class is custom; bound to the rename, property, category and
		/// type controls, and through its not-new variant to Delete.
		/// </summary>
		CustomFlag m_CustomFlag = new CustomFlag();

		/// <summary>
		/// Static so the browse button cell template can reach it with x:Static; it turns the cell
		/// value into the button's visibility.
		/// </summary>
		public static EqClassButtonCellConverter ButtonCellCvtr = new EqClassButtonCellConverter();

		/// <summary>
		/// True while code changes the class selection, so m_cbEqClassName_SelectionChanged neither
		/// prompts to save nor reloads data.
		/// </summary>
		bool m_isLoading;
		Style m_GrayXamTEStyle;
		Style m_DisableXamComboEditorStyle;
		#endregion

		#region Constructors
		public EquipmentClassDlg(Window owner, Configuration.ABPDProjectNamesLocations location, ABPDTypes.TypeEquipment te)
		{
			abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());

			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			// InitializeComponent has to run first: the named controls and the styles looked up in
			// InitializeControl exist only after it.
			InitializeComponent();

			// Initialize before doing anything if need to use m_CulHelper.
			m_CulHelper = new Configuration.CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);

			// Columns are added before any code adds rows, and handlers are attached before the
			// first data load so its events are caught.
			InitializeTableColumn();
			InitializeControl();

			Owner = owner;
			// The project is found from its location, and that project's equipment manager
			// supplies and stores all classes.
			Project libProject = Project.GetProject(location);
			m_eqmManager = EquipmentManager.GetEquipmentManager(libProject);

			// Only a class handed in by the caller counts as the predefined class for
			// IsModifiedPredefinedClass.
			if (te != null)
				m_predefinedTE = te;

			// With no class given, the first class in the manager becomes current; if the manager
			// has none, te stays null here.
			if (te == null)
			{
				if (m_eqmManager.TypeEquipments.Count > 0)
				{
					te = m_eqmManager.TypeEquipments.ElementAt(0).Value;
				}
			}
			// Assigning through the property also hands the class to m_CustomFlag, so the bound
			// buttons pick up its custom and new state.
			CurrentTypeEquipment = te;

			HasSubmitted = false;
			IsModifiedPredefinedClass = false;
			// The grid is not filled here. Loaded selects the current class in the combo, and that
			// selection change runs InitializeData.
			InitializeValueType();
			InitializeChoiceComboBoxProvider();
			InitializeChoices();
			DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
			DialogHelper.SetExceptionHandler();

			// The same topic ID the F1 handler opens.
			HelpTopicID = "3";
		}
		#endregion

		#region Initialization

		void InitializeControl()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());


			// Looked up once and assigned to single cells in m_dgProperty_InitializeRecord.
			m_GrayXamTEStyle = this.FindResource("GrayXamTEStyle") as Style;
			m_DisableXamComboEditorStyle = this.FindResource("DisableXamComboEditorStyle") as Style;

			this.Loaded += new RoutedEventHandler(EquipmentClassDlg_Loaded);
			this.KeyDown += new KeyEventHandler(EquipmentClassDlg_KeyDown);
			this.Closing += EquipmentClassDlg_Closing;
			this.Closed += EquipmentClassDlg_Closed;

			// IsDefault lets Enter press Close, which goes through the Closing handler and its
			// save prompt.
			m_btnClose.IsDefault = true;
			m_btnClose.Click += new RoutedEventHandler(m_btnClose_Click);
			m_btnRevert.Click += new RoutedEventHandler(m_btnRevert_Click);
			m_btnSelectProperty.Click += new RoutedEventHandler(m_btnSelectProperty_Click);
			m_btnNew.Click += new RoutedEventHandler(m_btnNew_Click);
			m_btnNewSameAs.Click += new RoutedEventHandler(m_btnNewSameAs_Click);
			m_btnDelete.Click += new RoutedEventHandler(m_btnDelete_Click);
			m_btnRename.Click += new RoutedEventHandler(m_btnRename_Click);
			m_btnDeleteRow.Click += new RoutedEventHandler(m_btnDeleteRow_Click);
			m_btnUpdate.Click += new RoutedEventHandler(m_btnUpdate_Click);

			this.m_dgProperty.InitializeRecord += new EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs>(m_dgProperty_InitializeRecord);
			this.m_dgProperty.CellUpdated += new EventHandler<Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs>(m_dgProperty_CellUpdated);
			this.m_cbEqClassName.SelectionChanged += new SelectionChangedEventHandler(m_cbEqClassName_SelectionChanged);
			this.m_cbEqType.SelectionChanged += new SelectionChangedEventHandler(m_cbEqType_SelectionChanged);
			this.m_cbEqCategory.DropDownClosed += new EventHandler(m_cbEqCategory_DropDownClosed);

			// Update and Revert are enabled exactly while the modified flag is true.
			Binding aBinding = new Binding("ModifiedFlagProperty");
			aBinding.Source = m_ModifiedFlag;
			this.m_btnUpdate.SetBinding(Button.IsEnabledProperty, aBinding);
			this.m_btnRevert.SetBinding(Button.IsEnabledProperty, aBinding);

			Binding aBindingNew = new Binding("ModifiedFlagProperty");
			aBindingNew.Source = m_ModifiedFlag;
			aBindingNew.Converter = new SelectButtonConverter();
			this.m_btnNew.SetBinding(Button.IsEnabledProperty, aBindingNew);
			this.m_btnNewSameAs.SetBinding(Button.IsEnabledProperty, aBindingNew);

			// Button.IsEnabledProperty is the UIElement property, so the same binding also works
			// on the category and type combo boxes.
			Binding aBindingCustom = new Binding("CustomFlagProperty");
			aBindingCustom.Source = m_CustomFlag;
			this.m_btnRename.SetBinding(Button.IsEnabledProperty, aBindingCustom);
			this.m_btnSelectProperty.SetBinding(Button.IsEnabledProperty, aBindingCustom);
			this.m_btnDeleteRow.SetBinding(Button.IsEnabledProperty, aBindingCustom);
			this.m_cbEqCategory.SetBinding(Button.IsEnabledProperty, aBindingCustom);
			this.m_cbEqType.SetBinding(Button.IsEnabledProperty, aBindingCustom);

			// Delete needs a custom class that already exists in storage, so a new unsaved class
			// keeps it disabled.
			Binding aBindingCustomNotNew = new Binding("CustomNotNewFlagProperty");
			aBindingCustomNotNew.Source = m_CustomFlag;
			this.m_btnDelete.SetBinding(Button.IsEnabledProperty, aBindingCustomNotNew);
		}

		/// <summary>
		/// Empties the three stores that make up the grid's data. Setting the type selection to
		/// null fires m_cbEqType_SelectionChanged, which then only unchecks every category box.
		/// </summary>
		void ClearDlgData()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			m_sdTEProperty.Clear();
			m_sdChoices.Clear();
			m_dtProperty.Rows.Clear();
			m_cbEqType.SelectedItem = null;
		}

		/// <summary>
		/// Rebuilds every store from m_currentTE. Custom properties are stored as the result of
		/// TypeCustomEquipmentProperty.Create, other properties as the class's own objects, and
		/// grid edits change only these stored objects until SubmitChange runs.
		/// </summary>
		private void InitializeData()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			ClearDlgData();

			foreach (var item in m_currentTE.Properties.Values)
			{
				ABPDTypes.TypeCustomEquipmentProperty customProp = item as ABPDTypes.TypeCustomEquipmentProperty;
				if (customProp != null)
					m_sdTEProperty.Add(item.PropertyName, ABPDTypes.TypeCustomEquipmentProperty.Create(item) as ABPDTypes.TypeEquipmentProperty);
				else
					m_sdTEProperty.Add(item.PropertyName, item);
			}

			// Setting the type fires m_cbEqType_SelectionChanged, which rebuilds the category
			// boxes from the class and sets the modified flag, so callers clear or set that flag
			// again afterwards.
			if (m_currentTE.ProcessType == ABPDTypes.TypeEquipmentProcess.Batch)
				m_cbEqType.SelectedItem = Batch;
			else
				m_cbEqType.SelectedItem = Continuous;

			ABPDTypes.TypeCustomEquipment customTE = m_currentTE as ABPDTypes.TypeCustomEquipment;

			// Editing is allowed in every column only for a custom class; a predefined class is
			// shown read-only.
			foreach (var field in m_dgProperty.FieldLayouts[0].Fields)
				field.Settings.AllowEdit = (customTE != null);

			foreach (var item in m_sdTEProperty)
			{
				AddProperty(item.Value);
			}
			// Blank rows are appended after the real ones so new properties can be typed into
			// them; rows with neither name nor type are skipped by Validate and InitializeRecord.
			// A class with 3 properties gives 253 rows.
			const int allProperty = 250;

			for (int i = 0; i < allProperty; ++i)
			{
				m_dtProperty.Rows.Add(new object[]{});
			}
			// Binding after all rows are in makes the grid raise InitializeRecord for each record,
			// which attaches the property objects and editor styles.
			m_dgProperty.DataSource = m_dtProperty.DefaultView;
		}

		/// <summary>
		/// AddProperty()
		/// Add property into the data table
		/// </summary>
		/// <param name="tep"></param>
		void AddProperty(ABPDTypes.TypeEquipmentProperty tep)
		{

			// Turns ValidationID into the row's display values: 0 gives multiple choice with the
			// browse button, 1 gives text, 2 to 6 give numeric with a unit looked up, and any
			// other value gives numeric with an empty unit.
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string valuetype = "";
			string unit = null;
			string button = null;

			if (tep.ValidationID == 0)	//Multiple choice
			{
				valuetype = PROP_VALUE_TYPE_MULTIPLE;
				// A non-null button cell is what makes the converter show the browse button for
				// this row.
				button = "...";
			}
			else if (tep.ValidationID == 1)	//Text
			{
				valuetype = PROP_VALUE_TYPE_TEXT;
			}
			else if (tep.ValidationID >= 2 && tep.ValidationID <= 6)	//Numeric value with unit
			{
				valuetype = PROP_VALUE_TYPE_NUMERIC;
				// Scans the first 64 unit entries for the key equal to InternalListName and shows
				// that entry's value. A null InternalListName takes the first entry; no match
				// leaves the unit null.
				for (int i = 0; i < 64; i++)
				{
					if (tep.InternalListName == null || tep.InternalListName.CompareTo(EquipmentClassDlgEtc.UOM[i].Key) == 0)
					{
						unit = EquipmentClassDlgEtc.UOM[i].Value;
						break;
					}
				}
			}
			else //Numeric value without default unit
			{
				valuetype = PROP_VALUE_TYPE_NUMERIC;
				unit = "";
			}


			// Add throws on a name already present, so callers clear m_sdChoices before adding
			// each loaded property once.
			m_sdChoices.Add(tep.PropertyName, tep.Choices);

			m_dtProperty.Rows.Add(new object[] {
						tep.PropertyName,
						valuetype,
						unit,
						button
			});
		}

		/// <summary>
		/// Fills the value-type editor with three items whose value and display text are the same
		/// string, so the cell stores exactly the constants compared elsewhere.
		/// </summary>
		void InitializeValueType()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			Infragistics.Windows.Editors.ComboBoxItemsProvider listVT = this.m_dgProperty.FindResource("propertyValueTypeProvider") as Infragistics.Windows.Editors.ComboBoxItemsProvider;
			listVT.Items.Clear();

			listVT.Items.Add(new Infragistics.Windows.Editors.ComboBoxDataItem(PROP_VALUE_TYPE_MULTIPLE, PROP_VALUE_TYPE_MULTIPLE));
			listVT.Items.Add(new Infragistics.Windows.Editors.ComboBoxDataItem(PROP_VALUE_TYPE_NUMERIC, PROP_VALUE_TYPE_NUMERIC));
			listVT.Items.Add(new Infragistics.Windows.Editors.ComboBoxDataItem(PROP_VALUE_TYPE_TEXT, PROP_VALUE_TYPE_TEXT));
		}

		/// <summary>
		/// Fills the unit editor with one item per unit entry, the entry key as item value and the
		/// entry value as display text.
		/// </summary>
		void InitializeChoiceComboBoxProvider()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			// Use XamComboEditor.
			Infragistics.Windows.Editors.ComboBoxItemsProvider listUnit = this.m_dgProperty.FindResource("propertyChoicesProvider") as Infragistics.Windows.Editors.ComboBoxItemsProvider;
			listUnit.Items.Clear();

			foreach (KeyValuePair<string, string> item in EquipmentClassDlgEtc.UOM)
			{
				listUnit.Items.Add(new Infragistics.Windows.Editors.ComboBoxDataItem(item.Key, item.Value));
			}
		}

		/// <summary>
		/// Rebuilds the class combo. Deleted classes are skipped, and classes with NEW status
		/// appear only when one is the current class, added with its own ID as Tag. Each Tag holds
		/// the class ID as a long, which the selection handler and Revert cast back. Items are
		/// sorted by display name with the shared comparer.
		/// </summary>
		void InitializeChoices()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			List<ComboBoxItem> cbItems = new List<ComboBoxItem>();

			foreach (var item in m_eqmManager.TypeEquipments)
			{
				if (item.Value.Status == ABPDTypes.PersistenceStatus.DELETED)
					continue;

				ComboBoxItem cbItem = new ComboBoxItem();
				cbItem.Content = item.Value.EquipmentClassName;
				cbItem.Tag = item.Key;

				// With no current class yet, the first class that is not deleted becomes current.
				if (m_currentTE == null)
					CurrentTypeEquipment = item.Value;

				if (item.Value.Status != ABPDTypes.PersistenceStatus.NEW)
					cbItems.Add(cbItem);
			}
			if (m_currentTE.Status == ABPDTypes.PersistenceStatus.NEW)
			{
				ComboBoxItem cbItem = new ComboBoxItem();
				cbItem.Content = m_currentTE.EquipmentClassName;
				cbItem.Tag = m_currentTE.EquipmentClassID;
				cbItems.Add(cbItem);
			}
			cbItems.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
			{
				return BelneLia.BatchPlus.Utility.SortHelper.Compare(x.Content as string, y.Content as string);
			});
			m_cbEqClassName.Items.Clear();
			foreach (ComboBoxItem cb in cbItems)
			{
				m_cbEqClassName.Items.Add(cb);
			}
		}

		/// <summary>
		/// All four columns hold strings; DataTable gives a column added by name alone the string
		/// type.
		/// </summary>
		void InitializeTableColumn()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			m_dtProperty.Columns.Add(PropertyNameField);
			m_dtProperty.Columns.Add(PropertyValueTypeField, typeof(string));
			m_dtProperty.Columns.Add(UnitChoicesField);
			m_dtProperty.Columns.Add(BrowseButtonField);
		}

		#endregion

		#region Event Handler

		/// <summary>
		/// Undoes the exception handler the constructor set.
		/// </summary>
		private void EquipmentClassDlg_Closed(object sender, EventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			DialogHelper.ResetExceptionHandler();
		}

		void EquipmentClassDlg_KeyDown(object sender, KeyEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			if (e.Key == Key.F1)
			{
				DialogHelper.LoadHelpDoc("USERMANUAL", "3");
			}
		}

		/// <summary>
		/// Runs for every close, including the Close button. For a new or modified class it asks to
		/// save; Yes validates and submits, a failed validation cancels the close, and No closes
		/// without saving.
		/// </summary>
		void EquipmentClassDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			if (m_currentTE.Status == ABPDTypes.PersistenceStatus.NEW || m_ModifiedFlag.ModifiedFlagProperty)
			{
				//Must save the data before close, otherwise, user might lost their work.
				if (MessageBox.Show(m_CulHelper.GetString("ConfirmSave"), this.Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					if (!Validate(this.m_cbEqClassName.Text))
					{
						e.Cancel = true;
						return;
					}

					SubmitChange(this.m_cbEqClassName.Text);
				}
			}

			// Reached on every close that is not cancelled.
			DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);

		}

		/// <summary>
		/// Selecting the current class raises the selection handler, which loads the grid. Setting
		/// CustomFlagProperty only raises change events, since its setter ignores the value.
		/// </summary>
		void EquipmentClassDlg_Loaded(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			DialogHelper.SetSelectedItem(m_cbEqClassName, m_currentTE.EquipmentClassID);
			m_CustomFlag.CustomFlagProperty = true;
		}

		/// <summary>
		/// Renames only the combo item's text; the class itself gets the new name when SubmitChange
		/// reads the combo text, after Validate asks to confirm the rename. m_isLoading keeps the
		/// text change from being handled as a class switch.
		/// </summary>
		private void m_btnRename_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string strNewName;
			m_isLoading = true;
			string strOldName = (m_cbEqClassName.SelectedItem as ComboBoxItem).Content as string;
			bool haveNewName = GetNameFromDlg(strOldName, false, out strNewName);
			if (haveNewName)
			{
				// Entering the same name leaves both item and modified flag untouched.
				if (strNewName.CompareTo(strOldName) != 0)
				{
					(m_cbEqClassName.SelectedItem as ComboBoxItem).Content = strNewName;
					m_ModifiedFlag.ModifiedFlagProperty = true;
				}
			}
			m_isLoading = false;
		}

		/// <summary>
		/// Shows the ticked categories as one comma-separated text, for example "A, B", and marks
		/// the class modified even when no tick changed.
		/// </summary>
		void m_cbEqCategory_DropDownClosed(object sender, EventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string s = "";
			foreach (CheckBox cb in m_cbEqCategory.Items)
			{
				if (cb.IsChecked == true)
				{
					s = GetChoicesString(s, cb.Content.ToString());
				}
			}
			m_cbEqCategory.Text = s;
			m_ModifiedFlag.ModifiedFlagProperty = true;
		}

		/// <summary>
		/// Rebuilds the category boxes for the chosen process type and ticks those whose table key
		/// is among the stored categories of the current class.
		/// </summary>
		void m_cbEqType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			//If the type is batch, show available category for batch.  If the type is continuous, show available category for continuous.
			if (m_cbEqType.SelectedItem == null)
			{
				foreach (var item in m_cbEqCategory.Items)
				{
					(item as CheckBox).IsChecked = false;
				}
				return;
			}

			string sSelectedItem = (m_cbEqType.SelectedItem as ComboBoxItem).Content.ToString().Trim();
			if (sSelectedItem.Length == 0)
				return;

			m_cbEqCategory.Items.Clear();
			string sCategory = "";

			int num = 0;
			if (sSelectedItem.CompareTo(CLASS_TYPE_BATCH) == 0)
			{
				for (int i = 0; i < EquipmentClassDlgEtc.BatchEquipmentClass.Length; i++)
				{
					CheckBox cb = new CheckBox();
					cb.Content = EquipmentClassDlgEtc.BatchEquipmentClass[i].Value;
					// The Tag is the position in the category table, which UpdateCategory uses to
					// map a ticked box back to its key.
					cb.Tag = num++;

					if (m_currentTE.EquipmentCategories != null && m_currentTE.EquipmentCategories.Contains(EquipmentClassDlgEtc.BatchEquipmentClass[i].Key))
					{
						cb.IsChecked = true;
						sCategory = this.GetChoicesString(sCategory, EquipmentClassDlgEtc.BatchEquipmentClass[i].Value);
					}
					m_cbEqCategory.Items.Add(cb);
				}
			}
			else
			{
				for (int i = 0; i < EquipmentClassDlgEtc.ConEquipmentClass.Length; i++)
				{
					CheckBox cb = new CheckBox();
					cb.Content = EquipmentClassDlgEtc.ConEquipmentClass[i].Value;
					cb.Tag = num++;

					if (m_currentTE.EquipmentCategories != null && m_currentTE.EquipmentCategories.Contains(EquipmentClassDlgEtc.ConEquipmentClass[i].Key))
					{
						cb.IsChecked = true;
						sCategory = this.GetChoicesString(sCategory, EquipmentClassDlgEtc.ConEquipmentClass[i].Value);
					}
					m_cbEqCategory.Items.Add(cb);
				}
			}
			m_cbEqCategory.Text = sCategory;
			m_ModifiedFlag.ModifiedFlagProperty = true;
		}

		/// <summary>
		/// Handles switching from one class to another. The previous class is still m_currentTE, so
		/// Save validates and submits that class under the name its item showed. Cancel, closing
		/// the prompt, or a failed validation selects the previous item again; Discard restores its
		/// stored name and drops the edits.
		/// </summary>
		void m_cbEqClassName_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			//Return if no item is selected. 
			if (m_isLoading)
			{
				return;
			}
			ComboBoxItem selectedItem = m_cbEqClassName.SelectedItem as ComboBoxItem;
			if (selectedItem == null)
			{
				return;
			}

			string removedItem = "";
			//if there is removed item, which is null at start up
			if (e.RemovedItems.Count > 0)
			{
				// The removed item's text can hold an unsaved rename, and that text is what
				// Validate and SubmitChange receive as the class name.
				removedItem = (e.RemovedItems[0] as ComboBoxItem).Content.ToString();

				//If the current class was modified, check if need to save.
				if (m_currentTE.Status == ABPDTypes.PersistenceStatus.NEW || m_ModifiedFlag.ModifiedFlagProperty)
				{
					bool bContinue = false;
					ConfirmChangedDlg dlg = new ConfirmChangedDlg();

					bool? result = dlg.ShowDialog();
					ConfirmChangedDlg.UserSelectionType userSelection = dlg.UserSelection;

					if (result != true || userSelection == ConfirmChangedDlg.UserSelectionType.Cancel)
					{
						bContinue = true;
					}
					else if (userSelection == ConfirmChangedDlg.UserSelectionType.Save)
					{
						if (Validate(removedItem))
						{
							SubmitChange(removedItem);
						}
						else
						{
							bContinue = true;
						}
					}
					else if (userSelection == ConfirmChangedDlg.UserSelectionType.Discard)
					{
						//Put it back to the original.
						foreach (ComboBoxItem cb in m_cbEqClassName.Items)
						{
							if (string.Compare(cb.Content as string, removedItem) == 0)
							{
								ABPDTypes.TypeEquipment te = null;
								if (m_eqmManager.TypeEquipments.TryGetValue((long)cb.Tag, out te))
								{
									cb.Content = te.EquipmentClassName;
									break;
								}
							}
						}
						//Assigned to false.
						m_ModifiedFlag.ModifiedFlagProperty = false;
					}
					if (bContinue)
					{
						m_isLoading = true;
						DialogHelper.SetSelectedItem(m_cbEqClassName, removedItem);
						m_isLoading = false;

						//This key has to set again.
						m_ModifiedFlag.ModifiedFlagProperty = true;
						return;
					}
				}
			}
			// The Tag is the class ID. A new unsaved class is not in the manager, so te2 is null
			// and nothing reloads; the New handlers load such a class themselves.
			long id = (long)selectedItem.Tag;
			ABPDTypes.TypeEquipment te2;
			m_eqmManager.TypeEquipments.TryGetValue(id, out te2);

			//Need to set m_isLoading as true, otherwise, it will see if the current is modified and prompt save changes.
			m_isLoading = true;
			if (te2 != null)
			{
				CurrentTypeEquipment = te2;
				InitializeData();
				DialogHelper.SetSelectedItem(m_cbEqClassName, m_currentTE.EquipmentClassID);
			}

			m_ModifiedFlag.ModifiedFlagProperty = false;
			m_isLoading = false;
		}

		/// <summary>
		/// Runs for every grid record when the data source is bound. Records with both name and
		/// type empty are left alone. For the rest it attaches the matching property object to Tag,
		/// which later handlers read, and picks editor styles.
		/// </summary>
		void m_dgProperty_InitializeRecord(object sender, Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			Infragistics.Windows.DataPresenter.DataRecord rec = e.Record as Infragistics.Windows.DataPresenter.DataRecord;

			//Initialize TypeEquipmentProperty
			if (rec.Cells[0].Value is DBNull && rec.Cells[1].Value is DBNull)
				return;

			string pName = rec.Cells[0].Value.ToString();
			string ptype = rec.Cells[1].Value.ToString();

			ABPDTypes.TypeEquipmentProperty tep = null;
			if (m_sdTEProperty.ContainsKey(pName))
			{
				tep = m_sdTEProperty[pName];
				rec.Tag = tep;
			}

			Infragistics.Windows.DataPresenter.Cell cTypeCell = rec.Cells[1];
			Infragistics.Windows.DataPresenter.Cell cCell = rec.Cells[2];

			//Predefined equipment should never be changed. It can also disable the textbox valuetype.
			if (tep != null)
			{
				// A predefined property, or one the manager reports in use, keeps its value type
				// and unit.
				if (!(tep is ABPDTypes.TypeCustomEquipmentProperty) ||
					m_eqmManager.IsEquipmentPropertyInUsed(tep.PropertyID))
				{
					cCell.EditorStyle = m_DisableXamComboEditorStyle;
					cTypeCell.EditorStyle = m_DisableXamComboEditorStyle;
				}
			}

			// Only numeric rows use a unit, so the unit editor is grayed and read-only for the
			// others.
			if (ptype != PROP_VALUE_TYPE_NUMERIC)
			{
				cCell.EditorStyle = m_GrayXamTEStyle;
			}
		}

		/// <summary>
		/// Field 0 is the property name and field 1 the value type; any update ends by setting the
		/// modified flag.
		/// </summary>
		void m_dgProperty_CellUpdated(object sender, Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			if (e.Field.Index == 0)
			{
				DataRow dr = m_dtProperty.Rows[e.Record.Index];
				ABPDTypes.TypeEquipmentProperty tep = e.Record.Tag as ABPDTypes.TypeEquipmentProperty;
				string strNewPropName = e.Cell.Value as string;
				// An emptied name is reported and the cell kept active; a tagged property also
				// takes the empty name.
				if (string.IsNullOrEmpty(strNewPropName))
				{
					if (tep != null)
						tep.PropertyName = strNewPropName;
					m_dgProperty.ActiveCell = e.Cell;
					string strMsg = m_CulHelper.GetString("SpecifyEqPropertyName");
					ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
					return;
				}
				else if (m_sdTEProperty.ContainsKey(strNewPropName))
				{
					m_dgProperty.ActiveCell = e.Cell;
					string strMsg = m_CulHelper.GetFormattedString("AlreadyHaveEqPropertyName", strNewPropName);
					ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
					dr["PropertyName"] = "";
					return;
				}
				else
				{
					// An untagged row is a new property: it gets a new custom property object with
					// a fresh ID, registered under its name.
					if (tep == null)
					{
						tep = new ABPDTypes.TypeCustomEquipmentProperty();
						tep.PropertyName = strNewPropName;
						tep.PropertyID = MakeID();
						e.Record.Tag = tep;
						m_sdTEProperty.Add(strNewPropName, tep);
					}
					else if (tep is ABPDTypes.TypeCustomEquipmentProperty)
					{
						//Only custom equipment class can update exist custom property. 
						//Predefined class can create new property, but can't modify property.
						if (!string.IsNullOrEmpty(tep.PropertyName))
						{
							// Asks whether to rename this property or make a new one. Rename moves
							// its entries in both dictionaries to the new name while keeping the
							// object and ID; Create swaps in a new property with a new ID; any
							// other choice writes the old name back.
							PropertyNameChangedDlg dlg = new PropertyNameChangedDlg(this, tep.PropertyName, strNewPropName, tep is ABPDTypes.TypeCustomEquipmentProperty);
							bool? result = dlg.ShowDialog();
							PropertyNameChangedDlg.QuestionType question = dlg.Question;

							if (result.HasValue && result.Value)
							{
								if (question == PropertyNameChangedDlg.QuestionType.Rename)
								{
									// Choices edited through the browse dialog move with the name.
									List<string> choices;
									if (!m_sdChoices.TryGetValue(tep.PropertyName, out choices))
										choices = tep.Choices;
									m_sdChoices.Remove(tep.PropertyName);
									m_sdTEProperty.Remove(tep.PropertyName);
									m_sdTEProperty.Add(strNewPropName, tep);
									tep.PropertyName = strNewPropName;
									m_sdChoices[strNewPropName] = choices;
								}
								else if (question == PropertyNameChangedDlg.QuestionType.Create)
								{
									//create a new property. 
									ABPDTypes.TypeCustomEquipmentProperty newProp = ReplaceWithNewProperty(tep, strNewPropName);
									if (newProp != null)
										e.Record.Tag = newProp;
								}
								else
								{
									dr["PropertyName"] = tep.PropertyName;
								}
							}
						}
						else
						{
							tep.PropertyName = strNewPropName;
							//Don't add to m_sdTEProperty. Name is empty at this stage.
						}
					}
					else
					{
						// A predefined property is never renamed. If an equipment of this class
						// uses it the edit is refused; otherwise the user may replace it with a
						// new custom property that takes the new name.
						string strMsg = null;

						ABPDTypes.Equipment pEquip = null;
						if (m_eqmManager.IsEquipmentPropertyInClassInUse(CurrentTypeEquipment, tep, out pEquip))
						{
							if (pEquip != null)
							{
								object[] args = new object[2] { tep.PropertyName, pEquip.EquipmentName };
								strMsg = ResourceKey.GetFormattedString("CannotRenamePropertyIsUsed", args);
								MessageBox.Show(this, strMsg, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
								dr["PropertyName"] = tep.PropertyName;
								return;
							}
						}

						strMsg = ResourceKey.GetFormattedString("CreateNewEquipmentProperty", tep.PropertyName, strNewPropName);
						if (MessageBox.Show(this, strMsg, this.Title, MessageBoxButton.YesNo)
								== MessageBoxResult.Yes)
						{
							//create a new property. 
							ABPDTypes.TypeCustomEquipmentProperty newProp = ReplaceWithNewProperty(tep, strNewPropName);
							if (newProp != null)
								e.Record.Tag = newProp;
						}
						else
						{
							//put it back to the original.
							dr["PropertyName"] = tep.PropertyName;
						}
					}
				}
			}
			else if (e.Field.Index == 1)
			{
				// Resets the other cells to match the new value type.
				string strValueType = e.Cell.Value as string;
				DataRow dr = m_dtProperty.Rows[e.Record.Index];
				Infragistics.Windows.DataPresenter.Cell cUnitCell = e.Cell.Record.Cells[2];
				if (strValueType == PROP_VALUE_TYPE_MULTIPLE)
				{
					dr["BrowseButton"] = "...";
					dr["UnitChoices"] = "";
				}
				else if (strValueType == PROP_VALUE_TYPE_NUMERIC)
				{
					dr["BrowseButton"] = null;

					Infragistics.Windows.Editors.ComboBoxItemsProvider unitList = this.m_dgProperty.FindResource("propertyChoicesProvider") as Infragistics.Windows.Editors.ComboBoxItemsProvider;
					//Set the default value. Such as this is the first one in the combo box.
					if (unitList.Items.Count > 0)
					{
						// Numeric rows default to the value of the unit editor's first item.
						Infragistics.Windows.Editors.ComboBoxDataItem item = unitList.Items[0] as Infragistics.Windows.Editors.ComboBoxDataItem;
						if (item != null)
							dr["UnitChoices"] = item.Value;
					}
				}
				else if (strValueType == PROP_VALUE_TYPE_TEXT)
				{
					dr["BrowseButton"] = null;
					dr["UnitChoices"] = "";
				}

				// Rebinding raises InitializeRecord for every record again, so the unit cell's
				// editor style follows the new type.
				m_dgProperty.DataSource = null;
				m_dgProperty.DataSource = m_dtProperty.DefaultView;
			}
			m_ModifiedFlag.ModifiedFlagProperty = true;

		}

		/// <summary>
		/// For a new class, its item is removed and the first class in the manager is loaded; for
		/// an existing class, the item's name and all grid data are rebuilt from the stored class,
		/// which only SubmitChange writes to.
		/// </summary>
		void m_btnRevert_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			m_isLoading = true;
			if (CurrentTypeEquipment.Status == ABPDTypes.PersistenceStatus.NEW)
			{
				//set to the first one in the dropdown list. 
				DialogHelper.RemoveItem(m_cbEqClassName, m_currentTE.EquipmentClassID);
				CurrentTypeEquipment = m_eqmManager.TypeEquipments.ElementAt(0).Value;
				// Rebuilding the items leaves no selection, so the next selection has no removed
				// item and the handler loads the first class without asking to save.
				m_isLoading = false;
				InitializeChoices();
				DialogHelper.SetSelectedItem(m_cbEqClassName, m_currentTE.EquipmentClassID);
				m_ModifiedFlag.ModifiedFlagProperty = false;
				return;
			}
			else
			{
				//reset the name in the dropdown list.
				foreach (ComboBoxItem cb in m_cbEqClassName.Items)
				{
					if ((long)cb.Tag == m_currentTE.EquipmentClassID)
					{
						cb.Content = m_currentTE.EquipmentClassName;
						break;
					}
				}

				//If LOAD or CLEAN, revert to the value from the last Update.
				DialogHelper.SetSelectedItem(m_cbEqClassName, m_currentTE.EquipmentClassID);
				InitializeData();
			}

			m_isLoading = false;
			m_CustomFlag.CustomFlagProperty = true;

			m_ModifiedFlag.ModifiedFlagProperty = false;
			m_isLoading = false;
		}

		void m_btnClose_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			this.Close();
		}

		/// <summary>
		/// Saves the current class, then rebuilds both editors and the class list so a new class
		/// shows as a stored one. Setting CustomFlagProperty only raises change events, and Delete
		/// becomes enabled now that the class is no longer NEW.
		/// </summary>
		void m_btnUpdate_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string className = this.m_cbEqClassName.Text.Trim();
			if (!Validate(className))
				return;

			SubmitChange(className);

			InitializeValueType();
			InitializeChoiceComboBoxProvider();
			InitializeChoices();
			DialogHelper.SetSelectedItem(m_cbEqClassName, m_currentTE.EquipmentClassID);
			m_ModifiedFlag.ModifiedFlagProperty = false;
			m_CustomFlag.CustomFlagProperty = false;
		}

		void m_btnDeleteRow_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			// The count is taken before any record is skipped.
			int count = this.m_dgProperty.SelectedItems.Records.Count;
			List<int> indexList = new List<int>();

			foreach (Infragistics.Windows.DataPresenter.DataRecord rec in this.m_dgProperty.SelectedItems.Records)
			{
				//Remove from Choices first. If the property can be deleted, it will never be used.
				ABPDTypes.TypeEquipmentProperty tep = rec.Tag as ABPDTypes.TypeEquipmentProperty;
				if (tep != null)
				{
					ABPDTypes.Equipment pEquip = null;
					// A property used by an equipment of this class is reported and its row kept.
					if (m_eqmManager.IsEquipmentPropertyInClassInUse(CurrentTypeEquipment, tep, out pEquip))
					{
						if (pEquip != null)
						{
							object[] args = new object[2] { tep.PropertyName, pEquip.EquipmentName };
							string strMsg = m_CulHelper.GetFormattedString("CannotDeleteEqClassPropInUsed", args);
							ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
							continue;
						}
					}
				}

				rec.Tag = null;

				string strName = rec.Cells[0].Value.ToString();
				if (!string.IsNullOrEmpty(strName))
				{
					m_sdChoices.Remove(strName);
				}
				indexList.Add(rec.Index);
			}

			// Rows are removed from the highest index down so each removal leaves the lower
			// indexes valid; for selected rows 2 and 5, row 5 goes first.
			indexList.Sort();

			//Revert all of it at first.
			indexList.Reverse();

			foreach (var index in indexList)
			{
				this.m_dtProperty.Rows.RemoveAt(index);
			}

			// Appends one blank row per selected record.
			for (int i = 0; i < count; ++i)
			{
				this.m_dtProperty.Rows.Add(new object[] { null, null, null, null });
			}

			m_ModifiedFlag.ModifiedFlagProperty = true;
		}

		/// <summary>
		/// Deletes only custom classes. A new one is dropped as by Revert; a class with equipment
		/// defined on it is refused. Otherwise, after confirmation, it is removed and submitted at
		/// once, and the first class in the manager becomes current.
		/// </summary>
		void m_btnDelete_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			if (m_currentTE is ABPDTypes.TypeCustomEquipment)
			{
				if (m_currentTE.Status == ABPDTypes.PersistenceStatus.NEW)
				{
					m_btnRevert_Click(null, null);
					return;
				}

				string strMsg = "";
				if (m_eqmManager.IsEquipmentDefindInEquipClass(m_currentTE))
				{
					strMsg = m_CulHelper.GetString("CantDeleteEqType");
					ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
					return;
				}

				strMsg = m_CulHelper.GetString("ConfirmDeleteEquipmentClass");
				if (MessageBox.Show(strMsg, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
				{
					return;
				}
				// Removing the selected item changes the selection, which must not be handled as a
				// user switch.
				m_isLoading = true;

				DialogHelper.RemoveItem(m_cbEqClassName, m_currentTE.EquipmentClassID);
				m_eqmManager.RemoveCustomTypeEquipment(m_currentTE);
				m_eqmManager.SubmitCustomTypeEquipment();
				HasSubmitted = true;
				m_isLoading = false;
				m_ModifiedFlag.ModifiedFlagProperty = false;

				CurrentTypeEquipment = m_eqmManager.TypeEquipments.ElementAt(0).Value;
				DialogHelper.SetSelectedItem(m_cbEqClassName, m_currentTE.EquipmentClassID);

			}
		}

		/// <summary>
		/// Makes a new empty custom class with NEW status, a fresh ID and batch type. It stays out
		/// of the manager until SubmitChange adds it, so it reaches the combo only as the current
		/// class and its data is loaded here, not by the selection handler.
		/// </summary>
		void m_btnNew_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string strName;
			// The name dialog rejects names another class already has, without regard to case.
			bool haveNewName = GetNameFromDlg("", true, out strName);
			if (!haveNewName)
				return;

			if (string.IsNullOrEmpty(strName))
				return;

			ABPDTypes.TypeCustomEquipment newEq = new ABPDTypes.TypeCustomEquipment();
			newEq.Status = ABPDTypes.PersistenceStatus.NEW;
			newEq.EquipmentClassID = MakeID();
			newEq.ProcessType = ABPDTypes.TypeEquipmentProcess.Batch;
			newEq.EquipmentClassName = strName;
			CurrentTypeEquipment = newEq;

			//update to combo box.
			InitializeChoices();
			DialogHelper.SetSelectedItem(m_cbEqClassName, CurrentTypeEquipment.EquipmentClassID);

			InitializeData();
			m_ModifiedFlag.ModifiedFlagProperty = true;
		}

		/// <summary>
		/// Like New, but the new class starts with the categories, process type and properties of
		/// the current class, properties under the same IDs. Custom properties are taken through
		/// TypeCustomEquipmentProperty.Create, other properties as the same objects.
		/// </summary>
		void m_btnNewSameAs_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string strName;
			bool haveNewName = GetNameFromDlg("", true, out strName);
			if (!haveNewName)
				return;

			if (string.IsNullOrEmpty(strName))
				return;

			ABPDTypes.TypeCustomEquipment newEq = new ABPDTypes.TypeCustomEquipment();
			newEq.Status = ABPDTypes.PersistenceStatus.NEW;
			newEq.EquipmentClassID = MakeID();
			foreach (string item in m_currentTE.EquipmentCategories)
			{
				newEq.EquipmentCategories.Add(item);
			}
			newEq.ProcessType = m_currentTE.ProcessType;
			foreach (var item in m_currentTE.Properties)
			{
				ABPDTypes.TypeCustomEquipmentProperty customProp = item.Value as ABPDTypes.TypeCustomEquipmentProperty;
				if (customProp != null)
					newEq.Properties.Add(item.Key, ABPDTypes.TypeCustomEquipmentProperty.Create(item.Value) as ABPDTypes.TypeEquipmentProperty);
				else
					newEq.Properties.Add(item.Key, item.Value);
			}
			newEq.EquipmentClassName = strName;
			CurrentTypeEquipment = newEq;

			//update to combo box.
			InitializeChoices();
			DialogHelper.SetSelectedItem(m_cbEqClassName, CurrentTypeEquipment.EquipmentClassID);

			InitializeData();
			m_ModifiedFlag.ModifiedFlagProperty = true;
		}

		/// <summary>
		/// Lets the user pick properties for the class. Validation runs first because
		/// GetPropertyFromGrid turns every named row into a property object. After the picker
		/// returns, the table is rebuilt from its result as in InitializeData, but type and
		/// categories stay as they are.
		/// </summary>
		void m_btnSelectProperty_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string className = this.m_cbEqClassName.Text.Trim();
			if (!Validate(className))
				return;

			Dictionary<long, ABPDTypes.TypeEquipmentProperty> allDefinedTEP = GetPropertyFromGrid();
			SortedDictionary<string, ABPDTypes.TypeEquipmentProperty> allDefinedTEPName =
				new SortedDictionary<string, ABPDTypes.TypeEquipmentProperty>(BelneLia.BatchPlus.Utility.SortHelper.StringComparer);
			// Rekeys by name; a later property with the same name replaces an earlier one.
			foreach (var item in allDefinedTEP)
			{
				allDefinedTEPName[item.Value.PropertyName] = item.Value;
			}

			//Don't let dlg know about dataset here, it will cause exception for adding new equipment class.
			SelectEquipmentProperties dlg = new SelectEquipmentProperties(this, allDefinedTEPName, m_eqmManager);

			if (!(dlg.ShowDialog() == true))
				return;

			allDefinedTEPName = dlg.Properties;
			if (allDefinedTEPName == null)
				return;

			#region Update datatable from new property
			m_dtProperty.Rows.Clear();
			m_sdChoices.Clear();

			// The picker's dictionary itself becomes the dialog's property store.
			m_sdTEProperty = allDefinedTEPName;

			foreach (var item in m_sdTEProperty)
			{
				AddProperty(item.Value);
			}

			const int allProperty = 250;

			for (int i = 0; i < allProperty; ++i)
			{
				m_dtProperty.Rows.Add(new object[] { });
			}
			m_dgProperty.DataSource = m_dtProperty.DefaultView;
			#endregion Update datatable from new property

			m_ModifiedFlag.ModifiedFlagProperty = true;
		}

		#endregion //Event Handler

		#region  Handling Infragistic DataGrid Buttons
		/// <summary>
		/// Opens the choice list of the active row. Its name must be set, because choices are
		/// stored by name. The list can be changed only for a custom property that the manager does
		/// not report in use; otherwise it is shown read-only.
		/// </summary>
		void buttonInStyle_Click(object sender, RoutedEventArgs e)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			int actRec = DialogHelper.GetActiveRecordIndex(m_dgProperty);

			Infragistics.Windows.DataPresenter.DataRecord rec = this.m_dgProperty.Records[actRec] as Infragistics.Windows.DataPresenter.DataRecord;
			//Can be null, when it is the last empty row.
			if (rec == null)
				return;

			string name = rec.Cells[0].Value.ToString();
			if (string.IsNullOrEmpty(name))
			{
				string strMsg = ResourceKey.GetString("SpecifyEqPropertyName");
				ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
				this.m_dgProperty.Focus();
				return;
			}

			List<string> choices = null;
			m_sdChoices.TryGetValue(name, out choices);

			//if it is in used, TypeEquipment.Status will be OUTDATED, and never save to database.
			//For DataTable, it can't tell which one has been modified. So if it is in use, creat new TypeEquipmentProperty for this cell.
			bool bEditable = true;
			// An untagged row is a property not yet created, so its list stays editable.
			ABPDTypes.TypeEquipmentProperty tep = rec.Tag as ABPDTypes.TypeEquipmentProperty;
			if (tep != null)
			{
				bEditable = tep is ABPDTypes.TypeCustomEquipmentProperty;

				if (choices == null || (choices != null && choices.Count == 0))
				{
					//Only PropertyID include in this function are the drop down list.
					DealWithSpecialPropertyDropdown(tep.PropertyID, choices);
				}

				if (m_eqmManager.IsEquipmentPropertyInUsed(tep.PropertyID))
					bEditable = false;
			}

			PropertyDropdown dlg = new PropertyDropdown(this, PropertyDropdown.DlgType.Equipment, choices, bEditable);

			// A read-only list is never written back, even when the dialog returns true.
			if (dlg.ShowDialog() == true && bEditable)
			{
				//Update all choices.
				m_sdChoices[name] = dlg.Choices;
				m_ModifiedFlag.ModifiedFlagProperty = true;
			}
		}
		#endregion

		#region Helper Functions
		/// <summary>
		/// Compares without regard to case against every class in the manager, deleted ones
		/// included; the name dialog uses it to reject duplicates.
		/// </summary>
		bool IsNameExisted(string strName)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			foreach (var item in m_eqmManager.TypeEquipments)
			{
				if (string.Compare(item.Value.EquipmentClassName, strName, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true and the entered name only when the dialog is confirmed; otherwise newName
		/// stays empty. Rename shows the old name in its message, New a plain prompt.
		/// </summary>
		bool GetNameFromDlg(string oldName, bool isNew, out string newName)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			string strMessage = m_CulHelper.GetString("EnterNewEquipmentClassName");
			string strTitle = null;
			if (isNew)
				strTitle = m_CulHelper.GetString("NewEquipmentClass");
			else
			{
				strTitle = m_CulHelper.GetString("RenameEquipmentClass");
				strMessage = m_CulHelper.GetFormattedString("RenameEquipmentClassMessage", oldName);
			}
			newName = "";

			// The duplicate and empty messages are passed as resource keys, not texts.
			RenameEquipmentDlg dlgRename = new RenameEquipmentDlg(this, oldName, strMessage, strTitle, m_CulHelper);
			dlgRename.FindExistedItem = IsNameExisted;
			dlgRename.DuplicateInputMessage = "SameEquipmentClassNameMsg";
			dlgRename.NULLInputMessage = "NullEquipmentClassNameMsg";

			if (dlgRename.ShowDialog() == true)
			{
				newName = dlgRename.EquipmentName;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false at the first problem, after reporting it and focusing the control to fix.
		/// Only custom or new classes are checked; a predefined class always passes.
		/// </summary>
		bool Validate(string className)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			//Have to do it first. Otherwise, the cell can't be set as the active cell. It always goes back to
			//the first cell. 
			DialogHelper.EndEditMode(m_dgProperty);

			if (m_currentTE is ABPDTypes.TypeCustomEquipment || m_currentTE.Status == ABPDTypes.PersistenceStatus.NEW)
			{
				string strMsg = "";
				string text = className;
				if (string.IsNullOrEmpty(text))
				{
					strMsg = m_CulHelper.GetFormattedString("NoObjectName", "equipment class");
					ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
					this.m_cbEqClassName.Focus();
					return false;
				}

				// Names longer than 50 characters fail, so 50 passes and 51 fails.
				if (text.Length > 50)
				{
					strMsg = ResourceKey.GetFormattedString("EquipmentClassLength", 50);
					ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Major, strMsg, true);
					this.m_btnRename.Focus();
					return false;
				}

				bool bFoundClassName = false;

				//If user is editing for this object, the current one name could be overriden by a new name. 
				//Need to mark that it has been modified, and old one can't be used.

				foreach (var item in m_eqmManager.TypeEquipments)
				{
					// A clash is the same text, case included, on a class with another ID.
					if (text.CompareTo(item.Value.EquipmentClassName) == 0)
					{
						if (m_currentTE.EquipmentClassID != item.Value.EquipmentClassID)
						{
							bFoundClassName = true;
							break;
						}
					}
				}

				// Renaming an existing class must be confirmed; only a new class is rejected for a
				// clash at this step.
				if (!bFoundClassName)
				{
					if (m_currentTE.Status != ABPDTypes.PersistenceStatus.NEW)
					{
						if (text.CompareTo(m_currentTE.EquipmentClassName) == 0)
						{
						}
						else
						{
							strMsg = m_CulHelper.GetFormattedString("RenameObjectQuestion", "Equipment Class");

							if (MessageBox.Show(strMsg, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
							{
								this.m_cbEqClassName.Focus();
								return false;
							}
						}
					}
				}
				else
				{
					if (m_currentTE.Status == ABPDTypes.PersistenceStatus.NEW)
					{
						strMsg = m_CulHelper.GetFormattedString("AlreadyHaveEqClass", text);
						ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
						this.m_cbEqClassName.Text = "";
						this.m_cbEqClassName.Focus();
						return false;
					}
				}

				if (string.IsNullOrEmpty(m_cbEqType.Text.Trim()))
				{
					strMsg = m_CulHelper.GetString("MustSpecifyEqType");
					MessageBox.Show(strMsg);
					m_cbEqType.Focus();
					return false;
				}

				List<string> newProperties = new List<string>();

				// Walks table rows and grid records by the same index; predefined properties and
				// fully blank rows are skipped.
				for (int i = 0; i < m_dtProperty.Rows.Count; ++i)
				{
					Infragistics.Windows.DataPresenter.DataRecord rec = this.m_dgProperty.Records[i] as Infragistics.Windows.DataPresenter.DataRecord;
					if (rec == null)
						continue;

					ABPDTypes.TypeEquipmentProperty tep = rec.Tag as ABPDTypes.TypeEquipmentProperty;
					if (tep != null && !(tep is ABPDTypes.TypeCustomEquipmentProperty))
						continue;

					DataRow dr = m_dtProperty.Rows[i];

					string prop = dr[PropertyNameField] as string;
					string type = dr[PropertyValueTypeField] as string;
					string unit = dr[UnitChoicesField] as string;

					if (string.IsNullOrEmpty(prop) && string.IsNullOrEmpty(type))
					{
						//Property name and value type are both empty, so there's no need to verify it.
						dr[UnitChoicesField] = null;
						continue;
					}
					if (string.IsNullOrEmpty(prop) && !string.IsNullOrEmpty(type))
					{
						strMsg = m_CulHelper.GetString("SpecifyEqPropertyName");
						ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
						this.m_dgProperty.ActiveCell = rec.Cells[PropertyNameField];
						this.m_dgProperty.Focus();
						return false;
					}

					if (prop.Length > 50)
					{
						strMsg = ResourceKey.GetFormattedString("EquipmentPropertyLength", 50);
						ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
						this.m_dgProperty.ActiveCell = rec.Cells[PropertyNameField];
						this.m_dgProperty.Focus();
						return false;
					}

					// Names with special characters are rejected with the message the check
					// returns.
					if (BelneLia.BatchPlus.ApplicationABPD.Project.HasSpecialCharacters(ref prop, out strMsg))
					{
						ErrReport.ErrorReporter.ReportError(Title, ErrReport.ErrorLevel.Minor, strMsg, true);
						this.m_dgProperty.Focus();
						this.m_dgProperty.ActiveCell = rec.Cells[PropertyNameField];
						return false;
					}

					if (!string.IsNullOrEmpty(prop) && string.IsNullOrEmpty(type))
					{
						strMsg = m_CulHelper.GetString("SpecifyEqPropertyType");
						ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
						this.m_dgProperty.Focus();
						this.m_dgProperty.ActiveCell = rec.Cells[PropertyValueTypeField];
						return false;
					}

					//If property is in use and nobody is using the same property name, it is fine. 
					if (tep != null)
					{
						//If it is already existed, will only update.And don't check property name
						if (!m_eqmManager.TypeEquipmentProperties.ContainsKey(tep.PropertyID))
						{
							//Need to check duplicated name.
							foreach (var item in m_eqmManager.TypeEquipmentProperties)
							{
								if (prop.CompareTo(item.Value.PropertyName) == 0)
								{
									strMsg = m_CulHelper.GetFormattedString("AlreadyHaveEqPropertyName", prop);
									ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
									dr[PropertyNameField] = "";
									this.m_dgProperty.Focus();
									this.m_dgProperty.ActiveCell = rec.Cells[PropertyNameField];
									return false;
								}
							}
						}
					}

					// A multiple choice property needs at least one choice stored under its
					// current name.
					if (type.CompareTo(PROP_VALUE_TYPE_MULTIPLE) == 0)
					{
						List<string> choices;
						if (!m_sdChoices.TryGetValue(prop, out choices) || choices.Count == 0)
						{
							strMsg = m_CulHelper.GetFormattedString("SpecifyEqPropertyChoices", prop);
							ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
							this.m_dgProperty.Focus();
							this.m_dgProperty.ActiveCell = rec.Cells["BrowseButton"];
							return false;
						}
					}
					// Names must also be unique among the checked rows, case included.
					if (newProperties.Contains(prop))
					{
						strMsg = m_CulHelper.GetFormattedString("AlreadyHaveEqPropertyName", prop);
						ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Minor, strMsg, true);
						this.m_dgProperty.Focus();
						this.m_dgProperty.ActiveCell = rec.Cells[PropertyNameField];
						return false;
					}
					newProperties.Add(prop);
				}
			}
			return true;
		}

		/// <summary>
		/// Rebuilds the class's category keys from the ticked boxes, reading each box's Tag as an
		/// index into the table for the class's process type. SubmitChange sets ProcessType first
		/// so the index maps to the right table.
		/// </summary>
		void UpdateCategory()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			m_currentTE.EquipmentCategories.Clear();
			foreach (CheckBox cb in m_cbEqCategory.Items)
			{
				if (cb.IsChecked == true)
				{
					int index = (int)cb.Tag;
					if (m_currentTE.ProcessType == ABPDTypes.TypeEquipmentProcess.Batch)
					{
						if (index >= 0 && index < EquipmentClassDlgEtc.BatchEquipmentClass.Length)
							m_currentTE.EquipmentCategories.Add(EquipmentClassDlgEtc.BatchEquipmentClass.ElementAt(index).Key);
					}
					else if (m_currentTE.ProcessType == ABPDTypes.TypeEquipmentProcess.Continuous)
					{
						if (index >= 0 && index < EquipmentClassDlgEtc.ConEquipmentClass.Length)
							m_currentTE.EquipmentCategories.Add(EquipmentClassDlgEtc.ConEquipmentClass.ElementAt(index).Key);
					}
				}
			}

			// Adds the fixed lists: a batch class gets TransferList unless its ID is among the
			// first 28 entries of NonTransID; a continuous class always gets
			// ContinuousEquipmentList, plus the secondary list when its ID is among the first 12
			// entries of SecondryEquipmentID.
			bool isFound = false;
			if (m_currentTE.ProcessType == ABPDTypes.TypeEquipmentProcess.Batch)
			{
				//check for transferable
				for (int i = 0; i < 28; ++i)
				{
					if (m_currentTE.EquipmentClassID == EquipmentClassDlgEtc.NonTransID[i])
					{
						isFound = true;
						break;
					}
				}
				if (!isFound)
					m_currentTE.EquipmentCategories.Add("TransferList");
			}
			else if (m_currentTE.ProcessType == ABPDTypes.TypeEquipmentProcess.Continuous)
			{
				m_currentTE.EquipmentCategories.Add("ContinuousEquipmentList");

				//check for secondry equipment
				for (int i = 0; i < 12; ++i)
				{
					if (m_currentTE.EquipmentClassID == EquipmentClassDlgEtc.SecondryEquipmentID[i])
					{
						isFound = true;
						break;
					}
				}
				if (isFound)
					m_currentTE.EquipmentCategories.Add("ContinuousSecondaryEquipmentList");
			}
			return;
		}

		/// <summary>
		/// Turns the grid into properties keyed by ID. Predefined properties are returned as they
		/// are, once per ID. Every named custom or untagged row is written into its tagged object,
		/// which is created and tagged here if missing, so calling this changes the grid's objects.
		/// </summary>
		Dictionary<long, ABPDTypes.TypeEquipmentProperty> GetPropertyFromGrid()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			#region Collecting Equipment Properties from Grid
			Dictionary<long, ABPDTypes.TypeEquipmentProperty> allDefinedTEP = new Dictionary<long, ABPDTypes.TypeEquipmentProperty>();

			int num = 0;
			foreach (DataRow dr in m_dtProperty.Rows)
			{
				if (num >= this.m_dgProperty.Records.Count)
					break;

				Infragistics.Windows.DataPresenter.DataRecord rec = this.m_dgProperty.Records[num++] as Infragistics.Windows.DataPresenter.DataRecord;
				if (rec == null)
					continue;

				ABPDTypes.TypeEquipmentProperty tep = rec.Tag as ABPDTypes.TypeEquipmentProperty;
				//If use current property, just add it back.
				//tep != null: rows is not last empty row, and is not CustomEquipmentPRoperty
				if (tep != null && !(tep is ABPDTypes.TypeCustomEquipmentProperty))
				{
					if (!allDefinedTEP.ContainsKey(tep.PropertyID))
						allDefinedTEP.Add(tep.PropertyID, tep);
					continue;
				}

				//Define a new one. m_dgProperty only contain Custom Property and new property.
				string prop = dr[PropertyNameField] as string;
				if (!string.IsNullOrEmpty(prop))
				{
					if (tep == null)
					{
						tep = new ABPDTypes.TypeCustomEquipmentProperty();
						tep.PropertyName = prop;
						tep.PropertyID = MakeID();
						rec.Tag = tep;
						// Add throws if the name is already registered.
						m_sdTEProperty.Add(tep.PropertyName, tep);
					}
					else
						tep.PropertyName = prop;

					// IDs of -1 or below 1000 are replaced with a fresh one from MakeID.
					if (tep.PropertyID == -1 || (tep.PropertyID >= 0 && tep.PropertyID < 1000))
					{
						//Each edit will create new one property ID.
						tep.PropertyID = MakeID();
					}

					List<string> choices;
					if (m_sdChoices.TryGetValue(tep.PropertyName, out choices))
					{
						//choise cannot be empty
						if (choices != null)
							tep.Choices = choices;
					}

					string valueType = dr[PropertyValueTypeField] as string;
					string unit = dr[UnitChoicesField] as string;

					// Converts the row's type and unit text into ValidationID and
					// InternalListName.
					GetTypeAndValidateRule(tep, valueType, unit);
					allDefinedTEP.Add(tep.PropertyID, tep);
				}
			}
			#endregion Collecting Equipment Properties from Grid
			return allDefinedTEP;
		}

		/// <summary>
		/// Merges the grid into the class by property ID: IDs missing from the grid are removed,
		/// IDs in both copy the grid's choices, unit, name and validation into the class's object,
		/// and IDs only in the grid are added. Class {10, 20} with grid {20, 30} removes 10,
		/// updates 20 and adds 30.
		/// </summary>
		void UpdateEquipmentClassInMemory()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			Dictionary<long, ABPDTypes.TypeEquipmentProperty> allDefinedTEP = GetPropertyFromGrid();

			//Collect deleted properties
			List<long> deletedKeys = new List<long>();
			foreach (var item in m_currentTE.Properties)
			{
				if (!allDefinedTEP.ContainsKey(item.Key))
				{
					//This has been deleted, and can't be used anymore.
					deletedKeys.Add(item.Key);
				}
				else
				{
					//Update property infor
					ABPDTypes.TypeEquipmentProperty newTep = allDefinedTEP[item.Key];

					item.Value.Choices = newTep.Choices;
					item.Value.InternalListName = newTep.InternalListName;
					item.Value.PropertyName = newTep.PropertyName;
					item.Value.ValidationID = newTep.ValidationID;
				}
			}
			// Removal happens after the loop because a Dictionary cannot be changed while it is
			// enumerated.
			foreach (var pKey in deletedKeys)
				m_currentTE.Properties.Remove(pKey);

			//Add to new properties
			foreach (var item in allDefinedTEP)
			{
				if (!m_currentTE.Properties.ContainsKey(item.Key))
					m_currentTE.Properties.Add(item.Key, item.Value);
			}
		}

		/// <summary>
		/// Writes the dialog into m_currentTE and submits it; a class that is not custom returns
		/// without saving anything.
		/// </summary>
		void SubmitChange(string className)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			if (!(m_currentTE is ABPDTypes.TypeCustomEquipment))
				return;

			string strClassName = className;
			string strType = m_cbEqType.Text.Trim();

			m_currentTE.EquipmentClassName = strClassName;
			// Enum.Parse needs the type combo text to equal an enum name and throws otherwise; the
			// Type items are Batch and Continuous.
			m_currentTE.ProcessType = (ABPDTypes.TypeEquipmentProcess)(Enum.Parse(typeof(ABPDTypes.TypeEquipmentProcess), strType as string));

			//Update categories
			UpdateCategory();

			//Update Properties.
			UpdateEquipmentClassInMemory();

			//All changes are done to m_currentTE in memory. Either new data or old data, it has to set the status to update, so it
			//can be applied onto database.
			m_ModifiedFlag.ModifiedFlagProperty = false;
			// A class already in the manager is marked UPDATED; a new class is added to the
			// manager.
			if (m_eqmManager.TypeEquipments.ContainsKey(m_currentTE.EquipmentClassID))
			{
				m_currentTE.Status = ABPDTypes.PersistenceStatus.UPDATED;

			}
			else
				m_eqmManager.AddCustomTypeEquipment(m_currentTE);

			// Set when the class passed to the constructor is the one saved.
			if (m_predefinedTE != null && m_currentTE.EquipmentClassID == m_predefinedTE.EquipmentClassID)
				IsModifiedPredefinedClass = true;

			m_eqmManager.SubmitCustomTypeEquipment();
			HasSubmitted = true;
		}


		/// <summary>
		/// Turns the type and unit texts into the rules AddProperty reads back. The unit display
		/// text becomes its unit key when found among the first 64 entries, else it is kept as
		/// given. Numeric with no unit gives 7, numeric with "Temperature" gives 4, numeric with
		/// another unit gives 2.
		/// </summary>
		void GetTypeAndValidateRule(ABPDTypes.TypeEquipmentProperty tep, string type, string unit)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			//This is used to update unit in the propertyInformation.
			string unittypeValue = unit;

			//gets the internal name for the unit
			if (!string.IsNullOrEmpty(unit))
			{
				for (int i = 0; i < 64; i++)
				{
					if (unittypeValue.CompareTo(EquipmentClassDlgEtc.UOM[i].Value) == 0)
					{
						unittypeValue = EquipmentClassDlgEtc.UOM[i].Key;
						break;
					}
				}
			}

			tep.InternalListName = unittypeValue;

			if (string.Compare(type, PROP_VALUE_TYPE_MULTIPLE, true) == 0) //Multiple Choices
				tep.ValidationID = 0;
			else if (string.Compare(type, PROP_VALUE_TYPE_TEXT, true) == 0) //Text Value
				tep.ValidationID = 1;
			else
			{
				// 6 stays only when the type is none of the three strings but a unit is set.
				if (string.IsNullOrEmpty(unit))
					tep.ValidationID = 7;
				else
					tep.ValidationID = 6;

				if (string.Compare(type, PROP_VALUE_TYPE_NUMERIC, true) == 0 && !string.IsNullOrEmpty(unit))
				{
					//Numeric has a special one to temperature. 
					if (string.Compare(unit, "Temperature", true) == 0)
					{
						tep.ValidationID = 4;
					}
					else
						tep.ValidationID = 2;
				}
			}
		}

		/// <summary>
		/// Fills an empty list for listed property IDs with materials of construction: those
		/// applying to Wall, or for IDs 88 and 100 those applying to Lining, matched without regard
		/// to case.
		/// </summary>
		void DealWithSpecialPropertyDropdown(long propertyID, List<string> choices)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
			if (choices == null)
				choices = new List<string>();

			//Wall/Lining Choices are now only for predefined equipment classes
			if (choices.Count == 0)
			{
				if (propertyID == 65 ||
					propertyID == 374 ||
					propertyID == 379 ||
					propertyID == 380 ||
					propertyID == 381 ||
					propertyID == 382 ||
					propertyID == 181 ||
					propertyID == 92 ||
					propertyID == 88 ||
					propertyID == 100)
				{
					bool bOuter = true;
					if (propertyID == 88 ||
						propertyID == 100)
					{
						bOuter = false;
					}
					foreach (var mat in m_eqmManager.GetMaterialOfConstruction())
					{
						if (bOuter)
						{
							if (string.Compare(mat.AppliesTo, "Wall", true) == 0)
							{
								choices.Add(mat.MaterialOfConstruction);
							}
						}
						else
						{
							if (string.Compare(mat.AppliesTo, "Lining", true) == 0)
							{
								choices.Add(mat.MaterialOfConstruction);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Joins with a comma and space; "" and "A" give "A", then "A" and "B" give "A, B".
		/// </summary>
		private string GetChoicesString(string old, string add)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			if (string.IsNullOrEmpty(old))
				return add;

			return old + ", " + add;
		}
		/// <summary>
		/// Draws IDs until one is -1 or outside 2 to 999, so 500 is drawn again while 1500 is
		/// returned.
		/// </summary>
		private long MakeID()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			long id = -1;
			do
			{
				id = UniqueID.GetUniqueEquipmentID();
			} while (id != -1 && ((id > 1) && (id < 1000)));
			return id;
		}

		/// <summary>
		/// Swaps a property for a copy made by Create under a new name and fresh ID, moving its
		/// entries in both dictionaries. The caller tags the row with the copy, so the old ID
		/// leaves the grid and UpdateEquipmentClassInMemory drops it from the class. On failure a
		/// major error is reported and null returned.
		/// </summary>
		ABPDTypes.TypeCustomEquipmentProperty ReplaceWithNewProperty(ABPDTypes.TypeEquipmentProperty oldProperty, string newPropertyName)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

			ABPDTypes.TypeCustomEquipmentProperty newProp = ABPDTypes.TypeCustomEquipmentProperty.Create(oldProperty);
			if (newProp != null)
			{
				m_sdChoices.Remove(oldProperty.PropertyName);
				m_sdTEProperty.Remove(oldProperty.PropertyName);

				newProp.PropertyName = newPropertyName;
				newProp.PropertyID = MakeID();

				m_sdTEProperty.Add(newPropertyName, newProp);
				m_sdChoices[newPropertyName] = newProp.Choices;
			}
			else
			{
				string strMsg = ResourceKey.GetFormattedString("FailedCreateNewProperty", newPropertyName);
				ErrReport.ErrorReporter.ReportError(this.Title, ErrReport.ErrorLevel.Major, strMsg, true, true);
			}
			return newProp;
		}
		#endregion Helper Functions

		#region Public Functions and Properties

		public ABPDTypes.TypeEquipment CurrentTypeEquipment
		{
			get
			{
				return m_currentTE;
			}
			set
			{
				// Only a different object is stored, and the custom flag is told so bound controls
				// refresh.
				if (m_currentTE != value)
				{
					m_currentTE = value;
					if (m_CustomFlag != null)
						m_CustomFlag.TypeEquipmentData = m_currentTE;
				}
			}
		}

		/// <summary>
		/// Set by SubmitChange and by Delete; the constructor starts it false.
		/// </summary>
		public bool HasSubmitted
		{
			get;
			private set;
		}
		/// <summary>
		/// True once the class passed to the constructor has been submitted.
		/// </summary>
		public bool IsModifiedPredefinedClass
		{
			get;
			private set;
		}

		public string HelpTopicID {get; set;}

		#endregion Public Functions and Properties

		/// <summary>
		/// CustomFlag
		/// </summary>
		public class CustomFlag : System.ComponentModel.INotifyPropertyChanged
		{
			/// <summary>
			/// Class the two flag properties are computed from.
			/// </summary>
			private ABPDTypes.TypeEquipment m_TE;

			public CustomFlag()
			{
			}

			public ABPDTypes.TypeEquipment TypeEquipmentData
			{
				get
				{
					return m_TE;
				}

				set
				{
					// A new class changes both derived flags, so both notifications are raised.
					if (m_TE != value)
					{
						m_TE = value;
						OnPropertyChanged("CustomFlagProperty");
						OnPropertyChanged("CustomNotNewFlagProperty");
					}
				}
			}

			/// <summary>
			/// True when the class is custom. The setter ignores the value and only raises
			/// notifications, so assigning true or false just refreshes the bindings.
			/// </summary>
			public bool CustomFlagProperty
			{
				get
				{
					return (m_TE is ABPDTypes.TypeCustomEquipment);
				}

				set
				{
					OnPropertyChanged("CustomFlagProperty");
					OnPropertyChanged("CustomNotNewFlagProperty");
				}

			}

			/// <summary>
			/// True for a custom class that is not NEW; Delete is bound to it.
			/// </summary>
			public bool CustomNotNewFlagProperty
			{
				get
				{
					return ((m_TE is ABPDTypes.TypeCustomEquipment) && !(m_TE.Status == Types.PersistenceStatus.NEW));
				}

				set
				{
					OnPropertyChanged("CustomNotNewFlagProperty");
				}

			}


			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

			private void OnPropertyChanged(string info)
			{
				// The handler is copied before the null check so an unsubscribe between check and
				// call cannot leave it null.
				System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new System.ComponentModel.PropertyChangedEventArgs(info));
				}
			}

		}
	}
}
