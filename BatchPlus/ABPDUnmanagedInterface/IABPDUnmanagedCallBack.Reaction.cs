namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The services of the host program about reaction data sets, which the process of the
    /// project uses in its operations.
    /// </summary>
    public partial interface IABPDUnmanagedCallBack
    {
        /// <summary>
        /// Asks the host whether an operation of the project's process uses a reaction data set.
        /// </summary>
        /// <param name="lReactionDataSetID">The id of the data set.</param>
        /// <param name="strName">The name of the data set.</param>
        /// <param name="strMessage">Set to the host's explanation when the data set is in use.</param>
        /// <returns>True when the data set is in use.</returns>
        bool ReactionDataSetInProject(long lReactionDataSetID, string strName, ref string strMessage);

        /// <summary>
        /// Tells the host that a reaction data set was renamed.
        /// </summary>
        void NotifyRenameReactionDataSetInProject(long lReactionDataSetID, string strNewName);

        /// <summary>
        /// Tells the host that the reactions of a data set changed, so the operations that use it
        /// take up the new reactions.
        /// </summary>
        void NotifyReactionDataSetModifiedInProject(long lReactionDataSetID);
    }
}
