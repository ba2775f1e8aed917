// Stands in for Infragistics.Windows.Utilities of the Infragistics NetAdvantage WPF controls:
// the visual-tree search that the dialogs call.
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Windows
{
    /// <summary>
    /// Helpers over the WPF visual tree.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Decides whether an element met by a search is the one wanted.
        /// </summary>
        public delegate bool DependencyObjectSearchCallback<T>(T obj);

        /// <summary>
        /// Returns the first element of type T below <paramref name="parent"/> in the visual tree
        /// that <paramref name="callback"/> accepts (any one when it is null), depth first; with
        /// <paramref name="recursive"/> false only the direct children are looked at.
        /// </summary>
        public static T GetDescendantFromType<T>(DependencyObject parent, bool recursive, DependencyObjectSearchCallback<T> callback) where T : DependencyObject
        {
            int nCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < nCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T;
                if (found != null && (callback == null || callback(found)))
                {
                    return found;
                }
                if (recursive)
                {
                    found = GetDescendantFromType<T>(child, true, callback);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
