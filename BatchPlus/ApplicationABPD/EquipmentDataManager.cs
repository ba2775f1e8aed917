using System.Collections.Generic;
using System.Data;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// Reads the plants listed in an equipment store file, such as the working copy of another
    /// project's equipment that the import opens.
    /// </summary>
    public class EquipmentDataManager
    {
        /// <summary>The one manager of the program.</summary>
        private static readonly EquipmentDataManager m_singleton = new EquipmentDataManager();

        /// <summary>
        /// Gets the one manager of the program.
        /// </summary>
        /// <returns>The manager.</returns>
        public static EquipmentDataManager GetEquipmentDataManagerSingleton()
        {
            return m_singleton;
        }

        /// <summary>
        /// Gets or sets the full path of the equipment store file to read.
        /// </summary>
        public string DBPath { get; set; }

        /// <summary>
        /// Reads the plants the store file at DBPath lists.
        /// </summary>
        /// <returns>The plants, by plant id; none when the file lists none.</returns>
        public SortedDictionary<long, ProjectPlant> LoadProjectPlant()
        {
            SortedDictionary<long, ProjectPlant> sdPlants = new SortedDictionary<long, ProjectPlant>();
            DataTable table = new ProjectStore(DBPath).DataSet.Tables[EquipmentManager.ProjectPlantTable];
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    ProjectPlant projectPlant = new ProjectPlant();
                    projectPlant.PlantID = (long)row["PlantID"];
                    projectPlant.PlantName = row["PlantName"] as string;
                    sdPlants[projectPlant.PlantID] = projectPlant;
                }
            }
            return sdPlants;
        }
    }
}
