/*
 * Edits one reaction data set. The reactant and product child controls hold the reaction elements,
 * and this control shows the results derived from them: the mass balance (products total minus
 * reactants total), the atom balance, the key component list and the heat of reaction. Initialize
 * must run first because it supplies the project, the owner window, the shared modified flag, the
 * reaction type and the Reaction object. After that, any element change in either child raises
 * ReactElementUpdated, which recomputes the mass balance, atom balance and key component list.
 * Validate checks the UI before the RecationData getter copies it back into the Reaction object,
 * and every event handler reports its exceptions through ErrorReporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ErrorReporter;

using BelneLia.BatchPlus.Operations.Configuration;
using System.Globalization;

using System.Xml.Linq;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// StoichiometryView.xaml 的交互逻辑
    /// </summary>
    public partial class StoichiometryView : UserControl
    {
        /// <summary>
        /// Comes from the project when ProjectNamesLocations is set and stays null until then;
        /// RefreshPureCompList does nothing while it is null.
        /// </summary>
        private MaterialManager m_materialManager;
        /// <summary>
        /// Stored by Initialize and used only when PureComponentDlg is opened.
        /// </summary>
        private DataOperation m_Dop;

        /// <summary>
        /// AdjustLayout, Validate and GetReactionData compare this against "Shortcut", "LHHW" and
        /// "Power Law"; any other value leaves the layout as it was.
        /// </summary>
        private string m_reactionDataSetType = string.Empty;
        /// <summary>
        /// The Reaction being edited. SetReactionData copies it into the UI and GetReactionData
        /// copies the UI back into it; null means the UI is cleared and nothing is written back.
        /// </summary>
        private Reaction m_reactionData = null;
        /// <summary>
        /// MaterialID of the key component last chosen, or -1 when there is none; PureComponentDlg
        /// receives it as the preselected component.
        /// </summary>
        private long m_selectedPureCompoentID = -1;
        /// <summary>
        /// Initialize replaces this default with the caller's flag, and the same flag is also
        /// handed to both child controls.
        /// </summary>
        private ModifiedFlag m_ModifiedFlag = new ModifiedFlag();
        private ABPDProjectNamesLocations m_ProjectNamesLocations;

        /// <summary>
        /// Supplies the preferred heat unit; it stays null until a non-null project location has
        /// been set.
        /// </summary>
        private DefaultValuesManager m_DefaultValueMgr;
        /// <summary>
        /// Mass balances whose absolute value is below this are shown as 0 and disable the Fix
        /// button; for example 4e-7 is displayed as "0".
        /// </summary>
        private const double SMALL = 1e-6;
        /// <summary>
        /// Key used both to load the list of heat units and to look up the preferred heat unit.
        /// </summary>
        private const string HEAT_UOM_KEY = "Enthalpy";
        private const string DEFALUT_HEAT = "0";
        /// <summary>
        /// Becomes false once the user answers YesToAll in the mass-balance prompt, so later calls
        /// to ValidateMassBalance on this control skip the prompt.
        /// </summary>
        private bool bPopupDlg = true;
        /// <summary>
        /// Coverage logger; each member logs its own call through it.
        /// </summary>
        private ABPDCodeCoverage abpdcc;

        /// <summary>
        /// Raised by IsPurecomponentUsedInCurrentReaction only when the component is not found in
        /// this reaction, so the owner can check other places where it may be used.
        /// </summary>
        public event HasPureComponentBeenUsed IsPurecomponentUsed;
        public StoichiometryView()
        {
            // The logger is fetched first because every logged member, including this constructor,
            // needs it before it runs.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            // RegisterEvents wires the named child controls, which exist only after
            // InitializeComponent has created them.
            InitializeComponent();
            RegisterEvents();
        }
        #region Read Only UI Properties
        /// <summary>
        /// Used as the owner of the dialogs this control opens and as the title of its warnings;
        /// ValidateConversion and the other checks read ParentWindow.Title, so Initialize must have
        /// set it.
        /// </summary>
        public Window ParentWindow { get; private set; }

        public ModifiedFlag ModifiedFlag
        {
            get { abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod()); return m_ModifiedFlag; }
            private set { abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod()); m_ModifiedFlag = value; }
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Setting the type re-enables or disables controls through AdjustLayout and passes the
        /// same type to both child controls.
        /// </summary>
        public string ReactionType
        {
            get { abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod()); return m_reactionDataSetType; }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                m_reactionDataSetType = value;
                AdjustLayout();

                reactantsControl.ReactionType = value;
                productsControl.ReactionType = value;
            }
        }

        /// <summary>
        /// The getter has a side effect: it first writes the UI back into the stored Reaction, so
        /// it can throw when a numeric text box does not parse. Run Validate before reading it. The
        /// setter fills the UI, or clears the UI when given null.
        /// </summary>
        public Reaction RecationData
        {
            get
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                GetReactionData();
                return m_reactionData;
            }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                m_reactionData = value;
                SetReactionData();
            }
        }

        /// <summary>
        /// For a non-null location the setter fetches the default value manager, marks it with
        /// NeedUpdateProjectDBSet, fills the heat units, then takes the material manager and
        /// refreshes the component lists. A null location leaves the earlier managers in place.
        /// </summary>
        private ABPDProjectNamesLocations ProjectNamesLocations
        {
            get { abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod()); return m_ProjectNamesLocations; }
            set
            {
                abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
                m_ProjectNamesLocations = value;

                if (m_ProjectNamesLocations != null)
                {
                    m_DefaultValueMgr = DefaultValuesManager.GetDefaultValuesManager(m_ProjectNamesLocations);
                    m_DefaultValueMgr.NeedUpdateProjectDBSet = true;

                    // InitializeHeatUOM selects the preferred unit through m_DefaultValueMgr, so
                    // it has to run after that field is assigned.
                    InitializeHeatUOM();

                    Project projectObj = Project.GetProject(m_ProjectNamesLocations);
                    if (projectObj != null)
                    {
                        m_materialManager = projectObj.MaterialManager;
                        RefreshPureCompList();
                    }
                }
            }
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Shared by the comment, conversion, heat and tolerance boxes; any edit in them only marks
        /// the data as modified.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                ModifiedFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// An emptied heat box is refilled with "0". That assignment raises TextChanged again, but
        /// the text is then non-empty, so the handler stops there.
        /// </summary>
        private void Heat_TextChanged(object sender, TextChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                if (!object.ReferenceEquals(sender as TextBox, txbHeat))
                {
                    return;
                }

                if (string.IsNullOrEmpty(txbHeat.Text))
                {
                    txbHeat.Text = DEFALUT_HEAT;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// A blank unit choice is replaced by the preferred unit, and that reassignment raises this
        /// handler again. A real unit is pushed to both child controls so that their enthalpy
        /// values use it.
        /// </summary>
        private void cmbHeatUOM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                ModifiedFlag.ModifiedFlagProperty = true;

                string selectedItem = cmbHeatUOM.SelectedItem as string;

                if (DialogHelper.IsBlankUOM(selectedItem))
                {
                    cmbHeatUOM.SelectedItem = DialogHelper.LoadPreferUOM(HEAT_UOM_KEY, m_DefaultValueMgr);
                }
                else
                {
                    reactantsControl.HeatUnit = selectedItem;
                    productsControl.HeatUnit = selectedItem;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Handles ReactElementUpdated from both child controls and refreshes every value derived
        /// from the element lists.
        /// </summary>
        private void ReactionView_UpdateReactElement()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                ModifiedFlag.ModifiedFlagProperty = true;

                UpdateMassBalance();
                UpdateAtomBalance();
                UpdateKeyComponentLst();
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        private void cmbKeyComponent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                ModifiedFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// The key component ID is recorded when the combo box loses focus, not when the selection
        /// changes; anything that is not a PureComponent counts as -1.
        /// </summary>
        private void cmbKeyComponent_LostFocus(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                if (cmbKeyComponent.SelectedItem != null)
                {
                    PureComponent pureComponentObj = cmbKeyComponent.SelectedItem as PureComponent;
                    if (pureComponentObj != null)
                    {
                        m_selectedPureCompoentID = pureComponentObj.MaterialID;
                    }
                    else
                    {
                        m_selectedPureCompoentID = -1;
                    }
                }
                else
                {
                    m_selectedPureCompoentID = -1;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Does nothing without a project. The dialog preselects m_selectedPureCompoentID and asks
        /// IsPurecomponentUsedInCurrentReaction before a component is treated as unused. Whatever
        /// the dialog returns, the lists and child controls are refreshed afterwards, because
        /// components may have been edited or removed.
        /// </summary>
        private void btnPureComponent_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                if (Project.GetProject(ProjectNamesLocations) == null)
                {
                    return;
                }

                PureComponentDlg pureCompDlg = new PureComponentDlg(ProjectNamesLocations,
                    m_Dop, false, false, true, m_selectedPureCompoentID, new long[0]);

                pureCompDlg.HasPureComponentHasBeenUsed += new HasPureComponentBeenUsed(IsPurecomponentUsedInCurrentReaction);
                pureCompDlg.Owner = ParentWindow;
                pureCompDlg.ShowDialog();

                // The selection is captured before RefreshPureCompList, which can remove expired
                // items from the combo box, and is restored afterwards.
                PureComponent pureComponentObj = cmbKeyComponent.SelectedItem as PureComponent;
                RefreshPureCompList();
                cmbKeyComponent.SelectedItem = pureComponentObj;
                reactantsControl.UpdateComponentInformation();
                productsControl.UpdateComponentInformation();
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// The kinetics dialog opens only when both child controls validate. It receives the stored
        /// Reaction object as it is, and only an OK result marks the data as modified.
        /// </summary>
        private void btnAdvance_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                if (reactantsControl.Validate() && productsControl.Validate())
                {
                    KineticDlg kdlg = new KineticDlg(ParentWindow, ReactionType, ProjectNamesLocations, m_reactionData);
                    bool? result = kdlg.ShowDialog();
                    if (result != null && result == true)
                    {
                        ModifiedFlag.ModifiedFlagProperty = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// The dialog is given the discrepancy as products total minus reactants total; for example
        /// products 10 and reactants 12 give -2. On OK the returned component is added to the
        /// reactants when dlg.IsReactant is true, and to the products otherwise.
        /// </summary>
        private void btnFixDiscrepancy_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                FixReactionMassBalanceDlg dlg = new FixReactionMassBalanceDlg(ParentWindow);
                dlg.Initialize(productsControl.TotoalAmount - reactantsControl.TotoalAmount, m_materialManager);
                bool? result = dlg.ShowDialog();

                if (result == true)
                {
                    ModifiedFlag.ModifiedFlagProperty = true;
                    reactantsControl.UpdateComponentInformation();
                    productsControl.UpdateComponentInformation();

                    // The key component is kept across the refresh, in the same way as after the
                    // pure component dialog.
                    PureComponent pureComponent = cmbKeyComponent.SelectedItem as PureComponent;
                    RefreshPureCompList();
                    cmbKeyComponent.SelectedItem = pureComponent;

                    if (dlg.IsReactant)
                    {
                        reactantsControl.AddReactElement(dlg.Component);
                    }
                    else
                    {
                        productsControl.AddReactElement(dlg.Component);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        private void btnCalculateHeat_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            try
            {
                //Update the heat of the reaction by the current item in ComboBox.
                UpdateHeat();
            }
            catch (Exception ex)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                    ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// ProjectNamesLocations is set first because it loads the heat units and the component
        /// list that the later data load selects from. Next come the parent window, the shared
        /// flag, the type (which sets the layout) and the data (which fills the UI). The children
        /// are initialized last.
        /// </summary>
        public void Initialize(ABPDProjectNamesLocations location, Window parentWnd,
            ModifiedFlag flag, string type, Reaction data, DataOperation dop)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_Dop = dop;

            ProjectNamesLocations = location;
            ParentWindow = parentWnd;
            ModifiedFlag = flag;
            ReactionType = type;
            RecationData = data;

            //Initialize Tolerance
            double tolerance = 0.001;
            // Without data the tolerance box shows 0.001; with data it shows the data set's own
            // tolerance.
            if (data != null)
            {
                tolerance = data.Tolerance;
            }

            // The "g8" format keeps at most eight significant digits, so 0.001 is shown as
            // "0.001".
            txbMassTolerance.Text = tolerance.ToString("g8");

            reactantsControl.Initialize(location, flag, true);
            productsControl.Initialize(location, flag, false);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, and each failing check shows
        /// its own warning. bShowWarning only controls whether the mass-balance prompt can appear.
        /// </summary>
        public bool Validate(bool bShowWarning)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (!reactantsControl.Validate())
            {
                return false;
            }

            if (!productsControl.Validate())
            {
                return false;
            }

            // Conversion is checked only for Shortcut reactions, because GetReactionData reads the
            // conversion box only for that type.
            if (ReactionType == "Shortcut")
            {
                if (!ValidateConversion())
                {
                    return false;
                }
            }

            if (!ValidateHeatOfReaction())
            {
                return false; ;
            }

            if (!ValidateTolerance())
            {
                return false;
            }

            return ValidateMassBalance(bShowWarning);
        }

        /// <summary>
        /// Rebuilds both children's component collections from the material manager, skipping
        /// duplicates. It then removes from the key combo box every item that the manager no longer
        /// holds.
        /// </summary>
        public void RefreshPureCompList()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_materialManager == null)
            {
                return;
            }

            reactantsControl.ObscPureComponents.Clear();
            productsControl.ObscPureComponents.Clear();

            foreach (PureComponent component in m_materialManager.PureComponents)
            {
                if (!reactantsControl.ObscPureComponents.Contains(component))
                {
                    reactantsControl.ObscPureComponents.Add(component);
                }

                if (!productsControl.ObscPureComponents.Contains(component))
                {
                    productsControl.ObscPureComponents.Add(component);
                }
            }

            //Adjust the key component list
            List<PureComponent> expiredPureComponents = new List<PureComponent>();
            // Items to remove are collected first, because removing items while enumerating Items
            // would throw.
            foreach (PureComponent component in cmbKeyComponent.Items)
            {
                if (!m_materialManager.PureComponents.Contains(component))
                {
                    expiredPureComponents.Add(component);
                }
            }
            expiredPureComponents.Reverse();

            foreach (PureComponent pureComponent in expiredPureComponents)
            {
                cmbKeyComponent.Items.Remove(pureComponent);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shortcut enables the key component group and disables the kinetics button; LHHW and
        /// Power Law do the opposite.
        /// </summary>
        private void AdjustLayout()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            switch (m_reactionDataSetType)
            {
                case "Shortcut":
                    grbKeyComponent.IsEnabled = true;
                    btnAdvance.IsEnabled = false;
                    break;
                case "LHHW":
                case "Power Law":
                    grbKeyComponent.IsEnabled = false;
                    btnAdvance.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Register the events
        /// </summary>
        private void RegisterEvents()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            //Register events
            reactantsControl.ActivePureComponentUpdated += new ActivePureComponentUpdatedHandler(ResetSelectedPurecomponentID);
            productsControl.ActivePureComponentUpdated += new ActivePureComponentUpdatedHandler(ResetSelectedPurecomponentID);

            reactantsControl.ReactElementUpdated += new ReactElementUpdatedHandler(ReactionView_UpdateReactElement);
            productsControl.ReactElementUpdated += new ReactElementUpdatedHandler(ReactionView_UpdateReactElement);

            cmbKeyComponent.LostFocus += new RoutedEventHandler(cmbKeyComponent_LostFocus);
            cmbKeyComponent.SelectionChanged += new SelectionChangedEventHandler(cmbKeyComponent_SelectionChanged);
            cmbHeatUOM.SelectionChanged += new SelectionChangedEventHandler(cmbHeatUOM_SelectionChanged);

            btnFixDiscrepancy.Click += new RoutedEventHandler(btnFixDiscrepancy_Click);
            btnAdvance.Click += new RoutedEventHandler(btnAdvance_Click);
            btnPureComponent.Click += new RoutedEventHandler(btnPureComponent_Click);
            btnCalculateHeat.Click += new RoutedEventHandler(btnCalculateHeat_Click);

            // Register Text Box.
            txbComments.TextChanged +=new TextChangedEventHandler(TextBox_TextChanged);
            txbConversion.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            // The heat box has two handlers: Heat_TextChanged refills an empty box, and
            // TextBox_TextChanged marks the data as modified.
            txbHeat.TextChanged += new TextChangedEventHandler(Heat_TextChanged);
            txbHeat.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            txbMassTolerance.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
        }

        /// <summary>
        /// The unit list is cleared first, so with no project the box stays empty. Units come from
        /// the project's current step, and the preferred unit is selected only when the default
        /// value manager exists.
        /// </summary>
        private void InitializeHeatUOM()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            cmbHeatUOM.Items.Clear();
            Project projectObj = Project.GetProject(ProjectNamesLocations);
            if (projectObj == null)
            {
                return;
            }

            List<string> supportedUnitList = DialogHelper.LoadUOMList(ProjectNamesLocations,
                projectObj.StepIDCurrent, HEAT_UOM_KEY);
            foreach (string uom in supportedUnitList)
            {
               cmbHeatUOM.Items.Add(uom);
            }

            if (m_DefaultValueMgr != null)
            {
                cmbHeatUOM.SelectedItem = DialogHelper.LoadPreferUOM(HEAT_UOM_KEY, m_DefaultValueMgr);
            }
        }

        /// <summary>
        /// Called by either child control when it reports a newly active pure component.
        /// </summary>
        private void ResetSelectedPurecomponentID(long pureComponentID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_selectedPureCompoentID = pureComponentID;
        }

        /// <summary>
        /// A null Reaction clears the UI instead. The element lists are assigned first because the
        /// mass balance, atom balance and key list are all computed from them.
        /// </summary>
        private void SetReactionData()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_reactionData == null)
            {
                ClearUserInterface();
                return;
            }

            reactantsControl.ReactElements = m_reactionData.Reactants;
            productsControl.ReactElements = m_reactionData.Products;

            // This selection can fail to stick, because UpdateKeyComponentLst below rebuilds the
            // items and only keeps the selection if the name is still present, so it is set
            // again after the rebuild.
            cmbKeyComponent.SelectedItem = m_reactionData.KeyComponent;
            // Convert.ToString turns a null conversion into an empty string.
            txbConversion.Text = Convert.ToString(m_reactionData.Conversion);

            UpdateMassBalance();

            txbMassTolerance.Text = m_reactionData.Tolerance.ToString("g8");

            UpdateAtomBalance();

            UpdateKeyComponentLst();
            if (m_reactionData.KeyComponent != null)
            {
                cmbKeyComponent.SelectedItem = m_reactionData.KeyComponent;
            }

            // Set the heat to '0' if it is null.
            txbHeat.Text = DEFALUT_HEAT;
            // HeatOfReaction is nullable, so a missing value leaves the "0" written above. "g8"
            // turns -1234.56789 into "-1234.5679".
            if (m_reactionData.HeatOfReaction != null)
            {
                txbHeat.Text = m_reactionData.HeatOfReaction.Value.ToString("g8");
            }
            txbMassTolerance.Text = m_reactionData.Tolerance.ToString("g8");
            cmbHeatUOM.SelectedItem = m_reactionData.HeatOfReactionUOM;
            txbComments.Text = m_reactionData.Comment;
        }

        /// <summary>
        /// Resets every field except heat, which becomes "0" rather than empty, matching the value
        /// that Heat_TextChanged restores.
        /// </summary>
        private void ClearUserInterface()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            reactantsControl.ReactElements = null;
            productsControl.ReactElements = null;

            cmbKeyComponent.SelectedItem = null;
            txbConversion.Text = null;

            lbMassBalance.Content = null;

            txbMassTolerance.Text = null;
            tbAtomBalance.Text = null;

            txbHeat.Text = DEFALUT_HEAT;
            cmbHeatUOM.SelectedItem = null;

            txbComments.Text = null;
        }

        /// <summary>
        /// For example, products 98 and reactants 100 give "-2" and enable Fix. Products
        /// 100.0000004 and reactants 100 give 4e-7, which is below SMALL, so the label shows "0"
        /// and Fix is disabled.
        /// </summary>
        private void UpdateMassBalance()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            double massBalance= 0;

            massBalance = productsControl.TotoalAmount - reactantsControl.TotoalAmount;
            if (Math.Abs(massBalance) >= SMALL)
            {
                lbMassBalance.Content = massBalance.ToString("g8");
            }
            else
            {
                double zeroValue = 0;
                lbMassBalance.Content = zeroValue.ToString("g8");
            }

            // set Fix enable/disable
            btnFixDiscrepancy.IsEnabled = Math.Abs(massBalance) >= SMALL;
        }

        /// <summary>
        /// Uses the selected unit or falls back to the preferred unit, and returns without changes
        /// when neither is available. The heat is product enthalpy minus reactant enthalpy; for
        /// example -300 and -250 give "-50".
        /// </summary>
        private void UpdateHeat()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            string  selecteItem = cmbHeatUOM.SelectedItem as string;
            if (string.IsNullOrEmpty(selecteItem))
            {
                if (m_DefaultValueMgr == null)
                {
                    return;
                }

                selecteItem = DialogHelper.LoadPreferUOM(HEAT_UOM_KEY, m_DefaultValueMgr);
            }

            double productEnthalpyValue = productsControl.GetHeat(selecteItem);
            double reactantEnthalpyValue = reactantsControl.GetHeat(selecteItem);

            txbHeat.Text = (productEnthalpyValue - reactantEnthalpyValue).ToString("g8");
        }

        /// <summary>
        /// Collects the components of products and then reactants into a dictionary keyed by name,
        /// so a name that appears on both sides is kept once. Items are then listed in name order.
        /// </summary>
        private void UpdateKeyComponentLst()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            PureComponent selectedComponent = cmbKeyComponent.SelectedItem as PureComponent;

            SortedDictionary<string, PureComponent> sortedDic = new SortedDictionary<string, PureComponent>();

            foreach (List<PureComponent> list in new List<PureComponent>[] { productsControl.GetCompoentList(), reactantsControl.GetCompoentList() })
            {
                if (list == null)
                {
                    continue;
                }

                foreach (PureComponent component in list)
                {
                    sortedDic[component.Name] = component;
                }
            }

            // Reset the list.
            cmbKeyComponent.Items.Clear();
            foreach (KeyValuePair<string, PureComponent> pair in sortedDic)
            {
                cmbKeyComponent.Items.Add(pair.Value);
            }

            // The previous selection is restored only when a component with the same name is still
            // present; otherwise the combo box is left with no selection.
            if (selectedComponent != null && sortedDic.ContainsKey(selectedComponent.Name))
            {
                cmbKeyComponent.SelectedItem = selectedComponent;
            }
        }

        /// <summary>
        /// If either side returns no atomic information, the previous atom balance text is left
        /// unchanged.
        /// </summary>
        private void UpdateAtomBalance()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            AtomicInformation reactantAtomicInformation = reactantsControl.GetAtomicInformation();
            AtomicInformation productAtomicInformation = productsControl.GetAtomicInformation();

            if (reactantAtomicInformation == null || productAtomicInformation == null)
            {
                return;
            }

            //If reactant or product does not contain atom information set Atom balance 
            //display label to InCompleted data.
            bool containsNoAtomInformation = (!reactantAtomicInformation.HasAtom ||
                !productAtomicInformation.HasAtom);

            // Exactly one of the two title labels is visible; the data-missing one is shown when
            // either side lacks atom data.
            lbAtomBalanceTitle.Visibility = containsNoAtomInformation ?
                Visibility.Hidden : Visibility.Visible;

            lbAtomBalanceTitleWithDataMissing.Visibility = !containsNoAtomInformation ?
                Visibility.Hidden : Visibility.Visible;

            tbAtomBalance.Text = CalculateAtomBalance(reactantAtomicInformation.AtomDictionary,
                productAtomicInformation.AtomDictionary);
        }

        /// <summary>
        /// Builds "+ surplus  - deficit" strings from per-atom counts. For reactants {C:1,H:4,O:2}
        /// and products {C:1,H:2,O:2}, C and O net to 0 and are skipped, while H nets to 2-4=-2.
        /// With no surplus, that gives the PositiveBalanced text followed by "  - H2".
        /// </summary>
        private string CalculateAtomBalance(Dictionary<string, double> reactantAtom, Dictionary<string, double> productAtom)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            //Check the precondition.
            if (reactantAtom == null || productAtom == null)
            {
                return string.Empty;
            }

            if (reactantAtom.Count == 0 && productAtom.Count == 0)
            {
                return string.Empty;
            }

            string netPositiveAtomBalanceString = string.Empty;
            string netNegativeAtomBalanceString = string.Empty;

            double atomCount;
            foreach (KeyValuePair<string, double> pair in productAtom)
            {
                double netAtomCount = pair.Value;
                if (reactantAtom.TryGetValue(pair.Key, out atomCount)) //If reactant contains the atom
                {
                    netAtomCount = pair.Value - atomCount;
                }

                // Counts are written with the invariant culture, so 0.5 is always written as
                // "0.5".
                string number = Math.Abs(netAtomCount).ToString("g", CultureInfo.InvariantCulture);
                if (netAtomCount > 0)
                {
                    netPositiveAtomBalanceString += pair.Key + number;
                }
                else if (netAtomCount < 0)
                {
                    netNegativeAtomBalanceString += pair.Key + number;
                }
            }

            // Atoms found only among the reactants are added to the deficit with their full count;
            // zero counts are skipped.
            foreach (KeyValuePair<string, double> pair in reactantAtom)
            {
                if (!productAtom.TryGetValue(pair.Key, out atomCount) && pair.Value != 0)
                {
                    netNegativeAtomBalanceString += pair.Key
                        + Math.Abs(pair.Value).ToString("g", CultureInfo.InvariantCulture);
                }
            }

            // There are four cases: both parts empty gives AtomBalanced, only a deficit gets the
            // PositiveBalanced prefix, only a surplus gets the NegativeBalanced suffix, and both
            // parts are shown together.
            string atomBalance = string.Empty;
            if (string.IsNullOrEmpty(netPositiveAtomBalanceString))
            {
                if (string.IsNullOrEmpty(netNegativeAtomBalanceString))
                {
                    atomBalance = ResourceKey.GetString("AtomBalanced");
                }
                else
                {
                    atomBalance = ResourceKey.GetString("PositiveBalanced") + "  - " + netNegativeAtomBalanceString;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(netNegativeAtomBalanceString))
                {
                    atomBalance = "+ " + netPositiveAtomBalanceString + "  "
                        + ResourceKey.GetString("NegativeBalanced");
                }
                else
                {
                    atomBalance = "+ " + netPositiveAtomBalanceString + "  - " + netNegativeAtomBalanceString;
                }
            }

            return atomBalance;
        }

        private void GetReactionData()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_reactionData == null)
            {
                return;
            }

            //Reactants
            m_reactionData.Reactants.Clear();
            foreach (KeyValuePair<long, ReactElement> keyValue in reactantsControl.ReactElements)
            {
                m_reactionData.Reactants.Add(keyValue.Key, keyValue.Value);
            }

            //Products
            m_reactionData.Products.Clear();
            foreach (KeyValuePair<long, ReactElement> keyValue in productsControl.ReactElements)
            {
                m_reactionData.Products.Add(keyValue.Key, keyValue.Value);
            }

            // Only Shortcut reactions keep a key component and conversion; other types have both
            // set to null.
            if (ReactionType == "Shortcut")
            {
                //Key Component
                m_reactionData.KeyComponent = cmbKeyComponent.SelectedItem as PureComponent;

                //Converison
                m_reactionData.Conversion = Convert.ToDouble(txbConversion.Text);
            }
            else
            {
                m_reactionData.KeyComponent = null;
                m_reactionData.Conversion = null;
            }

            //Heat of Reaction
            m_reactionData.HeatOfReaction = Convert.ToDouble(txbHeat.Text);
            m_reactionData.HeatOfReactionUOM = cmbHeatUOM.SelectedItem as string;

            //Comment
            m_reactionData.Comment = txbComments.Text;
            //Tolerance
            m_reactionData.Tolerance = Convert.ToDouble(txbMassTolerance.Text);
        }

        /// <summary>
        /// bNotUsed starts true. When the ID belongs to a current reactant or product, it becomes
        /// false and an information message is shown. Otherwise the IsPurecomponentUsed subscriber,
        /// if there is one, decides the value.
        /// </summary>
        private void IsPurecomponentUsedInCurrentReaction(long purecomponenentID, out bool bNotUsed)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            bNotUsed = true;
            List<PureComponent> totalList = new List<PureComponent>();
            List<PureComponent> tempList = reactantsControl.GetCompoentList();
            if (tempList != null)
            {
                totalList.AddRange(tempList.ToArray());
            }

            tempList = productsControl.GetCompoentList();
            if (tempList != null)
            {
                totalList.AddRange(tempList.ToArray());
            }

            foreach (PureComponent pureComponent in totalList)
            {
                if (pureComponent.MaterialID == purecomponenentID)
                {
                    bNotUsed = false;
                    string msg = ResourceKey.GetString("PureComponentUsedInCurrentReactionDataSet");
                    ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                        ErrorLevel.Information, msg, true, false, false);
                    break;
                }
            }

            if (bNotUsed && IsPurecomponentUsed != null)
            {
                IsPurecomponentUsed(purecomponenentID, out bNotUsed);
            }
        }

        /// <summary>
        /// Passes only for a number from 0 to 100 inclusive: "100" passes, while "100.5", "abc" and
        /// an empty box fail. A failure shows a warning and moves focus to the conversion box.
        /// </summary>
        private bool ValidateConversion()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            string convertion = txbConversion.Text;

            bool flag = string.IsNullOrEmpty(convertion);
            if (!flag)
            {
                try
                {
                    double convertionValue = Convert.ToDouble(convertion);
                    if (convertionValue > 100 || convertionValue < 0)
                    {
                        flag = true;
                    }
                }
                catch
                {
                    flag = true;
                }
            }

            if (flag)
            {
                string msg = ResourceKey.GetString("SpecifyConversion");
                ErrorReporter.ErrorReporter.ReportError(ParentWindow.Title,
                    ErrorLevel.Warning, msg, true,false,false);

                txbConversion.Focus();

                return false;
            }

            return true;
        }

        /// <summary>
        /// The heat must be non-empty and parse as a number; no range is checked.
        /// </summary>
        private bool ValidateHeatOfReaction()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            string heatOfReaction = txbHeat.Text;

            bool flag = string.IsNullOrEmpty(heatOfReaction);
            if (!flag)
            {
                try
                {
                    Convert.ToDouble(heatOfReaction);
                }
                catch
                {
                    flag = true;
                }
            }


            if (flag)
            {
                string msg = ResourceKey.GetString("SpecifyHeatOfReaction");
                ErrorReporter.ErrorReporter.ReportError(ParentWindow.Title,
                    ErrorLevel.Warning, msg, true, false, false);

                txbHeat.Focus();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Only parsing is checked, and text that fails to parse, an empty box included, shows a
        /// warning. Unlike the other checks, it does not move focus.
        /// </summary>
        private bool ValidateTolerance()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            bool result = true;
            try
            {
                Convert.ToDouble(txbMassTolerance.Text);
            }
            catch
            {
                string msg = ResourceKey.GetString("ToleranceError");
                ErrorReporter.ErrorReporter.ReportError(ParentWindow.Title,
                    ErrorLevel.Warning, msg, true, false, false);

                result = false;
            }

            return result;
        }

        /// <summary>
        /// The balance is read back from the label text, so anything below SMALL counts as 0. The
        /// prompt appears only when bShowWarning and bPopupDlg are both true and |balance| exceeds
        /// |tolerance|; for example a balance of -2 against 0.001 prompts. Yes or YesToAll
        /// continues, and anything else fails.
        /// </summary>
        private bool ValidateMassBalance(bool bShowWarning)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            double balance = Convert.ToDouble(lbMassBalance.Content);
            if (bShowWarning && bPopupDlg &&
                (Math.Abs(balance) > Math.Abs(Convert.ToDouble(txbMassTolerance.Text))))
            {
                ReplaceType replaceType = ReplaceType.None;
                string message = ResourceKey.GetFormattedString("ReactionBalanceOff",
                    lbMassBalance.Content);
                ConfirmReplaceDlg.ConfirmReplace(ParentWindow, ParentWindow.Title, message, ref replaceType);

                if (replaceType != ReplaceType.Yes && replaceType != ReplaceType.YesToAll)
                {
                    return false;
                }
                bPopupDlg = (replaceType != ReplaceType.YesToAll);
            }

            return true;
        }
        #endregion
    }
}
