/*
 * Lets the user browse, create, rename, delete and edit the predefined mixtures held by the
 * project's material manager. Selecting a mixture in cmbMixture loads its properties, composition
 * and particle-size distribution into the text boxes, unit combo boxes and two hosted child
 * controls. Any edit raises a shared ModifiedFlag, which enables Update and Revert and disables
 * Select. Update validates the input, copies the UI back into the Mixture, saves it through the
 * material manager and notifies other listeners. The flag m_bIsNew decides, through
 * EditingComponent, whether the unsaved new mixture or the stored one is being edited. Two guard
 * flags, m_bIsLoading and m_bAllowChangeComponent, stop change tracking and reloading while the
 * code itself fills or reorders controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;

using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Utility;
using BelneLia.BatchPlus.Operations.Configuration;
using Component = BelneLia.BatchPlus.Types.Component;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// PredefinedMixtureDlg.xaml 的交互逻辑
    /// </summary>
    public partial class PredefinedMixtureDlg : Window, ISetNewAndRenameHelpID
    {
        /// <summary>
        /// Re-entrancy guard for cmbCommon_SelectionChanged. It is true only while that handler
        /// puts back the default unit, so the nested SelectionChanged returns before it tries to
        /// correct the selection again.
        /// </summary>
        private bool m_bSetDefaultUOM;

        private CultureHelper m_CulHelper;
        private Dictionary<ComboBox, string[]> m_dcDefaultUOM = new Dictionary<ComboBox, string[]>();
        /// <summary>
        /// Maps each of the four unit combo boxes to the ComboBoxItem whose text equals the
        /// project's preferred unit. FillUOMComboBox fills it. ClearTextBoxAndComboBox reads it
        /// through the indexer, so an entry must exist for each of those combo boxes.
        /// cmbCommon_SelectionChanged only uses it when an entry exists.
        /// </summary>
        private Dictionary<ComboBox, ComboBoxItem> m_dcComboBoxesDefaultUOMPair = new Dictionary<ComboBox, ComboBoxItem>();
        /// <summary>
        /// Property text boxes, each with its property ID stored in Tag by AddControlIntoCtrlList,
        /// which keeps the list free of duplicates. Validation, change detection and GetDataFromUI
        /// walk this list, so a text box that was never registered is never saved.
        /// </summary>
        private List<TextBox> m_lstPropertyTxtBoxes = new List<TextBox>();
        /// <summary>
        /// Child composition grid. Its modified flag, solid-phase event and ingredient list all
        /// feed into this dialog.
        /// </summary>
        private MaterialComposition m_cstMaterialComposition;
        /// <summary>
        /// Child particle-size grid. It is enabled only while the composition reports a solid
        /// phase.
        /// </summary>
        private ParticelSizeDistributionCtrl m_cstParticleSize;

        private Project m_prjOwner;
        private ABPDProjectNamesLocations m_abpdpnl;
        private MaterialManager m_materialManager;
        private DataOperation dop;
        /// <summary>
        /// The stored mixture selected in cmbMixture. EditingComponent returns it whenever m_bIsNew
        /// is false.
        /// </summary>
        private Mixture m_mixEditingMaterial;
        /// <summary>
        /// The mixture created by New or New-same-as. It is not in the manager's Materials until
        /// SaveMixture adds it.
        /// </summary>
        private Mixture m_mixNewAddMaterial;
        private CultureHelper m_CultureHelper;

        /// <summary>
        /// True from the moment a new mixture is named until it is saved or reverted. It switches
        /// EditingComponent, property statuses and duplicate-name rules.
        /// </summary>
        private bool m_bIsNew = false;
        /// <summary>
        /// While true, text and unit changes do not raise the modified flag, and active-ingredient
        /// selections are not remembered. It is set around every programmatic fill.
        /// </summary>
        private bool m_bIsLoading = false;
        /// <summary>
        /// Set by renaming an existing mixture. SaveMixture then sends a rename notification and
        /// clears it.
        /// </summary>
        private bool m_bIsRename = false;
        /// <summary>
        /// While false, cmbMixture_SelectedChange returns at once. It is cleared whenever the code
        /// itself rebuilds or reselects the mixture list.
        /// </summary>
        private bool m_bAllowChangeComponent = true;

        /// <summary>
        /// The chosen active ingredient, kept apart from the combo selection so it can be restored
        /// after the composition grid rebuilds the ingredient list.
        /// </summary>
        private PureComponent activeIngredient = null;

        /// <summary>
        /// Bound one way to IsEnabled of Update and Revert, and watched by
        /// ModifiedFlag_PropertyChanged to toggle Select.
        /// </summary>
        private ModifiedFlag m_ModifiedFlag = new ModifiedFlag();  //used to trace if any changes in mixture dialog
        /// <summary>
        /// Cleared once the user ticks the opt-out in the density warning, so that warning appears
        /// at most once per dialog instance after that.
        /// </summary>
        private bool m_bShowWarning = true;

        #region

        //ABPD CODECOVERAGE CODE V2 FOR WPF_UI
        private ABPDCodeCoverage abpdcc = null;

        #endregion ABPD CODECOVERAGE CODE V2 FOR WPF_UI
        /// <summary>
        /// Constructor; Creates instance of PredefinedMixtureDlg.
        /// </summary>
        private PredefinedMixtureDlg()
        {
            //ABPD CODECOVERAGE CODE V2 FOR WPF_UI
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            // Only the private constructor obtains abpdcc, and every public constructor chains to
            // it, so every method may log through it.
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            InitializeComponent();

            // Closing asks the user about unsaved changes. Closed removes the MaterialImported
            // subscription.
            this.Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);
            this.Closed += new EventHandler(Form_Closed);

            ResourceDialogs.DialogHelper.SetExceptionHandler();
        }
        /// <summary>
        /// Constructor; Creates instance of PredefinedMixtureDlg.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="dop"></param>
        public PredefinedMixtureDlg(ABPDProjectNamesLocations location, DataOperation dop)
            : this(location, dop, -1, false)
        {
            //ABPD CODECOVERAGE CODE V2 FOR WPF_UI
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
        }
        /// <summary>
        /// Constructor; Creates instance of PredefinedMixtureDlg.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="dop"></param>
        /// <param name="mixtureID"></param>
        /// <param name="bReadOnly"></param>
        public PredefinedMixtureDlg(ABPDProjectNamesLocations location, DataOperation dop, long mixtureID, bool bReadOnly)
            : this(location, dop, mixtureID, bReadOnly, false)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
        }
        /// <summary>
        /// Constructor; Creates instance of PredefinedMixtureDlg.
        /// </summary>
        /// <param name="location"></param>
        /// <param name="dop"></param>
        /// <param name="mixtureID"></param>
        /// <param name="bReadOnly"></param>
        /// <param name="bIsInnerCall">True if it is called by an inner class, like in MaterialDlg.cs</param>
        public PredefinedMixtureDlg(ABPDProjectNamesLocations location, DataOperation dop, long mixtureID, bool bReadOnly, bool bIsInnerCall)
            : this()
        {
            //ABPD CODECOVERAGE CODE V2 FOR WPF_UI
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            // dop may be null. Delete and save only call the dynamic-list notification and the
            // usage check when it is present.
            this.dop = dop;
            // The window is kept on top only until it has loaded; PredefinedMixtureDlg_Loaded
            // turns Topmost off again.
            this.Topmost = true;

            m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PredefinedMixtureDlg).Assembly);

            m_prjOwner = Project.GetProject(location);
            m_abpdpnl = location;
            m_materialManager = m_prjOwner.MaterialManager;
            // A caller that is itself a material dialog has already loaded all materials, so only
            // mixtures are reloaded here.
            if (!bIsInnerCall)
            {
                m_materialManager.LoadAllMaterial();
            }
            m_materialManager.LoadMixtures();

            // Update and Revert follow the modified flag through data binding, so no handler has
            // to enable them by hand.
            Binding ButtonStatus = new Binding("ModifiedFlagProperty");
            ButtonStatus.Source = m_ModifiedFlag;
            ButtonStatus.Mode = BindingMode.OneWay;
            this.btnUpdate.SetBinding(Button.IsEnabledProperty, ButtonStatus);
            this.btnRevert.SetBinding(Button.IsEnabledProperty, ButtonStatus);

            m_ModifiedFlag.PropertyChanged += new PropertyChangedEventHandler(ModifiedFlag_PropertyChanged);

            m_CulHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PredefinedMixtureDlg).Assembly);

            // The order matters: combo boxes and child controls must exist before handlers are
            // attached and before StartupDialog selects an item. ClearTextBoxAndComboBox, which
            // runs during that selection, needs the default-unit map from InitializeUOMComboBox.
            InitializeMixtureComboBox();

            InitializeUOMComboBox();

            InitializeCustomCtrls();
            // Handlers are attached only after cmbMixture is filled, so building the list does not
            // load any mixture.
            InitializeControlsEvent();

            DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this);
            // Selecting the start item here raises cmbMixture_SelectedChange, which loads the
            // mixture into every control.
            StartupDialog(mixtureID, bReadOnly);

            // Loading can leave the flag set through child-control flags, so it is reset after the
            // dialog has been filled.
            m_ModifiedFlag.ModifiedFlagProperty = false;

            // Reloads the mixture list whenever materials are imported while the dialog is open.
            m_materialManager.MaterialImported += new MaterialImportedHandler(this.MixtureUpdateOutsideHandler);

        }

        /// <summary>
        /// When the flag turns on, the edited mixture is marked New or Updated so persistence knows
        /// what to write. Select stays disabled until the changes are saved, reverted or discarded,
        /// because it rebuilds the list.
        /// </summary>
        void ModifiedFlag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            if (m_ModifiedFlag.ModifiedFlagProperty)
            {
                if (m_bIsNew && EditingComponent != null)
                {
                    EditingComponent.MaterialStatus = PersistenceStatus.New;
                }
                else if (EditingComponent != null)
                {
                    EditingComponent.MaterialStatus = PersistenceStatus.Updated;
                }
                btnSelect.IsEnabled = false;
            }
            else
            {
                btnSelect.IsEnabled = true;
            }
        }
        /// <summary>
        /// Selects the mixture whose MaterialID equals MatId; the two-argument constructor passes
        /// -1. If no item matches, the first item is selected. With an empty list the fields are
        /// cleared and locked. Read-only mode then disables editing, including the child controls.
        /// </summary>
        private void StartupDialog(long MatId, bool ReadOnly)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            bool bIndexFoundFromList = false;
            foreach (ComboBoxItem item in cmbMixture.Items)
            {
                if ((item.Tag as Mixture).MaterialID == MatId)
                {
                    cmbMixture.SelectedItem = item;
                    bIndexFoundFromList = true;
                    break;
                }
            }

            if (!bIndexFoundFromList)
            {
                if (cmbMixture.Items.Count > 0)
                {
                    cmbMixture.SelectedItem = cmbMixture.Items[0];
                }
                else
                {
                    EmptyItemAction();
                }
            }

            if (ReadOnly)
            {
                ReadOnlyAction();
                btnNew.IsEnabled = false;
                btnSelect.IsEnabled = false;
                this.m_cstMaterialComposition.IsReadOnly = true;
                this.m_cstParticleSize.IsReadOnly = true;
            }
        }
        /// <summary>
        /// Clears all inputs under the loading guard so the clears do not count as edits. It locks
        /// the fields, disables both grids and detaches the composition grid from any mixture ID.
        /// btnNew is not touched here; callers re-enable it where needed.
        /// </summary>
        private void EmptyItemAction()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            m_bIsLoading = true;
            ClearTextBoxAndComboBox();
            ClearCustomGrids();
            m_bIsLoading = false;
            ReadOnlyAction();

            //disable custom grids
            this.m_cstMaterialComposition.IsEnabled = false;
            m_cstParticleSize.IsEnabled = false;
            this.m_cstMaterialComposition.MixtureCellID = null;
        }
        /// <summary>
        /// Locks every field and the Delete, Rename and New-same-as buttons, and clears the
        /// modified flag. New and Select are left as they are; StartupDialog handles those in
        /// read-only mode.
        /// </summary>
        private void ReadOnlyAction()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            cmbMixture.IsEnabled = false;
            txbTemperatureValue.IsEnabled = false;
            cmbTemperatureUOM.IsEnabled = false;
            txbCompanyCode.IsEnabled = false;
            txbClass.IsEnabled = false;
            txbCostValue.IsEnabled = false;
            cmbCostUOM.IsEnabled = false;
            txbPressureValue.IsEnabled = false;
            cmbPressureUOM.IsEnabled = false;
            txbDensityValue.IsEnabled = false;
            cmbDensityUOM.IsEnabled = false;
            cmbActiveIngredient.IsEnabled = false;
            txbAlais.IsEnabled = false;
            txbClass.IsEnabled = false;
            txbDataSource.IsEnabled = false;
            txbDescription.IsEnabled = false;
            txbMSDSCode.IsEnabled = false;
            txbSafetyNote.IsEnabled = false;
            txbSAPCode.IsEnabled = false;
            txbWhoEntered.IsEnabled = false;
            btnDelete.IsEnabled = false;
            btnRename.IsEnabled = false;
            btnNewSameAs.IsEnabled = false;

            m_ModifiedFlag.ModifiedFlagProperty = false;
        }
        /// <summary>
        /// Counterpart of ReadOnlyAction for the input fields, composition grid and Rename. Delete,
        /// New and New-same-as are restored by EnableButtons. The particle-size grid is governed by
        /// HasSolidPhase instead.
        /// </summary>
        private void EnabledInputFields()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            cmbMixture.IsEnabled = true;
            txbTemperatureValue.IsEnabled = true;
            cmbTemperatureUOM.IsEnabled = true;
            txbCompanyCode.IsEnabled = true;
            txbClass.IsEnabled = true;
            txbCostValue.IsEnabled = true;
            cmbCostUOM.IsEnabled = true;
            txbPressureValue.IsEnabled = true;
            cmbPressureUOM.IsEnabled = true;
            txbDensityValue.IsEnabled = true;
            cmbDensityUOM.IsEnabled = true;
            cmbActiveIngredient.IsEnabled = true;
            txbAlais.IsEnabled = true;
            txbClass.IsEnabled = true;
            txbDataSource.IsEnabled = true;
            txbDescription.IsEnabled = true;
            txbMSDSCode.IsEnabled = true;
            txbSafetyNote.IsEnabled = true;
            txbSAPCode.IsEnabled = true;
            txbWhoEntered.IsEnabled = true;
            m_cstMaterialComposition.IsEnabled = true;
            btnRename.IsEnabled = true;


        }
        /// <summary>
        /// cmbActiveIngredient gets two handlers: one remembers the chosen ingredient, the other
        /// raises the modified flag. Every property text box shares txbCommon_TextChanged, and
        /// every unit combo box shares cmbCommon_SelectionChanged.
        /// </summary>
        private void InitializeControlsEvent()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.Loaded += new RoutedEventHandler(PredefinedMixtureDlg_Loaded);
            this.cmbActiveIngredient.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbActiveIngredient_SelectedChange);
            this.cmbMixture.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbMixture_SelectedChange);
            m_cstMaterialComposition.HasSolidPhase += cstMaterialComposition_HasSolidPhase;
            m_cstMaterialComposition.ChangedPureComponent += new ChangedPureComponentHandler(cstMaterialComposition_ChangedPureComponent);
            m_cstMaterialComposition.ChangingPureComponent += new ChangingPureComponentHandler(cstMaterialComposition_ChangingPureComponent);
            this.txbAlais.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbClass.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbCompanyCode.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbCostValue.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbDataSource.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbDensityValue.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbDescription.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbMSDSCode.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbPressureValue.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbSafetyNote.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbSAPCode.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbTemperatureValue.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);
            this.txbWhoEntered.TextChanged += new TextChangedEventHandler(txbCommon_TextChanged);

            this.cmbActiveIngredient.SelectionChanged += new SelectionChangedEventHandler(cmbCommon_SelectionChanged);
            this.cmbCostUOM.SelectionChanged += new SelectionChangedEventHandler(cmbCommon_SelectionChanged);
            this.cmbDensityUOM.SelectionChanged += new SelectionChangedEventHandler(cmbCommon_SelectionChanged);
            this.cmbPressureUOM.SelectionChanged += new SelectionChangedEventHandler(cmbCommon_SelectionChanged);
            this.cmbTemperatureUOM.SelectionChanged += new SelectionChangedEventHandler(cmbCommon_SelectionChanged);

            this.KeyDown += PredefinedMixtureDlg_KeyDown;

        }

        /// <summary>
        /// F1 opens user-manual topic 164 for the whole window, because the hosted user controls do
        /// not handle F1 themselves.
        /// </summary>
        private void PredefinedMixtureDlg_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            //Dialogs that have user controls as child dialogs need to leverage the help of the user controls.
            //Usually, the user control's host window class has no control and event so we does have the host level handle F1 help.
            if (e.Key == System.Windows.Input.Key.F1)
            {
                ResourceDialogs.DialogHelper.LoadHelpDoc("USERMANUAL", "164");
            }
        }

        /// <summary>
        /// Drops the Topmost set in the constructor, so the dialog opens in front but does not stay
        /// above other windows.
        /// </summary>
        private void PredefinedMixtureDlg_Loaded(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.Topmost = false;
        }
        /// <summary>
        /// Raises the modified flag unless loading, then replaces a blank unit choice with the
        /// project default. Example: picking a blank item in cmbDensityUOM selects the stored
        /// default item under m_bSetDefaultUOM. The nested event only re-marks the flag and
        /// returns. A combo box without a default entry keeps the blank choice.
        /// </summary>
        private void cmbCommon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (!m_bIsLoading)
            {
                m_ModifiedFlag.ModifiedFlagProperty = true;
            }

            if (m_bSetDefaultUOM)
            {
                return;
            }
            // The sender is always one of the combo boxes attached in InitializeControlsEvent, so
            // the cast is not null-checked.
            ComboBox cmbOwner = sender as ComboBox;
            ComboBoxItem cmbItem = cmbOwner.SelectedItem as ComboBoxItem;
            if (cmbItem != null && cmbItem.Content != null)
            {
                if (DialogHelper.IsBlankUOM(cmbItem.Content.ToString()))
                {
                    if (m_dcComboBoxesDefaultUOMPair.ContainsKey(cmbOwner))
                    {
                        m_bSetDefaultUOM = true;
                        cmbOwner.SelectedItem = m_dcComboBoxesDefaultUOMPair[cmbOwner];
                        m_bSetDefaultUOM = false;
                    }
                }
            }
        }
        /// <summary>
        /// The four numeric boxes are checked on every text change. Text such as "12a" reports an
        /// error, takes focus and is cleared. The clear raises TextChanged again with empty text,
        /// which passes validation. The modified flag is then raised as for any other box.
        /// </summary>
        private void txbCommon_TextChanged(object sender, TextChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (sender.Equals(txbDensityValue) || sender.Equals(txbPressureValue)
                || sender.Equals(txbCostValue) || sender.Equals(txbTemperatureValue))
            {
                string error = "";
                if (!ValidateUserInput(sender as TextBox, ref error))
                {
                    ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"),
                        ErrorLevel.High, error, true);
                    (sender as TextBox).Focus();
                    (sender as TextBox).Text = "";
                }
            }

            if (!m_bIsLoading)
            {
                m_ModifiedFlag.ModifiedFlagProperty = true;
            }
        }

        private bool ValidateUserInput(TextBox txt, ref string err)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (string.IsNullOrEmpty(txt.Text))
            {
                return true;
            }

            string message = "";
            bool bNumber = true;

            try
            {
                Convert.ToDouble(txt.Text);
            }
            catch
            {
                bNumber = false;
            }

            if (!bNumber)
            {
                message = m_CulHelper.GetString("NotDoubleValueFor");
                string ontologyname = "";

                if (txt.Equals(txbPressureValue))
                {
                    ontologyname = m_CulHelper.GetString("PreMixPressureVal");
                }
                else if (txt.Equals(txbCostValue))
                {
                    ontologyname = m_CulHelper.GetString("PreMixCostVal");
                }
                else if (txt.Equals(txbDensityValue))
                {
                    ontologyname = m_CulHelper.GetString("PreMixDesityVal");
                }
                else if (txt.Equals(txbTemperatureValue))
                {
                    ontologyname = m_CulHelper.GetString("PreMixTempVal");
                }

                err = message + ontologyname;
            }

            return bNumber;
        }

        /// <summary>
        /// The particle-size grid is usable only while the composition contains a solid phase.
        /// </summary>
        private void cstMaterialComposition_HasSolidPhase(object sender, SolidPhaseEventArgs args)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_cstParticleSize.IsEnabled = args.EnableParticleSizeDistribution;
        }
        /// <summary>
        /// Builds a mixture in memory only. Its ID comes from the manager's unique-ID source for
        /// mixtures, its type ID is 2 and its status is New. SaveMixture later adds it to
        /// Materials.
        /// </summary>
        private Mixture CreateNewMixture(string MixName)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            Mixture NewMixture = new Mixture();
            NewMixture.Name = MixName;
            long lLocalMaterialID = -1;
            m_materialManager.GetUniqueID(IDType.Mixture, out lLocalMaterialID);
            NewMixture.MaterialID = lLocalMaterialID;
            NewMixture.MaterialTypeID = 2;
            NewMixture.MaterialStatus = PersistenceStatus.New;

            return NewMixture;
        }

        /// <summary>
        /// Sets the loading guard before the composition grid changes its ingredient list. The
        /// resulting active-ingredient selection changes then neither overwrite activeIngredient
        /// nor raise the modified flag.
        /// </summary>
        void cstMaterialComposition_ChangingPureComponent()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_bIsLoading = true;
        }

        /// <summary>
        /// Clears the combo selection, then restores the remembered activeIngredient if the rebuilt
        /// list has items. The loading guard is released afterwards.
        /// </summary>
        void cstMaterialComposition_ChangedPureComponent()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_bIsLoading = true;
            cmbActiveIngredient.SelectedItem = null;
            if (cmbActiveIngredient.Items.Count > 0 && activeIngredient != null)
            {
                cmbActiveIngredient.SelectedItem = activeIngredient;
            }
            m_bIsLoading = false;
        }

        /// <summary>
        /// Creates both child controls and places them in their group boxes. Their own modified
        /// flags are forwarded to this dialog's flag. cmbActiveIngredient is bound to the
        /// composition's ingredient list, so it offers only components present in the composition.
        /// </summary>
        private void InitializeCustomCtrls()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, "ParticleSize");

            m_cstParticleSize = new ParticelSizeDistributionCtrl(m_prjOwner, m_abpdpnl, true);
            m_cstParticleSize.DistributionModifiedFlag.PropertyChanged += new PropertyChangedEventHandler(DistributionModifiedFlag_PropertyChanged);
            grbPartSize.Content = m_cstParticleSize;

            m_cstMaterialComposition = new MaterialComposition(dop, m_prjOwner, m_abpdpnl, false);
            m_cstMaterialComposition.CompositionModifiedFlag.PropertyChanged += new PropertyChangedEventHandler(CompositionModifiedFlag_PropertyChanged);
            grbComposition.Content = m_cstMaterialComposition;
            this.cmbActiveIngredient.ItemsSource = m_cstMaterialComposition.IngredientsList;
        }

        /// <summary>
        /// Forwards only a change to true; a child clearing its flag does not clear the dialog's
        /// flag.
        /// </summary>
        void DistributionModifiedFlag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_cstParticleSize.DistributionModifiedFlag.ModifiedFlagProperty)
            {
                m_ModifiedFlag.ModifiedFlagProperty = true;
            }
        }

        /// <summary>
        /// Same one-way forwarding as the distribution flag, for composition edits.
        /// </summary>
        void CompositionModifiedFlag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_cstMaterialComposition.CompositionModifiedFlag.ModifiedFlagProperty)
            {
                m_ModifiedFlag.ModifiedFlagProperty = true;
            }
        }

        /// <summary>
        /// Fills cmbMixture with every mixture from the manager, storing the Mixture in Tag and its
        /// name in Content. The guard keeps cmbMixture_SelectedChange from running while Clear
        /// removes the selection.
        /// </summary>
        private void InitializeMixtureComboBox()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_bAllowChangeComponent = false;
            cmbMixture.Items.Clear();

            List<MaterialBase> mixture = m_materialManager.GetMaterialList((int)MaterialMainType.Mixture);
            foreach (MaterialBase m in mixture)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = m.Name;
                item.Tag = m as Mixture;
                cmbMixture.Items.Add(item);
            }
            m_bAllowChangeComponent = true;
        }

        /// <summary>
        /// Each of the four unit combo boxes also records its project default in
        /// m_dcComboBoxesDefaultUOMPair.
        /// </summary>
        private void InitializeUOMComboBox()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            FillUOMComboBox("Density", cmbDensityUOM);
            FillUOMComboBox("MaterialCost", cmbCostUOM);
            FillUOMComboBox("Pressure", cmbPressureUOM);
            FillUOMComboBox("Temperature", cmbTemperatureUOM);
        }

        /// <summary>
        /// Ends any cell edit in the grids first, so a value still being typed counts as a change.
        /// If the user chooses Yes but validation fails, the close is cancelled and the dialog
        /// stays open. Choosing No drops the edits. Either way the flag is cleared, and the dialog
        /// state is stored before closing.
        /// </summary>
        void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_cstMaterialComposition.EndEditMode();
            m_cstParticleSize.EndEditMode();

            if (m_ModifiedFlag.ModifiedFlagProperty)
            {
                if (MessageBoxResult.Yes == MessageBox.Show(m_CulHelper.GetString("ConfirmSave"),
                    m_CulHelper.GetString("MaterialDialog"), MessageBoxButton.YesNo, MessageBoxImage.Warning))
                {
                    if (!ValidateData())
                    {
                        e.Cancel = true;
                        return;
                    }
                    this.UpdateChages(cmbMixture.Text);
                }
                m_ModifiedFlag.ModifiedFlagProperty = false;
            }
            SaveDialogStatus();

            DialogHelper.ResetExceptionHandler();

        }

        /// <summary>
        /// Removing a new delegate instance works because delegates compare equal when they have
        /// the same target and method.
        /// </summary>
        private void Form_Closed(object sender, EventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_materialManager.MaterialImported -= new MaterialImportedHandler(this.MixtureUpdateOutsideHandler);
        }

        private void SaveDialogStatus()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this);
        }

        /// <summary>
        /// Remembers the user's active ingredient; programmatic selections made under the loading
        /// guard are ignored.
        /// </summary>
        private void cmbActiveIngredient_SelectedChange(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_bIsLoading)
                return;

            activeIngredient = cmbActiveIngredient.SelectedItem as PureComponent;
        }
        /// <summary>
        /// Loads the newly selected mixture. If unsaved edits exist, ConfirmChangedDlg lets the
        /// user Cancel, Save or Discard. Save calls UpdateChages with the previous item's name
        /// while EditingComponent still points at the previous mixture. If the flag is still set
        /// afterwards, validation failed and the previous item is selected again. Discard restores
        /// the previous item's text to its stored name, undoing an unsaved rename.
        /// </summary>
        private void cmbMixture_SelectedChange(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (!m_bAllowChangeComponent)
            {
                return;
            }
            m_bIsLoading = true;

            if (cmbMixture.SelectedItem != null)
            {
                if (m_ModifiedFlag.ModifiedFlagProperty)
                {
                    ConfirmChangedDlg u = new ConfirmChangedDlg();
                    if (true == u.ShowDialog())
                    {
                        if (u.UserSelection == ConfirmChangedDlg.UserSelectionType.Cancel)
                        {
                            m_bAllowChangeComponent = false;
                            // On Cancel the previous item is reselected with the guard set, so the
                            // change is undone without reloading; m_bIsLoading is cleared on
                            // this path.
                            cmbMixture.SelectedItem = e.RemovedItems[0] as ComboBoxItem;
                            m_bAllowChangeComponent = true;
                            m_bIsLoading = false;
                            return;
                        }
                        else if (u.UserSelection == ConfirmChangedDlg.UserSelectionType.Save)
                        {
                            string Name = (e.RemovedItems[0] as ComboBoxItem).Content.ToString();
                            this.UpdateChages(Name);
                            if (m_ModifiedFlag.ModifiedFlagProperty)
                            {
                                m_bAllowChangeComponent = false;
                                cmbMixture.SelectedItem = e.RemovedItems[0] as ComboBoxItem;
                                m_bAllowChangeComponent = true;
                                m_bIsLoading = false;
                                return;
                            }
                        }
                        else if (u.UserSelection == ConfirmChangedDlg.UserSelectionType.Discard)
                        {
                            if (e.RemovedItems.Count > 0)
                            {
                                ComboBoxItem dataRow = e.RemovedItems[0] as ComboBoxItem;
                                MaterialBase mat = dataRow.Tag as MaterialBase;
                                dataRow.Content = mat.Name;
                                m_bIsRename = false;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }

                // Only after the prompt is the editing mixture switched, so all save paths above
                // work on the old mixture.
                m_mixEditingMaterial = (cmbMixture.SelectedItem as ComboBoxItem).Tag as Mixture;
                activeIngredient = m_mixEditingMaterial.ActiveIngredient;

                // The clears and fills run under m_bIsLoading, so they do not count as edits.
                // Child flags are cleared before filling so the fills start from a clean state.
                ClearTextBoxAndComboBox();
                ClearCustomGrids();

                m_cstParticleSize.ClearModifiedFlag();
                m_cstMaterialComposition.ClearModifiedFlag();

                FillParticleSizeDistributionGrid();
                FillMixtureCompositionGrid();
                UpdateTextBoxAndComboBox();
                m_ModifiedFlag.ModifiedFlagProperty = false;
            }

            // The composition grid is told which mixture it is editing. When nothing is selected
            // it keeps the last loaded mixture's ID.
            m_cstMaterialComposition.MixtureCellID = null;
            if (m_mixEditingMaterial != null)
            {
                m_cstMaterialComposition.MixtureCellID = m_mixEditingMaterial.MaterialID;
            }
            m_bIsLoading = false;


        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            Close();
        }

        /// <summary>
        /// Used while a new mixture is being named, so no other list operation can start in the
        /// meantime.
        /// </summary>
        private void GreyButtons()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.btnDelete.IsEnabled = false;
            this.btnNewSameAs.IsEnabled = false;
            this.btnNew.IsEnabled = false;
        }

        private void SetNewFlagOff()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_bIsNew = false;
        }

        /// <summary>
        /// Restores Delete, New-same-as and New after a save, a cancelled New or a revert.
        /// </summary>
        private void EnableButtons()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.btnDelete.IsEnabled = true;
            this.btnNewSameAs.IsEnabled = true;
            this.btnNew.IsEnabled = true;
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            NewComponentAction(false);
        }

        private void btnNewSameAs_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            NewComponentAction(true);
        }
        /// <summary>
        /// Creates a new mixture with a name asked from the user.
        /// </summary>
        /// <param name="bSameAS">True to keep the values of the current mixture; otherwise the fields are cleared.</param>
        private void NewComponentAction(bool bSameAS)
        {
            // Shared by New and New-same-as. The flag is forced on, and m_bIsNew is set before the
            // name is asked so that duplicate checks and statuses treat the item as new.
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            // The earlier flag value is kept so that cancelling the name prompt can restore the
            // previous state exactly.
            bool bWasModified = m_ModifiedFlag.ModifiedFlagProperty;
            m_bIsLoading = true;
            m_ModifiedFlag.ModifiedFlagProperty = true;
            m_bIsNew = true;

            GreyButtons();
            //give default name
            string name = GetMaterialNameFromRenameDlg("", true);

            // An empty name means the prompt was cancelled, because the starting name is empty.
            // Buttons, flags and m_bIsNew are restored; with no mixtures, only New is re-enabled.
            if (string.IsNullOrEmpty(name))
            {
                if (cmbMixture.Items.Count > 0)
                {
                    this.EnableButtons();
                }
                else
                {
                    this.btnNew.IsEnabled = true;
                }
                m_bIsLoading = false;
                m_ModifiedFlag.ModifiedFlagProperty = bWasModified;
                m_bIsNew = false;

                return;
            }
            // Plain New clears everything and empties the ingredient list. New-same-as keeps the
            // current values and grids, which GetDataFromUI later copies into the new mixture.
            if (!bSameAS)
            {
                ClearTextBoxAndComboBox();
                ClearCustomGrids();
                m_cstMaterialComposition.IngredientsList.Clear();
                m_cstParticleSize.IsEnabled = false;
            }
            this.EnabledInputFields();
            // The list stays locked until the new mixture is saved, when ResetComboItems enables
            // it, or until Revert enables it.
            this.cmbMixture.IsEnabled = false;

            MaterialBase newMat = this.CreateNewMixture(name);
            // The guard stops cmbMixture_SelectedChange from loading the new item, which would
            // clear the fields New-same-as has just kept.
            m_bAllowChangeComponent = false;
            ComboBoxItem item = new ComboBoxItem();
            item.Content = name;
            item.Tag = newMat;
            cmbMixture.Items.Add(item);
            cmbMixture.SelectedItem = item;

            m_cstMaterialComposition.MixtureCellID = newMat.MaterialID;
            this.m_mixNewAddMaterial = newMat as Mixture;
            m_cstMaterialComposition.ClearModifiedFlag();
            m_cstParticleSize.ClearModifiedFlag();

            // Registers the property text boxes with their IDs, because with New no mixture may
            // ever have been loaded to register them.
            this.RelateControlsAndProps();
            m_bAllowChangeComponent = true;
            m_bIsLoading = false;
        }
        /// <summary>
        /// Refuses to delete a mixture that the current data operation refers to, or that the
        /// hosting project reports as in use. Otherwise it asks for confirmation, marks the mixture
        /// Deleted, removes it through the manager and notifies listeners. It then selects the item
        /// now at the same index, or the first item.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            string caption = m_CulHelper.GetString("MaterialDialog");
            string msg = null;
            if (dop != null)
            {
                if (dop.HasLongValue(m_mixEditingMaterial.MaterialID))
                {
                    msg = ResourceKey.GetFormattedString("CannotDeleteItem", cmbMixture.Text);
                    ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Medium, msg, true);
                    return;
                }
            }

            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment
                && ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.MixtureInProject(m_mixEditingMaterial.MaterialID, m_mixEditingMaterial.Name, ref msg))
            {
                ErrorReporter.ErrorReporter.ReportError(caption, ErrorLevel.Low, msg, true);
                return;
            }

            msg = m_CulHelper.GetFormattedString("DeleteMaterial", cmbMixture.Text);
            if (MessageBox.Show(msg, caption, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            m_ModifiedFlag.ModifiedFlagProperty = false;

            m_mixEditingMaterial.MaterialStatus = PersistenceStatus.Deleted;

            m_materialManager.DeleteMaterial(m_mixEditingMaterial);

            // Example: with five items, deleting index 2 leaves four items, so index 2 shows the
            // former next item. Deleting index 4 leaves four, and since 4 is not below 4, index 0
            // is selected.
            int selectedIndex = cmbMixture.SelectedIndex;

            cmbMixture.Items.Remove(cmbMixture.SelectedItem);

            if (dop != null)
            {
                Operations.DynamicListManager.DynamicListManager.GetDynamicListManagerSingleton(m_abpdpnl, dop.StepID).SourceDataListUpdateNotification(this.ToString(), dop);
            }

            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
            }

            if (cmbMixture.Items.Count == 0)
            {
                this.EmptyItemAction();
            }
            else
            {
                if (selectedIndex < cmbMixture.Items.Count)
                {
                    cmbMixture.SelectedIndex = selectedIndex;
                }
                else
                {
                    cmbMixture.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Opens material selection with the current mixture preselected. After OK the list is
        /// rebuilt from the manager and the first mixture is shown. The composition grid's
        /// pure-component source is refilled, because the selection may have changed the available
        /// materials.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            long[] selMatIDs = null;
            if (EditingComponent != null)
            {
                selMatIDs = new long[] { this.EditingComponent.MaterialID };
            }

            SelectMaterialDlg EntireMaterial = new SelectMaterialDlg(this, m_abpdpnl, dop, true, selMatIDs);
            if (true == EntireMaterial.ShowDialog())
            {
                this.InitializeMixtureComboBox();
                if (cmbMixture.Items.Count > 0)
                {
                    cmbMixture.SelectedIndex = 0;
                    this.EnableButtons();
                    this.EnabledInputFields();
                }
                else
                {
                    this.EmptyItemAction();
                }

                this.m_cstMaterialComposition.ReFillPureComponentDataSource();
            }
        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            UpdateChages(cmbMixture.Text);
        }

        /// <summary>
        /// Does nothing unless ValidateData passes. Otherwise it copies the UI into
        /// EditingComponent, saves it under Name, re-sorts the list and clears the flag. A stored
        /// density then triggers a warning dialog that the user may switch off for the rest of this
        /// dialog's life.
        /// </summary>
        private void UpdateChages(string Name)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (ValidateData())
            {
                this.EnableButtons();
                GetDataFromUI(EditingComponent);
                this.SaveMixture(Name);
                this.ResetComboItems();
                m_ModifiedFlag.ModifiedFlagProperty = false;
                MaterialBase mat = this.EditingComponent;

                //Show warning message if the material has a Density value.
                if (m_bShowWarning && mat != null && mat.Properties.ContainsKey((long)MixturePropertyID.MaterialDensity)
                    && !string.IsNullOrEmpty(mat.Properties[(long)MixturePropertyID.MaterialDensity].Value))
                {
                    string msg = ResourceKey.GetString("PredefinedMixtreDesityChanged");
                    ConfirmShowWarning warnning = new ConfirmShowWarning(ResourceKey.GetString("MaterialDialog"), msg);
                    warnning.ShowDialog();
                    m_bShowWarning = !warnning.NotShowWarning;
                }
            }
        }

        /// <summary>
        /// Checks in order: name, numeric parse, composition validity, then (only for valid
        /// compositions) particle sizes if a solid is present, temperature range in the selected
        /// unit, and density. A density of 0 or -3 is rejected; 0.8 passes. The first failure
        /// returns false after reporting.
        /// </summary>
        private bool ValidateData()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (!ValidateMixtureName())
            {
                return false;
            }

            if (!ValidateNumberTextBoxes())
            {
                return false;
            }

            if (m_cstMaterialComposition.IsInputValid())
            {
                if (m_cstMaterialComposition.HasSolidComponent && !m_cstParticleSize.ValidationUserInput())
                {
                    return false;
                }

                if (!String.IsNullOrEmpty(txbTemperatureValue.Text))
                {
                    string error = "";
                    if (!Project.ResourceDlgTempValidation(Convert.ToDouble(txbTemperatureValue.Text), cmbTemperatureUOM.Text, out error))
                    {
                        MessageBox.Show(error);
                        txbTemperatureValue.Text = "";
                        return false;
                    }
                }

                if (!string.IsNullOrEmpty(txbDensityValue.Text) && Convert.ToDouble(txbDensityValue.Text) <= 0)
                {
                    ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDialog"), ErrorLevel.High, m_CulHelper.GetString("DensityLowerThan0"), true);
                    return false;
                }

            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the four numeric boxes among the registered ones are parsed. The loop stops at the
        /// first failure, so at most one field is named in the reported message.
        /// </summary>
        private bool ValidateNumberTextBoxes()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            bool bIsValid = true;
            string error = "";
            foreach (TextBox txt in m_lstPropertyTxtBoxes)
            {
                if (txt == txbPressureValue || txt == txbCostValue || txt == this.txbDensityValue
                    || txt == this.txbTemperatureValue)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(txt.Text))
                        {
                            continue;
                        }
                        Convert.ToDouble(txt.Text);
                    }
                    catch
                    {
                        bIsValid = false;
                        error = m_CulHelper.GetString("NotDoubleValueFor");
                        string ontologyname = "";

                        if (txt.Equals(txbPressureValue))
                        {
                            ontologyname = m_CulHelper.GetString("PreMixPressureVal");
                        }
                        else if (txt.Equals(txbCostValue))
                        {
                            ontologyname = m_CulHelper.GetString("PreMixCostVal");
                        }
                        else if (txt.Equals(txbDensityValue))
                        {
                            ontologyname = m_CulHelper.GetString("PreMixDesityVal");
                        }
                        else if (txt.Equals(txbTemperatureValue))
                        {
                            ontologyname = m_CulHelper.GetString("PreMixTempVal");
                        }

                        error = error + ontologyname;
                        break;
                    }
                }
            }

            if (!bIsValid)
            {
                ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDlg"), ErrorLevel.High, error, true);
            }
            return bIsValid;
        }

        /// <summary>
        /// With nothing selected the name is accepted. The selected text must be non-empty, at most
        /// 255 characters and free of special characters. It also must not be used by another salt,
        /// nonconventional or mixture material. A new mixture clashes with any such name; an
        /// existing one only with a material other than its own Tag.
        /// </summary>
        private bool ValidateMixtureName()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            bool bNameInvalid = false;
            ComboBoxItem item = cmbMixture.SelectedItem as ComboBoxItem;
            if (item != null)
            {
                string strError = "";

                // Empty, length and special-character checks use the combo text, while the
                // duplicate scan below compares the item's Content.
                string name = cmbMixture.Text;
                if (string.IsNullOrEmpty(name))
                {
                    ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDialog"),
                        ErrorLevel.High, m_CulHelper.GetString("MixNameEmpty"), true);
                    return false;
                }

                if (name.Length > 255)
                {
                    string dialog = ResourceKey.GetString("MaterialDialog");
                    string errorMsg = ResourceKey.GetFormattedString("MaterialLength", 255);
                    ErrorReporter.ErrorReporter.ReportError(dialog, ErrorLevel.Medium, errorMsg, true);
                    this.btnRename.Focus();
                    return false;
                }

                if (Project.HasSpecialCharacters(ref name, out strError))
                {
                    ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDialog"),
                        ErrorLevel.High, strError, true);
                    this.btnRename.Focus();
                    return false;
                }

                foreach (KeyValuePair<long, MaterialBase> pair in m_materialManager.Materials)
                {
                    if (pair.Value.MaterialTypeID == (int)MaterialTypeClassID.Salt
                        || pair.Value.MaterialTypeID == (int)MaterialTypeClassID.Nonconventional
                        || pair.Value.MaterialTypeID == (int)MaterialTypeClassID.Mixture)
                    {
                        if (pair.Value.Name == item.Content.ToString())
                        {
                            if (m_bIsNew)
                            {
                                bNameInvalid = true;
                                ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDialog"), ErrorLevel.High, m_CulHelper.GetString("DuplicateMaterialName"), true);
                                this.btnRename.Focus();
                                break;
                            }
                            else if (cmbMixture.SelectedItem == null)
                            {
                                bNameInvalid = true;
                                ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDialog"), ErrorLevel.High, m_CulHelper.GetString("DuplicateMaterialName"), true);
                                this.btnRename.Focus();
                                break;
                            }
                            else if (!(cmbMixture.SelectedItem is ComboBoxItem)
                                || (cmbMixture.SelectedItem as ComboBoxItem).Tag == null)
                            {
                                bNameInvalid = true;
                                ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDialog"), ErrorLevel.High, m_CulHelper.GetString("DuplicateMaterialName"), true);
                                this.btnRename.Focus();
                                break;
                            }
                            else if (pair.Value != (cmbMixture.SelectedItem as ComboBoxItem).Tag as Mixture)
                            {
                                bNameInvalid = true;
                                ErrorReporter.ErrorReporter.ReportError(m_CulHelper.GetString("MaterialDialog"), ErrorLevel.High, m_CulHelper.GetString("DuplicateMaterialName"), true);
                                this.btnRename.Focus();
                                break;
                            }
                        }
                    }
                }
            }

            return !bNameInvalid;
        }

        /// <summary>
        /// Sorts the items by their displayed names with SortHelper.Compare and re-adds them. The
        /// guard stops the clear and re-add from reloading the mixture. The previous selection is
        /// then restored and the list unlocked.
        /// </summary>
        private void ResetComboItems()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_bAllowChangeComponent = false;
            ComboBoxItem selectItem = cmbMixture.SelectedItem as ComboBoxItem;
            //sorting
            List<ComboBoxItem> lstItems = new List<ComboBoxItem>();
            foreach (ComboBoxItem item in cmbMixture.Items)
            {
                lstItems.Add(item);
            }

            lstItems.Sort(delegate(ComboBoxItem x, ComboBoxItem y)
            {
                return SortHelper.Compare(x.Content as string, y.Content as string);
            }
              );
            cmbMixture.Items.Clear();

            foreach (ComboBoxItem item in lstItems)
            {
                cmbMixture.Items.Add(item);
            }

            cmbMixture.SelectedItem = selectItem;
            m_bAllowChangeComponent = true;
            cmbMixture.IsEnabled = true;
        }

        /// <summary>
        /// A cancelled prompt returns the old name, which compares equal, so nothing changes. For a
        /// new mixture only the display text changes, because its name is taken from the item at
        /// save. For an existing one the rename also raises the flag and sets m_bIsRename so saving
        /// sends the rename notification.
        /// </summary>
        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_bAllowChangeComponent = false;
            string oldName = (cmbMixture.SelectedItem as ComboBoxItem).Content.ToString();
            string newName = GetMaterialNameFromRenameDlg(oldName, false);

            if (newName.CompareTo(oldName) != 0)
            {
                if (m_bIsNew)
                {
                    (cmbMixture.SelectedItem as ComboBoxItem).Content = newName;
                }
                else
                {
                    (cmbMixture.SelectedItem as ComboBoxItem).Content = newName;
                    m_ModifiedFlag.ModifiedFlagProperty = true;
                    m_bIsRename = true;
                }
            }

            m_bAllowChangeComponent = true;
        }

        /// <summary>
        /// Shows the name prompt with a duplicate-check delegate. For New, a name is checked
        /// against all mixtures. For Rename, EditingComponent is excluded, so keeping its own name
        /// is no clash. HelpTopicID is set before the prompt opens. If the prompt is not confirmed,
        /// oldName is returned.
        /// </summary>
        private string GetMaterialNameFromRenameDlg(string oldName, bool isNew)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            string message = "";
            string title = "";
            FindExistedItem finder = null;
            if (isNew)
            {
                title = m_CulHelper.GetString("EnterNewMixtureNameTitle");
                message = m_CulHelper.GetString("EnterNewMixtureName");
                finder = new FindExistedItem(
                   delegate(string newName)
                   {
                       return m_materialManager.IsNameDuplicated(newName, null, (int)MaterialTypeClassID.Mixture, true);
                   }
                    );
                this.HelpTopicID = "164";
            }
            else
            {
                title = m_CulHelper.GetString("RenameMixtureTitle");
                message = m_CulHelper.GetFormattedString("RenameMixtureMessage", oldName);

                finder = new FindExistedItem(
                    delegate(string newName)
                    {
                        return m_materialManager.IsNameDuplicated(newName, EditingComponent, true);
                    }
                );
                this.HelpTopicID = "20";
            }

            RenameEquipmentDlg rename = new RenameEquipmentDlg(this, oldName, message, title, m_CulHelper);
            rename.FindExistedItem = finder;
            rename.DuplicateInputMessage = "DuplicateMaterialName";
            rename.NULLInputMessage = "EnterNewMixtureNameState";

            if (true == rename.ShowDialog())
            {
                return rename.EquipmentName;
            }

            return oldName;
        }

        /// <summary>
        /// Revert on a new mixture removes its item and selects another, or locks the empty dialog.
        /// On an existing mixture it reloads the stored values, grids and name, undoing any unsaved
        /// rename.
        /// </summary>
        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_bIsNew)
            {
                int selectIndex = cmbMixture.SelectedIndex;
                int nextIndex = 0;
                // New items are appended, so the selected item is normally the last one and
                // nextIndex stays 0, the first mixture.
                if (cmbMixture.SelectedIndex != cmbMixture.Items.Count - 1)
                {
                    nextIndex = cmbMixture.SelectedIndex + 1;
                }
                m_bAllowChangeComponent = false;
                cmbMixture.Items.RemoveAt(selectIndex);
                m_bIsNew = false;
                m_bAllowChangeComponent = true;
                if (cmbMixture.Items.Count == 0)
                {
                    this.EmptyItemAction();
                    this.btnNew.IsEnabled = true;
                }
                else
                {
                    m_ModifiedFlag.ModifiedFlagProperty = false;
                    cmbMixture.SelectedIndex = nextIndex;
                    this.EnableButtons();
                    cmbMixture.IsEnabled = true;
                }
            }
            else
            {
                ClearTextBoxAndComboBox();
                ClearCustomGrids();
                m_cstParticleSize.ClearModifiedFlag();
                m_cstMaterialComposition.ClearModifiedFlag();
                (cmbMixture.SelectedItem as ComboBoxItem).Content = EditingComponent.Name;
                m_bIsRename = false;
                FillParticleSizeDistributionGrid();
                FillMixtureCompositionGrid();
                UpdateTextBoxAndComboBox();
                m_ModifiedFlag.ModifiedFlagProperty = false;
            }
        }

        /// <summary>
        /// Rebuilds the list after an outside import, keeping the displayed name of the edited
        /// mixture, including an unsaved rename. A still-unsaved new mixture is kept as well. The
        /// item with the old text is reselected, or the first item if that text is gone. The guard
        /// is lifted before that fallback, so only the fallback reloads a mixture.
        /// </summary>
        private void MixtureUpdateOutsideHandler()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.m_bAllowChangeComponent = false;
            string selectName = cmbMixture.Text;
            this.cmbMixture.Items.Clear();

            List<MaterialBase> materials = m_materialManager.GetMaterialList((int)MaterialMainType.Mixture);

            if (materials == null)
            {
                materials = new List<MaterialBase>();
            }

            if (m_bIsNew && EditingComponent != null)
            {
                materials.Add(EditingComponent);
                // The new mixture's Name takes the displayed text, so the rebuilt item and a later
                // save agree.
                EditingComponent.Name = selectName;
            }
            foreach (MaterialBase mat in materials)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = mat;
                if (EditingComponent != null
                    && EditingComponent.MaterialID == mat.MaterialID)
                {
                    item.Content = selectName;
                }
                else
                {
                    item.Content = mat.Name;
                }
                cmbMixture.Items.Add(item);
            }
            DialogHelper.SetSelectedItem(cmbMixture, selectName);
            this.m_bAllowChangeComponent = true;
            if (cmbMixture.SelectedItem == null)
            {
                if (cmbMixture.Items.Count > 0)
                {
                    cmbMixture.SelectedItem = cmbMixture.Items[0];
                }
            }
        }

        private void FillMixtureCompositionGrid()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            // The composition grid shows the editing mixture's stored components.
            m_cstMaterialComposition.UpdateView(m_mixEditingMaterial.Composition);
        }

        /// <summary>
        /// Copies each stored interval into grid rows by position: lower limit, upper limit, mass
        /// fraction and sieve assay in columns 1 to 4, leaving column 0 alone. The grid table must
        /// have at least as many rows as stored intervals. Only the first interval's unit selects
        /// the grid's unit.
        /// </summary>
        private void FillParticleSizeDistributionGrid()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            m_cstParticleSize.StartInitialization();

            int index = 0;
            foreach (KeyValuePair<double, SizeDistributionData> item in m_mixEditingMaterial.ParticleSizeDistribution)
            {
                m_cstParticleSize.PaticleSizeDistributionDataTable.Rows[index][1] = item.Value.LowerLimit.ToString();
                m_cstParticleSize.PaticleSizeDistributionDataTable.Rows[index][2] = item.Value.UpperLimit.ToString();
                m_cstParticleSize.PaticleSizeDistributionDataTable.Rows[index][3] = item.Value.MassFraction.ToString();
                m_cstParticleSize.PaticleSizeDistributionDataTable.Rows[index][4] = item.Value.SieveAssay.ToString();

                if (index == 0)
                {
                    foreach (ComboBoxItem boxItem in m_cstParticleSize.cmbUOM.Items)
                    {
                        if (boxItem.Content.ToString() == item.Value.IntervalUOM)
                        {
                            m_cstParticleSize.cmbUOM.SelectedItem = boxItem;
                        }
                    }
                }

                index++;
            }

            m_cstParticleSize.EndInitialization();
        }
        /// <summary>
        /// Adds every unit listed for UOMName. The item equal to the project's preferred unit
        /// becomes the default, so a combo box gets no default when the preferred unit is not in
        /// its list.
        /// </summary>
        private void FillUOMComboBox(string UOMName, ComboBox targetComboBox)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            List<string> uom_List = DialogHelper.LoadUOMList(m_abpdpnl, m_prjOwner.StepIDCurrent, UOMName);

            string defaultUOM = DialogHelper.LoadPreferUOM(UOMName, m_prjOwner.Path, m_prjOwner.FileName);
            foreach (string item in uom_List)
            {
                ComboBoxItem itemWPF = new ComboBoxItem();
                itemWPF.Content = item;
                targetComboBox.Items.Add(itemWPF);
                if (defaultUOM == item)
                {
                    m_dcComboBoxesDefaultUOMPair.Add(targetComboBox, itemWPF);
                }
            }
        }
        #region private methods
        /// <summary>
        /// Fills the fields from EditingComponent. Density keeps its unit on the same property,
        /// while temperature, pressure and cost keep their units in separate UOM properties.
        /// </summary>
        private void UpdateTextBoxAndComboBox()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            SetValueToTextBox(this.txbAlais, (long)MixturePropertyID.MaterialAlias);
            SetValueToTextBox(this.txbCompanyCode, (long)MixturePropertyID.MaterialCompanyCode);
            SetValueToTextBox(this.txbMSDSCode, (long)MixturePropertyID.MaterialMSDSCode);
            SetValueToTextBox(this.txbSAPCode, (long)MixturePropertyID.MaterialSAPCode);
            SetValueToTextBox(this.txbClass, (long)MixturePropertyID.MaterialClass);
            SetValueToTextBox(this.txbDataSource, (long)MixturePropertyID.MaterialDataSource);
            SetValueToTextBox(this.txbDescription, (long)MixturePropertyID.MaterialDescription);
            SetValueToTextBox(this.txbSafetyNote, (long)MixturePropertyID.MaterialSafetyNote);
            SetValueToTextBox(this.txbWhoEntered, (long)MixturePropertyID.MaterialWhoEntered);

            this.cmbActiveIngredient.SelectedItem = this.EditingComponent.ActiveIngredient;

            SetValueUOMToTextBox(txbDensityValue, cmbDensityUOM, (long)MixturePropertyID.MaterialDensity);
            SetValueUOMToTextBoxComboBox(txbTemperatureValue, (long)MixturePropertyID.MaterialTemperature, cmbTemperatureUOM, (long)MixturePropertyID.MaterialTemperatureUOM);
            SetValueUOMToTextBoxComboBox(txbPressureValue, (long)MixturePropertyID.MaterialPressure, cmbPressureUOM, (long)MixturePropertyID.MaterialPressureUOM);
            SetValueUOMToTextBoxComboBox(txbCostValue, (long)MixturePropertyID.MaterialCost, cmbCostUOM, (long)MixturePropertyID.MaterialCostUOM);
        }
        /// <summary>
        /// Registers the same text boxes and IDs that UpdateTextBoxAndComboBox registers, without
        /// reading any values.
        /// </summary>
        private void RelateControlsAndProps()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            AddControlIntoCtrlList(txbAlais, (long)MixturePropertyID.MaterialAlias);
            AddControlIntoCtrlList(txbCompanyCode, (long)MixturePropertyID.MaterialCompanyCode);
            AddControlIntoCtrlList(txbMSDSCode, (long)MixturePropertyID.MaterialMSDSCode);
            AddControlIntoCtrlList(txbSAPCode, (long)MixturePropertyID.MaterialSAPCode);
            AddControlIntoCtrlList(txbClass, (long)MixturePropertyID.MaterialClass);
            AddControlIntoCtrlList(txbDataSource, (long)MixturePropertyID.MaterialDataSource);
            AddControlIntoCtrlList(txbDescription, (long)MixturePropertyID.MaterialDescription);
            AddControlIntoCtrlList(txbSafetyNote, (long)MixturePropertyID.MaterialSafetyNote);
            AddControlIntoCtrlList(txbWhoEntered, (long)MixturePropertyID.MaterialWhoEntered);

            AddControlIntoCtrlList(this.txbDensityValue, (long)MixturePropertyID.MaterialDensity);
            AddControlIntoCtrlList(this.txbTemperatureValue, (long)MixturePropertyID.MaterialTemperature);
            AddControlIntoCtrlList(this.txbPressureValue, (long)MixturePropertyID.MaterialPressure);
            AddControlIntoCtrlList(this.txbCostValue, (long)MixturePropertyID.MaterialCost);
        }

        /// <summary>
        /// Resets every field and sets each unit back to its project default. Callers wrap this in
        /// the loading guard or clear the flag afterwards, because these changes raise the change
        /// events.
        /// </summary>
        private void ClearTextBoxAndComboBox()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.txbTemperatureValue.Text = string.Empty;
            cmbTemperatureUOM.SelectedItem = m_dcComboBoxesDefaultUOMPair[cmbTemperatureUOM];
            this.txbCompanyCode.Text = string.Empty;
            this.txbClass.Text = string.Empty;
            this.txbCostValue.Text = string.Empty;
            cmbCostUOM.SelectedItem = m_dcComboBoxesDefaultUOMPair[cmbCostUOM];
            this.txbPressureValue.Text = string.Empty;
            cmbPressureUOM.SelectedItem = m_dcComboBoxesDefaultUOMPair[cmbPressureUOM];
            this.txbDensityValue.Text = string.Empty;
            cmbDensityUOM.SelectedItem = m_dcComboBoxesDefaultUOMPair[cmbDensityUOM];
            this.cmbActiveIngredient.SelectedIndex = -1;
            txbAlais.Text = string.Empty;
            txbClass.Text = string.Empty;
            txbDataSource.Text = string.Empty;
            txbDescription.Text = string.Empty;
            txbMSDSCode.Text = string.Empty;
            txbSafetyNote.Text = string.Empty;
            txbSAPCode.Text = string.Empty;
            txbWhoEntered.Text = string.Empty;

        }
        /// <summary>
        /// Empties both child grids; callers clear their modified flags separately.
        /// </summary>
        private void ClearCustomGrids()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            this.m_cstMaterialComposition.ClearContent();
            this.m_cstParticleSize.ClearContent();
        }
        /// <summary>
        /// Registers the box before anything else, so it is saved even when the mixture lacks the
        /// property. A missing or null property leaves the text as it was, which callers have
        /// already cleared.
        /// </summary>
        private void SetValueToTextBox(TextBox textbox, long propertyID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            AddControlIntoCtrlList(textbox, propertyID);
            if (EditingComponent != null && EditingComponent.Properties.ContainsKey(propertyID))
            {
                if (EditingComponent.Properties[propertyID] != null)
                {
                    textbox.Text = EditingComponent.Properties[propertyID].Value;
                }
            }
        }
        /// <summary>
        /// Density form: the value and its unit come from the same property.
        /// </summary>
        private void SetValueUOMToTextBox(TextBox txbValue, ComboBox cmbUOM, long propertyID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            AddControlIntoCtrlList(txbValue, propertyID);
            if (EditingComponent != null && EditingComponent.Properties.ContainsKey(propertyID))
            {
                if (EditingComponent.Properties[propertyID] != null)
                {
                    txbValue.Text = EditingComponent.Properties[propertyID].Value;
                    SetValueToComboBox(cmbUOM, EditingComponent.Properties[propertyID].UOM);
                }
            }
        }
        /// <summary>
        /// Temperature, pressure and cost form. The unit comes from a separate property ID, and
        /// both are set only when the value is non-empty; otherwise the default unit stays.
        /// </summary>
        private void SetValueUOMToTextBoxComboBox(TextBox txbValue, long valuePropertyID, ComboBox cmbUOM, long UOMPropertyID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            AddControlIntoCtrlList(txbValue, valuePropertyID);
            if (EditingComponent != null
                && EditingComponent.Properties.ContainsKey(valuePropertyID)
                && EditingComponent.Properties[valuePropertyID] != null
                && !string.IsNullOrEmpty(EditingComponent.Properties[valuePropertyID].Value))
            {
                SetValueToTextBox(txbValue, valuePropertyID);
                SetValueToComboBox(cmbUOM, UOMPropertyID);
            }
        }
        /// <summary>
        /// Reads the unit text from a property's Value and passes it to the string overload.
        /// </summary>
        private void SetValueToComboBox(ComboBox comboBox, long propertyID)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (EditingComponent != null && EditingComponent.Properties.ContainsKey(propertyID))
            {
                if (EditingComponent.Properties[propertyID] != null)
                {
                    SetValueToComboBox(comboBox, EditingComponent.Properties[propertyID].Value);
                }
            }
        }
        /// <summary>
        /// An empty value leaves the combo box on its current, usually default, unit.
        /// </summary>
        private void SetValueToComboBox(ComboBox comboBox, string value)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (string.IsNullOrEmpty(value))
                return;
            comboBox.Text = value;
        }
        /// <summary>
        /// Reports whether the fields differ from the stored mixture. Each registered box is
        /// compared with its property, and a box without a property counts only if it is non-empty.
        /// Density compares both value and unit. The three separate unit properties are checked
        /// through IsUOMPropertyChanged.
        /// </summary>
        private bool IsPropertiesChanged()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            long propId = -1;
            foreach (TextBox txt in m_lstPropertyTxtBoxes)
            {
                propId = Convert.ToInt64(txt.Tag);
                if (m_mixEditingMaterial.Properties.ContainsKey(propId))
                {
                    if (m_mixEditingMaterial.Properties[propId].Value != txt.Text)
                    {
                        return true;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(txt.Text))
                    {
                        return true;
                    }
                }
            }
            if (m_mixEditingMaterial.Properties.ContainsKey((long)MixturePropertyID.MaterialDensity))
            {
                if (txbDensityValue.Text != m_mixEditingMaterial.Properties[(long)MixturePropertyID.MaterialDensity].Value
                    || cmbDensityUOM.Text != m_mixEditingMaterial.Properties[(long)MixturePropertyID.MaterialDensity].UOM)
                {
                    return true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(txbDensityValue.Text))
                {
                    return true;
                }
            }
            if (IsUOMPropertyChanged((long)MixturePropertyID.MaterialTemperatureUOM, cmbTemperatureUOM, txbTemperatureValue)
                || IsUOMPropertyChanged((long)MixturePropertyID.MaterialPressureUOM, cmbPressureUOM, txbPressureValue)
                || IsUOMPropertyChanged((long)MixturePropertyID.MaterialCostUOM, cmbCostUOM, txbCostValue))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Relies on each UOM property ID being one more than its value ID, the same pairing
        /// GetDataFromUI uses with id + 1. If the UOM property exists, any different combo text is
        /// a change. If neither the value nor the unit property exists, only non-empty value text
        /// is a change.
        /// </summary>
        private bool IsUOMPropertyChanged(long propId, ComboBox combo, TextBox txt)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (m_mixEditingMaterial.Properties.ContainsKey(propId))
            {
                if (combo.Text != m_mixEditingMaterial.Properties[propId].Value)
                {
                    return true;
                }
            }
            else
            {
                if (m_mixEditingMaterial.Properties.ContainsKey(propId - 1) && !string.IsNullOrEmpty(txt.Text))
                {
                    if (m_mixEditingMaterial.Properties[propId].Value == combo.Text)
                    {
                        return true;
                    }
                }
                else if (!m_mixEditingMaterial.Properties.ContainsKey(propId - 1) && string.IsNullOrEmpty(txt.Text))
                {
                    //keep in init state
                }
                else if (!m_mixEditingMaterial.Properties.ContainsKey(propId - 1))
                {
                    if (!string.IsNullOrEmpty(txt.Text))
                    { return true; }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Copies every registered box into mix. On an existing mixture an empty box marks its
        /// property Deleted, and the actual common properties are also blanked, along with the
        /// paired unit for temperature, pressure and cost. A non-empty box is written through
        /// BuildMaterialProperty, with its unit written the same way or, for density, on the same
        /// property.
        /// </summary>
        private void GetDataFromUI(Mixture mix)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            /////////////////props begin
            foreach (TextBox txt in m_lstPropertyTxtBoxes)
            {
                if (string.IsNullOrEmpty(txt.Text))
                {
                    if (!m_bIsNew)
                    {
                        //remove the property
                        long id = Convert.ToInt64(txt.Tag);
                        if (EditingComponent.Properties.ContainsKey(id))
                        {
                            EditingComponent.Properties[id].PropertyStatus = PersistenceStatus.Deleted;

                            if (m_materialManager.IsActualCommonProperty(id))
                            {
                                if (id == (long)MixturePropertyID.MaterialTemperature
                                    || id == (long)MixturePropertyID.MaterialPressure
                                    || id == (long)MixturePropertyID.MaterialCost)
                                {
                                    // The paired unit property at id + 1 must exist whenever
                                    // temperature, pressure or cost does.
                                    EditingComponent.Properties[id + 1].Value = "";
                                    EditingComponent.Properties[id + 1].PropertyStatus = PersistenceStatus.Deleted;
                                }

                                EditingComponent.Properties[id].Value = "";
                                EditingComponent.Properties[id].PropertyStatus = PersistenceStatus.Deleted;
                            }
                        }
                    }
                }
                else
                {
                    string val = txt.Text;
                    long id = Convert.ToInt64(txt.Tag);
                    BuildMaterialProperty(id, val, mix);
                    if (id == (long)MixturePropertyID.MaterialCost)
                    {
                        BuildMaterialProperty(id + 1, cmbCostUOM.Text, mix);
                    }
                    else if (id == (long)MixturePropertyID.MaterialTemperature)
                    {
                        BuildMaterialProperty(id + 1, cmbTemperatureUOM.Text, mix);
                    }
                    else if (id == (long)MixturePropertyID.MaterialPressure)
                    {
                        BuildMaterialProperty(id + 1, cmbPressureUOM.Text, mix);
                    }
                    else if (id == (long)MixturePropertyID.MaterialDensity)
                    {
                        mix.Properties[id].UOM = cmbDensityUOM.Text;
                    }
                }
            }
            /////////////////props end

            //build active ingredient
            string AID = null;
            // The active ingredient is saved as the component's MaterialID in text form. With none
            // chosen, AID stays null and an existing property is marked Deleted.
            if (activeIngredient != null)
            {
                AID = activeIngredient.MaterialID.ToString();
            }

            BuildMaterialProperty((long)MixturePropertyID.ActiveIngredient, AID, mix);

            // The composition is written first, because the phase scan below reads it from
            // EditingComponent.
            GetDataFromCompositionGrid();
            // Example: phases Liquid, Liquid give one phase, "Liquid". Liquid, Solid give none,
            // and isSolid turns true. An empty composition counts as single-phase with an empty
            // name.
            bool b_singlePhase = true;
            string singlePhaseName = "";
            bool isSolid = false;
            foreach (Component item in EditingComponent.Composition)
            {
                // GetCompositions gives the phase as "Gas", "Liquid" or "Solid".
                if (item.Phase == "Solid")
                {
                    isSolid = true;
                }
                if (string.IsNullOrEmpty(singlePhaseName))
                {
                    singlePhaseName = item.Phase;
                }

                if (!string.IsNullOrEmpty(singlePhaseName) && singlePhaseName != item.Phase)
                {
                    b_singlePhase = false;
                }
            }

            // A single phase is stored or updated in SinglePhaseType. A mixed composition marks an
            // existing SinglePhaseType property Deleted.
            if (b_singlePhase)
            {
                if (!EditingComponent.Properties.ContainsKey((long)MixturePropertyID.SinglePhaseType))
                {
                    MaterialProperty pro = new MaterialProperty();
                    pro.PropertyType = m_materialManager.TypeMaterialProperties[(long)MixturePropertyID.SinglePhaseType];
                    pro.PropertyStatus = PersistenceStatus.New;
                    pro.Value = singlePhaseName;
                    EditingComponent.Properties.Add((long)MixturePropertyID.SinglePhaseType, pro);
                }
                else if (EditingComponent.Properties[(long)MixturePropertyID.SinglePhaseType].Value != singlePhaseName)
                {
                    EditingComponent.Properties[(long)MixturePropertyID.SinglePhaseType].Value = singlePhaseName;
                    EditingComponent.Properties[(long)MixturePropertyID.SinglePhaseType].PropertyStatus = PersistenceStatus.Updated;
                }
            }
            else
            {
                if (EditingComponent.Properties.ContainsKey((long)MixturePropertyID.SinglePhaseType))
                {
                    EditingComponent.Properties[(long)MixturePropertyID.SinglePhaseType].PropertyStatus = PersistenceStatus.Deleted;
                }
            }
            // end of cal Single phase

            if (isSolid)
            {
                GetDataFromParticleSizeDistributionGrid();
            }
            else
            {
                EditingComponent.ParticleSizeDistribution.Clear();
            }
        }

        /// <summary>
        /// Rebuilds the distribution from grid rows in order, keyed by lower limit, using the
        /// grid's current unit and the localized solid-phase name. The first row with any empty
        /// cell ends the scan, so rows after it are ignored.
        /// </summary>
        private void GetDataFromParticleSizeDistributionGrid()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            EditingComponent.ParticleSizeDistribution.Clear();
            foreach (DataRow row in this.m_cstParticleSize.PaticleSizeDistributionDataTable.Rows)
            {
                if (this.IsEmpty(row[0]) || this.IsEmpty(row[1]) || this.IsEmpty(row[2])
                    || this.IsEmpty(row[3]) || this.IsEmpty(row[4]))
                {
                    return;
                }

                SizeDistributionData data = new SizeDistributionData();
                data.LowerLimit = Convert.ToDouble(row[1]);
                data.UpperLimit = Convert.ToDouble(row[2]);
                data.MassFraction = Convert.ToDouble(row[3]);
                data.SieveAssay = Convert.ToDouble(row[4]);
                data.IntervalUOM = m_cstParticleSize.UsingUOM;
                data.Phase = this.m_CulHelper.GetString("SolidPhase");
                EditingComponent.ParticleSizeDistribution.Add(data.LowerLimit, data);
            }
        }
        /// <summary>
        /// Replaces the stored composition with the grid's current list; a null list leaves it
        /// empty.
        /// </summary>
        private void GetDataFromCompositionGrid()
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            EditingComponent.Composition.Clear();
            List<Component> CompositionList = this.m_cstMaterialComposition.GetCompositions();
            if (CompositionList != null)
            {
                foreach (Component comp in CompositionList)
                {
                    EditingComponent.Composition.Add(comp);
                }
            }
        }

        /// <summary>
        /// Updates or creates one property. An existing property gets New or Updated depending on
        /// m_bIsNew, and Deleted when val is null or empty. A missing property is created as New
        /// with its type looked up by ID, which must exist in TypeMaterialProperties.
        /// </summary>
        private void BuildMaterialProperty(long propId, string val, Mixture mix)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (mix.Properties.ContainsKey(propId))
            {
                mix.Properties[propId].Value = val;
                if (m_bIsNew)
                {
                    mix.Properties[propId].PropertyStatus = PersistenceStatus.New;
                }
                else
                {
                    mix.Properties[propId].PropertyStatus = PersistenceStatus.Updated;
                }

                if (val == null || string.IsNullOrEmpty(val))
                {
                    mix.Properties[propId].PropertyStatus = PersistenceStatus.Deleted;
                }
            }
            else
            {
                MaterialProperty Property = new MaterialProperty();
                Property.PropertyStatus = PersistenceStatus.New;
                Property.PropertyType = m_materialManager.TypeMaterialProperties[propId];
                Property.Value = val;
                mix.Properties.Add(propId, Property);
            }
        }
        /// <summary>
        /// DBNull cells also count as empty, because DBNull's ToString returns an empty string.
        /// </summary>
        private bool IsEmpty(object obj)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            return (obj == null || string.IsNullOrEmpty(obj.ToString()));
        }

        /// <summary>
        /// The ID is stored as a boxed long in Tag and read back with Convert.ToInt64 when saving
        /// or comparing.
        /// </summary>
        private void AddControlIntoCtrlList(TextBox txt, long propId)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            txt.Tag = propId;  // keep property id in UI control tag
            if (!m_lstPropertyTxtBoxes.Contains(txt))
            {
                m_lstPropertyTxtBoxes.Add(txt);
            }
        }

        /// <summary>
        /// A new mixture gets its name and is added to the manager's Materials under its ID; an
        /// existing one is just renamed. UpdateDBData then writes the changes, and listeners and
        /// the hosting project are notified. A pending rename is reported using the existing
        /// mixture's ID and name.
        /// </summary>
        private void SaveMixture(string Name)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            if (m_bIsNew && this.EditingComponent.MaterialStatus == PersistenceStatus.New)
            {
                ((MaterialBase)m_mixNewAddMaterial).Name = Name;
                m_materialManager.Materials.Add(m_mixNewAddMaterial.MaterialID, m_mixNewAddMaterial);
            }
            else
            {
                m_mixEditingMaterial.Name = Name;
            }
            m_materialManager.UpdateDBData();

            if (dop != null)
            {
                Operations.DynamicListManager.DynamicListManager.GetDynamicListManagerSingleton(m_abpdpnl, dop.StepID).SourceDataListUpdateNotification(this.ToString(), dop);
            }

            if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                if (m_bIsRename)
                {
                    ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyRenameMixtureInProject(m_mixEditingMaterial.MaterialID, m_mixEditingMaterial.Name);
                    m_bIsRename = false ;
                }
            }

            // After a new mixture is saved, it becomes the editing mixture and m_bIsNew is
            // cleared, so EditingComponent keeps returning the same object.
            if (m_bIsNew)
            {
                m_mixNewAddMaterial.MaterialStatus = PersistenceStatus.Processed;
                m_mixEditingMaterial = m_mixNewAddMaterial;
                m_bIsNew = false;
            }
            else
            {
                m_mixEditingMaterial.MaterialStatus = PersistenceStatus.Processed;
            }
            return;
        }

        /// <summary>
        /// Returns true for empty text, for text that does not parse, or for a blank unit
        /// selection. The last two report an error and move focus to the offending control.
        /// </summary>
        private bool IsErrorValue(TextBox txbValue, ComboBox cmbUOM, string resourceKey)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            if (string.IsNullOrEmpty(txbValue.Text))
                return true;
            bool bIsError = false;
            string msg = string.Empty;

            if (!IsDouble(txbValue.Text))
            {
                msg = m_CultureHelper.GetString("NotDoubleValue");
                ErrorReporter.ErrorReporter.ReportError("MaterialDialog", ErrorLevel.Medium, msg, true);
                bIsError = true;
                txbValue.Focus();
            }
            else if (string.IsNullOrEmpty((cmbUOM.SelectedItem as ComboBoxItem).Content.ToString()))
            {
                msg = m_CultureHelper.GetString(resourceKey);
                ErrorReporter.ErrorReporter.ReportError("MaterialDialog", ErrorLevel.Medium, msg, true);
                bIsError = true;
                cmbUOM.Focus();
            }

            return bIsError;
        }

        private bool IsDouble(string value)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
            bool bIsDouble = false;

            try
            {
                Convert.ToDouble(value);
                bIsDouble = true;
            }
            catch
            {
                bIsDouble = false;
            }

            return bIsDouble;
        }
        #endregion private methods

        #region properties

        /// <summary>
        /// Get the editing Mixture.
        /// </summary>
        public Mixture EditingComponent
        {
            // Chooses by m_bIsNew between the unsaved new mixture and the stored one, so callers
            // never test that flag themselves.
            get
            {
                if (m_bIsNew)
                {
                    return m_mixNewAddMaterial;
                }
                else
                {
                    return m_mixEditingMaterial;
                }
            }
            // Assignment goes to whichever field the getter would read at that moment.
            set
            {
                if (m_bIsNew)
                {
                    m_mixNewAddMaterial = value;
                }
                else
                {
                    m_mixEditingMaterial = value;
                }
            }
        }

        /// <summary>
        /// Set by GetMaterialNameFromRenameDlg before the name prompt opens: "164" for New and "20"
        /// for Rename.
        /// </summary>
        public string HelpTopicID { get; set; }

        #endregion properties

    }
}
