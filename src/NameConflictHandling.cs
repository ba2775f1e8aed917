namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Callback used to update the active pure component
    /// </summary>
    public delegate void ActivePureComponentUpdatedHandler(long activePureComponentID);

    /// <summary>
    /// Takes no arguments; handlers must read the current reaction element state themselves.
    /// </summary>
    public delegate void ReactElementUpdatedHandler();

    /// <summary>
    /// Replace type enum.
    /// </summary>
    public enum ReplaceType
    {
        /// <summary>
        /// None option
        /// </summary>
        None,

        /// <summary>
        /// Yes option
        /// </summary>
        Yes,

        /// <summary>
        /// Yes to all option
        /// </summary>
        YesToAll,

        /// <summary>
        /// No option
        /// </summary>
        No,

        /// <summary>
        /// Not to all option
        /// </summary>
        NotToAll,

        /// <summary>
        /// Cancel option
        /// </summary>
        Cancel
    }

    /// <summary>
    /// Tag status indicates how has the item be modified
    /// </summary>
    public enum TagStatus
    {
        /// <summary>
        /// EMPTY is -1 so that ORIGINAL stays at zero, the default for an unset field.
        /// </summary>
        EMPTY = -1,
        ORIGINAL = 0,
        /// <summary>
        /// Member values are compared as numbers, so keep them stable.
        /// </summary>
        NEWADD = 1,
        MODIFIED = 2,
        DELETED = 3
    }
}
