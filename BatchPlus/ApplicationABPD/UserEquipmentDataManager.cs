using System;
using System.Collections.Generic;
using System.IO;
using BelneLia.BatchPlus.Operations.Configuration;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The user's own equipment databanks: equipment store files (".bpj") kept in the user's
    /// databank folder, each listed as a databank under its file name.
    /// </summary>
    public class UserEquipmentDataManager
    {
        /// <summary>The one manager of the program.</summary>
        private static readonly UserEquipmentDataManager m_singleton = new UserEquipmentDataManager();

        /// <summary>The databanks of the folder, once listed.</summary>
        private readonly List<EquipmentDataBank> m_lstDataBanks = new List<EquipmentDataBank>();

        /// <summary>
        /// Gets the one manager of the program.
        /// </summary>
        /// <returns>The manager.</returns>
        public static UserEquipmentDataManager GetUserEquipmentDataManagerSingleton()
        {
            return m_singleton;
        }

        /// <summary>
        /// Gets the folder of the user's equipment databanks.
        /// </summary>
        public static string DataBankFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BelneLia", "Batch Plus", "Equipment Databanks");
            }
        }

        /// <summary>
        /// Gets the user's databanks, listing the folder on the first call after UnInitialize.
        /// Each databank reads its units over its own file's classes.
        /// </summary>
        /// <returns>The databanks.</returns>
        public List<EquipmentDataBank> GetDataBank()
        {
            if (m_lstDataBanks.Count == 0 && Directory.Exists(DataBankFolder))
            {
                foreach (string strFile in Directory.GetFiles(DataBankFolder, "*" + ABPDProjectNamesLocations.EquipmentExtension))
                {
                    ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(Path.GetDirectoryName(strFile), Path.GetFileName(strFile));
                    m_lstDataBanks.Add(new CatalogEquipmentDataBank(strFile, Project.GetProjectForImport(locations).EquipmentManager));
                }
            }
            return m_lstDataBanks;
        }

        /// <summary>
        /// Forgets the listed databanks; the next GetDataBank lists the folder again.
        /// </summary>
        public void UnInitialize()
        {
            m_lstDataBanks.Clear();
        }
    }
}
