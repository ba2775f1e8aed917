// Stands in for Cell and CellCollection of the Infragistics NetAdvantage WPF DataPresenter.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// The meeting of a record and a field.
    /// </summary>
    public class Cell
    {
        private DataRecord m_record;
        private Field m_field;
        private object m_value;
        private object m_tag;
        private Style m_editorStyle;
        internal CellValuePresenter m_presenter;

        internal Cell(DataRecord record, Field field)
        {
            m_record = record;
            m_field = field;
        }

        /// <summary>The record of the cell.</summary>
        public DataRecord Record
        {
            get { return m_record; }
        }

        /// <summary>The field of the cell.</summary>
        public Field Field
        {
            get { return m_field; }
        }

        /// <summary>Any object the program keeps with the cell.</summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        /// <summary>
        /// The data item's member of the field's name, or the cell's own value where the field is
        /// unbound or the item has no such member. Setting it writes there; as no edit, it raises
        /// no event.
        /// </summary>
        public object Value
        {
            get
            {
                PropertyDescriptor property = m_record.m_grid.FindProperty(m_field);
                return property != null ? property.GetValue(m_record.DataItem) : m_value;
            }
            set { m_record.m_grid.SetCellValue(this, value); }
        }

        /// <summary>The style of this cell's editor, in place of the field's.</summary>
        public Style EditorStyle
        {
            get { return m_editorStyle; }
            set
            {
                m_editorStyle = value;
                if (m_presenter != null)
                {
                    m_presenter.UpdateEditor();
                }
            }
        }

        /// <summary>Whether the cell is the grid's active cell; setting it activates it.</summary>
        public bool IsActive
        {
            get { return m_record.m_grid.ActiveCell == this; }
            set
            {
                if (value)
                {
                    m_record.m_grid.ActiveCell = this;
                }
                else if (IsActive)
                {
                    m_record.m_grid.ActiveCell = null;
                }
            }
        }

        /// <summary>Whether the cell is among the grid's selected cells.</summary>
        public bool IsSelected
        {
            get { return m_record.m_grid.SelectedItems.Cells.Contains(this); }
            set { m_record.m_grid.SelectCell(this, value); }
        }

        /// <summary>
        /// Ends the edit of the cell: the value in its editor is written (CellUpdating, which may
        /// cancel it, then CellUpdated). Does nothing when the cell is not being edited.
        /// </summary>
        public void EndEditMode()
        {
            m_record.m_grid.EndEditMode(this);
        }

        /// <summary>Writes a value to the data item, or keeps it where the item has no such member.</summary>
        internal void Write(object value)
        {
            PropertyDescriptor property = m_record.m_grid.FindProperty(m_field);
            if (property != null)
            {
                property.SetValue(m_record.DataItem, value);
            }
            else
            {
                m_value = value;
            }
            m_record.RefreshCells();
        }

        /// <summary>Shows the current value in the cell's presenter.</summary>
        internal void Refresh()
        {
            if (m_presenter != null)
            {
                m_presenter.Refresh();
            }
        }
    }

    /// <summary>
    /// The cells of a record, one per field of its layout, by position, name or field.
    /// </summary>
    public class CellCollection : IEnumerable<Cell>
    {
        private DataRecord m_record;
        private Dictionary<Field, Cell> m_cells = new Dictionary<Field, Cell>();

        internal CellCollection(DataRecord record)
        {
            m_record = record;
        }

        /// <summary>The cell of the field at that position.</summary>
        public Cell this[int index]
        {
            get { return this[m_record.FieldLayout.Fields[index]]; }
        }

        /// <summary>The cell of the field of that name.</summary>
        public Cell this[string name]
        {
            get { return this[m_record.FieldLayout.Fields[name]]; }
        }

        /// <summary>The cell of that field.</summary>
        public Cell this[Field field]
        {
            get
            {
                Cell cell;
                if (!m_cells.TryGetValue(field, out cell))
                {
                    cell = new Cell(m_record, field);
                    m_cells.Add(field, cell);
                }
                return cell;
            }
        }

        /// <summary>The cells that were asked for so far.</summary>
        internal IEnumerable<Cell> CreatedCells
        {
            get { return m_cells.Values; }
        }

        /// <summary>Walks the cells in field order.</summary>
        public IEnumerator<Cell> GetEnumerator()
        {
            foreach (Field field in m_record.FieldLayout.Fields)
            {
                yield return this[field];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
