/*
 * Edits the kinetic parameters of one reaction in a WPF window, either as a plain power-law rate
 * or, for "LHHW", with two extra expandable panels for driving force and adsorption. The public
 * constructor sets things up in a fixed order: it stores the inputs and fills the unit lists,
 * trims the layout for the reaction type, hooks the events, builds the two child panels, restores
 * the saved window and expander state keyed by the title, and finally copies the Reaction values
 * into the controls. Apply validates every field, writes the controls back into the Reaction
 * object held by the dialog and closes with a true DialogResult. Closing by any route saves the
 * window and expander state. Expanding and collapsing the panels resizes grid rows and the window
 * through shared flags.
 */
#region Using directives

using System;

using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ApplicationABPD;

#endregion

namespace BelneLia.BatchPlus.ResourceDialogs
{
    public partial class KineticDlg : System.Windows.Window
    {
        private const double MISS_DOUBLE = 1E+35;   // The default value which is not set in Apmd
        /// <summary>
        /// Row positions in gridMain for the two expanders; they only match while both rows are
        /// present, which AdjustLayout changes for "Power Law".
        /// </summary>
        private const int DRVFOC_GRID_INDEX = 1;
        private const int ADSORP_GRID_INDEX = 2;
        /// <summary>
        /// Sizes in WPF device-independent units: 26 is a collapsed expander row, 55 is taken off
        /// the window when both expander rows are removed, 100 is added or removed per extra open
        /// expander, and the DEFALT_* values are the window size with a panel open and the height
        /// with none open.
        /// </summary>
        private const int EXPANDER_MIN_HEIGHT = 26;
        private const int POWERLAW_DEC_HEIGHT = 55;
        private const int MONO_EXPANDR_INC_HEIGHT = 300;
        private const int DOUB_EXPANDR_INC_HEIGHT = 100;
        private const int DEFALT_EXPANDED_WIDTH = 550;
        private const int DEFALT_EXPANDED_HEIGHT = 545;
        private const int DEFALT_COLLAPSE_HEIGHT = 265;
        
        /// <summary>
        /// True once at least one expander is open; each collapse handler resets it from the other
        /// expander's IsExpanded.
        /// </summary>
        private bool m_bExpanded;
        /// <summary>
        /// Raw reaction type string; "Power Law" and "LHHW" are the values the layout, help,
        /// validation and data code branch on.
        /// </summary>
        private string m_strReactDataType;

        CultureHelper m_CultureHelper;
        private DrivingForceDlg   m_cstDrivingForce;
        private AdsorptionDlg     m_cstAdsoption;

        private Project                    m_prjOwner;
        private ABPDProjectNamesLocations  m_abpdpnl;
        private DefaultValuesManager       m_dvmManager;
        private Types.Reaction             m_reactData;
        /// <summary>
        /// Set just before the code puts a UOM combo back to its Tag value, so the next
        /// SelectionChanged on either UOM combo only clears it instead of being checked again.
        /// </summary>
        private bool m_bAutoChanged;
        /// <summary>
        /// True only while InitializeDialogStatus restores expanders, so opening the second one
        /// does not add the extra window height a second time.
        /// </summary>
        private bool m_bInitialization;

        //Code Coverage
        private ABPDCodeCoverage abpdcc = null;
 
