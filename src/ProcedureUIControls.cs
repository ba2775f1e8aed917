/*
 * Provides WPF building blocks for the resource dialogs: tree items with an icon and text that
 * swap images and notify a callback when selected, tree items with checkboxes that cascade checks,
 * a record of pure-property metadata, and three Infragistics XamDataGrid subclasses that attach
 * combo-box editor styles to cells as records are initialized. FuncXamDataGrid ties its columns
 * together: activating column 1 remembers the method name, changing it clears column 2, and
 * activating column 2 refills that cell's list from the chosen method. RetrieveButton reads fixed
 * row ranges from the shared PureCompDlg grid, queries regulatory values and writes them back into
 * another row range.
 */
namespace BelneLia.BatchPlus.ResourceDialogs
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    
    using BelneLia.BatchPlus.ApplicationABPD;
    using BelneLia.BatchPlus.Utility;
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Editors;

    public class CategoryTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Callback that OnSelected invokes with this item on every selection; it is assigned only
        /// through the write-only Action property.
        /// </summary>
        private TreeNodeSelectionChange m_Action;
        private string m_strNodeName;
        private int m_nNodeID;
        /// <summary>
        /// Opaque object exposed as NodeRef; this class stores it but never reads it.
        /// </summary>
        private Object m_oRefOjb;
        private bool m_bIsSubNode;       
        /// <summary>
        /// Remembers the last value given to CanbeVisible; the actual Visibility is set alongside
        /// it in that setter.
        /// </summary>
        private bool m_bVisible;

        private System.Windows.Controls.TextBlock m_Text;
        private System.Windows.Controls.Image m_Img;
        /// <summary>
        /// The icon shown while selected; SelectedImage's setter also displays it at once.
        /// </summary>
        private ImageSource m_srcSelected;
        /// <summary>
        /// The icon restored on unselection; when it is null, OnUnselected falls back to
        /// m_srcSelected.
        /// </summary>
        private ImageSource m_srcUnselected;

        public CategoryTreeViewItem()
        {
            // initialization 
            m_strNodeName = null;
            // Until a caller sets NodeID, -1 is its default.
            m_nNodeID     = -1;
            m_oRefOjb     = null;
            m_bIsSubNode  = false;
            m_bVisible    = false;

            //since we use header  as the parent of
            //image.    
            System.Windows.Controls.StackPanel panel = new System.Windows.Controls.StackPanel();
            panel.Orientation = Orientation.Horizontal;
            // The header is a horizontal panel holding the image and then the text, so NodeName
            // and the image properties can update their own child without rebuilding the header.
            Header = panel;
            //to add image
            m_Img = new System.Windows.Controls.Image();
            m_Img.VerticalAlignment = VerticalAlignment.Center;
            m_Img.Margin = new Thickness(0, 0, 2, 0);
            panel.Children.Add(m_Img);

            // to add Text
            m_Text = new System.Windows.Controls.TextBlock();
            m_Text.VerticalAlignment = VerticalAlignment.Center;
            panel.Children.Add(m_Text);

            // Each item gets 5 units of space below it.
            Margin = new Thickness(0 , 0 , 0 , 5);
            // This runs before NodeName can be set, so the tooltip starts null; setting NodeName
            // later updates it.
            ToolTip = this.m_strNodeName;
        }

        #region Serialize Property
        public string NodeName
        {
            get
            {
                return m_strNodeName;
            }
            set
            {
                // The name is kept in three places: the field, the visible text block and the
                // tooltip.
                m_strNodeName = value;
                m_Text.Text = value;
                ToolTip = value;
            }
        }

        public int NodeID
        {
            get
            {
                return m_nNodeID;
            }
            set
            {
                m_nNodeID = value;
            }
        }

        public object NodeRef
        {
            get
            {
                return m_oRefOjb;
            }

            set
            {
                m_oRefOjb = value;
            }
        }

        public bool IsSubNode
        {
            get
            {
                return m_bIsSubNode;
            }

            set
            {
                m_bIsSubNode = value;
            }
        }

        /// <summary>
        /// False hides the item but keeps its layout space. True collapses it when it has children
        /// and shows it only when it has none, so a category with three child items set to true
        /// ends up Collapsed.
        /// </summary>
        public bool CanbeVisible
        {
            get
            {
                return m_bVisible;
            }

            set
            {
                m_bVisible = value;
                if (!value)
                    Visibility = System.Windows.Visibility.Hidden;
                else
                {
                    if (Items.Count != 0)
                        Visibility = System.Windows.Visibility.Collapsed;
                    else
                        Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        public TreeNodeSelectionChange Action
        {
            set
            {
                m_Action = value;
            }
        }

        /// <summary>
        /// Setting this changes the displayed icon immediately, even if the item is not selected.
        /// </summary>
        public ImageSource SelectedImage
        {
            get
            {
                return m_srcSelected;
            }
            set
            {
                m_srcSelected = value;
                m_Img.Source = m_srcSelected;
            }
        }

        /// <summary>
        /// Only stores the image; it appears on the next unselection.
        /// </summary>
        public ImageSource UnselectedImage
        {
            get
            {
                return m_srcUnselected;
            }
            set
            {
               m_srcUnselected = value;
            }
        }

        #endregion

        # region Override Method

        /// <summary>
        /// Call the Action delegate binded to this tree view item when it is being
        /// selected. At the same time, change its icon image to the selected image.
        /// </summary>
        /// <param name="args">Some EventArgs</param>
        protected override void OnSelected(RoutedEventArgs args)
        {
            // The base handler runs first, then the icon switches, and only then is the callback
            // told, so the callback sees the item already showing the selected image.
            base.OnSelected(args);
            m_Img.Source = m_srcSelected;
            m_Action(this);
        }

        /// <summary>
        /// Whenever this TreeViewItem is unselected, change its icon image
        /// back to the unselected image.
        /// </summary>
        /// <param name="args">Some EventArgs</param>
        protected override void OnUnselected(RoutedEventArgs args)
        {
            base.OnUnselected(args);
            // With no unselected image the selected one stays shown, so the icon then never
            // changes.
            if (m_srcUnselected != null)
                m_Img.Source = m_srcUnselected;
            else
                m_Img.Source = m_srcSelected;
                
        }

        #  endregion
        
        /// <summary>
        /// Set up the icon's default image
        /// </summary>
        /// <param name="ims">The default image resource</param>
        public void SetDefaultImage(ImageSource ims)        
        {
            // Shows the image without storing it, so the next selection or unselection replaces it
            // with SelectedImage or UnselectedImage.
            m_Img.Source = ims;
        }
        
    }


    /// <summary>
    ///  The custom defined TreeViewItem for setting SP and MP generation properties.
    ///  This TreeViewItem composes of a checkbox and a string showing the path.
    /// </summary>
    public class CheckBoxTreeViewItem : TreeViewItem
    {
        private string m_NodeName;
        private int m_NodeId;
        private bool m_bIsSub;

        /// <summary>
        /// The checkbox is the whole header; its Content shows NodeName.
        /// </summary>
        CheckBox m_NodeCheckBox;

        public CheckBoxTreeViewItem()
        {
            m_NodeName    = "";
            m_NodeId      = -1;
            m_bIsSub      = false;
            
            m_NodeCheckBox = new CheckBox();
            // The initial state is set before the handlers are attached, so construction raises
            // neither OnSelected nor OnUnselected.
            m_NodeCheckBox.IsChecked  = false;
            m_NodeCheckBox.Content    = "";
            // Checkbox events, not TreeViewItem selection, drive the cascading logic below.
            m_NodeCheckBox.Checked   += this.OnSelected;
            m_NodeCheckBox.Unchecked += this.OnUnselected;
            
            StackPanel panel = new StackPanel();
            panel.Orientation    = Orientation.Horizontal;
            Header = panel;
            panel.Children.Add(m_NodeCheckBox);

            Margin = new Thickness(0, 0, 0, 5);
           
        }
        #region Serialize Property
        public string NodeName
        {
            get
            {
                return m_NodeName;
            }

            set
            {
                m_NodeName = value;
                m_NodeCheckBox.Content = value;               
            }
        }

        public int NodeID
        {
            get
            {
                return m_NodeId;
            }

            set
            {
                m_NodeId = value;
            }
        }

        public bool IsChecked
        {
            get
            {
                // Reads the checkbox's nullable state through a cast to bool.
                return (bool)m_NodeCheckBox.IsChecked;
            }
            set
            {
                m_NodeCheckBox.IsChecked = value;
            }
        }

        /// <summary>
        /// Gives callers the checkbox itself, for example to attach their own Checked handlers.
        /// </summary>
        public CheckBox CheckItem
        {
            get
            {
                return m_NodeCheckBox;
            }
        }
        public bool IsSubNode
        {
            get
            {
                return m_bIsSub;
            }

            set
            {
                m_bIsSub = value;
            }
        }

        #endregion Serialize Property

        #region Private Method

        /// <summary>
        /// To handle any selection event in this TreeViewItem. If this TreeViewItem
        /// is a SUBNODE, we make sure that its Parent TreeViewItem is checked as well.
        /// </summary>
        /// <param name="sender">Normal event sender</param>
        /// <param name="e">Some event arguments</param>
        protected void OnSelected(object sender, RoutedEventArgs e)
        {
            // Checking a subnode checks its parent. That raises the parent's Checked event and its
            // own OnSelected, so the check climbs through every ancestor that is also marked as a
            // subnode. The logical Parent has to be a CheckBoxTreeViewItem for the cast.
            if (m_bIsSub)
                ((CheckBoxTreeViewItem)this.Parent).IsChecked = true;
        }

        /// <summary>
        /// To handle any unselection event in this TreeViewItem. If this TreeViewItem
        /// is a MAINNODE, this TreeViewItem will automatically uncheck all its subnodes.
        /// </summary>
        /// <param name="sender">Normal event sender</param>
        /// <param name="e">Some event arguments</param>
        protected void OnUnselected(object sender, RoutedEventArgs e)
        {
            (sender as CheckBox).IsChecked = false;
            // Unchecking a node unchecks each child checkbox, which raises each child's Unchecked
            // handler and so clears the whole subtree. Every child must be a CheckBoxTreeViewItem
            // because foreach casts each item. Unchecking a child never touches its parent.
            if (this.HasItems)
            {
                foreach (CheckBoxTreeViewItem item in this.Items)
                    item.m_NodeCheckBox.IsChecked = false;
            }
        }
    
        #endregion Private Method
    }

    
    /// <summary>
    /// This is the pure property structure for holding all the informations related to the pure properties.
    /// Validation rule by index based:
    /// {EMPTY,COMPONENT_NAME,VAPOR_LIQUID_FRAC,TC_PC_OMEGA,BUBBLE_PT_LIQUID_FRAC,
    ///  TDC,CPIG2,S298,DH,DG,MU,Kl_Kl2_Kl3_Kl4_Kl5,UNIQUAC_R,UNIQUAC_Q,SIGMA,VIMAG,ENTH_FORM,ENTH_FREE,
    /// "DENLIQ","ANTOINE","RACK","PARACHOR", NON_SPEC_DETAILED}
    /// also made their corresponding variable name such that we can make it consistent with the records in each 
    /// of the value property grid.
    /// </summary>
    public class PureProperty
    {
        /// <summary>
        /// Pure property group name
        /// </summary>
        public string strGroup;
        /// <summary>
        /// Pure property vame
        /// </summary>
        public string strName;
        /// <summary>
        /// validation rule index
        /// </summary>
        public CntValidRule nValidationId;

        /// <summary>
        /// UOM reference validation rule index
        /// </summary>
        public UOMValidRule nUOMValidationId;

        /// <summary>
        /// Pure property Description
        /// </summary>
        public string strDescription;
        /// <summary>
        /// Id of the property from DBL/MPP that reference to this pure property
        /// </summary>
        public long lPropertyId;

        /// <summary>
        /// Second property id; it stays -1 unless the seven-argument constructor supplies it.
        /// </summary>
        public long lPropertyId2;

        /// <summary>
        /// Defaults: empty strings, the EMPTY and EMPTY_UOM rules, and -1 for both ids.
        /// </summary>
        public PureProperty()
        {
            strGroup = "";
            strName = "";
            nValidationId = CntValidRule.EMPTY;
            nUOMValidationId = UOMValidRule.EMPTY_UOM;
            strDescription = "";
            lPropertyId = -1;
            lPropertyId2 = -1;
        }


        public PureProperty(string grp, string nm, CntValidRule vid, UOMValidRule uvid, string dsc, long pid)
        {
            strGroup = grp;
            strName = nm;
            nValidationId = vid;
            nUOMValidationId = uvid;
            strDescription = dsc;
            lPropertyId = pid;
            lPropertyId2 = -1;
        }

        /// <summary>
        /// Chains to the six-argument constructor, which sets lPropertyId2 to -1, and then
        /// overwrites it with pid2.
        /// </summary>
        public PureProperty(string grp, string nm, CntValidRule vid, UOMValidRule uvid, string dsc, long pid,long pid2)
            : this(grp,nm,vid,uvid,dsc,pid)
        {
            lPropertyId2 = pid2;
        }

    }

    public class FormulaXamDataGrid : XamDataGrid
    {
        /// <summary>
        /// Atoms from PPATOMLIST2 keyed by their symbol. SortedList.Add throws if two entries share
        /// a symbol.
        /// </summary>
        public SortedList<string, ABPDUnmanagedInterface.PPAtoms> m_sdPPAtoms = new SortedList<string,ABPDUnmanagedInterface.PPAtoms>();
        private Style Atom2Style;
        public FormulaXamDataGrid()
        {
            Theme = "Office2k7Blue";
            foreach (ABPDUnmanagedInterface.PPAtoms patom in ABPDUnmanagedInterface.EstimateConstant.PPATOMLIST2)
            {
                m_sdPPAtoms.Add(patom.Atom,patom);
            }
            List<string> strList = new List<string>();
            // The list comes from the sorted dictionary, so the combo shows atoms in key order,
            // not in PPATOMLIST2 order.
            foreach (KeyValuePair<string, ABPDUnmanagedInterface.PPAtoms> pa in m_sdPPAtoms)
            {
                strList.Add(pa.Value.Atom);
            }
            Atom2Style = DialogHelper.BuildComboBoxStyleObject(strList);
        }
        /// <summary>
        /// The first cell of every record gets the same atom combo style.
        /// </summary>
        protected override void OnInitializeRecord(InitializeRecordEventArgs args)
        {
            (args.Record as DataRecord).Cells[0].EditorStyle = Atom2Style;
            base.OnInitializeRecord(args);
        }

        /// <summary>
        /// Returns the atom's position in the sorted key order, which is also its position in the
        /// combo list, or -1 if the symbol is absent. For keys A, B, C, "B" gives 1.
        /// </summary>
        public int GetAtomIndex(string atom)
        {
            return this.m_sdPPAtoms.IndexOfKey(atom);
        }
    }

    public class SerialXamDataGrid : XamDataGrid
    {
        Style AtomStyle;
        Style BondStyle;
        public SerialXamDataGrid()
        {
            List<string> strAtomList = new List<string>();
            // Atom choices come from PPATOMLIST in list order, with "H" excluded.
            foreach( ABPDUnmanagedInterface.PPAtoms patom in ABPDUnmanagedInterface.EstimateConstant.PPATOMLIST)
            {
                if (patom.Atom != "H")
                    strAtomList.Add(patom.Atom);
            }
            
            AtomStyle = DialogHelper.BuildComboBoxStyleObject(strAtomList);

            List<string> strBondList = new List<string>();
            // Bond choices are the descriptions of PPBONDLIST in list order.
            foreach (ABPDUnmanagedInterface.PPBondType pbond in ABPDUnmanagedInterface.EstimateConstant.PPBONDLIST)
            {
                    strBondList.Add(pbond.Description);
            }

            BondStyle = DialogHelper.BuildComboBoxStyleObject(strBondList);            
        }

        protected override void OnInitializeRecord(InitializeRecordEventArgs args)
        {

            // Column 0 of the backing DataView row at the record's index receives a 1-based serial
            // number, so the record at index 0 reads "1".
            DataRecord record = args.Record as DataRecord;
            (this.DataSource as System.Data.DataView)[record.Index][0] = (record.Index + 1).ToString();
            // Columns 2 and 4 use the atom list and column 5 uses the bond list; the grid must
            // have at least six fields.
            record.Cells[2].EditorStyle = AtomStyle;
            record.Cells[4].EditorStyle = AtomStyle;
            record.Cells[5].EditorStyle = BondStyle;
            base.OnInitializeRecord(args);
        }        
    }

    public class MethodSelectChangedArg
    {

    }

    public class FuncXamDataGrid : XamDataGrid
    {
        /// <summary>
        /// Wraps the public delegate field m_MethodChanged, so subscribing through this event or
        /// assigning the field directly has the same effect.
        /// </summary>
        public event MethodSelectChanged MethedChanged
        {
            add
            {
                m_MethodChanged += value;
            }

            remove
            {
                m_MethodChanged -= value;
            }
        }

        Style MethodNameStyle;                    
        /// <summary>
        /// Column 2 editor style for each record, keyed by record index and replaced each time that
        /// record is initialized.
        /// </summary>
        Dictionary<int, Style> ComboBoxStyle = new Dictionary<int, Style>() ;        
        private ABPDUnmanagedInterface.PPEstimateMethod m_FuncMethod = new ABPDUnmanagedInterface.PPEstimateMethod();        
        /// <summary>
        /// Column 1 value captured when that cell is activated; OnCellUpdated compares against it.
        /// </summary>
        string m_strOldMethodName = "";
        public MethodSelectChanged m_MethodChanged;
        
        /// <summary>
        /// Asks PPMethodGroup for the groups and the item limit that belong to a method label, then
        /// rebuilds the combo in the given cell from them.
        /// </summary>
        private void ResetComboStyle(CellValuePresenter cvp, string lable)
        {
            ABPDUnmanagedInterface.PPMethodGroup[] group = null;
            int limit = 0;
            ABPDUnmanagedInterface.PPMethodGroup.GetGroupAndLimit(lable, ref group, ref limit);
            GenerateComboList(group, limit, ref cvp);
        }

        private void GenerateComboList(ABPDUnmanagedInterface.PPMethodGroup[] group, int limit, ref CellValuePresenter cvp)
        {
            // The editor's items are cleared first, so activating the cell again rebuilds the list
            // rather than appending to it.
            ItemCollection items = (cvp.Editor as Infragistics.Windows.Editors.XamComboEditor).ItemsProvider.Items;
            items.Clear();

            int index = 0;
            foreach (ABPDUnmanagedInterface.PPMethodGroup gp in group)
            {
                // At most `limit` groups are examined. Groups with an empty description are
                // skipped but still count, so with limit 3 and the second of four groups empty,
                // only the first and third are added.
                if (index >= limit)
                {
                    break;
                }

                if (gp.GroupDesc != "")
                {
                    // Each entry is the group number, four spaces and the description; group 2
                    // with description "X" becomes "2    X".
                    string methodfamilyname = gp.GroupNum.ToString();
                    methodfamilyname += "    " + gp.GroupDesc;
                    items.Add(methodfamilyname);
                }

                index++;
            }
        }
        public FuncXamDataGrid()
        {
            Theme = "Office2k7Blue";

            List<string> strMethodNames = new List<string>();
            foreach (ABPDUnmanagedInterface.PPEstimateMethod method in ABPDUnmanagedInterface.EstimateConstant.PPEstMethods)
            {
                // Each description gets the suffix " Method"; FindFunction strips it again to find
                // the method.
                string methodname = method.MethodDesc + " Method";                
                strMethodNames.Add(methodname);
            }

            MethodNameStyle = DialogHelper.BuildComboBoxStyleObject(strMethodNames);                       
        }

        protected override void OnInitializeRecord(InitializeRecordEventArgs args)
        {
            DataRecord record = args.Record as DataRecord;                

            // Every initialized record gets a fresh, empty column 2 style, so that cell's choices
            // only appear once ResetComboStyle fills them on activation.
            if (!ComboBoxStyle.ContainsKey(args.Record.Index))
            {
                ComboBoxStyle.Add(args.Record.Index, DialogHelper.BuildComboBoxStyleObject(new List<string>()));
            }
            else ComboBoxStyle[record.Index] = DialogHelper.BuildComboBoxStyleObject(new List<string>());
            
            // Column 1 in every record shares the single method-name list.
            record.Cells[1].EditorStyle = MethodNameStyle;            
            record.Cells[2].EditorStyle = ComboBoxStyle[record.Index];
            
            base.OnInitializeRecord(args);
        }
              
        protected override void OnCellUpdated(Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs args)
        {
        
            // A column 1 edit whose value differs from the name captured on activation clears
            // column 2 of the same record, because the selected group belonged to the previous
            // method.
            if ((args.Field.Index == 1) && (args.Cell.Value.ToString()  != m_strOldMethodName))
            {
                (Records[args.Cell.Record.Index] as DataRecord).Cells[2].Value = "";               
            }

            // Raised after every cell update in any column, not only method changes.
            m_MethodChanged(this, new MethodSelectChangedArg());

            base.OnCellUpdated(args);
        }

        protected override void OnCellActivated(Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs args)
        {
            // Records column 1's current value so a later edit can tell whether the method really
            // changed.
            if ( args.Cell.Field.Index == 1)
            {
                m_strOldMethodName = (Records[args.Cell.Record.Index] as DataRecord).Cells[1].Value.ToString();
            }
            else if (args.Cell.Field.Index == 2)
            {
                object methodname = (Records[args.Cell.Record.Index] as DataRecord).Cells[1].Value;

                // Column 2 is filled only when column 1 already holds a method name; otherwise its
                // list is left as it is.
                if (methodname != null && methodname.ToString() != "")
                {

                    ABPDUnmanagedInterface.PPEstimateMethod method = this.FindFunction(methodname.ToString());

                    CellValuePresenter cvp = CellValuePresenter.FromCell((Records[args.Cell.Record.Index] as DataRecord).Cells[2]);


                    // The method's label selects which groups and limit fill the column 2 combo.
                    ResetComboStyle(cvp, method.MethodLabel);
                }

            }
            base.OnCellActivated(args);
        }

        protected override void OnRecordsDeleting(Infragistics.Windows.DataPresenter.Events.RecordsDeletingEventArgs args)
        {
            // Only the first record being deleted is checked.
            DataRecord rd = args.Records[0] as DataRecord;            

            //wouldn't delete the unique method row
            if (rd.Cells[0].Value.ToString() == "1" && this.Records.Count == 1)
            {
                (this.Records[0] as DataRecord).Cells[2].Value = "";
                (this.Records[0] as DataRecord).Cells[1].Value = "";
                (this.Records[0] as DataRecord).Cells[3].Value = "";
                // When the grid holds just the record numbered "1", the deletion is cancelled and
                // its method, group and column 3 cells plus the group list are emptied instead, so
                // the grid always keeps one row.
                args.Cancel = true;
                CellValuePresenter cvp = CellValuePresenter.FromCell(rd.Cells[2]);
               
                ( cvp.Editor as XamComboEditor).ItemsProvider.Items.Clear();
              
            }           

            // The base handler still runs and receives the cancelled flag.
            base.OnRecordsDeleting(args);
        }

        protected override void OnRecordsDeleted(Infragistics.Windows.DataPresenter.Events.RecordsDeletedEventArgs args)
        {            
            // After a deletion, column 0 is renumbered from "1" in record order; deleting "2" out
            // of "1","2","3" leaves "1","2".
            int index = 1;
            foreach ( DataRecord record in this.Records)
            {
                record.Cells[0].Value = index.ToString();  
                index++;
            }
            base.OnRecordsDeleted(args);
        }


        // Helper function 
        private ABPDUnmanagedInterface.PPEstimateMethod FindFunction(string methodname)
        {
            // An unmatched name returns a default-constructed method.
            ABPDUnmanagedInterface.PPEstimateMethod retvalue = new ABPDUnmanagedInterface.PPEstimateMethod();
            StringBuilder sb = new StringBuilder(methodname);
            // StringBuilder.Replace removes every " Method" occurrence, not just a trailing one.
            string name = sb.Replace(" Method", "").ToString();
            foreach (ABPDUnmanagedInterface.PPEstimateMethod method in ABPDUnmanagedInterface.EstimateConstant.PPEstMethods)
            {
                // The loop does not stop at a match, so if several methods share the description,
                // the last one wins.
                if (method.MethodDesc == name)
                {
                    retvalue = method;
                }
            }

            return retvalue;
        }
    }

    public class RetrieveButton : Button
    {
        /// <summary>
        /// One dialog reference shared by all RetrieveButton instances; it must be assigned before
        /// a click does anything.
        /// </summary>
        public static PureComponentDlg PureCompDlg;
        /// <summary>
        /// True after the user confirms the warning, false after they decline; a click with no
        /// dialog leaves it unchanged.
        /// </summary>
        public bool IsCategoryRetrived { get; private set; }
        protected override void OnClick()
        {
           
            // With no dialog the click returns before base.OnClick, so Click subscribers are not
            // raised either.
            if (PureCompDlg == null)
                return;
            //request the values
            
            if( PureCompDlg.dgvPureComp.ActiveCell != null)
                PureCompDlg.dgvPureComp.ActiveCell.EndEditMode();
            
            if (System.Windows.MessageBox.Show(PureCompDlg.CulHelper.GetString("RetrieveBtnWarnMsg"),
                                               PureCompDlg.CulHelper.GetString("BatchPlus"),
                                               MessageBoxButton.YesNo,
                                               MessageBoxImage.Question) == MessageBoxResult.No)
            {
                // Declining still raises Click through base.OnClick, but it changes no grid
                // values.
                IsCategoryRetrived = false;
                base.OnClick();
                return;
            }

            IsCategoryRetrived = true;

            string sAlias = "";
            // Fixed size of ten. The 1700 row range must span at most ten rows, because each row
            // maps to the slot at its offset from the range start.
            string[] strCharVal = { "", "", "", "", "", "", "", "", "", "" };
            string  strPhaseValue  = "";

            int[] dArrayPubChemID = new int[10];
            double dbTemperature = 0;
            string strTempUOM = "";

            int nStartRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].X);
            int nEndRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1700].Y);

            // Rows X up to but not including Y of range 1700 are read. A non-empty value stores
            // the symbol and the atom number MaterialManager returns for it; an empty row stores
            // "" and -1.
            for (int i = nStartRow; i < nEndRow; i++)
            {
                if (ValidateCell((PureCompDlg.dgvPureComp.Records[i] as DataRecord).Cells[1]))
                {
                    strCharVal[i- nStartRow] = (PureCompDlg.dgvPureComp.Records[i] as DataRecord).
                        Cells[1].Value.ToString();
                    dArrayPubChemID[i - nStartRow] = PureCompDlg.MaterialManager.GetPeriodicAtomNumberBySymbol(strCharVal[i - nStartRow]);
                }
                else
                {
                    strCharVal[i - nStartRow] = "";
                    dArrayPubChemID[i - nStartRow] = -1;
                }
            }

            nStartRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1100].X);
            // The alias is taken from the first row of range 1100.
            sAlias = ((PureCompDlg.dgvPureComp.Records[nStartRow] as DataRecord).Cells[1].Value).
                ToString();

            nStartRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1400].X);
            // The phase is taken from the third row (start + 2) of range 1400.
            strPhaseValue = ((PureCompDlg.dgvPureComp.Records[nStartRow + 2] as DataRecord).Cells[1].Value).
                ToString();

            nStartRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1600].X);

            // The temperature lives in the second row of range 1600, with its unit in column 2. If
            // either is empty, the phase read above is kept.
            if (ValidateCell(((PureCompDlg.dgvPureComp.Records[nStartRow + 1] as DataRecord).Cells[1])))
            {
                dbTemperature = Convert.ToDouble((PureCompDlg.dgvPureComp.Records[nStartRow + 1] as DataRecord).
                    Cells[1].Value);
                strTempUOM = ((PureCompDlg.dgvPureComp.Records[nStartRow + 1] as DataRecord).Cells[2].
                    Value).ToString();

                if(strTempUOM != "")
                {
                    dbTemperature = ABPDConversion.UserToInternal(strTempUOM,
                    (double)dbTemperature, (double)1, (double)1);

                    // The comparison is made on the converted value against 100 + 273.15 = 373.15.
                    // A converted 350 forces the phase to "Liquid1"; a converted 400 keeps the
                    // grid's phase.
                    if (dbTemperature <= 100 + 273.15)
                    {
                        strPhaseValue = "Liquid1";
                    }
                }               
            }

            nStartRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1200].X);
            nEndRow = Convert.ToInt32(PureComponentGridConstant.NodeRangeDict[1200].Y);

            // Every row of range 1200 and its status is cleared before retrieval, so stale values
            // do not remain when fewer results come back.
            for (int idx = nStartRow; idx < nEndRow; idx++)
            {
                DataRecord dr = PureCompDlg.dgvPureComp.Records[idx] as DataRecord;

                if (dr != null)
                {
                    dr.Cells[1].Value = string.Empty;
                    PureCompDlg.SetRecordStatus(dr, string.Empty, 1);
                }
            }

            // Filled by GRetrieveRegulatoryValues with the values that are written into range
            // 1200.
            List<string> strArrayCASValue = new List<string>();

            /* retrive data from the DB and save it into a local structure*/
            ApplicationABPD.MaterialManager.GRetrieveRegulatoryValues(
                strArrayCASValue,
                sAlias,
                strPhaseValue,
                dArrayPubChemID,
                PureCompDlg.RegularCateDbPath);

            /* give the CAS values to the UI */
            strArrayCASValue.Sort(SortHelper.Compare);

            // Results are written in sorted order and only as many as range 1200 has rows; with
            // five rows and seven results, the last two sorted values are dropped.
            for (int idx = 0; (idx < strArrayCASValue.Count)&&((idx + nStartRow) < nEndRow); idx++)
            {
                DataRecord dr = PureCompDlg.dgvPureComp.Records[idx + nStartRow] as DataRecord;

                if (dr != null)
                {
                    string value = strArrayCASValue[idx];
                    dr.Cells[1].Value = value;
                    PureCompDlg.SetRecordStatus(dr, value, 1);
                }
            }

            // Click subscribers are raised only after the grid has been updated.
            base.OnClick();
        }

        /// <summary>
        /// A cell counts as filled when its value is non-null and its string form is not empty.
        /// </summary>
        private bool ValidateCell(Cell cell)
        {
            if (cell.Value != null && cell.Value.ToString() != "")
            {
                return true;
            }

            return false;
        }
    }
}
