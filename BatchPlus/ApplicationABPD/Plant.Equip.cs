using System.Collections.Generic;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    public partial class Plant
    {
        /// <summary>
        /// Gets the plant of a project plant: the loaded plant of the manager, or a new empty plant
        /// for a project plant the manager doesn't hold yet (the caller adds it).
        /// </summary>
        /// <param name="eqmManager">The equipment manager of the project.</param>
        /// <param name="projectPlant">The plant as the project lists it.</param>
        /// <returns>The plant.</returns>
        public static Plant GetPlant(EquipmentManager eqmManager, ProjectPlant projectPlant)
        {
            Plant plant;
            if (eqmManager.Plants.TryGetValue(projectPlant.PlantID, out plant) && plant != null)
            {
                return plant;
            }
            return new Plant(eqmManager, projectPlant);
        }

        /// <summary>
        /// Adds a new unit to the plant; SubmitEquipment writes it. A unit whose name another
        /// unit of the plant has (in any case) is refused.
        /// </summary>
        /// <param name="equipment">The unit.</param>
        /// <returns>True when the unit was added.</returns>
        public bool AddEquipment(Equipment equipment)
        {
            foreach (Equipment other in m_sdEquipments.Values)
            {
                if (other.EquipmentID != equipment.EquipmentID && other.Status != PersistenceStatus.Delete
                    && string.Compare(other.EquipmentName, equipment.EquipmentName, true) == 0)
                {
                    return false;
                }
            }
            equipment.PlantID = ProjectPlant.PlantID;
            m_sdEquipments[equipment.EquipmentID] = equipment;
            return true;
        }

        /// <summary>
        /// Removes a unit from the plant: a new one at once, a stored one on the next
        /// SubmitEquipment.
        /// </summary>
        /// <param name="equipment">The unit.</param>
        public void RemoveEquipment(Equipment equipment)
        {
            if (equipment.Status == PersistenceStatus.New)
            {
                m_sdEquipments.Remove(equipment.EquipmentID);
            }
            else
            {
                equipment.Status = PersistenceStatus.Delete;
            }
        }

        /// <summary>
        /// Writes the units of the plant to the project's equipment store.
        /// </summary>
        public void SubmitEquipment()
        {
            EquipmentManager.WritePlantEquipment(this);
        }

        /// <summary>
        /// Brings a unit up to the manager's current classes before it is shown: its class, the
        /// property objects of its values (a value whose property no longer exists is dropped)
        /// and an empty value of each general property it lacks.
        /// </summary>
        /// <param name="equipment">The unit.</param>
        public void LoadEquipmentData(Equipment equipment)
        {
            TypeEquipment te;
            if (EquipmentManager.TypeEquipments.TryGetValue(equipment.EquipmentClassID, out te))
            {
                equipment.EquipmentClass = te;
            }
            foreach (long lPropertyID in new List<long>(equipment.Properties.Keys))
            {
                TypeEquipmentProperty tep = EquipmentManager.FindPropertyOfUnit(equipment, lPropertyID);
                if (tep == null)
                {
                    equipment.Properties.Remove(lPropertyID);
                }
                else
                {
                    equipment.Properties[lPropertyID].Property = tep;
                }
            }
            foreach (KeyValuePair<long, EquipmentProperty> kvp in Equipment.NewCommonProperties())
            {
                if (!equipment.Properties.ContainsKey(kvp.Key))
                {
                    equipment.Properties.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }
}
