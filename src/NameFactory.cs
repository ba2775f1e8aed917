using System;
using System.Reflection;
using System.Windows;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// NameFactory is the class that provides the name for new resources.
    /// NameFactory provides a singleton for resourceDialogs.
    /// </summary>
    internal class NameFactory
    {
        /// <summary>
        /// The singleton
        /// </summary>
        private static NameFactory singleton;

        /// <summary>
        /// The code coverage counter
        /// </summary>
        private static BelneLia.ABPDCodeCoverage abpdcc;

        /// <summary>
        /// The title
        /// </summary>
        private string title = string.Empty;

        /// <summary>
        /// The content
        /// </summary>
        private string content = string.Empty;

        /// <summary>
        /// The null input message key
        /// </summary>
        private string nullInputMessageKey = string.Empty;

        /// <summary>
        /// The duplicate input message key
        /// </summary>
        private string duplicateMessageKey = string.Empty;

        // To initial the static member
        static NameFactory()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc = BelneLia.ABPDCodeCoverage.GetABPDCodeCoverage(typeof(NameFactory));
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif
            singleton = new NameFactory();
        }

        /// <summary>
        /// Gets the name factory singleton.
        /// </summary>
        /// <returns>NameFactory instance</returns>
        public static NameFactory GetNameFactorySingleton()
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

            return singleton;
        }

        /// <summary>
        /// Gets new resource name.
        /// </summary>
        /// <param name="dialogType">Type of the dialog.</param>
        /// <param name="owner">The owner of the dialog.</param>
        /// <param name="currentName">The current resource name.</param>
        /// <param name="findExistedItem">The find existed item delegate.</param>
        /// <param name="newName">The new resource name.</param>
        /// <returns>True if getting the new name, false otherwise</returns>
        public bool GetNewName(DialogType dialogType, Window owner, string currentName, bool isRename, FindExistedItem findExistedItem, out string newName)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

            // Set out value
            newName = string.Empty;

            bool isMatched = true;

            // To set the private member values for different type
            switch (dialogType)
            {
                case DialogType.UTILTIY:
                    this.PrepareForUtility(isRename, currentName);
                    break;
                case DialogType.CELL:
                    this.PrepareForCell(isRename, currentName);
                    break;
                case DialogType.REACTION_DATA_SET:
                    this.PrepareForReactionDataSet(isRename, currentName);
                    break;
                default:
                    isMatched = false;
                    break;
            }

            string currentResourceName = null;

            if (isRename)
            {
                currentResourceName = currentName;
            }

            if (isMatched)
            {
                RenameEquipmentDlg renameDialog = new RenameEquipmentDlg(owner, currentResourceName, this.content, this.title, null);

                renameDialog.FindExistedItem = findExistedItem;
                renameDialog.NULLInputMessage = this.nullInputMessageKey;
                renameDialog.DuplicateInputMessage = this.duplicateMessageKey;

                if (renameDialog.ShowDialog() == true)
                {
                    newName = renameDialog.EquipmentName;
                }
            }

            return !string.IsNullOrEmpty(newName);
        }

        /// <summary>
        /// Prepares for utility.
        /// </summary>
        private void PrepareForUtility(bool isRename, string currentName)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

            this.content = ResourceKey.GetString("EnterUtilityName");
            this.title = ResourceKey.GetString("NewUtility");

            if (isRename)
            {
                this.title = ResourceKey.GetString("RenameUtiltiyTitle");
                this.content = ResourceKey.GetFormattedString("RenameUtilityMessage", currentName);
            }

            this.nullInputMessageKey = "NULLUtilityName";
            this.duplicateMessageKey = "DuplicateUtilityName";
        }

        /// <summary>
        /// Prepares for cell.
        /// </summary>
        private void PrepareForCell(bool isRename, string currentName)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

            this.content = ResourceKey.GetString("EnterCellName");
            this.title = ResourceKey.GetString("NewCell");

            if (isRename)
            {
                this.title = ResourceKey.GetString("RenameCellTitle");
                this.content = ResourceKey.GetFormattedString("RenameCellMessage", currentName);
            }

            this.nullInputMessageKey = "NULLCellName";
            this.duplicateMessageKey = "DuplicateCellName";
        }

        /// <summary>
        /// Prepares for reaction data set.
        /// </summary>
        private void PrepareForReactionDataSet(bool isRename, string currentName)
        {
#if DEBUG
            // Turn on the code coverage count
            abpdcc.LogMethodCall(MethodInfo.GetCurrentMethod());
#endif

            this.content = ResourceKey.GetString("EnterReactionDataSetName");
            this.title = ResourceKey.GetString("NewReactionDataSet");

            if (isRename)
            {
                this.title = ResourceKey.GetString("RenameReactionDataSetTitle");
                this.content = ResourceKey.GetFormattedString("RenameReactionDataSetMessage", currentName);
            }

            this.nullInputMessageKey = "NULLReactionDataSetName";
            this.duplicateMessageKey = "DuplicateReactionDataSetName";
        }
    }
}
