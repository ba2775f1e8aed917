// Stands in for XamCheckEditor of the Infragistics NetAdvantage WPF Editors.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// Edits a true/false value with a CheckBox.
    /// </summary>
    public class XamCheckEditor : ValueEditor
    {
        private CheckBox m_checkBox;

        /// <summary>
        /// Makes the editor.
        /// </summary>
        public XamCheckEditor()
        {
            m_checkBox = new CheckBox();
            m_checkBox.HorizontalAlignment = HorizontalAlignment.Center;
            m_checkBox.VerticalAlignment = VerticalAlignment.Center;
            m_checkBox.Click += new RoutedEventHandler(CheckBox_Click);
            Content = m_checkBox;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            SetValueFromUser(m_checkBox.IsChecked == true);
        }

        /// <summary>Checks the box for true or "True", clears it for anything else.</summary>
        protected override void ShowValue(object value)
        {
            bool bChecked;
            if (value is bool)
            {
                bChecked = (bool)value;
            }
            else if (!bool.TryParse(Convert.ToString(value), out bChecked))
            {
                bChecked = false;
            }
            m_checkBox.IsChecked = bChecked;
        }

        /// <summary>Lets the box be clicked or not.</summary>
        protected override void ShowReadOnly(bool bReadOnly)
        {
            m_checkBox.IsHitTestVisible = !bReadOnly;
            m_checkBox.Focusable = !bReadOnly;
        }
    }
}
