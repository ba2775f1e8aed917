// Stands in for RecordCollection and the selected-items holder of the Infragistics NetAdvantage
// WPF DataPresenter.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// The records of the grid, in the order of its data source.
    /// </summary>
    public class RecordCollection : ReadOnlyCollection<Record>
    {
        internal RecordCollection(IList<Record> records)
            : base(records)
        {
        }
    }

    /// <summary>
    /// The selected records of a grid.
    /// </summary>
    public class SelectedRecordCollection : ReadOnlyCollection<Record>
    {
        internal SelectedRecordCollection(IList<Record> records)
            : base(records)
        {
        }
    }

    /// <summary>
    /// The selected cells of a grid.
    /// </summary>
    public class SelectedCellCollection : ReadOnlyCollection<Cell>
    {
        internal SelectedCellCollection(IList<Cell> cells)
            : base(cells)
        {
        }
    }

    /// <summary>
    /// What is selected in a grid: whole records and single cells.
    /// </summary>
    public class SelectedItemHolder
    {
        internal List<Record> m_lstRecords = new List<Record>();
        internal List<Cell> m_lstCells = new List<Cell>();
        private SelectedRecordCollection m_records;
        private SelectedCellCollection m_cells;

        internal SelectedItemHolder()
        {
            m_records = new SelectedRecordCollection(m_lstRecords);
            m_cells = new SelectedCellCollection(m_lstCells);
        }

        /// <summary>The selected records, in the order they were selected.</summary>
        public SelectedRecordCollection Records
        {
            get { return m_records; }
        }

        /// <summary>The selected cells, in the order they were selected.</summary>
        public SelectedCellCollection Cells
        {
            get { return m_cells; }
        }
    }
}
