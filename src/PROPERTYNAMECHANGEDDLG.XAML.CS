using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for PropertyNameChangedDlg
    /// </summary>
    public partial class PropertyNameChangedDlg : Window
    {
        private ABPDCodeCoverage abpdcc;

        // Answer selected with radiobuttons
        public  enum  QuestionType { Rename, Create, Ignore}; 
        public QuestionType Question { get; private set; }

        public PropertyNameChangedDlg(Window owner, 
                                       string oldName, 
                                       string newName,
                                       bool isCustom)
        {
			this.abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.Closed += new EventHandler(PropertyNameChangedDlg_Closed);
            InitializeComponent();
            this.Owner = owner;

            // Set up the info message
            Object[] parameters = new Object[] { oldName, newName };
            this.m_tbInfo.Text = ResourceKey.GetFormattedString("EquipmentPropertyChangeMessage", parameters);

            // Rename button is enabled only if the property is custom.
            this.m_rbRename.IsEnabled = isCustom;

            // Ignore, is selected by default
            this.m_rbIgnore.IsChecked = true;
            this.Question = QuestionType.Ignore;
            
            // Attach a handler for the OK button.
            this.m_btnOK.Click +=new RoutedEventHandler(m_btnOK_Click);
            this.m_btnOK.IsDefault = true;
        }

        private void m_btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            this.DialogResult = true;

            // Set the answer
            if (this.m_rbRename.IsChecked == true)
                this.Question = QuestionType.Rename;
            else if (this.m_rbCreate.IsChecked == true)
                Question = QuestionType.Create;
            else if (this.m_rbIgnore.IsChecked == true)
                this.Question = QuestionType.Ignore;
            Close();
        }

        private void PropertyNameChangedDlg_Closed(object sender, EventArgs e)
        {
            this.abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
        }
    }
}
