using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using System.Windows.Input;
using BelneLia.BatchPlus.ErrorReporter;
using System.Data;
using BelneLia.BatchPlus.Operations.Configuration;
using System.Collections.Generic;
using System.Reflection;


namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for PropertyDropdown.xaml
    /// </summary>

    public partial class PropertyDropdown : Window
    {
        public enum DlgType{ Equipment, Material};

        private DlgType m_dlgType;
        public static int MAX_CHOICE = 130;
        private DataTable m_dtDropdown = new DataTable();
        private List<string> m_Choices = null;
        private bool m_isCustom;
        private CultureHelper m_CulHelper;

        ABPDCodeCoverage abpdcc;

        public PropertyDropdown(Window owner, DlgType dt, List<string> choices, bool isCustom)
        {
            this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.InitializeComponent();
            this.Owner = owner;
            this.m_dlgType = dt;
            this.InitializeControl();
            this.m_Choices = choices != null ? choices : new List<string>();
            this.m_isCustom = isCustom;
            this.InitializeData();
            DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
            DialogHelper.SetExceptionHandler();
        }

        private void InitializeControl()
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);
 
            m_dtDropdown.Columns.Add("Number");
            m_dtDropdown.Columns.Add("Dropdown");

            if (m_dlgType == DlgType.Equipment)
            {
                Title = m_CulHelper.GetString("EquipmentDropdownTitle", "Equipment Property Dropdown - Multiple Choices");
            }
            else if (m_dlgType == DlgType.Material)
            {
                Title = m_CulHelper.GetString("MaterialDropdownTitle", "Material Property DropDown - Multiple Choices");
            }

            this.m_btnCancel.IsCancel = true;
            this.m_btnOK.IsDefault = true;
                        
            this.KeyDown += new KeyEventHandler(PropertyDropdown_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(PropertyDropdown_Closing);
            this.Closed += new EventHandler(PropertyDropdown_Closed);

            this.m_btnOK.Click += new RoutedEventHandler(this.m_btnOK_Click);
            this.m_btnCancel.Click += new RoutedEventHandler(this.m_btnCancel_Click);
        }
 
        void PropertyDropdown_Closed(object sender, EventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            DialogHelper.ResetExceptionHandler();
        }

        void PropertyDropdown_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this); 
        }

        private void PropertyDropdown_KeyDown(object sender, KeyEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (e.Key == Key.F1)
                DialogHelper.LoadHelpDoc("USERMANUAL", "3");
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.DialogResult = false; ;
            this.Close();
        }

        private void m_btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            
            Choices.Clear();
            foreach (DataRow dr in m_dtDropdown.Rows)
            {
                string strTmp = dr["Dropdown"] as string;
                if (!String.IsNullOrEmpty(strTmp))
                    m_Choices.Add(strTmp);
            }

            int nCount = m_Choices.Count;
            if (nCount < 2)
            {
                string str = m_CulHelper.GetString("AtLeast2Choices");
                ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Warning, str, true, false, false);
                this.m_dgDropdown.Focus();
                return;
            }
            for (int i = 0; i < nCount - 1; i++)
            {
                for (int j = i + 1; j < nCount; j++)
                {
                    if (string.Compare(m_Choices[i], m_Choices[j], true) == 0)
                    {
                        string str = this.m_CulHelper.GetString("FoundRepeatedChoices");
                        ErrorReporter.ErrorReporter.ReportError(Title, ErrorLevel.Warning, str, true, false, false);
                        this.m_dgDropdown.Focus();
                        return;
                    }
                }
            }
      
            this.DialogResult = true; ;
            this.Close();
        }  

        private void InitializeData()
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.m_dgDropdown.FieldLayouts[0].Fields[1].Settings.AllowEdit = m_isCustom;

            int i = 0;
            for (i = 0; i < m_Choices.Count; ++i)
            {
                m_dtDropdown.Rows.Add(i, m_Choices[i]) ; 
            }
            for (; i < MAX_CHOICE; ++i)
            {
                m_dtDropdown.Rows.Add(i, null);
            }
            this.m_dgDropdown.DataSource = m_dtDropdown.DefaultView;
        }
 
        public List<string> Choices
        {
            get
            {
                this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
                return m_Choices;
            }
            set
            {
                this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
                m_Choices = value;
            }
        }      
    }
}
