// Stands in for XamComboEditor of the Infragistics NetAdvantage WPF Editors.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// Edits a value by choosing it from the items of its ItemsProvider in a ComboBox. The value
    /// of a ComboBoxDataItem is its Value; any other item is its own value.
    /// </summary>
    public class XamComboEditor : ValueEditor
    {
        /// <summary>The ItemsProvider dependency property.</summary>
        public static readonly DependencyProperty ItemsProviderProperty =
            DependencyProperty.Register("ItemsProvider", typeof(ComboBoxItemsProvider), typeof(XamComboEditor), new FrameworkPropertyMetadata(null, OnItemsProviderPropertyChanged));

        private ComboBox m_comboBox;

        /// <summary>
        /// Makes the editor.
        /// </summary>
        public XamComboEditor()
        {
            m_comboBox = new ComboBox();
            m_comboBox.IsEditable = true;
            m_comboBox.IsReadOnly = true;
            m_comboBox.IsSynchronizedWithCurrentItem = false;
            m_comboBox.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            Content = m_comboBox;
        }

        /// <summary>Where the choices come from.</summary>
        public ComboBoxItemsProvider ItemsProvider
        {
            get { return (ComboBoxItemsProvider)GetValue(ItemsProviderProperty); }
            set { SetValue(ItemsProviderProperty, value); }
        }

        /// <summary>The position of the chosen item, -1 for none; setting it chooses that item, which is no edit.</summary>
        public int SelectedIndex
        {
            get { return m_comboBox.SelectedIndex; }
            set { ShowCellValue(ValueOf(value < 0 ? null : m_comboBox.Items[value])); }
        }

        /// <summary>The chosen item, null for none; setting it chooses that item, which is no edit.</summary>
        public object SelectedItem
        {
            get { return m_comboBox.SelectedItem; }
            set { ShowCellValue(ValueOf(value)); }
        }

        private static object ValueOf(object item)
        {
            ComboBoxDataItem dataItem = item as ComboBoxDataItem;
            return dataItem != null ? dataItem.Value : item;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the user's choice is an edit; a change of the choices moves the selection too.
            if (m_comboBox.IsDropDownOpen || m_comboBox.IsKeyboardFocusWithin)
            {
                SetValueFromUser(ValueOf(m_comboBox.SelectedItem));
            }
        }

        /// <summary>Chooses the item whose value equals the value (or reads the same); shows the value as text when none does.</summary>
        protected override void ShowValue(object value)
        {
            int nIndex = -1;
            for (int i = 0; i < m_comboBox.Items.Count && nIndex < 0; i++)
            {
                object itemValue = ValueOf(m_comboBox.Items[i]);
                if (object.Equals(itemValue, value) ||
                    (itemValue != null && value != null && itemValue.ToString() == value.ToString()))
                {
                    nIndex = i;
                }
            }
            m_comboBox.SelectedIndex = nIndex;
            if (nIndex < 0)
            {
                m_comboBox.Text = value == null ? string.Empty : value.ToString();
            }
        }

        /// <summary>Lets the user open the list or not.</summary>
        protected override void ShowReadOnly(bool bReadOnly)
        {
            m_comboBox.IsHitTestVisible = !bReadOnly;
            m_comboBox.Focusable = !bReadOnly;
        }

        private static void OnItemsProviderPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamComboEditor editor = (XamComboEditor)d;
            ComboBoxItemsProvider oldProvider = e.OldValue as ComboBoxItemsProvider;
            ComboBoxItemsProvider newProvider = e.NewValue as ComboBoxItemsProvider;
            if (oldProvider != null)
            {
                ((INotifyCollectionChanged)oldProvider.Items).CollectionChanged -= editor.Items_CollectionChanged;
            }
            editor.m_comboBox.ItemsSource = newProvider == null ? null : newProvider.Items;
            if (newProvider != null)
            {
                ((INotifyCollectionChanged)newProvider.Items).CollectionChanged += editor.Items_CollectionChanged;
            }
            editor.ShowCurrentValue();
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ShowCurrentValue();
        }
    }
}
