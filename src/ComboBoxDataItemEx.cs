/*
 * Makes Infragistics combo box items sortable by their display text, through IComparable.
 */
using System;

using Infragistics.Windows.Editors;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Extends Infragistics.Windows.Editors.ComboBoxDataItem
    /// </summary>
    public class ComboBoxDataItemEx : ComboBoxDataItem, IComparable
    {
        public ComboBoxDataItemEx(object value, string displayText)
            :
            base(value, displayText)
        {
        }

        public int CompareTo(object obj)
        {
            // Order comes from string.CompareTo on the two display texts, which compares by the
            // current culture rather than by ordinal character codes.
            return this.DisplayText.CompareTo((obj as ComboBoxDataItemEx).DisplayText);
        }
    }
}
