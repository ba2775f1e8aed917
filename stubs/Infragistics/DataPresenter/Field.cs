// Stands in for Field, UnboundField and FieldCollection of the Infragistics NetAdvantage WPF
// DataPresenter.
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// A column of the grid. Its cells show the member of each data item named like the field;
    /// where the items have no such member, each cell keeps the value written to it.
    /// </summary>
    public class Field
    {
        private string m_strName;
        private object m_label;
        private Visibility m_visibility = Visibility.Visible;
        private FieldSettings m_settings;
        private int m_nColumn;
        private int m_nColumnSpan = 1;
        internal FieldLayout m_owner;
        internal LabelPresenter m_labelPresenter;

        /// <summary>
        /// Makes a field with default settings.
        /// </summary>
        public Field()
        {
            Settings = new FieldSettings();
        }

        /// <summary>The name, which is also the data member the field shows.</summary>
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; OnChanged(); }
        }

        /// <summary>The label shown in the header (the name when unset).</summary>
        public object Label
        {
            get { return m_label; }
            set
            {
                m_label = value;
                if (m_labelPresenter != null)
                {
                    m_labelPresenter.Content = LabelText;
                }
            }
        }

        /// <summary>Whether the field's column is shown.</summary>
        public Visibility Visibility
        {
            get { return m_visibility; }
            set { m_visibility = value; OnChanged(); }
        }

        /// <summary>The field's own settings.</summary>
        public FieldSettings Settings
        {
            get { return m_settings; }
            set
            {
                if (m_settings != null)
                {
                    m_settings.Changed -= Settings_Changed;
                }
                m_settings = value;
                m_settings.Changed += Settings_Changed;
                OnChanged();
            }
        }

        /// <summary>The place of the field's column; columns are shown in this order, then by index.</summary>
        public int Column
        {
            get { return m_nColumn; }
            set { m_nColumn = value; OnChanged(); }
        }

        /// <summary>The share of the grid's width the column takes, relative to the others.</summary>
        public int ColumnSpan
        {
            get { return m_nColumnSpan; }
            set { m_nColumnSpan = value; OnChanged(); }
        }

        /// <summary>The position of the field in its layout, or -1 when it is in none.</summary>
        public int Index
        {
            get { return m_owner == null ? -1 : m_owner.Fields.IndexOf(this); }
        }

        /// <summary>The text the header shows.</summary>
        internal object LabelText
        {
            get { return m_label ?? m_strName; }
        }

        /// <summary>The grid whose layout holds the field.</summary>
        internal XamDataGrid Grid
        {
            get { return m_owner == null ? null : m_owner.m_grid; }
        }

        private void Settings_Changed(object sender, EventArgs e)
        {
            OnChanged();
        }

        private void OnChanged()
        {
            if (Grid != null)
            {
                Grid.OnFieldChanged(this);
            }
        }
    }

    /// <summary>
    /// A field added in code rather than made from the data; its cells hold their own values,
    /// whatever members the data items have.
    /// </summary>
    public class UnboundField : Field
    {
    }

    /// <summary>
    /// The fields of a layout, by position or by name.
    /// </summary>
    public class FieldCollection : ObservableCollection<Field>
    {
        private FieldLayout m_owner;

        internal FieldCollection(FieldLayout owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// The field of that name, or null.
        /// </summary>
        public Field this[string name]
        {
            get
            {
                foreach (Field field in this)
                {
                    if (string.Equals(field.Name, name, StringComparison.Ordinal))
                    {
                        return field;
                    }
                }
                return null;
            }
        }

        /// <summary>Takes the field into the layout.</summary>
        protected override void InsertItem(int index, Field item)
        {
            item.m_owner = m_owner;
            base.InsertItem(index, item);
            m_owner.OnFieldsChanged();
        }

        /// <summary>Puts a field in place of another.</summary>
        protected override void SetItem(int index, Field item)
        {
            this[index].m_owner = null;
            item.m_owner = m_owner;
            base.SetItem(index, item);
            m_owner.OnFieldsChanged();
        }

        /// <summary>Takes the field out of the layout.</summary>
        protected override void RemoveItem(int index)
        {
            this[index].m_owner = null;
            base.RemoveItem(index);
            m_owner.OnFieldsChanged();
        }

        /// <summary>Takes every field out of the layout.</summary>
        protected override void ClearItems()
        {
            foreach (Field field in this)
            {
                field.m_owner = null;
            }
            base.ClearItems();
            m_owner.OnFieldsChanged();
        }
    }
}
