using System;
using System.Globalization;
using System.Windows.Data;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// Turns a dialog's modified flag into the enabled state of its select buttons (New, New Same
    /// As, Delete): they work only while nothing is left unsaved.
    /// </summary>
    public class SelectButtonConverter : IValueConverter
    {
        /// <summary>
        /// Gives true when the flag is false, else false.
        /// </summary>
        /// <param name="value">The modified flag.</param>
        /// <param name="targetType">The type of the target (bool).</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Whether the buttons are enabled.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }

        /// <summary>
        /// Gives the modified flag of an enabled state: enabled means nothing is modified.
        /// </summary>
        /// <param name="value">The enabled state.</param>
        /// <param name="targetType">The type of the source (bool).</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>The modified flag.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool && (bool)value);
        }
    }
}
