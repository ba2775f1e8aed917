/*
 * Edits a list of generated components as a grid in which each row holds a pure component, an
 * amount or flow rate, and a unit. The constructor builds a DataTable from the caller's list, pads
 * it with blank rows and binds it to the XamDataGrid. Combo editors offer only the project's pure
 * components and its amount and flow-rate units. Blank rows get the preferred amount unit when
 * their records are initialized, and validation treats such rows as empty. IsInputValid checks for
 * half-filled rows and then for repeated components. UpdateGeneratedPurecomponent copies the
 * non-empty rows back into the list object the caller passed in.
 */
namespace BelneLia.BatchPlus.ResourceDialogs
{
	using System;
	using System.Collections.Generic;
	using System.Data;
using System.Linq;
using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using BelneLia.BatchPlus.ApplicationABPD;
	using ABPDCC = ABPDCodeCoverage;
	using Infragistics.Windows.Editors;
	using BelneLia.BatchPlus.Operations.Configuration;
	using Infragistics.Windows.DataPresenter;
	using BelneLia.BatchPlus.Types;
	using BelneLia.BatchPlus.Types.PercentEmissionDevice;
	using BelneLia.BatchPlus.ErrorReporter;

	/// <summary>
	/// Interaction logic for ECPGenCompDlg.xaml
	/// </summary>
	public partial class ECPGenCompDlg : UserControl
	{
		Project ownerProject = null;
		ABPDProjectNamesLocations m_abpdpnl = null;
		DefaultValuesManager defaultValueManager = null;

		/// <summary>
		/// Backing table for the grid; deletion uses grid record indexes directly as positions in
		/// its Rows.
		/// </summary>
		System.Data.DataTable sourceTable = new DataTable("Generated Component");
		/// <summary>
		/// Minimum row count; a longer list shows all its entries with no blank rows.
		/// </summary>
		readonly static int MAX_ROW = 20;
        private CultureHelper cultureHelper;  

        /// <summary>
        /// Preferred unit for the "Amount" quantity, used to prefill blank rows and to recognise
        /// them as untouched.
        /// </summary>
        string preferUOM = string.Empty;

        /// <summary>
        /// Shared with the caller, who sees what UpdateGeneratedPurecomponent writes; a null
        /// argument is replaced by a new list that the caller does not hold.
        /// </summary>
        List<GeneratedComponent> generatedComponentList = null;

        private const string FIELD_COMPONENT = "component";
        private const string FIELD_AMOUNT_FLOWRATE = "Amount_FlowRate";
        private const string FIELD_UNIT = "unit";
 
		/// <summary>
		/// Sets up controls and event handlers. The public constructor must then set the project
		/// fields before InitialGrid, which reads them.
		/// </summary>
		private ECPGenCompDlg()
		{
			InitializeComponent();
			RegisterEvents();
            this.cultureHelper = new CultureHelper(
                  "BelneLia.BatchPlus.ResourceDialogs.Properties.Resources",
                  typeof(UtilityDlg).Assembly);

		}

        public ECPGenCompDlg(ABPDProjectNamesLocations location, List<GeneratedComponent> componentListArg)
            : this()
        {
            generatedComponentList = componentListArg;

            ownerProject = Project.GetProject(location);
            m_abpdpnl = location;
            defaultValueManager = DefaultValuesManager.GetDefaultValuesManager(location);
            defaultValueManager.NeedUpdateProjectDBSet = true;
            // Loaded before the grid is bound, because record initialization fills empty units
            // with this value.
            preferUOM = this.LoadPreferUOM("Amount");

            if (this.generatedComponentList == null)
            {
                this.generatedComponentList = new List<GeneratedComponent>();
            }
            this.InitialGrid();
        }

