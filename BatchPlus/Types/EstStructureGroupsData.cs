namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// One functional group of a component's structure for a property-estimation method: the
    /// method, the group and how often it occurs.
    /// </summary>
    public partial class EstStructureGroupsData
    {
        /// <summary>
        /// Gets or sets the id of the component.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Gets or sets the estimation method the group belongs to.
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets the functional group.
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Gets or sets how often the group occurs in the structure.
        /// </summary>
        public int Noccur { get; set; }
    }
}
