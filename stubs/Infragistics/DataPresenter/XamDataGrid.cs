// Stands in for XamDataGrid of the Infragistics NetAdvantage WPF DataPresenter: its field
// layouts, records, active and selected items, edits and the events that report them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Themes;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// A grid that shows the items of its DataSource as records, with a cell per field.
    /// </summary>
    public partial class XamDataGrid : ContentControl
    {
        private FieldLayoutCollection m_fieldLayouts;
        private FieldLayoutSettings m_fieldLayoutSettings;
        private FieldSettings m_fieldSettings;
        private List<Record> m_lstRecords = new List<Record>();
        private RecordCollection m_records;
        private SelectedItemHolder m_selectedItems = new SelectedItemHolder();
        private Record m_activeRecord;
        private Cell m_activeCell;
        internal Cell m_cellInEdit;

        /// <summary>
        /// Makes an empty grid.
        /// </summary>
        public XamDataGrid()
        {
            m_fieldLayouts = new FieldLayoutCollection(this);
            m_records = new RecordCollection(m_lstRecords);
            FieldLayoutSettings = new FieldLayoutSettings();
            m_fieldSettings = new FieldSettings();
            m_fieldSettings.Changed += FieldSettings_Changed;
            InitializeView();
        }

        /// <summary>Raised for each record made from the data source.</summary>
        public event EventHandler<InitializeRecordEventArgs> InitializeRecord;

        /// <summary>Raised before a cell is activated; can cancel it.</summary>
        public event EventHandler<CellActivatingEventArgs> CellActivating;

        /// <summary>Raised after a cell was activated.</summary>
        public event EventHandler<CellActivatedEventArgs> CellActivated;

        /// <summary>Raised when the editor of the edited cell takes a new value.</summary>
        public event EventHandler<CellChangedEventArgs> CellChanged;

        /// <summary>Raised before an edited value is written to its cell; can cancel it.</summary>
        public event EventHandler<CellUpdatingEventArgs> CellUpdating;

        /// <summary>Raised after a value was written to a cell.</summary>
        public event EventHandler<CellUpdatedEventArgs> CellUpdated;

        /// <summary>Raised before a record is activated; can cancel it.</summary>
        public event EventHandler<RecordActivatingEventArgs> RecordActivating;

        /// <summary>Raised after a record was activated.</summary>
        public event EventHandler<RecordActivatedEventArgs> RecordActivated;

        /// <summary>Raised before selected records are deleted; can cancel it.</summary>
        public event EventHandler<RecordsDeletingEventArgs> RecordsDeleting;

        /// <summary>Raised after selected records were deleted.</summary>
        public event EventHandler<RecordsDeletedEventArgs> RecordsDeleted;

        /// <summary>The field layouts; the first one lays out the records.</summary>
        public FieldLayoutCollection FieldLayouts
        {
            get { return m_fieldLayouts; }
        }

        /// <summary>Layout settings for every layout that leaves them unset.</summary>
        public FieldLayoutSettings FieldLayoutSettings
        {
            get { return m_fieldLayoutSettings; }
            set
            {
                if (m_fieldLayoutSettings != null)
                {
                    m_fieldLayoutSettings.Changed -= LayoutSettings_Changed;
                }
                m_fieldLayoutSettings = value;
                m_fieldLayoutSettings.Changed += LayoutSettings_Changed;
                OnLayoutChanged();
            }
        }

        /// <summary>Field settings for every field that leaves them unset.</summary>
        public FieldSettings FieldSettings
        {
            get { return m_fieldSettings; }
        }

        /// <summary>The records, one per item of the data source, in its order.</summary>
        public RecordCollection Records
        {
            get { return m_records; }
        }

        /// <summary>The selected records and cells.</summary>
        public SelectedItemHolder SelectedItems
        {
            get { return m_selectedItems; }
        }

        /// <summary>
        /// The active record. Setting it ends the current edit and raises RecordActivating (which
        /// may keep the old one) and RecordActivated.
        /// </summary>
        public Record ActiveRecord
        {
            get { return m_activeRecord; }
            set { ActivateRecord(value); }
        }

        /// <summary>
        /// The active cell. Setting it ends the current edit and raises CellActivating, then
        /// activates the cell's record, then raises CellActivated; a cancel keeps the old one, as
        /// does a cell whose record left the grid while the edit ended.
        /// </summary>
        public Cell ActiveCell
        {
            get { return m_activeCell; }
            set
            {
                if (value == m_activeCell)
                {
                    return;
                }
                EndEditMode(m_cellInEdit);
                if (value == null)
                {
                    SetActiveCell(null);
                    return;
                }
                if (value.Record.Index < 0)
                {
                    return;
                }
                CellActivatingEventArgs activating = new CellActivatingEventArgs(value);
                OnCellActivating(activating);
                if (activating.Cancel || !ActivateRecord(value.Record))
                {
                    return;
                }
                SetActiveCell(value);
                OnCellActivated(new CellActivatedEventArgs(value));
            }
        }

        /// <summary>
        /// The name of the look of the grid's labels ("Office2k7Blue", "Office2k7Black").
        /// </summary>
        public string Theme
        {
            set
            {
                ResourceSetLocator locator = ResourceSetLocator.FromTheme(value);
                if (locator == null)
                {
                    Resources.Remove(typeof(LabelPresenter));
                }
                else
                {
                    Resources[typeof(LabelPresenter)] = locator.LabelPresenterStyle;
                }
            }
        }

        /// <summary>
        /// Carries out a grid command, known by its name: "ClearAllSelected" unselects every record
        /// and cell; "DeleteSelectedDataRecords" deletes the selected records from the grid and its
        /// data source. Returns whether the command was carried out.
        /// </summary>
        public bool ExecuteCommand(RoutedCommand command)
        {
            if (command.Name == "ClearAllSelected")
            {
                ClearSelection();
                return true;
            }
            if (command.Name == "DeleteSelectedDataRecords")
            {
                return DeleteSelectedDataRecords();
            }
            return false;
        }

        /// <summary>Raises InitializeRecord.</summary>
        protected virtual void OnInitializeRecord(InitializeRecordEventArgs args)
        {
            if (InitializeRecord != null)
            {
                InitializeRecord(this, args);
            }
        }

        /// <summary>Raises CellActivating.</summary>
        protected virtual void OnCellActivating(CellActivatingEventArgs args)
        {
            if (CellActivating != null)
            {
                CellActivating(this, args);
            }
        }

        /// <summary>Raises CellActivated.</summary>
        protected virtual void OnCellActivated(CellActivatedEventArgs args)
        {
            if (CellActivated != null)
            {
                CellActivated(this, args);
            }
        }

        /// <summary>Raises CellChanged.</summary>
        protected virtual void OnCellChanged(CellChangedEventArgs args)
        {
            if (CellChanged != null)
            {
                CellChanged(this, args);
            }
        }

        /// <summary>Raises CellUpdating.</summary>
        protected virtual void OnCellUpdating(CellUpdatingEventArgs args)
        {
            if (CellUpdating != null)
            {
                CellUpdating(this, args);
            }
        }

        /// <summary>Raises CellUpdated.</summary>
        protected virtual void OnCellUpdated(CellUpdatedEventArgs args)
        {
            if (CellUpdated != null)
            {
                CellUpdated(this, args);
            }
        }

        /// <summary>Raises RecordActivating.</summary>
        protected virtual void OnRecordActivating(RecordActivatingEventArgs args)
        {
            if (RecordActivating != null)
            {
                RecordActivating(this, args);
            }
        }

        /// <summary>Raises RecordActivated.</summary>
        protected virtual void OnRecordActivated(RecordActivatedEventArgs args)
        {
            if (RecordActivated != null)
            {
                RecordActivated(this, args);
            }
        }

        /// <summary>Raises RecordsDeleting.</summary>
        protected virtual void OnRecordsDeleting(RecordsDeletingEventArgs args)
        {
            if (RecordsDeleting != null)
            {
                RecordsDeleting(this, args);
            }
        }

        /// <summary>Raises RecordsDeleted.</summary>
        protected virtual void OnRecordsDeleted(RecordsDeletedEventArgs args)
        {
            if (RecordsDeleted != null)
            {
                RecordsDeleted(this, args);
            }
        }

        /// <summary>
        /// Makes a record the active one; returns false when a RecordActivating handler refused or
        /// the record left the grid while the current edit ended.
        /// </summary>
        private bool ActivateRecord(Record record)
        {
            if (record == m_activeRecord)
            {
                return true;
            }
            EndEditMode(m_cellInEdit);
            if (record != null && record.Index < 0)
            {
                return false;
            }
            if (record != null)
            {
                RecordActivatingEventArgs activating = new RecordActivatingEventArgs(record);
                OnRecordActivating(activating);
                if (activating.Cancel)
                {
                    return false;
                }
            }
            Record previous = m_activeRecord;
            m_activeRecord = record;
            if (m_activeCell != null && m_activeCell.Record != record)
            {
                SetActiveCell(null);
            }
            UpdateRecordView(previous);
            UpdateRecordView(record);
            if (record != null)
            {
                OnRecordActivated(new RecordActivatedEventArgs(record));
            }
            return true;
        }

        /// <summary>Makes a cell the active one (null for none) and shows the change.</summary>
        private void SetActiveCell(Cell cell)
        {
            Cell previous = m_activeCell;
            m_activeCell = cell;
            UpdateCellView(previous);
            UpdateCellView(cell);
        }

        /// <summary>
        /// The editor of a cell took a value from the user: the cell is now edited (any other
        /// edit ends first) and CellChanged is raised.
        /// </summary>
        internal void OnEditorValueChanged(Cell cell)
        {
            if (m_cellInEdit != cell)
            {
                EndEditMode(m_cellInEdit);
                m_cellInEdit = cell;
            }
            OnCellChanged(new CellChangedEventArgs(cell, cell.m_presenter.Editor));
        }

        /// <summary>
        /// Ends the edit of a cell: raises CellUpdating, then writes the editor's value and raises
        /// CellUpdated, or on cancel shows the cell's value again.
        /// </summary>
        internal void EndEditMode(Cell cell)
        {
            if (cell == null || cell != m_cellInEdit)
            {
                return;
            }
            m_cellInEdit = null;
            ValueEditor editor = cell.m_presenter.Editor;
            CellUpdatingEventArgs updating = new CellUpdatingEventArgs(cell);
            OnCellUpdating(updating);
            if (updating.Cancel)
            {
                cell.Refresh();
                return;
            }
            object value = editor.Value;
            PropertyDescriptor property = FindProperty(cell.Field);
            if (property != null && cell.Record.DataItem is DataRowView && property.PropertyType != typeof(string) && string.Empty.Equals(value))
            {
                // An emptied cell of a typed column holds no value.
                value = DBNull.Value;
            }
            try
            {
                cell.Write(value);
            }
            catch (ArgumentException)
            {
                // The column refused the entered text (a word in a number column): the cell keeps its value.
                cell.Refresh();
                return;
            }
            OnCellUpdated(new CellUpdatedEventArgs(cell));
        }

        /// <summary>
        /// Writes a value to a cell from code, dropping an edit of that cell; no edit, so no event.
        /// </summary>
        internal void SetCellValue(Cell cell, object value)
        {
            if (m_cellInEdit == cell)
            {
                m_cellInEdit = null;
            }
            cell.Write(value);
        }

        /// <summary>Adds a record to the selection or takes it out.</summary>
        internal void SelectRecord(Record record, bool bSelect)
        {
            m_selectedItems.m_lstRecords.Remove(record);
            if (bSelect)
            {
                m_selectedItems.m_lstRecords.Add(record);
            }
            UpdateRecordView(record);
        }

        /// <summary>Adds a cell to the selection or takes it out.</summary>
        internal void SelectCell(Cell cell, bool bSelect)
        {
            m_selectedItems.m_lstCells.Remove(cell);
            if (bSelect)
            {
                m_selectedItems.m_lstCells.Add(cell);
            }
            UpdateCellView(cell);
        }

        /// <summary>Unselects every record and cell.</summary>
        private void ClearSelection()
        {
            List<Record> selected = new List<Record>(m_selectedItems.m_lstRecords);
            List<Cell> selectedCells = new List<Cell>(m_selectedItems.m_lstCells);
            m_selectedItems.m_lstRecords.Clear();
            m_selectedItems.m_lstCells.Clear();
            foreach (Record record in selected)
            {
                UpdateRecordView(record);
            }
            foreach (Cell cell in selectedCells)
            {
                UpdateCellView(cell);
            }
        }

        /// <summary>
        /// Deletes the selected records, when the layout allows it: RecordsDeleting (which may
        /// cancel, or turn the prompt off), the user's confirmation when prompted, the removal of
        /// their items from the data source, then RecordsDeleted.
        /// </summary>
        private bool DeleteSelectedDataRecords()
        {
            List<DataRecord> records = new List<DataRecord>();
            foreach (Record record in m_selectedItems.m_lstRecords)
            {
                DataRecord dataRecord = record as DataRecord;
                if (dataRecord != null)
                {
                    records.Add(dataRecord);
                }
            }
            if (records.Count == 0 || LayoutSetting(delegate(FieldLayoutSettings s) { return s.AllowDelete; }) == false)
            {
                return false;
            }
            records.Sort(delegate(DataRecord x, DataRecord y) { return x.Index.CompareTo(y.Index); });

            RecordsDeletingEventArgs deleting = new RecordsDeletingEventArgs(records);
            OnRecordsDeleting(deleting);
            if (deleting.Cancel)
            {
                return false;
            }
            if (deleting.DisplayPromptMessage)
            {
                string strPrompt = string.Format("Delete the {0} selected record(s)?", records.Count);
                if (MessageBox.Show(strPrompt, "Delete Records", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            m_cellInEdit = null;
            for (int i = records.Count - 1; i >= 0; i--)
            {
                DeleteDataItem(records[i].DataItem);
            }
            SyncRecords();
            OnRecordsDeleted(new RecordsDeletedEventArgs());
            return true;
        }

        /// <summary>
        /// A layout setting: the first layout's own value, else the grid's.
        /// </summary>
        private bool? LayoutSetting(Func<FieldLayoutSettings, bool?> setting)
        {
            bool? bValue = null;
            if (m_fieldLayouts.Count > 0)
            {
                bValue = setting(m_fieldLayouts[0].Settings);
            }
            return bValue ?? setting(m_fieldLayoutSettings);
        }

        private void LayoutSettings_Changed(object sender, EventArgs e)
        {
            OnLayoutChanged();
        }

        private void FieldSettings_Changed(object sender, EventArgs e)
        {
            OnFieldChanged(null);
        }
    }
}
