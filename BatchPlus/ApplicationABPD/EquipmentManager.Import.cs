using System.Collections.Generic;
using System.Data;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The members the import of equipment reaches: plants added while importing, the classes a
    /// unit brings from its source, and the reading of units from a store in the equipment store
    /// layout (the project's own, a copy of another project's, or a catalog).
    /// </summary>
    public partial class EquipmentManager
    {
        /// <summary>
        /// Gets the highest plant id of the project.
        /// </summary>
        /// <returns>The highest id; 0 when the project has no plant.</returns>
        public long GetMaxProjectPlantID()
        {
            long lMax = 0;
            foreach (long lID in ProjectPlants.Keys)
            {
                if (lID > lMax)
                {
                    lMax = lID;
                }
            }
            return lMax;
        }

        /// <summary>
        /// Adds a new plant to the project's list; SubmitProjectPlant writes it. The caller adds
        /// its Plant to Plants.
        /// </summary>
        /// <param name="projectPlant">The plant.</param>
        public void AddProjectPlant(ProjectPlant projectPlant)
        {
            projectPlant.Status = PersistenceStatus.New;
            ProjectPlants.Add(projectPlant.PlantID, projectPlant);
        }

        /// <summary>
        /// Writes the project's list of plants to the equipment store.
        /// </summary>
        public void SubmitProjectPlant()
        {
            ReadStoreIfChanged();
            DataTable table = GetTable(ProjectPlantTable);
            table.Rows.Clear();
            foreach (ProjectPlant projectPlant in ProjectPlants.Values)
            {
                table.Rows.Add(projectPlant.PlantID, projectPlant.PlantName);
                projectPlant.Status = PersistenceStatus.PersistenceFree;
            }
            SubmitStore();
        }

        /// <summary>
        /// Drops the plants added since the last submit, with their Plant.
        /// </summary>
        public void RevertProjectPlant()
        {
            List<long> lstNew = new List<long>();
            foreach (ProjectPlant projectPlant in ProjectPlants.Values)
            {
                if (projectPlant.Status == PersistenceStatus.New)
                {
                    lstNew.Add(projectPlant.PlantID);
                }
            }
            foreach (long lID in lstNew)
            {
                m_sdProjectPlants.Remove(lID);
                m_sdPlants.Remove(lID);
            }
        }

        /// <summary>
        /// Reads the classes again from the catalog and the store, dropping the user-defined
        /// classes added since the last submit.
        /// </summary>
        public void RevertCustomTypeEquipment()
        {
            LoadClasses();
        }

        /// <summary>
        /// Brings the class of an imported unit into the project: a user-defined class of another
        /// project that this project lacks is added (SubmitCustomTypeEquipment writes it), its
        /// predefined properties taken from this project's.
        /// </summary>
        /// <param name="te">The class of the unit in its source; null or a known class does nothing.</param>
        internal void ImportTypeEquipment(TypeEquipment te)
        {
            if (!(te is TypeCustomEquipment) || TypeEquipments.ContainsKey(te.EquipmentClassID))
            {
                return;
            }
            TypeCustomEquipment teNew = new TypeCustomEquipment();
            teNew.EquipmentClassID = te.EquipmentClassID;
            teNew.EquipmentClassName = te.EquipmentClassName;
            teNew.ProcessType = te.ProcessType;
            teNew.EquipmentCategories.AddRange(te.EquipmentCategories);
            foreach (TypeEquipmentProperty tep in te.Properties.Values)
            {
                TypeEquipmentProperty tepOwn;
                if (tep is TypeCustomEquipmentProperty || !m_sdTypeEquipmentProperties.TryGetValue(tep.PropertyID, out tepOwn))
                {
                    tepOwn = TypeCustomEquipmentProperty.Create(tep);
                }
                teNew.Properties[tepOwn.PropertyID] = tepOwn;
            }
            AddCustomTypeEquipment(teNew);
        }

        /// <summary>
        /// Reads the units held by tables in the layout of the equipment store, with their
        /// property values, related units and pool members, over this manager's classes (a value
        /// whose property the manager doesn't know is left out).
        /// </summary>
        /// <param name="dsStore">The tables.</param>
        /// <param name="lPlantID">Only the units of this plant; 0 or less for the units of every plant.</param>
        /// <returns>The units, by id.</returns>
        internal SortedDictionary<long, Equipment> ReadUnits(DataSet dsStore, long lPlantID)
        {
            SortedDictionary<long, Equipment> sdUnits = new SortedDictionary<long, Equipment>();
            foreach (DataRow row in StoreRows(dsStore, EquipmentTable))
            {
                if (lPlantID > 0 && (long)row["PlantID"] != lPlantID)
                {
                    continue;
                }
                Equipment equipment = new Equipment((long)row["EquipmentID"], (long)row["EquipmentClassID"], (long)row["PlantID"]);
                equipment.EquipmentName = ReadText(row, "EquipmentName");
                equipment.Status = PersistenceStatus.PersistenceFree;
                TypeEquipment te;
                if (TypeEquipments.TryGetValue(equipment.EquipmentClassID, out te))
                {
                    equipment.EquipmentClass = te;
                }
                sdUnits[equipment.EquipmentID] = equipment;
            }
            foreach (DataRow row in StoreRows(dsStore, EquipmentPropertyTable))
            {
                Equipment equipment;
                TypeEquipmentProperty tep;
                if (sdUnits.TryGetValue((long)row["EquipmentID"], out equipment)
                    && (tep = FindPropertyOfUnit(equipment, (long)row["PropertyID"])) != null)
                {
                    EquipmentProperty ep = new EquipmentProperty();
                    ep.Property = tep;
                    ep.Value = ReadText(row, "Value");
                    ep.UOM = ReadText(row, "UOM");
                    equipment.Properties[tep.PropertyID] = ep;
                }
            }
            foreach (DataRow row in StoreRows(dsStore, RelatedEquipmentTable))
            {
                Equipment equipment, related;
                if (sdUnits.TryGetValue((long)row["EquipmentID"], out equipment) && sdUnits.TryGetValue((long)row["RelatedID"], out related))
                {
                    equipment.AssociatedEquipment.Add(related);
                }
            }
            foreach (DataRow row in StoreRows(dsStore, EquipmentPoolTable))
            {
                Equipment equipment, member;
                if (sdUnits.TryGetValue((long)row["EquipmentID"], out equipment) && sdUnits.TryGetValue((long)row["MemberID"], out member))
                {
                    equipment.EquipmentInPool.Add(member);
                }
            }
            return sdUnits;
        }

        /// <summary>
        /// Reads the units of a plant as the project's equipment store holds them.
        /// </summary>
        /// <param name="lPlantID">The plant id.</param>
        /// <returns>The stored units of the plant, by id.</returns>
        internal SortedDictionary<long, Equipment> ReadStoredUnits(long lPlantID)
        {
            ReadStoreIfChanged();
            return ReadUnits(Store.DataSet, lPlantID);
        }

        /// <summary>
        /// Gets the rows of a table of a store; a store without the table gives none.
        /// </summary>
        private static IEnumerable<DataRow> StoreRows(DataSet dsStore, string strTable)
        {
            DataTable table = dsStore.Tables[strTable];
            if (table == null)
            {
                return new DataRow[0];
            }
            return new List<DataRow>(table.Select());
        }
    }
}
