namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A place equipment units are assigned to (an area, a building or a factory): its id, name
    /// and what the store must do with it on the next submit.
    /// </summary>
    public abstract class EquipmentLocation
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets what the store must do with it on the next submit.
        /// </summary>
        public PersistenceStatus Status { get; set; }
    }
}
