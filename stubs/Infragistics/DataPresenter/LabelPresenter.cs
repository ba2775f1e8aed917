// Stands in for LabelPresenter of the Infragistics NetAdvantage WPF DataPresenter: the header
// element of a field.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Shows the label of a field in the grid's header.
    /// </summary>
    public class LabelPresenter : ContentControl
    {
        private Field m_field;
        private Style m_appliedStyle;

        static LabelPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelPresenter), new FrameworkPropertyMetadata(typeof(LabelPresenter)));
        }

        internal LabelPresenter(Field field)
        {
            m_field = field;
        }

        /// <summary>The field whose label this is.</summary>
        public Field Field
        {
            get { return m_field; }
        }

        /// <summary>Takes the field's label and, when it changed, its label style.</summary>
        internal void ApplySettings()
        {
            Content = m_field.LabelText;
            Style style = m_field.Settings.LabelPresenterStyle ?? m_field.Grid.FieldSettings.LabelPresenterStyle;
            if (style != m_appliedStyle)
            {
                m_appliedStyle = style;
                if (style == null)
                {
                    ClearValue(StyleProperty);
                }
                else
                {
                    Style = style;
                }
            }
        }
    }
}
