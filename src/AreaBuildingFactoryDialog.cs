/*
 * Lets the user browse, create, rename and delete one kind of plant-structure object (an area,
 * building or factory, chosen once by DlgType) held in an EquipmentManager. m_Object is the
 * current object, and m_sdChoices maps the ID to the name of every object not pending deletion.
 * The combo box is rebuilt from m_sdChoices, with each item's Content holding a name and its Tag
 * holding the ID. A rename or new object lives only in the combo item and m_ModifiedFlag until
 * Apply, a Save on selection change or a Yes on closing runs Validate and then UpdateData, which
 * writes the name and status back and submits through the manager. m_isLoading is raised around
 * programmatic selection changes so the SelectionChanged handler does not prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Utility;
using BelneLia.BatchPlus.ErrorReporter;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This dialog manages the areas, buildings and factories of a plant.
    /// </summary>
    public partial class AreaBuildingFactoryDialog : Window, ISetNewAndRenameHelpID
    {
        #region Member Data
        /// <summary>
        /// Define types of view dialogs.
        /// </summary>
        [Flags]
        public enum DlgType
        {
            /// <summary>
            /// Every switch in the dialog branches on these values to choose the manager
            /// collection, title, help topic and submit call; ToString of the value also feeds the
            /// delete prompt and the validation caption.
            /// </summary>
            Area,
            Building,
            Factory,
        };

        /// <summary>
        /// Static, so one fully opaque brush with ARGB 255, 128, 64, 0 is shared by every instance.
        /// </summary>
        public static SolidColorBrush scbBorder = new SolidColorBrush(Color.FromArgb(255, 128, 64, 0));

        /// <summary>
        /// Fixed for the dialog's lifetime; the casts in ObjectID, ObjectName and ObjectStatus
        /// assume m_Object matches this type.
        /// </summary>
        private DlgType m_dlgType;
        /// <summary>
        /// Keyed by ID, so iteration and ElementAt(0) follow ascending ID, not name order; it is
        /// the source for the duplicate-name checks in Validate and IsNameDuplicated. A NEW object
        /// is not in it until AddObjectToEqm adds it.
        /// </summary>
        private SortedDictionary<long, string> m_sdChoices = new SortedDictionary<long, string>();
        /// <summary>
        /// Bound to the buttons' IsEnabled: true enables Apply and Revert, while New and Delete
        /// read it through SelectButtonConverter.
        /// </summary>
        public ModifiedFlag m_ModifiedFlag = new ModifiedFlag();
        /// <summary>
        /// Holds an Area, Building or Factory matching m_dlgType, or null when nothing is selected;
        /// ObjectID then reports -1.
        /// </summary>
        public object m_Object;
        private EquipmentManager m_eqmManager;
        /// <summary>
        /// Set to true after a successful Apply or Delete, so the owner can see whether the manager
        /// was changed while the dialog was open.
        /// </summary>
        public bool HasSubmitted { get; set; }
        private CultureHelper m_CulHelper;
        /// <summary>
        /// While true, m_cbObject_SelectionChanged returns at once, so selections made by code
        /// neither prompt nor reload m_Object.
        /// </summary>
        private bool m_isLoading;

        /// <summary>
        /// Obtained per class type in the constructor; each method and most property accessors log
        /// their call through it.
        /// </summary>
        BelneLia.ABPDCodeCoverage abpdcc = null;
        #endregion

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="eqmManager"></param>
        /// <param name="objID"></param>
        /// <param name="type"></param>
        public AreaBuildingFactoryDialog(Window owner, EquipmentManager eqmManager, 
            long objID, DlgType type)
        {
            abpdcc = BelneLia.ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The check runs before any state is set, so a null manager stops construction before
            // the window is built.
            if (eqmManager == null)
                throw new ArgumentNullException();
            m_eqmManager = eqmManager;
            m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources",
                typeof(PureComponentDlg).Assembly);
            m_dlgType = type;
            // Must run before InitializeChoices, which reads ObjectStatus to decide whether to
            // append an unsaved NEW item; an objID of -1 or an ID the manager lacks leaves
            // m_Object null.
            GetObject(objID, out m_Object);
            InitializeComponent();
            InitializeControl();
            // Fills m_sdChoices, which PickOne below needs, so this order cannot be swapped.
            InitializeChoices();
           
            // Pick one area  if objID is -1
            if (m_Object == null)
                PickOne();
            // Goes through the local SetSelectedItem so m_isLoading hides the change from the
            // SelectionChanged handler and the modified flag starts false.
            SetSelectedItem(m_cbObject, ObjectID);

            Owner = owner;
            HasSubmitted = false;
            // Paired with ResetExceptionHandler in the Closed handler.
            DialogHelper.SetExceptionHandler();
        }

        /// <summary>
        /// Set dialog.
        /// </summary>
        private void InitializeControl()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Title
            InitializeTitle();

            // Escape now closes the window, which still passes through the Closing handler and its
            // save prompt.
            m_btnClose.IsCancel = true;            

            // Event subscription
            KeyDown += new KeyEventHandler(AreaBuildingFactoryDialog_KeyDown);
            Closed += new EventHandler(AreaBuildingFactoryDialog_Closed);
            Closing += new System.ComponentModel.CancelEventHandler(AreBuildingFactoryDialog_Closing);
            m_btnRename.Click += new RoutedEventHandler(m_btnRename_Click);
            m_btnNew.Click += new RoutedEventHandler(m_btnNew_Click);
            m_btnDelete.Click += new RoutedEventHandler(m_btnDelete_Click);
            m_btnRevert.Click += new RoutedEventHandler(m_btnRevert_Click);
            m_btnApply.Click += new RoutedEventHandler(m_btnApply_Click);
            m_cbObject.SelectionChanged += new SelectionChangedEventHandler(m_cbObject_SelectionChanged);

            // Data binding
            Binding bnModifiedFlag = new Binding("ModifiedFlagProperty");
            bnModifiedFlag.Source = m_ModifiedFlag;
            // Apply and Revert are enabled exactly while ModifiedFlagProperty is true.
            m_btnApply.SetBinding(IsEnabledProperty, bnModifiedFlag);
            m_btnRevert.SetBinding(IsEnabledProperty, bnModifiedFlag);
            Binding binding = new Binding("ModifiedFlagProperty");
            binding.Source = m_ModifiedFlag;
            // New and Delete get the same flag through SelectButtonConverter, so their enabled
            // state is whatever that converter derives from it.
            binding.Converter = new SelectButtonConverter();            
            m_btnNew.SetBinding(IsEnabledProperty, binding);
            m_btnDelete.SetBinding(IsEnabledProperty, binding);
        }

        /// <summary>
        /// Set dialog title.
        /// </summary>
        private void InitializeTitle()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            string strTitle;
            // For each type, a null or empty resource string falls back to a fixed English title.
            switch (m_dlgType)
            {
                case DlgType.Area:
                    strTitle = m_CulHelper.GetString("AreaDlgTitle");
                    if (!string.IsNullOrEmpty(strTitle))
                        Title = strTitle;
                    else
                        Title = @"Area Dialog";
                    break;
                case DlgType.Building:
                    strTitle = m_CulHelper.GetString("BuildingDlgTitle");
                    if (!string.IsNullOrEmpty(strTitle))
                        Title = strTitle;
                    else
                        Title = @"Building Dialog";
                    break;
                case DlgType.Factory:
                    strTitle = m_CulHelper.GetString("FactoryDlgTitle");
                    if (!string.IsNullOrEmpty(strTitle))
                        Title = strTitle;
                    else
                        Title = @"Factory Dialog";
                    break;
            }
        }

        /// <summary>
        /// Pick the first area if exit when opening dialog
        /// </summary>
        private void PickOne()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Leaves m_Object unchanged when there is nothing to pick; callers that need it
            // cleared set it to null first.
            if (m_sdChoices.Count <= 0)
                return;

            // ElementAt(0) on a SortedDictionary returns the smallest key. With IDs 7, 3 and 12
            // the dialog picks 3, not the alphabetically first name.
            long nKey = m_sdChoices.ElementAt(0).Key;
            GetObject(nKey, out m_Object);
        }

        /// <summary>
        /// Get an object by key in the eqmManager
        /// </summary>
        /// <param name="objID"></param>
        /// <param name="obj"></param>
        private void GetObject(long objID, out object obj)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Null is the result for -1, for an unknown ID and for any type the switch does not
            // match.
            obj = null;
            if (objID == -1)
                return;
            switch (m_dlgType)
            {
                case DlgType.Area:
                    if (m_eqmManager.Areas.ContainsKey(objID))
                        obj = m_eqmManager.Areas[objID];
                    break;
                case DlgType.Building:
                    if (m_eqmManager.Buildings.ContainsKey(objID))
                        obj = m_eqmManager.Buildings[objID];
                    break;
                case DlgType.Factory:
                    if (m_eqmManager.Factories.ContainsKey(objID))
                        obj = m_eqmManager.Factories[objID];
                    break;
            }
        }

        /// <summary>
        /// Initialize the m_cbObject control and m_sdChoices with the current objects.
        /// </summary>
        private void InitializeChoices()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Both the combo items and m_sdChoices are rebuilt from the manager each time, so
            // edits that exist only in combo item content are replaced by stored names.
            m_cbObject.Items.Clear();
            m_sdChoices.Clear();
            switch (m_dlgType)
            {
                case DlgType.Area:
                    foreach (var pair in m_eqmManager.Areas)
                    {
                        // Objects pending deletion are hidden from the list and from the
                        // duplicate-name checks.
                        if (pair.Value.Status != PersistenceStatus.PENDING_DELETE)
                            m_sdChoices.Add(pair.Key, pair.Value.Name);
                    }
                    break;
                case DlgType.Building:
                    foreach (var pair in m_eqmManager.Buildings)
                    {
                        if (pair.Value.Status != PersistenceStatus.PENDING_DELETE)
                            m_sdChoices.Add(pair.Key, pair.Value.Name);
                    }
                    break;
                case DlgType.Factory:
                    foreach (var pair in m_eqmManager.Factories)
                    {
                        if (pair.Value.Status != PersistenceStatus.PENDING_DELETE)
                            m_sdChoices.Add(pair.Key, pair.Value.Name);
                    }
                    break;
            }

            // Sorting
            List<KeyValuePair<long, string>> ls = new List<KeyValuePair<long, string>>(m_sdChoices);
            // The list is sorted by name for display through SortHelper.Compare, while m_sdChoices
            // itself stays ordered by ID.
            ls.Sort((x, y) => SortHelper.Compare(x.Value, y.Value));
            foreach (var item in ls)
            {
                ComboBoxItem cbItem = new ComboBoxItem();
                cbItem.Content = item.Value;
                cbItem.Tag = item.Key;
                m_cbObject.Items.Add(cbItem);
            }
            // An unsaved NEW object is not in the manager, so the loop above cannot list it; it is
            // appended last, outside the name sort, with its own ID as Tag.
            if (ObjectStatus == PersistenceStatus.NEW)
            {
                ComboBoxItem cbNewItem = new ComboBoxItem();
                cbNewItem.Content = ObjectName;
                cbNewItem.Tag = ObjectID;
                m_cbObject.Items.Add(cbNewItem);
            }
        }

        /// <summary>
        /// Reinitializes the m_cbObject control and selects the current object.
        /// </summary>
        private void InitializeData()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Reselecting by ID through SetSelectedItem also clears the modified flag.
            InitializeChoices();
            SetSelectedItem(m_cbObject, ObjectID);
        }

        /// <summary>
        /// To Check if there are any changes made to data in the dialog.
        /// </summary>
        /// <returns>If data has been changed, return true; else return false.</returns>
        private bool IsModified()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // An unsaved NEW object counts as modified even when the flag is false, so switching
            // away or closing prompts until it is applied or reverted.
            return ObjectStatus == PersistenceStatus.NEW || m_ModifiedFlag.ModifiedFlagProperty;
        }

        /// <summary>
        /// Update data from the dialog to the eqmManager.
        /// </summary>
        private void UpdateData(string name)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The status is read before the name is written so the branches below act on the state
            // the object had on entry.
            PersistenceStatus status = ObjectStatus;

            // Updates status to eqmManager
            ObjectName = name;
            // A stored, untouched object is marked PENDING_MODIFY so the submit below picks it up;
            // other statuses are left as they are.
            if (status == PersistenceStatus.NON_PERSISTENT)
            {
                status = ObjectStatus = PersistenceStatus.PENDING_MODIFY;
            }

            // A NEW object reaches the manager only here, after it has its final name.
            if (status == PersistenceStatus.NEW)
            {
                // Add the object to the eqmManager and dlg map
                 AddObjectToEqm();
            }

            // Submit changes.
            switch (m_dlgType)
            {
                case DlgType.Area:
                    m_eqmManager.SubmitArea();
                    break;
                case DlgType.Building:
                    m_eqmManager.SubmitBuilding();
                    break;
                case DlgType.Factory:
                    m_eqmManager.SubmitFactory();
                    break;
            }
            m_ModifiedFlag.ModifiedFlagProperty = false;
        }

        /// <summary>
        /// Add an object to equipmentManager and dlg map.
        /// </summary>
        private void AddObjectToEqm()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The ID is read once and is used for both the manager check and the m_sdChoices
            // entry.
            long objID = ObjectID;
            switch (m_dlgType)
            {
                case DlgType.Area:
                    // Skips the add when the manager already holds this ID, so calling this twice
                    // does not add the object twice.
                    if (!m_eqmManager.Areas.ContainsKey(objID))
                        m_eqmManager.AddArea(m_Object as Area);
                    break;
                case DlgType.Building:
                    if (!m_eqmManager.Buildings.ContainsKey(objID))
                        m_eqmManager.AddBuilding(m_Object as Building);
                    break;
                case DlgType.Factory:
                    if (!m_eqmManager.Factories.ContainsKey(objID))
                        m_eqmManager.AddFactory(m_Object as Factory);
                    break;
            }
            
            // SortedDictionary.Add throws ArgumentException when the ID is already a key.
            m_sdChoices.Add(objID, ObjectName);
        }

        /// <summary>
        /// Create a new object and set it as current object.
        /// </summary>
        private void NewObject(string name)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The new object stays local to the dialog with status NEW; UpdateData adds it to the
            // manager only when it is applied.
            switch (m_dlgType)
            {
                case DlgType.Area:
                    Area area = new Area();
                    area.ID = UniqueID.GetUniqueAreaID();
                    area.Status = PersistenceStatus.NEW;
                    area.Name = name;
                    m_Object = area;
                    break;
                case DlgType.Building:
                    Building bd = new Building();
                    bd.ID = UniqueID.GetUniqueAreaID();
                    bd.Status = PersistenceStatus.NEW;
                    bd.Name = name;
                    m_Object = bd;
                    break;
                case DlgType.Factory:
                    Factory fac = new Factory();
                    fac.ID = UniqueID.GetUniqueAreaID();
                    fac.Status = PersistenceStatus.NEW;
                    fac.Name = name;
                    m_Object = fac;
                    break;
            }
        }

        /// <summary>
        /// Check if equipment object exist in eqmManager
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool AlreadyExist(object obj)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The casts use as, so a null obj or one of another type makes the ID access throw
            // NullReferenceException.
            bool isExist = false;
            switch (m_dlgType)
            {
                case DlgType.Area:
                    isExist = m_eqmManager.Areas.ContainsKey((obj as Area).ID);
                    break;
                case DlgType.Building:
                    isExist = m_eqmManager.Buildings.ContainsKey((obj as Building).ID);
                    break;
                case DlgType.Factory:
                    isExist = m_eqmManager.Factories.ContainsKey((obj as Factory).ID);
                    break;
            }
            return isExist;
        }

        /// <summary>
        /// Handles a selection change of the object combo box.
        /// Prompts to save or discard pending changes of the previous object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_cbObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Skips the handler during the programmatic selections made by the constructor,
            // Rename, Revert, New and SetSelectedItem.
            if (m_isLoading)
                return;

            ComboBoxItem cbSelected = (sender as ComboBox).SelectedItem as ComboBoxItem;
            // Returns when the selection was cleared, as Delete does by setting SelectedIndex to
            // -1.
            if (cbSelected == null)
                return;

            string oldName = "";
            // The first selection has no removed item, so there is nothing to save and no prompt.
            if (e.RemovedItems.Count > 0)
            {
                // The removed item's Content holds any pending rename, which can differ from the
                // stored ObjectName; m_Object still refers to the previous object here because it
                // is reloaded only at the end.
                oldName = (e.RemovedItems[0] as ComboBoxItem).Content.ToString();
                if (IsModified())
                {
                    bool isCanceled = false;
                    ConfirmChangedDlg dlg = new ConfirmChangedDlg();
                    bool? result = dlg.ShowDialog();
                    ConfirmChangedDlg.UserSelectionType selection = dlg.UserSelection;
                    // Closing the confirmation window without a result is treated as Cancel.
                    if (result != true || selection == ConfirmChangedDlg.UserSelectionType.Cancel)
                    {
                        isCanceled = true;
                    }
                    else if (selection == ConfirmChangedDlg.UserSelectionType.Save)
                    {
                        // The pending name is validated and saved into the previous object before
                        // m_Object moves to the new selection; a failed validation keeps the old
                        // selection.
                        if (Validate(oldName))
                            UpdateData(oldName);
                        else
                            isCanceled = true;
                    }
                    else if (selection == ConfirmChangedDlg.UserSelectionType.Discard)
                    {
                        // Restore the original name
                        foreach (ComboBoxItem cbItem in m_cbObject.Items)
                        {
                            if (string.Compare(cbItem.Content as string, oldName) == 0)
                                cbItem.Content = ObjectName;
                        }
                        m_ModifiedFlag.ModifiedFlagProperty = false;
                    }

                    // The guard stops the reselection below from running this handler again and
                    // showing a second prompt.
                    if (isCanceled)
                    {
                        // Keep the previous object selected
                        m_isLoading = true;
                        // Reselects by display name, the content the previous item still shows.
                        DialogHelper.SetSelectedItem(m_cbObject, oldName);
                        m_isLoading = false;
                        return;
                    }
                }
            }

            // Tag holds the ID as a boxed long, so the cast unboxes it.
            GetObject((long)cbSelected.Tag, out m_Object);
        }

        #region ObjectData
        /// <summary>
        /// Get the ObjectID of selected object.
        /// If nothing is selected, return -1.
        /// </summary>
        public long ObjectID
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // -1 is the sentinel for no selection, the same value GetObject treats as no
                // object and Delete uses to do nothing.
                if (m_Object == null)
                    return -1;
                // Any type other than Area or Building falls to the Factory cast; a mismatched
                // m_Object makes the cast yield null and the ID access throw.
                if (m_dlgType == DlgType.Area)
                    return (m_Object as Area).ID;
                else if (m_dlgType == DlgType.Building)
                    return (m_Object as Building).ID;
                else
                    return (m_Object as Factory).ID;
            }
        }

        /// <summary>
        /// Get and set the name of selected object.
        /// </summary>
        protected string ObjectName
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // Returns an empty string rather than null when nothing is selected.
                if (m_Object == null)
                    return "";
                if (m_dlgType == DlgType.Area)
                    return (m_Object as Area).Name;
                else if (m_dlgType == DlgType.Building)
                    return (m_Object as Building).Name;
                else
                    return (m_Object as Factory).Name;
            }
            set
            {
                // Writing a name with no current object does nothing, including the m_sdChoices
                // sync.
                if (m_Object == null)
                    return;

                if (m_dlgType == DlgType.Area)
                    (m_Object as Area).Name = value;
                else if (m_dlgType == DlgType.Building)
                    (m_Object as Building).Name = value;
                else
                    (m_Object as Factory).Name = value;

                // sync sdChoices name
                if (m_sdChoices.ContainsKey(ObjectID))
                    m_sdChoices[ObjectID] = value;
            }
        }

        /// <summary>
        /// Get and set persist status of the object
        /// </summary>
        protected PersistenceStatus ObjectStatus
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // No object reads as NON_PERSISTENT, so IsModified then depends only on the flag.
                if (m_Object == null)
                    return PersistenceStatus.NON_PERSISTENT;
                if (m_dlgType == DlgType.Area)
                    return (m_Object as Area).Status;
                else if (m_dlgType == DlgType.Building)
                    return (m_Object as Building).Status;
                else
                    return (m_Object as Factory).Status;
            }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // Setting a status with no current object does nothing.
                if (m_Object == null)
                    return;
                if (m_dlgType == DlgType.Area)
                    (m_Object as Area).Status = value;
                else if (m_dlgType == DlgType.Building)
                    (m_Object as Building).Status = value;
                else
                    (m_Object as Factory).Status = value;
            }
        }
        #endregion

        /// <summary>
        /// Handles main windows F1 key press.for 20009, 20010, 20011
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaBuildingFactoryDialog_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // F1 opens a help topic in the user manual that depends on the dialog type; other keys
            // are ignored.
            if (e.Key == Key.F1)
            {
                switch (m_dlgType)
                {
                    case DlgType.Area:
                        DialogHelper.LoadHelpDoc("USERMANUAL", "20009");
                        break;
                    case DlgType.Building:
                        DialogHelper.LoadHelpDoc("USERMANUAL", "20011");
                        break;
                    case DlgType.Factory:
                        DialogHelper.LoadHelpDoc("USERMANUAL", "20010");
                        break;
                }
            }
        }

        /// <summary>
        /// Restore the global error handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AreaBuildingFactoryDialog_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Undoes the exception handler set at the end of the constructor.
            DialogHelper.ResetExceptionHandler();
        }

        /// <summary>
        /// Invoked before the dialog is closed.
        /// Check the dirty data, prompts a save changes.
        /// </summary>
        /// <param name="sender">ref to obj of this dialog</param>
        /// <param name="e">CancelEventArgs</param>
        private void AreBuildingFactoryDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Answering No discards pending work: the flag is cleared and an unsaved NEW object is
            // never added to the manager.
            if (IsModified())
            {
                string strTitle = ResourceKey.GetString("MaterialDialog");
                string strMessage = ResourceKey.GetString("ConfirmSave");
                MessageBoxResult mbResut = MessageBox.Show(strMessage, strTitle, 
                    MessageBoxButton.YesNo);
                if (mbResut == MessageBoxResult.Yes)
                {
                    // A failed validation cancels the close, so the dialog stays open with the
                    // pending edit.
                    if (!Validate(m_cbObject.Text))
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Saves under the combo box's current text, which shows the selected item's
                    // pending name.
                    UpdateData(m_cbObject.Text);
                }
            }
            m_ModifiedFlag.ModifiedFlagProperty = false;
        }

        /// <summary>
        /// Revert a modified object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnRevert_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Raised for the whole revert so the reselection and list rebuild do not prompt.
            m_isLoading = true;
            m_ModifiedFlag.ModifiedFlagProperty = false;
            // An unsaved NEW object is dropped; PickOne selects the lowest-ID object, and the
            // rebuild no longer appends a NEW item because m_Object is no longer NEW.
            if (ObjectStatus == PersistenceStatus.NEW)
            {
                m_Object = null;
                PickOne();
                // Re-init choices 
                InitializeChoices();
                // With no objects left nothing is selected and m_Object stays null.
                if (m_Object != null)
                    SetSelectedItem(m_cbObject, ObjectID);
                // Re-enables the combo box that New disabled.
                m_cbObject.IsEnabled = true;
            }
            else
            {
                // For a stored object only the display is reverted: the item with the matching Tag
                // gets back the stored name, since renames have not reached the object yet.
                string objName = ObjectName;
                long objID = ObjectID;
                // Revert changes
                foreach (ComboBoxItem cbItem in m_cbObject.Items)
                {
                    if ((long)cbItem.Tag == objID)
                    {
                        cbItem.Content = objName;
                        break;
                    }
                }
            }
            m_isLoading = false;
        }

        /// <summary>
        /// Rename current object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnRename_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // With an empty list there is nothing to rename, so the New flow runs instead.
            if (m_cbObject.Items.Count <= 0)
            {
                m_btnNew_Click(null, null);
                return;
            }
            m_isLoading = true;
            string newName;
            if (GetObjectNameFromDlg(ObjectName, false, out newName))
            {
                // Only a differing name is staged; confirming the same name changes nothing and
                // leaves the flag as it was.
                if (newName.CompareTo(ObjectName) != 0)
                {
                    (m_cbObject.SelectedItem as ComboBoxItem).Content = newName;
                    // Enables Apply and Revert through the binding.
                    m_ModifiedFlag.ModifiedFlagProperty = true;
                }
            }
            m_isLoading = false;
        }

        /// <summary>
        /// Submit changes of the current object into the manager.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnApply_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Does nothing while there is neither a pending rename nor an unsaved NEW object.
            if (!IsModified())
                return;

            // The pending name is taken from the combo box text, which carries any staged rename.
            string name = m_cbObject.Text;
            if (!Validate(name))
                return;
            UpdateData(name);
            // Rebuilds the list so a just-added NEW object appears among the sorted items, then
            // reselects it by ID.
            InitializeData();
            // Re-enables the combo box that New disabled.
            m_cbObject.IsEnabled = true;
            HasSubmitted = true;
            m_ModifiedFlag.ModifiedFlagProperty = false;
        }

        /// <summary>
        /// Delete the current object.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnDelete_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // Check if it is empty
            if (ObjectID == -1)
                return;

            // The prompt joins the localized text, the type name from DlgType.ToString and a
            // question mark.
            if (MessageBox.Show(m_CulHelper.GetString("ConfirmDelete") + m_dlgType.ToString() + @"?", 
                Title, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            // An object still in use is reported and kept.
            if (IsObjectInUsed())
                return;

            // Update equipment manager
            switch (m_dlgType)
            {
                case DlgType.Area:
                    m_eqmManager.RemoveArea(ObjectID);
                    m_eqmManager.SubmitArea();
                    break;
                case DlgType.Building:
                    m_eqmManager.RemoveBuilding(ObjectID);
                    m_eqmManager.SubmitBuilding();
                    break;
                case DlgType.Factory:
                    m_eqmManager.RemoveFactory(ObjectID);
                    m_eqmManager.SubmitFactory();
                    break;
            }
            // ObjectID still names the deleted object here because m_Object is cleared only after
            // this line.
            m_sdChoices.Remove(ObjectID);
            m_Object = null;

            // Remove it from m_cbObject
            m_cbObject.Text = "";
            m_cbObject.SelectedIndex = -1;
            // Refresh choices
            InitializeChoices();

            // Pick one and set it object to be selected.
            PickOne();
            SetSelectedItem(m_cbObject, ObjectID);
            HasSubmitted = true;
            m_ModifiedFlag.ModifiedFlagProperty = false;
        }

        /// <summary>
        /// Create a new object
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnNew_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            string name;
            // A cancelled or empty name leaves the current object untouched.
            if (!GetObjectNameFromDlg("", true, out name))
                return;
            if (string.IsNullOrEmpty(name))
                return;

            // Replaces m_Object with an unsaved object of status NEW that InitializeChoices will
            // append to the list.
            NewObject(name);    // set m_object
            m_isLoading = true;
            InitializeChoices();

            // Select the new object
            SetSelectedItem(m_cbObject, ObjectID);
            // The combo box is locked so the user cannot switch away until Apply or Revert unlocks
            // it.
            m_cbObject.IsEnabled = false;
            m_isLoading = false;
            // Set after SetSelectedItem, which clears the flag; this enables Apply and Revert for
            // the new object.
            m_ModifiedFlag.ModifiedFlagProperty = true;
        }

        /// <summary>
        /// Check validation for modify and submit factory, building and area.
        /// </summary>
        /// <returns>If validate name return true, otherwise false.</returns>
        private bool Validate(string objName)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The wait cursor is shown for the whole check and is removed when the using block
            // ends, including on each early return.
            using (WaitCursor cursor = new WaitCursor())
            {
                string strName = objName;
                string strCaption = m_dlgType.ToString();

                // A null or empty name is reported as a validation error and focus goes back to
                // the combo box.
                if (string.IsNullOrEmpty(strName))
                {
                    string strError = m_CulHelper.GetFormattedString("NoObjectName", m_dlgType);
                    ErrorReporter.ErrorReporter.ReportError(strCaption, ErrorLevel.Validation,
                        strError, true, false, false);
                    m_cbObject.Focus();
                    return false;
                }
                // ContainsValue compares names exactly and is case-sensitive, unlike
                // IsNameDuplicated, which ignores case.
                if (m_sdChoices.ContainsValue(strName))
                {
                    string strError = m_CulHelper.GetFormattedString("DuplicatedObjectName", strName);
                    ErrorReporter.ErrorReporter.ReportError(strCaption, ErrorLevel.Validation,
                        strError, true, false, false);
                    m_cbObject.Focus();
                    return false;
                }
                // NEW objects skip the rename confirmation. For a stored object the same name
                // passes at once, and a different name needs a Yes to the rename question.
                if (ObjectStatus != PersistenceStatus.NEW)
                {
                    if (strName.CompareTo(ObjectName) == 0)
                        return true;
                    string strMessage = m_CulHelper.GetFormattedString("RenameObjectQuestion", m_dlgType);
                    if (MessageBoxResult.Yes != MessageBox.Show(strMessage, strCaption, 
                        MessageBoxButton.YesNo))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Set selected item of a combo box by the tag ID.
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="tagID"></param>
        private void SetSelectedItem(ComboBox cb, long tagID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The guard keeps the programmatic selection from running the SelectionChanged
            // handler, and the flag is cleared, so callers that need it true, such as New, set it
            // afterwards.
            m_isLoading = true;
            DialogHelper.SetSelectedItem(cb, tagID);
            m_ModifiedFlag.ModifiedFlagProperty = false;
            m_isLoading = false;
        }

        /// <summary>
        /// Get a new or changed object name from the rename dialog.
        /// </summary>
        /// <returns>If succeeded, return true; otherwise return false.</returns>
        private bool GetObjectNameFromDlg(string oldName, bool isNew, out string newName)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // The prompt is formatted with the current name, which is empty when a new object is
            // being created.
            string strPrompt = m_CulHelper.GetFormattedString("EnterNewObjectName", oldName);
            string strString = null;
            string strDupicated = "";
            string strNull = "";
            // Each type supplies its own window text and resource keys for duplicate and empty
            // input, and sets HelpTopicID to the same topic that F1 opens for that type.
            switch (m_dlgType)
            {
                case DlgType.Area:
                    strString = isNew ? m_CulHelper.GetString("NewArea") : m_CulHelper.GetString("RenameArea");
                    strDupicated = "DuplicatedAreaName";
                    strNull = "NullAreaNameMsg";
                    HelpTopicID = "20009";
                    break;
                case DlgType.Building:
                    strString = isNew ? m_CulHelper.GetString("NewBuilding") : m_CulHelper.GetString("RenameBuilding");
                    strDupicated = "DuplicatedBuildingName";
                    strNull = "NullBuildingNameMsg";
                    HelpTopicID = "20011";
                    break;
                case DlgType.Factory:
                    strString = isNew ? m_CulHelper.GetString("NewFactory") : m_CulHelper.GetString("RenameFactory");
                    strDupicated = "DuplicatedFactoryName";
                    strNull = "NullFactoryNameMsg";
                    HelpTopicID = "20010";
                    break;
            }

            // Stays empty when the dialog is cancelled.
            newName = "";
            RenameEquipmentDlg dlg = new RenameEquipmentDlg(this, oldName, strPrompt, strString, m_CulHelper);
            // The rename dialog checks for duplicates through IsNameDuplicated, which checks
            // against m_sdChoices.
            dlg.FindExistedItem = IsNameDuplicated;
            dlg.DuplicateInputMessage = strDupicated;
            dlg.NULLInputMessage = strNull;
            // Only an explicit true result counts; false or null returns false.
            if (dlg.ShowDialog() == true)
            {
                newName = dlg.EquipmentName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if current object is alreay in use.
        /// </summary>
        /// <returns></returns>
        private bool IsObjectInUsed()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // With no current object there is nothing to check, so the object counts as not in
            // use.
            if (m_Object == null)
                return false;

            // Each case returns false as soon as the manager reports the object unused; an object
            // in use falls through to the error below.
            switch (m_dlgType)
            {
                case DlgType.Area:
                    if (!m_eqmManager.IsAreaInUsed((m_Object as Area).ID))
                        return false;
                    break;
                case DlgType.Building:
                    if (!m_eqmManager.IsBuildingInUsed((m_Object as Building).ID))
                        return false;
                    break;
                case DlgType.Factory:
                    if (!m_eqmManager.IsFactoryInUsed((m_Object as Factory).ID))
                        return false;
                    break;
            }

            // The error names the object, is shown under the window title, and the method returns
            // true so Delete stops.
            string strError = m_CulHelper.GetFormattedString("CannotDeleteObjectInUsed", ObjectName);
            ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Validation, 
                strError, true, false, false);
            return true;
        }

        /// <summary>
        /// Check if object name is duplicated.
        /// </summary>
        /// <param name="objName"></param>
        /// <returns></returns>
        private bool IsNameDuplicated(string objName)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            foreach (KeyValuePair<long, string> pair in m_sdChoices)
            {
                // The comparison ignores case, so "Tank" matches "tank"; every entry is checked,
                // including the current object's own name.
                if (string.Compare(pair.Value, objName, true) == 0)
                    return true;
            }
            return false;
        }

        #region Help Methods
        /// <summary>
        /// Override for ISetNewAndRenameHelpID
        /// </summary>
        public string HelpTopicID { get; set; }
        #endregion
    }
}