		public void UpdateGeneratedPurecomponent()
		{
            // The list is cleared and refilled in grid order, so rows deleted in the grid
            // disappear from it too.
            generatedComponentList.Clear();
			foreach (DataRecord record in dgvGeneratedComponent.Records)
			{
				object objValue1 = record.Cells[FIELD_COMPONENT].Value;
				object objValue2 = record.Cells[FIELD_AMOUNT_FLOWRATE].Value;
                object objValue3 = record.Cells[FIELD_UNIT].Value;
				// A row is kept when it has a component or an amount, so a row holding only the
				// prefilled unit is skipped. IsNULLValue also counts DBNull from empty table cells
				// as empty.
				if (!IsNULLValue(objValue1) || !IsNULLValue(objValue2))
				{
					GeneratedComponent componentTemp = new GeneratedComponent();
					// The as cast leaves Component null when the cell's material is not a
					// PureComponent.
					componentTemp.Component = objValue1 as PureComponent;
					componentTemp.DAmount = Convert.ToDouble(objValue2);
					// StrAmount receives the unit text, not the amount.
					componentTemp.StrAmount = Convert.ToString(objValue3);
                    this.generatedComponentList.Add(componentTemp);
				}
			}
		}

		public bool IsInputValid()
		{
			// Duplicates are checked only once every row is complete, so each call reports at most
			// one error.
			return IsInputCompleted() && !IsInputRepeated();
		}

		#region Grid event

		/// <summary>
		/// Fires for each record, padding rows included, and fills an empty unit with the preferred
		/// one; units that came from the list are kept.
		/// </summary>
		private void dgvGeneratedComponent_InitializeRecord(object sender, Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs e)
		{
			DataRecord record = e.Record as DataRecord;
			if (IsNULLValue(record.Cells[FIELD_UNIT].Value))
			{
				record.Cells[FIELD_UNIT].Value = preferUOM;
			}
		}

		/// <summary>
		/// Delete removes the selected records, or else the active cell's record, then appends the
		/// same number of blank rows so the grid keeps its size.
		/// </summary>
		private void dgvGeneratedComponent_KeyDown(object sender, KeyEventArgs e)
		{
			XamDataGrid grid = sender as XamDataGrid;
			if (e.Key == Key.Delete && grid != null)
			{
				int selectedRecordCount = grid.SelectedItems.Records.Count;
				List<int> rowIndex = new List<int>();
				if (selectedRecordCount > 0)
				{
					foreach (DataRecord record in grid.SelectedItems.Records)
					{
						rowIndex.Add(record.Index);
					}
				}
				else
				{
					if (grid.ActiveCell != null)
					{
						rowIndex.Add(grid.ActiveCell.Record.Index);
					}
				}
				// Removing from the highest index down keeps lower indexes valid. With rows 2 and
				// 5 selected, row 5 goes first and index 2 still names the right row.
				rowIndex.Sort();
				rowIndex.Reverse();
				foreach (int index in rowIndex)
				{
					sourceTable.Rows.RemoveAt(index);
				}
				for (int i = 0; i < rowIndex.Count; i++)
				{
					// The appended rows have no component or amount and get the preferred unit
					// when their records are initialized.
					sourceTable.Rows.Add(new object[2]);
				}
			}
		}

