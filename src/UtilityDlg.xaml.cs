/*
 * Provides the WPF dialog for browsing, creating, copying, renaming, editing and deleting the
 * project's type-4 materials (utilities) held in the project's MaterialManager. The constructor
 * builds the value/UOM managers and the text-box map, fills both combo boxes, wires events, then
 * selects a utility, which fires cmbUtility_SelectedChange to load that utility's properties into
 * the controls through UpdateUserInterface. Edits flip the enabled state of buttons through the
 * SetStatusWhen* methods. Apply, closing, or switching to another utility runs ValidateInput,
 * copies the controls back into currentUtility with UpdateUtilityInMemory, and persists through
 * SubmitChange. currentUtility and utilityName carry the shared editing state, and
 * isPreviousUtility lets the selection handler ignore the event raised when a switch is rolled
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Utility;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Operations.DynamicListManager;
using ABPDUnmanagedInterface;


namespace BelneLia.BatchPlus.ResourceDialogs
{
    using Utility = BelneLia.BatchPlus.Types.Utility;

    /// <summary>
    /// Interaction logic for UtilityDlg.xaml
    /// </summary>
    public partial class UtilityDlg : Window, ISetNewAndRenameHelpID
    {
        /// <summary>
        /// Name as edited in this dialog; Rename changes only this and the combo text. IsModified
        /// compares it with currentUtility.Name, and UpdateUtilityInMemory writes it back.
        /// </summary>
        string utilityName = string.Empty;
        /// <summary>
        /// Project resolved from the location; every read and write of materials goes through its
        /// MaterialManager.
        /// </summary>
        Project ownerProject;
        ABPDProjectNamesLocations m_abpdpnl;
        /// <summary>
        /// May be null. When set, Delete is refused if it HasLongValue of the utility's ID, and
        /// saves and deletes send a list update notification for its StepID.
        /// </summary>
        DataOperation dop;

        DefaultValuesManager defalutValueManager;

        /// <summary>
        /// Utility shown in the controls, or null when nothing is selected. Several handlers set it
        /// to null on purpose before changing the utility list, because ChangeUtility returns true
        /// at once for a null utility and so skips the save prompt.
        /// </summary>
        Utility currentUtility = null;

        CultureHelper cultureHelper;

        /// <summary>
        /// Set by ChangeUtility when the user cancels or the input is invalid. Putting the previous
        /// item back raises SelectionChanged again, and cmbUtility_SelectedChange consumes this
        /// flag so it ignores exactly that one event.
        /// </summary>
        bool isPreviousUtility = false;

        /// <summary>
        /// Set by Rename so that SubmitChange sends a rename notification once; Revert, Discard and
        /// a sent notification clear it.
        /// </summary>
        bool m_bIsRename = false;

        NameFactory nameFactory;

        /// <summary>
        /// Every property ID the dialog edits, built in InitialControls; New Same As copies exactly
        /// these IDs from the current utility.
        /// </summary>
        List<long> propertyIDList;
        /// <summary>
        /// One value/UOM pair per measured quantity (temperature, pressure, cost).
        /// </summary>
        List<ValueUOMViewManager> managerList;
        /// <summary>
        /// Property ID mapped to a plain text box that has no unit.
        /// </summary>
        Dictionary<long, TextBox> valueTextBoxDictionary;

        /// <summary>
        /// IDs of utilities whose properties were already loaded while this dialog is open, so
        /// LoadAllProperties runs at most once per utility.
        /// </summary>
        List<long> materialLoadedList = new List<long>();

        /// <summary>
        /// A single space that stands for the blank unit entry; FillUOMComboBox makes sure exactly
        /// one such entry is present.
        /// </summary>
        const string NULL_UOM_VALUE = " ";

        /// <summary>
        /// Each method logs its own entry through this object. The private constructor assigns it,
        /// and every public constructor chains to that one, so it is set before any other member
        /// runs.
        /// </summary>
        private ABPDCodeCoverage abpdcc = null;

        /// <summary>
        /// Setup shared by the public constructors through chaining. The window starts Topmost, and
        /// Form_Loaded clears that flag again.
        /// </summary>
        private UtilityDlg()
        {
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            InitializeComponent();

            cultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(UtilityDlg).Assembly);

            nameFactory = NameFactory.GetNameFactorySingleton();

            this.Topmost = true;
        }

        /// <summary>
        /// The order matters. InitialControls must create managerList and valueTextBoxDictionary
        /// before RegisterEvents iterates them. ResetUtilityList fills the combo before handlers
        /// are attached, so filling it raises no handler. SelectUtility runs after RegisterEvents,
        /// so the selection it makes fires cmbUtility_SelectedChange and loads the chosen utility
        /// into the controls.
        /// </summary>
        public UtilityDlg(ABPDProjectNamesLocations location, bool bRefresh, DataOperation dop, long utilityID)
            : this()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            this.dop = dop;
            this.ownerProject = Project.GetProject(location);
            this.m_abpdpnl = location;
            this.defalutValueManager = DefaultValuesManager.GetDefaultValuesManager(location);
            this.defalutValueManager.NeedUpdateProjectDBSet = true;

            // With bRefresh true, all materials are reloaded from the store before the lists are
            // built; with false, the materials already in memory are used.
            if (bRefresh)
            {
                this.ownerProject.MaterialManager.LoadAllMaterial();
            }

            this.InitialControls();
            this.ResetUtilityList();
            this.RegisterEvents();

            // Sets the button state before selecting. With an empty utility list this leaves only
            // New and Close enabled, because SelectUtility then selects nothing and no handler
            // resets the state.
            this.SetStatusWhenInitialUtility();
            this.SelectUtility(utilityID);

            // Paired with SetDialogStatus in Form_Closing, which stores the dialog's status when
            // it closes.
            DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
        }

        /// <summary>
        /// Reloads all materials and passes -1 as the ID to select. When -1 is not a type-4
        /// material, SelectUtility falls back to the first utility in the list.
        /// </summary>
        public UtilityDlg(ABPDProjectNamesLocations location, DataOperation dop)
            : this(location, true, dop, -1)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
        }

        #region private properties

        private Utility Utility
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                return currentUtility;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Clears Topmost once the window is shown, so the dialog opens in front of other windows
        /// but does not stay above them.
        /// </summary>
        private void Form_Loaded(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            this.Topmost = false;
        }

        /// <summary>
        /// A utility that is new or modified triggers a save prompt. Yes with invalid input cancels
        /// the close so the user can fix it; No closes and discards the changes. The dialog status
        /// is stored whenever the close is not cancelled.
        /// </summary>
        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            if (currentUtility != null)
            {
                if ((currentUtility.MaterialStatus == PersistenceStatus.NEW) || (this.IsModified()))
                {
                    string captureGroup = cultureHelper.GetString("MaterialDialog");
                    MessageBoxResult result = MessageBox.Show(cultureHelper.GetString("ConfirmSave"), captureGroup, MessageBoxButton.YesNo);

                    if (result == MessageBoxResult.Yes)
                    {
                        if (this.ValidateInput() == false)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // A new utility exists only in its combo item's Tag until it is saved. It
                        // is added to Materials first so that the subsequent database update
                        // includes it.
                        if (currentUtility.MaterialStatus == PersistenceStatus.NEW)
                        {
                            ownerProject.MaterialManager.Materials.Add(currentUtility.MaterialID, currentUtility);
                        }

                        this.UpdateUtilityInMemory();
                        this.SubmitChange();
                    }
                }
            }

            //save the dialog position.
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);
        }

        private void Form_Closed(object sender, System.EventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// F1 opens user-manual topic 173. Unlike the Closing, Loaded and Closed handlers, this one
        /// catches and reports exceptions.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                if (e.Key == Key.F1)
                {
                    DialogHelper.LoadHelpDoc("USERMANUAL", "173");
                }
            }
            catch (Exception exp)
            {
                // Exceptions are reported through ErrorReporter instead of propagating out of the
                // event; the same pattern wraps each button and selection handler below.
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Opens the pure-component dialog preset to the selected material (-1 if none). It hooks
        /// IsPurecomponentUsedInCurrentUtility so that dialog can ask whether a component is used
        /// here. Materials may change while it is open, so the list is rebuilt afterwards and the
        /// previous choice is restored by ID.
        /// </summary>
        private void btnMorePurecomponent_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {

                long lCompIDEdit = -1;
                if (cmbMaterial.SelectedIndex != -1)
                    lCompIDEdit = (cmbMaterial.SelectedItem as MaterialBase).MaterialID;

                PureComponentDlg dlgPure = new PureComponentDlg(m_abpdpnl, dop, false, true, true, lCompIDEdit);
                dlgPure.HasPureComponentHasBeenUsed += new HasPureComponentBeenUsed(IsPurecomponentUsedInCurrentUtility);
                dlgPure.ShowDialog();
                // After the dialog is closed, we need to refresh the list.
                MaterialBase preCompSelected = null;
                // The material is looked up again by ID because the rebuilt list holds the objects
                // now in Materials. If the material was removed, preCompSelected stays null and
                // the selection is cleared.
                if (ownerProject.MaterialManager.Materials.ContainsKey(lCompIDEdit))
                    preCompSelected = ownerProject.MaterialManager.Materials[lCompIDEdit];
                this.ResetMaterialList();
                cmbMaterial.SelectedItem = preCompSelected;

                // Setting SelectedItem above raises UOMComboBox_SelectionChanged, which switches
                // to edit state. This step puts back the initial state when nothing actually
                // differs from the saved utility.
                if (IsModified())
                {
                    this.SetStatusWhenEditUtility();
                }
                else
                {
                    this.SetStatusWhenInitialUtility();
                }
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// On a switch, ChangeUtility may save or refuse. When it refuses, it reselects the old
        /// item and sets isPreviousUtility, and the nested event that reselection raises returns at
        /// the first test. Then, because ChangeUtility returned false, the outer call also returns,
        /// with the flag cleared again.
        /// </summary>
        private void cmbUtility_SelectedChange(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                ComboBoxItem itemRemoved = null;
                if (e.RemovedItems.Count > 0)
                {
                    itemRemoved = e.RemovedItems[0] as ComboBoxItem;
                }

                if (isPreviousUtility || (!this.ChangeUtility(itemRemoved)))
                {
                    isPreviousUtility = false;
                    return;
                }

                // Clearing and refilling the controls raises their change events, which call
                // SetStatusWhenEditUtility; the call to SetStatusWhenInitialUtility at the end
                // resets the buttons.
                this.ClearUserInterface();

                utilityName = string.Empty;
                currentUtility = null;

                ComboBoxItem cbi = cmbUtility.SelectedItem as ComboBoxItem;
                if (cbi != null)
                    currentUtility = cbi.Tag as Utility;

                // An item without a Utility Tag, or no selection at all, leaves the dialog empty.
                if (currentUtility == null)
                {
                    return;
                }

                //LoadAllProperties
                if (!materialLoadedList.Contains(currentUtility.MaterialID) && (currentUtility.MaterialStatus != PersistenceStatus.NEW) )
                {
                    ownerProject.MaterialManager.LoadAllProperties(currentUtility);
                    materialLoadedList.Add(currentUtility.MaterialID);
                }

                this.UpdateUserInterface();

                // Set only after the controls are filled, so it becomes the baseline that later
                // renames are compared with.
                utilityName = currentUtility.Name;
                this.SetStatusWhenInitialUtility();
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Unmodified existing utilities are not saved. A new one is saved even when unchanged.
        /// Failed validation leaves the dialog in edit state with the error shown.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                // Read before saving so the list reset below still runs for a utility that was new
                // when Apply was pressed.
                bool isNew = (currentUtility.MaterialStatus == PersistenceStatus.NEW);

                if ((IsModified()) || (isNew))
                {
                    if (this.ValidateInput() == false)
                    {
                        return;
                    }

                    if (isNew)
                    {
                        ownerProject.MaterialManager.Materials.Add(currentUtility.MaterialID, currentUtility);
                    }

                    this.UpdateUtilityInMemory();
                    this.SubmitChange();
                }

                if (isNew == true)
                {
                    //new item will be set the New status, need to reset the list, 
                    //otherwise, the two new items will have two same item status

                    Utility tempUtilityInEdit = currentUtility;
                    currentUtility = null; // To make sure the select item change event raised by the reset doesn't execute the default validation.

                    // The rebuilt list includes the saved utility because UpdateUtilityInMemory
                    // gives every saved utility property 469, which ResetUtilityList requires.
                    // SetSelectedItem finds the item by name.
                    this.ResetUtilityList();
                    DialogHelper.SetSelectedItem(cmbUtility, tempUtilityInEdit.Name);
                }

                this.SetStatusWhenInitialUtility();
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Delete passes three checks in turn. The utility must not be in use by dop, it must not
        /// be in use in the project (UtilityInProject supplies the warning text), and the user must
        /// confirm. The utility is then marked DELETED so SubmitChange reports it through
        /// UtilityDeleted.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());   
            try
            {
                string captureGroup = cultureHelper.GetString("MaterialDialog");
                string message = null;
                if ((this.dop != null) && (this.dop.HasLongValue(currentUtility.MaterialID)))
                {
                    message = ResourceKey.GetFormattedString("CannotDeleteItem", this.utilityName);
                    ErrorReporter.ErrorReporter.ReportError(captureGroup, ErrorLevel.Error, message, true, false, false);
                    return;
                }

                if (ownerProject.MaterialManager.UtilityInProject(this.currentUtility.MaterialID, this.utilityName, out message))
                {
                    ErrorReporter.ErrorReporter.ReportError(captureGroup, ErrorLevel.Warning, message, true, false, false);
                    return;
                }

                message = cultureHelper.GetFormattedString("DeleteMaterial", this.utilityName);
                if (MessageBox.Show(message, captureGroup, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                this.currentUtility.MaterialStatus = PersistenceStatus.DELETED;
                this.SubmitChange();

                //Clear the controls and memory.
                currentUtility = null;

                // currentUtility is already null here, so the selection change caused by removing
                // the item proceeds without a save prompt.
                DialogHelper.RemoveSelectedItem(cmbUtility);

                this.SetStatusWhenInitialUtility();

                if (dop != null)
                {
                    DynamicListManager.GetDynamicListManagerSingleton(m_abpdpnl, dop.StepID).SourceDataListUpdateNotification(this.ToString(), dop);
                }

                if (ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
                {
                    ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                }
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// A NEW utility is dropped completely: it is removed from Materials and from the combo,
        /// and currentUtility is cleared first so no save prompt appears. For an existing utility
        /// the controls are reloaded from its in-memory values, and the name is reset, which also
        /// drops a pending rename.
        /// </summary>
        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                m_bIsRename = false;
                if (this.currentUtility.MaterialStatus == PersistenceStatus.NEW)
                {
                    ownerProject.MaterialManager.Materials.Remove(currentUtility.MaterialID);
                    currentUtility = null;
                    this.utilityName = string.Empty;

                    DialogHelper.RemoveSelectedItem(cmbUtility);
                }
                else
                {
                    //clear all user interface.
                    this.ClearUserInterface();

                    //revert all user interface.
                    this.UpdateUserInterface();
                    // UpdateUserInterface has already restored the combo text to
                    // currentUtility.Name; this restores the matching edit name.
                    this.utilityName = currentUtility.Name;
                }

                this.SetStatusWhenInitialUtility();
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                this.Close();
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// CreateUtility returns null when the user cancels the name prompt; otherwise the new
        /// utility is inserted into the combo and the dialog enters create state.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                Utility newUtility = this.CreateUtility(false);

                if (newUtility == null)
                {
                    return;
                }

                this.AddUtilityToComboBox(newUtility);
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Same as New, except that the new utility copies the listed properties and the
        /// pseudocomponent of the current utility.
        /// </summary>
        private void btnNewSameAs_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                Utility newUtility = this.CreateUtility(true);
                if (newUtility == null)
                {
                    return;
                }

                this.AddUtilityToComboBox(newUtility);
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Prompts for a new name, starting from the current one; the duplicate check excludes
        /// currentUtility itself. Only the combo text and utilityName change, so IsModified sees
        /// the difference until Apply writes the name into the utility, and m_bIsRename makes
        /// SubmitChange send the rename notification.
        /// </summary>
        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                string newName = string.Empty;

                // Add custom help id
                this.HelpTopicID = "173";
                // HelpTopicID is set just before this dialog is passed to GetNewName as its
                // ISetNewAndRenameHelpID.
                if (nameFactory.GetNewName(DialogType.UTILTIY, this, this.utilityName, true,
                    delegate(string newName1)
                    {
                        return ownerProject.MaterialManager.IsNameDuplicated(newName1, currentUtility, true);
                    }, out newName) == false)
                {
                    return;
                }

                (cmbUtility.SelectedItem as ComboBoxItem).Content = newName;
                this.utilityName = newName;
                m_bIsRename = true;
                this.SetStatusWhenEditUtility();
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Attached to cmbMaterial as well as used by the value/UOM managers' events. Any change
        /// enables Apply and Revert without checking whether values really differ.
        /// </summary>
        private void UOMComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                this.SetStatusWhenEditUtility();
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Any keystroke in a plain property text box moves the dialog to edit state.
        /// </summary>
        private void ValueTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                this.SetStatusWhenEditUtility();
            }
            catch (Exception exp)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorReporter.ErrorLevel.Error,
                    ResourceKey.GetFormattedString("UnexpectError", exp.ToString()), true, false, true);
            }
        }
        #endregion

        /// <summary>
        /// Must run after InitialControls, because it attaches TextChanged to the boxes in
        /// valueTextBoxDictionary. cmbMaterial's SelectionChanged is routed to
        /// UOMComboBox_SelectionChanged.
        /// </summary>
        private void RegisterEvents()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.Closed += new EventHandler(Form_Closed);
            this.Loaded += new RoutedEventHandler(Form_Loaded);
            this.Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);
            this.KeyDown += new KeyEventHandler(Form_KeyDown);

            this.cmbUtility.SelectionChanged += new SelectionChangedEventHandler(cmbUtility_SelectedChange);
            this.btnRename.Click += new RoutedEventHandler(this.btnRename_Click);
            this.btnApply.Click += new RoutedEventHandler(this.btnApply_Click);
            this.btnDelete.Click += new RoutedEventHandler(this.btnDelete_Click);
            this.btnNew.Click += new RoutedEventHandler(this.btnNew_Click);
            this.btnNewSameAs.Click += new RoutedEventHandler(this.btnNewSameAs_Click);
            this.btnRevert.Click += new RoutedEventHandler(this.btnRevert_Click);
            this.btnClose.Click += new RoutedEventHandler(this.btnClose_Click);
            this.btnMorePurecomponent.Click += new RoutedEventHandler(this.btnMorePurecomponent_Click);

            foreach (var textBox in valueTextBoxDictionary)
            {
                textBox.Value.TextChanged += new TextChangedEventHandler(ValueTextBox_TextChanged);
            }

            this.cmbMaterial.SelectionChanged += new SelectionChangedEventHandler(UOMComboBox_SelectionChanged);
        }

        /// <summary>
        /// Fills the pseudocomponent list and creates the three value/UOM managers from the fixed
        /// property IDs and controls. It then maps the plain text boxes and builds propertyIDList:
        /// 469 first, then 903, 915, 913, 914 and 911 from the text boxes, then each manager's
        /// value and UOM IDs. The Contains checks keep each ID in the list once.
        /// </summary>
        private void InitialControls()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.ResetMaterialList();

            managerList = new List<ValueUOMViewManager>();
            ValueUOMViewManager managerTemperature = new ValueUOMViewManager(906, this.txbTemperatureValue, 907, this.cmbTemperatureUOM, this.defalutValueManager, this.ownerProject, this.m_abpdpnl, true, "Temperature");
            managerList.Add(managerTemperature);

            ValueUOMViewManager managerPressure = new ValueUOMViewManager(904, this.txbPressureValue, 905, this.cmbPressureUOM, this.defalutValueManager, this.ownerProject, this.m_abpdpnl, true, "Pressure");
            managerList.Add(managerPressure);

            ValueUOMViewManager managerCost = new ValueUOMViewManager(909, this.txbCostValue, 910, this.cmbCostUOM, this.defalutValueManager, this.ownerProject, this.m_abpdpnl, true, "MaterialCost", "UtilityCost");
            managerList.Add(managerCost);

            valueTextBoxDictionary = new Dictionary<long, TextBox>();
            valueTextBoxDictionary.Add(903, this.txbAliasValue);
            valueTextBoxDictionary.Add(915, this.txbCompanyCode);
            valueTextBoxDictionary.Add(913, this.txbDescription);
            valueTextBoxDictionary.Add(914, this.txbSafetyNote);
            valueTextBoxDictionary.Add(911, this.txbWhoEntered);

            propertyIDList = new List<long>();
            propertyIDList.Add(469);
            
            foreach (var textBox  in valueTextBoxDictionary)
            {
                if (!propertyIDList.Contains(textBox.Key))
                {
                    propertyIDList.Add(textBox.Key);
                }
            }

            foreach (var manager in managerList)
            {
                if (!propertyIDList.Contains(manager.ValuePropertyID))
                {
                    propertyIDList.Add(manager.ValuePropertyID);
                }

                if (!propertyIDList.Contains(manager.UOMPropertyID))
                {
                    propertyIDList.Add(manager.UOMPropertyID);
                }

                // Changes inside a manager lead to the same edit state as typing in a plain text
                // box.
                manager.UOMChanged += new ValueUOMViewManager.UOMChangedHandler(this.SetStatusWhenEditUtility);
                manager.ValueChanged += new ValueUOMViewManager.ValueChangedHandler(this.SetStatusWhenEditUtility);
            }
        }

        /// <summary>
        /// Empties the text boxes and removes their tooltips and error effects, detaches the
        /// managers from any utility, and clears the pseudocomponent selection. Callers reset the
        /// button state afterwards, since these changes raise the edit events.
        /// </summary>
        private void ClearUserInterface()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            foreach (var textBox in valueTextBoxDictionary)
            {
                textBox.Value.Text = string.Empty;
                textBox.Value.ToolTip = null;
                DialogHelper.ClearBitmapEffect(textBox.Value);
            }

            foreach (var manager in managerList)
            {
                manager.Material = null;
                manager.ClearErrorEffect();
            }

            cmbMaterial.SelectedIndex = -1;
        }

        /// <summary>
        /// Returns true when the selection may move to the new item. With no current utility, or no
        /// changes, it returns true at once. Otherwise the user chooses Save, Cancel or Discard.
        /// Save writes to currentUtility, which at this point is still the utility being left.
        /// </summary>
        private bool ChangeUtility(ComboBoxItem previousItem)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (currentUtility == null)
            {
                return true;
            }

            string oldUtilityName = previousItem.Content as string;

            if (this.IsModified())
            {
                bool isNeedUpdate = false;

                ConfirmChangedDlg dialog = new ConfirmChangedDlg();
                dialog.ShowDialog();
                // If the dialog returns no listed choice, the switch goes ahead without saving.
                switch (dialog.UserSelection)
                {
                    case ConfirmChangedDlg.UserSelectionType.Save:

                        // If input is invalid, stay at current utility.
                        isNeedUpdate = true;
                        // Invalid input is treated like Cancel: the dialog stays on the current
                        // utility so the error can be fixed.
                        if (this.ValidateInput() == false)
                        {
                            isPreviousUtility = true;
                            isNeedUpdate = false;
                        }
                        break;

                    case ConfirmChangedDlg.UserSelectionType.Cancel:
                        isPreviousUtility = true;
                        break;

                    case ConfirmChangedDlg.UserSelectionType.Discard:
                        // Discard puts the old name back into the combo item, undoing a displayed
                        // rename; nothing is written to the utility.
                        previousItem.Content = currentUtility.Name;
                        isPreviousUtility = false;
                        m_bIsRename = false;
                        break;

                    default:
                        break;
                }

                //User cancel, recover the item to previous item.
                if (isPreviousUtility == true)
                {
                    // Reselecting the old item raises SelectionChanged, and the handler ignores
                    // that event because isPreviousUtility is set.
                    cmbUtility.SelectedItem = previousItem;
                    return false;
                }

                //Save change to BMD.
                if (isNeedUpdate == true)
                {
                    this.UpdateUtilityInMemory();
                    this.SubmitChange();
                }
            }

            return true;
        }

        #region common function

        private string LoadPreferUOM(string UOMName)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            return DialogHelper.LoadPreferUOM(UOMName, this.defalutValueManager);
        }

        /// <summary>
        /// Tag holds the utility object that cmbUtility_SelectedChange reads back as
        /// currentUtility; Content is the displayed name.
        /// </summary>
        private void AddUtilityToComboBox(Utility newUtility)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            ComboBoxItem item = new ComboBoxItem();
            item.Content = newUtility.Name;
            item.Tag = newUtility;
            DialogHelper.InsertToSelectedIndex(cmbUtility, item);
            this.SetStatusWhenCreateNewUtility();
        }

        /// <summary>
        /// Lists only type-4 materials that have property 469, which holds the pseudocomponent ID,
        /// sorted by MaterialNameComparer. A type-4 material without that property is not listed.
        /// </summary>
        private void ResetUtilityList()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            // The selected index is changed along with the items creation, 
            // it will cause the current utility is lost.
            cmbUtility.Items.Clear();
            cmbUtility.Items.Clear();

            List<MaterialBase> utilityList = new List<MaterialBase>();

            foreach(var item in ownerProject.MaterialManager.Materials)
            {
                MaterialBase material = item.Value;

                if ((material.MaterialTypeID == 4) && material.Properties.ContainsKey(469))
                {
                    utilityList.Add(material);
                }
            }

            utilityList.Sort(MaterialNameComparer.GetSingleton());

            foreach(var obj in utilityList)
            {
                MaterialBase material = obj;
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = material;
                item.Content = material.Name;
                cmbUtility.Items.Add(item);
            }
        }

        /// <summary>
        /// Selects by name when utilityID is a type-4 material in Materials. Otherwise it selects
        /// the first item, and with an empty list it selects nothing.
        /// </summary>
        private void SelectUtility(long utilityID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            bool isSelected = false;

            MaterialManager manager = ownerProject.MaterialManager;
            if (manager.Materials.ContainsKey(utilityID))
            {
                MaterialBase material = manager.Materials[utilityID];
                if (material.MaterialTypeID == 4)
                {
                    DialogHelper.SetSelectedItem(cmbUtility, material.Name);
                    isSelected = true;
                }
            }

            if ((isSelected == false) && (cmbUtility.Items.Count > 0))
            {
                cmbUtility.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Offers only type-1 and type-5 materials, sorted by name, as pseudocomponents. The items
        /// are the MaterialBase objects themselves, so SelectedItem returns a material directly.
        /// </summary>
        private void ResetMaterialList()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            cmbMaterial.Items.Clear();
            List<MaterialBase> materialList = new List<MaterialBase>();
            foreach (var item in ownerProject.MaterialManager.Materials)
            {
                MaterialBase material = item.Value;
                if ((material.MaterialTypeID == 1) || (material.MaterialTypeID == 5))
                {
                    materialList.Add(material);
                }
            }

            materialList.Sort(MaterialNameComparer.GetSingleton());

            foreach (var obj in materialList)
            {
                MaterialBase material = obj as MaterialBase;
                cmbMaterial.Items.Add(material);
            }
        }

        /// <summary>
        /// Merges the units returned by LoadUOMList for the current step with the entries the combo
        /// already holds, makes sure one blank entry exists, sorts with SortHelper.Compare, and
        /// refills the combo. The existing items must be strings for the foreach cast. Example:
        /// loaded {"b","a"} and combo {" ","c"} give {"b","a","c"} plus one " ", which is then
        /// sorted.
        /// </summary>
        private void FillUOMComboBox(string UOMName, ComboBox targetComboBox)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            List<string> allUOMList = DialogHelper.LoadUOMList(this.m_abpdpnl, this.ownerProject.StepIDCurrent, UOMName);

            foreach (string item in targetComboBox.Items)
            {
                if (!NULL_UOM_VALUE.Equals(item))
                {
                    allUOMList.Add(item);
                }
            }

            if (!allUOMList.Contains(NULL_UOM_VALUE))
            {
                allUOMList.Add(NULL_UOM_VALUE);
            }

            allUOMList.Sort(SortHelper.Compare);

            targetComboBox.Items.Clear();
            foreach (var UOM in allUOMList)
            {
                targetComboBox.Items.Add(UOM);
            }
        }

        /// <summary>
        /// Create a new utility. 
        /// </summary>
        /// <param name="isNewSameAs"> True, copy all current display data into new item.
        ///                            False, create empty data for new utility.</param>
        /// <returns></returns>
        private Utility CreateUtility(bool isNewSameAs)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            // Returns null if the name prompt is cancelled. The duplicate check runs across type-4
            // materials and excludes no existing utility. The new utility is not added to
            // Materials here; Apply or closing the dialog adds it.
            string materialName = string.Empty;

            // Add custom help id
            this.HelpTopicID = "173";
            if (nameFactory.GetNewName(DialogType.UTILTIY, this, null, false,
                delegate(string newName1)
                {
                    return ownerProject.MaterialManager.IsNameDuplicated(newName1, null, 4, true);
                }, out materialName) == false)
            {
                return null;
            }

            Utility newUtility = new Utility();

            newUtility.MaterialStatus = PersistenceStatus.NEW;
            newUtility.MaterialTypeID = 4;

            long newID = -1;
            // GetUniqueMaterialID returns, through the out parameter, an ID that is not yet used
            // in the material manager.
            DialogHelper.GetUniqueMaterialID(ownerProject.MaterialManager, out newID);
            newUtility.MaterialID = newID;
            newUtility.Name = materialName;

            if (isNewSameAs == true)
            {
                // Copies from currentUtility.Properties, so the copy holds the values last written
                // into that object; unsaved text in the controls is not copied. Each copied
                // property is marked NEW so it is inserted for the new utility.
                foreach (long propertyID in propertyIDList)
                {
                    if (currentUtility.Properties.ContainsKey(propertyID))
                    {
                        MaterialProperty materialProperty = null;
                        if (newUtility.Properties.ContainsKey(propertyID))
                        {
                            materialProperty = newUtility.Properties[propertyID];
                        }
                        else
                        {
                            materialProperty = new MaterialProperty();
                            newUtility.Properties.Add(propertyID, materialProperty);
                        }

                        materialProperty.PropertyStatus = PersistenceStatus.NEW;
                        materialProperty.PropertyType = currentUtility.Properties[propertyID].PropertyType;
                        materialProperty.Value = currentUtility.Properties[propertyID].Value;
                        materialProperty.UOM = currentUtility.Properties[propertyID].UOM;
                        materialProperty.Comment = currentUtility.Properties[propertyID].Comment;
                    }
                }

                // Property 469 holds the pseudocomponent's material ID as text, for example "42".
                // The ID is parsed and looked up in Materials to set the copy's pseudocomponent.
                if (newUtility.Properties.ContainsKey(469))
                {
                    long compId = Convert.ToInt64(newUtility.Properties[469].Value);
                    newUtility.Pseudocomponent = ownerProject.MaterialManager.Materials[compId] as MaterialBase;
                }
            }

            return newUtility;
        }
        #endregion

        #region update 
        /// <summary>
        /// Requires a current utility. It checks the edited name, then each manager, then each text
        /// box, then the pseudocomponent, and returns at the first difference found.
        /// </summary>
        private bool IsModified()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (!this.currentUtility.Name.Equals(this.utilityName))
            {
                return true;
            }

            foreach (var mananger in managerList)
            {
                if (mananger.IsModified() == true)
                {
                    return true;
                }
            }

            foreach (var textBox in valueTextBoxDictionary)
            {
                if (DialogHelper.IsTextBoxModified(currentUtility, textBox.Value, textBox.Key))
                {
                    return true;
                }
            }

            MaterialBase component = cmbMaterial.SelectedItem as MaterialBase;
            bool modified = false;
            // Exactly one side being null counts as a change; when both are null, modified stays
            // false.
            if ( ((component == null) && (currentUtility.Pseudocomponent != null)) ||
                 ((component != null) && (currentUtility.Pseudocomponent == null))   )
            {
                modified = true;
            }

            // Matching is by ID, not object. Example: the saved pseudocomponent has ID 12 and the
            // rebuilt list's entry with ID 12 is selected, so the result is not modified and the
            // utility now refers to the selected object.
            if ((component != null) && (currentUtility.Pseudocomponent != null) )
            {
                if (component.MaterialID == currentUtility.Pseudocomponent.MaterialID)
                {
                    modified = false;
                    //needed to update the UOM even they have the same material ID
                    currentUtility.Pseudocomponent = component;
                }
                else
                {
                    modified = true;
                }
            }

            return modified;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. The name checks cover empty, longer
        /// than 255 characters, duplicate (excluding this utility) and special characters; then a
        /// pseudocomponent must be selected; then each manager is checked; then each text box goes
        /// through ValidateNoUOMProperty for type 4. Name errors focus Rename, because the name is
        /// not edited directly.
        /// </summary>
        private bool ValidateInput()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            foreach (var manager in managerList)
            {
                // This need to be executed before ValueUOMViewManager.IsInputValid. 
                manager.ClearErrorEffect();
            }

            //validate name.
            string captureGroup = cultureHelper.GetString("MaterialDialog");
            string message = null;
            if (string.IsNullOrEmpty(this.utilityName))
            {
                message = cultureHelper.GetString("NULLMaterialName");
                ErrorReporter.ErrorReporter.ReportError(captureGroup, ErrorLevel.Error, message, true, false, false);
                this.btnRename.Focus();
                return false;
            }

            // Example: a 256-character name fails here with the MaterialLength message formatted
            // with 255.
            if (this.utilityName.Length > 255)
            {
                message = ResourceKey.GetFormattedString("MaterialLength", 255);
                ErrorReporter.ErrorReporter.ReportError(captureGroup, ErrorLevel.Error, message, true, false, false);
                this.btnRename.Focus();
                return false;
            }

            if (ownerProject.MaterialManager.IsNameDuplicated(this.utilityName, this.currentUtility, true))
            {
                message = cultureHelper.GetString("DuplicateUtilityName");
                ErrorReporter.ErrorReporter.ReportError(captureGroup, ErrorLevel.Error, message, true, false, false);
                this.btnRename.Focus();
                return false;
            }

            //Validate special characters
            if (Project.HasSpecialCharacters(ref this.utilityName, out message))
            {
                ErrorReporter.ErrorReporter.ReportError(captureGroup, ErrorLevel.Error, message, true, false, false);
                this.btnRename.Focus();
                return false;
            }

            // The error effect from an earlier attempt is removed first, so a now-valid selection
            // no longer shows as an error.
            DialogHelper.ClearBitmapEffect(cmbMaterial);

            if ((cmbMaterial.SelectedItem as MaterialBase) == null)
            {
                DialogHelper.SetErrorBitmapEffect(cmbMaterial);
                cmbMaterial.ToolTip = cultureHelper.GetFormattedString("NoPseudocomponent", utilityName);
                cmbMaterial.Focus();
                return false;
            }

            foreach (var mananger in managerList)
            {
                if (!mananger.IsInputValid(ownerProject.MaterialManager))
                {
                    return false;
                }
            }

            foreach (var textBox in valueTextBoxDictionary)
            {
                DialogHelper.ClearBitmapEffect(textBox.Value);
                string tip = null;
                // An empty tip from the validator is replaced with the generic InputInvalid text
                // so the failing box still explains itself.
                if (ownerProject.MaterialManager.ValidateNoUOMProperty(4, textBox.Key, (object)textBox.Value.Text, out tip) == false)
                {
                    if (String.IsNullOrEmpty(tip))
                    {
                        tip = cultureHelper.GetString("InputInvalid");
                    }
                    textBox.Value.ToolTip = tip;
                    DialogHelper.SetErrorBitmapEffect(textBox.Value);
                    textBox.Value.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies currentUtility into the controls. The pseudocomponent is selected by its object
        /// in cmbMaterial's items, the selected combo item's text is reset to the stored name, the
        /// managers are bound to the utility, and each text box is filled from its property ID. A
        /// utility item must be selected in cmbUtility.
        /// </summary>
        private void UpdateUserInterface()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (this.currentUtility == null)
            {
                return;
            }

            this.cmbMaterial.SelectedItem = this.currentUtility.Pseudocomponent;

            ComboBoxItem selectedItem = cmbUtility.SelectedItem as ComboBoxItem;

            selectedItem.Content = currentUtility.Name;

            foreach (var manager in managerList)
            {
                manager.Material = currentUtility;
            }

            foreach (var textBox in valueTextBoxDictionary)
            {
                DialogHelper.SetValueToTextBox(this.currentUtility, textBox.Value, textBox.Key);
            }
        }

        /// <summary>
        /// Copies the controls into currentUtility. Callers run ValidateInput first, which ensures
        /// a pseudocomponent is selected before its ID is read.
        /// </summary>
        private void UpdateUtilityInMemory()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            currentUtility.Name = utilityName;
            currentUtility.Pseudocomponent = cmbMaterial.SelectedItem as MaterialBase;


            MaterialProperty materialProperty = null;
            // Property 469 is marked MODIFIED when it already exists, or added as NEW; either way
            // it receives the pseudocomponent ID as text, so ID 42 becomes "42".
            if (this.currentUtility.Properties.ContainsKey(469))
            {
                materialProperty = this.currentUtility.Properties[469];
                materialProperty.PropertyStatus = PersistenceStatus.MODIFIED;
            }
            else
            {
                materialProperty = new MaterialProperty();
                materialProperty.PropertyStatus = PersistenceStatus.NEW;
                currentUtility.Properties.Add(469, materialProperty); 
            }
            materialProperty.Value = currentUtility.Pseudocomponent.MaterialID.ToString();
            materialProperty.PropertyType = this.ownerProject.MaterialManager.TypeMaterialProperties[469];

            foreach (var manager in managerList)
            {
                manager.UpdataMaterialProperty(ownerProject.MaterialManager);
            }

            foreach (var textBox in valueTextBoxDictionary)
            {
                DialogHelper.UpdatePropertyValue(textBox.Value, textBox.Key, currentUtility, ownerProject.MaterialManager);
            }

            // Only NO_CHANGE becomes MODIFIED; NEW and other statuses are kept so SubmitChange
            // sends the matching notification.
            if (currentUtility.MaterialStatus == PersistenceStatus.NO_CHANGE)
            {
                currentUtility.MaterialStatus = PersistenceStatus.MODIFIED;
            }

        }

        /// <summary>
        /// Saves the material manager's changes to the database, then notifies listeners. The
        /// status is read before UpdateDBData so the switch uses the status the utility had going
        /// in; NO_CHANGE gets no per-status call. UtilityModifiedInProject is called on every
        /// submit.
        /// </summary>
        private void SubmitChange()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            PersistenceStatus preStatus = currentUtility.MaterialStatus;
            this.ownerProject.MaterialManager.UpdateDBData();

            switch (preStatus)
            {
                case PersistenceStatus.NEW:
                    this.ownerProject.MaterialManager.UtilityAdded(currentUtility.MaterialID);
                    break;
                case PersistenceStatus.DELETED:
                    this.ownerProject.MaterialManager.UtilityDeleted(currentUtility.MaterialID);
                    break;
                case PersistenceStatus.MODIFIED:
                    this.ownerProject.MaterialManager.UtilityModified(currentUtility.MaterialID);
                    break;
            }

            this.ownerProject.MaterialManager.UtilityModifiedInProject(currentUtility.MaterialID);

            if (dop != null)
            {
                DynamicListManager.GetDynamicListManagerSingleton(m_abpdpnl, dop.StepID).SourceDataListUpdateNotification(this.ToString(), dop);
            }

            if (ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                // The rename notification is sent once, with the new name, and the flag is cleared
                // only when the unmanaged callback is present.
                if (m_bIsRename)
                {
                    ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyRenameUtilityInProject(currentUtility.MaterialID, currentUtility.Name);
                    m_bIsRename = false;
                }

            }
        }

        /// <summary>
        /// Callback for PureComponentDlg. It reports the component as used, and shows a message,
        /// only when the given ID matches the type-1 or type-5 material currently selected in
        /// cmbMaterial. That is the on-screen choice, not the saved pseudocomponent. Otherwise
        /// bNotUsed stays true.
        /// </summary>
        private void IsPurecomponentUsedInCurrentUtility(long lPureCompId, out bool bNotUsed)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            bNotUsed = true;
            MaterialBase curMat = cmbMaterial.SelectedItem as MaterialBase;
            if (curMat != null && curMat.MaterialID == lPureCompId)
            {
                if (curMat.MaterialTypeID == 1 ||
                    curMat.MaterialTypeID == 5)
                {
                    bNotUsed = false;
                    string message = ResourceKey.GetString("PureComponentUsedInCurrentUtility");
                    ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Message, message, true, false, false);
                }
            }
        }

        #endregion

        #region status 

        /// <summary>
        /// Enables or disables every input control: the managers' value boxes and unit combos, the
        /// plain text boxes and the pseudocomponent combo.
        /// </summary>
        private void EnableAllEditableControls(bool isEnable)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            foreach (var manager in managerList)
            {
                manager.EnableUOMComboBox(isEnable);
                manager.EnableValueTextBox(isEnable);
            }

            foreach (var textBox in valueTextBoxDictionary)
            {
                textBox.Value.IsEnabled = isEnable;
            }

            cmbMaterial.IsEnabled = isEnable;
        }

        /// <summary>
        /// Sets all eight buttons at once; callers then override individual buttons.
        /// </summary>
        private void SetButtonStatus(bool isEnable)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.btnRename.IsEnabled = isEnable;
            this.btnMorePurecomponent.IsEnabled = isEnable;
            this.btnNew.IsEnabled = isEnable;
            this.btnNewSameAs.IsEnabled = isEnable;
            this.btnApply.IsEnabled = isEnable;
            this.btnDelete.IsEnabled = isEnable;
            this.btnRevert.IsEnabled = isEnable;
            this.btnClose.IsEnabled = isEnable;           
        }

        /// <summary>
        /// Idle state after loading, saving or reverting. With no utilities, only New and Close
        /// stay usable. Otherwise everything is enabled except Apply and Revert, since there is
        /// nothing to save.
        /// </summary>
        private void SetStatusWhenInitialUtility()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            cmbUtility.IsEnabled = true;

            if (cmbUtility.Items.IsEmpty)
            {
                this.EnableAllEditableControls(false);
                this.SetButtonStatus(false);
                this.btnNew.IsEnabled = true;
                this.btnClose.IsEnabled = true;
            }
            else
            {
                this.EnableAllEditableControls(true);
                this.SetButtonStatus(true);
                this.btnApply.IsEnabled = false;
                this.btnRevert.IsEnabled = false;
            }
        }

        /// <summary>
        /// Create state for an unsaved new utility. The utility combo is locked so the user cannot
        /// leave the item by selection; New, New Same As and Delete are off, while Apply, Revert,
        /// Rename and Close stay on.
        /// </summary>
        private void SetStatusWhenCreateNewUtility()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.EnableAllEditableControls(true);
            cmbUtility.IsEnabled = false;

            this.SetButtonStatus(true);
            this.btnNew.IsEnabled = false;
            this.btnNewSameAs.IsEnabled = false;
            this.btnDelete.IsEnabled = false;
        }

        /// <summary>
        /// Edit state. A NEW utility keeps the stricter create state. Otherwise every button is on
        /// except New and New Same As, and the utility combo stays enabled, so switching goes
        /// through the ChangeUtility prompt.
        /// </summary>
        private void SetStatusWhenEditUtility()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            cmbUtility.IsEnabled = true;

            if ((currentUtility != null) && (currentUtility.MaterialStatus == PersistenceStatus.NEW))
            {
                this.SetStatusWhenCreateNewUtility();
            }
            else
            {
                this.SetButtonStatus(true);
                this.btnNew.IsEnabled = false;
                this.btnNewSameAs.IsEnabled = false;
            }
        }
        #endregion
        
        #region ISetNewAndRenameHelpID Members

        /// <summary>
        /// Set to "173" before each name prompt; exposed through ISetNewAndRenameHelpID.
        /// </summary>
        public string HelpTopicID { get; set;}

        #endregion
    }
}
