// Stands in for ComboBoxItemsProvider and ComboBoxDataItem of the Infragistics NetAdvantage WPF
// Editors.
using System.Collections;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// The choices of XamComboEditors: items added one by one, or an ItemsSource.
    /// </summary>
    public class ComboBoxItemsProvider
    {
        private ItemsControl m_itemsHost;

        /// <summary>
        /// Makes a provider without choices.
        /// </summary>
        public ComboBoxItemsProvider()
        {
            m_itemsHost = new ItemsControl();
        }

        /// <summary>The choices (read-only while an ItemsSource is set).</summary>
        public ItemCollection Items
        {
            get { return m_itemsHost.Items; }
        }

        /// <summary>A collection the choices are taken from, in place of Items.</summary>
        public IEnumerable ItemsSource
        {
            set { m_itemsHost.ItemsSource = value; }
        }
    }

    /// <summary>
    /// A choice of a XamComboEditor: the value it stands for and the text shown for it.
    /// </summary>
    public class ComboBoxDataItem
    {
        private object m_value;
        private string m_strDisplayText;

        /// <summary>
        /// Makes a choice.
        /// </summary>
        public ComboBoxDataItem(object value, string displayText)
        {
            m_value = value;
            m_strDisplayText = displayText;
        }

        /// <summary>The value the choice stands for.</summary>
        public object Value
        {
            get { return m_value; }
        }

        /// <summary>The text shown for the choice.</summary>
        public string DisplayText
        {
            get { return m_strDisplayText; }
        }

        /// <summary>The display text, which the combo box shows.</summary>
        public override string ToString()
        {
            return m_strDisplayText;
        }
    }
}
