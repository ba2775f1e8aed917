namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A named set of reactions of a project.
    /// </summary>
    public partial class ReactionDataSet
    {
        /// <summary>
        /// Creates an empty reaction data set.
        /// </summary>
        /// <param name="lID">The id of the set.</param>
        public ReactionDataSet(long lID)
        {
            ID = lID;
        }

        /// <summary>
        /// Gets or sets the id of the set.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Gets or sets the name of the set.
        /// </summary>
        public string Name { get; set; }
    }
}
