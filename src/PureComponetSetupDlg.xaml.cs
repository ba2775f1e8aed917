/*
 * A WPF dialog that lets the user pick "prefer" category nodes by checking items in a two-level
 * tree and ties that choice to a file of node IDs. The constructor copies the parent dialog's file
 * path, if that file exists, and a copy of its ID list. It then fills the path box, builds the
 * tree from the parent's category items and checks every item whose ID is in the list. Opening a
 * file replaces the list with the IDs read from it and re-checks the tree. OK collects the checked
 * IDs, makes sure a path exists (asking for a save location if needed), then hands the path and
 * list to the parent and asks it to save the file location. Cancel leaves the parent as it was.
 */
using BelneLia.BatchPlus.ErrorReporter;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for PureComponetSetupDlg.xaml
    /// </summary>
    public partial class PureComponetSetupDlg : Window
    {
        /// <summary>
        /// Empty means no file is known yet; btnOK_Click uses that to decide whether to ask for a
        /// save location.
        /// </summary>
        private string m_strPath = "";
        /// <summary>
        /// Working set of IDs used to check the tree. It is refilled by ReadFileContent, and on OK
        /// it becomes the collected list, the same instance the parent then holds.
        /// </summary>
        private System.Collections.Generic.List<int> NodeIDList = new List<int>();
        private PureComponentDlg ParentDlg;
        private BelneLia.ABPDCodeCoverage abpdcc;
        /// <summary>
        /// Constructor
        /// </summary>
        public PureComponetSetupDlg(PureComponentDlg pcd)
        {
            // Fetched first because every method, the ones called below included, logs its call
            // through abpdcc.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            Closed +=new EventHandler(Form_Closed);

            // InitializeComponent creates txtFilePath and tvSelCategories. InitializeDataFields
            // must then run before the text box and tree setup, which read m_strPath, NodeIDList
            // and ParentDlg.
            InitializeComponent();
            InitializeDataFields(pcd);
            InitializeTextBox();
            InitializeTreeViewWithCheckItems();
        }

        #region  Private function implementations...
        /// <summary>
        /// Initialize the text box to show the prefer file path
        /// </summary>
        private void InitializeTextBox()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // A null or empty path leaves the box blank.
            if (m_strPath != null && "" != m_strPath)
            {
                txtFilePath.Text = m_strPath;
            }
            else
            {
                txtFilePath.Text = "";
            }
        }

        /// <summary>
        /// Initialize class members.
        /// </summary>
        private void InitializeDataFields(PureComponentDlg pcd)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            ParentDlg = pcd;
            Owner = pcd;
            // A path whose file no longer exists is dropped, so m_strPath stays empty and OK will
            // prompt for a save location.
            if (File.Exists(pcd.PreferFilePath))
            {
                m_strPath = pcd.PreferFilePath;
            }

            // A copy, so a file opened and then cancelled leaves the parent's list as it was.
            NodeIDList = new List<int>(pcd.PreferNodes);

            KeyDown += new KeyEventHandler(PureComponetSetupDlg_KeyDown);
            Closing += new CancelEventHandler(PureComponetSetupDlg_Closing);

            // Paired with DialogHelper.ResetExceptionHandler in the Closing handler.
            DialogHelper.SetExceptionHandler();
        }

        /// <summary>
        /// Set the treeview as checkbox treeview and 
        /// </summary>
        private void InitializeTreeViewWithCheckItems()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            InitialTreeViewItems();
            SetTVItemCheckedByPreferNode();
        }

        /// <summary>
        /// Initial all treeview items as checkbox style.
        /// </summary>
        private void InitialTreeViewItems()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Starts as an unattached item, so a sub-node met before any top-level node is added
            // to an item that is never shown.
            CheckBoxTreeViewItem subItem = new CheckBoxTreeViewItem();
            // Relies on the enumeration order of CategoryTreeViewItems: each sub-node goes under
            // the most recent top-level node before it. For example, 1 (top), 2 (sub), 3 (sub), 4
            // (top), 5 (sub) gives 1 with children 2 and 3, and 4 with child 5.
            foreach (KeyValuePair<int, CategoryTreeViewItem> pair in ParentDlg.CategoryTreeViewItems)
            {
                CheckBoxTreeViewItem NodeItem = new CheckBoxTreeViewItem();
                NodeItem.NodeID = pair.Key;
                NodeItem.NodeName = pair.Value.NodeName;
                NodeItem.IsSubNode = pair.Value.IsSubNode;
                if (!pair.Value.IsSubNode)
                {
                    tvSelCategories.Items.Add(NodeItem);
                    subItem = NodeItem;
                }
                else
                {
                    subItem.Items.Add(NodeItem);
                }
            }
        }

        /// <summary>
        /// Set the each CheckBox's IsChecked member evaluating whether the CheckBox exist in the NodeID List.
        /// </summary>
        private void SetTVItemCheckedByPreferNode()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            bool flag = false;
            // For each ID, top-level items are searched in order, and the search stops at the
            // first item where it or one of its children matches. An ID present in more than one
            // place is checked only at its first occurrence. An ID with no match is ignored.
            foreach (int NodeID in NodeIDList)
            {
                foreach (CheckBoxTreeViewItem item in tvSelCategories.Items)
                {
                    // Reset per top-level item, so only a match inside the current item ends the
                    // search for this ID.
                    flag = false;
                    foreach (CheckBoxTreeViewItem subItem in item.Items)
                    {
                        if (subItem.NodeID == NodeID)
                        {
                            subItem.IsChecked = true;
                            flag = true;
                            break;
                        }
                    }

                    if (item.NodeID == NodeID)
                    {
                        item.IsChecked = true;
                        flag = true;
                    }

                    if (flag) break;
                }
            }
        }

        /// <summary>
        /// Make all treeview nodes checked with false
        /// </summary>
        private void ClearTreeNodeCheck()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Only the two levels built by InitialTreeViewItems are visited.
            foreach (CheckBoxTreeViewItem item in tvSelCategories.Items)
            {
                // A top-level item is unchecked along with its children.
                item.IsChecked = false;

                foreach (CheckBoxTreeViewItem sItem in item.Items)
                {
                    sItem.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Read prefer node file.
        /// </summary>
        /// <param name="path">prefer node file path.</param>
        private void ReadFileContent(string path)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Cleared before the file is opened, so a failed read leaves an empty or partial list.
            NodeIDList.Clear();
            FileInfo info = new FileInfo(path);
            StreamReader sr = null;
            FileStream fs = null;
            try
            {
                // Only IOException is caught below; other exceptions from opening or reading pass
                // through this method.
                fs = info.OpenRead();
                sr = new StreamReader(fs);
                while (!sr.EndOfStream)
                {
                    // The file is one integer ID per line, for example "12" then "305", which
                    // gives the list [12, 305]. A blank or non-numeric line is skipped.
                    int NodeID;
                    if (int.TryParse(sr.ReadLine(), out NodeID))
                        NodeIDList.Add(NodeID);
                }
            }
            catch (System.IO.IOException ioException)
            {
                // After reporting, the IDs read before the error stay in the list and are used to
                // check the tree.
                ErrorReporter.ErrorReporter.ReportError("Exception in Reading Prefer node file: ", ErrorLevel.Error, ioException.Message, false, true, true);
            }
            finally
            {
                // Runs on success and on failure, so the reader and stream are closed either way.
                if (sr != null)
                    sr.Close();

                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Get the output file path for write prefer nodes.
        /// </summary>
        /// <returns>the output file path.</returns>
        private string ChooseFileDirectory()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            string sPath = "";
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "";
            // Same filter string as the open dialog in btnOpen_Click.
            saveFileDialog.Filter = ParentDlg.CulHelper.GetString("FPCFileDlgFilter");
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            // ShowDialog returns a nullable bool. Only true counts; cancel yields the empty path.
            if (true == saveFileDialog.ShowDialog())
            {
                if (!File.Exists(saveFileDialog.FileName))
                {
                    // Creates an empty file only when none exists, so the File.Exists checks in
                    // btnOK_Click succeed. An existing file is left unchanged here.
                    File.Create(saveFileDialog.FileName).Close();
                }

                sPath = saveFileDialog.FileName;
            }

            return sPath;
        }

        /// <summary>
        /// Put TempItem to ParentDlg.
        /// </summary>
        /// <param name="TempItem">NodeIDs.</param>
        private void SetCheckedItemInfo(System.Collections.Generic.List<int> TempItem)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // An empty selection is stored as the single ID 1000 rather than as an empty list.
            if (TempItem.Count > 0)
            {
                // The same list instance is assigned to both the parent and this dialog.
                ParentDlg.PreferNodes = NodeIDList = TempItem;
            }
            else
            {
                TempItem.Add(1000);
                ParentDlg.PreferNodes = NodeIDList = TempItem;
            }
        }

        /// <summary>
        /// Collect all tree node which have been checked.
        /// </summary>
        /// <returns>Return NodeIDs.</returns>
        private List<int> CollectCheckedItems()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            List<int> TempItem = new List<int>();

            // A top-level ID is added if that item is checked or if any of its children is
            // checked, and Contains keeps it from being added twice. For example, unchecked 4 with
            // checked children 5 and 6 gives [4, 5, 6], and checked 1 with checked child 2 gives
            // [1, 2]. Order follows the tree.
            foreach (CheckBoxTreeViewItem item in tvSelCategories.Items)
            {
                if (item.IsChecked)
                {
                    TempItem.Add(item.NodeID);
                }
                if (item.Items.Count > 0)
                {
                    foreach (CheckBoxTreeViewItem subItem in item.Items)
                    {
                        if (subItem.IsChecked)
                        {
                            if (!TempItem.Contains(item.NodeID))
                            {
                                TempItem.Add(item.NodeID);
                            }
                            TempItem.Add(subItem.NodeID);
                        }
                    }
                }
            }

            return TempItem;
        }
        #endregion

        #region Events handler
        /// <summary>
        /// Handler for Button btnHelp.Click Event
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Same help topic that F1 opens in PureComponetSetupDlg_KeyDown.
            DialogHelper.LoadHelpDoc("USERMANUAL", "20100");
        }

        /// <summary>
        /// Handler for Keyboard Pressdown Event
        /// </summary>
        private void PureComponetSetupDlg_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (e.Key == Key.F1)
            {
                DialogHelper.LoadHelpDoc("USERMANUAL", "20100");
            }
        }

        #region Private parent function implements

        /// <summary>
        /// Handler for Button btnCancel.Click Event
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // The parent's path and list are untouched, because edits here were made on this
            // dialog's own copies.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Handler for Windows Closing Event
        /// </summary>
        private void PureComponetSetupDlg_Closing(object sender, CancelEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            DialogHelper.ResetExceptionHandler();
        }
        #endregion

        /// <summary>
        /// Event handler for <I>btnOpen</I>'s Click event.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = ParentDlg.CulHelper.GetString("PCSOpenFileDlgTitle");
            openFileDialog.Filter = ParentDlg.CulHelper.GetString("FPCFileDlgFilter");

            openFileDialog.FilterIndex = 1;
            // Unlike the save dialog in ChooseFileDirectory, the last folder used here is kept.
            openFileDialog.RestoreDirectory = false;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = false;
            openFileDialog.DefaultExt = "fpc";

            // Checks are cleared before re-reading because SetTVItemCheckedByPreferNode only sets
            // items to checked and would keep stale ones.
            if (true == openFileDialog.ShowDialog())
            {
                m_strPath = openFileDialog.FileName;
                txtFilePath.Text = openFileDialog.FileName;
                ClearTreeNodeCheck();
                ReadFileContent(m_strPath);
                SetTVItemCheckedByPreferNode();
            }
        }

        /// <summary>
        /// Event handler for <I>btnOk</I>'s Click event.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Collected before any file dialog opens, so the result reflects the tree as it was
            // when OK was pressed.
            List<int> TempItem = CollectCheckedItems();
            if (m_strPath != "")
            {
                // If the known file has since vanished, the parent keeps its old path, but the
                // list is still handed over below.
                if (File.Exists(m_strPath))
                {
                    ParentDlg.PreferFilePath = m_strPath;
                }
            }
            else
            {
                // With no path yet, the user is asked where to save.
                m_strPath = ChooseFileDirectory();
                if ("" != m_strPath)
                {
                    ParentDlg.PreferFilePath = m_strPath;
                }
                else
                {
                    // Cancelling the save prompt restores the parent's path and returns without
                    // closing, so the dialog stays open and the parent's list is unchanged.
                    m_strPath = ParentDlg.PreferFilePath;
                    return;
                }
            }

            // SavePreferFileLoc runs only after the parent's PreferFilePath and PreferNodes have
            // both been set.
            SetCheckedItemInfo(TempItem);
            ParentDlg.SavePreferFileLoc();
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Only logs the call; it is wired to Closed in the constructor.
        /// </summary>
        private void Form_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
        }

        #endregion

    }
}