        private void btnViewPurecomponent_Click(object sender, RoutedEventArgs e)
        {
            // The row comes from the first selected record, else the active record, else the first
            // selected cell; -1 means none was found.
            int selectIndex = -1;
            if (this.dgvGeneratedComponent.SelectedItems.Records.Count != 0)
            {
                selectIndex = this.dgvGeneratedComponent.SelectedItems.Records[0].Index;
            }
            else if (this.dgvGeneratedComponent.ActiveRecord != null)
            {
                selectIndex = this.dgvGeneratedComponent.ActiveRecord.Index;
            }
            else if (this.dgvGeneratedComponent.SelectedItems.Cells.Count != 0)
            {
                selectIndex = this.dgvGeneratedComponent.SelectedItems.Cells[0].Record.Index;
            }

            string strMessage = string.Empty;
            string strCaption = string.Empty;
            if (selectIndex != -1)
            {
                // Reads the combo editor hosting this row's component cell to learn its current
                // choice.
                XamComboEditor cbxControl = (CellValuePresenter.FromCell(((this.dgvGeneratedComponent.Records[selectIndex] as DataRecord).Cells[FIELD_COMPONENT])).Editor) as XamComboEditor;
                // With no component chosen, the pure-component dialog opens without a material;
                // otherwise it opens on the chosen material's ID.
                if (cbxControl.SelectedIndex == -1)
                {
                    PureComponentDlg purcomponentDialog = new PureComponentDlg(m_abpdpnl, null, false, false, true);
                    purcomponentDialog.ShowDialog();
                }
                else
                {
                    PureComponent componentCurrent = cbxControl.SelectedItem as PureComponent;
                    PureComponentDlg purcomponentDialog = new PureComponentDlg(m_abpdpnl, null, false, false, true, componentCurrent.MaterialID, new long[] { });
                    purcomponentDialog.ShowDialog();
                }
                // After the dialog closes, the combo's items are reloaded sorted by name, so
                // materials added or renamed there appear in the list.
                ResetMaterialItemProvider(cbxControl.ItemsProvider);
            }
            else
            {
                strCaption = this.cultureHelper.GetString("BatchPlus");
                strMessage = this.cultureHelper.GetString("NULLComponent");
                BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(
                      strCaption,
                      ErrorLevel.ERROR,
                      strMessage);
                return;
            }
            BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError("Batch Plus",ErrorLevel.ERROR, "[Dana] Not finished. Need set the active purecomponent to the cell");

        }

		#endregion

		#region Private Methods

		private void RegisterEvents()
		{
			this.dgvGeneratedComponent.InitializeRecord +=new EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs>(dgvGeneratedComponent_InitializeRecord);
			this.dgvGeneratedComponent.KeyDown += new KeyEventHandler(dgvGeneratedComponent_KeyDown);
            btnViewPurecomponent.Click += new RoutedEventHandler(btnViewPurecomponent_Click);
		}

		/// <summary>
		/// Must run after ownerProject and m_abpdpnl are set, because the material and unit lists
		/// come from them.
		/// </summary>
		private void InitialGrid()
		{
			List<MaterialBase> materialList = GetPurecomponentList();
			// The component combo starts with pure components in the material dictionary's order;
			// ResetMaterialItemProvider later sorts them by name.
			dgvGeneratedComponent.FieldLayouts[0].Fields[FIELD_COMPONENT].Settings.EditorStyle = CreateComboBoxStyle(materialList);
			dgvGeneratedComponent.FieldLayouts[0].Fields[FIELD_COMPONENT].Settings.EditorType = typeof(XamComboEditor);
			
			List<string> uomList = new List<string>();
			uomList.AddRange(LoadUOMList("Amount"));
			// Amount units and flow-rate units share one sorted list, because the same column
			// holds either kind of value.
			uomList.AddRange(LoadUOMList("Flow Rate"));
			uomList.Sort(BelneLia.BatchPlus.Utility.SortHelper.Compare);
			dgvGeneratedComponent.FieldLayouts[0].Fields[FIELD_UNIT].Settings.EditorStyle = CreateComboBoxStyle(uomList);
			dgvGeneratedComponent.FieldLayouts[0].Fields[FIELD_UNIT].Settings.EditorType = typeof(XamComboEditor);

			// Columns are added before rows so each row's values line up as component, amount and
			// unit; the unit column defaults to string.
			sourceTable.Columns.Add(FIELD_COMPONENT, typeof(MaterialBase));
			sourceTable.Columns.Add(FIELD_AMOUNT_FLOWRATE, typeof(Double));
			sourceTable.Columns.Add(FIELD_UNIT);

            foreach (GeneratedComponent component in this.generatedComponentList)
			{
				this.sourceTable.Rows.Add(new object[] 
				{ 
					component.Component,
                    component.DAmount,
                    component.StrAmount
				});
			}

            // Pads the table to MAX_ROW rows: with 3 components in the list, 17 blank rows follow.
            for (int count = this.generatedComponentList.Count; count < MAX_ROW; ++count)
			{
				sourceTable.Rows.Add(new object[3]);
			}

			// Bound last, once the table has its columns and rows.
			dgvGeneratedComponent.DataSource = sourceTable.DefaultView;
		}

