/*
 * Edits one driving-force term through a reactant exponent grid, a product exponent grid and four
 * optional coefficient text boxes, A to D. InitializeGrid must run once first to set up the grids'
 * rows and OwnerName, which the validation messages use. SetData fills the controls from a term,
 * GetData writes them back into a given term, and ClearData blanks everything between terms. On a
 * term switch the host runs ValidateData before GetData, so the text read there is empty or
 * numeric.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.ErrorReporter;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for DrivingForceTermDetail.xaml
    /// </summary>
    public partial class DrivingForceTermDetail : UserControl
    {
        private CultureHelper m_CultureHelper;
        private static ABPDCodeCoverage abpdcc;

        static DrivingForceTermDetail()
        {
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(DrivingForceTermDetail));
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
        }

        public DrivingForceTermDetail()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            InitializeComponent();
            m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(KineticDlg).Assembly);
            
        }
        /// <summary>
        /// Label of the owning panel, passed to both grids' validation; InitializeGrid sets it.
        /// </summary>
        public string OwnerName { get; set; }

        public void InitializeGrid(Dictionary<long, ReactElement> dtReactants, Dictionary<long, ReactElement> dtProducts, string strOwner)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            OwnerName = strOwner;
            ecReactant.InitializeGrid(dtReactants, m_CultureHelper.GetString("ReactionDetailReactants"));
            ecProduct.InitializeGrid(dtProducts, m_CultureHelper.GetString("ReactionDetailProducts"));
        }


        /// <summary>
        /// A null term leaves the controls as they are; the host clears them before calling this.
        /// </summary>
        public void SetData(DrivingForceTerm Term)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (Term != null)
            {
                ecReactant.SetData(Term.ReactantExponentDictionary);
                ecProduct.SetData(Term.ProductExponentDictionary);
                SetCoeffData(Term.DrivingForceCoefficient);
            }
        }

        private void SetCoeffData(DrivingForceCoefficient Coefficient)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // A null coefficient writes nothing to the boxes, so they show empty only because the
            // host has cleared them.
            if (Coefficient == null)
            {
                SetTextBox(txtA, null);
                SetTextBox(txtB, null);
                SetTextBox(txtC, null);
                SetTextBox(txtD, null);
            }
            else
            {
                SetTextBox(txtA, Coefficient.A);
                SetTextBox(txtB, Coefficient.B);
                SetTextBox(txtC, Coefficient.C);
                SetTextBox(txtD, Coefficient.D);
            }
        }

        private void SetTextBox(TextBox txtBox, Double? dValue)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            if (!dValue.HasValue)
                return;
            txtBox.Text = dValue.ToString();
        }

        /// <summary>
        /// Empties both grids and all four boxes. The host calls this before each SetData, so a
        /// null coefficient or value does not leave the previous term's text showing.
        /// </summary>
        public void ClearData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            ecReactant.ClearData();
            ecProduct.ClearData();
            txtA.Clear();
            txtB.Clear();
            txtC.Clear();
            txtD.Clear();
        }
        /// <summary>
        /// Overwrites the term's exponent dictionaries through the grids and replaces its
        /// coefficient object with a new one, or with null.
        /// </summary>
        public void GetData(DrivingForceTerm dvTerm)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            ecReactant.GetData(dvTerm.ReactantExponentDictionary);
            ecProduct.GetData(dvTerm.ProductExponentDictionary);
            dvTerm.DrivingForceCoefficient = ReadCoeffData();
        }
        private DrivingForceCoefficient ReadCoeffData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            DrivingForceCoefficient drivingForceCoefficient = null;
            Double? valueA = ReadTextBox(txtA);
            Double? valueB = ReadTextBox(txtB);
            Double? valueC = ReadTextBox(txtC);
            Double? valueD = ReadTextBox(txtD);
            // A coefficient object exists only if at least one box has a value. Example: A = "2"
            // with B to D blank gives (2, null, null, null); all four blank gives null, which
            // SetCoeffData later shows as four empty boxes.
            if (valueA != null || valueB != null || valueC != null || valueD != null)
                drivingForceCoefficient = new DrivingForceCoefficient(valueA, valueB, valueC, valueD);

            return drivingForceCoefficient;
        }

        private Double? ReadTextBox(TextBox txtBox)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            Double? value = null;
            // Empty text means no value; non-empty text is converted with the current culture.
            if (String.IsNullOrEmpty(txtBox.Text) == false)
                value = Convert.ToDouble(txtBox.Text);
            return value;
        }

        public static DrivingForceTerm GetNewDrivignFroceTerm()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // A new term carries an empty coefficient object rather than null.
            return new DrivingForceTerm { DrivingForceCoefficient = new DrivingForceCoefficient() };
        }

        public bool ValidateData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // The checks run in order and stop at the first failure, so the user sees one warning
            // at a time and focus lands on the first bad coefficient box. The grids receive
            // OwnerName for their messages.
            return ecReactant.ValidateData(OwnerName) && ecProduct.ValidateData(OwnerName) &&
                    ValidateTxtVal(txtA, m_CultureHelper.GetString("ATxtBox")) &&
                    ValidateTxtVal(txtB, m_CultureHelper.GetString("BTxtBox")) &&
                    ValidateTxtVal(txtC, m_CultureHelper.GetString("CTxtBox")) &&
                    ValidateTxtVal(txtD, m_CultureHelper.GetString("DTxtBox"));
        }

        private bool ValidateTxtVal(TextBox txtBox, string strMsg)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            double d;
            // Empty text passes because every coefficient is optional. Only non-empty text that
            // TryParse rejects fails, and the warning names that coefficient.
            if (string.IsNullOrEmpty(txtBox.Text) == false && !double.TryParse(txtBox.Text, out d))
            {
                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"), ErrorLevel.Warning,
                                                        m_CultureHelper.GetFormattedString("EnterNumForCoeffEquil", strMsg),
                                                        true, false, false);
                txtBox.Focus();
                return false;
            }
            return true;
        }
        public Boolean HasData()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // True if either grid reports data or any box holds text, even text that is not a
            // number.
            if (ecReactant.HasData() || ecProduct.HasData() ||
                String.IsNullOrEmpty(txtA.Text) == false || String.IsNullOrEmpty(txtB.Text) == false || String.IsNullOrEmpty(txtC.Text) == false ||
                String.IsNullOrEmpty(txtD.Text) == false)
                return true;
            return false;
        }
    }
}
