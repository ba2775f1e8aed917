/*
 * Edits a percent emission device through two grids, one pairing pure components with control
 * efficiencies and one pairing categories with efficiencies. An embedded generated-component
 * editor sits in a group box. Each grid is bound to a DataTable that is padded with blank rows up
 * to MAX_ROW, and the Delete key swaps removed rows for blank ones so the row count stays the
 * same. OK first validates the embedded editor, then checks each grid for half-filled and
 * duplicate rows. Only after all checks pass does it commit, clearing the device's two efficiency
 * lists and rebuilding them from the non-empty rows. Cancel closes without touching those lists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ErrorReporter;
using System.Data;
using Infragistics.Windows.Editors;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This dialog is used for Percent emssion device configuration.
    /// </summary>
	public partial class PercentEmissionCtrlDeviceDlg : Window
	{
		#region Private variables
		/// <summary>
		/// The device is edited in place; its efficiency lists are overwritten only when OK passes
		/// validation.
		/// </summary>
		private PercentEmissionDevice emissionDevice;
		private Project ownerProject;
		ABPDProjectNamesLocations m_abpdpnl;
		ECPGenCompDlg generatedComponentDlg;
		/// <summary>
		/// Columns are added in the Initial...Grid methods; the column names must match the grid
		/// field names used through the FIELD_ constants.
		/// </summary>
		DataTable componentEfficiencyTable = new DataTable("componentEfficiency");
		DataTable categoryEfficientTable = new DataTable("categoryEfficiency");
        

		private CultureHelper cultureHelper;
        /// <summary>
        /// Each grid is padded with blank rows up to this count; for example, 3 stored entries get
        /// 17 blank rows. A device holding more than 20 entries gets no padding, and all of its
        /// entries are still shown.
        /// </summary>
        const int MAX_ROW = 20 ;
		const string FIELD_SEQUENCE = "sequence";
		const string FIELD_COMPONENT = "component";
		const string FIELD_EFFICIENCY = "efficiency";
		const string FIELD_CATEGORY = "category";
		#endregion

		#region Constructor

		#endregion

		#region Constructor
        /// <summary>
        /// Every public construction chains through here, so controls exist and handlers are
        /// registered before any grid is initialised.
        /// </summary>
        private PercentEmissionCtrlDeviceDlg()
        {
            InitializeComponent();
            RegisterEvents();
            cultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(UtilityDlg).Assembly);
            
        }
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="location">Runtime path or manager path</param>
		/// <param name="emissionDeviceArg"></param>
		public PercentEmissionCtrlDeviceDlg(ABPDProjectNamesLocations location, PercentEmissionDevice emissionDeviceArg)
			: this()
		{
            // The project must be set before the grids are built, because the pure-component list
            // and the category list are both read from it.
            ownerProject = Project.GetProject(location);
            m_abpdpnl = location;
			emissionDevice = emissionDeviceArg;

            InitialComponentEfficiencyGrid();
            InitialCategoryEfficiencyGrid();
            // The generated-component editor receives the device's list directly, and OK commits
            // through it before the efficiency data.
            generatedComponentDlg = new ECPGenCompDlg(location, emissionDevice.GeneratedComponentLst);
            grbGeneratedComponent.Content = generatedComponentDlg;
        }

		#endregion

        #region Public Properties

        /// <summary>
        /// IsChecked is nullable for a three-state check box; the indeterminate state reads as
        /// false.
        /// </summary>
        public bool IsMulitpleUse
        {
            get
            {
                if (!checkBoxMultipleUse.IsChecked.HasValue)
                {
                    return false ;
                }
                return checkBoxMultipleUse.IsChecked.Value;
            }
        }

        #endregion
        #region private functions
        /// <summary>
        /// The embedded editor is validated first, and the || short-circuits, so the grid checks
        /// and their warnings run only when it passes. Nothing is written unless both validations
        /// pass.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			if (!generatedComponentDlg.IsInputValid() || !IsInputValid())
			{
				return;
			}

            generatedComponentDlg.UpdateGeneratedPurecomponent() ;
            UpdateEfficiencyData();

            this.Close();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The target row is taken from the first selected record, else the active record, else the
		/// record of the first selected cell; it stays -1 when none applies.
		/// </summary>
		private void btnViewPurecomponent_Click(object sender, RoutedEventArgs e)
		{
            int activeRecordIndex = -1;
            if (dgvComponentEfficiency.SelectedItems.Records.Count != 0)
            {
                activeRecordIndex = dgvComponentEfficiency.SelectedItems.Records[0].Index;
            }            
            else if (dgvComponentEfficiency.ActiveRecord != null)
            {
                activeRecordIndex = dgvComponentEfficiency.ActiveRecord.Index;
            }
            else if (dgvComponentEfficiency.SelectedItems.Cells.Count != 0)
            {
                activeRecordIndex = dgvComponentEfficiency.SelectedItems.Cells[0].Record.Index;
            }

            string name = String.Empty;
            string title = String.Empty;
            if (activeRecordIndex != -1)
            {
                DataRecord dataRecord = dgvComponentEfficiency.Records[activeRecordIndex] as DataRecord;
                XamComboEditor editor = CellValuePresenter.FromCell(dataRecord.Cells[FIELD_COMPONENT]).Editor as XamComboEditor;
                // With no component chosen in the row, the pure component dialog opens with no
                // material; otherwise it opens on the selected material's ID.
                if (editor.SelectedIndex == -1)
                {
                    PureComponentDlg pureComponentDlg = new PureComponentDlg(m_abpdpnl, null, false, false, true);
                    pureComponentDlg.ShowDialog();
                }
                else
                {
                    PureComponent currentPurecomponent = editor.SelectedItem as PureComponent;
                    PureComponentDlg pureComponentDlg = new PureComponentDlg(m_abpdpnl, null, false, false, true, currentPurecomponent.MaterialID, new long[0]);
                    pureComponentDlg.ShowDialog();
                }
                // The combo's provider is refilled after the dialog closes, so components created
                // or renamed there become selectable.
                ResetMaterialItemProvider(editor.ItemsProvider);
            }
            else
            {
                //Get the dll name from the message table
                name = cultureHelper.GetString("BatchPlus");
                //Get the title from the message table
                title = cultureHelper.GetString("NULLComponent");
                // With no target row, a warning built from resource strings is shown and nothing
                // else happens.
                ErrorReporter.ErrorReporter.ReportError(name, ErrorLevel.Warning, title, true, false, false);
                return;
            }

            ErrorReporter.ErrorReporter.ReportError("Batch Plus", ErrorLevel.Warning, "[Morgan] Not finished. Need set the active purecomponent to the cell", true, false, false);
		}

        private void dgvCatergory_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            string fieldName = e.Cell.Field.Name;
            switch (fieldName)
            {
                case FIELD_COMPONENT:
                    {
                        break;
                    }
                case FIELD_EFFICIENCY:
                    {
                        break;
                    }
            }
        }

        private void dgvComponentEfficiency_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            string fieldName = e.Cell.Field.Name;
            switch (fieldName)
            {
                case FIELD_COMPONENT:
                    {
                        break;
                    }
                case FIELD_EFFICIENCY:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// One handler serves both grids and reacts only to the Delete key.
        /// </summary>
        private void dataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            XamDataGrid dataGrid = sender as XamDataGrid;
            if (e.Key != Key.Delete || dataGrid == null)
            {
                return;
            }

            // The table is picked by comparing the sender with each grid, so a grid other than
            // these two leaves dataTable null.
            DataTable dataTable = null;
            if (dataGrid == dgvComponentEfficiency)
            {
                dataTable = componentEfficiencyTable;
            }
            if (dataGrid == dgvCategory)
            {
                dataTable = categoryEfficientTable;
            }

            // Selected records take precedence; with none selected, only the row of the active
            // cell is removed.
            int selectedItemCount = dataGrid.SelectedItems.Records.Count;
            List <int> selectedIndex = new List<int>() ;
            if (selectedItemCount > 0)
            {
                foreach (DataRecord record in dataGrid.SelectedItems.Records)
                {
                    selectedIndex.Add(record.Index);
                }
 
            }
            else if (dataGrid.ActiveCell != null)
            {
                selectedIndex.Add(dataGrid.ActiveCell.Record.Index) ;
            }
       
            // Indexes are removed highest first so each removal does not shift rows still waiting
            // to go. For {2,5}, row 5 goes and then row 2; in ascending order the second removal
            // would hit what was row 6.
            selectedIndex.Sort() ;
            selectedIndex.Reverse() ;
            foreach (int index in selectedIndex)
            {
                dataTable.Rows.RemoveAt(index);
            }

            // One blank row is appended for each removed row, so a 20-row grid stays at 20 rows.
            for (int i = 0; i < selectedIndex.Count; i++)
            {
                dataTable.Rows.Add(new object[] { null, null }); ;
            }
           
        }

        private void RegisterEvents()
        {
            this.dgvComponentEfficiency.KeyDown += new KeyEventHandler(dataGrid_KeyDown);
            this.dgvCategory.KeyDown += new KeyEventHandler(dataGrid_KeyDown);
            this.btnViewPurecomponent.Click += new RoutedEventHandler(btnViewPurecomponent_Click);
            this.btnOK.Click+=new RoutedEventHandler(btnOK_Click);
            this.btnCancel.Click += new RoutedEventHandler(btnCancel_Click);

        }

        /// <summary>
        /// Each string becomes an item used as both value and display text; a null list yields an
        /// empty provider.
        /// </summary>
        private Style CreateComboBoxStyle(List<string> itemList)
        {
            Style style = new Style(typeof(XamComboEditor));

            // Create an items provider with tabulated data...
            ComboBoxItemsProvider itemsProvider = new ComboBoxItemsProvider();
            if (itemList != null)
            {
                foreach (string name in itemList)
                {
                    ComboBoxDataItem item = new ComboBoxDataItem(name, name);
                    itemsProvider.Items.Add(item);
                }
            }

            // Build a Setter to set the ItemsProvider property of the combo-box editor...
            Setter setter = new Setter(XamComboEditor.ItemsProviderProperty, itemsProvider);

            // Add the setter to a style for this target type (XamComboEditor).
            style.Setters.Add(setter);
            return style;
        }


        /// <summary>
        /// Material objects themselves are added as items, which is why a component cell's value
        /// can later be cast back to a material.
        /// </summary>
        private Style CreateComboBoxStyle(List<MaterialBase> itemList)
        {
            Style style = new Style(typeof(XamComboEditor));

            // Create an items provider with tabulated data...
            ComboBoxItemsProvider itemsProvider = new ComboBoxItemsProvider();
            if (itemList != null)
            {
                foreach (MaterialBase item in itemList)
                {
                    itemsProvider.Items.Add(item);
                }
            }

            // Build a Setter to set the ItemsProvider property of the combo-box editor...
            Setter setter = new Setter(XamComboEditor.ItemsProviderProperty, itemsProvider);

             // Add the setter to a style for this target type (XamComboEditor).
            style.Setters.Add(setter);
            return style;
        }

        /// <summary>
        /// Keeps materials whose MaterialTypeID equals the PureComponent type and sorts them with
        /// the name comparer; each call builds a new list.
        /// </summary>
        private List<MaterialBase> GetPureComponentList()
        {
            List<MaterialBase> pureComponentList = new List<MaterialBase>();
            foreach (KeyValuePair<long, MaterialBase> mkp in this.ownerProject.MaterialManager.Materials)
            {
                MaterialBase material = mkp.Value;
                if (material.MaterialTypeID == (int)MaterialType.PureComponent)
                {
                    pureComponentList.Add(material);
                }
            }

            pureComponentList.Sort(MaterialNameComparer.GetSingleton());

            return pureComponentList;
        }

        /// <summary>
        /// Reset the material item provider
        /// </summary>
        /// <param name="itemProvider"></param>
        private void ResetMaterialItemProvider(ComboBoxItemsProvider itemProvider)
        {
            itemProvider.Items.Clear();
            List<MaterialBase> pureComponentList = GetPureComponentList() ;
            foreach (MaterialBase material in pureComponentList)
            {
                itemProvider.Items.Add(material);
            }
        }

		/// <summary>
		/// The component editor is a combo over pure components and the efficiency editor is a text
		/// editor. The table gets a MaterialBase column and a double column, stored entries are
		/// loaded in order, and blank rows are appended up to MAX_ROW.
		/// </summary>
		private void InitialComponentEfficiencyGrid()
		{
			// Configure cell types
            List<MaterialBase> pureComponentList = GetPureComponentList() ;
            dgvComponentEfficiency.FieldLayouts[0].Fields[FIELD_COMPONENT].Settings.EditorStyle = CreateComboBoxStyle(pureComponentList);
			dgvComponentEfficiency.FieldLayouts[0].Fields[FIELD_COMPONENT].Settings.EditorType = typeof(XamComboEditor);
			
			dgvComponentEfficiency.FieldLayouts[0].Fields[FIELD_EFFICIENCY].Settings.EditorType = typeof(XamTextEditor);

			componentEfficiencyTable.Columns.Add(FIELD_COMPONENT, typeof(MaterialBase));
			componentEfficiencyTable.Columns.Add(FIELD_EFFICIENCY, typeof(double));
			dgvComponentEfficiency.DataSource = componentEfficiencyTable.DefaultView;

			//
			// init values
			//
			for (int i = 0; i < emissionDevice.ComponentEfficiencyList.Count; i++)
			{
				MaterialBase component = emissionDevice.ComponentEfficiencyList[i].Component;
                double efficiency = emissionDevice.ComponentEfficiencyList[i].ControlEfficiency;
				componentEfficiencyTable.Rows.Add(new object[] { component, efficiency });
			}

            for (int i = emissionDevice.ComponentEfficiencyList.Count; i < MAX_ROW; i++)
            {
                componentEfficiencyTable.Rows.Add(new object[2]);
            }
		}

		/// <summary>
		/// Mirrors the component grid, except the combo lists the material manager's category names
		/// as plain strings.
		/// </summary>
		private void InitialCategoryEfficiencyGrid()
		{
			categoryEfficientTable.Columns.Add(FIELD_CATEGORY, typeof(string));
			categoryEfficientTable.Columns.Add(FIELD_EFFICIENCY, typeof(double));
			dgvCategory.DataSource = categoryEfficientTable.DefaultView;
            

			List<string> categoryList = this.ownerProject.MaterialManager.Catergories;
			dgvCategory.FieldLayouts[0].Fields[FIELD_CATEGORY].Settings.EditorStyle = CreateComboBoxStyle(categoryList);
			dgvCategory.FieldLayouts[0].Fields[FIELD_CATEGORY].Settings.EditorType = typeof(XamComboEditor);
			dgvCategory.FieldLayouts[0].Fields[FIELD_EFFICIENCY].Settings.EditorType = typeof(XamTextEditor);

			foreach (PercentEmissionDevice.CategoryEfficiency category in emissionDevice.CategoryEfficiencyLst)
			{
				categoryEfficientTable.Rows.Add(new object[] {category.CategoryName, category.ControlEfficiency});
			}

            for (int i = emissionDevice.CategoryEfficiencyLst.Count; i < MAX_ROW; i++)
            {
                categoryEfficientTable.Rows.Add(new object[2]);
            }
		}

		private bool IsNULLValue(object valueObject)
		{
			// Blank padded rows hold DBNull.Value, whose ToString() is an empty string, so those
			// cells count as empty here as well as null ones.
			return valueObject == null || String.IsNullOrEmpty(valueObject.ToString());
		}

        /// <summary>
        /// A row with both cells empty is skipped, and a row with both filled passes. At the first
        /// row with exactly one cell filled, a warning with the 1-based row number is shown, the
        /// missing cell gets focus, and the scan stops. For example, record index 4 with only an
        /// efficiency reports row 5 and focuses the first column.
        /// </summary>
        private bool IsDataGridInuptCompleted(XamDataGrid dataGrid, string errorKey, string firstFieldName)
         {
            bool isCompleted = true;
            foreach (DataRecord record in dataGrid.Records)
            {
				object componentObject = record.Cells[firstFieldName].Value;
				object efficiencyObject = record.Cells[FIELD_EFFICIENCY].Value;
                if (IsNULLValue(componentObject) && IsNULLValue(efficiencyObject))
                {
                    continue;
                }

				if (IsNULLValue(componentObject) || IsNULLValue(efficiencyObject))
				{
					//Get the dll name from the message table
					string dllName = cultureHelper.GetString("MaterialDialog");
					// Format the value from the message table.
					string errorMessage = cultureHelper.GetFormattedString(errorKey, record.Index + 1);

					if (IsNULLValue(componentObject) && !IsNULLValue(efficiencyObject))
					{

						errorMessage = cultureHelper.GetFormattedString(errorKey, record.Index + 1);
						ErrorReporter.ErrorReporter.ReportError(dllName, ErrorLevel.Warning, errorMessage, true, false, false);
						isCompleted = false;

						CellValuePresenter.FromCell(record.Cells[firstFieldName]).Focus();
						break;
					}
					else if (!IsNULLValue(componentObject) && IsNULLValue(efficiencyObject))
					{
						ErrorReporter.ErrorReporter.ReportError(dllName, ErrorLevel.Warning, errorMessage, true, false, false);
						isCompleted = false;

						CellValuePresenter.FromCell(record.Cells[FIELD_EFFICIENCY]).Focus();
						break;
					}

				}


            }
            return isCompleted;
        }

        /// <summary>
        /// Every pair of rows is compared on the first column only, with pairs where both cells are
        /// empty skipped. The inner loop stops at a row's first duplicate but the outer loop
        /// continues, so rows 1, 3 and 5 holding the same value give two warnings: 1 with 3, then 3
        /// with 5.
        /// </summary>
        private bool IsDataGridInputRepeat(XamDataGrid dataGrid, string errorKey, string firstFieldName)
        {
            bool isRepeat = false;

            for (int i = 0; i < dataGrid.Records.Count; i++)
            {
                DataRecord record = dataGrid.Records[i] as DataRecord ; ;
                object componentObject = record.Cells[firstFieldName].Value;

                for (int j = i + 1; j < dataGrid.Records.Count; j++)
                {
                    DataRecord checkRecord = dataGrid.Records[j] as DataRecord;
                    object checkObject = checkRecord.Cells[firstFieldName].Value;


                    if (IsNULLValue(componentObject) && IsNULLValue(checkObject))
                    {
                        continue;
                    }

                    // Values are compared by value, so two cells are duplicates when they hold
                    // equal objects.
                    if (object.Equals(checkObject, componentObject))
                    {
                        //Get the dll name from the message table
                        string dllName = cultureHelper.GetString("MaterialDialog");
                        // Format the value from the message table.
                        string errorMessage = cultureHelper.GetFormattedString(errorKey, record.Index + 1, checkRecord.Index + 1);
                        ErrorReporter.ErrorReporter.ReportError(dllName, ErrorLevel.Warning, errorMessage, true, false, false);
                        CellValuePresenter.FromCell(checkRecord.Cells[firstFieldName]).Focus();
                        isRepeat = true;
                        break;

                    }
 
                }

                
            }
            return isRepeat ;

        }

        private bool IsCategoryEfficiencyRepeat()
        {
            bool isRepeat = false;
            return isRepeat;
        }

        /// <summary>
        /// The component grid is checked before the category grid, and completeness before
        /// duplicates. Because of the short-circuits, the first failing check ends validation and
        /// later checks do not run.
        /// </summary>
        private bool IsInputValid()
        {
 			//
			// Check completed for datagrid input
			//
			if (!IsDataGridInuptCompleted(dgvComponentEfficiency, "ComponentDataNotFinished", FIELD_COMPONENT) ||
				IsDataGridInputRepeat(dgvComponentEfficiency, "ComponentDataDuplicate", FIELD_COMPONENT))
			{
				return false;
			}


			if (!IsDataGridInuptCompleted(dgvCategory, "CategoryDataNotFinished", FIELD_CATEGORY) ||
				IsDataGridInputRepeat(dgvCategory, "CategoryDataDuplicate", FIELD_CATEGORY))
			{
				return false;
			}

			return true;
        }

        private void UpdateEfficiencyData()
        {
            emissionDevice.CategoryEfficiencyLst.Clear();
            emissionDevice.ComponentEfficiencyList.Clear();

            //
            // Update efficiency data for component list
            //
            foreach (DataRecord record in dgvComponentEfficiency.Records)
            {
                object componentObject = record.Cells[FIELD_COMPONENT].Value;
                object efficiencyObject = record.Cells[FIELD_EFFICIENCY].Value;
                if (IsNULLValue(componentObject) && IsNULLValue(efficiencyObject))
                {
                    continue;
                }

                PercentEmissionDevice.ComponentEfficiency componentEfficiency = new PercentEmissionDevice.ComponentEfficiency();
                // The as cast yields null if the cell holds a material that is not a
                // PureComponent.
                componentEfficiency.Component = componentObject as PureComponent;
                componentEfficiency.ControlEfficiency = Convert.ToDouble(efficiencyObject);
                emissionDevice.ComponentEfficiencyList.Add(componentEfficiency);
            }

            //
            //Update efficiency data for category
            //
            foreach (DataRecord record in dgvCategory.Records)
            {
                object categoryObject = record.Cells[FIELD_CATEGORY].Value;
                object efficiencyObject = record.Cells[FIELD_EFFICIENCY].Value;
                if (IsNULLValue(categoryObject) && IsNULLValue(efficiencyObject))
                {
                    continue;
                }

                PercentEmissionDevice.CategoryEfficiency categoryEfficiency = new PercentEmissionDevice.CategoryEfficiency();
                // Category cells hold plain strings from the combo's items, so this cast gives the
                // category name.
                categoryEfficiency.CategoryName = categoryObject as String;
                categoryEfficiency.ControlEfficiency = Convert.ToDouble(efficiencyObject);
                emissionDevice.CategoryEfficiencyLst.Add(categoryEfficiency);
            }
        }

		#endregion
	}
}
