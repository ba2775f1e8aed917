using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;

using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using Cell = Infragistics.Windows.DataPresenter.Cell;

using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.ErrorReporter;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Utility;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// UserControl for showing the reaction information.
    /// </summary>
    public partial class ReactionView : UserControl
    {
        #region member variables

        /// <summary>
        /// Name of the Coeff field
        /// </summary>
        private const String FIELD_COEFF = "Coeff";

        /// <summary>
        /// Name of the Component field
        /// </summary>
        private const String FIELD_COMPONENT = "Component";

        /// <summary>
        /// Name of the Phase field
        /// </summary>
        private const String FIELD_PHASE = "Phase";

        /// <summary>
        /// Name of the Exponent field
        /// </summary>
        private const String FIELD_EXPONENT = "Exponent";

        /// <summary>
        /// Name of the Amount field
        /// </summary>
        private const String FIELD_AMOUNT = "Amount";

        /// <summary>
        /// Name of the HeatValue field
        /// </summary>
        private const String FIELD_HEAT = "HeatValue";

        /// <summary>
        /// Name of the HeatUOM field
        /// </summary>
        private const String FIELD_HEAT_UOM = "HeatUOM";

        /// <summary>
        /// Name of the Object field
        /// </summary>
        private const String FIELD_OBJECT = "Object";

        /// <summary>
        /// When this flag is set to true, the content in the grid is changed by system, not by human.
        /// </summary>
        private bool isAutoUpdated = false;

        /// <summary>
        /// Data source of the grid
        /// </summary>
        private DataTable sourceTable = new DataTable();

        /// <summary>
        /// This flag indicates that the ReactView is used to display reactant.
        /// </summary>
        private bool isReactant = false;

        /// <summary>
        /// The height of the DataGrid is limited to show at most 10 rows.
        /// </summary>
        private const int MAX_COUNT = 10;

        /// <summary>
        /// Display all pure components defined in the project.
        /// </summary>
        private ObservableCollection<PureComponent> m_obscPureComponents = new ObservableCollection<PureComponent>(); 

        /// <summary>
        /// The style for editor to show read-only fields
        /// </summary>
        private Style disableStyle;

        /// <summary>
        /// The style for editor to render ABPD pure components
        /// </summary>
        private Style componentStyle;

        /// <summary>
        /// The style for editor to show phase information
        /// </summary>
        private Style phaseComboBoxStyle;

        /// <summary>
        /// Location of project properties, names, and file paths for each of the Batch.plus tendencies
        /// </summary>
        /// <remarks>Optional - May be left null if the project location is not important</remarks>
        private ABPDProjectNamesLocations projectLocation;

        /// <summary>
        /// ReactionSetManager for use in getting pure components from the grid
        /// </summary>
        private ReactionSetManager reactionSetManager;

        /// <summary>
        /// MaterialManger for use in checking component data
        /// </summary>
        private MaterialManager materialManager;

        /// <summary>
        ///  Keep all elements using their coefficient ID as key.
        /// </summary>
        private Dictionary<long, ReactElement> reactElementDictionary = null; 

        /// <summary>
        /// This flag is used to determine whether user has made some changes.
        /// </summary>
         private ModifiedFlag modifiedFlag = new ModifiedFlag();

         /// <summary>
         /// This is used to track the type of reaction
         /// </summary>
         private string reactionType = "Shortcut";

         /// <summary>
         /// This is used to convert the human from base heat of formation value.
         /// </summary>
         private string heatUOMInUI = string.Empty;

        #endregion

        #region construction

        public ReactionView()
        {
            InitializeComponent();
            Initialize();
            RegisterEvents();
        }
        #endregion

        #region Overrided methods

        /// <summary>
        /// Called when this class is initialized.
        /// </summary>
         private void Initialize()
        {
            componentStyle = DialogHelper.BuildComboBoxStyleObject(m_obscPureComponents);

            // Phase is fixed, so build the combobox style object here is enough.
            String[] phaseNames = new String[] { "Gas", "Liquid", "Solid" };
            phaseComboBoxStyle = DialogHelper.BuildComboBoxStyleObject(phaseNames);

            //Make the Amount and Heat of Formation fields read only 
            disableStyle = new Style(typeof(XamTextEditor));
            disableStyle.Setters.Add(new Setter(UIElement.FocusableProperty, false));
            disableStyle.Setters.Add(new Setter(UIElement.IsEnabledProperty, false));
            disableStyle.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.SteelBlue));

            //Bind the ABPD component to comboboxes in the DataGrid.
            dgvReactionView.FieldLayouts[0].Fields[FIELD_COMPONENT].Settings.EditorStyle = componentStyle;
            dgvReactionView.FieldLayouts[0].Fields[FIELD_COMPONENT].Settings.EditorType = typeof(XamComboEditor);

            //Show all columns
            InitialColumns();

            SetData();

            ReactionType = "Shortcut";
        }
        /// <summary>
        /// Initial data source columns
        /// </summary>
        private void InitialColumns()
        {
            sourceTable = new DataTable();

            sourceTable.Columns.Add(FIELD_COEFF);
            sourceTable.Columns.Add(FIELD_COMPONENT, typeof(PureComponent));
            sourceTable.Columns.Add(FIELD_PHASE);
            sourceTable.Columns.Add(FIELD_EXPONENT);
            sourceTable.Columns.Add(FIELD_AMOUNT);
            sourceTable.Columns.Add(FIELD_HEAT);
            sourceTable.Columns.Add(FIELD_HEAT_UOM);
            sourceTable.Columns.Add(FIELD_OBJECT, typeof(ReactElement));

            dgvReactionView.DataSource = sourceTable.DefaultView;
        }

        /// <summary>
        /// Register events callback methods.
        /// </summary>
        private void RegisterEvents()
        {
            this.LostFocus += new RoutedEventHandler(Control_LostFocus);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(Control_IsEnabledChanged);
            dgvReactionView.CellUpdated += dgvReactionView_CellUpdated;
            dgvReactionView.KeyDown += dgvReactionView_KeyDown;
        }

        /// <summary>
        /// Rebuild the ReactElements from the rows that have a component.
        /// </summary>
        private void GetData()
        {
            // A fresh dictionary is built on every read of ReactElements, so rows whose component
            // was cleared drop out. Their elements are not carried over.
            reactElementDictionary = new Dictionary<long, ReactElement>();

            Int32 sequenceNumber = 0;
            foreach (DataRow row in sourceTable.Rows)
            {
                PureComponent component = row[FIELD_COMPONENT] as PureComponent;
                if (component == null)
                {
                    // Rows without a component are skipped entirely. Their coefficient, phase or
                    // exponent are ignored and no sequence number is used up.
                    continue;
                }

                ReactElement element = row[FIELD_OBJECT] as ReactElement;
                if (element == null)
                {
                    long id;
                    //This is a new element.
                    if (reactionSetManager == null || !reactionSetManager.GetUniqueID(out id, ReactionSetManager.IDType.elementID))
                    {
                        // When no ID can be obtained (no manager, or the manager refuses), the row
                        // is left out of the result instead of adding an element with no key.
                        continue;
                    }
                    element = new ReactElement(id, component.MaterialID);
                }

                // Dictionary.Add throws if two rows hold elements with the same CoefficientID.
                reactElementDictionary.Add(element.CoefficientID, element);
                element.Coefficient = Convert.ToDouble(row[FIELD_COEFF]);
                element.Component = component;
                // Phase and exponent are reset first so only the field that belongs to the current
                // reaction type survives. For example, a Power Law element keeps no stale phase.
                element.Phase = null;
                element.KineticExponent = null;

                switch (reactionType)
                {
                    case "Shortcut":
                    case "LHHW":
                        // For LHHW the phase cells are nulled by the ReactionType setter, so this
                        // normally stores null.
                        element.Phase = row[FIELD_PHASE] as String;
                        break;

                    case "Power Law":
                        object exponent = row[FIELD_EXPONENT];
                        if (exponent != null && !string.IsNullOrEmpty(exponent.ToString()))
                        {
                            element.KineticExponent = Convert.ToDouble(exponent);
                        }
                        break;
                }

                // Sequence numbers count only the rows kept, so they stay contiguous from 0 even
                // when blank rows lie between them.
                element.SequenceNumber = sequenceNumber;
                sequenceNumber++;
            }
        }

        /// <summary>
        /// Try to update the data set to ReactElement according to user input.
        /// </summary>
        /// <param name="rowIndex">-1 means there is no change, others are the row index of the active row</param>
        /// <param name="fieldName">field name that indicate a input value is updated</param>
        private void UpdateReactElementValue(Int32 rowIndex, String fieldName)
        {
            // Indexes outside the record range, including -1, mean there is nothing to update.
            if (rowIndex < 0 || rowIndex > dgvReactionView.Records.Count - 1)
            {
                return;
            }

            DataRecord record = dgvReactionView.Records[rowIndex] as DataRecord;

            // Row and record share an index only while the grid shows the DefaultView unsorted and
            // unfiltered.
            ReactElement reactElement = sourceTable.Rows[rowIndex][FIELD_OBJECT] as ReactElement;

            long id;
            //This is a new element.
            if (reactElement == null && reactionSetManager != null && reactionSetManager.GetUniqueID(out id, ReactionSetManager.IDType.elementID))
            {
                reactElement = new ReactElement(id, -1);

                // A new element is registered right away under its fresh ID. This throws if
                // reactElementDictionary is still null, for example before ReactElements has been
                // set or read.
                reactElementDictionary.Add(id, reactElement);
            }
            if (reactElement == null)
            {
                return;
            }

            // other fields are editable 
            switch (fieldName)
            {
                case FIELD_COEFF:
                    reactElement.Coefficient = Convert.ToDouble(record.Cells[FIELD_COEFF].Value);

                    break;
                case FIELD_COMPONENT:
                    reactElement.Component = record.Cells[FIELD_COMPONENT].Value as PureComponent;

                    break;
                case FIELD_PHASE:
                    reactElement.Phase = record.Cells[FIELD_PHASE].Value as String;

                    break;
                case FIELD_EXPONENT:
                    reactElement.KineticExponent = Convert.ToDouble(record.Cells[FIELD_EXPONENT].Value);

                    break;
            }

            // Writing the derived Amount and Heat cells raises CellUpdated again; the flag stops
            // that from being handled as a user edit.
            isAutoUpdated = true;

            //amount, heatvalue and heat value unit change may be caused by component , coeff.
            Nullable<Double> heat = null;
            String unit = null;
            ConvertHeatInformation(reactElement, out heat, out unit);
            // The heat shown comes from ConvertHeatInformation, so it is in the UI heat unit when
            // one is set, otherwise in the element's own unit.
            record.Cells[FIELD_HEAT].Value = GetFormatedValue(heat, "g8");
            record.Cells[FIELD_HEAT_UOM].Value = unit;
            record.Cells[FIELD_AMOUNT].Value = GetFormatedValue(reactElement.Amount, "g8");

            isAutoUpdated = false;

            // The element is written back to the hidden column so a row created by this edit keeps
            // its element for later edits and for GetData.
            sourceTable.Rows[rowIndex][FIELD_OBJECT] = reactElement;

            NotifyChange();
        }
        /// <summary>
        /// Set data for ReactElements with internal value 
        /// </summary>
        private void SetData()
        {
            string displayPhase = null;

            sourceTable.Rows.Clear();

            int count = 0;

            if (reactElementDictionary != null)
            {
                //sort the record
                List<ReactElement> elementList = new List<ReactElement>();
                elementList.AddRange(reactElementDictionary.Values);
                // A stable insertion sort with ReactElement.Compare fixes the row order, so the
                // same elements always load in the same order.
                SortHelper.InsertSort(elementList, new Comparison<ReactElement>(ReactElement.Compare));

                foreach (ReactElement element in elementList)
                {
                    // Power Law is not listed, so displayPhase keeps the value from the previous
                    // element, or null if there is none.
                    switch (reactionType)
                    {
                        case "Shortcut":
                            displayPhase = element.Phase;
                            break;
                        case "LHHW":
                            displayPhase = null;
                            break;
                    }

                    double? value = element.HeatOfFormation;
                    string uom = element.HeatUOM;

                    // The heat values read just above are overwritten here; the displayed values
                    // come only from ConvertHeatInformation.
                    ConvertHeatInformation(element, out value, out uom);

                    sourceTable.Rows.Add(element.Coefficient,  //"Coeff"
                                                     element.Component,//"Component"
                                                     displayPhase,    //"Phase"
                                                     element.KineticExponent, //"Exponent"
                                                     GetFormatedValue(element.Amount, "g8"),
                                                     GetFormatedValue(value, "g8"),//"Heat Value",
                                                     uom, //"Heat Value Unit" 
                                                     element //Hidden field, save the reference to the internal ReactElement
                                                     );
                    count++;
                    // At most MAX_COUNT rows are shown. Elements beyond the tenth stay in the
                    // dictionary but get no row, so the next GetData drops them.
                    if (count >= MAX_COUNT)
                    {
                        break;
                    }
                }

                // Change is signalled only when elements were loaded; a null dictionary just
                // produces blank rows.
                NotifyChange();
            }

            //append empty rows
            for (Int32 i = count; i < MAX_COUNT; i++)
            {
                // Blank rows pad the table to MAX_COUNT so the user can type new entries into
                // them.
                sourceTable.Rows.Add(null, //"Coeff"
                                                   null,    //"Component"
                                                   null,    //"Phase"
                                                   null, //"Exponent"
                                                   null, //"Amount",
                                                   null, //"Heat Value",
                                                   null, //"Heat Value Unit" 
                                                   null //Hidden field, save the reference to the internal ReactElement
                                                   ); 
            }

            dgvReactionView.DataSource = sourceTable.DefaultView;
        }

        /// <summary>
        /// Validate cell value. 
        /// </summary>
        /// <param name="fieldName">field name</param>
        /// <param name="fieldValue">field value</param>
        /// <param name="rowSequence">row sequence</param>
        /// <returns>
        /// true if all of  the value are fine
        /// false otherwise.
        /// </returns>
        private Boolean ValidateField(String fieldName, Object fieldValue, Int32 rowSequence)
        {
            Boolean isEmpty = fieldValue == null || string.IsNullOrEmpty(fieldValue.ToString());

            String sourceArea = ResourceKey.GetString("BatchPlus");
            String message = null;
            Boolean result = true;

            //when validate, there is no need to check whether the value is null.
            switch (fieldName)
            {
                case FIELD_COEFF:
                    result = IsDouble(fieldValue);
                    // A coefficient must be a number greater than 0. Both non-numbers and values
                    // of 0 or less report the same NULLCoefficient message.
                    if (result && Convert.ToDouble(fieldValue) <= 0)
                    {
                        result = false;
                    }
                    message = ResourceKey.GetFormattedString("NULLCoefficient", rowSequence);
                    break;

                case FIELD_COMPONENT:
                    result = fieldValue is PureComponent;
                    message = ResourceKey.GetFormattedString("NULLComponentInReactionDialog", rowSequence);
                    break;

                case FIELD_PHASE:
                    result = !isEmpty;
                    message = ResourceKey.GetFormattedString("NULLPhase", rowSequence);
                    // Phase is not used for LHHW, so an empty phase always passes.
                    if (reactionType == "LHHW")
                    {
                        result = true;
                    }
                    break;
                case FIELD_EXPONENT:
                    // The exponent may be any number, including zero or a negative value.
                    result = IsDouble(fieldValue);
                    message = ResourceKey.GetFormattedString("NULLExponent", rowSequence);
                    break;
            }

            // rowSequence is 1-based, so the record at rowSequence - 1 is the row being checked. A
            // value of -1 or less skips the focus move and error report.
            if (!result && rowSequence > -1)
            {
                DataRecord record = dgvReactionView.Records[rowSequence - 1] as DataRecord;

                //actively switch to the error cell.
                dgvReactionView.ActiveCell = record.Cells[fieldName];
                ErrorReporter.ErrorReporter.ReportError(sourceArea, ErrorLevel.msgError, message, true, false, false);
            }

            return result;
        }

        /// <summary>
        /// Try to scan all elements to check they are duplicated
        /// </summary>
        /// <returns>
        /// true if some records are duplicated
        /// false otherwise
        /// </returns>
        private Boolean IsRowDuplicated(List<String> fieldNameList)
        {
            Boolean result = false;
            // The pairwise scan stops at the first duplicate, so only one error is reported per
            // call.
            for (Int32 i = 0; i < dgvReactionView.Records.Count && !result; i++)
            {
                DataRecord firstRecord = dgvReactionView.Records[i] as DataRecord;
                if (firstRecord == null || IsNULLInput(firstRecord, fieldNameList))
                {
                    continue;
                }
                for (Int32 j = i + 1; j < dgvReactionView.Records.Count; j++)
                {
                    DataRecord secondRecord = dgvReactionView.Records[j] as DataRecord;
                    if (secondRecord == null || IsNULLInput(secondRecord, fieldNameList))
                    {
                        continue;
                    }

                    PureComponent component1 = firstRecord.Cells[FIELD_COMPONENT].Value as PureComponent;
                    PureComponent component2 = secondRecord.Cells[FIELD_COMPONENT].Value as PureComponent;

                    //if both records use the same component.
                    if (component2 == component1 || component2.MaterialID == component1.MaterialID)
                    {
                        result = true;

                        String sourceArea = ResourceKey.GetString("BatchPlus");

                        // The row numbers in the message are 1-based. For example, records 0 and 2
                        // are reported as rows 1 and 3.
                        String message = ResourceKey.GetFormattedString("ProductComponentDuplicate", component2.Name, i + 1, j + 1);
                        if (isReactant == true)
                        {
                            message = ResourceKey.GetFormattedString("ReactComponentDuplicate", component2.Name, i + 1, j + 1);
                        }

                        //actively switch to the error cell
                        dgvReactionView.ActiveCell = secondRecord.Cells[FIELD_COMPONENT];

                        ErrorReporter.ErrorReporter.ReportError(sourceArea, ErrorLevel.msgError, message, true, false, false);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// CellChanged event callback method
        /// Verify the lost cell(focus). Put changed cell into dataset.
        /// </summary>
        /// <param name="sender">XamDataGrid</param>
        /// <param name="e">request event information</param>
        private void dgvReactionView_CellUpdated(object sender, Infragistics.Windows.DataPresenter.Events.CellUpdatedEventArgs e)
        {
            try
            {
                // Edits made by code set isAutoUpdated; skipping them keeps derived-cell writes
                // from marking the view modified or recursing.
                if (isAutoUpdated)
                {
                    return;
                }

                this.modifiedFlag.ModifiedFlagProperty = true;
                //verify the cell firstly
                if (ValidateField(e.Cell.Field.Name, e.Cell.Value, e.Cell.Record.Index + 1))
                {
                    //then try to rebuild element list.
                    UpdateReactElementValue(e.Cell.Record.Index, e.Cell.Field.Name);
                }

                NotifyChange();
            }
            catch (Exception exc)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.msgError, ResourceKey.GetFormattedString("UnexpectError", exc.ToString()), true, false, true);
            }
        }

        /// <summary>
        /// Delete selected elements when user press Delete key.
        /// </summary>
        /// <param name="sender">xamDataGrid</param>
        /// <param name="e">request event information</param>
        private void dgvReactionView_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.Key)
                {
                    case Key.Delete:
                        DeleteSelectedReactElement();
                        this.modifiedFlag.ModifiedFlagProperty = true;
                        NotifyChange();

                        break;
                }
            }
            catch (Exception exc)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.msgError, ResourceKey.GetFormattedString("UnexpectError", exc.ToString()), true, false, true);
            }
        }
        #endregion

        #region Handle events

        /// <summary>
        /// LostFocus event callback method
        /// tell the main control's pure component list view to focus on the right one.
        /// </summary>
        /// <param name="sender">XamDataGrid</param>
        /// <param name="e">request event information</param>
        private void Control_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {

                //Get the component id of current active cell 
                Int32 activeRecordIndex = DialogHelper.GetActiveRecordIndex(dgvReactionView);

                Int64 componentID = -1;
                // -1 is sent when there is no active row or the row has no component.
                if (activeRecordIndex != -1)
                {
                    PureComponent component = (dgvReactionView.Records[activeRecordIndex] as DataRecord).Cells[FIELD_COMPONENT].Value as PureComponent;
                    if (component != null)
                    {
                        componentID = component.MaterialID;
                    }
                }
                if (ActivePureComponentUpdated != null)
                {
                    ActivePureComponentUpdated(componentID);
                }

            }
            catch (Exception exc)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.msgError, ResourceKey.GetFormattedString("UnexpectError", exc.ToString()), true, false, true);
            }
        }
        /// <summary>
        /// IsEnabledChanged event callback method
        /// </summary>
        /// <param name="sender">XamDataGrid</param>
        /// <param name="e">request event information</param>
        private void Control_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                //Like CellUpdate event handler, many data grid's following operation will trigger many post processes, so clears binding, set the properties then reset binding. 
                 dgvReactionView.DataSource = null;
                foreach(Field field in dgvReactionView.FieldLayouts[0].Fields)
                {
                    field.Settings.AllowEdit = (bool)e.NewValue;
                }

                dgvReactionView.DataSource = sourceTable.DefaultView;
            }
            catch (Exception exc)
            {
                ErrorReporter.ErrorReporter.ReportError(ResourceKey.GetString("BatchPlus"), ErrorLevel.msgError, ResourceKey.GetFormattedString("UnexpectError", exc.ToString()), true, false, true);
            }
        }

        #endregion

        #region Public events

        /// <summary>
        /// This event is raised when the PureComponent ListView need to highlight specified component.
        /// </summary>
        public event ActivePureComponentUpdatedHandler ActivePureComponentUpdated;

        /// <summary>
        /// This event is raised when some changes are made in this view
        /// </summary>
        public event ReactElementUpdatedHandler ReactElementUpdated;

        #endregion
        #region Public interface

        /// <summary>
        /// Initialize method 
        /// </summary>
        /// <param name="location"></param>
        /// <param name="modifiedFlag"></param>
        public void Initialize(ABPDProjectNamesLocations location, ModifiedFlag modifiedFlag, Boolean isReactantArg)
        {
             projectLocation = location;

            // If no project is found, both managers stay null. ID allocation then fails, and
            // adding elements or updating components does nothing.
            Project project = Project.GetProject(projectLocation);
            if (project != null)
            {
                reactionSetManager = project.ReactionSetManager;
                materialManager = project.MaterialManager;
            }
            this.modifiedFlag = modifiedFlag;
            isReactant = isReactantArg;
        }

        /// <summary>
        /// Reaction type
        /// </summary>
        public String ReactionType
        {
            set
            {
                //inhibit much end-post processes.
                dgvReactionView.DataSource = null;
                reactionType = value;

                // Columns 0 to 2 belong to the leading fields. The phase or exponent column, when
                // one is shown, takes index 3, and Amount, Heat and Heat unit follow in order. For
                // example, Shortcut gives Phase 3, Amount 4, Heat 5, Unit 6, while LHHW gives
                // Amount 3, Heat 4, Unit 5.
                Int32 startColumnIndex = 3;
                switch (reactionType)
                {
                    case "Shortcut":
                        //This is necessary when switching from LHHW.
                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Column = startColumnIndex++;
                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Settings.AllowEdit = true;
                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Settings.EditorStyle = phaseComboBoxStyle;
                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Settings.EditorType = typeof(XamComboEditor);

                        dgvReactionView.FieldLayouts[0].Fields[FIELD_EXPONENT].Visibility = Visibility.Collapsed;

                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Visibility = Visibility.Visible;


                        break;

                    case "Power Law":
                        dgvReactionView.FieldLayouts[0].Fields[FIELD_EXPONENT].Visibility = Visibility.Visible;

                        dgvReactionView.FieldLayouts[0].Fields[FIELD_EXPONENT].Column = startColumnIndex++;

                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Visibility = Visibility.Collapsed;

                        break;

                    case "LHHW":
                        // Phase cells are cleared as system updates, so no validation or modified
                        // flag is triggered.
                        isAutoUpdated = true;

                        foreach (DataRow row in sourceTable.Rows)
                        {
                            row[FIELD_PHASE] = null;
                        }
                        isAutoUpdated = false;

                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Settings.EditorStyle = disableStyle;
                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Settings.EditorType = typeof(XamTextEditor);

                        dgvReactionView.FieldLayouts[0].Fields[FIELD_EXPONENT].Visibility = Visibility.Collapsed;
                        dgvReactionView.FieldLayouts[0].Fields[FIELD_PHASE].Visibility = Visibility.Collapsed;

                        break;
                }

                dgvReactionView.FieldLayouts[0].Fields[FIELD_AMOUNT].Column = startColumnIndex++;
                dgvReactionView.FieldLayouts[0].Fields[FIELD_HEAT].Column = startColumnIndex++;
                dgvReactionView.FieldLayouts[0].Fields[FIELD_HEAT_UOM].Column = startColumnIndex++;
                //Make the readonly style 
                dgvReactionView.FieldLayouts[0].Fields[FIELD_AMOUNT].Settings.EditorStyle = disableStyle;
                dgvReactionView.FieldLayouts[0].Fields[FIELD_HEAT].Settings.EditorStyle = disableStyle;
                dgvReactionView.FieldLayouts[0].Fields[FIELD_HEAT_UOM].Settings.EditorStyle = disableStyle;

                dgvReactionView.DataSource = sourceTable.DefaultView;
            }
        }
        /// <summary>
        /// A public method to expose the ABPDComponent list
        /// </summary>
        public ObservableCollection<PureComponent> ObscPureComponents
        {
            get
            {
                return m_obscPureComponents;
            }
        }            
        /// <summary>
        /// A dictionary to expose the ReactionElements that saved in this control.
        /// </summary>
        public Dictionary<Int64, ReactElement> ReactElements
        {
            get
            {
                // Each read rebuilds the dictionary from the grid rows, so callers see current
                // cell values but get a new dictionary instance.
                GetData();

                return reactElementDictionary;
            }
            set
            {
                reactElementDictionary = value;
                // Assigning reloads the grid from the new dictionary and discards what is
                // currently in the rows.
                SetData();
            }
        }

        /// <summary>
        /// Heat unit
        /// </summary>
        public String HeatUnit
        {
            set
            {
                //all components have been initialized, see the xaml file.
                heatUOMInUI = value;
                //inhibit much end-post processes.
                dgvReactionView.DataSource = null;
                foreach (DataRow row in sourceTable.Rows)
                {
                    ReactElement reactElement = row[FIELD_OBJECT] as ReactElement;
                    if (reactElement != null)
                    {
                        row[FIELD_HEAT_UOM] = heatUOMInUI;
                        // Only rows that hold an element are converted, from the element's stored
                        // unit to the new UI unit.
                        row[FIELD_HEAT] = ABPDConversion.ConvertUOM(reactElement.HeatUOM, reactElement.HeatOfFormation, heatUOMInUI);
                    }
                }

                dgvReactionView.DataSource = sourceTable.DefaultView;
            }
            get
            {
                return heatUOMInUI;
            }
        }

        /// <summary>
        /// Total Amount of reaction
        /// </summary>
        public Double TotoalAmount
        {
            get
            {
                Double result = 0.0;
                if (reactElementDictionary != null)
                {
                    // Uses the dictionary as last built; it does not read pending grid edits
                    // unless ReactElements was read first.
                    result = ReactElement.CaculateTotalAmount(reactElementDictionary.Values);
                }
                return result;
            }
        }
        /// <summary>
        /// Validate whether all fields and records are valid.
        /// </summary>
        /// <returns>
        /// true All of fields and records are valid and not duplicated.
        /// false Records are invalid or duplicated.
        /// </returns>
        public bool Validate()
        {
            Boolean result = true;
            List<string> nameList = new List<string>();

            //when any one of these fields is not empty, validation will happen;
            nameList.Add(FIELD_COEFF);
            nameList.Add(FIELD_COMPONENT);

            switch (reactionType)
            {
                case "LHHW":
                case "Shortcut":
                    nameList.Add(FIELD_PHASE);
                    break;

                case "Power Law":
                    nameList.Add(FIELD_EXPONENT);
                    break;
            }

            //commit all messages.
            EndEditMode();

            string message = null;
            string mysourceArea = ResourceKey.GetString("BatchPlus");

            Int32 recordCount = 0;
            for (Int32 i = 0; i < dgvReactionView.Records.Count && result; i++)
            {
                DataRecord record = dgvReactionView.Records[i] as DataRecord;
                // Rows empty in every checked field are skipped and do not count. A row with any
                // checked field filled must then pass all of them.
                if (record == null || IsNULLInput(record, nameList))
                {
                    continue;
                }
                recordCount++;
                //Check all column of each row
                foreach (String fieldName in nameList)
                {
                    Cell cell = record.Cells[fieldName];
                    if (!ValidateField(fieldName, cell.Value, i + 1))
                    {
                        result = false;
                        break;
                    }
                }

                // need to check whether the material has a molecular weight.
                if (result)
                {
                    PureComponent pureComponent = record.Cells[FIELD_COMPONENT].Value as PureComponent;
                    // Property ID 1 is read as molecular weight, going by the NoMolecularWeight
                    // message. The component is not null here because it passed validation above.
                    MaterialProperty property = pureComponent.GetProperty(1L);

                    if (property == null || string.IsNullOrEmpty(property.Value))
                    {
                        result = false;

                        message = ResourceKey.GetFormattedString("NoMolecularWeight",pureComponent.Name);
                        ErrorReporter.ErrorReporter.ReportError(mysourceArea, ErrorLevel.msgError, message, true, false, false);
                        dgvReactionView.ActiveCell = record.Cells[FIELD_COMPONENT];

                        break;
                    }

                }
            }

            //check whether there is at least one product
            if (recordCount == 0)
            {
                message = ResourceKey.GetString("NoProduct");
                if (isReactant)
                {
                    message = ResourceKey.GetString("NoReactant");
                }
                DataRecord record = dgvReactionView.Records[0] as DataRecord;
                dgvReactionView.ActiveCell = record.Cells[FIELD_COEFF];    
                ErrorReporter.ErrorReporter.ReportError(mysourceArea, ErrorLevel.msgError, message, true, false, false);
                result = false;
            }

            //Check whether the filled record was repeated.
            result = result && !IsRowDuplicated(nameList);

            return result;
        }

        /// <summary>
        /// GetAtomicInformation 
        /// </summary>
        /// <returns></returns>
        public AtomicInformation GetAtomicInformation()
        {
            AtomicInformation ai = new AtomicInformation();


            if (reactionSetManager != null && reactElementDictionary != null)
            {
                ai = reactionSetManager.GetAtomicInformation(reactElementDictionary.Values);
            }
            return ai;
        }

        /// <summary>
        /// Sum of the heat of all elements, expressed in the given unit
        /// </summary>
        /// <param name="UOM">The unit of the result</param>
        /// <returns>The total heat</returns>
        public Double GetHeat(String UOM)
        {
            Double result = 0.0;
            if (reactElementDictionary != null)
            {
                foreach (KeyValuePair<long, ReactElement> pair in reactElementDictionary)
                {
                    ReactElement element = pair.Value;
                    if (element.Heat.HasValue)
                    {
                        // Each element's heat is summed in the internal unit, then converted once
                        // to the requested UOM; elements without a heat value add nothing.
                        result += ABPDConversion.UserToInternal(element.HeatUOM, element.Heat.Value, 1.0, 1.0);
                    }
                }
                result = ABPDConversion.InternalToUser(UOM, result, 1.0, 1.0);
            }
            return result;
        }

        /// <summary>
        /// Get all components in this control and add them in a list
        /// </summary>
        /// <returns></returns>
        public List<PureComponent> GetCompoentList()
        {
            List<PureComponent> result = new List<PureComponent>();
            EndEditMode();

            foreach (DataRow row in sourceTable.Rows)
            {
                PureComponent component = row[FIELD_COMPONENT] as PureComponent;
                if (component != null)
                {
                    result.Add(component);
                }
            }

            return result;
        }

        /// <summary>
        /// Add a new element
        /// </summary>
        /// <returns>
        /// true if the new line was added successfully
        /// false otherwise
        /// </returns>
        public Boolean AddReactElement(PureComponent component)
        {
            Boolean result = false;

            ReactElement newElement = null;
            long id;

            //Store all new line in reactElementDictionary. Once it saved in reactElementDictionary, we don't care about it.
            if (reactionSetManager != null && reactionSetManager.GetUniqueID(out id, ReactionSetManager.IDType.elementID))
            {
                // MaterialID -1 is passed to the constructor; the component is assigned right
                // after.
                newElement = new ReactElement(id, -1);
                newElement.Coefficient = 1.0;

                //Set Component if it was provided, or it will show empty
                newElement.Component = component;
            }

            if (newElement != null)
            {
                // The dictionary is rebuilt from the rows' hidden element references, so it
                // matches the grid, including edits made in cells, before the new element is
                // added. Rows without an element (blank rows) are skipped.
                reactElementDictionary.Clear();
                foreach (DataRow row in sourceTable.Rows)
                {
                    //save the old reference.
                    ReactElement element = row[FIELD_OBJECT] as ReactElement;
                    if (element != null)
                    {
                        reactElementDictionary.Add(element.CoefficientID, element);
                    }
                }

                //add new one
                reactElementDictionary.Add(newElement.CoefficientID, newElement);

                // SetData rebuilds every row from the dictionary in sorted order and pads to
                // MAX_COUNT, so the new element appears in the position its sort order gives it.
                sourceTable.Clear();

                SetData();
                result = true;
            }

            // result is true only when the element was added.
            return result;
        }

        /// <summary>
        /// Update component information when user changed materialmanager.
        /// </summary>
        public void UpdateComponentInformation()
        {
            if (materialManager == null || reactionSetManager == null)
            {
                return;
            }

            // Clearing the component cells is system work; with this flag set, CellUpdated returns
            // at once instead of validating and marking the view modified.
            isAutoUpdated = true;

            //clear all components
            foreach (Record record in dgvReactionView.Records)
            {
                (record as DataRecord).Cells[FIELD_COMPONENT].Value = null;
            }

            isAutoUpdated = false;

            dgvReactionView.DataSource = null;

            //Remove the element that uses removed component from table.
            List<Int32> removedRecordIndexes = new List<int>();


            for (Int32 i = 0; i < sourceTable.Rows.Count; i++)
            {
                ReactElement reactElement = sourceTable.Rows[i][FIELD_OBJECT] as ReactElement;

                // dosen't exit in current materialmanager.
                if (reactElement != null && reactElement.Component != null && !materialManager.Materials.ContainsKey(reactElement.Component.MaterialID))
                {
                    removedRecordIndexes.Add(i);
                }
            }

            removedRecordIndexes.Sort();
            removedRecordIndexes.Reverse();

            //remove the records that uses the missing component
            foreach (Int32 rowIndex in removedRecordIndexes)
            {
                // Rows are removed in descending index order so that each RemoveAt leaves the
                // indexes still to be removed pointing at the same rows; a blank row is appended
                // for each removal so the grid keeps its fixed row count.
                sourceTable.Rows.RemoveAt(rowIndex);
                sourceTable.Rows.Add(null, //"Coeff"
                                                  null,    //"Component"
                                                  null,    //"Phase"
                                                  null, //"Exponent"
                                                  null, //"Amount",
                                                  null, //"Heat Value",
                                                  null, //"Heat Value Unit" 
                                                  null //Hidden field, save the reference to the internal ReactElement
                                                  );
            }

            //update all that is left.
            foreach (DataRow row in sourceTable.Rows)
            {
                ReactElement element = row[FIELD_OBJECT] as ReactElement;
                if (element != null)
                {
                    // The component cells were cleared above, so each surviving row gets its
                    // element's component back, now read from the element and not from the old
                    // cell value.
                    row[FIELD_COMPONENT] = element.Component;

                    Nullable<Double> heat;
                    string unit;
                    ConvertHeatInformation(element, out heat, out unit);
                    row[FIELD_HEAT] = GetFormatedValue(heat, "g8");
                    row[FIELD_HEAT_UOM] = unit;
                    row[FIELD_AMOUNT] = GetFormatedValue(element.Amount, "g8");
                }
            }
            dgvReactionView.DataSource = sourceTable.DefaultView;

            // NotifyChange lets listeners react, and they may set the modified flag; the saved
            // value is put back so a material refresh on its own does not count as a user edit.
            Boolean temp = this.modifiedFlag.ModifiedFlagProperty;

            NotifyChange();

            this.modifiedFlag.ModifiedFlagProperty = temp;
        }
        #endregion

        #region private helper method
        /// <summary>
        /// Determine whether a reference is convertable to double.
        /// </summary>
        /// <param name="objValue">The reference</param>
        /// <returns>
        /// true if the reference is convertable to double
        /// false if something wrong
        /// </returns>
        Boolean IsDouble(object objValue)
        {
            Boolean result = objValue != null && !string.IsNullOrEmpty(objValue.ToString());
            if (result)
            {
                try
                {
                    Convert.ToDouble(objValue);
                }
                catch
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// If all cells in this row are null
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        Boolean IsNULLInput(DataRecord record, List<String> fieldNameList)
        {
            Boolean result = true;

            foreach (String fieldName in fieldNameList)
            {
                // A row counts as empty only if every listed field is null or an empty string; one
                // filled field makes it non-empty.
                if (record.Cells[fieldName].Value != null && !string.IsNullOrEmpty(record.Cells[fieldName].Value.ToString()))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Make the control to end a transaction, so it will commit a value to related cell.
        /// </summary>
        private void EndEditMode()
        {
            if (dgvReactionView.ActiveCell != null)
            {
                dgvReactionView.ActiveCell.EndEditMode();
            }
        }
         
        /// <summary>
        /// Delete selected elements, which is the cell we selected, even if not all cells in a row have been filled.
        /// </summary>
        private void DeleteSelectedReactElement()
        {
            //The elements' rows that will be deleted
            List<Int32> selectedIndexList = new List<Int32>();

            // Find all selected element
            if (dgvReactionView.SelectedItems.Records.Count > 0)
            {
                foreach (DataRecord record in dgvReactionView.SelectedItems.Records)
                {
                    //it is row, not cell.
                    selectedIndexList.Add(record.Index);
                }
            }
            //if no record selected, then deal with the active cell
            else if (dgvReactionView.ActiveCell != null)
            {
                //it is row, not cell.
                selectedIndexList.Add(dgvReactionView.ActiveCell.Record.Index);
            }

            //sort rowindex in descending order
            selectedIndexList.Sort();
            // Sort then reverse gives descending order, e.g. selected rows 2, 5, 3 become 5, 3, 2.
            selectedIndexList.Reverse();

            // The binding is detached while rows are removed and re-added, so the grid does not
            // react to each intermediate change; it is restored at the end.
            dgvReactionView.DataSource = null;

            foreach (Int32 selectedIndex in selectedIndexList)
            {
                //The element in the row
                ReactElement reactElement  = sourceTable.Rows[selectedIndex][FIELD_OBJECT] as ReactElement;

                //If the element is not empty, then remove it from dateSource and the dictionary
                if (reactElement != null)
                {
                     reactElementDictionary.Remove(reactElement.CoefficientID);
                }

                //remove the row
                sourceTable.Rows.RemoveAt(selectedIndex);
            }

            //Append rows to avoid blank row was deleted.
            for (Int32 i = 0; i < selectedIndexList.Count; i++)
            {
                // One blank row per deleted row keeps the table at its fixed row count. Deleting
                // an already blank row also removes and re-appends it, so the count never shrinks.
                sourceTable.Rows.Add(new object[] {null,null,null,null,null,null,null}); //empty element.
            }

            dgvReactionView.DataSource = sourceTable.DefaultView;
        }
        /// <summary>
        /// Convert the Heat Of Formation and Heat Of Formation Unit according to UOM
        /// </summary>
        /// <param name="heat">Nullable value of heat</param>
        /// <param name="heatUOM">The heatUOM</param>
        private void ConvertHeatInformation(ReactElement element, out Nullable<Double> heat, out string heatUOM)
        {
            heat = null;
            heatUOM = null;

            if(element ==null)
            {
                return;
            }

            heatUOM = element.HeatUOM;
            heat = element.HeatOfFormation;

            // With no UI unit set, the element's own value and unit are passed through unchanged.
            if (!string.IsNullOrEmpty(heatUOMInUI))
            {
                heatUOM = heatUOMInUI;
                heat = ABPDConversion.ConvertUOM(element.HeatUOM, element.HeatOfFormation,heatUOM);
            }

        }

        /// <summary>
        /// Raise an event to tell that the elements in this view have changed
        /// </summary>
        private void NotifyChange()
        {
            if (ReactElementUpdated != null)
            {
                ReactElementUpdated();
            }
        }
        /// <summary>
        /// Format the given double when it isn't null
        /// </summary>
        /// <param name="valueDouble">The given double value</param>
        /// <param name="format">Format</param>
        /// <returns>null or the formatted value</returns>
        private String GetFormatedValue(Nullable<double> valueDouble, String format)
        {
            String result = null;

            if (valueDouble != null)
            {
                // "g8" gives up to 8 significant digits, e.g. 123.456789012 becomes "123.45679".
                result = valueDouble.Value.ToString(format);
            }

            return result;
        }
        #endregion
    }
}
