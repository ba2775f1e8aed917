/*
 * Implements a WPF dialog for browsing, creating, copying, renaming, editing, deleting and
 * importing the cell materials of one project. Each cell has plain text properties, value-and-unit
 * properties and a composition grid. The constructor builds the control-to-property mappings,
 * fills the cell combo box from the project's MaterialManager, sets button states, wires handlers
 * and then selects the requested cell. Selecting a cell loads its properties and copies them into
 * the controls; edits switch the buttons into an edit state. Apply, Close and switching cells
 * compare the controls with the cell, validate, write the controls back into the cell and persist
 * it through SubmitChange. currentCell and the pending cellName are the shared state that these
 * paths read and update.
 */
namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for PredefinedCellDlg.xaml
    /// </summary>
    /// 
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using System.ComponentModel;
    using BelneLia.BatchPlus.ApplicationABPD;
    using BelneLia.BatchPlus.Types;
    using BelneLia.BatchPlus.Operations.Configuration;
    using Component = BelneLia.BatchPlus.Types.Component;
    using Utility = BelneLia.BatchPlus.Utility;

    /// <summary>
    /// Cell Edit dialog
    /// </summary>
    public partial class PredefinedCellDlg : Window, ISetNewAndRenameHelpID
    {
        /// <summary>
        /// Pending name of the current cell. After a rename it differs from currentCell.Name until
        /// UpdateCellInMemory writes it back, and IsModified counts that difference as a change.
        /// </summary>
        private string cellName = string.Empty;
        /// <summary>
        /// Composition editor shown inside grbComposition. Its CompositionModifiedFlag feeds both
        /// IsModified and the edit-state handler.
        /// </summary>
        private MaterialComposition compostionControl;
        private Project ownerProject = null;
        private MaterialManager materialManager = null;
        private DataOperation dop = null;

        private ABPDProjectNamesLocations m_abpdpnl;
        private DefaultValuesManager defaultValueManager = null;
        /// <summary>
        /// The cell held in the Tag of the selected combo item. It is null when nothing is
        /// selected, and it is set to null on purpose before programmatic list changes so that
        /// ChangeCell skips its save prompt.
        /// </summary>
        private Cell currentCell = null;
        private CultureHelper cultureHelper = null;
        /// <summary>
        /// When true, cmbCell_SelectionChanged returns at once. It is set while code rebuilds the
        /// list or restores a previous selection, so those changes do not reload the controls or
        /// prompt again.
        /// </summary>
        private bool isAutoChanged = false;
        /// <summary>
        /// Given by the constructor. SetStatusWhenInitialCell checks it first and then leaves only
        /// Close enabled and the composition read-only.
        /// </summary>
        private bool isReadOnly = false;
        /// <summary>
        /// Set by a successful rename so that SubmitChange sends a rename notification. It is
        /// cleared on Revert, on Discard in ChangeCell, or after that notification has been sent.
        /// </summary>
        private bool m_bIsRename = false;

        /// <summary>
        /// NameFactory newly name all sub projects
        /// </summary>
        private NameFactory nameFactory = null;

        // This dictionary contains the TextBox control items
        private Dictionary<long, TextBox> valueTextBoxDictionary = null;

        // This list contains the ValueViewUOMManager items
        private List<ValueUOMViewManager> managerList = null;

        /// <summary>
        /// IDs of cells whose full property sets are already loaded, so LoadAllProperties runs at
        /// most once per cell while the dialog is open. btnSelect_Click removes an ID when its cell
        /// leaves the project.
        /// </summary>
        private List<long> materialLoadedList = null;
        /// <summary>
        /// Every property ID the dialog shows, each listed once, built in InitialControls.
        /// CreateCell copies exactly these properties for "new same as".
        /// </summary>
        private List<long> propertyIDList = null;
        /// <summary>
        /// Filled by the constructor with three material type values.
        /// </summary>
        private List<int> materialTypeList = null;

        /// <summary>
        /// Per-type call logger obtained in the private constructor. Every method calls
        /// LogMethodCall on it as its first step.
        /// </summary>
        private BelneLia.ABPDCodeCoverage abpdcc;


        #region Creator

        /// <summary>
        /// Default constructor
        /// </summary>
        private PredefinedCellDlg()
        {
            // Must be the first statement, because every constructor chains through this one and
            // every later method body logs through abpdcc.
            abpdcc = BelneLia.ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Creates the XAML controls; the fields below and all later setup code refer to them.
            InitializeComponent();
            materialLoadedList = new List<long>();
            nameFactory = NameFactory.GetNameFactorySingleton();
            cultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PredefinedCellDlg).Assembly);
            // The window starts on top and Form_Loaded turns this off again, so it appears above
            // its owner when first shown and behaves normally afterwards.
            this.Topmost = true;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">the owner project</param>
        public PredefinedCellDlg(ABPDProjectNamesLocations location, bool bRefresh, DataOperation dop, long cellID, bool bReadOnly):this()
        {
            // Runs after the private constructor, so abpdcc is already set here.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            this.dop = dop;
            m_abpdpnl = location;

            this.materialTypeList = new List<int>();
            this.materialTypeList.Add(1);
            this.materialTypeList.Add(2);
            this.materialTypeList.Add(MaterialType.TYPE_CELL);

            // The project is looked up from the location. Its MaterialManager is cached in
            // materialManager, which is used for the MaterialImported subscription and its
            // removal.
            this.ownerProject = BelneLia.BatchPlus.ApplicationABPD.Project.GetProject(location);
            materialManager = ownerProject.MaterialManager;
            defaultValueManager = DefaultValuesManager.GetDefaultValuesManager(location);
            //since verify invalid string has been changed, so need to update project db set
            // to keep consistecy
            defaultValueManager.NeedUpdateProjectDBSet = true;

            // With bRefresh the material list is reloaded before the combo box is built. Both
            // shorter constructors always pass true.
            if (bRefresh)
            {
                materialManager.LoadAllMaterial();
            }

            // The composition editor receives the same data operation, project and location as the
            // dialog and is hosted in the composition group box.
            compostionControl = new MaterialComposition(dop, ownerProject, m_abpdpnl, true);
            grbComposition.Content = compostionControl;

            // The order of these calls matters. InitialControls creates managerList and
            // valueTextBoxDictionary, which every later step iterates. isReadOnly is set before
            // the status call so read-only mode takes effect. Handlers are registered before
            // SelectCell, so the initial selection raises cmbCell_SelectionChanged and loads the
            // cell into the controls.
            InitialControls();
            ResetCellList();
            isReadOnly = bReadOnly;
            SetStatusWhenInitialCell();
            RegisteEvents();

            // Selects the cell with this ID if it exists and is a cell. Otherwise, as with the -1
            // passed by the two-argument constructor, it falls back to the first item when the
            // list is not empty.
            SelectCell(cellID);

			// Paired with SetDialogStatus, which Form_Closing calls at the end of its normal path.
			DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">the owner project</param>
        public PredefinedCellDlg(ABPDProjectNamesLocations location, DataOperation dop, long cellID, bool bReadOnly)
            :this(location, true, dop, cellID, bReadOnly)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Opens the dialog with no preselected cell, so the first listed cell is selected, and in
        /// editable mode with a refreshed material list.
        /// </summary>
        public PredefinedCellDlg(ABPDProjectNamesLocations location, DataOperation dop)
            :this(location, true,dop, -1, false)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion    

        #region Event Handler
        /// <summary>
        /// Form_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_Loaded(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Clears the Topmost set in the private constructor once the window has been shown.
            this.Topmost = false;
        }

        /// <summary>
        /// Close the dialog after user operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_Closing(object sender, CancelEventArgs e)
        {
            // If the current cell is new or modified, asks whether to save before closing. Yes
            // with invalid input cancels the close so the user can correct the fields. No closes
            // without saving.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // force composition cell to lost focus
                compostionControl.EndEditMode();
                if (currentCell != null)
                {
                    // A new cell is always prompted for, even if untouched, because it exists only
                    // in this dialog until it is saved. IsModified is only reached when
                    // currentCell is not null.
                    if (currentCell.MaterialStatus == PersistenceStatus.NEW || this.IsModified())
                    {
                        string MaterialDialog = cultureHelper.GetString("MaterialDialog");
                        if (MessageBox.Show(cultureHelper.GetString("ConfirmSave"), MaterialDialog, MessageBoxButton.YesNo)
                            == MessageBoxResult.Yes)
                        {
                            if (!ValidateInput())
                            {
                                // Cancelling keeps the window open. Returning here also skips the
                                // SetDialogStatus call below.
                                e.Cancel = true;
                                return;
                            }

                            if (currentCell.MaterialStatus == PersistenceStatus.NEW)
                            {
                                // A new cell must be in the Materials dictionary, keyed by its ID,
                                // before UpdateCellInMemory and SubmitChange run; btnApply_Click
                                // uses the same order.
                                ownerProject.MaterialManager.Materials.Add(currentCell.MaterialID, currentCell);
                            }
                            UpdateCellInMemory();
                            SubmitChange();
                        }

                    }

                }
				// Reached after a Yes that saved, after a No, and when nothing needed saving.
				DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);

            }
            // process error
            catch (Exception ee)
            {
                // Errors are reported as critical and the close is not cancelled, so the window
                // still closes.
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// uninstall events of dialog closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                //uninstall CellUpdateOutsideHandler
                materialManager.MaterialImported -= this.CellUpdateOutsideHandler;
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Open help topic
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // F1 opens the manual at the same topic ID that is assigned to HelpTopicID before
                // the name prompts.
                if (e.Key == Key.F1)
                {
                    DialogHelper.LoadHelpDoc("USERMANUAL", "20072");
                }
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Select material name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCell_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Ignores selection changes made by code, such as list rebuilds or a restored
                // previous selection.
                if (isAutoChanged)
                {
                    return;
                }
                // The previously selected item comes from RemovedItems and is null when nothing
                // was selected before. ChangeCell returns false when the user cancelled or
                // validation failed; in that case the old item is already reselected and the
                // controls keep the old cell.
                if (!ChangeCell(e.RemovedItems.Count > 0 ? e.RemovedItems[0] as ComboBoxItem : null))
                {
                    return;
                }

                // clear the user interface for new selection
                ClearUserInterface();
                cellName = string.Empty;

                currentCell = null;

                if ((cmbCell.SelectedItem as ComboBoxItem) != null)
                {
                    currentCell = (cmbCell.SelectedItem as ComboBoxItem).Tag as Cell;
                }

                if (currentCell == null)
                {
                    return;
                }
                // Full properties are loaded lazily, once per cell. New cells are skipped because
                // they exist only in memory and have nothing stored to load.
                if ((!materialLoadedList.Contains(currentCell.MaterialID))
                    && (currentCell.MaterialStatus != PersistenceStatus.NEW))
                {
                    ownerProject.MaterialManager.LoadAllProperties(currentCell);
                    materialLoadedList.Add(currentCell.MaterialID);
                }

                cellName = currentCell.Name;

                UpdateUserInterface();
                // Clears the composition flag after the view is filled, so the newly selected cell
                // starts out unmodified.
                compostionControl.CompositionModifiedFlag.ModifiedFlagProperty = false;
                // Loading text into the boxes raises TextChanged, which puts the buttons into edit
                // state. This call restores the initial state afterwards.
                SetStatusWhenInitialCell();

                // Reset to null first, then set to the selected cell's ID.
                compostionControl.MixtureCellID = null;
                if (currentCell != null)
                {
                    compostionControl.MixtureCellID = currentCell.MaterialID;
                }
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Close the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Closing raises Form_Closing, which handles any save prompt.
                this.Close();
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Revert modified content to original state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Remove the newly created cell
                if (currentCell.MaterialStatus == PersistenceStatus.NEW)
                {
                    ownerProject.MaterialManager.Materials.Remove(currentCell.MaterialID);
                    currentCell = null;
                    cellName = string.Empty;
                    DialogHelper.RemoveSelectedItem(cmbCell);

                }
                // Clear the user interface and load it again from the current cell.
                else
                {
                    // For a stored cell, nothing from the controls has been written to it yet, so
                    // reloading the controls from the cell drops the edits. Resetting cellName
                    // also undoes a pending rename.
                    ClearUserInterface();
                    UpdateUserInterface();
                    cellName = currentCell.Name;
                }
                // force material composition return to original state
                m_bIsRename = false;
                compostionControl.CompositionModifiedFlag.ModifiedFlagProperty = false;
                // Returns the buttons to the initial state, since nothing is left unsaved.
                SetStatusWhenInitialCell();
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }

        }

        /// <summary>
        /// Save the modified content.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Removes any error highlight left on the combo box from an earlier Apply.
                DialogHelper.ClearBitmapEffect(cmbCell);

                // With no cell selected, Apply only marks the combo box with an error effect and a
                // tooltip.
                if (currentCell == null)
                {
                    DialogHelper.SetErrorBitmapEffect(cmbCell);
                    cmbCell.ToolTip = cultureHelper.GetString("NoCell");
                    return;
                }

                // Recorded before saving, so the list rebuild below depends on whether the cell
                // was new when Apply was pressed.
                bool bCreateNewCell = currentCell.MaterialStatus == PersistenceStatus.NEW;

                // An unmodified stored cell is not saved, but the buttons are still reset below.
                if (this.IsModified() || bCreateNewCell)
                {
                    if (!ValidateInput())
                    {
                        return;
                    }

                    if (bCreateNewCell)
                    {
                        ownerProject.MaterialManager.Materials.Add(currentCell.MaterialID, currentCell);
                    }
                    UpdateCellInMemory();
                    SubmitChange();
                } // if (this.IsModified() || bCreateNewCell)

                // A newly saved cell is placed among the others by rebuilding the sorted list and
                // reselecting it by name. currentCell is set to null first, so the selection
                // changes caused by the rebuild skip the save prompt in ChangeCell.
                if (bCreateNewCell)
                {
                    Cell selectCell = currentCell;

                    currentCell = null;
                    ResetCellList();

                    DialogHelper.SetSelectedItem(cmbCell, selectCell.Name);
                }
                // The cell now matches the controls, so the flag and buttons return to the initial
                // state.
                compostionControl.CompositionModifiedFlag.ModifiedFlagProperty = false;
                SetStatusWhenInitialCell();
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Delete the current cell
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Deletion passes three gates in turn: the data operation must not hold this
                // cell's ID as a value, the manager must not report the cell as used in the
                // project, and the user must confirm.
                string MaterialDialog = cultureHelper.GetString("MaterialDialog");
                string info = null;
                // If the data operation holds this cell's ID as a value, deletion is refused with
                // a critical error naming the cell.
                if ((dop != null) && (dop.HasLongValue(currentCell.MaterialID)))
                {
                    info = ResourceKey.GetFormattedString("CannotDeleteItem", cellName);
                    ErrorReporter.ErrorReporter.ReportError(MaterialDialog, ErrorReporter.ErrorLevel.Critical, info, true, false, false);
                    return;
                }
                // When the cell is in use, the manager's explanation returned in info is shown at
                // medium level and nothing is deleted.
                if (ownerProject.MaterialManager.CellInProject(currentCell.MaterialID, currentCell.Name,
                    out info))
                {
                    ErrorReporter.ErrorReporter.ReportError(MaterialDialog, ErrorReporter.ErrorLevel.Medium,
                        info, true, false, false);
                    return;
                }
                info = cultureHelper.GetFormattedString("DeleteMaterial", cellName);
                if (MessageBoxResult.No == MessageBox.Show(info, MaterialDialog, MessageBoxButton.YesNo))
                {
                    return;
                }
                // The cell is marked DELETED and SubmitChange persists the deletion through
                // UpdateDBData.
                currentCell.MaterialStatus = PersistenceStatus.DELETED;
                SubmitChange();

                // Set to null before the item is removed, so the resulting selection change moves
                // to another cell without a save prompt for the deleted one.
                currentCell = null;
                DialogHelper.RemoveSelectedItem(cmbCell);

                // After the combo item is gone, the step's dynamic lists and the unmanaged
                // callback, if one is registered, are notified.
                if (dop != null)
                {
                    BelneLia.BatchPlus.Operations.DynamicListManager.DynamicListManager.GetDynamicListManagerSingleton(m_abpdpnl, dop.StepID).SourceDataListUpdateNotification(this.ToString(), dop);
                }
                if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
                {
                    ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                }
                compostionControl.CompositionModifiedFlag.ModifiedFlagProperty = false;
                SetStatusWhenInitialCell();

            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Create a new cell
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // CreateCell returns null when the name prompt is cancelled; then nothing is
                // added.
                Cell newCell = CreateCell(false);
                if (newCell == null)
                {
                    return;
                }

                AddCellToComboBox(newCell);
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Create a new cell by copying the data from current cell
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNewSameAs_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Same as New, except that the new cell copies the selected cell's shown
                // properties and composition.
                Cell newCell = CreateCell(true);
                if (newCell == null)
                {
                    return;
                }

                AddCellToComboBox(newCell);
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Rename
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                string newName = string.Empty;
                // Set before this dialog is passed to GetNewName through the
                // ISetNewAndRenameHelpID interface.
                HelpTopicID = "20072";
                // The prompt starts from the pending name. The duplicate check passes the current
                // cell, so the cell's own name is handled separately from other cells' names.
                if (!nameFactory.GetNewName(DialogType.CELL, this, cellName, true,
                    newName1 => ownerProject.MaterialManager.IsNameDuplicated(newName1, currentCell, true), out newName
                    ))
                {
                    return;
                }
                (cmbCell.SelectedItem as ComboBoxItem).Content = newName;
                // The new name lives only in the combo item and cellName until Apply or Save
                // writes it. m_bIsRename makes SubmitChange send a rename notification.
                cellName = newName;
                m_bIsRename = true;
                SetStatusWhenEditCell();
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Search a cell by name in the master project.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // The selected cell is remembered, passed to SelectMaterialDlg as the
                // preselection, and used to reselect after the import.
                Cell selectCell = null;
                ComboBoxItem cbi = cmbCell.SelectedItem as ComboBoxItem;
                if (cbi != null)
                {
                    selectCell = cbi.Tag as Cell;
                }
                long[] selectedCells = null;
                if (selectCell != null)
                {
                    selectedCells = new long[] { selectCell.MaterialID };
                }
                SelectMaterialDlg selectDlg = new SelectMaterialDlg(this, m_abpdpnl, dop, true, selectedCells);
                selectDlg.ShowDialog();

                // The import may have added or removed materials, so the list is rebuilt from
                // Materials.
                ResetCellList();

                long cellID = -1;
                if (selectCell != null)
                {
                    if (!ownerProject.MaterialManager.Materials.ContainsKey(selectCell.MaterialID))
                    {
                        // The ID is dropped from the loaded list, so the cell's properties are
                        // loaded again if the same ID returns. Clearing the selection lets
                        // SelectCell fall back to the first item.
                        materialLoadedList.Remove(selectCell.MaterialID);
                        cmbCell.SelectedIndex = -1;
                    }
                    cellID = selectCell.MaterialID;
                }
                SelectCell(cellID);

                if ((cmbCell.SelectedIndex == -1) && (cmbCell.Items.Count > 0))
                {
                    cmbCell.SelectedIndex = 0;
                }
                // Refreshes the composition editor's component source after the import may have
                // changed the material list.
                compostionControl.ReFillPureComponentDataSource();
                // Disables editing if nothing ended up selected, and goes back to the initial
                // state if the list is empty.
                SetStatusWhenImportCell();
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Set state that changes have been made.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Any text change enables Apply and Revert. This also fires while a cell is being
                // loaded; the callers then call SetStatusWhenInitialCell to undo it.
                SetStatusWhenEditCell();
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }



        private void Composition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Only a change to true counts as an edit. The flag is reset to false after loads
                // and saves, and those resets must not enable Apply.
                ModifiedFlag modifiedFlag = sender as ModifiedFlag;
                if ((modifiedFlag != null) && modifiedFlag.ModifiedFlagProperty)
                {
                    SetStatusWhenEditCell();
                }
            }
            // process error
            catch (Exception ee)
            {
                ErrorReporter.ErrorReporter.ReportError(
                   ResourceKey.GetString("BatchPlus"),
                       ErrorReporter.ErrorLevel.Critical, ResourceKey.GetFormattedString("UnexpectError", ee.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// cell is modified outside the dialog
        /// </summary>
        private void CellUpdateOutsideHandler()
        {
            // Handles MaterialImported by rebuilding the combo list from the manager's cell list.
            // It keeps an unsaved new cell and the pending name of the current cell. isAutoChanged
            // stays true during the rebuild, so the controls are neither cleared nor reloaded.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            isAutoChanged = true;
            bool bAdded = false;
            if (currentCell != null)
            {
                // A new cell is not yet in the manager's list, so it is appended below under its
                // pending name.
                bAdded = (currentCell.MaterialStatus == PersistenceStatus.NEW);
            }

            cmbCell.Items.Clear();

            // A null list is treated as empty, so the combo box ends up with only the new cell, if
            // there is one.
            List<BelneLia.BatchPlus.Types.MaterialBase> compundList = materialManager.GetMaterialList(MaterialType.TYPE_CELL);
            if (compundList == null)
            {
                compundList = new List<BelneLia.BatchPlus.Types.MaterialBase>();
            }
            if (bAdded)
            {
                currentCell.Name = cellName;
                compundList.Add(currentCell);
            }

            foreach (BelneLia.BatchPlus.Types.MaterialBase material in compundList)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = material;
                // The current cell is shown with its pending name and the others with their stored
                // names. This lets SetSelectedItem find it by cellName after an unsaved rename.
                if ((currentCell != null) && (currentCell.MaterialID == material.MaterialID))
                {
                    item.Content = cellName;
                }
                else
                {
                    item.Content = material.Name;
                }

                cmbCell.Items.Add(item);
            }

            DialogHelper.SetSelectedItem(cmbCell, cellName);
            // The list order here is that of GetMaterialList, whereas ResetCellList sorts by name.
            // The flag is cleared before the fallback below, so selecting the first item does load
            // it through cmbCell_SelectionChanged.
            isAutoChanged = false;

            if ((cmbCell.SelectedItem == null) && (cmbCell.Items.Count > 0))
            {
                cmbCell.SelectedItem = cmbCell.Items[0];
            }

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Register events for all user interface
        /// </summary>
        private void RegisteEvents()
        {
            // Called once from the constructor, after InitialControls, because it iterates
            // valueTextBoxDictionary and uses the composition editor. Only the MaterialImported
            // subscription is removed again, in Form_Closed.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            //install CellUpdateOutsideHandler
            materialManager.MaterialImported += this.CellUpdateOutsideHandler;

            // install events
            this.Loaded += new RoutedEventHandler(Form_Loaded);
            this.Closing += new CancelEventHandler(Form_Closing);
            this.Closed += new EventHandler(Form_Closed);
            this.KeyDown += new System.Windows.Input.KeyEventHandler(Form_KeyDown);
            cmbCell.SelectionChanged += new SelectionChangedEventHandler(cmbCell_SelectionChanged);
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            btnRevert.Click += new RoutedEventHandler(btnRevert_Click);
            btnApply.Click += new RoutedEventHandler(btnApply_Click);
            btnDelete.Click += new RoutedEventHandler(btnDelete_Click);
            btnNew.Click += new RoutedEventHandler(btnNew_Click);
            btnNewSameAs.Click += new RoutedEventHandler(btnNewSameAs_Click);
            btnRename.Click += new RoutedEventHandler(btnRename_Click);
            btnSelect.Click += new RoutedEventHandler(btnSelect_Click);
            // Every plain property text box routes its edits to the edit-state handler.
            foreach (var item in valueTextBoxDictionary)
            {
                item.Value.TextChanged += new TextChangedEventHandler(ValueTextBox_TextChanged);
            }
            // Composition edits are detected through its modified flag rather than through
            // individual cell changes.
            this.compostionControl.CompositionModifiedFlag.PropertyChanged += new PropertyChangedEventHandler(Composition_PropertyChanged);
        }

        /// <summary>
        /// Initialize all user interface control
        /// </summary>
        private void InitialControls()
        {
            // Builds the two lookups that every load, validate and save loop uses. Each
            // ValueUOMViewManager binds a value text box and a unit combo box to property IDs; the
            // mass manager is given a single ID. The dictionary maps property IDs to plain text
            // boxes.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // initialize managerList
            managerList = new List<ValueUOMViewManager>();

            ValueUOMViewManager managerPresure = new ValueUOMViewManager(904, txbPressureValue,
                905, cmbPressureUOM, defaultValueManager, ownerProject, m_abpdpnl, false, new string[] { "Pressure" });
            managerList.Add(managerPresure);
            ValueUOMViewManager managerTemperature = new ValueUOMViewManager(906, txbTemperatureValue,
                907, cmbTemperatureUOM, defaultValueManager, ownerProject, m_abpdpnl, false, new string[] { "Temperature" });
            managerList.Add(managerTemperature);
            ValueUOMViewManager managerCost = new ValueUOMViewManager(909, txbCostValue,
                910, cmbCostUOM, defaultValueManager, ownerProject, m_abpdpnl, false, new string[] { "MaterialCost" });
            managerList.Add(managerCost);
            ValueUOMViewManager managerMass = new ValueUOMViewManager(467, txbMasPerCellValue,
                cmbMasPerCellUOM, defaultValueManager, ownerProject, m_abpdpnl, false, new string[] { "Mass" });
            managerList.Add(managerMass);

            // initialize valueTextBoxDictionary
            valueTextBoxDictionary = new Dictionary<long, TextBox>();
            valueTextBoxDictionary.Add(903, txbAlais);
            valueTextBoxDictionary.Add(915, txbCompanyCode);
            valueTextBoxDictionary.Add(908, txbClass);
            valueTextBoxDictionary.Add(912, txbDataSource);
            valueTextBoxDictionary.Add(913, txbDescription);
            valueTextBoxDictionary.Add(914, txbSafetyNote);
            valueTextBoxDictionary.Add(911, txbWhoEntered);
            valueTextBoxDictionary.Add(466, txbAliveValue);

            propertyIDList = new List<long>();
            foreach (ValueUOMViewManager manager in managerList)
            {
                // The Contains checks keep each ID once in propertyIDList even if managers or text
                // boxes share an ID.
                if (!propertyIDList.Contains(manager.ValuePropertyID))
                {
                    propertyIDList.Add(manager.ValuePropertyID);
                }
                if (!propertyIDList.Contains(manager.UOMPropertyID))
                {
                    propertyIDList.Add(manager.UOMPropertyID);
                }
                // Value and unit changes in any manager switch the buttons into edit state.
                manager.UOMChanged += SetStatusWhenEditCell;
                manager.ValueChanged += SetStatusWhenEditCell;
            }
            foreach (var item in valueTextBoxDictionary)
            {
                if (!propertyIDList.Contains(item.Key))
                {
                    propertyIDList.Add(item.Key);
                }
            }
        }

        /// <summary>
        /// Select cell by Id
        /// </summary>
        /// <param name="cellID">cellID</param>
        private void SelectCell(long cellID)
        {
            // Selection is made by name, and only when the ID exists and belongs to a cell.
            // Unknown IDs such as -1, or non-cell materials, fall back to the first item when the
            // list is not empty.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            MaterialManager materialMgr = ownerProject.MaterialManager;
            if (materialMgr.Materials.ContainsKey(cellID))
            {
                BelneLia.BatchPlus.Types.MaterialBase selectMaterial = materialMgr.Materials[cellID];
                if (selectMaterial.MaterialTypeID == MaterialType.TYPE_CELL)
                {
                    DialogHelper.SetSelectedItem(cmbCell, selectMaterial.Name);
                }
            }
            if ((cmbCell.SelectedIndex == -1) && (cmbCell.Items.Count > 0))
            {
                cmbCell.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// ask user whether to save the changes
        /// </summary>
        /// <returns>true for changes are saved or discarded</returns>
        private bool ChangeCell(ComboBoxItem previousItem)
        {
            // Returns true when the switch may proceed. For example, if cell A is edited and B is
            // picked: Save with valid input writes and submits A and returns true; Cancel, or Save
            // with invalid input, reselects A and returns false; Discard returns true without
            // saving. Any other selection value also proceeds without saving.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // changed from empty state in Add created, no need to check the data
            if (currentCell == null || previousItem == null)
            {
                return true;
            }

            if (IsModified())
            {
                bool bSave = false;
                ConfirmChangedDlg dlg = new ConfirmChangedDlg();
                dlg.ShowDialog();
                switch (dlg.UserSelection)
                {
                    case ConfirmChangedDlg.UserSelectionType.Save:
                        bSave = true;
                        if (!ValidateInput())
                        {
                            // Invalid input is handled like Cancel, so the user stays on the cell
                            // and can correct it.
                            isAutoChanged = true;
                            bSave = false;
                        }
                        break;
                    case ConfirmChangedDlg.UserSelectionType.Cancel:
                        isAutoChanged = true;
                        break;
                    case ConfirmChangedDlg.UserSelectionType.Discard:
                        // Restores the stored name in the previous item's text and drops a pending
                        // rename. The caller then reloads the controls for the new cell.
                        previousItem.Content = currentCell.Name;
                        m_bIsRename = false;
                        isAutoChanged = false;
                        break;
                }

                if (isAutoChanged)
                {
                    // Setting SelectedItem raises SelectionChanged again. isAutoChanged makes the
                    // handler ignore it and is cleared once the selection is back.
                    cmbCell.SelectedItem = previousItem;
                    isAutoChanged = false;
                    return false;
                }

                if (bSave)
                {
                    UpdateCellInMemory();
                    SubmitChange();
                }
            }

            return true;
        }

        /// <summary>
        /// add the newly created cell to compbox
        /// </summary>
        /// <param name="newCell">the new cell to be added</param>
        private void AddCellToComboBox(Cell newCell)
        {
            // The new cell is shown in the combo box but is not yet in Materials; Apply or Save on
            // close adds it. The create state locks the combo box, so it must be applied or
            // reverted first.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Tag = newCell;
            newItem.Content = newCell.Name;
            DialogHelper.InsertToSelectedIndex(cmbCell, newItem);

            compostionControl.CompositionModifiedFlag.ModifiedFlagProperty = false;
            SetStatusWhenCreateNewCell();
        }

        /// <summary>
        /// Reset the cell list
        /// </summary>
        private void ResetCellList()
        {
            // Rebuilds the combo box from every cell-type entry in Materials, sorted with
            // MaterialNameComparer. Clearing the items drops the selection and raises
            // SelectionChanged, which callers either suppress or allow.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            cmbCell.Items.Clear();

            List<MaterialBase> cellList = new List<MaterialBase>();
            foreach (KeyValuePair<long, MaterialBase> item in ownerProject.MaterialManager.Materials)
            {
                MaterialBase material = item.Value;
                if (material.MaterialTypeID == MaterialType.TYPE_CELL)
                {
                    cellList.Add(material);
                }
            }

            cellList.Sort(MaterialNameComparer.GetSingleton());
            foreach (MaterialBase material in cellList)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = material;
                item.Content = material.Name;
                cmbCell.Items.Add(item);
            }
        }

        /// <summary>
        /// Load unit list and sort
        /// </summary>
        /// <param name="targetComboBox">target ComboBox</param>
        /// <param name="UOMName">UOM name</param>
        private void FillUOMComboBox(ComboBox targetComboBox, string UOMName)
        {
            // Loads the allowed unit names for the project's current step, merges in the combo
            // box's current entries, sorts the merged list with SortHelper.Compare and adds each
            // name to the combo box.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            List<string> allowedUOM = DialogHelper.LoadUOMList(m_abpdpnl, ownerProject.StepIDCurrent, UOMName);
            foreach (string item in targetComboBox.Items)
            {
                allowedUOM.Add(item);
            }
            allowedUOM.Sort(Utility.SortHelper.Compare);
            foreach (string item in allowedUOM)
            {
                targetComboBox.Items.Add(item);
            }
        }

        /// <summary>
        /// Load preferred UOM
        /// </summary>
        /// <param name="UOMName">UOM name</param>
        /// <returns>UOM name</returns>
        private string LoadPreferUOM(string UOMName)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Delegates to DialogHelper with this dialog's default values manager.
            return DialogHelper.LoadPreferUOM(UOMName, defaultValueManager);
        }

        /// <summary>
        /// Make sure the value is not empty
        /// </summary>
        /// <param name="valueObject">input object</param>
        /// <returns>true for null value</returns>
        private bool IsNULLValue(object valueObject)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Null, or a value whose ToString gives an empty string, counts as empty. For example,
            // 0 gives "0" and is not empty.
            return (valueObject == null || string.IsNullOrEmpty(valueObject.ToString()));
        }

        /// <summary>
        /// Verify a value that is null or equal to the default value.
        /// </summary>
        /// <param name="actualValue">actual Value</param>
        /// <param name="defaultValue">default Value</param>
        /// <returns>Return true when either value is null.</returns>
        private bool IsDefaultValue(object actualValue, object defaultValue)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // A null default matches only a null value. Otherwise object.Equals is used, so a
            // boxed int 1 does not equal a boxed double 1.0.
            if (defaultValue == null)
            {
                return (actualValue == null);
            }

            return defaultValue.Equals(actualValue);
        }

        /// <summary>
        /// Checks whether the content of the interface has been modified or not
        /// </summary>
        /// <returns>Return true for modified.</returns>
        private bool IsModified()
        {
            // Requires currentCell to be non-null. Checks run in order: name, value-and-unit
            // managers, text boxes, composition flag. The first difference found returns true.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (!currentCell.Name.Equals(cellName))
            {
                return true;
            }

            foreach (ValueUOMViewManager manager in managerList)
            {
                if (manager.IsModified())
                {
                    return true;
                }
            }

            foreach (var item in valueTextBoxDictionary)
            {
                if (DialogHelper.IsTextBoxModified(currentCell, item.Value, item.Key))
                {
                    return true;
                }
            }

            // finally check composition
            return compostionControl.CompositionModifiedFlag.ModifiedFlagProperty;
        }

        /// <summary>
        /// Clear the contents of interface
        /// </summary>
        private void ClearUserInterface()
        {
            // Also removes error tooltips and effects left by a failed validation. Managers are
            // detached from any cell, and the composition view is emptied.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            foreach (var item in valueTextBoxDictionary)
            {
                item.Value.Text = string.Empty;
                item.Value.ToolTip = null;

                DialogHelper.ClearBitmapEffect(item.Value);
            }

            foreach (ValueUOMViewManager manager in managerList)
            {
                manager.Material = null;
                manager.ClearErrorEffect();
            }

            compostionControl.UpdateView(null);
        }

        /// <summary>
        /// Populate the contents of interface from the current cell
        /// </summary>
        private void UpdateUserInterface()
        {
            // Callers set currentCell from the selected item, so SelectedItem is expected to be
            // non-null here. Writing the stored name into the item also drops any displayed
            // pending rename.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (currentCell == null)
            {
                return;
            }

            (cmbCell.SelectedItem as ComboBoxItem).Content = currentCell.Name;

            foreach (ValueUOMViewManager manager in managerList)
            {
                manager.Material = currentCell;
            }

            foreach (var item in valueTextBoxDictionary)
            {
                DialogHelper.SetValueToTextBox(currentCell, item.Value, item.Key);
            }

            compostionControl.UpdateView(currentCell.Composition);
        }

        /// <summary>
        /// Check if the input values are valid or not.
        /// </summary>
        /// <returns>Return true for the check passed.</returns>
        private bool ValidateInput()
        {
            // Stops at the first failure and focuses the control to correct. The name checks run
            // first: empty, longer than 255 characters, duplicate, then special characters. After
            // them come the managers, the text boxes and the composition. For example, a
            // 256-character name fails on length before any duplicate check.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            foreach (ValueUOMViewManager manager in managerList)
            {
                manager.ClearErrorEffect();
            }

            string dialogName = cultureHelper.GetString("MaterialDialog");
            string message = null;
            if (string.IsNullOrEmpty(cellName))
            {
                message = cultureHelper.GetString("NULLMaterialName");
                ErrorReporter.ErrorReporter.ReportError(dialogName, ErrorReporter.ErrorLevel.Critical, message, true, false, false);
                btnRename.Focus();
                return false;
            }

            if (cellName.Length > 255)
            {
                message = ResourceKey.GetFormattedString("MaterialLength", 255);
                ErrorReporter.ErrorReporter.ReportError(dialogName, ErrorReporter.ErrorLevel.Critical, message, true, false, false);
                btnRename.Focus();
                return false;
            }

            // Check whether the name is duplicated or not.
            if (ownerProject.MaterialManager.IsNameDuplicated(cellName, currentCell, true))
            {
                message = cultureHelper.GetString("DuplicateCellName");
                ErrorReporter.ErrorReporter.ReportError(dialogName, ErrorReporter.ErrorLevel.Critical, message, true, false, false);
                btnRename.Focus();
                return false;
            }

            //check for emtying special characters at the end or beginning of the string
            if (Project.HasSpecialCharacters(ref cellName, out message))
            {
                ErrorReporter.ErrorReporter.ReportError(dialogName, ErrorReporter.ErrorLevel.Critical, message, true, false, false);
                btnRename.Focus();
                return false;
            }

            // Returns false for the first invalid manager without reporting anything here.
            foreach (ValueUOMViewManager manager in managerList)
            {
                if (!manager.IsInputValid(ownerProject.MaterialManager))
                {
                    return false;
                }
            }

            // Each text box is validated against the cell type's rules for its property ID. The
            // failure text goes into the tooltip, together with an error effect and focus.
            foreach (var item in valueTextBoxDictionary)
            {
                DialogHelper.ClearBitmapEffect(item.Value);
                string outPutString = null;
                if (!ownerProject.MaterialManager.ValidateNoUOMProperty(MaterialType.TYPE_CELL, item.Key, item.Value.Text, out outPutString))
                {
                    item.Value.ToolTip = outPutString;
                    DialogHelper.SetErrorBitmapEffect(item.Value);
                    item.Value.Focus();
                    return false;
                }
            }

            // Runs only when every other check has passed.
            return compostionControl.IsInputValid();
        }

        /// <summary>
        /// Create a new cell
        /// </summary>
        /// <param name="isNewSameAs">
        /// Copy the contents or not from the current cell.
        /// </param>
        private Cell CreateCell(bool isNewSameAs)
        {
            // Returns null if the name prompt is cancelled. The duplicate check passes a null ID,
            // so no cell is excluded from the comparison. The new cell is marked NEW with a fresh
            // ID and is not added to Materials here.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            string newName = string.Empty;
            HelpTopicID = "20072";
            if (!nameFactory.GetNewName(DialogType.CELL, this, null, false
            , newName1 => ownerProject.MaterialManager.IsNameDuplicated(newName1, (long?)null, MaterialType.TYPE_CELL, true), out newName
            ))
            {
                return null;
            }

            Cell newItem = new Cell();
            newItem.MaterialStatus = PersistenceStatus.NEW;
            newItem.MaterialTypeID = MaterialType.TYPE_CELL;
            long materialID = -1;
            // DialogHelper supplies an ID not yet used in the manager; -1 is only the starting
            // value.
            DialogHelper.GetUniqueMaterialID(ownerProject.MaterialManager, out materialID);
            newItem.MaterialID = materialID;
            newItem.Name = newName;

            // Only properties that are shown in the dialog and that the current cell has are
            // copied. Each is marked NEW, with its type, value, unit and comment taken from the
            // source. An entry already in the new cell is reused.
            if (isNewSameAs)
            {
                foreach (long ID in propertyIDList)
                {
                    if (currentCell.Properties.ContainsKey(ID))
                    {
                        MaterialProperty mp = null;
                        if (newItem.Properties.ContainsKey(ID))
                        {
                            mp = newItem.Properties[ID];
                        }
                        else
                        {
                            mp = new MaterialProperty();
                            newItem.Properties.Add(ID, mp);
                        }
                        mp.PropertyStatus = PersistenceStatus.NEW;
                        mp.PropertyType = currentCell.Properties[ID].PropertyType;

                        mp.Value = currentCell.Properties[ID].Value;
                        mp.UOM = currentCell.Properties[ID].UOM;
                        mp.Comment = currentCell.Properties[ID].Comment;
                    }
                }

                // compounds
                foreach (Component item in currentCell.Composition)
                {
                    // Each component is a new object, so editing the copy's composition list does
                    // not touch the source. Material is assigned as it is, and phase, amount and
                    // unit are copied.
                    Component component = new Component();
                    component.Material = item.Material;
                    component.Phase = item.Phase;
                    component.Amount = item.Amount;
                    component.UOM = item.UOM;
                    newItem.Composition.Add(component);
                }
            }

            return newItem;
        }

        /// <summary>
        /// Apply changes to cell in memory
        /// </summary>
        private void UpdateCellInMemory()
        {
            // Writes the controls back into currentCell. A new cell must already be in Materials,
            // which both callers ensure before calling this.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            currentCell.Name = cellName;

            foreach (ValueUOMViewManager manager in managerList)
            {
                manager.UpdataMaterialProperty(ownerProject.MaterialManager);
            }

            foreach (var item in valueTextBoxDictionary)
            {
                DialogHelper.UpdatePropertyValue(item.Value, item.Key, currentCell, ownerProject.MaterialManager);
            }

            // The cell's composition is replaced by the list produced by the editor.
            currentCell.Composition = compostionControl.GetCompositions();
            // CLEAN becomes UPDATED so the store saves the change. A NEW status is kept as it is.
            if (currentCell.MaterialStatus == PersistenceStatus.CLEAN)
            {
                currentCell.MaterialStatus = PersistenceStatus.UPDATED;
            }

            // filled empty phases with liquid
            foreach (Component comp in currentCell.Composition)
            {
                // Components without a phase get the localized liquid phase text.
                if (string.IsNullOrEmpty(comp.Phase))
                {
                    comp.Phase = cultureHelper.GetString("LiquidPhase");
                }
            }
        }

        /// <summary>
        /// Apply the changes to the database
        /// </summary>
        private void SubmitChange()
        {
            // Persists the manager's changes, marks this cell as modified in the project, then
            // notifies the step's dynamic lists and the unmanaged callback. Requires currentCell
            // to be non-null.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            ownerProject.MaterialManager.UpdateDBData();
            ownerProject.MaterialManager.CellModifiedInProject(currentCell.MaterialID);

            if (dop != null)
            {
                BelneLia.BatchPlus.Operations.DynamicListManager.DynamicListManager.GetDynamicListManagerSingleton(m_abpdpnl, dop.StepID).SourceDataListUpdateNotification(this.ToString(), dop);
            }

            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                // The rename notice is sent only when an unmanaged callback is registered. Without
                // one, m_bIsRename stays set.
                if (m_bIsRename)
                {
                    ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyRenameCellInProject(currentCell.MaterialID, currentCell.Name);
                    m_bIsRename = false;
                }
            }
        }

        /// <summary>
        /// Enabled/disabled all button with the same status on the main dialog
        /// </summary>
        /// <param name="isEnable">indicate the status</param>
        private void EnabledAllButtons(bool isEnable)
        {
            // Sets the same eight buttons as SetButtonStatus.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            btnRename.IsEnabled = isEnable;
            btnSelect.IsEnabled = isEnable;
            btnNew.IsEnabled = isEnable;
            btnNewSameAs.IsEnabled = isEnable;
            btnApply.IsEnabled = isEnable;
            btnDelete.IsEnabled = isEnable;
            btnClose.IsEnabled = isEnable;
            btnRevert.IsEnabled = isEnable;
        }

        /// <summary>
        /// EnableAllTextBoxes controls
        /// </summary>
        /// <param name="isEnable">indicate the status</param>
        private void EnableAllEditableControls(bool isEnable)
        {
            // Enables or disables every manager's value box and unit combo box, every text box and
            // the composition editor as one group.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            foreach (ValueUOMViewManager manager in managerList)
            {
                manager.EnableUOMComboBox(isEnable);
                manager.EnableValueTextBox(isEnable);
            }

            foreach (var item in valueTextBoxDictionary)
            {
                item.Value.IsEnabled = isEnable;
            }

            // enable composition
            compostionControl.IsEnabled = isEnable;
        }

        /// <summary>
        /// Set all controls when user selects a cell as read only.
        /// </summary>
        private void SetControlStatusForReadOnly()
        {
            // The composition editor stays enabled but read-only, so its content can still be
            // viewed. The cell combo box is not changed here.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            EnableAllEditableControls(false);
            EnabledAllButtons(false);

            compostionControl.IsEnabled = true;
            compostionControl.IsReadOnly = true;

            btnClose.IsEnabled = true;
        }

        /// <summary>
        /// Disable general buttons
        /// </summary>
        /// <param name="isEnable">general buttons status</param>
        private void SetButtonStatus(bool isEnable)
        {
            // Sets all eight action buttons to the same state; callers then override single
            // buttons.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            btnRename.IsEnabled = isEnable;
            btnSelect.IsEnabled = isEnable;
            btnNew.IsEnabled = isEnable;
            btnNewSameAs.IsEnabled = isEnable;
            btnApply.IsEnabled = isEnable;
            btnDelete.IsEnabled = isEnable;
            btnRevert.IsEnabled = isEnable;
            btnClose.IsEnabled = isEnable;
        }

        /// <summary>
        /// Set the controls to initial state, depends on whether the combo box is empty
        /// </summary>
        private void SetStatusWhenInitialCell()
        {
            // The state used after loading, applying, reverting and deleting, with no unsaved
            // edits. Read-only mode overrides everything. An empty list leaves only New, Select
            // and Close enabled. Otherwise everything is enabled except Apply and Revert, which
            // wait for an edit.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (isReadOnly)
            {
                SetControlStatusForReadOnly();
                return;
            }
            cmbCell.IsEnabled = true;
            if (cmbCell.Items.IsEmpty)
            {
                EnableAllEditableControls(false);
                SetButtonStatus(false);
                btnNew.IsEnabled = true;
                btnClose.IsEnabled = true;
                btnSelect.IsEnabled = true;

                compostionControl.MixtureCellID = null;
            }
            else
            {
                EnableAllEditableControls(true);
                SetButtonStatus(true);
                btnApply.IsEnabled = false;
                btnRevert.IsEnabled = false;
            }
        }

        /// <summary>
        /// Set the controls when import a cell begins, depends on whether a cell is selected finally.
        /// </summary>
        private void SetStatusWhenImportCell()
        {
            // Disables editing when no cell ended up selected after an import, and uses the
            // initial state when the list is empty.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (cmbCell.SelectedItem == null)
            {
                EnableAllEditableControls(false);
                EnabledAllButtons(false);

                btnSelect.IsEnabled = true;
                btnNew.IsEnabled = true;
                btnClose.IsEnabled = true;

                cmbCell.IsEnabled = true;
            }

            if (cmbCell.Items.IsEmpty)
            {
                SetStatusWhenInitialCell();
            }
        }

        /// <summary>
        /// Set the controls when create a new cell.
        /// </summary>
        private void SetStatusWhenCreateNewCell()
        {
            // While a new cell is unsaved, the combo box is locked and New, Same As, Delete and
            // Select are disabled. That leaves Rename, Apply, Revert and Close.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            EnableAllEditableControls(true);
            cmbCell.IsEnabled = false;
            SetButtonStatus(true);
            btnNew.IsEnabled = false;
            btnNewSameAs.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnSelect.IsEnabled = false;
        }

        /// <summary>
        /// Set the controls when begin edit a new cell, depends on whether current cell is new or not
        /// </summary>
        private void SetStatusWhenEditCell()
        {
            // For a stored cell, or no cell, an edit enables Apply and Revert. It disables New,
            // Same As and Select until the change is applied or reverted. A new cell keeps the
            // create state instead. isReadOnly is not checked here.
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            cmbCell.IsEnabled = true;
            if (currentCell == null || (currentCell.MaterialStatus != PersistenceStatus.NEW))
            {
                EnableAllEditableControls(true);
                SetButtonStatus(true);
                btnNew.IsEnabled = false;
                btnNewSameAs.IsEnabled = false;
                btnSelect.IsEnabled = false;
            }

            if (currentCell != null && currentCell.MaterialStatus == PersistenceStatus.NEW)
            {
                SetStatusWhenCreateNewCell();
            }
        }
        #endregion

        #region ISetNewAndRenameHelpID Members

        /// <summary>
        /// Required by ISetNewAndRenameHelpID. It is set before each name prompt that receives this
        /// dialog.
        /// </summary>
        public string HelpTopicID
        {
            get;
            set;
        }

        #endregion
    }
}