		/// <summary>
		/// Builds a style that hands the combo editors of a column the given items through
		/// ItemsProviderProperty.
		/// </summary>
		private Style CreateComboBoxStyle(List<string> itemList)
		{
			Style styleResult = new Style(typeof(XamComboEditor));
			ComboBoxItemsProvider editorResourceProvider = new ComboBoxItemsProvider();
			if (itemList != null)
			{
				foreach (string item in itemList)
				{
					editorResourceProvider.Items.Add(item);
				}
			}
			Setter setValue = new Setter(Infragistics.Windows.Editors.XamComboEditor.ItemsProviderProperty, editorResourceProvider);
			styleResult.Setters.Add(setValue);
			return styleResult;
		}

		private Style CreateComboBoxStyle(List<MaterialBase> itemList)
		{
			Style styleResult = new Style(typeof(XamComboEditor));
			ComboBoxItemsProvider editorResourceProvider = new ComboBoxItemsProvider();
			if (itemList != null)
			{
				foreach (MaterialBase item in itemList)
				{
					editorResourceProvider.Items.Add(item);
				}
			}
            Setter setValue = new Setter(Infragistics.Windows.Editors.XamComboEditor.ItemsProviderProperty, editorResourceProvider);
			styleResult.Setters.Add(setValue);
			return styleResult;
		}

		private List<MaterialBase> GetPurecomponentList()
		{
			List<MaterialBase> MaterialList = new List<MaterialBase>();

			foreach (KeyValuePair<long, MaterialBase> keyValue in this.ownerProject.MaterialManager.Materials)
			{
				MaterialBase material = keyValue.Value;
				// Only pure components are offered; other material types are filtered out.
				if (material.MaterialTypeID ==(int)BelneLia.BatchPlusTypesSimple.MaterialTypeIDDefinition.PURE_COMPONENT)
				{
					MaterialList.Add(material);
				}
			}

			return MaterialList;
		}

		private List<string> LoadUOMList(string UOMName)
		{
		  return DialogHelper.LoadUOMList(m_abpdpnl, ownerProject.StepIDCurrent, UOMName);
		}

		private string LoadPreferUOM(string UOMName)
		{
		  return DialogHelper.LoadPreferUOM(UOMName, defaultValueManager);
		}

		/// <summary>
		/// Uses the same filter as GetPurecomponentList but sorts by MaterialNameComparer; it
		/// serves the combo refresh.
		/// </summary>
		private List<MaterialBase> GetPureComponentList()
		{
			List<MaterialBase> MaterialList = new List<MaterialBase>();
			foreach (KeyValuePair<long, MaterialBase> keyValue in this.ownerProject.MaterialManager.Materials)
			{
				MaterialBase material = keyValue.Value;
				if (material.MaterialTypeID == (int)BelneLia.BatchPlusTypesSimple.MaterialTypeIDDefinition.PURE_COMPONENT)
				{
					MaterialList.Add(material);
				}
			}
			MaterialList.Sort(MaterialNameComparer.GetSingleton());
			return MaterialList;
		}

		private void ResetMaterialItemProvider(ComboBoxItemsProvider itemProvider)
		{
			// Cleared first so repeated refreshes do not duplicate items.
			itemProvider.Items.Clear();
			List<MaterialBase> materialList = this.GetPureComponentList();
			foreach (MaterialBase material in materialList)
			{
				itemProvider.Items.Add(material);
			}
		}


		#endregion

		#region Validation

		private bool IsNULLValue(object valueObject)
		{
			// Covers null, empty strings and DBNull, whose text is empty. A numeric 0 is not
			// empty, since its text is "0".
			return valueObject == null || string.IsNullOrEmpty(valueObject.ToString());
		}

