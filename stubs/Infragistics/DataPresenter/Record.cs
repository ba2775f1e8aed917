// Stands in for Record and DataRecord of the Infragistics NetAdvantage WPF DataPresenter.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// A row of the grid.
    /// </summary>
    public abstract class Record
    {
        internal XamDataGrid m_grid;
        internal int m_nIndex;
        private FieldLayout m_fieldLayout;
        private object m_tag;
        private Visibility m_visibility = Visibility.Visible;
        internal Grid m_row;
        internal Border m_selector;

        internal Record(XamDataGrid grid, FieldLayout fieldLayout)
        {
            m_grid = grid;
            m_fieldLayout = fieldLayout;
        }

        /// <summary>The position of the record in the grid's Records, -1 once it left the grid.</summary>
        public int Index
        {
            get { return m_nIndex; }
        }

        /// <summary>The layout of the record's cells.</summary>
        public FieldLayout FieldLayout
        {
            get { return m_fieldLayout; }
        }

        /// <summary>Any object the program keeps with the record.</summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        /// <summary>Whether the record's row is shown.</summary>
        public Visibility Visibility
        {
            get { return m_visibility; }
            set
            {
                m_visibility = value;
                m_grid.UpdateRecordView(this);
            }
        }

        /// <summary>Whether the record is the grid's active record; setting it activates it.</summary>
        public bool IsActive
        {
            get { return m_grid.ActiveRecord == this; }
            set
            {
                if (value)
                {
                    m_grid.ActiveRecord = this;
                }
                else if (IsActive)
                {
                    m_grid.ActiveRecord = null;
                }
            }
        }

        /// <summary>Whether the record is among the grid's selected records.</summary>
        public bool IsSelected
        {
            get { return m_grid.SelectedItems.Records.Contains(this); }
            set { m_grid.SelectRecord(this, value); }
        }
    }

    /// <summary>
    /// A record made from one data item of the grid's data source, with a cell per field.
    /// </summary>
    public class DataRecord : Record
    {
        private object m_dataItem;
        private CellCollection m_cells;

        internal DataRecord(XamDataGrid grid, FieldLayout fieldLayout, object dataItem)
            : base(grid, fieldLayout)
        {
            m_dataItem = dataItem;
            m_cells = new CellCollection(this);
        }

        /// <summary>The data item: a DataRowView for a DataView source, else the object itself.</summary>
        public object DataItem
        {
            get { return m_dataItem; }
        }

        /// <summary>The record's cells, by field position or name.</summary>
        public CellCollection Cells
        {
            get { return m_cells; }
        }

        /// <summary>Takes the item that now stands for the same data (a new view of the same row).</summary>
        internal void SetDataItem(object dataItem)
        {
            m_dataItem = dataItem;
        }

        /// <summary>Shows the current data in the presenters of the cells.</summary>
        internal void RefreshCells()
        {
            foreach (Cell cell in m_cells.CreatedCells)
            {
                cell.Refresh();
            }
        }
    }
}
