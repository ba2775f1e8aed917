/*
 * Turns a DataRowView into the text of its fourth column for WPF bindings, the same way in both
 * directions, logging each call through an object obtained for this converter's type.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Data;
namespace BelneLia.BatchPlus.ResourceDialogs
{
    public class EqClassButtonCellConverter : IValueConverter
    {
        private readonly ABPDCodeCoverage abpdcc;
        public EqClassButtonCellConverter()
        {
            // Set before logging, since every member logs through it.
            abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(GetType());
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
        }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            if (value is DataRowView drView)
            {
                // Index 3 is the fourth column; DBNull there gives an empty string.
                return drView[3].ToString();
            }
            else
            {
                // Any other value, null included, gives null.
                return null;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());

            // Mirrors Convert rather than rebuilding a row.
            if (value is DataRowView drView)
            {
                return drView[3].ToString();
            }
            else
            {
                return null;
            }
        }
    }
}
