using System.Collections.Generic;
using System.IO;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// An equipment databank kept in one file in the layout of the equipment store: the equipment
    /// catalog that ships with the program (CatalogEquip.mdb) or a databank of the user. Its units
    /// are models to build a plant from, so each imported unit is given a name of its own.
    /// </summary>
    public class CatalogEquipmentDataBank : EquipmentDataBank
    {
        /// <summary>The file of the databank.</summary>
        private readonly string m_strPath;

        /// <summary>The equipment manager whose classes the units are read over.</summary>
        private readonly EquipmentManager m_eqmManager;

        /// <summary>The units as last loaded, by id.</summary>
        private SortedDictionary<long, Equipment> m_sdEquipments = new SortedDictionary<long, Equipment>();

        /// <summary>
        /// Opens a databank file; it is listed under its file name.
        /// </summary>
        /// <param name="strPath">The full path of the file.</param>
        /// <param name="eqmManager">The equipment manager whose classes the units are read over.</param>
        public CatalogEquipmentDataBank(string strPath, EquipmentManager eqmManager)
        {
            m_strPath = strPath;
            m_eqmManager = eqmManager;
            Name = Path.GetFileName(strPath);
            IsRenameNeeded = true;
        }

        /// <summary>
        /// Reads the units of the databank file with their property values.
        /// </summary>
        /// <returns>The units, by id.</returns>
        public override SortedDictionary<long, Equipment> LoadAllEquipments()
        {
            m_sdEquipments = m_eqmManager.ReadUnits(new ProjectStore(m_strPath).DataSet, 0);
            return m_sdEquipments;
        }

        /// <summary>
        /// Gets units of the databank with all their property values, on the given properties
        /// where they have one of the same id.
        /// </summary>
        /// <param name="sdType">The properties of the equipment classes of the project that imports.</param>
        /// <param name="equipmentIDArray">The ids of the units.</param>
        /// <returns>The units found, in the order of the ids; null when no id is given.</returns>
        public override Equipment[] LoadAllProperties(SortedDictionary<long, TypeEquipmentProperty> sdType, params long[] equipmentIDArray)
        {
            if (equipmentIDArray == null || equipmentIDArray.Length == 0)
            {
                return null;
            }
            if (m_sdEquipments.Count == 0)
            {
                LoadAllEquipments();
            }
            List<Equipment> lstUnits = new List<Equipment>();
            foreach (long lID in equipmentIDArray)
            {
                Equipment equipment;
                if (!m_sdEquipments.TryGetValue(lID, out equipment))
                {
                    continue;
                }
                foreach (EquipmentProperty ep in equipment.Properties.Values)
                {
                    TypeEquipmentProperty tep;
                    if (sdType.TryGetValue(ep.Property.PropertyID, out tep))
                    {
                        ep.Property = tep;
                    }
                }
                lstUnits.Add(equipment);
            }
            return lstUnits.ToArray();
        }
    }
}
