using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The layout of the equipment store and the reading and writing of its tables.
    /// </summary>
    public partial class EquipmentManager
    {
        /// <summary>The plants of the project: PlantID, PlantName.</summary>
        internal const string ProjectPlantTable = "ProjectPlant";

        /// <summary>The equipment units: EquipmentID, EquipmentName, EquipmentClassID, PlantID.</summary>
        internal const string EquipmentTable = "Equipment";

        /// <summary>The property values of the units: EquipmentID, PropertyID, Value, UOM.</summary>
        internal const string EquipmentPropertyTable = "EquipmentProperty";

        /// <summary>The related units of each unit: EquipmentID, RelatedID.</summary>
        internal const string RelatedEquipmentTable = "RelatedEquipment";

        /// <summary>The members of each pool: EquipmentID, MemberID.</summary>
        internal const string EquipmentPoolTable = "EquipmentPool";

        /// <summary>The user-defined classes: EquipmentClassID, EquipmentClassName, ProcessType, Categories.</summary>
        internal const string CustomClassTable = "CustomEquipmentClass";

        /// <summary>The properties of the user-defined classes: EquipmentClassID, PropertyID, IsCustom, PropertyName, InternalListName, ValidationID.</summary>
        internal const string CustomClassPropertyTable = "CustomEquipmentClassProperty";

        /// <summary>The choices of their user-defined properties: EquipmentClassID, PropertyID, Choice.</summary>
        internal const string CustomPropertyChoiceTable = "CustomEquipmentPropertyChoice";

        /// <summary>
        /// The time of the store file that the store's tables were last read from or written to.
        /// </summary>
        private DateTime m_dtStoreTime = DateTime.MinValue;

        /// <summary>
        /// Whether m_dtStoreTime has been taken.
        /// </summary>
        private bool m_bStoreTimeTaken;

        /// <summary>
        /// Gets the equipment store of the project.
        /// </summary>
        private ProjectStore Store
        {
            get
            {
                return m_project.EquipmentStore;
            }
        }

        /// <summary>
        /// Gets the time the store file was last written; MinValue when there is no file.
        /// </summary>
        private DateTime StoreFileTime
        {
            get
            {
                return File.Exists(Store.FullPath) ? File.GetLastWriteTimeUtc(Store.FullPath) : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Reads the store again when its file was written by someone else since it was read.
        /// </summary>
        /// <returns>The time of the store's contents.</returns>
        private DateTime ReadStoreIfChanged()
        {
            DateTime dtFile = StoreFileTime;
            if (!m_bStoreTimeTaken)
            {
                m_dtStoreTime = dtFile;
                m_bStoreTimeTaken = true;
            }
            else if (dtFile != m_dtStoreTime)
            {
                Store.Reload();
                m_dtStoreTime = dtFile;
            }
            return m_dtStoreTime;
        }

        /// <summary>
        /// Writes the store to its file; what was loaded from the store as it was stays current.
        /// </summary>
        private void SubmitStore()
        {
            DateTime dtBefore = m_dtStoreTime;
            Store.Submit();
            m_dtStoreTime = StoreFileTime;
            m_bStoreTimeTaken = true;
            MoveLoadTimes(dtBefore, m_dtStoreTime);
        }

        /// <summary>
        /// Gets a table of the store with its columns.
        /// </summary>
        /// <param name="strTable">One of the table names above.</param>
        /// <returns>The table.</returns>
        private DataTable GetTable(string strTable)
        {
            switch (strTable)
            {
                case ProjectPlantTable:
                    return Store.GetTable(strTable, LongColumn("PlantID"), TextColumn("PlantName"));
                case EquipmentTable:
                    return Store.GetTable(strTable, LongColumn("EquipmentID"), TextColumn("EquipmentName"),
                        LongColumn("EquipmentClassID"), LongColumn("PlantID"));
                case EquipmentPropertyTable:
                    return Store.GetTable(strTable, LongColumn("EquipmentID"), LongColumn("PropertyID"),
                        TextColumn("Value"), TextColumn("UOM"));
                case RelatedEquipmentTable:
                    return Store.GetTable(strTable, LongColumn("EquipmentID"), LongColumn("RelatedID"));
                case EquipmentPoolTable:
                    return Store.GetTable(strTable, LongColumn("EquipmentID"), LongColumn("MemberID"));
                case CustomClassTable:
                    return Store.GetTable(strTable, LongColumn("EquipmentClassID"), TextColumn("EquipmentClassName"),
                        TextColumn("ProcessType"), TextColumn("Categories"));
                case CustomClassPropertyTable:
                    return Store.GetTable(strTable, LongColumn("EquipmentClassID"), LongColumn("PropertyID"),
                        new DataColumn("IsCustom", typeof(bool)), TextColumn("PropertyName"), TextColumn("InternalListName"),
                        new DataColumn("ValidationID", typeof(int)));
                case CustomPropertyChoiceTable:
                    return Store.GetTable(strTable, LongColumn("EquipmentClassID"), LongColumn("PropertyID"), TextColumn("Choice"));
                default:
                    return Store.GetTable(strTable, LongColumn("ID"), TextColumn("Name"));
            }
        }

        /// <summary>
        /// Makes a column of ids.
        /// </summary>
        private static DataColumn LongColumn(string strName)
        {
            return new DataColumn(strName, typeof(long));
        }

        /// <summary>
        /// Makes a column of texts.
        /// </summary>
        private static DataColumn TextColumn(string strName)
        {
            return new DataColumn(strName, typeof(string));
        }

        /// <summary>
        /// Reads a text of a row; DBNull gives null.
        /// </summary>
        private static string ReadText(DataRow row, string strColumn)
        {
            return (row[strColumn] == DBNull.Value) ? null : (string)row[strColumn];
        }

        /// <summary>
        /// Reads the plants and their units from the store: the units with their property values,
        /// related units and pool members. A value whose property no longer exists is left out.
        /// </summary>
        private void ReadPlants()
        {
            m_sdProjectPlants.Clear();
            m_sdPlants.Clear();
            foreach (DataRow row in GetTable(ProjectPlantTable).Rows)
            {
                ProjectPlant projectPlant = new ProjectPlant();
                projectPlant.PlantID = (long)row["PlantID"];
                projectPlant.PlantName = ReadText(row, "PlantName");
                m_sdProjectPlants[projectPlant.PlantID] = projectPlant;
                m_sdPlants[projectPlant.PlantID] = new Plant(this, projectPlant);
            }

            Dictionary<long, Equipment> dicAll = new Dictionary<long, Equipment>();
            foreach (DataRow row in GetTable(EquipmentTable).Rows)
            {
                Plant plant;
                if (!m_sdPlants.TryGetValue((long)row["PlantID"], out plant))
                {
                    continue;
                }
                Equipment equipment = new Equipment((long)row["EquipmentID"], (long)row["EquipmentClassID"], plant.ProjectPlant.PlantID);
                equipment.EquipmentName = ReadText(row, "EquipmentName");
                equipment.Status = PersistenceStatus.PersistenceFree;
                TypeEquipment te;
                if (TypeEquipments.TryGetValue(equipment.EquipmentClassID, out te))
                {
                    equipment.EquipmentClass = te;
                }
                plant.Equipments[equipment.EquipmentID] = equipment;
                dicAll[equipment.EquipmentID] = equipment;
            }

            foreach (DataRow row in GetTable(EquipmentPropertyTable).Rows)
            {
                Equipment equipment;
                if (!dicAll.TryGetValue((long)row["EquipmentID"], out equipment))
                {
                    continue;
                }
                long lPropertyID = (long)row["PropertyID"];
                EquipmentProperty ep;
                if (!equipment.Properties.TryGetValue(lPropertyID, out ep))
                {
                    TypeEquipmentProperty tep = FindPropertyOfUnit(equipment, lPropertyID);
                    if (tep == null)
                    {
                        continue;
                    }
                    ep = new EquipmentProperty();
                    ep.Property = tep;
                    equipment.Properties.Add(lPropertyID, ep);
                }
                ep.Value = ReadText(row, "Value");
                ep.UOM = ReadText(row, "UOM");
            }

            foreach (DataRow row in GetTable(RelatedEquipmentTable).Rows)
            {
                Equipment equipment, related;
                if (dicAll.TryGetValue((long)row["EquipmentID"], out equipment) && dicAll.TryGetValue((long)row["RelatedID"], out related))
                {
                    equipment.AssociatedEquipment.Add(related);
                }
            }
            foreach (DataRow row in GetTable(EquipmentPoolTable).Rows)
            {
                Equipment equipment, member;
                if (dicAll.TryGetValue((long)row["EquipmentID"], out equipment) && dicAll.TryGetValue((long)row["MemberID"], out member))
                {
                    equipment.EquipmentInPool.Add(member);
                }
            }
        }

        /// <summary>
        /// Finds the definition of a property of a unit: a general property, a property of the
        /// unit's class, or any property the manager knows.
        /// </summary>
        /// <param name="equipment">The unit.</param>
        /// <param name="lPropertyID">The property id.</param>
        /// <returns>The property, or null when none has that id.</returns>
        internal TypeEquipmentProperty FindPropertyOfUnit(Equipment equipment, long lPropertyID)
        {
            TypeEquipmentProperty tep;
            if (EquipmentCatalog.CommonProperties.TryGetValue(lPropertyID, out tep))
            {
                return tep;
            }
            TypeEquipment te;
            if (TypeEquipments.TryGetValue(equipment.EquipmentClassID, out te) && te.Properties.TryGetValue(lPropertyID, out tep))
            {
                return tep;
            }
            m_sdTypeEquipmentProperties.TryGetValue(lPropertyID, out tep);
            return tep;
        }

        /// <summary>
        /// Writes the units of a plant into the store and submits it: the rows of the plant's
        /// units are replaced by the units it holds now, and units marked deleted leave the plant.
        /// </summary>
        /// <param name="plant">The plant.</param>
        internal void WritePlantEquipment(Plant plant)
        {
            ReadStoreIfChanged();
            HashSet<long> setIDs = new HashSet<long>(plant.Equipments.Keys);
            DataTable tEquipment = GetTable(EquipmentTable);
            foreach (DataRow row in tEquipment.Rows)
            {
                if ((long)row["PlantID"] == plant.ProjectPlant.PlantID)
                {
                    setIDs.Add((long)row["EquipmentID"]);
                }
            }
            foreach (string strTable in new string[] { EquipmentTable, EquipmentPropertyTable, RelatedEquipmentTable, EquipmentPoolTable })
            {
                DataTable table = GetTable(strTable);
                for (int i = table.Rows.Count - 1; i >= 0; i--)
                {
                    if (setIDs.Contains((long)table.Rows[i]["EquipmentID"]))
                    {
                        table.Rows.RemoveAt(i);
                    }
                }
            }

            List<long> lstDeleted = new List<long>();
            foreach (Equipment equipment in plant.Equipments.Values)
            {
                if (equipment.Status == PersistenceStatus.Delete)
                {
                    lstDeleted.Add(equipment.EquipmentID);
                    continue;
                }
                tEquipment.Rows.Add(equipment.EquipmentID, equipment.EquipmentName, equipment.EquipmentClassID, plant.ProjectPlant.PlantID);
                foreach (KeyValuePair<long, EquipmentProperty> kvp in equipment.Properties)
                {
                    if (kvp.Value.Value != null || kvp.Value.UOM != null)
                    {
                        GetTable(EquipmentPropertyTable).Rows.Add(equipment.EquipmentID, kvp.Key, kvp.Value.Value, kvp.Value.UOM);
                    }
                }
                foreach (Equipment related in equipment.AssociatedEquipment)
                {
                    GetTable(RelatedEquipmentTable).Rows.Add(equipment.EquipmentID, related.EquipmentID);
                }
                foreach (Equipment member in equipment.EquipmentInPool)
                {
                    GetTable(EquipmentPoolTable).Rows.Add(equipment.EquipmentID, member.EquipmentID);
                }
                equipment.Status = PersistenceStatus.PersistenceFree;
            }
            foreach (long lID in lstDeleted)
            {
                plant.Equipments.Remove(lID);
            }
            SubmitStore();
        }

        /// <summary>
        /// Reads the user-defined classes from the store into the class list and the property list.
        /// </summary>
        private void ReadCustomClasses()
        {
            Dictionary<long, TypeCustomEquipment> dicCustom = new Dictionary<long, TypeCustomEquipment>();
            foreach (DataRow row in GetTable(CustomClassTable).Rows)
            {
                TypeCustomEquipment te = new TypeCustomEquipment();
                te.EquipmentClassID = (long)row["EquipmentClassID"];
                te.EquipmentClassName = ReadText(row, "EquipmentClassName");
                te.ProcessType = (TypeEquipmentProcess)Enum.Parse(typeof(TypeEquipmentProcess), ReadText(row, "ProcessType"));
                string strCategories = ReadText(row, "Categories");
                if (!string.IsNullOrEmpty(strCategories))
                {
                    te.EquipmentCategories.AddRange(strCategories.Split(','));
                }
                dicCustom[te.EquipmentClassID] = te;
                m_sdTypeEquipments[te.EquipmentClassID] = te;
            }
            foreach (DataRow row in GetTable(CustomClassPropertyTable).Rows)
            {
                TypeCustomEquipment te;
                if (!dicCustom.TryGetValue((long)row["EquipmentClassID"], out te))
                {
                    continue;
                }
                long lPropertyID = (long)row["PropertyID"];
                TypeEquipmentProperty tep;
                if ((bool)row["IsCustom"])
                {
                    tep = new TypeCustomEquipmentProperty();
                    tep.PropertyID = lPropertyID;
                    tep.PropertyName = ReadText(row, "PropertyName");
                    tep.InternalListName = ReadText(row, "InternalListName");
                    tep.ValidationID = (int)row["ValidationID"];
                    m_sdTypeEquipmentProperties[lPropertyID] = tep;
                }
                else if (!m_sdTypeEquipmentProperties.TryGetValue(lPropertyID, out tep))
                {
                    continue;
                }
                te.Properties[lPropertyID] = tep;
            }
            foreach (DataRow row in GetTable(CustomPropertyChoiceTable).Rows)
            {
                TypeCustomEquipment te;
                TypeEquipmentProperty tep;
                if (dicCustom.TryGetValue((long)row["EquipmentClassID"], out te) && te.Properties.TryGetValue((long)row["PropertyID"], out tep)
                    && tep is TypeCustomEquipmentProperty)
                {
                    tep.Choices.Add(ReadText(row, "Choice"));
                }
            }
        }

        /// <summary>
        /// Writes the user-defined classes with their properties and choices into the store and
        /// submits it.
        /// </summary>
        private void WriteCustomClasses()
        {
            ReadStoreIfChanged();
            DataTable tClass = GetTable(CustomClassTable);
            DataTable tProperty = GetTable(CustomClassPropertyTable);
            DataTable tChoice = GetTable(CustomPropertyChoiceTable);
            tClass.Rows.Clear();
            tProperty.Rows.Clear();
            tChoice.Rows.Clear();
            foreach (TypeEquipment te in m_sdTypeEquipments.Values)
            {
                if (!(te is TypeCustomEquipment))
                {
                    continue;
                }
                tClass.Rows.Add(te.EquipmentClassID, te.EquipmentClassName, te.ProcessType.ToString(), string.Join(",", te.EquipmentCategories));
                foreach (TypeEquipmentProperty tep in te.Properties.Values)
                {
                    bool bCustom = tep is TypeCustomEquipmentProperty;
                    tProperty.Rows.Add(te.EquipmentClassID, tep.PropertyID, bCustom, tep.PropertyName, tep.InternalListName, tep.ValidationID);
                    if (bCustom && tep.Choices != null)
                    {
                        foreach (string strChoice in tep.Choices)
                        {
                            tChoice.Rows.Add(te.EquipmentClassID, tep.PropertyID, strChoice);
                        }
                    }
                }
            }
            SubmitStore();
        }

        /// <summary>
        /// Reads the areas, buildings or factories from the store.
        /// </summary>
        /// <typeparam name="T">Area, Building or Factory.</typeparam>
        /// <param name="sdLocations">The collection to fill.</param>
        /// <param name="strTable">Its table.</param>
        private void ReadLocations<T>(SortedDictionary<long, T> sdLocations, string strTable) where T : EquipmentLocation, new()
        {
            sdLocations.Clear();
            foreach (DataRow row in GetTable(strTable).Rows)
            {
                T location = new T();
                location.ID = (long)row["ID"];
                location.Name = ReadText(row, "Name");
                location.Status = PersistenceStatus.NON_PERSISTENT;
                sdLocations[location.ID] = location;
            }
        }

        /// <summary>
        /// Writes the areas, buildings or factories into the store and submits it: those pending
        /// deletion leave the collection, the others are kept as they are now.
        /// </summary>
        /// <typeparam name="T">Area, Building or Factory.</typeparam>
        /// <param name="sdLocations">The collection.</param>
        /// <param name="strTable">Its table.</param>
        private void WriteLocations<T>(SortedDictionary<long, T> sdLocations, string strTable) where T : EquipmentLocation
        {
            ReadStoreIfChanged();
            List<long> lstDeleted = new List<long>();
            DataTable table = GetTable(strTable);
            table.Rows.Clear();
            foreach (T location in sdLocations.Values)
            {
                if (location.Status == PersistenceStatus.PENDING_DELETE)
                {
                    lstDeleted.Add(location.ID);
                    continue;
                }
                table.Rows.Add(location.ID, location.Name);
                location.Status = PersistenceStatus.NON_PERSISTENT;
            }
            foreach (long lID in lstDeleted)
            {
                sdLocations.Remove(lID);
            }
            SubmitStore();
        }
    }
}
