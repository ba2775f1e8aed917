/*
 * Lets a user choose equipment properties by moving items between two trees: an available tree
 * (m_tvExisting) grouped by category with a custom-properties node, and a chosen tree (m_tvNew).
 * Every tree item's Tag holds a boxed long property ID, and category nodes hold 0. InitializeData
 * fills the available tree and then moves each already-selected property across with
 * InsertSingleItem. Add and Delete move leaves or whole categories between the trees. OK rebuilds
 * the caller's name-keyed dictionary from the leaf IDs left in the chosen tree. Alongside are the
 * icon-bearing tree item and button controls, help-ID constants, and CalculateButton, which reads
 * an atom table from a shared grid and hands a computed value to PureComponentDlg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;

using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Types;
using Application = System.Windows.Application;
using BelneLia.BatchPlus.Operations.Configuration;
namespace BelneLia.BatchPlus.ResourceDialogs
{
    #region Classes

    /// <summary>The dialog "SelectEquipmentProperties"</summary>
    public partial class SelectEquipmentProperties : Window
    {
        #region Private Member Variables

        /// <summary>
        /// Together with m_strItem and m_lItemID, records the category text, leaf text and ID of
        /// the last item moved by InsertSingleItem, InsertEntireClass or the Delete handler.
        /// </summary>
        private string m_strNode = "";
        private string m_strItem = "";
        /// <summary>
        /// Supplies TypeEquipmentProperties keyed by property ID. InitializeData lists its custom
        /// properties, and OK resolves newly chosen IDs through it.
        /// </summary>
        private EquipmentManager m_eqmManager;
        private Operations.Configuration.CultureHelper m_CulHelper;
        /// <summary>
        /// The caller's selection, keyed by property name. The OK handler edits this instance in
        /// place, so a caller holding the same dictionary sees the changes.
        /// </summary>
        private SortedDictionary<string, TypeEquipmentProperty> m_sdProperty;
        private long m_lItemID;
        /// <summary>
        /// Folder icons go on category nodes and node icons on leaves. They must be loaded before
        /// any tree item is built, because BuildTreeNode and BuildTreeItem pass them to each new
        /// item.
        /// </summary>
        private BitmapImage m_openedFolder;
        private BitmapImage m_closedFolder;
        private BitmapImage m_openedNode;
        private BitmapImage m_closedNode;
        /// <summary>
        /// Every member logs through this coverage logger, so it has to be assigned before any
        /// other call in the constructor.
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        #endregion

        #region Construction

        /// <summary>Standard constructor</summary>
        /// <param name="owner">Owner window of the dialog</param>
        /// <param name="sdProperty">Properties currently selected, keyed by property name</param>
        /// <param name="eqmManager">Equipment manager that holds the available properties</param>
        /// <remarks>See Additional Information</remarks>
        public SelectEquipmentProperties(Window owner, SortedDictionary<string, TypeEquipmentProperty> sdProperty, EquipmentManager eqmManager)
        {
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            InitializeComponent();

            // String resources are looked up in the assembly that contains PureComponentDlg, under
            // the given base name.
            m_CulHelper = new Operations.Configuration.CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources",
                typeof(PureComponentDlg).Assembly);

            // Loads the tree icons and wires the handlers. This must come before InitializeData,
            // which builds tree items with those icons.
            InitializeControl();
            Owner = owner;
            // A null argument becomes an empty dictionary, so InitializeData and the OK handler
            // can always enumerate it.
            m_sdProperty = (sdProperty == null) ? new SortedDictionary<string, TypeEquipmentProperty>() : sdProperty;

            m_eqmManager = eqmManager;

            // With these settings, Esc triggers Cancel and Enter triggers OK.
            m_btnCancel.IsCancel = true;
            m_btnOK.IsDefault = true;

            // Runs last because it reads m_sdProperty and m_eqmManager, which must already be set.
            InitializeData();
            // The exception handler and dialog status set up here are undone and saved again in
            // SelectEquipmentProperties_Closed.
            DialogHelper.SetExceptionHandler();
            DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
        }

        #endregion

        #region Event Handlers

        /// <summary>Close the dialog without saving</summary>
        /// <param name="sender">Standard WPF event parameter</param>
        /// <param name="e">Standard WPF event parameter</param>
        /// <remarks>See Additional Information</remarks>
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Closes without touching m_sdProperty or setting DialogResult, so the caller's
            // selection is left as it was.
            Close();
        }

        /// <summary>Save the data on the dialog and close it</summary>
        /// <param name="sender">Standard WPF event parameter</param>
        /// <param name="e">Standard WPF event parameter</param>
        /// <remarks>See Additional Information</remarks>
        private void m_btnOK_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            using (WaitCursor cursor = new WaitCursor())
            {
                // An empty selected tree leaves no IDs, so the loop below clears every selected
                // property.
                // Collect the IDs of every leaf in the selected tree; only leaves (second level)
                // carry property IDs, category nodes carry 0.
                List<long> lstItemID = new List<long>();
                foreach (ImageTreeViewItem tvNode in m_tvNew.Items)
                {
                    foreach (ImageTreeViewItem tvItem in tvNode.Items)
                    {
                        lstItemID.Add((long)tvItem.Tag);
                    }
                }
                // Walks the current selection. Entries whose ID is gone from the tree are queued
                // for removal, since removing them while enumerating the SortedDictionary would
                // throw. Entries still present have their ID struck from lstItemID, so only new
                // IDs remain. Example: the dictionary holds IDs 5 and 7 and the tree holds 7 and
                // 9, so 5 is queued, 7 is struck and lstItemID ends as [9].
                List<TypeEquipmentProperty> lst2Remove = new List<TypeEquipmentProperty>();
                foreach (KeyValuePair<string, TypeEquipmentProperty> kvp in m_sdProperty)
                {
                    if (lstItemID.Contains(kvp.Value.PropertyID) == false)
                    {
                        lst2Remove.Add(kvp.Value);
                    }
                    else
                    {
                        lstItemID.Remove(kvp.Value.PropertyID);
                    }
                }
                foreach (TypeEquipmentProperty p in lst2Remove)
                {
                    lstItemID.Remove(p.PropertyID);
                    // The dictionary is keyed by name, so removal goes through PropertyName rather
                    // than the ID.
                    m_sdProperty.Remove(p.PropertyName);
                }

                // The remaining IDs are additions. IDs the manager doesn't know are skipped, and
                // the indexer overwrites any entry with the same name instead of throwing as Add
                // would.
                foreach (long lngID in lstItemID)
                {
                    if (m_eqmManager.TypeEquipmentProperties.ContainsKey(lngID))
                    {
                        TypeEquipmentProperty tProperty = m_eqmManager.TypeEquipmentProperties[lngID];
                        m_sdProperty[tProperty.PropertyName] = tProperty;
                    }
                }
            }

            // Setting DialogResult to true makes ShowDialog return true; the caller then reads the
            // updated selection through Properties.
            DialogResult = true;

            Close();
        }

        /// <summary>Remove the selected property from the selected properties</summary>
        /// <param name="sender">Standard WPF event parameter</param>
        /// <param name="e">Standard WPF event parameter</param>
        /// <remarks>See Additional Information</remarks>
        private void m_btnDelete_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            using (WaitCursor cursor = new WaitCursor())
            {
                ImageTreeViewItem tvItemSelected = m_tvNew.SelectedItem as ImageTreeViewItem;
                if (tvItemSelected == null)
                    return;

                // Category nodes that have children can't be deleted. An empty category gets past
                // this check, but InsertSingleItem then ignores it because its Tag is 0.
                if (tvItemSelected.Items.Count > 0)
                    return;

                ImageTreeViewItem tvNodeParent = tvItemSelected.Parent as ImageTreeViewItem;

                if (tvNodeParent != null)
                {
                    m_strNode = tvNodeParent.Text;
                    m_strItem = tvItemSelected.Text;
                    m_lItemID = (long)tvItemSelected.Tag;
                }

                // Moves the leaf back into the available tree, under a top-level category with the
                // same text, and creates that category if it is missing.
                InsertSingleItem(tvItemSelected, m_tvExisting);

                // Removes a category left empty, so the chosen tree shows no empty folders.
                if (tvNodeParent.Items.Count == 0)
                    m_tvNew.Items.Remove(tvNodeParent);
            }
        }
        /// <summary>Add the selected property or property class</summary>
        /// <param name="sender">Standard WPF event parameter</param>
        /// <param name="e">Standard WPF event parameter</param>
        /// <remarks>See Additional Information</remarks>
        private void m_btnAdd_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            using (WaitCursor cursor = new WaitCursor())
            {
                ImageTreeViewItem tviSelected = m_tvExisting.SelectedItem as ImageTreeViewItem;
                if (tviSelected == null)
                    return;

                // A category with children is moved as a whole, after the user confirms in
                // InsertEntireClass.
                if (tviSelected.Items.Count > 0)
                {
                    InsertEntireClass(tviSelected);

                    return;
                }

                // A leaf moves on its own. An empty category reaches this call too, but its Tag of
                // 0 makes InsertSingleItem return false.
                InsertSingleItem(tviSelected, m_tvNew);
            }
        }

        /// <summary>Search the available properties for the entered name</summary>
        /// <param name="sender">Standard WPF event parameter</param>
        /// <param name="e">Standard WPF event parameter</param>
        /// <remarks>See Additional Information</remarks>
        private void m_btnSearch_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Surrounding spaces are dropped, and blank input ends the search without a message.
            string strSearch = m_tbSearch.Text.Trim();
            if (strSearch.Length == 0)
                return;

            ImageTreeViewItem tvFound = null;
            using (WaitCursor cursor = new WaitCursor())
            {
                // Searches depth-first and returns the first item whose text matches exactly and
                // case-sensitively. Category names can match as well as leaves.
                tvFound = FindProperty(strSearch, m_tvExisting);
            }

            if (tvFound != null)
            {
                // Selecting and focusing the match scrolls it into view in the available tree.
                tvFound.IsSelected = true;
                m_tvExisting.Focus();
            }
            else
            {
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Information, m_CulHelper.GetString("NoMatchResultInPropertyTree"), true, false, false);
            }
        }

        /// <summary>Occurs when the dialog is closed.</summary>
        /// <param name="sender">Standard WPF event parameter</param>
        /// <param name="e">Standard WPF event parameter</param>
        private void SelectEquipmentProperties_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Saves the dialog status and removes the exception handler that the constructor
            // installed.
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);
            DialogHelper.ResetExceptionHandler();
        }

        private void InitializeControl()
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // The icons must be loaded here, before InitializeData builds any tree items.
            LoadAndSetButtonImage();
            
            this.KeyDown += new KeyEventHandler(SelectEquipmentProperties_KeyDown);
            this.Closed += new EventHandler(SelectEquipmentProperties_Closed);
            m_btnAdd.Click += m_btnAdd_Click;
            m_btnDelete.Click += m_btnDelete_Click;
            m_btnOK.Click += m_btnOK_Click;
            m_btnCancel.Click += m_btnCancel_Click;
            m_btnSearch.Click += m_btnSearch_Click;
        }

        private void SelectEquipmentProperties_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // F1 opens the user manual at the section for equipment-class property selection.
            if (e.Key == Key.F1)
            {
                DialogHelper.LoadHelpDoc(HelpID.USERMANUAL, HelpID.EQUIPMENTCLASS_SELPROP);
            }
        }
        #endregion

        #region Operations

        private void InitializeData()
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Tracks custom property IDs already placed in the available tree, so a custom
            // property that is both in the manager and in the selection gets only one leaf.
            List<long> lstIDExist = new List<long>();
            // Both trees are rebuilt from scratch each time this runs.
            m_tvExisting.Items.Clear();
            m_tvNew.Items.Clear();

            ImageTreeViewItem tviNode = null;

            string strOldLabel = "";
            // Starts a new category node whenever Category differs from the previous unit's.
            // BuildTreeNode returns any existing node with the same text, so a category that
            // appears again later is reused. Example: categories A, A, B, A put units 1, 2 and 4
            // under A and unit 3 under B.
            foreach (EquipmentClassDlgEtc.EquipmentPropertyUnit epu in EquipmentClassDlgEtc.EquipmentPropertyUnitLst)
            {
                if (strOldLabel.CompareTo(epu.Category) == 0)
                {
                    BuildTreeItem(m_tvExisting, tviNode, epu.Name, epu.ID, false);
                    continue;
                }

                strOldLabel = epu.Category;
                tviNode = BuildTreeNode(m_tvExisting, strOldLabel);

                BuildTreeItem(m_tvExisting, tviNode, epu.Name, epu.ID, false);
            }

            tviNode = BuildTreeNode(m_tvExisting, m_CulHelper.GetString("CustomProperties", "Custom Properties"));
            // Every custom property known to the manager becomes a leaf under the custom node.
            // Properties of other kinds are left to the unit list above.
            foreach (KeyValuePair<long,TypeEquipmentProperty> kvp in m_eqmManager.TypeEquipmentProperties)
            {
                if (kvp.Value is TypeCustomEquipmentProperty)
                {
                    lstIDExist.Add(kvp.Value.PropertyID);
                    BuildTreeItem(m_tvExisting, tviNode, kvp.Value.PropertyName, kvp.Value.PropertyID, false);
                }
            }
            // A selected custom property the manager doesn't list is first added to the available
            // tree, so it can be found and moved. Each selected property whose ID is not -1 is
            // then found by ID and moved to the chosen tree; if it isn't found, InsertSingleItem
            // receives null and does nothing.
            foreach (KeyValuePair<string, TypeEquipmentProperty> kvp in m_sdProperty)
            {
                if (kvp.Value is TypeCustomEquipmentProperty && lstIDExist.Contains(kvp.Value.PropertyID) == false)
                {
                    lstIDExist.Add(kvp.Value.PropertyID);
                    BuildTreeItem(m_tvExisting, tviNode, kvp.Value.PropertyName, kvp.Value.PropertyID, false);
                }
                if (kvp.Value.PropertyID != -1)
                {
                    ImageTreeViewItem tviFound = FindProperty(kvp.Value.PropertyID, m_tvExisting);
                    InsertSingleItem(tviFound, m_tvNew);
                }
            }
        }

        /// <summary>
        /// Both FindProperty overloads start a depth-first search at the tree's top-level items.
        /// </summary>
        private ImageTreeViewItem FindProperty(string propertyName, TreeView searchTree)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            ImageTreeViewItem tvFound = FindNodeInCollection(propertyName, searchTree.Items);

            return tvFound;
        }
        private ImageTreeViewItem FindProperty(long propertyID, TreeView searchTree)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            ImageTreeViewItem tvFound = FindNodeInCollection(propertyID, searchTree.Items);

            return tvFound;
        }
        /// <summary>
        /// Depth-first: an item's children are checked before its own Tag, so a matching leaf is
        /// found before its category. Tag is unboxed as long, so every item's Tag must hold a boxed
        /// long.
        /// </summary>
        private ImageTreeViewItem FindNodeInCollection(long id, ItemCollection collection)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            ImageTreeViewItem tviRet = null;
            foreach (ImageTreeViewItem tvItem in collection)
            {
                if (tvItem.Items.Count > 0)
                {
                    tviRet = FindNodeInCollection(id, tvItem.Items);
                    if (tviRet != null)
                        return tviRet;
                }

                if ((((long)tvItem.Tag) == id))
                {
                    return tvItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Same order as the ID search, so a leaf whose text equals its category's text is returned
        /// ahead of the category. Comparison is exact and case-sensitive.
        /// </summary>
        private ImageTreeViewItem FindNodeInCollection(string name, ItemCollection collection)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            ImageTreeViewItem tviRet = null;
            foreach (ImageTreeViewItem tvItem in collection)
            {
                if (tvItem.Items.Count > 0)
                {
                    tviRet = FindNodeInCollection(name, tvItem.Items);
                    if (tviRet != null)
                        return tviRet;
                }

                if (tvItem.Text == name)
                {
                    return tvItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Loads the four tree icons from resources embedded in this type's assembly, looked up
        /// under this type's namespace.
        /// </summary>
        private void LoadAndSetButtonImage()
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            Assembly a = GetType().Assembly;
            string strNs = GetType().Namespace;

            m_openedFolder = DialogHelper.LoadImageFromEmbeddedResx(strNs, "opened_folder.bmp", a);
            m_closedFolder = DialogHelper.LoadImageFromEmbeddedResx(strNs, "closed_folder.bmp", a);
            m_openedNode = DialogHelper.LoadImageFromEmbeddedResx(strNs, "opened_s.bmp", a);
            m_closedNode = DialogHelper.LoadImageFromEmbeddedResx(strNs, "closed_s.bmp", a);
        }

        private ImageTreeViewItem BuildTreeNode(TreeView tree, string name)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            //search for the node first.  If its not there, then build it and return it.

            foreach (ImageTreeViewItem tvi in tree.Items)
            {
                // Only top-level items are compared, using a culture-sensitive string comparison,
                // so the same category is never added twice at the top level.
                if (tvi.Text.CompareTo(name) == 0)
                {
                    return tvi;
                }
            }

            // The opened folder is the image shown while the item is selected, the closed folder
            // otherwise; both are drawn at 16×16.
            ImageTreeViewItem tviNode = new ImageTreeViewItem(name, m_openedFolder, m_closedFolder, 16, 16);
            // Stored as a boxed long because every reader unboxes Tag with (long); a boxed int 0
            // would throw InvalidCastException there.
            tviNode.Tag = (long)0;
            tree.Items.Add(tviNode);

            return tviNode;
        }

        private void BuildTreeItem(TreeView tree, ImageTreeViewItem treeNode, string name, long itemID, bool isFocus)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            //building leaf nodes.

            ImageTreeViewItem tviItem = new ImageTreeViewItem(name, m_openedNode, m_closedNode, 16, 16);
            // treeNode must not be null. The leaf's Tag carries the property ID that OK and the ID
            // search read back.
            tviItem.Tag = itemID;
            treeNode.Items.Add(tviItem);

            // When true, the new leaf is selected and the tree focused, so the user sees the item
            // just moved. Direct population in InitializeData passes false.
            if (isFocus)
            {
                tviItem.IsSelected = true;
                tree.Focus();
            }
        }
        private bool InsertEntireClass(ImageTreeViewItem selected)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            // Answering No leaves both trees unchanged.
            if (MessageBox.Show(m_CulHelper.GetString("QAddAllProperties"), Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return false;
            }

            //find if this class already exists in the class tree.
            ImageTreeViewItem tviNode = null;

            // Looks for a matching node anywhere in the chosen tree and creates a top-level
            // category only when nothing matches.
            tviNode = FindProperty(selected.Text, m_tvNew);
            if (tviNode == null)
            {
                tviNode = BuildTreeNode(m_tvNew, selected.Text);
            }
            if (tviNode == null)
                return false;

            // Each child with a nonzero ID is copied as a new leaf with focus, so the last one
            // copied ends up selected.
            foreach (ImageTreeViewItem tviNew in selected.Items)
            {
                if ((long)tviNew.Tag != 0)
                {
                    BuildTreeItem(m_tvNew, tviNode, tviNew.Text, (long)tviNew.Tag, true);

                    m_strNode = tviNode.Text;
                    m_strItem = tviNew.Text;
                    m_lItemID = (long)tviNew.Tag;
                }
            }
            // The whole category leaves the available tree at once, so its leaves don't need
            // removing one by one.
            m_tvExisting.Items.Remove(selected);

            return true;
        }
        private bool InsertSingleItem(ImageTreeViewItem fromItem, TreeView toTree)
        {
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
            if (fromItem == null)
                return false;

            // Category nodes carry ID 0 and are refused here, so only leaves move.
            long lngID = (long)fromItem.Tag;
            if (lngID == 0)
                return false;


            string strItem = fromItem.Text;
            string strNode = "";
            ImageTreeViewItem tviParent = fromItem.Parent as ImageTreeViewItem;
            // The leaf's parent is expected to be an ImageTreeViewItem; its text names the
            // category to use in the target tree.
            strNode = (fromItem.Parent as ImageTreeViewItem).Text;

            //remove the item from its current tree
            tviParent.Items.Remove(fromItem);

            //find if the node already exists in the target tree.
            foreach (ImageTreeViewItem tviNode in toTree.Items)
            {
                if (tviNode.Text.CompareTo(strNode) == 0)
                {
                    BuildTreeItem(toTree, tviNode, strItem, lngID, true);
                    m_strNode = strNode;
                    m_strItem = strItem;
                    m_lItemID = lngID;
                    return true;
                }
            }

            ImageTreeViewItem tviNew = BuildTreeNode(toTree, strNode);
            BuildTreeItem(toTree, tviNew, strItem, lngID, true);

            m_strNode = strNode;
            m_strItem = strItem;
            m_lItemID = lngID;
            return true;
        }


        #endregion

        #region Public Properties

        /// <summary>Gets or sets the SortedDictonary</summary>
        public SortedDictionary<string, TypeEquipmentProperty> Properties
        {
            // Returns the same instance that the OK handler edits. Assigning a new dictionary
            // doesn't rebuild the trees, which InitializeData fills only in the constructor.
            get
            {
                abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
                return m_sdProperty;
            }
            set { abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod()); m_sdProperty = value; }
        }

        #endregion
    }

    /// <summary>
    /// One Image element is reused as the button content; only its Source changes. DownImage shows
    /// while the left button is pressed, and UpImage on release or when the mouse leaves.
    /// SetDefaultImage sets the first image shown.
    /// </summary>
    public class ImageButton : Button
    {
        public BitmapImage UpImage { get; set; }
        public BitmapImage DownImage { get; set; }

        Image m_Image = new Image();

        public ImageButton()
        {

        }

        public void SetDefaultImage(BitmapImage bi)
        {
            m_Image.Source = bi;
            this.Content = m_Image;
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            m_Image.Source = UpImage;
            this.Content = m_Image;
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            m_Image.Source = DownImage;
            this.Content = m_Image;
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            m_Image.Source = UpImage;
            this.Content = m_Image;
        }

    }

    /// <summary>
    /// The header is a horizontal panel holding an icon followed by a TextBlock; Text reads and
    /// writes that block, and the dialog's searches and category matching compare it. On selection
    /// the icon switches to SelectedImage and on deselection to UnSelectedImage. A null image
    /// leaves the current icon in place.
    /// </summary>
    public class ImageTreeViewItem : TreeViewItem
    {
        private TextBlock m_Text;
        private Image m_Img;

        public delegate void GetExtraInfo(RoutedEventArgs e);
        public ImageSource SelectedImage { get; set; }
        public ImageSource UnSelectedImage { get; set; }
        public GetExtraInfo DGetExtraInfo { get; set; }

        public ImageTreeViewItem() 
            : base()
        {
            Initialize(this.Name, new Image());
        }
        public ImageTreeViewItem(string name, BitmapImage image)
            : base()
        {
            Image imgTemp = new Image();
            imgTemp.Source = image;
            Initialize(name, imgTemp);
        }
        public ImageTreeViewItem(string name, BitmapImage image, double width, double height)
            : base()
        {
            Image imgTemp = new Image();
            imgTemp.Source = image;

            imgTemp.Width = width;
            imgTemp.Height = height;

            Initialize(name, imgTemp);
        }
        public ImageTreeViewItem(string name, BitmapImage selectedImage, BitmapImage unSelectedImage, double width, double height)
            : base()
        {
            Image imgTemp = new Image();
            // A new item starts unselected, so the unselected image is the one shown first.
            imgTemp.Source = unSelectedImage;

            imgTemp.Width = width;
            imgTemp.Height = height;
            Initialize(name, imgTemp);

            SelectedImage = selectedImage;
            UnSelectedImage = unSelectedImage;
        }
        private void Initialize(string name, Image image)
        {
            StackPanel sp = new StackPanel();
            sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
            this.Header = sp;

            m_Img = image;
            m_Img.VerticalAlignment = VerticalAlignment.Center;
            // Leaves a 2-pixel gap between the icon and the text.
            m_Img.Margin = new System.Windows.Thickness(0, 0, 2, 0);
            sp.Children.Add(m_Img);


            m_Text = new TextBlock();
            m_Text.VerticalAlignment = VerticalAlignment.Center;
            m_Text.Text = name;
            sp.Children.Add(m_Text);
            // Adds 3 pixels below each item.
            this.Margin = new System.Windows.Thickness(0, 0, 0, 3);
        }

        public string Text
        {
            get { return m_Text.Text; }
            set { m_Text.Text = value; }
        }

        protected override void OnExpanded(RoutedEventArgs e)
        {
            // The callback runs before base.OnExpanded raises the Expanded event, so it acts
            // before any Expanded handlers.
            if (DGetExtraInfo != null)
                DGetExtraInfo(e);

            base.OnExpanded(e);
        }

        protected override void OnSelected(RoutedEventArgs args)
        {
            if(SelectedImage != null)
                m_Img.Source = SelectedImage;

            base.OnSelected(args);
        }
        protected override void OnUnselected(RoutedEventArgs args)
        {
            if(UnSelectedImage != null)
                m_Img.Source = UnSelectedImage;

            base.OnUnselected(args);
        }


    }
    #endregion

    #region HelpID
    /// <summary>Class that contains all the help ids and file segments</summary>
    /// <remarks>See Additional Information</remarks>
    public class HelpID
    {
        /// <summary>
        /// Passed to LoadHelpDoc as the document ID, together with one of the section constants
        /// below.
        /// </summary>
        public const string USERMANUAL = "USERMANUAL";

        #region EstimateDlg

        public const string ESITMATEDLG_FILESEG = "MODELS";
        #endregion

        #region PureComponent
        public const string PURECOMPONENT = "20100";
        public const string PURECOMPONENT_NEW = "10";
        public const string PURECOMPONENT_NEW_SAME_AS = "11";
        public const string PURECOMPONENT_RENAME = "15";
        public const string PURECOMPONENT_PARTICLESIZE = "20030";

        #endregion

        #region ImportMaterial
        public const string IMPORTMATERIAL = "545";
        public const string IMPORTMATERIAL_SEARCH = "545";

        #endregion

        #region EstimateProps
        public const string ESTIMATEPROP = "5670";

        #endregion

        #region PredefineMixture
        public const string PREDEFINEMIXTURE = "164";
        public const string PREDEFINEMIXTURE_RENAME = "20";

        #endregion
        #region PredefinedCell
        public const string PREDEFINEDCELL = "20072";
        #endregion
        #region Utility
        public const string UTILITY = "173";

        #endregion

        #region Equipment
        public const string EQUIPMENT = "152";
        public const string IMPORTEQUIPMENT = "324";
		public const string IMPORTEQUIPMENT_ADD_FACILITY = "20008";
        /// <summary>
        /// These three equipment-class constants share the same value, so each opens the same help
        /// section.
        /// </summary>
        public const string EQUIPMENTCLASS = "3";
        public const string EQUIPMENTCLASS_PROPDROPDOWN = "3";
        public const string EQUIPMENTCLASS_SELPROP = "3";

        #endregion

        #region Production Facility
        public const string AREA = "20009";
        public const string BUILDING = "20011";
        public const string FACTORY = "20010";
        public const string RENAME_EQUIPMENT = "20088";
        #endregion

        #region Reaction
        public const string REACTION_DATA_SET = "167";
        public const string LHHW = "20091";
        public const string POWER_LAW = "20094";
        public const string FIX_DISCREPANCY = "7";
        #endregion

    }
    #endregion

    #region CalculateButton
    /// <summary>
    /// Row picks which value the button computes. Rows come from the ten-row atom table starting at
    /// the grid row given by NodeRangeDict[1700].X; column 1 holds an element symbol and column 2 a
    /// count. The result goes to PureCompDlg.CalculateResult before Click is raised.
    /// </summary>
    public class CalculateButton : System.Windows.Controls.Button
    {
        public int Row
        {
            get { return m_nRow; }
            set { m_nRow = value; }
        }
        public int Col
        {
            get { return m_nCol; }
            set { m_nCol = value; }
        }
        private int m_nRow;
        private int m_nCol;
        /// <summary>
        /// Shared by every instance: the grid and the dialog must both be assigned before any
        /// button is clicked.
        /// </summary>
        public static Infragistics.Windows.DataPresenter.XamDataGrid dgvGridView = null;
        public static PureComponentDlg PureCompDlg = null;
        protected override void OnClick()
        {
            // Ending edit mode commits the cell being edited, so a value the user just typed is
            // included in what is read below.
            if (dgvGridView.ActiveCell != null)
                dgvGridView.ActiveCell.EndEditMode();
            string strMolWeight = "";
            string strResult = "";
            double dMolWeight = 0;
            double result = 0;
            int[] aAtomNum = new int[10];
            double[] aNum = new double[10];
            int initialRow = System.Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].X );
            for (int i = 0; i < 10; i++)
            {

                Infragistics.Windows.DataPresenter.DataRecord tempRecord =
                    dgvGridView.Records[initialRow + i] as Infragistics.Windows.DataPresenter.DataRecord;
                if (tempRecord.Cells[1].Value != null && tempRecord.Cells[1].Value.ToString() != "")
                {
                    // A symbol not found in the periodic table gives atomic number 0, the same as
                    // a blank cell.
                    aAtomNum[i] = this.GetAtomNumber(tempRecord.Cells[1]).Value;
                }
                else
                    aAtomNum[i] = 0;
                if (tempRecord.Cells[2].Value != null && tempRecord.Cells[2].Value.ToString() != "")
                {
                    aNum[i] = System.Convert.ToDouble(tempRecord.Cells[2].Value);
                }
                else
                    aNum[i] = 0;
            }

            // Row 0 computes the molecular weight from the atom table; when that yields 0, the
            // fallbacks below are tried.
            if (m_nRow == 0)
            {
                result = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.CalculateMW(aAtomNum, aNum);

                if (result.CompareTo(0) == 0)
                {
                    result = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.CalculateMW(aAtomNum, aNum);
                }

                if (result == 0)
                {
                    result = CalculateButton.CalculateMolecularWeightFromStructure();
                }
            }
            else if (m_nRow == GetInitialRowNum(1900))
            {
                strMolWeight = ((Infragistics.Windows.DataPresenter.DataRecord)dgvGridView.Records[0]).Cells[1].Value.ToString();
                // Returning here skips base.OnClick, so Click is not raised while the molecular
                // weight is missing or zero.
                if (!this.JudgeMoleWeigt(ref strMolWeight, ref dMolWeight))
                {
                    return;
                }
                result = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.CalculateBOD(dMolWeight, aAtomNum, aNum);
            }
            else if (m_nRow == GetInitialRowNum(1900) + 1)
            {
                strMolWeight = ((Infragistics.Windows.DataPresenter.DataRecord)dgvGridView.Records[0]).Cells[1].Value.ToString();
                if (!this.JudgeMoleWeigt(ref strMolWeight, ref dMolWeight))
                {
                    return;
                }
                result = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.CalculateCOD(dMolWeight, aAtomNum, aNum);
            }
            else if (m_nRow == GetInitialRowNum(1900) + 2)
            {
                strMolWeight = ((Infragistics.Windows.DataPresenter.DataRecord)dgvGridView.Records[0]).Cells[1].Value.ToString();
                if (!this.JudgeMoleWeigt(ref strMolWeight, ref dMolWeight))
                {
                    return;
                }
                result = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.CalculateThOD(dMolWeight, aAtomNum, aNum);
            }
            else if (m_nRow == GetInitialRowNum(1900) + 3)
            {
                strMolWeight = ((Infragistics.Windows.DataPresenter.DataRecord)dgvGridView.Records[0]).Cells[1].Value.ToString();
                if (!this.JudgeMoleWeigt(ref strMolWeight, ref dMolWeight))
                {
                    return;
                }
                result = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.CalculateTOC(dMolWeight, aAtomNum, aNum);
            }
            else if (m_nRow == GetInitialRowNum(1900) + 4)
            {
                strMolWeight = ((Infragistics.Windows.DataPresenter.DataRecord)dgvGridView.Records[0]).Cells[1].Value.ToString();
                if (!this.JudgeMoleWeigt(ref strMolWeight, ref dMolWeight))
                {
                    return;
                }
                result = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.CalculateNitrogen(dMolWeight, aAtomNum, aNum);

            }
            // "g7" keeps at most seven significant digits, e.g. 123.456789 becomes "123.4568".
            strResult = result.ToString("g7");
            // Set before base.OnClick, so Click handlers already see the new result.
            PureCompDlg.CalculateResult = strResult;
            base.OnClick();
        }

        private int? GetAtomNumber(Infragistics.Windows.DataPresenter.Cell cell)
        {
            int? nAtomNum = 0;
            if (this.CellValidate(cell))
            {
                // A linear scan matching the cell text exactly and case-sensitively against each
                // element symbol. It returns 0 when the cell is blank or nothing matches.
                foreach (KeyValuePair<int, ApplicationABPD.PeriodicElementData> kp in PureCompDlg.MaterialManager.Periods)
                {
                    if (cell.Value.ToString() == kp.Value.strSymbol)
                    {
                        nAtomNum = kp.Value.nAtomicNum;
                        break;
                    }

                }
            }

            return nAtomNum;
        }
        public static double CalculateMolecularWeightFromStructure()
        {
            double Result = 0;

            
            
            return Result;
        }

        /// <summary>
        /// True only for a cell whose value is non-null and whose text is non-empty.
        /// </summary>
        private bool CellValidate(Infragistics.Windows.DataPresenter.Cell cell)
        {
            if (cell.Value != null && cell.Value.ToString() != "")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rejects an empty string or a value equal to zero with a message and returns false.
        /// Otherwise the parsed value is written back through dMolWeight. Any non-zero number
        /// passes, negatives included, and parsing uses the current culture.
        /// </summary>
        private bool JudgeMoleWeigt(ref string strMolWeight, ref double dMolWeight)
        {
            if (strMolWeight == "")
            {
                MessageBox.Show("Please specify the Molecular Weight!");
                return false;
            }
            dMolWeight = System.Convert.ToDouble(strMolWeight);
            if (dMolWeight.CompareTo(0) == 0)
            {
                MessageBox.Show("Please specify a non-zero Molecular Weight!");
                return false;
            }
            return true;
        }

        private int GetInitialRowNum(int TreeNodeNum)
        {
            // Reads the X of the node's range entry as a row index. A key missing from
            // NodeRangeDict throws KeyNotFoundException.
            return System.Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[TreeNodeNum].X );
        }
    }

    #endregion
}
