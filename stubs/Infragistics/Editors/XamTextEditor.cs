// Stands in for XamTextEditor of the Infragistics NetAdvantage WPF Editors.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// Edits a value as text in a TextBox.
    /// </summary>
    public class XamTextEditor : ValueEditor
    {
        private TextBox m_textBox;

        /// <summary>
        /// Makes the editor.
        /// </summary>
        public XamTextEditor()
        {
            m_textBox = new TextBox();
            m_textBox.BorderThickness = new Thickness(0);
            m_textBox.SetBinding(Control.BackgroundProperty, new Binding("Background") { Source = this });
            m_textBox.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
            Content = m_textBox;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetValueFromUser(m_textBox.Text);
        }

        /// <summary>Shows the value as text (empty for null or DBNull).</summary>
        protected override void ShowValue(object value)
        {
            m_textBox.Text = value == null ? string.Empty : value.ToString();
        }

        /// <summary>Makes the text box read-only or not.</summary>
        protected override void ShowReadOnly(bool bReadOnly)
        {
            m_textBox.IsReadOnly = bReadOnly;
        }
    }
}
