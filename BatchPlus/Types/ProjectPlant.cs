namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A plant (facility) of a project as the project lists it: its id and name.
    /// </summary>
    public partial class ProjectPlant
    {
        /// <summary>
        /// Gets or sets the id of the plant.
        /// </summary>
        public long PlantID { get; set; }

        /// <summary>
        /// Gets or sets the name of the plant.
        /// </summary>
        public string PlantName { get; set; }

        /// <summary>
        /// Gets or sets what the store must do with the plant on the next submit.
        /// </summary>
        public PersistenceStatus Status { get; set; }
    }
}
