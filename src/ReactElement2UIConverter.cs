using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Shows the reactant or product that a grid cell holds: its coefficient and component,
    /// with its phase when one is set, e.g. "2 Water (Liquid)".
    /// </summary>
    public class ReactElement2UIConverter : IValueConverter
    {
        /// <summary>
        /// Turns a ReactElement into its text; any other value is shown as it is.
        /// </summary>
        /// <param name="value">The value of the cell.</param>
        /// <param name="targetType">The type of the target property.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">The culture of the numbers.</param>
        /// <returns>The text of the element, or the value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ReactElement element = value as ReactElement;
            if (element == null)
            {
                return value;
            }
            string strText = element.Coefficient.ToString("g8", culture) + " " + (element.Component == null ? string.Empty : element.Component.Name);
            return string.IsNullOrEmpty(element.Phase) ? strText : strText + " (" + element.Phase + ")";
        }

        /// <summary>
        /// The text of an element is not turned back into an element: the binding source is left as it is.
        /// </summary>
        /// <returns>DependencyProperty.UnsetValue.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
