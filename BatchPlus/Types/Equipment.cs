using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// An equipment unit of a plant, with the units related to it and the units of its pool.
    /// </summary>
    public partial class Equipment
    {
        /// <summary>
        /// Creates an equipment unit.
        /// </summary>
        /// <param name="lEquipmentID">The id of the unit.</param>
        /// <param name="lEquipmentClassID">The id of its equipment class.</param>
        /// <param name="lPlantID">The id of its plant.</param>
        public Equipment(long lEquipmentID, long lEquipmentClassID, long lPlantID)
        {
            EquipmentID = lEquipmentID;
            EquipmentClassID = lEquipmentClassID;
            PlantID = lPlantID;
            AssociatedEquipment = new List<Equipment>();
            EquipmentInPool = new List<Equipment>();
        }

        /// <summary>
        /// Gets or sets the id of the unit.
        /// </summary>
        public long EquipmentID { get; set; }

        /// <summary>
        /// Gets or sets the name of the unit.
        /// </summary>
        public string EquipmentName { get; set; }

        /// <summary>
        /// Gets or sets the id of the unit's equipment class.
        /// </summary>
        public long EquipmentClassID { get; set; }

        /// <summary>
        /// Gets or sets the id of the unit's plant.
        /// </summary>
        public long PlantID { get; set; }

        /// <summary>
        /// Gets or sets what the store must do with the unit on the next submit.
        /// </summary>
        public PersistenceStatus Status { get; set; }

        /// <summary>
        /// Gets the units related to this one (e.g. a condenser of a reactor).
        /// </summary>
        public List<Equipment> AssociatedEquipment { get; private set; }

        /// <summary>
        /// Gets the units of this unit's pool, when it is a pool.
        /// </summary>
        public List<Equipment> EquipmentInPool { get; private set; }
    }
}
