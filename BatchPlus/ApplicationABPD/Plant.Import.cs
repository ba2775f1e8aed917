using System.Collections.Generic;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The import of units into the plant from an equipment databank, and its revert.
    /// </summary>
    public partial class Plant
    {
        /// <summary>
        /// The bank each unit imported since the plant was loaded or reverted came from, by unit id.
        /// </summary>
        private readonly Dictionary<long, EquipmentDataBank> m_dicImportedFrom = new Dictionary<long, EquipmentDataBank>();

        /// <summary>
        /// Gets the units of the plant that are not removed.
        /// </summary>
        /// <returns>The units, in id order.</returns>
        public List<Equipment> GetAllEquipmentList()
        {
            List<Equipment> lstUnits = new List<Equipment>();
            foreach (Equipment equipment in m_sdEquipments.Values)
            {
                if (equipment.Status != PersistenceStatus.Delete)
                {
                    lstUnits.Add(equipment);
                }
            }
            return lstUnits;
        }

        /// <summary>
        /// Finds the unit of the plant (not removed) with a name, in any case.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <returns>The unit, or null.</returns>
        public Equipment FindEquipment(string strName)
        {
            foreach (Equipment equipment in GetAllEquipmentList())
            {
                if (string.Compare(equipment.EquipmentName, strName, true) == 0)
                {
                    return equipment;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the unit of the plant with a name, and the bank it was imported from.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <param name="sourceBank">Set to the bank the unit was imported from since the plant was
        /// loaded or reverted; null for a unit of the plant's own.</param>
        /// <returns>The unit, or null.</returns>
        public Equipment FindEquipment(string strName, out EquipmentDataBank sourceBank)
        {
            sourceBank = null;
            Equipment equipment = FindEquipment(strName);
            if (equipment != null)
            {
                m_dicImportedFrom.TryGetValue(equipment.EquipmentID, out sourceBank);
            }
            return equipment;
        }

        /// <summary>
        /// Tells whether a unit of the plant has a name.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <returns>True when the name is taken.</returns>
        public bool IsNameDuplicated(string strName)
        {
            return FindEquipment(strName) != null;
        }

        /// <summary>
        /// Imports a unit under the name it has in its bank.
        /// </summary>
        /// <param name="equipment">The unit, a copy the plant may keep.</param>
        /// <param name="sourceBank">The bank it comes from.</param>
        public void ImportEquipment(Equipment equipment, EquipmentDataBank sourceBank)
        {
            ImportEquipment(equipment, sourceBank, equipment.EquipmentName);
        }

        /// <summary>
        /// Imports a unit as a new unit of the plant; SubmitEquipment writes it. It keeps its id
        /// unless a unit of the project has it, brings its user-defined class along, and its
        /// values are put on the properties of this project.
        /// </summary>
        /// <param name="equipment">The unit, a copy the plant may keep.</param>
        /// <param name="sourceBank">The bank it comes from.</param>
        /// <param name="strSourceName">The name the unit has in its bank; the unit comes in under
        /// its own (new) name, which is what the plant's name checks go by.</param>
        public void ImportEquipment(Equipment equipment, EquipmentDataBank sourceBank, string strSourceName)
        {
            if (EquipmentManager.IsEquipmentIDExisted(equipment.EquipmentID))
            {
                equipment.EquipmentID = UniqueID.GetUniqueEquipmentID();
            }
            equipment.Status = PersistenceStatus.New;
            AddImportedUnit(equipment, sourceBank);
        }

        /// <summary>
        /// Puts an imported unit in the place of a unit of the plant: it takes that unit's id, so
        /// what refers to the unit refers to the imported one, and the plant's units related to
        /// the old one are related to it.
        /// </summary>
        /// <param name="equipment">The unit, a copy the plant may keep.</param>
        /// <param name="sourceBank">The bank it comes from.</param>
        /// <param name="oldEquipment">The unit of the plant it replaces.</param>
        public void ReplaceEquipment(Equipment equipment, EquipmentDataBank sourceBank, Equipment oldEquipment)
        {
            equipment.EquipmentID = oldEquipment.EquipmentID;
            equipment.Status = (oldEquipment.Status == PersistenceStatus.New) ? PersistenceStatus.New : PersistenceStatus.Modified;
            foreach (Equipment other in m_sdEquipments.Values)
            {
                ReplaceInList(other.AssociatedEquipment, oldEquipment, equipment);
                ReplaceInList(other.EquipmentInPool, oldEquipment, equipment);
            }
            AddImportedUnit(equipment, sourceBank);
        }

        /// <summary>
        /// Removes every unit of the plant: new ones at once, stored ones on the next SubmitEquipment.
        /// </summary>
        public void RemoveAllEquipment()
        {
            foreach (Equipment equipment in new List<Equipment>(m_sdEquipments.Values))
            {
                RemoveEquipment(equipment);
            }
        }

        /// <summary>
        /// Drops the changes since the last submit: the units are read back from the store.
        /// </summary>
        public void RevertChange()
        {
            m_sdEquipments.Clear();
            foreach (Equipment equipment in EquipmentManager.ReadStoredUnits(ProjectPlant.PlantID).Values)
            {
                m_sdEquipments.Add(equipment.EquipmentID, equipment);
            }
            m_dicImportedFrom.Clear();
        }

        /// <summary>
        /// Reads the property values of units again as the store holds them.
        /// </summary>
        /// <param name="equipmentIDArray">The ids of the units.</param>
        public void FillAllProperties(long[] equipmentIDArray)
        {
            SortedDictionary<long, Equipment> sdStored = EquipmentManager.ReadStoredUnits(ProjectPlant.PlantID);
            foreach (long lID in equipmentIDArray)
            {
                Equipment equipment, stored;
                if (m_sdEquipments.TryGetValue(lID, out equipment) && sdStored.TryGetValue(lID, out stored))
                {
                    equipment.Properties.Clear();
                    foreach (KeyValuePair<long, EquipmentProperty> kvp in stored.Properties)
                    {
                        equipment.Properties.Add(kvp.Key, kvp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an imported unit to the plant over this project's classes and remembers its source.
        /// </summary>
        private void AddImportedUnit(Equipment equipment, EquipmentDataBank sourceBank)
        {
            EquipmentManager.ImportTypeEquipment(equipment.EquipmentClass);
            LoadEquipmentData(equipment);
            equipment.PlantID = ProjectPlant.PlantID;
            m_sdEquipments[equipment.EquipmentID] = equipment;
            m_dicImportedFrom[equipment.EquipmentID] = sourceBank;
        }

        /// <summary>
        /// Replaces a unit in a list of related units or pool members.
        /// </summary>
        private static void ReplaceInList(List<Equipment> lstUnits, Equipment oldEquipment, Equipment newEquipment)
        {
            int nIndex = lstUnits.IndexOf(oldEquipment);
            if (nIndex >= 0)
            {
                lstUnits[nIndex] = newEquipment;
            }
        }
    }
}