		/// <summary>
		/// A null default matches only null; otherwise Equals decides, so for the unit, a string
		/// equal to preferUOM counts as the default.
		/// </summary>
		private bool IsDefaultValue(object actualValue, object defaultValue)
		{
			if (defaultValue == null)
			{
				return actualValue == null;
			}

			return defaultValue.Equals(actualValue);
		}

		private bool IsInputCompleted()
		{
			bool cmpIsValid = true;
			foreach (DataRecord record in dgvGeneratedComponent.Records)
			{
				object objValue1 = record.Cells[FIELD_COMPONENT].Value;
				object objValue2 = record.Cells[FIELD_AMOUNT_FLOWRATE].Value;
				object objValue3 = record.Cells[FIELD_UNIT].Value;
				// A row fails when any field is empty but the row is not blank, where blank means
				// no component, no amount and a unit still equal to preferUOM. So a row with a
				// component and no amount fails, and so does a row whose only change is a
				// different unit.
				if ((IsNULLValue(objValue1) || IsNULLValue(objValue2) || IsNULLValue(objValue3)) && ((!IsNULLValue(objValue1) || !IsNULLValue(objValue2) || !IsDefaultValue(objValue3, preferUOM))))
				{
					string errorCaption = this.cultureHelper.GetString("MaterialDialog");
					// Row numbers in messages are one-based.
					string errorMessage = this.cultureHelper.GetFormattedString("ComponentDataNotFinished", record.Index + 1);
					if (IsNULLValue(objValue1))
					{
						CellValuePresenter.FromCell(record.Cells[FIELD_COMPONENT]).Focus();
					}
					// When both cells are empty, this later call leaves focus on the amount cell.
					if (IsNULLValue(objValue2))
					{
						CellValuePresenter.FromCell(record.Cells[FIELD_AMOUNT_FLOWRATE]).Focus();
					}
                    BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(errorCaption, ErrorLevel.ERROR, errorMessage);
					cmpIsValid = false;
					// Stops at the first incomplete row.
					break;
				}
			}
			return cmpIsValid;
		}

		private bool IsInputRepeated()
		{
			bool cmpIsValid = false;
			// The outer loop ends once a duplicate is found, at the same time as the inner loop
			// breaks.
			for (int i = 0; i < dgvGeneratedComponent.Records.Count && !cmpIsValid; i++)
			{
				DataRecord firstRecord = dgvGeneratedComponent.Records[i] as DataRecord;
				object objValue1 = firstRecord.Cells[FIELD_COMPONENT].Value;
				for (int j = i + 1; j < dgvGeneratedComponent.Records.Count; j++)
				{
					DataRecord secondRecord = dgvGeneratedComponent.Records[j] as DataRecord;
					object objectValue = secondRecord.Cells[FIELD_COMPONENT].Value;
					// Pairs where both cells are empty are skipped, so blank padding rows never
					// count as duplicates.
					if (!IsNULLValue(objValue1) || !IsNULLValue(objectValue))
					{
						// The comparison uses == on object, so two cells match only when they
						// reference the same instance.
						if (objectValue == objValue1)
						{
							string errorCaption = this.cultureHelper.GetString("MaterialDialog");
                            // Both row numbers are one-based, and focus moves to the later row's
                            // component cell.
                            string errorMessage = this.cultureHelper.GetFormattedString("ComponentDataDuplicate", firstRecord.Index + 1, secondRecord.Index + 1);
                            BelneLia.BatchPlus.ErrorReporter.ErrorReporter.ReportError(errorCaption, ErrorLevel.ERROR, errorMessage);
							CellValuePresenter.FromCell(secondRecord.Cells[FIELD_COMPONENT]).Focus();
							cmpIsValid = true;
							break;
						}
					}
				}
			}
			return cmpIsValid;
		}

		#endregion

	}
}
