// Stands in for the event arguments of the Infragistics NetAdvantage WPF DataPresenter
// (Infragistics.Windows.DataPresenter.Events) that the dialogs handle.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    /// <summary>
    /// Raised once for each record the grid makes from its data source.
    /// </summary>
    public class InitializeRecordEventArgs : RoutedEventArgs
    {
        private Record m_record;

        internal InitializeRecordEventArgs(Record record)
        {
            m_record = record;
        }

        /// <summary>The record just made.</summary>
        public Record Record
        {
            get { return m_record; }
        }
    }

    /// <summary>
    /// Raised before a cell becomes the active cell.
    /// </summary>
    public class CellActivatingEventArgs : CancelableRoutedEventArgs
    {
        private Cell m_cell;

        internal CellActivatingEventArgs(Cell cell)
        {
            m_cell = cell;
        }

        /// <summary>The cell about to become active.</summary>
        public Cell Cell
        {
            get { return m_cell; }
        }
    }

    /// <summary>
    /// Raised after a cell became the active cell.
    /// </summary>
    public class CellActivatedEventArgs : RoutedEventArgs
    {
        private Cell m_cell;

        internal CellActivatedEventArgs(Cell cell)
        {
            m_cell = cell;
        }

        /// <summary>The cell now active.</summary>
        public Cell Cell
        {
            get { return m_cell; }
        }
    }

    /// <summary>
    /// Raised each time the editor of a cell takes a new value while the cell is edited.
    /// </summary>
    public class CellChangedEventArgs : RoutedEventArgs
    {
        private Cell m_cell;
        private ValueEditor m_editor;

        internal CellChangedEventArgs(Cell cell, ValueEditor editor)
        {
            m_cell = cell;
            m_editor = editor;
        }

        /// <summary>The cell being edited; its Value still holds the value before the edit.</summary>
        public Cell Cell
        {
            get { return m_cell; }
        }

        /// <summary>The editor, whose Value holds the value being entered.</summary>
        public ValueEditor Editor
        {
            get { return m_editor; }
        }
    }

    /// <summary>
    /// Raised when an edit ends, before the edited value is written to the cell.
    /// </summary>
    public class CellUpdatingEventArgs : CancelableRoutedEventArgs
    {
        private Cell m_cell;

        internal CellUpdatingEventArgs(Cell cell)
        {
            m_cell = cell;
        }

        /// <summary>The cell; its Value still holds the value before the edit.</summary>
        public Cell Cell
        {
            get { return m_cell; }
        }
    }

    /// <summary>
    /// Raised after a new value was written to a cell.
    /// </summary>
    public class CellUpdatedEventArgs : RoutedEventArgs
    {
        private Cell m_cell;

        internal CellUpdatedEventArgs(Cell cell)
        {
            m_cell = cell;
        }

        /// <summary>The updated cell.</summary>
        public Cell Cell
        {
            get { return m_cell; }
        }

        /// <summary>The field of the updated cell.</summary>
        public Field Field
        {
            get { return m_cell.Field; }
        }

        /// <summary>The record of the updated cell.</summary>
        public DataRecord Record
        {
            get { return m_cell.Record; }
        }
    }

    /// <summary>
    /// Raised before a record becomes the active record.
    /// </summary>
    public class RecordActivatingEventArgs : CancelableRoutedEventArgs
    {
        private Record m_record;

        internal RecordActivatingEventArgs(Record record)
        {
            m_record = record;
        }

        /// <summary>The record about to become active.</summary>
        public Record Record
        {
            get { return m_record; }
        }
    }

    /// <summary>
    /// Raised after a record became the active record.
    /// </summary>
    public class RecordActivatedEventArgs : RoutedEventArgs
    {
        private Record m_record;

        internal RecordActivatedEventArgs(Record record)
        {
            m_record = record;
        }

        /// <summary>The record now active.</summary>
        public Record Record
        {
            get { return m_record; }
        }
    }

    /// <summary>
    /// Raised before records are deleted from the grid and its data source.
    /// </summary>
    public class RecordsDeletingEventArgs : CancelableRoutedEventArgs
    {
        private ReadOnlyCollection<DataRecord> m_records;
        private bool m_bDisplayPromptMessage = true;

        internal RecordsDeletingEventArgs(IList<DataRecord> records)
        {
            m_records = new ReadOnlyCollection<DataRecord>(records);
        }

        /// <summary>The records about to be deleted.</summary>
        public ReadOnlyCollection<DataRecord> Records
        {
            get { return m_records; }
        }

        /// <summary>Whether the user is asked to confirm the deletion (true unless a handler clears it).</summary>
        public bool DisplayPromptMessage
        {
            get { return m_bDisplayPromptMessage; }
            set { m_bDisplayPromptMessage = value; }
        }
    }

    /// <summary>
    /// Raised after the records announced by RecordsDeleting were deleted.
    /// </summary>
    public class RecordsDeletedEventArgs : RoutedEventArgs
    {
    }
}
