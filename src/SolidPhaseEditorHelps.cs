using System.Windows;
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Add phase event handler.
    /// </summary>
    /// <param name="sender">Sender of this event.</param>
    /// <param name="args">The event argument.</param>
    public delegate void AddPhaseEventHandler(object sender, SolidPhaseEventArgs args);

    /// <summary>
    /// Find the existed item
    /// </summary>
    /// <param name="newName">save new name</param>
    /// <returns>true if find; otherwise false</returns>
    public delegate bool FindExistedItem(string newName);
}
