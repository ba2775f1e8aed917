using System.Windows.Controls;
using System.Windows.Input;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This class is used to prevent the items changing by keyDown in case that by default the items in it will scroll by keyDown. 
    /// </summary>
    public class CheckBoxComboBox : ComboBox
    {
        public CheckBoxComboBox()
        {
            // Turning text search off keeps typed letters from selecting a matching item.
            this.IsTextSearchEnabled = false;
            IsEditable = true;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.ComboBox.PreviewKeyDown"/> routed
        /// event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Input.KeyEventArgs"/> object that
        /// contains the event data.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Every key is marked handled, so arrow keys never scroll through the items, and no
            // key reaches the editable text part either.
            e.Handled = true;
        }
    }
}
