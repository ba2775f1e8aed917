using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Implemented by dialogs that need a different help topic when creating a new item than when
    /// editing or renaming one.
    /// </summary>
    internal interface ISetNewAndRenameHelpID
    {
        /// <summary>
        /// Sets the help ID for a new equipment or an edited/renamed equipment.
        /// </summary>
        string HelpTopicID { get; set; }
    }
}
