// Stands in for FieldLayout and FieldLayoutCollection of the Infragistics NetAdvantage WPF
// DataPresenter.
using System;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// The fields the grid shows for its records, with their settings.
    /// </summary>
    [ContentProperty("Fields")]
    public class FieldLayout
    {
        private FieldCollection m_fields;
        private FieldLayoutSettings m_settings;
        internal XamDataGrid m_grid;

        /// <summary>
        /// Makes an empty layout.
        /// </summary>
        public FieldLayout()
        {
            m_fields = new FieldCollection(this);
            m_settings = new FieldLayoutSettings();
            m_settings.Changed += Settings_Changed;
        }

        /// <summary>The fields, in their order.</summary>
        public FieldCollection Fields
        {
            get { return m_fields; }
        }

        /// <summary>The layout's own settings.</summary>
        public FieldLayoutSettings Settings
        {
            get { return m_settings; }
        }

        private void Settings_Changed(object sender, EventArgs e)
        {
            OnFieldsChanged();
        }

        /// <summary>Tells the grid that the fields or settings changed.</summary>
        internal void OnFieldsChanged()
        {
            if (m_grid != null)
            {
                m_grid.OnLayoutChanged();
            }
        }
    }

    /// <summary>
    /// The field layouts of a grid; the first one lays out its records.
    /// </summary>
    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
        private XamDataGrid m_grid;

        internal FieldLayoutCollection(XamDataGrid grid)
        {
            m_grid = grid;
        }

        /// <summary>Takes the layout into the grid.</summary>
        protected override void InsertItem(int index, FieldLayout item)
        {
            item.m_grid = m_grid;
            base.InsertItem(index, item);
            m_grid.OnLayoutChanged();
        }

        /// <summary>Puts a layout in place of another.</summary>
        protected override void SetItem(int index, FieldLayout item)
        {
            this[index].m_grid = null;
            item.m_grid = m_grid;
            base.SetItem(index, item);
            m_grid.OnLayoutChanged();
        }

        /// <summary>Takes the layout out of the grid.</summary>
        protected override void RemoveItem(int index)
        {
            this[index].m_grid = null;
            base.RemoveItem(index);
            m_grid.OnLayoutChanged();
        }

        /// <summary>Takes every layout out of the grid.</summary>
        protected override void ClearItems()
        {
            foreach (FieldLayout layout in this)
            {
                layout.m_grid = null;
            }
            base.ClearItems();
            m_grid.OnLayoutChanged();
        }
    }
}
