using System;
using System.Windows.Input;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Shows the wait cursor over the whole application while it lives; disposing it brings back
    /// the cursor that was set before.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        /// <summary>
        /// The override cursor before this one.
        /// </summary>
        private readonly Cursor m_previousCursor;

        /// <summary>
        /// Whether the previous cursor is back.
        /// </summary>
        private bool m_bDisposed;

        /// <summary>
        /// Shows the wait cursor.
        /// </summary>
        public WaitCursor()
        {
            m_previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// Brings back the previous cursor.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                Mouse.OverrideCursor = m_previousCursor;
                m_bDisposed = true;
            }
        }
    }
}
