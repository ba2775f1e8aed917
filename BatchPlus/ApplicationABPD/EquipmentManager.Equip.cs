using System;
using System.Collections.Generic;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The equipment classes, plants, areas, buildings and factories of the project, loaded from
    /// the equipment store on first use, with the checks of what is in use.
    /// </summary>
    public partial class EquipmentManager
    {
        /// <summary>The plants as the project lists them, by plant id.</summary>
        private readonly SortedDictionary<long, ProjectPlant> m_sdProjectPlants = new SortedDictionary<long, ProjectPlant>();

        /// <summary>The equipment classes, predefined and user-defined, by class id.</summary>
        private readonly SortedDictionary<long, TypeEquipment> m_sdTypeEquipments = new SortedDictionary<long, TypeEquipment>();

        /// <summary>The areas, by id.</summary>
        private readonly SortedDictionary<long, Area> m_sdAreas = new SortedDictionary<long, Area>();

        /// <summary>The buildings, by id.</summary>
        private readonly SortedDictionary<long, Building> m_sdBuildings = new SortedDictionary<long, Building>();

        /// <summary>The factories, by id.</summary>
        private readonly SortedDictionary<long, Factory> m_sdFactories = new SortedDictionary<long, Factory>();

        /// <summary>
        /// The time of the store's contents each collection was loaded from, by collection;
        /// a collection that is not here is not loaded yet.
        /// </summary>
        private readonly Dictionary<string, DateTime> m_dicLoadTimes = new Dictionary<string, DateTime>();

        /// <summary>
        /// Gets the plants as the project lists them, by plant id.
        /// </summary>
        public SortedDictionary<long, ProjectPlant> ProjectPlants
        {
            get
            {
                EnsurePlantsLoaded();
                return m_sdProjectPlants;
            }
        }

        /// <summary>
        /// Gets the equipment classes, predefined and user-defined, by class id.
        /// </summary>
        public SortedDictionary<long, TypeEquipment> TypeEquipments
        {
            get
            {
                EnsureClassesLoaded();
                return m_sdTypeEquipments;
            }
        }

        /// <summary>
        /// Gets the areas, by id.
        /// </summary>
        public SortedDictionary<long, Area> Areas
        {
            get
            {
                EnsureLocationsLoaded(m_sdAreas, "Area", false);
                return m_sdAreas;
            }
        }

        /// <summary>
        /// Gets the buildings, by id.
        /// </summary>
        public SortedDictionary<long, Building> Buildings
        {
            get
            {
                EnsureLocationsLoaded(m_sdBuildings, "Building", false);
                return m_sdBuildings;
            }
        }

        /// <summary>
        /// Gets the factories, by id.
        /// </summary>
        public SortedDictionary<long, Factory> Factories
        {
            get
            {
                EnsureLocationsLoaded(m_sdFactories, "Factory", false);
                return m_sdFactories;
            }
        }

        #region Loading

        /// <summary>
        /// Loads the classes when they are not loaded yet: those of the catalog and the
        /// user-defined ones of the store.
        /// </summary>
        private void EnsureClassesLoaded()
        {
            if (!m_dicLoadTimes.ContainsKey(CustomClassTable))
            {
                LoadClasses();
            }
        }

        /// <summary>
        /// Loads the classes and their properties again: the catalog's and those in the store.
        /// </summary>
        private void LoadClasses()
        {
            m_dicLoadTimes[CustomClassTable] = ReadStoreIfChanged();
            m_sdTypeEquipmentProperties.Clear();
            foreach (KeyValuePair<long, TypeEquipmentProperty> kvp in EquipmentCatalog.CreateProperties())
            {
                m_sdTypeEquipmentProperties.Add(kvp.Key, kvp.Value);
            }
            m_sdTypeEquipments.Clear();
            foreach (KeyValuePair<long, TypeEquipment> kvp in EquipmentCatalog.CreateClasses(m_sdTypeEquipmentProperties))
            {
                m_sdTypeEquipments.Add(kvp.Key, kvp.Value);
            }
            ReadCustomClasses();
        }

        /// <summary>
        /// Loads the plants when they are not loaded yet.
        /// </summary>
        private void EnsurePlantsLoaded()
        {
            if (!m_dicLoadTimes.ContainsKey(EquipmentTable))
            {
                LoadPlants();
            }
        }

        /// <summary>
        /// Loads the plants and their units again from the store.
        /// </summary>
        private void LoadPlants()
        {
            EnsureClassesLoaded();
            m_dicLoadTimes[EquipmentTable] = ReadStoreIfChanged();
            ReadPlants();
        }

        /// <summary>
        /// Loads the areas, buildings or factories when they are not loaded yet, or when asked to
        /// and the store changed since they were loaded.
        /// </summary>
        /// <typeparam name="T">Area, Building or Factory.</typeparam>
        /// <param name="sdLocations">The collection.</param>
        /// <param name="strTable">Its table.</param>
        /// <param name="bIfChanged">Whether to load again when the store changed.</param>
        private void EnsureLocationsLoaded<T>(SortedDictionary<long, T> sdLocations, string strTable, bool bIfChanged) where T : EquipmentLocation, new()
        {
            DateTime dtLoaded;
            bool bLoaded = m_dicLoadTimes.TryGetValue(strTable, out dtLoaded);
            if (!bLoaded || (bIfChanged && ReadStoreIfChanged() != dtLoaded))
            {
                m_dicLoadTimes[strTable] = ReadStoreIfChanged();
                ReadLocations(sdLocations, strTable);
            }
        }

        /// <summary>
        /// After a submit: the collections loaded from the store as it was before are current with
        /// the store as it is now.
        /// </summary>
        /// <param name="dtBefore">The time of the store's contents before the submit.</param>
        /// <param name="dtAfter">The time after it.</param>
        private void MoveLoadTimes(DateTime dtBefore, DateTime dtAfter)
        {
            foreach (string strKey in new List<string>(m_dicLoadTimes.Keys))
            {
                if (m_dicLoadTimes[strKey] == dtBefore)
                {
                    m_dicLoadTimes[strKey] = dtAfter;
                }
            }
        }

        /// <summary>
        /// Loads the plants and their units again when asked to, or when the store was changed
        /// since they were loaded (the user-defined classes too, then).
        /// </summary>
        /// <param name="isNeedReloadEquipments">Whether to load them again in any case.</param>
        public void ReloadAllPlantIfChanged(bool isNeedReloadEquipments)
        {
            DateTime dtStore = ReadStoreIfChanged();
            DateTime dtLoaded;
            if (!m_dicLoadTimes.TryGetValue(CustomClassTable, out dtLoaded) || dtLoaded != dtStore)
            {
                LoadClasses();
            }
            if (isNeedReloadEquipments || !m_dicLoadTimes.TryGetValue(EquipmentTable, out dtLoaded) || dtLoaded != dtStore)
            {
                LoadPlants();
            }
        }

        /// <summary>
        /// Loads the areas again when the store was changed since they were loaded.
        /// </summary>
        public void ReloadAreaIfChanged()
        {
            EnsureLocationsLoaded(m_sdAreas, "Area", true);
        }

        /// <summary>
        /// Loads the buildings again when the store was changed since they were loaded.
        /// </summary>
        public void ReloadBuildingIfChanged()
        {
            EnsureLocationsLoaded(m_sdBuildings, "Building", true);
        }

        /// <summary>
        /// Loads the factories again when the store was changed since they were loaded.
        /// </summary>
        public void ReloadFactoryIfChanged()
        {
            EnsureLocationsLoaded(m_sdFactories, "Factory", true);
        }

        #endregion

        #region Areas, buildings and factories

        /// <summary>
        /// Adds a new area; SubmitArea writes it.
        /// </summary>
        /// <param name="area">The area.</param>
        public void AddArea(Area area)
        {
            Areas.Add(area.ID, area);
        }

        /// <summary>
        /// Adds a new building; SubmitBuilding writes it.
        /// </summary>
        /// <param name="building">The building.</param>
        public void AddBuilding(Building building)
        {
            Buildings.Add(building.ID, building);
        }

        /// <summary>
        /// Adds a new factory; SubmitFactory writes it.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public void AddFactory(Factory factory)
        {
            Factories.Add(factory.ID, factory);
        }

        /// <summary>
        /// Removes an area: a new one at once, a stored one on the next SubmitArea.
        /// </summary>
        /// <param name="lID">The id of the area.</param>
        public void RemoveArea(long lID)
        {
            RemoveLocation(Areas, lID);
        }

        /// <summary>
        /// Removes a building: a new one at once, a stored one on the next SubmitBuilding.
        /// </summary>
        /// <param name="lID">The id of the building.</param>
        public void RemoveBuilding(long lID)
        {
            RemoveLocation(Buildings, lID);
        }

        /// <summary>
        /// Removes a factory: a new one at once, a stored one on the next SubmitFactory.
        /// </summary>
        /// <param name="lID">The id of the factory.</param>
        public void RemoveFactory(long lID)
        {
            RemoveLocation(Factories, lID);
        }

        /// <summary>
        /// Removes an area, building or factory from its collection.
        /// </summary>
        private static void RemoveLocation<T>(SortedDictionary<long, T> sdLocations, long lID) where T : EquipmentLocation
        {
            T location;
            if (sdLocations.TryGetValue(lID, out location))
            {
                if (location.Status == PersistenceStatus.NEW)
                {
                    sdLocations.Remove(lID);
                }
                else
                {
                    location.Status = PersistenceStatus.PENDING_DELETE;
                }
            }
        }

        /// <summary>
        /// Writes the areas to the store.
        /// </summary>
        public void SubmitArea()
        {
            WriteLocations(Areas, "Area");
        }

        /// <summary>
        /// Writes the buildings to the store.
        /// </summary>
        public void SubmitBuilding()
        {
            WriteLocations(Buildings, "Building");
        }

        /// <summary>
        /// Writes the factories to the store.
        /// </summary>
        public void SubmitFactory()
        {
            WriteLocations(Factories, "Factory");
        }

        /// <summary>
        /// Tells whether a unit of the project is placed in an area.
        /// </summary>
        /// <param name="lID">The id of the area.</param>
        /// <returns>True when a unit names the area.</returns>
        public bool IsAreaInUsed(long lID)
        {
            return FindUnitWithValue(null, 424, lID.ToString()) != null;
        }

        /// <summary>
        /// Tells whether a unit of the project is placed in a building.
        /// </summary>
        /// <param name="lID">The id of the building.</param>
        /// <returns>True when a unit names the building.</returns>
        public bool IsBuildingInUsed(long lID)
        {
            return FindUnitWithValue(null, 426, lID.ToString()) != null;
        }

        /// <summary>
        /// Tells whether a unit of the project belongs to a factory.
        /// </summary>
        /// <param name="lID">The id of the factory.</param>
        /// <returns>True when a unit names the factory.</returns>
        public bool IsFactoryInUsed(long lID)
        {
            return FindUnitWithValue(null, 425, lID.ToString()) != null;
        }

        #endregion

        #region Classes

        /// <summary>
        /// Adds a user-defined class; SubmitCustomTypeEquipment writes it.
        /// </summary>
        /// <param name="te">The class.</param>
        public void AddCustomTypeEquipment(TypeEquipment te)
        {
            te.Status = PersistenceStatus.NEW;
            TypeEquipments.Add(te.EquipmentClassID, te);
        }

        /// <summary>
        /// Removes a user-defined class on the next SubmitCustomTypeEquipment.
        /// </summary>
        /// <param name="te">The class.</param>
        public void RemoveCustomTypeEquipment(TypeEquipment te)
        {
            te.Status = PersistenceStatus.DELETED;
        }

        /// <summary>
        /// Writes the user-defined classes to the store: removed ones leave the class list, and
        /// the property list holds the user-defined properties of the remaining classes.
        /// </summary>
        public void SubmitCustomTypeEquipment()
        {
            List<long> lstDeleted = new List<long>();
            foreach (TypeEquipment te in TypeEquipments.Values)
            {
                if (te.Status == PersistenceStatus.DELETED)
                {
                    lstDeleted.Add(te.EquipmentClassID);
                }
                else
                {
                    te.Status = PersistenceStatus.CLEAN;
                }
            }
            foreach (long lID in lstDeleted)
            {
                m_sdTypeEquipments.Remove(lID);
            }

            Dictionary<long, TypeEquipmentProperty> dicCustom = new Dictionary<long, TypeEquipmentProperty>();
            foreach (TypeEquipment te in m_sdTypeEquipments.Values)
            {
                foreach (TypeEquipmentProperty tep in te.Properties.Values)
                {
                    if (tep is TypeCustomEquipmentProperty)
                    {
                        dicCustom[tep.PropertyID] = tep;
                    }
                }
            }
            foreach (long lID in new List<long>(m_sdTypeEquipmentProperties.Keys))
            {
                if (m_sdTypeEquipmentProperties[lID] is TypeCustomEquipmentProperty && !dicCustom.ContainsKey(lID))
                {
                    m_sdTypeEquipmentProperties.Remove(lID);
                }
            }
            foreach (KeyValuePair<long, TypeEquipmentProperty> kvp in dicCustom)
            {
                m_sdTypeEquipmentProperties[kvp.Key] = kvp.Value;
            }
            WriteCustomClasses();
        }

        /// <summary>
        /// Tells whether a unit of the project is of a class.
        /// </summary>
        /// <param name="te">The class.</param>
        /// <returns>True when some unit is of that class.</returns>
        public bool IsEquipmentDefindInEquipClass(TypeEquipment te)
        {
            foreach (Plant plant in Plants.Values)
            {
                foreach (Equipment equipment in plant.Equipments.Values)
                {
                    if (equipment.Status != PersistenceStatus.Delete && equipment.EquipmentClassID == te.EquipmentClassID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tells whether a unit of the project holds a value of a property.
        /// </summary>
        /// <param name="lPropertyID">The property id.</param>
        /// <returns>True when some unit holds a value of it.</returns>
        public bool IsEquipmentPropertyInUsed(long lPropertyID)
        {
            return FindUnitWithValue(null, lPropertyID, null) != null;
        }

        /// <summary>
        /// Tells whether a unit of a class holds a value of a property of the class.
        /// </summary>
        /// <param name="te">The class.</param>
        /// <param name="tep">The property.</param>
        /// <param name="equipment">Set to the first such unit, else null.</param>
        /// <returns>True when some unit of the class holds a value of it.</returns>
        public bool IsEquipmentPropertyInClassInUse(TypeEquipment te, TypeEquipmentProperty tep, out Equipment equipment)
        {
            equipment = FindUnitWithValue(te, tep.PropertyID, null);
            return equipment != null;
        }

        /// <summary>
        /// Tells whether a property is one of the general properties every unit carries, which
        /// the dialogs show apart from the class properties.
        /// </summary>
        /// <param name="lPropertyID">The property id.</param>
        /// <returns>True for a general property.</returns>
        public bool IsActualCommonProperty(long lPropertyID)
        {
            return EquipmentCatalog.CommonProperties.ContainsKey(lPropertyID);
        }

        /// <summary>
        /// Gets the materials of construction equipment can be built of.
        /// </summary>
        /// <returns>The materials with the part each applies to.</returns>
        public List<TypeMaterialOfConstruction> GetMaterialOfConstruction()
        {
            return EquipmentCatalog.GetMaterials();
        }

        #endregion

        /// <summary>
        /// Tells whether a plant of the project holds a unit with an id.
        /// </summary>
        /// <param name="lEquipmentID">The id.</param>
        /// <returns>True when a plant holds a unit with it.</returns>
        public bool IsEquipmentIDExisted(long lEquipmentID)
        {
            foreach (Plant plant in Plants.Values)
            {
                if (plant.Equipments.ContainsKey(lEquipmentID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first unit (not deleted) that holds a value of a property.
        /// </summary>
        /// <param name="te">Only units of this class; null for all units.</param>
        /// <param name="lPropertyID">The property id.</param>
        /// <param name="strValue">Only this value; null for any value.</param>
        /// <returns>The unit, or null.</returns>
        private Equipment FindUnitWithValue(TypeEquipment te, long lPropertyID, string strValue)
        {
            foreach (Plant plant in Plants.Values)
            {
                foreach (Equipment equipment in plant.Equipments.Values)
                {
                    if (equipment.Status == PersistenceStatus.Delete || (te != null && equipment.EquipmentClassID != te.EquipmentClassID))
                    {
                        continue;
                    }
                    EquipmentProperty ep;
                    if (equipment.Properties.TryGetValue(lPropertyID, out ep) && !string.IsNullOrEmpty(ep.Value)
                        && (strValue == null || ep.Value == strValue))
                    {
                        return equipment;
                    }
                }
            }
            return null;
        }
    }
}
