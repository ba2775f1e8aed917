// Stands in for Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs of the
// Infragistics NetAdvantage WPF controls.
using System.Windows;

namespace Infragistics.Windows.Controls.Events
{
    /// <summary>
    /// Arguments of an event raised before a change, which a handler can call off.
    /// </summary>
    public class CancelableRoutedEventArgs : RoutedEventArgs
    {
        private bool m_bCancel;

        /// <summary>
        /// Set to true to stop the change the event announces.
        /// </summary>
        public bool Cancel
        {
            get { return m_bCancel; }
            set { m_bCancel = value; }
        }
    }
}
