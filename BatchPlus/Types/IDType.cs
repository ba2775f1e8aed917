namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The kinds of item of a project that get their ids from a manager.
    /// </summary>
    public enum IDType
    {
        /// <summary>A predefined mixture.</summary>
        Mixture = 2,
    }
}
