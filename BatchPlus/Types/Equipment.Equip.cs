using System;
using System.Collections.Generic;
using BelneLia.BatchPlus.DataAccessLayer;

namespace BelneLia.BatchPlus.Types
{
    public partial class Equipment : ICloneable
    {
        /// <summary>
        /// The property values of the unit, by property id; a new unit starts with an empty value
        /// of each general property (area, building, factory, design limits, ...).
        /// </summary>
        private SortedDictionary<long, EquipmentProperty> m_sdProperties = NewCommonProperties();

        /// <summary>
        /// Gets the property values of the unit, by property id: the general ones and those of
        /// its class that hold something.
        /// </summary>
        public SortedDictionary<long, EquipmentProperty> Properties
        {
            get
            {
                return m_sdProperties;
            }
        }

        /// <summary>
        /// Gets or sets the equipment class of the unit.
        /// </summary>
        public TypeEquipment EquipmentClass { get; set; }

        /// <summary>
        /// Makes a new unit that is the same as this one: same class, plant, property values and
        /// related units, with the status New. The caller gives it its id and name.
        /// </summary>
        /// <returns>The new unit.</returns>
        public Equipment CopyNew()
        {
            Equipment copy = (Equipment)Clone();
            copy.Status = PersistenceStatus.New;
            return copy;
        }

        /// <summary>
        /// Makes a copy of the unit with the same id, name, status and class, its own copies of
        /// the property values, and the same related units and pool members.
        /// </summary>
        /// <returns>The copy.</returns>
        public object Clone()
        {
            Equipment copy = new Equipment(EquipmentID, EquipmentClassID, PlantID);
            copy.EquipmentName = EquipmentName;
            copy.Status = Status;
            copy.EquipmentClass = EquipmentClass;
            copy.m_sdProperties.Clear();
            foreach (KeyValuePair<long, EquipmentProperty> kvp in m_sdProperties)
            {
                copy.m_sdProperties.Add(kvp.Key, (EquipmentProperty)kvp.Value.Clone());
            }
            copy.AssociatedEquipment.AddRange(AssociatedEquipment);
            copy.EquipmentInPool.AddRange(EquipmentInPool);
            return copy;
        }

        /// <summary>
        /// Makes a copy, for DeepCopyTool, to be imported: as Clone, but its related units and
        /// pool members are copies too (each unit copied once), so that renaming or importing
        /// them leaves the units of the bank as they are.
        /// </summary>
        /// <returns>The copy.</returns>
        object ICloneable.Clone()
        {
            return CloneWithRelatedUnits(new Dictionary<Equipment, Equipment>());
        }

        /// <summary>
        /// Copies the unit and, through the copies already made, its related units and pool members.
        /// </summary>
        private Equipment CloneWithRelatedUnits(Dictionary<Equipment, Equipment> dicCopies)
        {
            Equipment copy = (Equipment)Clone();
            dicCopies.Add(this, copy);
            foreach (List<Equipment> lstUnits in new List<Equipment>[] { copy.AssociatedEquipment, copy.EquipmentInPool })
            {
                for (int i = 0; i < lstUnits.Count; i++)
                {
                    Equipment unitCopy;
                    lstUnits[i] = dicCopies.TryGetValue(lstUnits[i], out unitCopy) ? unitCopy : lstUnits[i].CloneWithRelatedUnits(dicCopies);
                }
            }
            return copy;
        }

        /// <summary>
        /// Makes an empty value of each general property.
        /// </summary>
        /// <returns>The values, by property id.</returns>
        internal static SortedDictionary<long, EquipmentProperty> NewCommonProperties()
        {
            SortedDictionary<long, EquipmentProperty> sdProperties = new SortedDictionary<long, EquipmentProperty>();
            foreach (TypeEquipmentProperty property in EquipmentCatalog.CommonProperties.Values)
            {
                EquipmentProperty ep = new EquipmentProperty();
                ep.Property = property;
                sdProperties.Add(property.PropertyID, ep);
            }
            return sdProperties;
        }
    }
}
