namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// What the store must do with an item when its manager submits. The dialogs name each state
    /// in several spellings; every spelling has the value of its state.
    /// </summary>
    public enum PersistenceStatus
    {
        /// <summary>As in the store: nothing to write.</summary>
        Original = 0,
        /// <summary>Same as Original.</summary>
        CLEAN = 0,
        /// <summary>Same as Original.</summary>
        NO_CHANGE = 0,
        /// <summary>Same as Original.</summary>
        NoDirty = 0,
        /// <summary>Same as Original.</summary>
        NON_PERSISTENT = 0,
        /// <summary>Same as Original.</summary>
        PersistenceFree = 0,
        /// <summary>Same as Original: written by the last submit.</summary>
        Processed = 0,

        /// <summary>Not in the store yet: to be inserted.</summary>
        New = 1,
        /// <summary>Same as New.</summary>
        NEW = 1,

        /// <summary>Changed: to be updated.</summary>
        Modified = 2,
        /// <summary>Same as Modified.</summary>
        MODIFIED = 2,
        /// <summary>Same as Modified.</summary>
        Modify = 2,
        /// <summary>Same as Modified.</summary>
        Updated = 2,
        /// <summary>Same as Modified.</summary>
        UPDATED = 2,
        /// <summary>Same as Modified.</summary>
        PENDING_MODIFY = 2,

        /// <summary>Removed: to be deleted from the store.</summary>
        Deleted = 3,
        /// <summary>Same as Deleted.</summary>
        DELETED = 3,
        /// <summary>Same as Deleted.</summary>
        Delete = 3,
        /// <summary>Same as Deleted.</summary>
        PENDING_DELETE = 3,
    }
}
