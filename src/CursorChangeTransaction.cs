/*
 * Swaps WPF's application-wide override cursor for the given one on construction, then restores
 * the earlier override on the first Dispose call.
 */
using System;
using System.Windows.Input;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    public class CursorChangeTransaction : IDisposable
    {
        private Cursor previousCursor;
        private bool isDisposed;

        public CursorChangeTransaction(Cursor targetCursor)
        {
            // Null means no override was set, so restoring null hands cursor control back to the
            // elements.
            previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = targetCursor;
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                Mouse.OverrideCursor = previousCursor;
                isDisposed = true;
            }
        }
    }
}
