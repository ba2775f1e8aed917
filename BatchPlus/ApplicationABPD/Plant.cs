using System.Collections.Generic;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// A plant (facility) of a project with its equipment units.
    /// </summary>
    public partial class Plant
    {
        /// <summary>
        /// The equipment units, by id.
        /// </summary>
        private readonly SortedDictionary<long, Equipment> m_sdEquipments = new SortedDictionary<long, Equipment>();

        /// <summary>
        /// Creates a plant with no equipment.
        /// </summary>
        /// <param name="manager">The equipment manager of the project.</param>
        /// <param name="projectPlant">The plant as the project lists it.</param>
        public Plant(EquipmentManager manager, ProjectPlant projectPlant)
        {
            EquipmentManager = manager;
            ProjectPlant = projectPlant;
        }

        /// <summary>
        /// Gets the equipment manager of the project.
        /// </summary>
        public EquipmentManager EquipmentManager { get; private set; }

        /// <summary>
        /// Gets the plant as the project lists it.
        /// </summary>
        public ProjectPlant ProjectPlant { get; private set; }

        /// <summary>
        /// Gets the equipment units of the plant, by id.
        /// </summary>
        public SortedDictionary<long, Equipment> Equipments
        {
            get
            {
                return m_sdEquipments;
            }
        }

        /// <summary>
        /// Tells whether other units of the plant are related to a unit.
        /// </summary>
        /// <param name="equipment">The unit.</param>
        /// <param name="lstRelated">Set to the units of the plant that list it as related.</param>
        /// <returns>True when some unit is related to it.</returns>
        public bool IsEquipmentRelated(Equipment equipment, out List<Equipment> lstRelated)
        {
            lstRelated = new List<Equipment>();
            foreach (Equipment other in m_sdEquipments.Values)
            {
                if (other.EquipmentID != equipment.EquipmentID && other.Status != PersistenceStatus.Deleted
                    && other.AssociatedEquipment.Exists(related => related.EquipmentID == equipment.EquipmentID))
                {
                    lstRelated.Add(other);
                }
            }
            return lstRelated.Count > 0;
        }

        /// <summary>
        /// Tells whether a unit is a member of a pool of the plant.
        /// </summary>
        /// <param name="equipment">The unit.</param>
        /// <returns>True when a unit of the plant holds it in its pool.</returns>
        public bool IsEquipmentPoolRelated(Equipment equipment)
        {
            foreach (Equipment other in m_sdEquipments.Values)
            {
                if (other.Status != PersistenceStatus.Deleted
                    && other.EquipmentInPool.Exists(member => member.EquipmentID == equipment.EquipmentID))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
