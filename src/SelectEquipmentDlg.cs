/*
 * Lets the user copy equipment from a chosen data bank (the category combo) into a facility
 * (plant) of the open project. Both sides are two-level trees: equipment class items at the top
 * and equipment items beneath them. The constructor gets the project's equipment manager and fills
 * the category and facility combo boxes, and their selection handlers rebuild the source and
 * destination trees. Add, Add Facility and Remove change the plants held by the equipment manager
 * at once, but nothing is committed until OK submits plants, custom types and each plant's
 * equipment, while Cancel reverts the same three. Each import loads full properties from the
 * current bank, deep-copies each item, asks about renames and replacements, and then walks pooled
 * and associated equipment recursively.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Operations.DynamicListManager;
using BelneLia.BatchPlus.Types;
using ABPDUnmanagedInterface;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Utility;
using System.Windows.Controls;
using System.Reflection;
using Microsoft.Win32;


namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for SelectEquipmentDlg.xaml
    /// </summary>
    public partial class SelectEquipmentDlg : Window, ISetNewAndRenameHelpID
    {
        #region Private Variables

        /// <summary>
        /// Tag for top-level class items. It holds the equipment class and whether the extra
        /// information has already been appended to the child items' text, so that the suffix is
        /// added only once per class item.
        /// </summary>
        class TITagData
        {
            
            public TITagData(TypeEquipment equipmentClass, bool isLoaded)
            {
                EquipmentClass = equipmentClass;
                IsLoadedExtraInfo = isLoaded;
            }
            public TypeEquipment EquipmentClass { get; private set; }
            /// <summary>
            /// Key of the class item in the class maps; RemoveEquipmentFromTree uses it to drop the
            /// map entry when the class item becomes empty.
            /// </summary>
            public long EQClassID
            {
                get { return EquipmentClass.EquipmentClassID; }
            }
            
            /// <summary>
            /// AddEquipmentToTree creates it as false; GetExtraInfo sets it to true after writing
            /// the suffixes, and AddEquipmentToTree then appends the suffix itself for equipment
            /// added later.
            /// </summary>
            public bool IsLoadedExtraInfo { get; set; }
        }

        private SelectEquipmentDlgMisc m_Misc = new SelectEquipmentDlgMisc();
        /// <summary>
        /// Import manager singleton for the project locations. It supplies the data banks, the
        /// default category, project loading and duplicate detection, and it is uninitialized when
        /// the window closes.
        /// </summary>
        private ImportEquipmentManager m_manager;
        /// <summary>
        /// Equipment manager of the open project. It owns the destination plants, the type
        /// definitions used to build both trees, and every submit and revert.
        /// </summary>
        private EquipmentManager m_eqmManager;
        private CultureHelper m_CulHelper;
        // mapping TypeEquipment id --> tree view item group
        SortedDictionary<long, ImageTreeViewItem> m_sdSourceClass = new SortedDictionary<long, ImageTreeViewItem>();
        /// <summary>
        /// Same mapping for the destination tree. It is cleared and refilled on every
        /// SetDestEquipments call, because its values point at tree items that the rebuild
        /// discards.
        /// </summary>
        SortedDictionary<long, ImageTreeViewItem> m_sdDestinationClass = new SortedDictionary<long, ImageTreeViewItem>();
        /// <summary>
        /// Bank of the currently selected category. ImportEquipmentArray uses it to load
        /// properties, to decide on renaming and as the import source. SetCategory, AddProjectName
        /// and ChangeCategorySelection set it, and it stays null if no category was ever selected.
        /// </summary>
        private EquipmentDataBank m_equipmentDataBank;
        /// <summary>
        /// Data operation passed in by the caller. It is used for the delete check and for the
        /// dynamic-list notification on OK, and may be null.
        /// </summary>
        private BelneLia.BatchPlus.Types.DataOperation m_DOP;

        // Help support
        public string HelpTopicID { get; set; }

        /// <summary>
        /// Project locations kept for the dynamic list manager lookup in the OK handler.
        /// </summary>
        private BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations abpdpnl;
        /// <summary>
        /// True only during the UpdateLayout call at the end of ImportEquipmentArray, so the
        /// LayoutUpdated handler scrolls to the selection only after an import and not on every
        /// layout pass.
        /// </summary>
        private bool m_bForceRefresh = false;

        //--Batch+ error reporter logging components
        BelneLia.ABPDCodeCoverage abpdcc;
        //--end Batch+ error reporter logging components
        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="locations"></param>
        public SelectEquipmentDlg(System.Windows.Window owner, BelneLia.BatchPlus.Operations.Configuration.ABPDProjectNamesLocations locations,
            BelneLia.BatchPlus.Types.DataOperation dop, bool isNeedReloadEquipments)
        {
            // The coverage logger is created before anything else because every method of the
            // class logs through it.
            abpdcc = BelneLia.ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            InitializeComponent();
            m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);
            // Without an owner the window is made topmost and given a taskbar entry, which keeps
            // it above other windows and reachable.
            if (null == owner)
            {
                Topmost = true;
                ShowInTaskbar = true;
            }
            Owner = owner;
            abpdpnl = locations;
            Project project = Project.GetProject(locations);
            m_DOP = dop;
            // If no project matches the locations, the constructor stops after
            // InitializeComponent, so events, data and the equipment manager are never set up.
            if (null == project)
            {
                return;
            }
            m_eqmManager = project.EquipmentManager;
            // Passes the caller's reload flag to the manager before any tree is built, so the
            // facility list reflects the reloaded plant data.
            m_eqmManager.ReloadAllPlantIfChanged(isNeedReloadEquipments);
            // IsCancel lets Escape click Cancel, which runs the revert handler; IsDefault lets
            // Enter click OK, which submits.
            m_btnCancel.IsCancel = true;
            m_btnOK.IsDefault = true;
            // Events must be hooked before InitializeData: the selections made in SetCategory and
            // SetPlant raise the SelectionChanged handlers, and those handlers are what fill the
            // source and destination trees.
            InitializeEvents();
            InitializeData();
            // Restores the stored window status that the Closing handler saved last time.
            DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
            DialogHelper.SetExceptionHandler();
        }

        private void InitializeEvents()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            KeyDown += new KeyEventHandler(SelectEquipmentDlg_KeyDown);
            Closing += new CancelEventHandler(SelectEquipmentDlg_Closing);
            Closed += new EventHandler(SelectEquipmentDlg_Closed);
            m_btnAdd.Click += new RoutedEventHandler(m_btnAdd_Click);
            m_btnAddFacility.Click += new RoutedEventHandler(m_btnAddFacility_Click);
            m_btnBrowse.Click += new RoutedEventHandler(m_btnBrowse_Click);
            m_btnHome.Click += new RoutedEventHandler(m_btnHome_Click);
            m_btnOK.Click += new RoutedEventHandler(m_btnOK_Click);
            m_btnRemove.Click += new RoutedEventHandler(m_btnRemove_Click);
            m_btnCancel.Click += new RoutedEventHandler(m_btnCancel_Click);
            m_TreeDestination.LayoutUpdated += new EventHandler(m_TreeDestination_LayoutUpdated);
            m_TreeSource.SelectedItemChanged
                += new RoutedPropertyChangedEventHandler<object>(m_TreeSource_SelectedItemChanged);
            m_TreeDestination.SelectedItemChanged
                += new RoutedPropertyChangedEventHandler<object>(m_TreeDestination_SelectedItemChanged);
            m_cbCategory.SelectionChanged
                += new SelectionChangedEventHandler(m_cbCategory_SelectionChanged);
            m_cbDestFacility.SelectionChanged
                += new SelectionChangedEventHandler(m_cbDestFacility_SelectionChanged);
        }

        void InitializeData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // The category goes first, so the default bank and the source tree are in place before
            // the facility selection builds the destination tree.
            SetCategory();
            SetPlant();
            SetButtonImage();
        }

        void SetCategory()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            m_cbCategory.Items.Clear();
            // m_manager is assigned here, so every other member that uses it depends on this
            // method having run.
            m_manager = ImportEquipmentManager.GetImportEquipmentManagerSingleton(m_eqmManager.Project.Locations);

            string strCateory;
            // Only the first bank whose key equals the stored default name is selected, and the
            // flag is cleared so no later item reselects. With no default, nothing is selected:
            // the source tree stays empty and m_equipmentDataBank stays null until the user picks
            // a category.
            bool isDefaultCategory = m_manager.GetDefaultCategory(out strCateory);
            foreach (KeyValuePair<string, EquipmentDataBank> item in m_manager.DataBanks)
            {
                ComboBoxItem lbi = new ComboBoxItem();
                lbi.Content = item.Key;
                lbi.Tag = item.Value;
                m_cbCategory.Items.Add(lbi);
                if (isDefaultCategory && strCateory == item.Key)
                {
                    isDefaultCategory = false;
                    m_cbCategory.SelectedItem = lbi;
                    // Add Facility is enabled only when the selected bank is a local project bank,
                    // because AddSelectedFacility needs that bank type.
                    m_btnAddFacility.IsEnabled = item.Value is LocalProjectEquipmentDataBank;
                    m_equipmentDataBank = item.Value;
                }
            }
        }

        /// <summary>
        /// Returns the bank's own equipment manager when the selected category is a local project
        /// bank, and otherwise the open project's manager. SetSourceEquipments uses the result to
        /// resolve class types. It casts the selected item directly, so a category must be
        /// selected.
        /// </summary>
        EquipmentManager GetSourceEquipmentMgr()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            EquipmentManager sourceEquipmentMgr = m_eqmManager;
            LocalProjectEquipmentDataBank projBank = (((ComboBoxItem)m_cbCategory.SelectedItem).Tag as EquipmentDataBank) as LocalProjectEquipmentDataBank;
            if (null != projBank)
            {
                sourceEquipmentMgr = projBank.EquipmentManager;
            }
            return sourceEquipmentMgr;
        }

        /// <summary>
        /// Retries the bank load after any exception. Calls with triedTime 0, 1 and 2 each try the
        /// load, so three failures in a row lead to the call with 3. That call reports a severe
        /// error and returns an empty dictionary, which leaves the source tree empty instead of
        /// throwing.
        /// </summary>
        private SortedDictionary<long, Equipment> LoadAllEquipments(EquipmentDataBank dataBank, int triedTime)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (triedTime > 2)
            {
                string strMsg = ResourceKey.GetFormattedString("LoadEquipmentFailed", dataBank.Name);
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Severe, strMsg, true, false, false);
                return new SortedDictionary<long, Equipment>();
            }

            try
            {
                return dataBank.LoadAllEquipments();
            }
            catch
            {
                return LoadAllEquipments(dataBank, triedTime + 1);
            }
        }

        void SetSourceEquipments()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // BeginInit and EndInit bracket the rebuild so the clear and the many additions are
            // applied as one batch.
            m_TreeSource.BeginInit();
            m_TreeSource.Items.Clear();
            // The map is cleared together with the items because its values refer to the old tree
            // items.
            m_sdSourceClass.Clear();
            EquipmentDataBank projBank = ((ComboBoxItem)m_cbCategory.SelectedItem).Tag as EquipmentDataBank;
            SortedDictionary<long, Equipment> eqs = LoadAllEquipments(projBank, 0);
            EquipmentManager eqmMngr = GetSourceEquipmentMgr();
            foreach (var item in eqs)
            {
                // Equipment marked for deletion in the bank is not shown.
                if (item.Value.Status == PersistenceStatus.Delete)
                {
                    continue;
                }
                AddEquipmentToTree(m_TreeSource, m_sdSourceClass, item.Value, eqmMngr);
            }
            // AddEquipmentToTree appends in dictionary key order, so the tree is sorted by display
            // text only after everything is added.
            SortTreeView(m_TreeSource);
            m_TreeSource.EndInit();
        }

        /// <summary>
        /// Copies the top-level items, sorts them by Text with SortHelper.Compare, and re-adds
        /// them, sorting each item's children first. Clearing the collection before re-adding
        /// detaches the items, since a WPF item can belong to only one parent.
        /// </summary>
        void SortTreeView(TreeView treeView)
        {
            List<ImageTreeViewItem> sortedItemList = new List<ImageTreeViewItem>();
            foreach (ImageTreeViewItem item in treeView.Items)
            {
                sortedItemList.Add(item);
            }
            sortedItemList.Sort(delegate(ImageTreeViewItem x, ImageTreeViewItem y)
            {
              return SortHelper.Compare(x.Text, y.Text);                
            });

            treeView.Items.Clear();
            foreach (ImageTreeViewItem item in sortedItemList)
            {
                SortTreeViewItems(item);
                treeView.Items.Add(item);
            }                              
        }

        /// <summary>
        /// Sorts the children of one item the same way, recursing first so every depth ends up
        /// ordered.
        /// </summary>
        void SortTreeViewItems(ImageTreeViewItem parent)
        {
            List<ImageTreeViewItem> sortedItemList = new List<ImageTreeViewItem>();
            foreach (ImageTreeViewItem item in parent.Items)
            {
                SortTreeViewItems(item);
                sortedItemList.Add(item);
            }
            sortedItemList.Sort(delegate(ImageTreeViewItem x, ImageTreeViewItem y)
            {
                return SortHelper.Compare(x.Text, y.Text);
            });

            parent.Items.Clear();
            foreach (ImageTreeViewItem item in sortedItemList)
            {
                parent.Items.Add(item);
            }     
        }

        /// <summary>
        /// Adds one item per plant of the open project, tagged with its Plant. Selecting the first
        /// item raises the facility SelectionChanged handler, which fills the destination tree.
        /// With no plants the combo stays empty, and SetDestEquipments later returns early.
        /// </summary>
        void SetPlant()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            m_cbDestFacility.Items.Clear();
            foreach (KeyValuePair<long, Plant> item in m_eqmManager.Plants)
            {
                ComboBoxItem lbi = new ComboBoxItem();
                lbi.Content = item.Value.ProjectPlant.PlantName;
                lbi.Tag = item.Value;
                m_cbDestFacility.Items.Add(lbi);
                if (null == m_cbDestFacility.SelectedItem)
                {
                    // select the first one
                    m_cbDestFacility.SelectedItem = lbi;
                }
            }
        }

        /// <summary>
        /// set destination tree view item.
        /// </summary>
        void SetDestEquipments()
        {
            // Rebuilds the whole destination tree from the selected plant's equipment list, always
            // resolving classes with the open project's manager. The import methods call it after
            // every step, so the tree always mirrors the plant's current contents.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            m_TreeDestination.BeginInit();
            m_TreeDestination.Items.Clear();
            m_sdDestinationClass.Clear();
            ComboBoxItem curDestPlantItem = m_cbDestFacility.SelectedItem as ComboBoxItem;
            // EndInit is still called on this early return to balance the BeginInit above.
            if (null == curDestPlantItem)
            {
                m_TreeDestination.EndInit();
                return;
            }
            Plant selPlant = curDestPlantItem.Tag as Plant;
            foreach (var item in selPlant.GetAllEquipmentList())
            {
                AddEquipmentToTree(m_TreeDestination, m_sdDestinationClass, item, m_eqmManager);
            }
            SortTreeView(m_TreeDestination);
            m_TreeDestination.EndInit();
        }

        void SetButtonImage()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Assembly asm = this.GetType().Assembly;
            string strNamespace = this.GetType().Namespace;
            // The same icon is used for the pressed and released states, so the button image does
            // not change when clicked.
            m_btnHome.UpImage = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "DefaultResource.ico", asm);
            m_btnHome.DownImage = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "DefaultResource.ico", asm);
            m_btnHome.SetDefaultImage(m_btnHome.UpImage);
        }   

        /// <summary>
        /// Finds or creates the class item for the equipment's class ID through the map. It then
        /// finds or creates the equipment item under that class item and tags it with the
        /// equipment.
        /// </summary>
        void AddEquipmentToTree(TreeView tv, SortedDictionary<long, ImageTreeViewItem> map, 
            Equipment eq, EquipmentManager eqmManager)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            BitmapImage bmp = m_Misc.GetBitmapImage(eq.EquipmentClassID);

            ImageTreeViewItem classItem;
            if (!map.TryGetValue(eq.EquipmentClassID, out classItem))
            {
                TypeEquipment eType;
                // The class type is taken from the manager's TypeEquipments first and from the
                // equipment's own class second. If neither gives a type, a warning is reported and
                // the equipment is left out of the tree.
                if (!eqmManager.TypeEquipments.TryGetValue(eq.EquipmentClassID, out eType))
                {
                    eType = eq.EquipmentClass;
                }
                if (null == eType)
                {
                    string strMsg = m_CulHelper.GetFormattedString("UnRecognizedClassID", eq.EquipmentClassID);
                    ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Warning, strMsg, true, false, false);
                    return;
                }
                // Class items use an 18-pixel icon and equipment items a 16-pixel icon, both taken
                // from the class ID.
                classItem = new ImageTreeViewItem(eType.EquipmentClassName, bmp, 18.0, 18.0);
                classItem.Tag = new TITagData(eType, false);
                // Set the delegate function to get the extra info of EQ.
                classItem.DGetExtraInfo = GetExtraInfo;
                             
                tv.Items.Add(classItem);
                map.Add(eq.EquipmentClassID, classItem);
            }
            // An existing child counts as the same equipment when the part of its text before the
            // first '(' equals the equipment name, so a suffix added by GetExtraInfo does not hide
            // the match.
            bool bFoundSameName = false;
            ImageTreeViewItem foundEquipmentItem = null;
            foreach (ImageTreeViewItem item in classItem.Items)
            {
                string strOriginalName;
                InterpretEquipmentName(item.Text, out strOriginalName);
                if (strOriginalName.Equals(eq.EquipmentName))
                {
                    foundEquipmentItem = item;
                    bFoundSameName = true;
                    break;
                }
            }
            if (null == foundEquipmentItem)
            {
                // A new item is created only when no child matched; otherwise the existing item is
                // reused, so no name appears twice under a class.
                foundEquipmentItem = new ImageTreeViewItem(eq.EquipmentName, bmp, 16.0, 16.0);
                foundEquipmentItem.Tag = eq;
                classItem.Items.Add(foundEquipmentItem);
            }
            //set the equipment tag, otherwise user can't select the equipment to perform delete operation( bug 4730)
            foundEquipmentItem.Tag = eq;
            // Once GetExtraInfo has run for this class item it will not run again, so newly
            // created items get their suffix here. A reused item is left alone because its text
            // may already carry one.
            if (!bFoundSameName && (classItem.Tag as TITagData).IsLoadedExtraInfo)
            {
                //Extra Info need to add write here because if has the same equipment name, it will never enter here ( bug 4698)
                string strExtraInfo = eq.ExtraInformation;
                if (!string.IsNullOrEmpty(strExtraInfo))
                {
                    foundEquipmentItem.Text = foundEquipmentItem.Text + " (" + strExtraInfo + ")";
                }
            }

        }

        // When the equipment name is too long, the Scroll Bar of the Tree view
        // can't display the end part of the name. 
        //        
        // SuspendLayout/ResumeLayout can't help. Workaround.
        private void m_TreeDestination_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires on every layout pass; the flag limits the scrolling to the pass
            // forced at the end of an import.
            if (m_bForceRefresh)
            {
                BringSelectedItemIntoView(m_TreeDestination);                
            }
        }

        #endregion

        #region Event handler

        /// <summary>
        /// Clean up.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectEquipmentDlg_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Undoes the exception handler set in the constructor and uninitializes the shared
            // import manager.
            DialogHelper.ResetExceptionHandler();
            m_manager.UnInitialize();
        }

        /// <summary>
        /// save the dialog status.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectEquipmentDlg_Closing(object sender, CancelEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Stores the window status, which InitializeDialogStatus restores the next time the
            // dialog opens.
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);
        }

        void SelectEquipmentDlg_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // F1 opens the user manual help document; other keys are ignored here.
            if (Key.F1 == e.Key)
            {
                DialogHelper.LoadHelpDoc("USERMANUAL", "324");
                return;
            }
        }

        /// <summary>
        /// Update the <see cref="m_btnRemove"/> status.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_TreeDestination_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            TreeViewItem curTreeItem = m_TreeDestination.SelectedItem as TreeViewItem;
            // Remove is enabled only for an item whose parent is another item, that is an
            // equipment item; top-level class items and an empty selection disable it.
            m_btnRemove.IsEnabled = curTreeItem != null && curTreeItem.Parent != null && !(curTreeItem.Parent is TreeView);
        }

        void m_TreeSource_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Any source selection enables Add: an equipment item adds one equipment, and a class
            // item adds the whole class after confirmation.
            m_btnAdd.IsEnabled = (m_TreeSource.SelectedItem != null);
        }

        /// <summary>
        /// Cancel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Reverts, in order, the project plants, the custom equipment types and each plant's
            // equipment changes, discarding everything done in the dialog. Only this handler
            // reverts, and Escape reaches it through IsCancel.
            Mouse.OverrideCursor = Cursors.Wait;
            m_eqmManager.RevertProjectPlant();
            m_eqmManager.RevertCustomTypeEquipment();
            foreach (KeyValuePair<long, Plant> item in m_eqmManager.Plants)
            {
                item.Value.RevertChange();
            }
            Mouse.OverrideCursor = null;
            this.Close();
        }

        void m_btnRemove_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Mouse.OverrideCursor = Cursors.Wait;
            RemoveSelectedItem();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// OK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_btnOK_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Mouse.OverrideCursor = Cursors.Wait;
            // Submits in the same order that Cancel reverts: project plants, custom types, then
            // each plant's equipment.
            m_eqmManager.SubmitProjectPlant();
            m_eqmManager.SubmitCustomTypeEquipment();
            foreach (KeyValuePair<long, Plant> item in m_eqmManager.Plants)
            {
                item.Value.SubmitEquipment();
            }

            // The dynamic list for the data operation's step is notified only when a data
            // operation exists and its step ID is not zero; the window's ToString text is passed
            // as the source name.
            if (null != m_DOP && m_DOP.StepID != 0)
            {
                DynamicListManager dynamicListManager = DynamicListManager.GetDynamicListManagerSingleton(this.abpdpnl, m_DOP.StepID);
                dynamicListManager.SourceDataListUpdateNotification((this.ToString()), m_DOP);
            }
            if (ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
            }
            Mouse.OverrideCursor = null;
            // Setting DialogResult to true tells the caller that the changes were committed.
            DialogResult = true;

            this.Close();
        }

        /// <summary>
        /// Browse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // The file dialog uses localized filter and title strings and allows a single existing
            // file.
            OpenFileDialog objDialog = new OpenFileDialog();
            objDialog.Filter = m_CulHelper.GetString("QChoosePrjFilter");
            objDialog.Title = m_CulHelper.GetString("QChooseProjectDirectory");
            objDialog.ReadOnlyChecked = true;
            objDialog.FilterIndex = 1;
            objDialog.RestoreDirectory = false;
            objDialog.CheckFileExists = true;
            objDialog.CheckPathExists = true;
            objDialog.Multiselect = false;
            if (false == objDialog.ShowDialog(this))
            {
                return;
            }

            string dlgName = objDialog.FileName;
            // Splits the chosen path at its last backslash. For "P\Line1.bpz" the folder is "P"
            // and the file name is "Line1.bpz", which becomes "Line1" after ".bpz" is removed and
            // the result trimmed.
            int lastDir = dlgName.LastIndexOf('\\');
            string nameFileDlg = dlgName.Substring(lastDir + 1);

            if (nameFileDlg.Contains(".bpz"))
            {
                string msFile = "";
                string nameFileBpz = nameFileDlg.Replace(".bpz", "");
                nameFileBpz = nameFileBpz.Trim();
                string path = dlgName.Substring(0, lastDir);
                ABPDUnmanagedInterface.UnmangedEngine EnObj = new UnmangedEngine();
                int individualProject = 1;
                // The unmanaged callback is asked for the file to use inside the compound file. On
                // success the path is replaced by the returned file; on failure a warning is shown
                // and nothing is loaded.
                if ((ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack).GetMaterialOrEquipmentFileFromBpzFile(individualProject, path, nameFileBpz, ref msFile))
                {
                    dlgName = msFile;
                }
                else
                {
                    MessageBox.Show("Cannot import equipments from compaund file " + nameFileDlg + ".",
                    "Warning", MessageBoxButton.OK, MessageBoxImage.Warning); ;
                    return;
                }
            }


            // IsProjectExisting takes the path by ref and may rewrite it. Only a project that is
            // not already loaded is added; otherwise the user is told it is already loaded.
            if (!m_manager.IsProjectExisting(ref dlgName))
            {
                AddProjectName(dlgName, objDialog.Title);
            }
            else
            {
                string strMsg = m_CulHelper.GetString("EQMProjectAlreadyLoaded");
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Prompt, strMsg, true, false, false);
            }
        }

        void m_btnAddFacility_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Mouse.OverrideCursor = Cursors.Wait;
            AddSelectedFacility();
            Mouse.OverrideCursor = null;
        }

        void m_btnAdd_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Mouse.OverrideCursor = Cursors.Wait;
            AddSelectedItem();
            Mouse.OverrideCursor = null;
        }

        void m_btnHome_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Stores the selected bank as the default category, which SetCategory selects the next
            // time the dialog opens. It assumes a category is selected.
            ComboBoxItem selectionItem = m_cbCategory.SelectedItem as ComboBoxItem;
            EquipmentDataBank projBank = selectionItem.Tag as EquipmentDataBank;
            if (null != projBank)
            {
                m_manager.SetDefaultCategory(projBank);
            }
        }

        void m_cbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Mouse.OverrideCursor = Cursors.Wait;
            // Rebuilds the source tree and switches the current bank whenever another category is
            // picked, including selections made in code.
            ChangeCategorySelection();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// change the selected plant.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void m_cbDestFacility_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Mouse.OverrideCursor = Cursors.Wait;
            // Rebuilds the destination tree for the newly selected facility, including the
            // selections made by SetPlant and AddSelectedFacility.
            SetDestEquipments();
            Mouse.OverrideCursor = null;
        }
        #endregion

        #region Private Functions

        void RemoveSelectedItem()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Removes the selected destination equipment from its plant. The removal stays pending
            // until OK submits or Cancel reverts it.
            ImageTreeViewItem curTreeItem = m_TreeDestination.SelectedItem as ImageTreeViewItem;
            if (null == curTreeItem)
            {
                return;
            }
            curTreeItem.BringIntoView();
            if (null == curTreeItem.Parent && curTreeItem.Parent is TreeView)
            {
                return;
            }

            // The wait cursor is cleared while the delete check and the confirmation can show
            // messages, and the previous cursor is put back on every exit.
            var oldCursor = Mouse.OverrideCursor;
            Plant curDestPlant = ((ComboBoxItem)m_cbDestFacility.SelectedItem).Tag as Plant;
            Equipment curEquip = curTreeItem.Tag as Equipment;
            Mouse.OverrideCursor = null;
            // The delete check gets the data operation, plant and equipment, and runs before the
            // user is asked to confirm; a refusal leaves both the plant and the tree unchanged.
            if (!DialogHelper.IsCanBeDeleted(m_DOP, curDestPlant, curEquip, this.Title))
            {
                Mouse.OverrideCursor = oldCursor;
                return;
            }
            Mouse.OverrideCursor = null;
            string strMsg = m_CulHelper.GetString("SelEqDlgDeleteEquipment");
            if (MessageBoxResult.No == MessageBox.Show(strMsg, Title, MessageBoxButton.YesNo))
            {
                Mouse.OverrideCursor = oldCursor;
                return;
            }
            curDestPlant.RemoveEquipment(curEquip);
           
            // The tree is updated in place instead of rebuilt, and an emptied class item is
            // dropped together with its map entry.
            RemoveEquipmentFromTree(m_TreeDestination, curTreeItem, m_sdDestinationClass);
            Mouse.OverrideCursor = oldCursor;
        }

        /// <summary>
        /// Imports the selected source item into the selected facility. A top-level item is a class
        /// item and, after confirmation, all its children are imported together; an equipment item
        /// is imported alone.
        /// </summary>
        void AddSelectedItem()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            ImageTreeViewItem curTreeItem = m_TreeSource.SelectedItem as ImageTreeViewItem;
            if (null == curTreeItem)
            {
                return;
            }
            Plant curDestPlant = ((ComboBoxItem)m_cbDestFacility.SelectedItem).Tag as Plant;
            ImageTreeViewItem curParentItem = curTreeItem.Parent as ImageTreeViewItem;
            if (null == curParentItem)
            {
                string strMsg = m_CulHelper.GetString("QAddAllEquipmentForSelectedClass");
                if (MessageBoxResult.No == MessageBox.Show(strMsg, Title, MessageBoxButton.YesNo))
                {
                    return;
                }
                List<Equipment> list = new List<Equipment>();
                foreach (var item in curTreeItem.Items)
                {
                    // The hard cast holds because AddEquipmentToTree tags every child of a class
                    // item with its Equipment.
                    Equipment eq = (Equipment)((ImageTreeViewItem)item).Tag;
                    list.Add(eq);
                }
                ImportEquipmentArray(curDestPlant, list.ToArray());
            }
            else
            {
                Equipment curEquip = (Equipment)curTreeItem.Tag;
                var list = new Equipment[] { curEquip };                
                ImportEquipmentArray(curDestPlant, list);
            }            
        }
        
        /// <summary>
        /// Focuses the tree and searches the top-level items depth-first for the item whose tag is
        /// this exact equipment object, stopping at the first match.
        /// </summary>
        void SelectTreeNode(TreeView treeView, Equipment equipment)
        {            
            if (null == treeView || null == equipment)
            {
                return;
            }
            treeView.Focus();
            Double verticalOffset = 0;
            foreach (TreeViewItem item in treeView.Items)
            {
                if (SelectTreeNode(item, equipment, ref verticalOffset))
                {
                  break;
                }
            }
        }

        /// <summary>
        /// Sets IsExpanded on the item and, recursively, on all its descendants.
        /// </summary>
        void ExpandTreeView(TreeViewItem rootItem, Boolean isExpand)
        {
            if (null == rootItem)
            {
                return;
            }
            rootItem.IsExpanded = isExpand;
            foreach (TreeViewItem item in rootItem.Items)
            {
                ExpandTreeView(item, isExpand);
            }        
        }

        /// <summary>
        /// Returns true when the item or one of its descendants carries this exact equipment object
        /// as its tag. Every ancestor on the path is expanded on the way back, so the selected item
        /// becomes visible.
        /// </summary>
        Boolean SelectTreeNode(TreeViewItem rootItem, Equipment equipment, ref double verticalOffset)
        {
            if (null == equipment || null == rootItem)
            {
                return false;
            }

            // Reference comparison, so the tree item must hold the same object that is searched
            // for.
            if (rootItem.Tag == equipment)
            {
                rootItem.IsSelected = true;
                rootItem.Focus();
                verticalOffset = verticalOffset + rootItem.ActualHeight;
                return true;
            }

            foreach (TreeViewItem childItem in rootItem.Items)
            {
                if (SelectTreeNode(childItem, equipment, ref verticalOffset))
                {
                    rootItem.IsExpanded = true;                    
                    verticalOffset = verticalOffset + childItem.ActualHeight;
                    return true;
                }
                verticalOffset = verticalOffset + childItem.ActualHeight;
            }
            return false;
        }

        /// <summary>
        /// Scrolls the parent class item and then the selected item into view and focuses the item,
        /// so the selection shows even with long item text.
        /// </summary>
        void BringSelectedItemIntoView(TreeView treeView)
        {
            if (null == treeView)
            {
                return;
            }
            TreeViewItem curItem = treeView.SelectedItem as TreeViewItem;
            if (null != curItem)
            {                
                TreeViewItem parent = curItem.Parent as TreeViewItem;
                if (null != parent)
                {
                    parent.BringIntoView();
                }
                curItem.BringIntoView();
                curItem.Focus();
            }
        }
        
        void AddProjectName(string strProjectPathName, string strProjectTitle)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            SortedDictionary<string, EquipmentDataBank> currentBanks;
            // A failed load, or a load that returns no banks, is reported as a warning and changes
            // nothing.
            if (!m_manager.AddProject(strProjectPathName, out currentBanks)
                || null == currentBanks || 0 == currentBanks.Count)
            {
                string strMsg = m_CulHelper.GetString("ErrorWhileOpeningProject");
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Warning, strMsg, true, false, false);
                return;
            }
            // Every returned bank is appended to the category list. Selecting the first one raises
            // the category handler, which rebuilds the source tree and updates Add Facility and
            // the current bank.
            bool bNeedSelectFirstItem = false;
            foreach (var item in currentBanks)
            {
                ComboBoxItem lbi = new ComboBoxItem();
                lbi.Content = item.Key;
                lbi.Tag = item.Value;
                m_cbCategory.Items.Add(lbi);
                if (!bNeedSelectFirstItem)
                {
                    bNeedSelectFirstItem = true;
                    m_cbCategory.SelectedItem = lbi;
                    m_btnAddFacility.IsEnabled = item.Value is LocalProjectEquipmentDataBank;
                    m_equipmentDataBank = item.Value;
                }
            }
        }

        #region extra info
        /// <summary>
        /// Appends " (extra information)" to each equipment item under a top-level class item, once
        /// per class item. For a child "R-101" whose extra information is "500 L" the text becomes
        /// "R-101 (500 L)". Every exit path clears the wait cursor set at the start.
        /// </summary>
        private void GetExtraInfo(RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Mouse.OverrideCursor = Cursors.Wait;  
            
            if (e.Source is ImageTreeViewItem == false)
            {
                Mouse.OverrideCursor = null;
                return;
            }
            ImageTreeViewItem it = e.Source as ImageTreeViewItem;
            // Only class items sit directly under the TreeView, so calls raised by equipment items
            // end here.
            if (!(it.Parent is TreeView))
            {//This is only for 1st item                
                Mouse.OverrideCursor = null;
                return;
            }

            TITagData titData = it.Tag as TITagData;
            if (titData == null)
            {
                Mouse.OverrideCursor = null;
                return;
            }
            if (true == titData.IsLoadedExtraInfo)
            {                
                Mouse.OverrideCursor = null;
                return;
            }

            // Load the extra info and update the view.            
            foreach (var item in it.Items)
            {//Level 2 items
                Equipment equip = ((ImageTreeViewItem)item).Tag as Equipment;
                if (null != equip)
                {
                    string strExtraInfo = equip.ExtraInformation;
                    if (!string.IsNullOrEmpty(strExtraInfo))
                    {
                        ((ImageTreeViewItem)item).Text = ((ImageTreeViewItem)item).Text + " (" + strExtraInfo + ")";
                    }
                }               
            }
            // A tree rebuild creates a new tag with the flag false, so the suffixes are written
            // again for the fresh items.
            titData.IsLoadedExtraInfo = true; // Mark it not to work second time.
            Mouse.OverrideCursor = null;
        }   
        #endregion        
               
        /// <summary>
        /// Collects the equipment tags of all second-level items, keeping each one once, in tree
        /// order. Add Facility uses it to import the whole source tree.
        /// </summary>
        Equipment[] GetEquipmentFromTree(TreeView tv)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            var list = new List<Equipment>();
            foreach (var i1 in tv.Items)
            {//Level 1 items
                foreach (var i2 in ((ImageTreeViewItem)i1).Items)
                {//Level 2 items
                    Equipment equip = ((ImageTreeViewItem)i2).Tag as Equipment;
                    if (null != equip && !list.Contains(equip))
                    {
                        list.Add (equip);
                    }
                }
            }
            return list.ToArray();
        }
        
        void AddSelectedFacility()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // get facility list in current project   
            SortedDictionary<long, string> nameList = new SortedDictionary<long, string>();
            // Collects the ID and name of every existing plant for the facility dialog.
            foreach (var item in m_eqmManager.Plants)
            {
                nameList.Add(item.Key, item.Value.ProjectPlant.PlantName);
            }
            // Ask user for the result dialog.
            System.Windows.Input.Cursor oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            AddFacilityDlg dialog = new AddFacilityDlg(this, nameList);
            if (false == dialog.ShowDialog())
            {
                Mouse.OverrideCursor = oldCursor;
                return;
            }
            Mouse.OverrideCursor = oldCursor;

            // 1. Check if validate then add data to tree view and combo box.
            LocalProjectEquipmentDataBank curProjBank = ((ComboBoxItem)m_cbCategory.SelectedItem).Tag as LocalProjectEquipmentDataBank;
            // A new or refilled facility is filled only from a local project bank; any other bank
            // shows a failure message and changes nothing.
            if (null == curProjBank)
            {
                Mouse.OverrideCursor = null;
                MessageBox.Show(m_CulHelper.GetString("FailedAddFacility") + dialog.SelectedFacilityName);
                return;
            }
            EquipmentManager eqMngr = curProjBank.EquipmentManager;
            Plant newDestPlant = null;
            if (dialog.IsNew)
            {
                ProjectPlant newProjPlant1 = new ProjectPlant();
                // The new ID is one above the current maximum, and a result of 0 is treated as a
                // failure. For example, a maximum of 7 gives 8, while a maximum of -1 gives 0 and
                // the facility is not created.
                newProjPlant1.PlantID = m_eqmManager.GetMaxProjectPlantID() + 1;
                newProjPlant1.PlantName = dialog.SelectedFacilityName;
                if (0 == newProjPlant1.PlantID)
                {
                    Mouse.OverrideCursor = null;
                    string strInfo = m_CulHelper.GetString("FailedAddFacility");
                    MessageBox.Show(strInfo + newProjPlant1.PlantName);                    
                    return;
                }
                Mouse.OverrideCursor = oldCursor;
                // The plant is registered with the manager and added to its Plants map under the
                // new ID, so OK submits it and Cancel reverts it.
                m_eqmManager.AddProjectPlant(newProjPlant1);

                Plant newDestPlant1 = Plant.GetPlant(m_eqmManager, newProjPlant1);
                m_eqmManager.Plants.Add(newProjPlant1.PlantID, newDestPlant1);
                newDestPlant = newDestPlant1;

                // add new name to the combo box
                ComboBoxItem lbi = new ComboBoxItem();
                lbi.Content = dialog.SelectedFacilityName;
                lbi.Tag = newDestPlant1;
                m_cbDestFacility.Items.Add(lbi);
                // Selecting the new combo item raises the facility handler, which shows the new
                // plant's empty tree.
                m_cbDestFacility.SelectedItem = lbi;
            }
            else
            {// Old existed name
                if (null != m_eqmManager.Plants
                    && m_eqmManager.Plants.TryGetValue(dialog.SelectedFacilityID, out newDestPlant))
                {
                    // Picking an existing facility first removes all of its equipment, so the
                    // import below replaces the facility's contents. If the ID is not found, the
                    // plant stays null and the import below does nothing.
                    newDestPlant.RemoveAllEquipment();
                }
            }
            // 2. Add the checked items
            Equipment[] eqList = GetEquipmentFromTree(m_TreeSource);
            ImportEquipmentArray(newDestPlant, eqList);
            Mouse.OverrideCursor = null;
        }


        /// <summary>
        /// called when change equipment category.
        /// </summary>
        void ChangeCategorySelection()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // The source tree is rebuilt before m_equipmentDataBank is updated;
            // SetSourceEquipments reads the bank from the combo box, not from the field.
            SetSourceEquipments();

            // If the category is not user's defined, disable "Add Facility" button.
            EquipmentDataBank projBank = ((ComboBoxItem)m_cbCategory.SelectedItem).Tag as EquipmentDataBank;

            m_btnAddFacility.IsEnabled = (projBank is LocalProjectEquipmentDataBank);

            m_equipmentDataBank = projBank;
        }

        /// <summary>
        /// Opens the rename dialog for one equipment. It returns false and a null name when the
        /// dialog is cancelled, and true with the entered name otherwise. The dialog uses
        /// findExistedItem to detect a duplicate name and names the resource key used for an empty
        /// input.
        /// </summary>
        bool GetNewEquipmentName(string oldName, FindExistedItem findExistedItem, out string newName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            bool isConfirmed = false;

            System.Windows.Input.Cursor oldCursor = Mouse.OverrideCursor;
            newName = null;
            // The help topic is set before the rename dialog opens.
            HelpTopicID = "324";
            string title = m_CulHelper.GetString("RenameEquipment");
            string message = m_CulHelper.GetFormattedString("EnterNewEquipmentName", oldName);
            RenameEquipmentDlg dlg = new RenameEquipmentDlg(this, oldName, message, title, m_CulHelper);
            dlg.NULLInputMessage = "NullEquipmentNameMsg";
            dlg.FindExistedItem = findExistedItem;
            // The wait cursor is cleared while the dialog is open and restored afterwards.
            Mouse.OverrideCursor = null;
            if (false == dlg.ShowDialog())
            {
                isConfirmed = false;
            }
            else
            {
                isConfirmed = true;
                newName = dlg.EquipmentName;
            }
            Mouse.OverrideCursor = oldCursor;
            return isConfirmed;
        }

        /// <summary>
        /// Copies equipment into destPlant. It loads full properties for the given IDs from the
        /// current bank and, for each item, deep-copies it, optionally renames it, and imports or
        /// replaces it. It then brings in related equipment, rebuilds the destination tree, and
        /// finally selects the item whose name sorts first.
        /// </summary>
        void ImportEquipmentArray(Plant destPlant, params Equipment[] sourceEquipmentArray)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Null or empty input, or no destination plant, leaves everything unchanged.
            if (null == sourceEquipmentArray || 0 == sourceEquipmentArray.Length || null == destPlant)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            System.Windows.Input.Cursor oldCursor = Mouse.OverrideCursor;

            var idList = new List<long>();
            foreach (Equipment eq in sourceEquipmentArray)
            {
                idList.Add(eq.EquipmentID);
            }
            // Properties are loaded with the open project's property definitions, keyed by the
            // source IDs; a null or empty result stops the import before anything changes.
            Equipment[] curEquipList = m_equipmentDataBank.LoadAllProperties(m_eqmManager.TypeEquipmentProperties, idList.ToArray());
            // User canceled or error happened.
            if (null == curEquipList || 0 == curEquipList.Length)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            // All destination items are collapsed so only the path to the finally selected
            // equipment ends up expanded.
            foreach (TreeViewItem item in m_TreeDestination.Items)
            {
                ExpandTreeView(item, false);
            }
            // Replace ALL
            DeepCopyTool copyTool = DeepCopyTool.GetCopyToolSingleton();
            // Both flags are shared across all items of this call and across the recursive
            // related-equipment walk: prompting stays on until the user chooses yes-to-all, and
            // the rename answer carries over.
            bool isNeedVerifyRelated = true;
            bool isReleatedRenamed = false;
            // Passed by ref into every replace prompt, so the answer given for one item is
            // available when the next conflict arises.
            ReplaceType replaceAllType = ReplaceType.None;
            Equipment latestEquipment = null;
            foreach (Equipment sourceEquip in curEquipList)
            {
                //if we don't, the list.pm and the list_bk.pm are associated.
                Equipment eq = copyTool.GetObject(sourceEquip) as Equipment;
                //this code is for rename the newly added Equipment.
                if (m_equipmentDataBank.NeedRename())
                {
                    string strNewName = null;
                    if (!GetNewEquipmentName(eq.EquipmentName, new FindExistedItem(destPlant.IsNameDuplicated), out strNewName))
                    {
                        continue;
                    }

                    eq.EquipmentName = strNewName;
                }
                // new add
                bool isAdded = true;
                // replace

                Equipment oldEquip = destPlant.FindEquipment(eq.EquipmentName);
                if (null != oldEquip)
                {
                    string title = ResourceKey.GetString("ReplaceEquipment");
                    string message = ResourceKey.GetFormattedString("OverwriteItem", eq.EquipmentName);

                    // For an existing name, the equipment counts as added only when the answer is
                    // Yes or YesToAll; otherwise the plant keeps its old equipment.
                    ConfirmReplaceDlg.ConfirmReplace(this, title, message, ref replaceAllType);
                    isAdded = false;
                    // replace
                    if (ReplaceType.Yes == replaceAllType || ReplaceType.YesToAll == replaceAllType)
                    {                        
                        destPlant.ReplaceEquipment(eq, m_equipmentDataBank, oldEquip);
                        isAdded = true;
                    }
                    Mouse.OverrideCursor = oldCursor;
                }
                else
                {
                    destPlant.ImportEquipment(eq, m_equipmentDataBank);
                }

                // Checked after the replace prompt, so a cancelled replace stops the whole loop
                // and the remaining items are not imported.
                if (ReplaceType.Cancel == replaceAllType)
                {// User canceled
                    break;
                }
                if (isAdded)
                {
                    // Related equipment is walked only for items that were imported or replaced.
                    UpdateRelatedEquipment(eq, m_equipmentDataBank, destPlant, ref isNeedVerifyRelated, ref isReleatedRenamed);
                }
                // user may replace an existed equipment.
                if (null == latestEquipment
                    || String.Compare(latestEquipment.EquipmentName, eq.EquipmentName) > 0)
                {
                    // The kept equipment is the one whose name sorts first: after "P-2", importing
                    // "P-1" gives Compare("P-2", "P-1") > 0, so "P-1" is kept.
                    latestEquipment = eq;
                }
                // The destination tree is rebuilt after every item so that later prompts and the
                // final selection see the current plant.
                SetDestEquipments();
            }
            // The equipment kept above is selected in the destination tree, expanding its class
            // item.
            SelectTreeNode(m_TreeDestination, latestEquipment);

            // The flag is raised only around this forced layout pass, so the LayoutUpdated handler
            // scrolls the selected item into view once.
            m_bForceRefresh = true;
            m_TreeDestination.UpdateLayout();
            m_bForceRefresh = false;
        }

        /// <summary>
        /// Walks the equipment's pooled list first and then its associated list, passing both
        /// prompt flags by ref so the answers hold for the whole tree of related items.
        /// </summary>
        void UpdateRelatedEquipment(Equipment sourceEquipment, EquipmentDataBank sourceBank,
            Plant destPlant, ref bool isPopupDlg, ref bool isRenamed)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (null == sourceBank || null == sourceEquipment || null == destPlant)
            {
                return;
            }
            // Check the equipments in pool, recursively
            UpdateReleatedEquipment(sourceBank, sourceEquipment.EquipmentInPool, destPlant,ref isPopupDlg, ref isRenamed);
            // Check the associated equipment
            UpdateReleatedEquipment(sourceBank, sourceEquipment.AssociatedEquipment, destPlant, ref isPopupDlg, ref isRenamed);
        }

        /// <summary>
        /// For each related equipment, looks up the same name in the destination plant. The list
        /// entry is either replaced by the existing plant object or imported, under its own name or
        /// a new one, and in both import cases its own related equipment is walked recursively.
        /// </summary>
        void UpdateReleatedEquipment(EquipmentDataBank sourceBank, List<Equipment> sourceList,
            Plant destPlant, ref bool isPopupDlg, ref bool isRenamed)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (null == sourceBank || null == sourceList || 0 == sourceList.Count || null == destPlant)
            {
                return;
            }
            System.Windows.Input.Cursor oldCursor = Mouse.OverrideCursor;

            for (int i = 0; i < sourceList.Count; ++i)
            {
                Equipment curEqInSoure = sourceList[i];
                EquipmentDataBank foundBank = null;
                // The lookup also reports which bank the existing equipment came from, which the
                // identity test below needs.
                Equipment equipExisted = destPlant.FindEquipment(curEqInSoure.EquipmentName, out foundBank);

                if (null != equipExisted)
                {
                    // Identity needs both the same bank object and the same equipment ID; a name
                    // match alone is treated as a conflict.
                    if (foundBank == sourceBank && curEqInSoure.EquipmentID == equipExisted.EquipmentID)
                    {
                        // same equipment, just change it.
                        sourceList[i] = equipExisted;
                        continue;
                    }
                    // popup a dialog.
                    if (isPopupDlg)
                    {
                        // The wait cursor is cleared while the user resolves the name conflict.
                        Mouse.OverrideCursor = null;
                        // Bug4540 Display wrong message after paste identical "differ primary data" to current project.
                        // After conflict, user select no, the state machine should be check whether all the "related data"
                        // contain conflict or not.
                        PromptUserDlg dlg = new PromptUserDlg(
                            this, 
                            PromptUserDlg.BatchPlusDataType.Equipment,
                            curEqInSoure.EquipmentName,
                            new PromptUserDlg.IsNameExisted(destPlant.IsNameDuplicated));
                        // Closing the prompt without confirming keeps the existing project item.
                        // On confirm, UseProjectData chooses the existing item over a rename, and
                        // YesToAll turns off prompts for all later conflicts, which then keep the
                        // existing items.
                        if(false == dlg.ShowDialog())
                        {
                            isRenamed = false;
                        }
                        else
                        {
                            isRenamed = !dlg.UseProjectData;
                            isPopupDlg = !dlg.YesToAll;
                        }
                        Mouse.OverrideCursor = oldCursor;
                        if (isRenamed)
                        {
                            string strOldName = curEqInSoure.EquipmentName;
                            curEqInSoure.EquipmentName = dlg.NewName;
                            // The old name is passed with the renamed equipment when it is
                            // imported, and its own related lists are then walked with the same
                            // flags.
                            destPlant.ImportEquipment(curEqInSoure, sourceBank, strOldName);
                            UpdateRelatedEquipment(curEqInSoure, sourceBank, destPlant, ref isPopupDlg, ref isRenamed);
                        }
                        else
                        {
                            sourceList[i] = equipExisted;
                        }
                    }
                    else
                    {
                        // With prompting off, every conflict keeps the plant's existing equipment.
                        sourceList[i] = equipExisted;
                    }
                }
                else
                {
                    // Equipment not yet in the plant is imported unchanged and its related lists
                    // are walked in turn.
                    destPlant.ImportEquipment(curEqInSoure, sourceBank);
                    UpdateRelatedEquipment(curEqInSoure, sourceBank, destPlant, ref isPopupDlg, ref isRenamed);
                }
                // The destination tree is rebuilt after each related item, as in
                // ImportEquipmentArray.
                SetDestEquipments();
            }
        }
        /// <summary>
        /// Returns the text before the first '(' or the whole text when there is none; for example
        /// "Tank(A)" gives "Tank".
        /// </summary>
        private void InterpretEquipmentName(string strCurName, out string strOriginalName)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            int index = strCurName.IndexOf('(');
            if (-1 == index)
            {
                strOriginalName = strCurName;
                return;
            }
            strOriginalName = strCurName.Substring(0, index);
        }

        /// <summary>
        /// Removes one equipment item from its class item. When the class item becomes empty, it is
        /// removed from the tree and from the map, so AddEquipmentToTree creates a new class item
        /// next time. A top-level item has no item parent and is left untouched.
        /// </summary>
        private void RemoveEquipmentFromTree(TreeView tv, ImageTreeViewItem selectedItem,
           SortedDictionary<long, ImageTreeViewItem> map)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            ImageTreeViewItem curParentItem = selectedItem.Parent as ImageTreeViewItem;
            if (null == curParentItem)
            {
                return;
            }

            // Delete the source of the parent.
            curParentItem.Items.Remove(selectedItem);

            // The items are refreshed right after the removal so the view shows the change at
            // once.
            curParentItem.Items.Refresh();
            // Remove the parent
            if (curParentItem.Items.Count == 0)
            {
                map.Remove((curParentItem.Tag as TITagData).EQClassID);
                tv.Items.Remove(curParentItem);

                tv.Items.Refresh();
            }
        }

        #endregion     
    }
}
