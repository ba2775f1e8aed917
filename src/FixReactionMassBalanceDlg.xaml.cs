/*
 * Implements a WPF dialog that creates a new pure component from a molecular weight the caller
 * supplies. The caller passes a signed molecular weight and a MaterialManager through Initialize.
 * The sign of the weight decides whether the component is a reactant or a product, and it sets the
 * button and group box texts to match. On load, the name box is filled with the first free
 * numbered name. The create button validates the name and weight, asks the MaterialManager for a
 * new component, stores the weight text as its molecular weight property, and closes with
 * DialogResult true so the caller can read Component. Most members log their call through the
 * coverage object made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Interaction logic for FixReactionMassBalanceDlg.xaml
    /// </summary>
    public partial class FixReactionMassBalanceDlg : Window
    {
        /// <summary>
        /// Key under which the molecular weight property is looked up, both in the component's
        /// properties and in the global property type table.
        /// </summary>
        private const long MolecularWeightPropertyKey = 1L;

        private BelneLia.ABPDCodeCoverage abpdcc;

        /// <summary>
        /// The coverage object is created first because every later logged member uses it. The
        /// CultureHelper must exist before IsReactant is set, since that setter reads resource
        /// strings.
        /// </summary>
        private FixReactionMassBalanceDlg()
        {
            abpdcc = BelneLia.ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());

            InitializeComponent();
            btnCreateReactant.Click += btnCreateReactant_Click;
            this.Loaded += FixReactionMassBalanceDlg_Loaded;
            this.KeyDown += Form_KeyDown;
            btnCancel.IsCancel = true;

            m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PredefinedMixtureDlg).Assembly);
        }

        /// <summary>
        /// Chains to the private constructor so the controls, handlers and resources exist before
        /// Owner is set.
        /// </summary>
        public FixReactionMassBalanceDlg(Window owner)
            : this()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            Closed += new EventHandler(Form_Closed);
            this.Owner = owner;
        }

        /// <summary>
        /// Call this before the window loads, because the Loaded handler builds the default name
        /// from IsReactant and MaterialManager.
        /// </summary>
        public void Initialize(double molecularWeight, MaterialManager materialManager)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            this.MolecularWeight = molecularWeight;
            this.MaterialManager = materialManager;
        }

        #region Fields and Properties
        private double m_MolecularWeight = 0;
        /// <summary>
        /// Get or set MW which is input from users
        /// </summary>
        public double MolecularWeight
        {
            get { abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); return m_MolecularWeight; }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                // Zero and negative weights count as products. For example, -58.44 sets IsReactant
                // false, stores 58.44 and shows "58.44", since "g8" keeps at most eight
                // significant digits.
                if (value > 0)
                {
                    IsReactant = true;
                }
                else
                {
                    IsReactant = false;
                }
                m_MolecularWeight = Math.Abs(value);
                tbMolWeight.Text = m_MolecularWeight.ToString("g8");
            }
        }


        private bool m_IsReactant;
        public bool IsReactant
        {
            get { abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); return m_IsReactant; }
            private set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
                m_IsReactant = value;
                // Both texts come from the resource strings, so a change of sign switches the
                // button and header together.
                btnCreateReactant.Content = (m_IsReactant ? m_CulHelper.GetString("CreateReactantTitle") : m_CulHelper.GetString("CreateProductTitle"));
                gbTitle.Header = (m_IsReactant ? m_CulHelper.GetString("CreateReactantMsg") : m_CulHelper.GetString("CreateProductMsg"));
            }
        }

        private PureComponent m_Component;
        public PureComponent Component
        {
            get { abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod()); return m_Component; }
        }

        public List<string> ExistedCompNames { get; set; }

        public MaterialManager MaterialManager { get; set; }

        private CultureHelper m_CulHelper;

        #endregion

        #region Event Handlers
        private void Form_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
        }

        private void FixReactionMassBalanceDlg_Loaded(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            tbName.Text = GenerateNewComponentName();
        }

        /// <summary>
        /// Checks the fields in order and stops at the first failure. For each failure it reports
        /// an Information-level message, focuses the offending box and returns false. The
        /// duplicate-name check is skipped when MaterialManager is null.
        /// </summary>
        private bool Validate()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            string errMsg = "";
            string name = tbName.Text;
            if (String.IsNullOrEmpty(name))
            {
                errMsg = m_CulHelper.GetString("EnterComponentName");
                ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Information, errMsg, true, false, false);
                tbName.Focus();
                return false;
            }
            if (MaterialManager != null && MaterialManager.IsMaterialNameExisted(name, true))
            {
                errMsg = m_CulHelper.GetFormattedString("DuplicatedPureComponentName", name);
                ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Information, errMsg, true, false, false);
                tbName.Focus();
                return false;
            }
            string mw = tbMolWeight.Text;
            double molecularWeight = double.NaN;
            bool isNumber = String.IsNullOrEmpty(mw) ? false : true;
            if (isNumber)
            {
                try
                {
                    // Parsing follows the current culture; text that cannot be converted, such as
                    // "abc", is caught and treated as not a number.
                    molecularWeight = Convert.ToDouble(mw);
                }
                catch
                {
                    isNumber = false;
                }
            }
            // The NaN test rejects text that parses to NaN, and "0" or "-5" fail the positive
            // check.
            if (!isNumber || double.IsNaN(molecularWeight) || molecularWeight <= 0)
            {
                errMsg = m_CulHelper.GetString("EnterPositiveMW");
                ErrorReporter.ErrorReporter.ReportError(this.Title, ErrorLevel.Information, errMsg, true, false, false);
                tbMolWeight.Focus();
                return false;
            }

            return true;
        }

        private void btnCreateReactant_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            if (!Validate())
            {
                return;
            }
            if (MaterialManager != null)
            {
                //create new component
                m_Component = MaterialManager.AddNewMaterial(BelneLia.BatchPlus.Types.MaterialType.Component) as BelneLia.BatchPlus.Types.PureComponent;
                m_Component.Name = tbName.Text;
                //add MW value
                BelneLia.BatchPlus.Types.MaterialProperty newProp = null;
                // An existing molecular weight entry is reused and marked Modified. Otherwise a
                // new property is marked New and given the global property type for the key when
                // the table has one.
                if (m_Component.Properties.ContainsKey(MolecularWeightPropertyKey))
                {
                    newProp = m_Component.Properties[MolecularWeightPropertyKey];
                    newProp.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.Modified;
                }
                else
                {
                    newProp = new BelneLia.BatchPlus.Types.MaterialProperty();
                    newProp.PropertyStatus = BelneLia.BatchPlus.Types.PersistenceStatus.New;
                    if (BelneLia.BatchPlus.ApplicationABPD.MaterialManager.BPTypeMaterialProperties.ContainsKey(MolecularWeightPropertyKey))
                    {
                        newProp.PropertyType = BelneLia.BatchPlus.ApplicationABPD.MaterialManager.BPTypeMaterialProperties[MolecularWeightPropertyKey];
                    }
                }
                // The text is stored as typed rather than as the parsed number.
                newProp.Value = tbMolWeight.Text;
                // Removing before adding leaves newProp under the key whether or not an entry was
                // already there.
                m_Component.Properties.Remove(MolecularWeightPropertyKey);
                m_Component.Properties.Add(MolecularWeightPropertyKey, newProp);
            }
            // When MaterialManager is null the dialog still closes with true, but Component stays
            // null.
            this.DialogResult = true;
            this.Close();
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            // F1 opens the help document from anywhere in the window.
            if (e.Key == Key.F1)
            {
                 DialogHelper.LoadHelpDoc("USERMANUAL", "7");
            }
        }

        #endregion

        #region Help functions

        /// <summary>
        /// The prefix follows IsReactant and numbers 1 to 299 are tried in turn. For example, if
        /// Reactant1 and Reactant2 exist, Reactant3 is returned. If no number is free, or
        /// MaterialManager is null, the last name tried, ending in 299, is returned.
        /// </summary>
        private string GenerateNewComponentName()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodBase.GetCurrentMethod());
            string defaultName = "", name = "";
            if (!IsReactant)
            {
                defaultName += "Byproduct";
            }
            else
            {
                defaultName += "Reactant";
            }
            for (int i = 1; i < 300; i++)
            {
                name = defaultName;
                name = name + i;
                if (MaterialManager != null && !MaterialManager.IsMaterialNameExisted(name, true))
                {
                    break;
                }
            }

            return name;
        }
        #endregion

    }
}