        #region Constructor
        /// <summary>
        /// Private constructor that loads the layout and the localized resources
        /// </summary>
        private KineticDlg()
        {
            // Code Coverage
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());

            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Must run first so the named controls exist before any other setup touches them.
            InitializeComponent();
            // Used for the validation field names and error messages.
            m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(KineticDlg).Assembly);
        }
        /// <summary>
        /// Public constructor that takes owner window, reaction data set type, location and reaction as parameters
        /// </summary>
        /// <param name="owner">The owner Windows</param>
        /// <param name="reactionDataSetType">The reaction data set type</param>
        /// <param name="location">location of dialog</param>
        /// <param name="reaction">Reaction data</param>
        public KineticDlg(Window owner, string reactionDataSetType, ABPDProjectNamesLocations location, Reaction reaction)
            : this()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Must come before AdjustLayout and the data methods because they read
            // m_strReactDataType, m_prjOwner and m_reactData set here.
            InitializeData(owner, reactionDataSetType, location, reaction);

            AdjustLayout();

            // Events are hooked before the status restore and SetData, so expanders opened from
            // saved state go through the resize handlers, and combo selections made by
            // FillComboBox go through ComboBox_SelectedChange.
            InitializeEvents();

            // Default concentration basis; SetData replaces it only if the stored value matches an
            // item, so it stays selected when nothing matches.
            cmbConcentrationBasis.SelectedItem = cbiConcBasDef;
            
            // Builds the child panels before the status restore and SetData, which show, fill or
            // validate them.
            InitializeCustomComponents();

            InitializeDialogStatus();

            SetData();
        }
        /// <summary>
        /// Initialize Data member
        /// </summary>
        private void InitializeData(Window owner, string reactionDataSetType, 
                           ABPDProjectNamesLocations location, Reaction reaction)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            Owner = owner;
            m_strReactDataType = reactionDataSetType;
            // The localized title also serves as the key for saved dialog status, so it must be
            // set before InitializeDialogStatus.
            Title = GetLocalizedReactionDataSetType();
            m_prjOwner = Project.GetProject(location);
            m_abpdpnl = location;

            // Initial default values manager
            m_dvmManager = DefaultValuesManager.GetDefaultValuesManager(location);
            // The manager is fetched before InitialUOMComboBox because that call reads the
            // preferred units from it.
            m_dvmManager.NeedUpdateProjectDBSet = true;
            
            // Initial Enthalpy and Temperature UOM
            InitialUOMComboBox();

            // Set reaction data
            m_reactData = reaction;
        }
        /// <summary>
        /// Get Localized String
        /// </summary>
        /// <returns>String</returns>
        private String GetLocalizedReactionDataSetType()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            string strLocalType = string.Empty;

            // "Power Law" is looked up under the resource key "PowerLaw"; any other type string,
            // such as "LHHW", is used unchanged as its own key.
            switch (m_strReactDataType)
            {
                case "Power Law":
                    strLocalType = ResourceKey.GetString("PowerLaw");
                    break;
                default:
                    strLocalType = ResourceKey.GetString(m_strReactDataType);
                    break;
            }
            return strLocalType;
        }
        /// <summary>
        /// Set Enthalpy and Temperature UOM ComboBox content
        /// </summary>
        private void InitialUOMComboBox()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Each UOM combo's Tag holds the preferred unit; ComboBox_SelectedChange puts the
            // combo back to this Tag when a blank unit is picked.
            SetUOMComboContent(DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent,"Enthalpy"), cmbActivationEnergyUOM);
            cmbActivationEnergyUOM.Tag = DialogHelper.LoadPreferUOM("Enthalpy", m_dvmManager);

            SetUOMComboContent(DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, "Temperature"), cmbReferenceTemperatureUOM);
            cmbReferenceTemperatureUOM.Tag = DialogHelper.LoadPreferUOM("Temperature", m_dvmManager);    
        }
        /// <summary>
        /// Appends one ComboBoxItem per unit string in list order; a null or empty list leaves the
        /// combo as it was.
        /// </summary>
        private void SetUOMComboContent(List<string> uomList, ComboBox cmbUOM)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (null != uomList && uomList.Count > 0)
            {
                foreach (string strUOMString in uomList)
                {
                    ComboBoxItem cbiUOM = new ComboBoxItem();
                    cbiUOM.Content = strUOMString;
                    cmbUOM.Items.Add(cbiUOM);
                }
            }     
        }
        /// <summary>
        /// Initialize Custom components
        /// </summary>
        private void InitializeCustomComponents()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // With no reaction the child panels are never created and the expanders stay empty.
            if (null != m_reactData)
            {
                m_cstDrivingForce = new DrivingForceDlg(m_reactData.Reactants, m_reactData.Products);
                m_cstAdsoption = new AdsorptionDlg(m_reactData.Reactants, m_reactData.Products);

                expAdsorption.Content = m_cstAdsoption;
                expDrivingForce.Content = m_cstDrivingForce;
            }
        }
        /// <summary>
        /// Initialize events
        /// </summary>
        private void InitializeEvents()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            Closed += new EventHandler(Form_Closed);
            Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);
            KeyDown += new KeyEventHandler(Form_KeyDown);

            cmbActivationEnergyUOM.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectedChange);
            cmbReferenceTemperatureUOM.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectedChange);

            expDrivingForce.Collapsed += new RoutedEventHandler(expDrivingForce_Collapsed);
            expDrivingForce.Expanded += new RoutedEventHandler(expDrivingForce_Expanded);

            expAdsorption.Collapsed += new RoutedEventHandler(expAdsorption_Collapsed);
            expAdsorption.Expanded += new RoutedEventHandler(expAdsorption_Expanded);

            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            btnApply.Click += new RoutedEventHandler(btnApply_Click);
        }
        /// <summary>
        /// Handler for Dlg closed event
        /// </summary>
        private void Form_Closed(object sender, EventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
        }
        /// <summary>
        /// Save dialog status when close
        /// </summary>
        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Runs on every close, whether from Apply, Close or the window frame, so the size and
            // expander state are always stored.
            SaveDialogStatus();
        }
        /// <summary>
        /// Hanlder for Keydown event. The function of this method is to popup help document
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (e.Key == Key.F1)
            {
                // F1 opens a different user-manual topic for LHHW than for other reaction types.
                if (IsLHHWReact())
                {
                    DialogHelper.LoadHelpDoc("USERMANUAL", "20091");
                }
                else
                {
                    DialogHelper.LoadHelpDoc("USERMANUAL", "20094");
                }
            }    
        }
        /// <summary>
        /// Hanlder for Combox SelectedChange Event
        /// </summary>
        private void ComboBox_SelectedChange(object sender, SelectionChangedEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // You can use this flag in the event code to suppress nesting 
            // related to having to respond to one event by changing another
            if (m_bAutoChanged)
            {
                // This event was caused by the code's own reset, so it is only acknowledged and
                // the flag is cleared.
                m_bAutoChanged = false;
            }
            else
            {
                // User made change so check for blank (NONE) units entry.
                if (e.AddedItems != null
                    && e.AddedItems.Count > 0
                    && DialogHelper.IsBlankUOM((e.AddedItems[0] as ComboBoxItem).Content as string))
                {
                    // Blank entry makes an invalid configurator selection
                    // So suppress any further events.
                    m_bAutoChanged = true;

                    // Reset unit of measure to the last entry.
                    DialogHelper.SetSelectedItem((sender as ComboBox), (sender as ComboBox).Tag);
                }
            }
        }
        /// <summary>
        /// Apply Button Click Event Handler
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (ValidateData())
            {
                GetData();

                // Setting DialogResult only on success lets the caller tell Apply from Close,
                // which writes nothing back.
                DialogResult = true;
                Close();
            }
        }
        /// <summary>
        /// Close Button Click Event Handler
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            Close();
        }
        /// <summary>
        /// Expand Event Handler for advanced adsorption
        /// </summary>
        private void expAdsorption_Expanded(object sender, RoutedEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // A half-star share; when both panels are open their rows split the spare height
            // equally.
            gridMain.RowDefinitions[ADSORP_GRID_INDEX].Height = new GridLength(0.5, GridUnitType.Star);

            ExpandDlgHeight(sender as Expander);
        }
        /// <summary>
        /// Expand Event Handler for advanced driving force
        /// </summary>
        private void expDrivingForce_Expanded(object sender, RoutedEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            gridMain.RowDefinitions[DRVFOC_GRID_INDEX].Height = new GridLength(0.5, GridUnitType.Star);

            ExpandDlgHeight(sender as Expander);
        }
        /// <summary>
        /// Expand Dialog
        /// </summary>
        private void ExpandDlgHeight(Expander expSender)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // First open panel: the window grows to at least 550 by 545 and the other panel's row
            // is held at 26 so the open one gets the space. With both already open, opening is
            // impossible, so the else branch is the case where a second panel opens.
            if (!m_bExpanded)
            {
                if (Width < DEFALT_EXPANDED_WIDTH)
                {
                    // Same as setting the width to 550; e.g. a width of 400 becomes 400 + 150 =
                    // 550, and 600 stays 600.
                    Width += (DEFALT_EXPANDED_WIDTH - Width);
                }
                if (Height < DEFALT_EXPANDED_HEIGHT)
                {
                    Height += (DEFALT_EXPANDED_HEIGHT - Height);
                }

                // Set Expander Height
                if (expSender == expDrivingForce)
                {
                    gridMain.RowDefinitions[ADSORP_GRID_INDEX].Height = new GridLength(EXPANDER_MIN_HEIGHT, GridUnitType.Pixel);
                }
                else if (expSender == expAdsorption)
                {
                    gridMain.RowDefinitions[DRVFOC_GRID_INDEX].Height = new GridLength(EXPANDER_MIN_HEIGHT, GridUnitType.Pixel);
                }

                // Set Expander Flag to true
                m_bExpanded = true;
            }
            else if (!m_bInitialization)
            {
                // Second panel opened by the user: the window gets 100 taller, e.g. 545 becomes
                // 645, which CollapseDlgHeight takes back.
                Height += DOUB_EXPANDR_INC_HEIGHT;
            }
        }
        private void expAdsorption_Collapsed(object sender, RoutedEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The dialog stays expanded only if the other panel is still open.
            m_bExpanded = expDrivingForce.IsExpanded;

            // Puts this panel's row back to its collapsed 26 before the window height is changed.
            gridMain.RowDefinitions[ADSORP_GRID_INDEX].Height = new GridLength(EXPANDER_MIN_HEIGHT, GridUnitType.Pixel);

            CollapseDlgHeight();
        }
        private void expDrivingForce_Collapsed(object sender, RoutedEventArgs e)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            m_bExpanded = expAdsorption.IsExpanded;

            gridMain.RowDefinitions[DRVFOC_GRID_INDEX].Height = new GridLength(EXPANDER_MIN_HEIGHT, GridUnitType.Pixel);

            CollapseDlgHeight();
        }
        /// <summary>
        /// With no panel open the height snaps to 265 whatever it was; with one still open it drops
        /// by 100, e.g. 645 becomes 545.
        /// </summary>
        private void CollapseDlgHeight()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (!m_bExpanded)
            {
                Height = DEFALT_COLLAPSE_HEIGHT; // Return to default height
            }
            else
            {
                Height -= DOUB_EXPANDR_INC_HEIGHT;
            }
        }
        /// <summary>
        /// Power Law has no driving-force or adsorption data, so both expander grids are hidden and
        /// their rows removed; LHHW keeps the XAML layout.
        /// </summary>
        private void AdjustLayout()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            Title = GetLocalizedReactionDataSetType();
            switch (m_strReactDataType)
            {
                case "Power Law":
                    gridDriveForceExpader.Visibility = Visibility.Collapsed;
                    gridAdsorptionExpander.Visibility = Visibility.Collapsed;

                    gridMain.RowDefinitions.Remove(rdefDrivForce); //remove expander1 row
                    gridMain.RowDefinitions.Remove(rdefAdsorption); //remove expander2 row
                    // Takes 55 off the height the window has at this point, which is before any
                    // saved status is restored.
                    Height -= POWERLAW_DEC_HEIGHT; // compensate for the removed expander rows

                    break;
                case "LHHW":
                    break;
            }
        }
        private bool IsLHHWReact()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (m_strReactDataType == "LHHW")
            {
                return true;
            }

            return false;
        }
        #endregion 

        #region Get Data
        private void GetData()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Kinetic fields are always written back, and the two child panels only for LHHW, in
            // the same split that ValidateData uses.
            ReadKineticData();

            if (IsLHHWReact())
            {
                ReadDrivingForceDlg();
                ReadAdsorptionDlg();
            }
        }
        private void ReadKineticData()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (null != m_reactData)
            {
                ReadTxtBox(txbPreExponentConstant);
                ReadTxtBox(txbTemperatureExponent);
                ReadTxtBox(txbActivationEnergy);
                ReadComboBox(cmbActivationEnergyUOM);
                ReadTxtBox(txbReferenceTemperature);
                ReadComboBox(cmbReferenceTemperatureUOM);
                ReadComboBox(cmbConcentrationBasis);
            }
        }
        private void ReadAdsorptionDlg()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (null != m_reactData)
            {
                // The adsorption panel writes its own values; nothing is passed to it here.
                m_cstAdsoption.GetData();
            }
        }
        private void ReadDrivingForceDlg()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (null != m_reactData)
            {
                m_cstDrivingForce.GetData();
            }
        }
        /// <summary>
        /// Blank text becomes null and is stored that way, so an optional field such as reference
        /// temperature can be cleared. The target property is chosen by which text box was passed;
        /// any other box converts its text but stores nothing.
        /// </summary>
        private void ReadTxtBox(TextBox txtTextBox)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            double? dTmpValue;
            dTmpValue = null;
            if (!string.IsNullOrEmpty(txtTextBox.Text))
            {
                // Parsed with the current culture, the same culture double.TryParse in
                // ValidateTxtBox uses.
                dTmpValue = Convert.ToDouble(txtTextBox.Text);
            }

            if (txtTextBox == txbActivationEnergy)
            {
                m_reactData.Kinetic.ActivationEnergy = dTmpValue;
            }
            else if (txtTextBox == txbPreExponentConstant)
            {
                m_reactData.Kinetic.PreExponentConstant = dTmpValue;
            }
            else if (txtTextBox == txbReferenceTemperature)
            {
                m_reactData.Kinetic.ReferenceTemperature = dTmpValue;
            }
            else if (txtTextBox == txbTemperatureExponent)
            {
                m_reactData.Kinetic.TemperatureExponent = dTmpValue;
            }
        }
        /// <summary>
        /// No selection or null content stores an empty string; the target property is chosen by
        /// which combo was passed.
        /// </summary>
        private void ReadComboBox(ComboBox cmbComboBox)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            string strTmpValue = String.Empty;
            if (cmbComboBox.SelectedItem != null
                && ((ComboBoxItem)cmbComboBox.SelectedItem).Content != null)
            {
                strTmpValue = ((ComboBoxItem)cmbComboBox.SelectedItem).Content.ToString();
            }

            if (cmbComboBox == cmbActivationEnergyUOM)
            {
                m_reactData.Kinetic.ActivationEnergyUOM = strTmpValue;
            }
            else if (cmbComboBox == cmbReferenceTemperatureUOM)
            {
                m_reactData.Kinetic.ReferenceTemperatureUOM = strTmpValue;
            }
            else if (cmbComboBox == cmbConcentrationBasis)
            {
                m_reactData.Kinetic.ConcentrationBasis = strTmpValue;
            }
        }
        #endregion 

        #region Dialog Status
        /// <summary>
        /// Initialize Dialog status
        /// </summary>
        private void InitializeDialogStatus()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            DialogStatus objDlgStatus = null;
            string strKey = Title;
            m_bInitialization = true;
            // If no status is saved under the title, the window keeps its XAML size and layout.
            if (DialogStatusManager.DialogStatusMgr.LoadDialogStatus(ref strKey, out objDlgStatus))
            {
                DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this, objDlgStatus);

                if (IsLHHWReact())
                {
                    bool bExpanded = false;
                    // Only true bits are applied, so a saved closed state leaves the XAML default;
                    // the length checks allow arrays with fewer than two entries.
                    if (objDlgStatus.ExpanderStatusArr.Length > 0)
                    {
                        bExpanded = (bool)objDlgStatus.ExpanderStatusArr[0];
                        if (bExpanded)
                        {
                            // Setting IsExpanded raises Expanded, so the window size and rows are
                            // adjusted through ExpandDlgHeight.
                            expDrivingForce.IsExpanded = bExpanded;
                        }

                    }
                    if (objDlgStatus.ExpanderStatusArr.Length > 1)
                    {
                        bExpanded = (bool)objDlgStatus.ExpanderStatusArr[1];
                        if (bExpanded)
                        {
                            expAdsorption.IsExpanded = bExpanded;
                        }
                    }
                    
                }
            }
            // Cleared only after both panels are restored, so later user expansions add height
            // normally.
            m_bInitialization = false;
        }
        private void SaveDialogStatus()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // For non-LHHW types no expander array is set on the new status.
            DialogStatus objDlgStatus = new DialogStatus(this);

            if (IsLHHWReact())
            {
                // Bit 0 is the driving-force panel and bit 1 the adsorption panel, the same order
                // InitializeDialogStatus reads.
                objDlgStatus.ExpanderStatusArr = new BitArray(2);

                objDlgStatus.ExpanderStatusArr[0] = expDrivingForce.IsExpanded;
                objDlgStatus.ExpanderStatusArr[1] = expAdsorption.IsExpanded;
            }
            
            // Stored under the current title, the key InitializeDialogStatus loads with.
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(Title, objDlgStatus);
        }
        #endregion

        #region Set data
        public void SetData()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            FillKineticDlg();

            // The child panels are filled only for LHHW and only when there is a reaction, since
            // they exist only in that case.
            if (IsLHHWReact() && null != m_reactData)
            {
                FillDrivingForceDlg();
                FillAdsorptionDlg();
            }
        }
        private void FillAdsorptionDlg()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (null != m_reactData)
            {
                m_cstAdsoption.SetData(m_reactData.Adsorption);
            }
        }
        private void FillDrivingForceDlg()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            m_cstDrivingForce.SetData(m_reactData);
        }
        private void FillKineticDlg()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (null != m_reactData)
            {
                if (m_reactData.Kinetic == null)
                {
                    // A reaction without kinetic data gets an empty Kinetic, so the fills below
                    // and the later writes in GetData have an object to use.
                    m_reactData.Kinetic = new Kinetic();
                }
                FillTxtBox(txbPreExponentConstant, m_reactData.Kinetic.PreExponentConstant);
                FillTxtBox(txbTemperatureExponent, m_reactData.Kinetic.TemperatureExponent);
                FillTxtBox(txbActivationEnergy, m_reactData.Kinetic.ActivationEnergy);
                FillComboBox(cmbActivationEnergyUOM, m_reactData.Kinetic.ActivationEnergyUOM);
                FillTxtBox(txbReferenceTemperature, m_reactData.Kinetic.ReferenceTemperature);
                FillComboBox(cmbReferenceTemperatureUOM, m_reactData.Kinetic.ReferenceTemperatureUOM);
                FillComboBox(cmbConcentrationBasis, m_reactData.Kinetic.ConcentrationBasis);
            }
        }
        /// <summary>
        /// Selects the first item whose content text exactly matches the value, compared
        /// case-sensitively; a null or empty value is looked up as a single space. With no match
        /// the current selection stays.
        /// </summary>
        private void FillComboBox(ComboBox cmbComboBox, string strValue)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            if (string.IsNullOrEmpty(strValue))
            {
                strValue = " ";
            }

            foreach (ComboBoxItem cbiTmp in cmbComboBox.Items)
            {
                if (cbiTmp.Content.ToString().Equals(strValue))
                {
                    cmbComboBox.SelectedItem = cbiTmp;
                    break;
                }
            }
        }
        private void FillTxtBox(TextBox txtTextBox, double? dValue)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // A null or missing value shows as an empty box, which ValidateTxtBox rejects for the
            // three required fields.
            if (dValue == null || dValue == MISS_DOUBLE)
            {
                // MISS_DOUBLE is used in staic reaction tables to signify a "missing" reaction data value 
                // for conversion reactions only.  MISS_DOUBLE is only valid as the default data value 
                // for conversion reactions.
                txtTextBox.Text = "";
            }
            else
            {
                // Formatted with the current culture, so the text parses back with the same
                // culture on Apply.
                txtTextBox.Text = dValue.ToString();
            }
        }
        #endregion

        #region Validate Data
        /// <summary>
        /// Validate Data
        /// </summary>
        private bool ValidateData()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Each step short-circuits, so the user sees only the first error; LHHW then checks
            // the driving-force panel before the adsorption panel.
            if (ValidateKineticData())
            {
                if (IsLHHWReact())
                {
                    if (ValidateDrivingForceDlg()
                        && ValidateAdsorptionDlg()
                        )
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }
        private bool ValidateKineticData()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // Fields are checked in this order and the first failure stops the rest; only the
            // reference temperature may be left empty, and only activation energy also needs a
            // unit.
            if (ValidateTxtBox(txbPreExponentConstant, m_CultureHelper.GetString("PreExpConst"), true, null,string.Empty)
                && ValidateTxtBox(txbActivationEnergy, m_CultureHelper.GetString("ActiveEnergy"), true, cmbActivationEnergyUOM, m_CultureHelper.GetString("EmpActEngUOM"))
                && ValidateTxtBox(txbTemperatureExponent, m_CultureHelper.GetString("TemperatureExpon"), true, null,string.Empty)
                && ValidateTxtBox(txbReferenceTemperature, m_CultureHelper.GetString("RefTemperature"), false, null,string.Empty)
                )
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Validate TextBox
        /// </summary>
        private bool ValidateTxtBox(TextBox txtBox, string strContent, bool bCannotEmpty, ComboBox cmbUOM, string strUOMCont)
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            bool bRetVal = true;
            // An empty required field is reported at once; an empty optional field skips the parse
            // check and stays valid.
            if (bCannotEmpty && string.IsNullOrEmpty(txtBox.Text))
            {
                ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"), ErrorLevel.High,
                           m_CultureHelper.GetFormattedString("KineticNotEmpty", strContent),
                           true, false, false);
                bRetVal = false;
            }
            else if (!string.IsNullOrEmpty(txtBox.Text))
            {
                double dTmpValue = 0.0;
                // Any text double.TryParse cannot read, such as "1,2,3" or "abc", fails here.
                if (double.TryParse(txtBox.Text, out dTmpValue))
                {
                    bRetVal = true;
                }
                else // Show error message
                {
                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"), ErrorLevel.High,
                               m_CultureHelper.GetFormattedString("KineticEnterValue", strContent),
                               true, false, false);
                    bRetVal = false;
                }
            }

            if (!bRetVal)
            {
                // Focus goes to the first field that failed, since the caller stops at that point.
                txtBox.Focus();
            }

            // The unit is checked only when the value is present and valid; e.g. activation energy
            // "12.5" with no unit selected reports the message passed in and focuses the unit
            // combo.
            if (bRetVal && (cmbUOM != null) && !String.IsNullOrEmpty(txtBox.Text))   // Check unit of measure
            {
                if (cmbUOM.SelectedItem == null
                    || string.IsNullOrEmpty(((ComboBoxItem)cmbUOM.SelectedItem).Content.ToString()))
                {
                    // User make mistake
                    ErrorReporter.ErrorReporter.ReportError(m_CultureHelper.GetString("ReactionMsgTitle"), ErrorLevel.High,
                               strUOMCont,
                               true, false, false);
                    cmbUOM.Focus();
                    bRetVal = false;
                }
            }
 

            return bRetVal;
        }
        /// <summary>
        /// Validate adsorption
        /// </summary>
        private bool ValidateAdsorptionDlg()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The adsorption panel does its own checks and reports its own errors.
            return m_cstAdsoption.ValidateData();
        }
        /// <summary>
        /// Validate Driving force
        /// </summary>
        private bool ValidateDrivingForceDlg()
        {
            // Code Coverage
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());

            // The driving-force panel does its own checks and reports its own errors.
            return m_cstDrivingForce.ValidateData();
        }
        #endregion 
    }
}
