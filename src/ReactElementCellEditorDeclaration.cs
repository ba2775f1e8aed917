using System.Windows;
using System.Windows.Controls;
namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Treenode selection change
    /// </summary>
    /// <param name="item"></param>
    public delegate void TreeNodeSelectionChange(TreeViewItem item);
}
