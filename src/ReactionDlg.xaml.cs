/*
 * Provides a window for browsing, creating, renaming, editing, reverting, applying and deleting a
 * project's reaction data sets, and for editing the ordered reactions inside the selected set.
 * Picking a set in the combo box clears the grid and refills a DataTable (bound to the
 * Infragistics grid) from the set's reactions. It also keeps a deep clone of the set as the Revert
 * snapshot. Each grid row holds a Reaction object, and a detail control edits the active one;
 * activation events validate the detail control and write its data back into the previous row
 * before the active row moves. A shared ModifiedFlag tracks unsaved edits, and its PropertyChanged
 * event switches which buttons are enabled. Apply validates everything, copies the grid and fields
 * into the set, submits it through ReactionSetManager and notifies listeners.
 */
namespace BelneLia.BatchPlus.ResourceDialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Diagnostics;
    using System.Reflection;

    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.DataPresenter.Events;

    using BelneLia.BatchPlus.ApplicationABPD;
    using BelneLia.BatchPlus.Types;
    using BelneLia.BatchPlus.Operations.DynamicListManager;
    using BelneLia.BatchPlus.ErrorReporter;

    /// <summary>
    /// This is main dialog of managing Reaction.
    /// </summary>
    public partial class ReactionDlg : Window, ISetNewAndRenameHelpID
    {
        /// <summary>
        /// Text: Reaction container.
        /// </summary>
        private Dictionary<string, Button> imageButtonDictionary;

        /// <summary>
        /// Text: Reaction table.
        /// </summary>
        private DataTable reactionTable;

        /// <summary>
        /// Text: Project.
        /// </summary>
        private Project project;

        /// <summary>
        /// Text: ABPD project name location.
        /// </summary>
        private Operations.Configuration.ABPDProjectNamesLocations m_abpdpnl;

        /// <summary>
        /// Text: Reaction set manager.
        /// </summary>
        private ReactionSetManager reactionSetManager;

        /// <summary>
        /// Text: Data operation.
        /// </summary>
        private DataOperation dop;

        /// <summary>
        /// Text: Reaction data reaction tool.
        /// </summary>
        private ReactionDataCopyTool copyTool;

        /// <summary>
        /// Text: Current data set.
        /// </summary>
        private ReactionDataSet currentDataSet;

        /// <summary>
        /// Text: Current data set name.
        /// </summary>
        private string currentDataSetName;

        /// <summary>
        /// Text: Copy default reaction dataset.
        /// </summary>
        private ReactionDataSet reactionDataSetClone;

        /// <summary>
        /// Text: Name factory.
        /// </summary>
        private NameFactory nameFactory;

        /// <summary>
        /// Text: New Added flag.
        /// </summary>
        private bool isNewAdded;

        /// <summary>
        /// Shared dirty flag, also handed to the detail control in the constructor so both sides
        /// mark edits on the same object. Its PropertyChanged event is routed to
        /// ReactionDetail_PropertyChanged, which picks the button state from the flag's new value.
        /// </summary>
        private ModifiedFlag modifyFlag;

        /// <summary>
        /// Text: Modify flag.
        /// </summary>
        private bool isModified;

        /// <summary>
        /// Text: Previous record flag.
        /// </summary>
        private bool isPreviousRecord;

        /// <summary>
        /// Text: Previous reaction dataset flag.
        /// </summary>
        private bool isPreviousReactionDataSet;

        /// <summary>
        /// Text: Previous record index.
        /// </summary>
        private int previousRecordIndex = -1;

        /// <summary>
        /// Text: Expanded width.
        /// </summary>
        private GridLength expandedWidth = new GridLength(300, GridUnitType.Star);

        /// <summary>
        /// Text: Collapsed width.
        /// </summary>
        private GridLength collapsedWidth = new GridLength(25);

        /// <summary>
        /// Text: Field represents sequence number.
        /// </summary>
        private const string FIELD_SEQUENCE_NUMBER = "SequenceNumber";

        /// <summary>
        /// Text: Field represents reaction name.
        /// </summary>
        private const string FIELD_REACTION_NAME = "ReactionName";

        /// <summary>
        /// Text: Field represents reaction.
        /// </summary>
        private const string FIELD_REACTION = "Reaction";

        /// <summary>
        /// Text: Expander grid row.
        /// </summary>
        private const int EXPANDER_GRIDROW = 2;

        /// <summary>
        /// Text: Expanded height.
        /// </summary>
        private const int EXPANDED_HEIGHT = 680;

        /// <summary>
        /// Text: Collapss height.
        /// </summary>
        private const int COLLAPSED_HEIGHT = 340;

        /// <summary>
        /// Coverage logger obtained in the private constructor. Every method here logs its call
        /// through it first, so it must be assigned before any other member runs.
        /// </summary>
        ABPDCodeCoverage abpdcc = null;

        /// <summary>
        /// Initializes a new instance of the ReactionDlg class.
        /// Form of reactionDataSet manager management.
        /// </summary>
        private ReactionDlg()
        {
            // Code coverage
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(this.GetType());
            // Runs before InitializeComponent, so even the constructor's own call is logged
            // through the logger just obtained.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Must come before IntialControls and RegisterEvents, which both reach named controls
            // such as the buttons, the combo boxes and the grid.
            this.InitializeComponent();

            // Fills the button images and the three reaction type items before RegisterEvents
            // attaches the combo handlers, so adding these items runs no handler of this dialog.
            this.IntialControls();
            // Created before RegisterEvents, which subscribes to its PropertyChanged event. It is
            // also needed by the public constructor when it initializes the detail control.
            this.modifyFlag = new ModifiedFlag();

            // Every UI and grid handler is attached here in code. Any control event raised before
            // this line is not seen by the dialog.
            this.RegisterEvents();

            // Both the name factory and the copy tool are process-wide singletons. They are shared
            // with other dialogs rather than owned by this one.
            this.nameFactory = NameFactory.GetNameFactorySingleton();
            this.copyTool = ReactionDataCopyTool.GetSingleton();

            // Keeps the new window above the others while it opens. Form_Loaded clears it again
            // once loading has finished.
            this.Topmost = true;
        }

        /// <summary>
        /// Initializes a new instance of the ReactionDlg class.
        /// Constructor with parameter.
        /// </summary>
        /// <param name="owner">Text: Owner.</param>
        /// <param name="reactionDataSetID">Text: Reaction data set ID.</param>
        /// <param name="dop">Text: Data operation.</param>
        /// <param name="location">Text: ABPD Project Names Locations</param>
        public ReactionDlg(Window owner, long reactionDataSetID, DataOperation dop, Operations.Configuration.ABPDProjectNamesLocations location)
            : this()
        {
            // Code coverage
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Setting the owner ties the window to its parent; the DataOperation kept next may be
            // null, and CanbeDeleted and NotifyChange check for that.
            this.Owner = owner;
            this.dop = dop;

            // The project is resolved from the names/locations object, which is also kept in
            // m_abpdpnl. That field later supplies the folder for the reaction text file and the
            // key for the dynamic list manager.
            this.project = Project.GetProject(location);
            m_abpdpnl = location;
            this.reactionSetManager = this.project.ReactionSetManager;
            // Reloads every reaction data set from the project before the combo list is built from
            // AllReactionDataSet.
            this.reactionSetManager.ReLoadAllReactionDataSet(true);

            // The combo box must already hold the sorted set items, because SelectReactionDataSet
            // finds the requested set by its displayed name.
            this.ResetReactionDataSetList();
            // The table must exist before a set is selected, because the selection handler clears
            // and refills reactionTable.
            this.InitialReactionTable();
            // The detail control starts with the "Shortcut" type and shares modifyFlag and the
            // DataOperation with this dialog.
            this.reactDetailControl.Initialize(location, this, this.modifyFlag, "Shortcut",null, dop);

            // Selecting an item raises cmbReactionDataSet_SelectedChange, which loads the set into
            // the grid. Because currentDataSet is still null, ChangeReactionDataSet returns true
            // at once and no save prompt appears.
            this.SelectReactionDataSet(reactionDataSetID);

            if (this.currentDataSet != null)
            {
                string reactionType = this.currentDataSet.Type;
            }

            // Restores the saved window size and expander state, keyed by the window title, after
            // the content has been loaded.
            this.InitializeDialogStatus();

            // Loading the set sets text, type and grid cells, each of which marks the flag.
            // Resetting it here makes the dialog start unmodified.
            this.modifyFlag.ModifiedFlagProperty = false;
        }

        #region <UI Event Handler Methods>

        /// <summary>
        /// User interface handler when form is loading.
        /// </summary>
        /// <param name="sender">Text: System object.</param>
        /// <param name="e">Text: Event-handler parameters.</param>
        private void Form_Loaded(object sender, RoutedEventArgs e)
        {
            // Drops the Topmost set in the constructor once the window has loaded, so the dialog
            // first appears in front but does not stay above other windows.
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Resolves problems with main window not having focus - see enhancement 12.2 A034252
            this.Topmost = false;
        }

        /// <summary>
        /// Message form closing event handler.
        /// </summary>
        /// <param name="sender">System object.</param>
        /// <param name="e">Event-handler parameters.</param>
        private void Form_Closing(object sender, CancelEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Form Closing issues.
            if (this.currentDataSet != null)
            {
                // The user is asked about saving only when a set is loaded and it is either new or
                // has unsaved edits. Otherwise the close goes straight on.
                if (this.isNewAdded || this.modifyFlag.ModifiedFlagProperty)
                {
                    string mcaption = ResourceKey.GetString("MaterialDialog");
                    if (MessageBox.Show(ResourceKey.GetString("ConfirmSave"), mcaption, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // A set that fails validation cancels the close. The dialog stays open on
                        // the field that ValidateInput focused, so the user can correct it.
                        if (!this.ValidateInput())
                        {
                            e.Cancel = true;
                            return;
                        }

                        // The UI values must be copied into currentDataSet before SubmitChange
                        // writes the set to the manager.
                        this.UpdateDataInMemory();

                        this.SubmitChange();
                    }
                }
            }

            // Reached on every close that is not cancelled, including when the user answers No, so
            // the size and expander state are always stored.
            this.SaveDialogStatus();

            // Cleared so that nothing raised while the window closes treats the discarded or
            // just-saved edits as still pending.
            this.modifyFlag.ModifiedFlagProperty = false;
        }

        /// <summary>
        /// Key down event handler.
        /// </summary>
        /// <param name="sender">Text: Sender.</param>
        /// <param name="e">Text: Key event parameters.</param>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Opens help if F1 is pressed.
                if (e.Key == Key.F1)
                {
                    // F1 opens the user manual at this dialog's help topic. Any failure is
                    // reported through ErrorReporter instead of escaping the key handler.
                    DialogHelper.LoadHelpDoc("USERMANUAL", "167");
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Text changed event handler.
        /// </summary>
        /// <param name="sender">Text: Sender.</param>
        /// <param name="e">Text: Text changed event parameters.</param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Any comment edit marks the set dirty. This also fires when ClearUserInterface or
                // UpdateUserInterface sets the text, which is why the set-loading handler clears
                // the flag after loading.
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Reaction detail property change event handler.
        /// </summary>
        /// <param name="sender">Text: System object.</param>
        /// <param name="e">Text: Event parameters.</param>
        private void ReactionDetail_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // The sender is the shared ModifiedFlag, so its current value decides the state.
                // Any other sender type is ignored.
                ModifiedFlag flag = sender as ModifiedFlag;
                if (flag != null && flag.ModifiedFlagProperty)
                {
                    // A dirty flag switches to the editing layout, in which Apply and Revert
                    // become available.
                    this.SetStatusWhenEditItem();
                }

                if (flag != null && !flag.ModifiedFlagProperty)
                {
                    // A clean flag switches back to the initial layout, or to the new-item layout
                    // while a new set is still unsaved.
                    this.SetStatusWhenInitialItem();
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        #endregion <UI Event Handler Methods>

        #region <Reaction control event handler methods>

        /// <summary>
        /// Check whether the pure component has been used in current reaction dataset.
        /// </summary>
        /// <param name="purecomponenentID">Text: Pure component ID.</param>
        /// <param name="bNotUsed">Text: Whether is not used.</param>
        private void IsPurecomponentUsedInReactionDataSet(long purecomponenentID, out bool bNotUsed)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Starts as true, meaning the pure component is not used. An exception during the scan
            // therefore leaves the component reported as unused.
            bNotUsed = true;

            try
            {
                int reactRecordIndex;
                // The active reaction is skipped because it is the one being edited in the detail
                // control; only the other reactions of the set count as uses.
                Reaction activeReaction = this.GetActiveReaction(out reactRecordIndex);
                foreach (DataRow row in this.reactionTable.Rows)
                {
                    Reaction react = row[FIELD_REACTION] as Reaction;
                    // Grid rows are scanned in table order, and each row's stored Reaction object
                    // is asked whether it uses the given pure component ID.
                    if (react != null && react != activeReaction && react.IsUsedPureComponent(purecomponenentID))
                    {
                        bNotUsed = false;
                        string message = ResourceKey.GetString("PureComponentUsedInCurrentReactionDataSet");
                        ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Information, message, true, false, false);
                        // Stops at the first reaction that uses the component, so the user sees
                        // only one information message.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        #endregion <Reaction control event handler methods>

        #region <Expander event handler methods>

        /// <summary>
        /// Event raised when expander collapsed.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void expanderDetail_Collapsed(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Changes Row Definitions
                this.ChangeRowDefinitions(false);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when expander expanded.
        /// </summary>
        /// <param name="sender">Text: Control object.</param>
        /// <param name="e">Text: Event parameters.</param>
        private void expanderDetail_Expanded(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Changes row definition.
                this.ChangeRowDefinitions(true);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }
        #endregion <Expander event handler methods>

        #region <Combo box event handler methods>

        /// <summary>
        /// Event handler for change of reaction data set.
        /// </summary>
        /// <param name="sender">Text: Sender object.</param>
        /// <param name="e">Text: Event parameters.</param>
        private void cmbReactionDataSet_SelectedChange(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                ComboBoxItem previousItem = null;
                // RemovedItems is empty on the very first selection. In that case previousItem
                // stays null and ChangeReactionDataSet does not prompt.
                if (e.RemovedItems.Count > 0)
                {
                    previousItem = e.RemovedItems[0] as ComboBoxItem;
                }

                // If isPreviousReactionDataSet is true, this event comes from
                // ChangeReactionDataSet putting the old item back, so it is consumed and the flag
                // cleared. A false return from ChangeReactionDataSet also stops the switch. Trace:
                // ChangeReactionDataSet sets the flag and reselects the old item; the nested event
                // returns here and clears the flag; then the outer call returns false and clears
                // it again.
                if (this.isPreviousReactionDataSet || !this.ChangeReactionDataSet(previousItem))
                {
                    this.isPreviousReactionDataSet = false;
                    return;
                }

                // The old set, its snapshot and its name are dropped before the new one loads, so
                // a failure further on leaves no stale set behind.
                this.currentDataSet = null;
                this.reactionDataSetClone = null;
                this.currentDataSetName = string.Empty;

                // Empties the grid and resets the comment and type. UpdateUserInterface below only
                // appends rows, so the table must be cleared first.
                this.ClearUserInterface();

                // The clear just above marked the flag through the text and type handlers. It is
                // reset before the new set is shown.
                this.modifyFlag.ModifiedFlagProperty = false;

                // The chosen item's Tag holds the ReactionDataSet object itself, as stored by
                // ResetReactionDataSetList or AddReactionDataSetToComboBox.
                ComboBoxItem currentItem = this.cmbReactionDataSet.SelectedItem as ComboBoxItem;
                if (currentItem != null)
                {
                    this.currentDataSet = currentItem.Tag as ReactionDataSet;
                }

                if (this.currentDataSet != null)
                {
                    // A set with no reactions is given a new one through the manager, so the grid
                    // never opens empty for a loaded set.
                    if (this.currentDataSet.Reactions.Count == 0)
                    {
                        this.reactionSetManager.AddNewReaction(this.currentDataSet);
                    }

                    // Refills the combo text, the type, the comment and the grid rows, then
                    // activates the first row.
                    this.UpdateUserInterface();

                    this.currentDataSetName = this.currentDataSet.Name;

                    // A deep clone taken right after loading. It serves as the Revert snapshot,
                    // and SubmitChange uses its name to detect a rename.
                    this.reactionDataSetClone = this.copyTool.CloneReactionDataSet(this.currentDataSet, this.reactionSetManager);
                }

                // Loading the set set text, type and cells, which marked the flag again. A freshly
                // loaded set must start clean.
                this.modifyFlag.ModifiedFlagProperty = false;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event handler for change of reaction type.
        /// </summary>
        /// <param name="sender">Text: Sender object.</param>
        /// <param name="e">Text: Event parameters.</param>
        private void cmbReactionType_SelectedChange(object sender, SelectionChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                ComboBoxItem item = this.cmbReactionType.SelectedItem as ComboBoxItem;
                // Falls back to "Shortcut" when no item is selected. Otherwise the item's Tag
                // supplies the untranslated type key.
                string type = "Shortcut";
                if (item != null)
                {
                    type = item.Tag as string;
                }

                // The new type goes straight to the detail control and to the set object, before
                // Apply, so the detail control reflects it at once.
                this.reactDetailControl.ReactionType = type;
                if (this.currentDataSet != null)
                {
                    this.currentDataSet.Type = type;
                }

                // Marks the set dirty. This also happens when ClearUserInterface or
                // UpdateUserInterface select a type through code.
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        #endregion <Combo box event handler methods>

        #region <XAM DataGrid event handler methods>
        /// <summary>
        /// Event raised when dgReaction is enabled or disabled.
        /// </summary>
        /// <param name="sender">Text: control ojbect .</param>
        /// <param name="e">Text: event parameters.</param>
        private void dgvReaction_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                System.Collections.IEnumerable datasource = dgvReaction.DataSource;
                // The data source is detached while field settings change and reattached
                // afterwards. FieldLayouts[0] must already exist, which needs an earlier binding.
                dgvReaction.DataSource = null;
                foreach (Field vfiled in dgvReaction.FieldLayouts[0].Fields)
                {
                    // Every column's editability follows the grid's enabled state; e.NewValue is
                    // the new IsEnabled value.
                    vfiled.Settings.AllowEdit = (bool)e.NewValue;
                }

                // The sequence column is never editable, because UpdateReactionGrid renumbers it
                // from row positions.
                dgvReaction.FieldLayouts[0].Fields[FIELD_SEQUENCE_NUMBER].Settings.AllowEdit = false;
                dgvReaction.DataSource = datasource;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when a cell of dgReaction is updated.
        /// </summary>
        /// <param name="sender">Text: control ojbect .</param>
        /// <param name="e">Text: event parameters.</param>
        private void dgvReaction_CellUpdated(object sender, CellUpdatedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Any committed cell edit, such as a reaction name, marks the set dirty.
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when dgReaction is deleting.
        /// </summary>
        /// <param name="sender">Text: control ojbect .</param>
        /// <param name="e">Text: event parameters.</param>
        private void dgvReaction_RecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Turns off the grid's own delete confirmation. Deletions in this dialog go
                // through btnDeleteReaction_Click, which asks with its own message box.
                e.DisplayPromptMessage = false;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        #region <When cell or record is activing>

        /// <summary>
        /// Event raised when a cell is activating.
        /// </summary>
        /// <param name="sender">Text: control ojbect .</param>
        /// <param name="e">Text: event parameters.</param>
        private void dgvReaction_CellActivating(object sender, CellActivatingEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Defaults to -1 when no cell is being activated. CanChangeReaction then treats
                // the move as leaving the previous row.
                int newIndex = -1;
                if (e.Cell != null)
                {
                    newIndex = e.Cell.Record.Index;
                }

                // The true argument tells CanChangeReaction to restore the previous row through
                // ActiveCell rather than ActiveRecord if it has to cancel.
                this.ActivatingItem(true, newIndex, e);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when a cell is activated.
        /// </summary>
        /// <param name="sender">Text: control ojbect .</param>
        /// <param name="e">Text: event parameters.</param>
        private void dgvReaction_CellActivated(object sender, CellActivatedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Once a cell is active, the row's Reaction is loaded into the detail control and
                // its index becomes previousRecordIndex.
                this.ReactionSelectionChanged();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when a Record is activating.
        /// </summary>
        /// <param name="sender">Text: control ojbect .</param>
        /// <param name="e">Text: event parameters.</param>
        private void dgvReacton_RecordActiving(object sender, RecordActivatingEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                int newIndex = -1;
                if (e.Record != null)
                {
                    // Uses the record's position; -1 is kept when the grid is activating no
                    // record.
                    newIndex = e.Record.Index;
                }

                // The false argument makes CanChangeReaction restore the previous row through
                // ActiveRecord if the move is refused.
                this.ActivatingItem(false, newIndex, e);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when a Record is activated.
        /// </summary>
        /// <param name="sender">Text: control ojbect .</param>
        /// <param name="e">Text: event parameters.</param>
        private void dgvReaction_RecordActived(object sender, RecordActivatedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Same follow-up as for cell activation: the newly active reaction is loaded and
                // its index recorded.
                this.ReactionSelectionChanged();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }
        #endregion <When cell or record is activing>
        #endregion <XAM DataGrid event handler methods>

        #region <Reactioin grid button event handler methods>

        /// <summary>
        /// Event raised when Insert button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnInsertReaction_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // With no active record an insert is only allowed into an empty grid, where it
                // goes at position 0 after the increment below; the index is then
                // bumped so the new reaction sits just after the active one.
                int recordIndex = DialogHelper.GetActiveRecordIndex(this.dgvReaction);
                if (recordIndex < 0)
                {
                    if (this.dgvReaction.Records.Count > 0)
                    {
                        // An active record is required once the grid has rows. Only an empty grid
                        // may take an insert without one.
                        ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetString("NoReactionInsert"), true, false, true);
                        return;
                    }

                    recordIndex = -1;
                }
                else if (!this.reactDetailControl.Validate(false))
                {
                    return;
                }

                // Saves the detail control's edits into the active row before the insert changes
                // the row order. An index of -1 makes this return at once.
                this.UpdateReactionDetailInMemory(recordIndex);

                // The manager creates the new reaction for the current set. The grid row for it is
                // added below.
                Reaction newReaction = this.reactionSetManager.AddNewReaction(this.currentDataSet);

                // The new reaction is placed after the active record; for an empty grid this
                // yields index 0.
                recordIndex++;
                // For example, with the record at index 2 active, the new row is placed at index 3
                // and the rows after it move down one.
                this.InsertReaction(recordIndex, newReaction);
                // Rewrites the sequence column as 1..n, so the inserted row and every row after it
                // get their new numbers.
                this.UpdateReactionGrid();

                this.dgvReaction.ExecuteCommand(DataPresenterCommands.ClearAllSelected);
                // Clearing previousRecordIndex stops CanChangeReaction from validating or writing
                // back the old row when the new record is activated, since that row was already
                // saved above.
                this.previousRecordIndex = -1;
                this.dgvReaction.ActiveRecord = this.dgvReaction.Records[recordIndex];
                // The insert changes the set, so Apply and Revert become available.
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when Move Up button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnMoveReactionUP_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                int activeIndex = DialogHelper.GetActiveRecordIndex(this.dgvReaction);

                // -1 means no record is active, so there is nothing to move.
                if (activeIndex == -1)
                {
                    string caption = ResourceKey.GetString("BatchPlus");
                    string message = ResourceKey.GetString("NoReactionMoveUp");
                    ErrorReporter.ReportError(caption, ErrorLevel.Error, message, true, false, false);
                    return;
                }

                // The first row cannot move up. This is reported instead of being swapped with a
                // negative index.
                if (activeIndex == 0)
                {
                    string caption = ResourceKey.GetString("BatchPlus");
                    string message = ResourceKey.GetString("MoveBeyondFirstRow");
                    ErrorReporter.ReportError(caption, ErrorLevel.Error, message, true, false, false);
                    return;
                }

                if (!this.reactDetailControl.Validate(false))
                {
                    return;
                }

                // The active row's detail is written back first, because the swap moves the
                // Reaction objects between rows.
                this.UpdateReactionDetailInMemory(activeIndex);

                // For example, with index 3 active, rows 3 and 2 exchange name and Reaction; the
                // sequence numbers stay in place and are renumbered next.
                this.SwapReaction(activeIndex, activeIndex - 1);
                this.UpdateReactionGrid();

                this.dgvReaction.ExecuteCommand(DataPresenterCommands.ClearAllSelected);
                this.previousRecordIndex = -1;
                // The active record follows the moved reaction to its new position, one row up.
                this.dgvReaction.ActiveRecord = this.dgvReaction.Records[activeIndex - 1];
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when Move Down button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnMoveReactionDown_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                int activeIndex = DialogHelper.GetActiveRecordIndex(this.dgvReaction);

                if (activeIndex == -1)
                {
                    string caption = ResourceKey.GetString("BatchPlus");
                    string message = ResourceKey.GetString("NoReactionMoveDown");
                    ErrorReporter.ReportError(caption, ErrorLevel.Error, message, true, false, false);
                    return;
                }

                // With n rows the last index is n-1; that row cannot move down.
                if (activeIndex == this.dgvReaction.Records.Count - 1)
                {
                    string caption = ResourceKey.GetString("BatchPlus");
                    string message = ResourceKey.GetString("MoveBeyondLastRow");
                    ErrorReporter.ReportError(caption, ErrorLevel.Error, message, true, false, false);
                    return;
                }

                if (!this.reactDetailControl.Validate(false))
                {
                    return;
                }

                // Writes the shown detail into the active row before the swap moves its Reaction
                // object.
                this.UpdateReactionDetailInMemory(activeIndex);

                this.SwapReaction(activeIndex, activeIndex + 1);
                this.UpdateReactionGrid();

                this.dgvReaction.ExecuteCommand(DataPresenterCommands.ClearAllSelected);
                this.previousRecordIndex = -1;
                // Reactivates the moved reaction at its new index, one row below where it was.
                this.dgvReaction.ActiveRecord = this.dgvReaction.Records[activeIndex + 1];
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when Copy button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnCopyReaction_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                int activeIndex = 0;
                // The out parameter returns the active index, or -1 when nothing is active, in
                // which case the reaction is null.
                Reaction copyingReaction = this.GetActiveReaction(out activeIndex);

                string mCaption = ResourceKey.GetString("BatchPlus");
                string mMessage = null;

                if (copyingReaction == null)
                {
                    mMessage = ResourceKey.GetString("NoReactionCopy");
                    ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMessage, true, false, false);
                    return;
                }

                // The name is read from the grid cell, which can hold an edited name not yet
                // written into the Reaction.
                if (string.IsNullOrEmpty((this.dgvReaction.Records[activeIndex] as DataRecord).Cells[FIELD_REACTION_NAME].Value as string))
                {
                    mMessage = ResourceKey.GetString("NULLReactionName");
                    ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMessage, true, false, false);
                    return;
                }

                if (!this.reactDetailControl.Validate(false))
                {
                    return;
                }

                // Unsaved edits lead to an offer to save the whole set first. Answering No skips
                // the save, and the copy still goes ahead.
                if (this.isNewAdded || this.modifyFlag.ModifiedFlagProperty)
                {
                    mMessage = ResourceKey.GetString("ConfirmSave");
                    if (MessageBox.Show(mMessage, mCaption, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // The active row is remembered, because saving clears the selection and
                        // may rebuild the combo list.
                        int recordIndex = DialogHelper.GetActiveRecordIndex(this.dgvReaction);

                        if (!this.ValidateInput())
                        {
                            return;
                        }

                        this.dgvReaction.ExecuteCommand(DataPresenterCommands.ClearAllSelected);
                        this.UpdateDataInMemory();
                        this.SubmitChange();

                        // A newly created set is now stored, so the combo list is rebuilt and the
                        // set reselected by name. currentDataSet is cleared first so the selection
                        // handler reloads it without prompting.
                        if (this.isNewAdded)
                        {
                            ReactionDataSet newItem = this.currentDataSet;
                            this.currentDataSet = null;

                            this.ResetReactionDataSetList();
                            DialogHelper.SetSelectedItem(this.cmbReactionDataSet, newItem.Name);
                        }
                        else
                        {
                            // An existing set gets a fresh Revert snapshot that matches what was
                            // just saved.
                            this.reactionDataSetClone = this.copyTool.CloneReactionDataSet(this.currentDataSet, this.reactionSetManager);
                        }

                        this.isNewAdded = false;
                        this.modifyFlag.ModifiedFlagProperty = false;

                        DialogHelper.SetActiveRecord(this.dgvReaction, recordIndex);
                    }
                }

                // The detail control's current edits are written back so that the clone includes
                // them.
                this.UpdateReactionDetailInMemory(activeIndex);

                // The copy is a deep clone of the source reaction.
                Reaction reaction = this.copyTool.CloneReaction(copyingReaction, this.reactionSetManager);

                // New IDs keep the clone from colliding with the source in the Reactions
                // dictionary, which is keyed by ReactionID.
                this.reactionSetManager.RegenerateAllIDForReaction(reaction);
                this.reactionSetManager.RefreshPurecomponent(reaction);

                reaction.ReactionName = "Copy of " + copyingReaction.ReactionName;

                // The copy is added to the set's dictionary directly and placed in the grid just
                // after the source row, e.g. a source at index 1 gives a copy at index 2.
                this.currentDataSet.Reactions.Add(reaction.ReactionID, reaction);
                this.InsertReaction(activeIndex + 1, reaction);
                this.UpdateReactionGrid();

                this.dgvReaction.ExecuteCommand(DataPresenterCommands.ClearAllSelected);

                this.previousRecordIndex = -1;
                // Activates the copy. previousRecordIndex was cleared above, so no write-back to
                // the source row happens during this activation.
                this.dgvReaction.ActiveRecord = this.dgvReaction.Records[activeIndex + 1];

                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when Delete button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnDeleteReaction_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                int recordIndex = 0;
                Reaction deletingReaction = this.GetActiveReaction(out recordIndex);
                string caption = ResourceKey.GetString("BatchPlus");
                string messge = ResourceKey.GetString("NoReactionDelete");

                // Both an index of -1 and a missing Reaction in the active row count as no
                // reaction selected.
                if (recordIndex == -1 || deletingReaction == null)
                {
                    ErrorReporter.ReportError(
                       caption, 
                       ErrorLevel.Error, 
                       messge, 
                       true, 
                       false, 
                       false);
                    return;
                }

                // The name shown in the confirmation comes from the table row, which matches the
                // grid's current text.
                string reactionName = this.reactionTable.Rows[recordIndex][FIELD_REACTION_NAME] as string;

                caption = ResourceKey.GetString("BatchPlus");
                messge = ResourceKey.GetFormattedString("DeleteMaterial", reactionName);

                if (MessageBox.Show(messge, caption, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                // The reaction is removed from both the table and the set's dictionary, so a later
                // Apply no longer includes it.
                this.reactionTable.Rows.RemoveAt(recordIndex);
                this.currentDataSet.Reactions.Remove(deletingReaction.ReactionID);
                this.dgvReaction.ExecuteCommand(DataPresenterCommands.ClearAllSelected);

                // The index is clamped to the new last row. Example: deleting index 4 of 5 rows
                // leaves 4 rows, so index 3 becomes active.
                if (recordIndex > this.dgvReaction.Records.Count - 1)
                {
                    recordIndex = this.dgvReaction.Records.Count - 1;
                }

                // If the deleted row was the only one, the index is now -1. A new reaction with
                // sequence 1 is added so the set keeps at least one reaction.
                if (recordIndex == -1)
                {
                    Reaction newReaction = this.reactionSetManager.AddNewReaction(this.currentDataSet);
                    this.reactionTable.Rows.Add(1, newReaction.ReactionName, newReaction);
                    recordIndex = 0;
                }

                this.previousRecordIndex = -1;
                // previousRecordIndex was cleared on the line before, so this activation does not
                // write the detail control into a row that now holds a different reaction.
                this.dgvReaction.ActiveRecord = this.dgvReaction.Records[recordIndex];
                this.UpdateReactionGrid();
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }
        #endregion <Reactioin grid button event handler methods>

        #region <Button event handler methods>

        /// <summary>
        /// Event raised when New button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // The result is null when the user cancels the name dialog or no unique ID can be
                // obtained; nothing is added to the list then.
                ReactionDataSet newReactionDataSet = this.CreateReactionDataSet(false);

                if (newReactionDataSet == null)
                {
                    return;
                }

                // The new set exists only in the combo box and this dialog until Apply inserts it
                // through SubmitChange.
                this.AddReactionDataSetToComboBox(newReactionDataSet);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when New Same As button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnNewSameAs_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Same as New, except that the new set starts as a clone of the current set with
                // regenerated IDs.
                ReactionDataSet newReactionDataSet = this.CreateReactionDataSet(true);

                if (newReactionDataSet == null)
                {
                    return;
                }

                this.AddReactionDataSetToComboBox(newReactionDataSet);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when Delete button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // CanbeDeleted refuses sets that are still referenced and asks the user to
                // confirm.
                if (this.CanbeDeleted())
                {
                    this.reactionSetManager.DeleteReactionDataSet(new ReactionDataSet[] { this.currentDataSet });
                    // currentDataSet is cleared before the item is removed, so the resulting
                    // selection change loads the next set without offering to save the deleted
                    // one.
                    this.currentDataSet = null;
                    DialogHelper.RemoveSelectedItem(this.cmbReactionDataSet);
                    // Listeners learn that the list of sets has changed.
                    this.NotifyChange();
                    this.modifyFlag.ModifiedFlagProperty = false;
                    this.isNewAdded = false;
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when Apply button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // The active row is remembered, because the save path clears the selection and may
                // reload the grid.
                int activeIndex = DialogHelper.GetActiveRecordIndex(this.dgvReaction);

                if (!this.ValidateInput())
                {
                    return;
                }

                // Clears the grid selection before the table is read into the set.
                this.dgvReaction.ExecuteCommand(DataPresenterCommands.ClearAllSelected);

                // The UI is copied into the set first; SubmitChange then inserts or updates it and
                // notifies listeners.
                this.UpdateDataInMemory();
                this.SubmitChange();

                // A newly created set is reloaded through a rebuilt, sorted combo list.
                // currentDataSet is cleared first so no save prompt appears.
                if (this.isNewAdded)
                {
                    ReactionDataSet newItem = this.currentDataSet;
                    this.currentDataSet = null;

                    this.ResetReactionDataSetList();
                    DialogHelper.SetSelectedItem(this.cmbReactionDataSet, newItem.Name);
                }
                else
                {
                    // The Revert snapshot now matches the set as applied, so Revert returns to
                    // this saved state.
                    this.reactionDataSetClone = this.copyTool.CloneReactionDataSet(this.currentDataSet, this.reactionSetManager);
                }

                this.isNewAdded = false;
                this.modifyFlag.ModifiedFlagProperty = false;

                // Reactivates the row that was active before Apply.
                DialogHelper.SetActiveRecord(this.dgvReaction, activeIndex);
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when Revert button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // A new, unapplied set is simply removed from the combo box. currentDataSet is
                // cleared first so the selection change does not offer to save it.
                if (this.isNewAdded)
                {
                    this.currentDataSet = null;
                    DialogHelper.RemoveSelectedItem(this.cmbReactionDataSet);
                }
                else
                {
                    this.ClearUserInterface();

                    // The snapshot becomes the current set, and a fresh clone of it becomes the
                    // new snapshot, so a later Revert still has an untouched copy.
                    ReactionDataSet temp = this.copyTool.CloneReactionDataSet(this.reactionDataSetClone, this.reactionSetManager);

                    this.currentDataSet = this.reactionDataSetClone;
                    this.reactionDataSetClone = temp;
                    // Refills the grid and fields from the restored set. ClearUserInterface above
                    // has already emptied the table.
                    this.UpdateUserInterface();
                }

                this.isNewAdded = false;
                this.modifyFlag.ModifiedFlagProperty = false;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when close button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: RoutedEventArgs.</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                // Close raises Closing, so the unsaved-changes prompt and the status save in
                // Form_Closing still apply.
                this.Close();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when rename button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: event paramters.</param>
        private void btnRename_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            try
            {
                string newName = string.Empty;
                // The help topic is set before the name dialog receives this window.
                this.HelpTopicID = "167";
                // The current name is offered for editing. The duplicate check passes
                // currentDataSet so the set does not clash with itself. A false result means the
                // rename was cancelled.
                if (!this.nameFactory.GetNewName(DialogType.REACTION_DATA_SET, this, this.currentDataSetName, true, delegate(string newNameTemp) { return this.reactionSetManager.IsReactionDataSetNamDuplicated(newNameTemp, this.currentDataSet); }, out newName))
                {
                    return;
                }

                // Updates name of datalised entity in combo box.
                (this.cmbReactionDataSet.SelectedItem as ComboBoxItem).Content = newName;
                this.currentDataSetName = newName;
                this.modifyFlag.ModifiedFlagProperty = true;
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Event raised when view reaction text button clicked.
        /// </summary>
        /// <param name="sender">Text: control which send the message.</param>
        /// <param name="e">Text: event paramters.</param>
        private void btnViewReactionText_Click(object sender, RoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // The text file is written next to the project's equipment file path.
            string projectFolder = Path.GetDirectoryName(m_abpdpnl.FullPathEquipment);
            string targetFile = projectFolder + Path.DirectorySeparatorChar + "reaction.txt";

            try
            {
                int recordIndex = -1;
                // Only the active index is needed, so the detail control's edits can be written
                // back to the right row.
                this.GetActiveReaction(out recordIndex);

                if (!this.reactDetailControl.Validate(false))
                {
                    return;
                }

                this.UpdateReactionDetailInMemory(recordIndex);

                // A file left by an earlier view is read-only, because of the read-only attribute
                // set below. It is made writable before it is deleted.
                if (File.Exists(targetFile))
                {
                    File.SetAttributes(targetFile, FileAttributes.Normal);
                    File.Delete(targetFile);
                }

                using (StreamWriter sw = new StreamWriter(targetFile, false))
                {
                    // The set's text, with its type name localized, is split on '\n' and each
                    // piece is written with WriteLine's line ending.
                    string[] lines = this.currentDataSet.GetReactionText(this.GetLocalizedType(this.currentDataSet.Type)).Split('\n');

                    if (lines != null && lines.Length > 0)
                    {
                        foreach (string line in lines)
                        {
                            sw.WriteLine(line);
                        }
                    }

                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }

            // This second block runs even if writing failed; setting attributes on a missing file
            // then fails and is reported here.
            try
            {
                // The file is made read-only before Notepad opens it, and the path is quoted so
                // folders with spaces still work.
                File.SetAttributes(targetFile, FileAttributes.ReadOnly);
                Process process = new Process();
                process.EnableRaisingEvents = false;
                process.StartInfo.FileName = "notepad.exe";
                process.StartInfo.Arguments = "\"" + targetFile + "\"";
                process.Start();
            }
            catch (Exception ex)
            {
                ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.Error, ResourceKey.GetFormattedString("UnexpectError", ex.ToString()), true, false, true);
            }
        }

        #endregion <Button event handler methods>

        #region <Help Methods>

        private void RegisterEvents()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            this.Loaded += new RoutedEventHandler(this.Form_Loaded);
            this.Closing += new CancelEventHandler(this.Form_Closing);
            this.KeyDown += new KeyEventHandler(this.Form_KeyDown);

            // The detail control asks this dialog, through this event, whether a pure component is
            // used by another reaction in the set.
            this.reactDetailControl.IsPurecomponentUsed += IsPurecomponentUsedInReactionDataSet;

            this.txbComment.TextChanged += new TextChangedEventHandler(this.TextBox_TextChanged);

            // Every change to the shared dirty flag reaches ReactionDetail_PropertyChanged, which
            // switches button states.
            this.modifyFlag.PropertyChanged += new PropertyChangedEventHandler(this.ReactionDetail_PropertyChanged);

            this.expanderDetail.Expanded += new RoutedEventHandler(this.expanderDetail_Expanded);
            this.expanderDetail.Collapsed += new RoutedEventHandler(this.expanderDetail_Collapsed);

            this.cmbReactionDataSet.SelectionChanged += new SelectionChangedEventHandler(this.cmbReactionDataSet_SelectedChange);
            this.cmbReactionType.SelectionChanged += new SelectionChangedEventHandler(this.cmbReactionType_SelectedChange);

            // Enabling or disabling the grid, for instance through its parent group box, updates
            // which columns can be edited.
            this.dgvReaction.IsEnabledChanged += dgvReaction_IsEnabledChanged;
            this.dgvReaction.CellUpdated += new EventHandler<CellUpdatedEventArgs>(this.dgvReaction_CellUpdated);
            this.dgvReaction.RecordsDeleting += dgvReaction_RecordsDeleting;
            this.dgvReaction.CellActivating += new EventHandler<CellActivatingEventArgs>(this.dgvReaction_CellActivating);
            this.dgvReaction.CellActivated += new EventHandler<CellActivatedEventArgs>(this.dgvReaction_CellActivated);
            this.dgvReaction.RecordActivating += dgvReacton_RecordActiving;
            this.dgvReaction.RecordActivated += dgvReaction_RecordActived;

            this.btnInsertReaction.Click += new RoutedEventHandler(this.btnInsertReaction_Click);
            this.btnCopyReaction.Click += new RoutedEventHandler(this.btnCopyReaction_Click);
            this.btnDeleteReaction.Click += new RoutedEventHandler(this.btnDeleteReaction_Click);
            this.btnMoveReactionUP.Click += new RoutedEventHandler(this.btnMoveReactionUP_Click);
            this.btnMoveReactionDown.Click += new RoutedEventHandler(this.btnMoveReactionDown_Click);

            this.btnRename.Click += new RoutedEventHandler(this.btnRename_Click);
            this.btnNew.Click += new RoutedEventHandler(this.btnNew_Click);
            this.btnNewSameAs.Click += new RoutedEventHandler(this.btnNewSameAs_Click);
            this.btnApply.Click += new RoutedEventHandler(this.btnApply_Click);
            this.btnRevert.Click += new RoutedEventHandler(this.btnRevert_Click);
            this.btnDelete.Click += new RoutedEventHandler(this.btnDelete_Click);
            this.btnClose.Click += new RoutedEventHandler(this.btnClose_Click);
            this.btnViewReactionText.Click += new RoutedEventHandler(this.btnViewReactionText_Click);
        }

        /// <summary>
        /// Initial UI controls.
        /// </summary>
        private void IntialControls()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            this.PutImageToButtons();

            // Each type item shows localized text and carries the untranslated type key in its
            // Tag. That key is what the set's Type and the detail control receive.
            this.cmbReactionType.Items.Add(this.CreateDataSetTypeItem("LHHW"));
            this.cmbReactionType.Items.Add(this.CreateDataSetTypeItem("Power Law"));
            this.cmbReactionType.Items.Add(this.CreateDataSetTypeItem("Shortcut"));
        }

        /// <summary>
        /// Initializes reaction table.
        /// </summary>
        private void InitialReactionTable()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // SequenceNumber and ReactionName use DataTable's default string column type; the
            // Reaction column holds the Reaction object so each row carries its own reaction.
            this.reactionTable = new DataTable("ReactionTable");
            this.reactionTable.Columns.Add(FIELD_SEQUENCE_NUMBER);
            this.reactionTable.Columns.Add(FIELD_REACTION_NAME);
            this.reactionTable.Columns.Add(FIELD_REACTION, typeof(Reaction));

            // Initial the data source for tables

            this.dgvReaction.DataSource = this.reactionTable.DefaultView;
        }

        /// <summary>
        /// Creates reaction dataset type item.
        /// </summary>
        /// <param name="reactionDataSetType">Text: Reaction dataset.</param>
        /// <returns>Text: Type of reaction dataset.</returns>
        private ComboBoxItem CreateDataSetTypeItem(string reactionDataSetType)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            string localizeType = this.GetLocalizedType(reactionDataSetType);
            return this.CreateComboBoxItem(localizeType, reactionDataSetType);
        }

        /// <summary>
        /// Gets localized type.
        /// </summary>
        /// <param name="reactDataType">Text: React data type.</param>
        /// <returns>Text: Localized type.</returns>
        private string GetLocalizedType(string reactDataType)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            string localizeType = string.Empty;

            // "Power Law" contains a space, so it is mapped to the "PowerLaw" resource key; any
            // other type is used as its own resource key.
            if (reactDataType == "Power Law")
            {
                localizeType = ResourceKey.GetString("PowerLaw");
            }
            else
            {
                localizeType = ResourceKey.GetString(reactDataType);
            }

            return localizeType;
        }

        /// <summary>
        /// Creates combo box item.
        /// </summary>
        /// <param name="content">Text: Content.</param>
        /// <param name="tag">Text: Tag.</param>
        /// <returns>Text: Created comboBoxItem.</returns>
        private ComboBoxItem CreateComboBoxItem(string content, object tag)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Content is the text shown to the user, and Tag is the value the handlers read back.
            System.Windows.Controls.ComboBoxItem item = new System.Windows.Controls.ComboBoxItem();
            item.Content = content;
            item.Tag = tag;
            return item;
        }

        /// <summary>
        /// Put image to buttons.
        /// </summary>
        private void PutImageToButtons()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Maps embedded bitmap names to the five grid action buttons.
            this.imageButtonDictionary = new Dictionary<string, Button>();
            this.imageButtonDictionary.Add("React_Insert.bmp", this.btnInsertReaction);
            this.imageButtonDictionary.Add("React_MoveUp.bmp", this.btnMoveReactionUP);
            this.imageButtonDictionary.Add("React_MoveDown.bmp", this.btnMoveReactionDown);
            this.imageButtonDictionary.Add("React_Copy.bmp", this.btnCopyReaction);
            this.imageButtonDictionary.Add("React_Delete.bmp", this.btnDeleteReaction);

            Assembly currentAssembly = this.GetType().Assembly;
            string strNameSpace = this.GetType().Namespace;
            foreach (KeyValuePair<string, Button> keyAndButton in this.imageButtonDictionary)
            {
                Button button = keyAndButton.Value;
                string image = keyAndButton.Key;
                // Each bitmap is loaded from the assembly's embedded resources under this class's
                // namespace, and the image is sized to its button's Width and Height.
                BitmapImage source = DialogHelper.LoadImageFromEmbeddedResx(strNameSpace, image, currentAssembly);
                button.Content = this.GreateImage(source, button.Width, button.Height);
            }
        }

        /// <summary>
        /// Wraps the bitmap in an Image control sized to the given width and height, for use as
        /// button content.
        /// </summary>
        private System.Windows.Controls.Image GreateImage(BitmapImage bmp, double width, double height)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = bmp;
            image.Width = width;
            image.Height = height;
            return image;
        }

        /// <summary>
        /// Selects reaction dataset.
        /// </summary>
        /// <param name="reactionDataSetID">Text: Reaction dataset ID.</param>
        private void SelectReactionDataSet(long reactionDataSetID)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            ReactionDataSet reactionSelected = null;

            // The set is looked up by ID and then selected by its name in the combo box. An
            // unknown ID selects nothing here.
            if (this.reactionSetManager.AllReactionDataSet.ContainsKey(reactionDataSetID))
            {
                reactionSelected = this.reactionSetManager.AllReactionDataSet[reactionDataSetID];
                DialogHelper.SetSelectedItem(this.cmbReactionDataSet, reactionSelected.Name);
            }

            // Falls back to the first set when the ID was unknown or its name was not found. An
            // empty list leaves nothing selected.
            if (this.cmbReactionDataSet.SelectedIndex == -1 && this.cmbReactionDataSet.Items.Count > 0)
            {
                this.cmbReactionDataSet.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Resets reaction dataset list.
        /// </summary>
        private void ResetReactionDataSetList()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // The list is rebuilt from the manager's dictionary rather than updated item by item.
            this.cmbReactionDataSet.Items.Clear();

            List<ReactionDataSet> dataSetSort = new List<ReactionDataSet>();
            foreach (KeyValuePair<long, ReactionDataSet> temp in this.reactionSetManager.AllReactionDataSet)
            {
                dataSetSort.Add(temp.Value);
            }

            // Sorted with ReactionDataSetNameComparer, so the combo order does not depend on
            // dictionary order.
            dataSetSort.Sort(ReactionDataSetNameComparer.GetSingleton());

            foreach (ReactionDataSet setTemp in dataSetSort)
            {
                ComboBoxItem item = new ComboBoxItem();
                // The Tag carries the ReactionDataSet object that the selection handler loads.
                item.Tag = setTemp;
                item.Content = setTemp.Name;
                this.cmbReactionDataSet.Items.Add(item);
            }
        }

        /// <summary>
        /// Clears user interface.
        /// </summary>
        private void ClearUserInterface()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // The grid is detached while the table is cleared and then rebound to the same view.
            this.dgvReaction.DataSource = null;

            this.reactionTable.Rows.Clear();

            // Initial the data source for tables
            this.dgvReaction.DataSource = this.reactionTable.DefaultView;
            this.dgvReaction.ActiveRecord = null;

            // With no previous row recorded, the next activation does not write the detail control
            // into a row that no longer exists.
            this.previousRecordIndex = -1;

            // Text: Description
            this.txbComment.Text = null;
            // Resets the type to Shortcut. This raises the type handler, which marks the flag, so
            // callers reset it afterwards.
            DialogHelper.SetSelectedItem(this.cmbReactionType, GetLocalizedType("Shortcut"));
        }

        /// <summary>
        /// Updates reaction grid.
        /// </summary>
        private void UpdateReactionGrid()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Renumbers rows from their position. Example: inserting at index 1 into rows 1,2,3
            // gives 1,2,3,4, where the old second row is now 3.
            for (int i = 0; i < this.reactionTable.Rows.Count; i++)
            {
                this.reactionTable.Rows[i][FIELD_SEQUENCE_NUMBER] = i + 1;
            }
        }

        /// <summary>
        /// Updates user interface.
        /// </summary>
        private void UpdateUserInterface()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // With no set loaded, the grid and fields are left as they are.
            if (this.currentDataSet == null)
            {
                return;
            }

            // Tag the combi box item 
            ComboBoxItem item = this.cmbReactionDataSet.SelectedItem as ComboBoxItem;
            // The selected combo item is refreshed from the set, which matters after Revert swaps
            // in the snapshot object.
            item.Content = this.currentDataSet.Name;
            item.Tag = this.currentDataSet;
            this.currentDataSetName = this.currentDataSet.Name;

            DialogHelper.SetSelectedItem(this.cmbReactionType, this.GetLocalizedType(this.currentDataSet.Type));

            // Text: Description
            this.txbComment.Text = this.currentDataSet.Comment;

            // Disable the display before update data source
            this.dgvReaction.DataSource = null;

            // Reactions are sorted with Reaction.ReactionComparison before the rows are added,
            // because dictionary order is not guaranteed.
            List<Reaction> reactionListSort = new List<Reaction>();
            foreach (KeyValuePair<long, Reaction> temp in this.currentDataSet.Reactions)
            {
                reactionListSort.Add(temp.Value);
            }

            reactionListSort.Sort(Reaction.ReactionComparison);

            foreach (Reaction reactTemp in reactionListSort)
            {
                // Rows are only appended, so callers clear the table first. The stored sequence
                // number is overwritten by UpdateReactionGrid below.
                this.reactionTable.Rows.Add(reactTemp.SequenceNumber, reactTemp.ReactionName, reactTemp);
            }

            this.dgvReaction.DataSource = this.reactionTable.DefaultView;

            this.UpdateReactionGrid();

            // Activating the first record raises the activation events that load its reaction into
            // the detail control. previousRecordIndex is cleared so no write-back happens.
            if (this.dgvReaction.Records.Count > 0)
            {
                this.previousRecordIndex = -1;
                this.dgvReaction.Records[0].IsActive = true;
            }
        }

        /// <summary>
        /// Creates reactionDataset.
        /// </summary>
        /// <param name="bNewSameAs">Text: Whether it's "New Same As".</param>
        /// <returns>Text: ReactionDataset created.</returns>
        private ReactionDataSet CreateReactionDataSet(bool bNewSameAs)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            string itemName = string.Empty;

            this.HelpTopicID = "167";
            // The new name is checked against every existing set; passing null excludes no set
            // from the duplicate check.
            if (!this.nameFactory.GetNewName(DialogType.REACTION_DATA_SET, this, null, false, delegate(string newNameTemp) { return this.reactionSetManager.IsReactionDataSetNamDuplicated(newNameTemp, null); }, out itemName))
            {
                return null;
            }

            ReactionDataSet newDataSet = null;

            if (bNewSameAs)
            {
                // The clone keeps the source's reactions, but all its IDs are regenerated; if that
                // fails, no set is created.
                newDataSet = this.copyTool.CloneReactionDataSet(this.currentDataSet, this.reactionSetManager);
                if (!this.reactionSetManager.RegenerateAllIDForReactionDataSet(newDataSet))
                {
                    newDataSet = null;
                }
            }
            else
            {
                long uniqueID;
                // A fresh set needs a unique REACTION_DATASET ID from the manager; if none is
                // available, null is returned.
                if (!this.reactionSetManager.GetUniqueID(out uniqueID, ReactionSetManager.IDType.REACTION_DATASET))
                {
                    newDataSet = null;
                }
                else
                {
                    newDataSet = new ReactionDataSet(uniqueID);
                }
            }

            if (newDataSet != null)
            {
                // The name is applied only to a successfully created set. The set is not stored
                // until Apply.
                newDataSet.Name = itemName;
            }

            return newDataSet;
        }

        /// <summary>
        /// Adds reactionDataset to combobox.
        /// </summary>
        /// <param name="newReactionDataSet">Text: ReactionDataSet added.</param>
        private void AddReactionDataSetToComboBox(ReactionDataSet newReactionDataSet)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Set before the item is inserted, so any selection or status update triggered by the
            // insert treats the set as new.
            this.isNewAdded = true;
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Tag = newReactionDataSet;
            newItem.Content = newReactionDataSet.Name;
            DialogHelper.InsertToSelectedIndex(this.cmbReactionDataSet, newItem);
        }

        /// <summary>
        /// Whether the reactionDataSet can be deleted.
        /// </summary>
        /// <returns>Text: Whether is deletable.</returns>
        private bool CanbeDeleted()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            string mCaption = ResourceKey.GetString("BatchPlus");
            string mMessage = string.Empty;

            // A set whose ID the DataOperation reports through HasLongValue cannot be deleted.
            // This check runs only when a DataOperation was supplied.
            if (this.dop != null && this.dop.HasLongValue(this.currentDataSet.ID))
            {
                mMessage = ResourceKey.GetFormattedString("CannotDeleteItem", this.currentDataSetName);
                ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMessage, true, false, false);
                return false;
            }

            // The manager also refuses sets referenced in the project and returns the message to
            // show.
            if (this.reactionSetManager.ReactionDataSetInProject(this.currentDataSet.ID, this.currentDataSet.Name, out mMessage))
            {
                ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMessage, true, false, false);
                return false;
            }

            mMessage = ResourceKey.GetFormattedString("DeleteMaterial", this.currentDataSetName);
            // The user must still confirm. No leaves the set in place.
            if (MessageBox.Show(mMessage, mCaption, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates user input.
        /// </summary>
        /// <returns>Text: Whether the input is valid.</returns>
        private bool ValidateInput()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            string mMesssage = null;
            string mCaption = ResourceKey.GetString("BatchPlus");

            // Check if all reactions in this set are valid
            if (this.dgvReaction.Records.Count == 0)
            {
                // An empty grid fails validation, and focus moves to the Insert button.
                this.btnInsertReaction.Focus();
                mMesssage = ResourceKey.GetString("NoReaction");
                ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMesssage, true, false, false);
                return false;
            }

            // The shown reaction is validated with true here, whereas grid moves and button
            // actions validate with false.
            if (!this.reactDetailControl.Validate(true))
            {
                return false;
            }

            int activeRow;
            // activeRow is used below to skip the row already validated.
            this.GetActiveReaction(out activeRow);
            Reaction reactionCheck = this.reactDetailControl.RecationData;

            // Check Reaction data set's name
            if (this.reactionSetManager.IsReactionDataSetNamDuplicated(this.currentDataSetName, this.currentDataSet))
            {
                mMesssage = ResourceKey.GetString("DuplicateReactionDataSetName");
                ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMesssage, true, false, false);
                this.btnRename.Focus();
                return false;
            }
            else if (this.currentDataSetName.Length > 255)
            {
                mMesssage = ResourceKey.GetFormattedString("ReactionSetLength", 255);
                ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMesssage, true, false, false);
                this.btnRename.Focus();
                return false;
            }
            else if (Project.HasSpecialCharacters(ref this.currentDataSetName, out mMesssage))
            {
                ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMesssage, true, false, false);
                this.btnRename.Focus();
                return false;
            }

            // Check reactions' name
            for (int i = 0; i < this.reactionTable.Rows.Count; i++)
            {
                // Table row i and grid record i are taken to be the same row, since the grid is
                // bound to the table's default view.
                DataRow reactRow = this.reactionTable.Rows[i];
                DataRecord reactRecord = this.dgvReaction.Records[i] as DataRecord;

                string reactionName = reactRow[FIELD_REACTION_NAME] as string;
                if (!string.IsNullOrEmpty(reactionName))
                {
                    // The trimmed name is written back to the table, so names ending in spaces are
                    // stored without them.
                    reactionName = reactionName.Trim();
                }
                reactRow[FIELD_REACTION_NAME] = reactionName;

                // An empty name fails, and that row's name cell is made active so the user can
                // type one.
                if (string.IsNullOrEmpty(reactionName))
                {
                    mMesssage = ResourceKey.GetString("NULLReactionName");
                    ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMesssage, true, false, false);
                    this.dgvReaction.ActiveCell = reactRecord.Cells[FIELD_REACTION_NAME];
                    return false;
                }
                else if (reactionName.Length > 255)
                {
                    mMesssage = ResourceKey.GetFormattedString("ReactionLength", 255);
                    ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMesssage, true, false, false);
                    this.dgvReaction.ActiveCell = reactRecord.Cells[FIELD_REACTION_NAME];
                    return false;
                }
                else if (Project.HasSpecialCharacters(ref reactionName, out mMesssage))
                {
                    ErrorReporter.ReportError(mCaption, ErrorLevel.Error, mMesssage, true, false, false);
                    this.dgvReaction.ActiveCell = reactRecord.Cells[FIELD_REACTION_NAME];
                    return false;
                }

                // Every other row is activated in turn so the detail control loads and strictly
                // validates its reaction. Clearing previousRecordIndex stops the activation from
                // re-checking the row being left. The last row checked stays active.
                if (i != activeRow)
                {
                    this.previousRecordIndex = -1;
                    this.dgvReaction.ActiveCell = reactRecord.Cells[FIELD_REACTION_NAME];
                    if (!this.reactDetailControl.Validate(true))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Updates data into memory.
        /// </summary>
        private void UpdateDataInMemory()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // The combo Tag gives the untranslated type key; the name comes from
            // currentDataSetName and the comment from the text box.
            this.currentDataSet.Name = this.currentDataSetName;

            ComboBoxItem item = this.cmbReactionType.SelectedItem as ComboBoxItem;
            this.currentDataSet.Type = item.Tag as string; 

            this.currentDataSet.Comment = this.txbComment.Text;

            // Update others
            this.currentDataSet.Reactions.Clear();

            for (int i = 0; i < this.reactionTable.Rows.Count; i++)
            {
                DataRow row = this.reactionTable.Rows[i];

                Reaction reaction = row[FIELD_REACTION] as Reaction;
                // Sequence numbers follow grid position, e.g. the third row gets 3, and names come
                // from the grid cells rather than from the Reaction.
                reaction.SequenceNumber = i + 1;
                reaction.ReactionName = row[FIELD_REACTION_NAME] as string;

                this.currentDataSet.Reactions.Add(reaction.ReactionID, reaction);
            }
        }

        /// <summary>
        /// Submits change.
        /// </summary>
        private void SubmitChange()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // The wait cursor stays for the whole save and is restored when the using block ends.
            using (new CursorChangeTransaction(Cursors.Wait))
            {
                // A new set is inserted; an existing one is updated.
                if (this.isNewAdded)
                {
                    this.reactionSetManager.InsertReactionDataSet(new ReactionDataSet[] { this.currentDataSet });
                }
                else
                {
                    this.reactionSetManager.UpdateReactionDataSet(new ReactionDataSet[] { this.currentDataSet });

                    // Compares names with the snapshot, ignoring case. Changing "Set A" to "set a"
                    // updates the set but does not call the project rename.
                    if (string.Compare(this.currentDataSetName, this.reactionDataSetClone.Name, true) != 0)
                    {
                        this.reactionSetManager.RenameReactionDataSetInProject(this.currentDataSet.ID, this.currentDataSetName);
                    }
                }

                // Listeners are notified before the manager is told that this set's ID was
                // modified.
                this.NotifyChange();

                this.reactionSetManager.ReactionModifiedInProject(new long[] { this.currentDataSet.ID });
            }
        }

        /// <summary>
        /// Notifies change.
        /// </summary>
        private void NotifyChange()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            using (new CursorChangeTransaction(Cursors.Wait))
            {
                // A DataOperation, when present, has its step's dynamic list manager told that
                // source data changed.
                if (this.dop != null)
                {
                    DynamicListManager manager = DynamicListManager.GetDynamicListManagerSingleton(m_abpdpnl, this.dop.StepID);
                    manager.SourceDataListUpdateNotification(this.ToString(), this.dop);
                }

                // The unmanaged host is told of the project change only when a callback is
                // registered.
                if (ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
                {
                    ABPDUnmanagedInterface.ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyProjectChange();
                }
            }
        }

        /// <summary>
        /// Changes reactionDataset.
        /// </summary>
        /// <param name="previousItem">Text: Previous dataset.</param>
        /// <returns>Text: Whether successfully changed.</returns>
        private bool ChangeReactionDataSet(ComboBoxItem previousItem)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            bool bSuccess = true;

            // No prompt is needed when no set is loaded or there is no previous item, such as on
            // the first selection.
            if (this.currentDataSet == null || previousItem == null)
            {
                return bSuccess;
            }

            string currentName = previousItem.Content as string;
            // Clean sets switch without asking. Dirty ones open a modal Save/Discard/Cancel
            // dialog.
            if (this.modifyFlag.ModifiedFlagProperty)
            {
                bool bSave = false;
                ConfirmChangedDlg changedDlg = new ConfirmChangedDlg();
                changedDlg.ShowDialog();
                switch (changedDlg.UserSelection)
                {
                    case ConfirmChangedDlg.UserSelectionType.Save:
                        bSave = true;
                        // A set that fails validation is not saved, and the switch goes back to
                        // the previous set.
                        if (!this.ValidateInput())
                        {
                            this.isPreviousReactionDataSet = true;
                            bSave = false;
                        }

                        break;

                    case ConfirmChangedDlg.UserSelectionType.Cancel:
                        this.isPreviousReactionDataSet = true;
                        break;

                    case ConfirmChangedDlg.UserSelectionType.Discard:
                        // Discarding puts the set's stored name back on the old item, undoing a
                        // rename that was never applied.
                        previousItem.Content = this.currentDataSet.Name;
                        this.isPreviousReactionDataSet = false;
                        break;

                    default:
                        break;
                }

                if (this.isPreviousReactionDataSet)
                {
                    // Reselecting the old item raises a nested selection event.
                    // isPreviousReactionDataSet makes the handler ignore that event.
                    this.cmbReactionDataSet.SelectedItem = previousItem;
                    bSuccess = false;
                }

                if (bSave)
                {
                    // At this point currentDataSet is still the previous set, so that set is saved
                    // before the new one loads.
                    this.UpdateDataInMemory();
                    this.SubmitChange();
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Changes grid row definitions.
        /// </summary>
        /// <param name="isExpanded">Text: Expanded or collapsed.</param>
        private void ChangeRowDefinitions(bool isExpanded)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());
            // Window height switches between 680 and 340, and the expander row between a star
            // share and a fixed 25 units.
            this.Height = isExpanded ? EXPANDED_HEIGHT : COLLAPSED_HEIGHT;
            this.gridMainBody.RowDefinitions[EXPANDER_GRIDROW].Height = isExpanded ? this.expandedWidth : this.collapsedWidth;
        }

        /// <summary>
        /// Gets reaction from recordIndex.
        /// </summary>
        /// <param name="recordIndex">Text: Index for activeRecord.</param>
        /// <returns>Text: Reaction selected.</returns>
        private Reaction GetReaction(int recordIndex)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            Reaction react = null;

            // Out-of-range indices, including -1, return null instead of throwing.
            if (recordIndex > -1 && recordIndex < this.dgvReaction.Records.Count)
            {
                DataRecord record = this.dgvReaction.Records[recordIndex] as DataRecord;
                react = record.Cells[FIELD_REACTION].Value as Reaction;
            }

            return react;
        }

        /// <summary>
        /// Gets active reaction.
        /// </summary>
        /// <param name="activeRecordIndex">Text: Index of active record.</param>
        /// <returns>Text: Active reaction.</returns>
        private Reaction GetActiveReaction(out int activeRecordIndex)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // The grid's active record index is returned through the out parameter, and the
            // reaction for it is looked up, which may be null.
            activeRecordIndex = DialogHelper.GetActiveRecordIndex(this.dgvReaction);
            return this.GetReaction(activeRecordIndex);
        }

        /// <summary>
        /// Swaps Reaction.
        /// </summary>
        /// <param name="rowIndex1">Text: Index of Row 1.</param>
        /// <param name="rowIndex2">Text: Index of Row 2.</param>
        private void SwapReaction(int rowIndex1, int rowIndex2)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Only name and Reaction are swapped; sequence numbers stay with the positions and are
            // rewritten by UpdateReactionGrid.
            this.dgvReaction.DataSource = null;

            string name = null;
            Reaction react = null;
            DataRow row1 = this.reactionTable.Rows[rowIndex1];
            DataRow row2 = this.reactionTable.Rows[rowIndex2];

            name = row1[FIELD_REACTION_NAME] as string;
            react = row1[FIELD_REACTION] as Reaction;

            row1[FIELD_REACTION_NAME] = row2[FIELD_REACTION_NAME];
            row1[FIELD_REACTION] = row2[FIELD_REACTION];

            row2[FIELD_REACTION_NAME] = name;
            row2[FIELD_REACTION] = react;

            this.dgvReaction.DataSource = this.reactionTable.DefaultView;
        }

        /// <summary>
        /// Inserts reaction in the grid
        /// </summary>
        /// <param name="rowIndex">Text: Index of row.</param>
        /// <param name="reaction">Text: Reaction to be inserted.</param>
        private void InsertReaction(int rowIndex, Reaction reaction)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            this.dgvReaction.DataSource = null;

            // Adding and then removing the row yields a DataRow of this table's schema that is not
            // in the table. Name and Reaction are assigned again before InsertAt places the row at
            // rowIndex.
            DataRow row = this.reactionTable.Rows.Add(-1, reaction.ReactionName, reaction);
            this.reactionTable.Rows.RemoveAt(this.reactionTable.Rows.Count - 1);
            row[FIELD_REACTION_NAME] = reaction.ReactionName;
            row[FIELD_REACTION] = reaction;
            this.reactionTable.Rows.InsertAt(row, rowIndex);

            // The sequence column is not set here; callers run UpdateReactionGrid after the
            // insert.
            this.dgvReaction.DataSource = this.reactionTable.DefaultView;
        }

        /// <summary>
        /// Whether can change reaction.
        /// </summary>
        /// <param name="isActiveCell">Text: Whether is active cell.</param>
        /// <param name="newSelectedIndex">Text: New selected index.</param>
        /// <returns>Text: Whether can change reaction.</returns>
        private bool CanChangeReaction(bool isActiveCell, int newSelectedIndex)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            bool bSuccess = true;

            // Checks only when a previous row is recorded and the target row differs from it.
            // Staying on the same row always succeeds.
            if (this.previousRecordIndex > -1 && this.previousRecordIndex != newSelectedIndex)
            {
                this.GetReaction(this.previousRecordIndex);

                // Whether current react property is valid. 
                if (this.modifyFlag.ModifiedFlagProperty && !this.reactDetailControl.Validate(false))
                {
                    bSuccess = false;
                    if (isActiveCell)
                    {
                        this.isPreviousRecord = true;
                        DataRecord record = this.dgvReaction.Records[this.previousRecordIndex] as DataRecord;
                        this.dgvReaction.ActiveCell = record.Cells[FIELD_REACTION_NAME];
                        this.dgvReaction.ActiveRecord = null;
                        this.isPreviousRecord = false;
                    }
                    else
                    {
                        this.isPreviousRecord = true;
                        this.dgvReaction.ActiveRecord = this.dgvReaction.Records[this.previousRecordIndex];
                        this.dgvReaction.ActiveCell = null;
                        this.isPreviousRecord = false;
                    }
                }
                else
                {
                    // Otherwise the detail control's reaction is written back into the row being
                    // left.
                    this.UpdateReactionDetailInMemory(this.previousRecordIndex);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Updates reaction detail into memory.
        /// </summary>
        /// <param name="recordIndex">Text: Index of the record.</param>
        private void UpdateReactionDetailInMemory(int recordIndex)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Indices outside 0..count-1 are ignored, so callers may pass -1 safely.
            if (recordIndex < 0 || recordIndex > this.dgvReaction.Records.Count - 1)
            {
                return;
            }

            DataRecord record = this.dgvReaction.Records[recordIndex] as DataRecord;
            // The detail control's reaction takes its name from the grid cell and is stored back
            // in the row, so the grid name wins.
            Reaction react = this.reactDetailControl.RecationData;
            react.ReactionName = record.Cells[FIELD_REACTION_NAME].Value as string;
            record.Cells[FIELD_REACTION].Value = react;
        }

        /// <summary>
        /// Activattings item.
        /// </summary>
        /// <param name="isActiveCell">Text: Whether is active cell.</param>
        /// <param name="newIndex">Text: Index if new item.</param>
        /// <param name="e">Text: Rountered event.</param>
        private void ActivatingItem(bool isActiveCell, int newIndex, Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs e)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // The dirty state is saved before the move, so ReactionSelectionChanged can restore it
            // after loading the next reaction.
            this.isModified = this.modifyFlag.ModifiedFlagProperty;

            // Guards against re-entry while CanChangeReaction is putting the previous row back.
            if (this.isPreviousRecord)
            {
                return;
            }

            if (!this.CanChangeReaction(isActiveCell, newIndex))
            {
                // Cancelling the activation keeps the user on the invalid row.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Event raised when selection of reaction changed.
        /// </summary>
        private void ReactionSelectionChanged()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // previousRecordIndex is updated through the out parameter, which is how the row being
            // left is tracked between activations.
            Reaction selectedReaction = this.GetActiveReaction(out this.previousRecordIndex);
            this.reactDetailControl.RecationData = selectedReaction;
            // Restores the dirty state saved in ActivatingItem, so merely loading a reaction does
            // not change it.
            this.modifyFlag.ModifiedFlagProperty = this.isModified;
        }

        private void InitializeDialogStatus()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            DialogStatus status = null;
            // Status is keyed by the window title, and the key is passed by ref.
            string key = this.Title;

            if (DialogStatusManager.DialogStatusMgr.LoadDialogStatus(ref key, out status))
            {
                DialogStatusManager.DialogStatusMgr.InitializeDialogStatus(this, status);

                // Only 1 bit so its fixed.
                if (status.ExpanderStatusArr.Length > 0)
                {
                    this.expanderDetail.IsExpanded = status.ExpanderStatusArr[0];
                }
            }
        }

        /// <summary>
        /// Save Dialog Status
        /// </summary>
        private void SaveDialogStatus()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            DialogStatus status = new DialogStatus(this);
            // Stores exactly one bit, the expander state, which InitializeDialogStatus reads back
            // as element 0.
            status.ExpanderStatusArr = new System.Collections.BitArray(new bool[] { this.expanderDetail.IsExpanded });
            DialogStatusManager.DialogStatusMgr.SetDialogStatus(this.Title, status);
        }

        /// <summary>
        /// Enables buttons.
        /// </summary>
        /// <param name="isEnabled">Text: Whether is enabled.</param>
        private void EnableButtons(bool isEnabled)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Covers the eight set-level buttons; the grid's row buttons are handled by
            // SetStatusForReactionGrid.
            this.btnRename.IsEnabled = isEnabled;
            this.btnNew.IsEnabled = isEnabled;
            this.btnNewSameAs.IsEnabled = isEnabled;
            this.btnApply.IsEnabled = isEnabled;
            this.btnRevert.IsEnabled = isEnabled;
            this.btnDelete.IsEnabled = isEnabled;
            this.btnClose.IsEnabled = isEnabled;
            this.btnViewReactionText.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Enables all editale controls.
        /// </summary>
        /// <param name="isEnabled">Text: Whether is enabled.</param>
        private void EnableAllEditaleControls(bool isEnabled)
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Enables all controls
            this.cmbReactionDataSet.IsEnabled = isEnabled;
            this.cmbReactionType.IsEnabled = isEnabled;
            this.txbComment.IsEnabled = isEnabled;
            this.groupBoxReaction.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Sets status for reaction grid.
        /// </summary>
        private void SetStatusForReactionGrid()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // All grid buttons are enabled first and then restricted: with 0 rows only Insert
            // stays enabled, and with 1 row Move Up and Move Down are off.
            this.btnMoveReactionDown.IsEnabled = true;
            this.btnMoveReactionUP.IsEnabled = true;
            this.btnCopyReaction.IsEnabled = true;
            this.btnDeleteReaction.IsEnabled = true;
            this.btnInsertReaction.IsEnabled = true;
            this.expanderDetail.IsEnabled = true;

            if (this.reactionTable.Rows.Count == 0)
            {
                this.btnMoveReactionDown.IsEnabled = false;
                this.btnMoveReactionUP.IsEnabled = false;
                this.btnCopyReaction.IsEnabled = false;
                this.btnDeleteReaction.IsEnabled = false;
                this.expanderDetail.IsEnabled = false;
            }

            if (this.reactionTable.Rows.Count == 1)
            {
                this.btnMoveReactionDown.IsEnabled = false;
                this.btnMoveReactionUP.IsEnabled = false;
            }

            if (this.reactionTable.Rows.Count > 0)
            {
                // Any set with reactions gets the detail expander opened.
                this.expanderDetail.IsExpanded = true;
            }
        }

        /// <summary>
        /// Sets status when initialized item.
        /// </summary>
        private void SetStatusWhenInitialItem()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // A new, unapplied set keeps the new-item layout instead.
            if (this.isNewAdded)
            {
                this.SetStatusWhenCreateNewItem();
                return;
            }

            this.EnableAllEditaleControls(true);
            this.expanderDetail.IsEnabled = true;
            this.SetStatusForReactionGrid();

            // With no sets at all, everything is disabled except New and Close.
            if (this.cmbReactionDataSet.Items.Count == 0)
            {
                this.EnableAllEditaleControls(false);
                this.groupBoxReaction.IsEnabled = false;
                this.EnableButtons(false);
                this.btnNew.IsEnabled = true;
                this.btnClose.IsEnabled = true;
                this.expanderDetail.IsExpanded = false;
                return;
            }

            // A clean set has nothing to apply or revert, so those two buttons stay off.
            this.EnableButtons(true);
            this.btnApply.IsEnabled = false;
            this.btnRevert.IsEnabled = false;
        }

        /// <summary>
        /// Sets status when new item is created.
        /// </summary>
        private void SetStatusWhenCreateNewItem()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // Sets isNewAdded itself, so the layout and the save path both treat the set as new.
            this.isNewAdded = true;
            this.EnableAllEditaleControls(true);

            // The set list is locked until the new set is applied or reverted; New, New Same As
            // and Delete are off too.
            this.cmbReactionDataSet.IsEnabled = false;
            this.SetStatusForReactionGrid();
            this.EnableButtons(true);
            this.btnNewSameAs.IsEnabled = false;
            this.btnNew.IsEnabled = false;
            this.btnDelete.IsEnabled = false;
        }

        /// <summary>
        /// Sets status when edit item.
        /// </summary>
        private void SetStatusWhenEditItem()
        {
            abpdcc.LogMethodCall(MethodBase.GetCurrentMethod());

            // An empty list first gets the initial layout, and then the checks below still run.
            if (this.cmbReactionDataSet.Items.Count == 0)
            {
                this.SetStatusWhenInitialItem();
            }

            if (this.isNewAdded)
            {
                this.SetStatusWhenCreateNewItem();
                return;
            }

            // Apply and Revert become available, and New and New Same As stay off while edits are
            // pending. The set list remains enabled, so switching goes through the save prompt.
            this.EnableButtons(true);
            this.SetStatusForReactionGrid();
            this.btnNewSameAs.IsEnabled = false;
            this.btnNew.IsEnabled = false;
        }

        /// <summary>
        /// Set to the name dialogs' topic just before nameFactory.GetNewName receives this dialog,
        /// as required by ISetNewAndRenameHelpID.
        /// </summary>
        public string HelpTopicID { get; set; }
        #endregion <Help Methods>
    }
}
