using System;
using System.Collections.Generic;
using PropertyDatabank;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The user's own databanks, read from the user databank folder.
    /// </summary>
    public class UserMaterialDataBankManager
    {
        /// <summary>The one manager of the program.</summary>
        private static readonly UserMaterialDataBankManager m_singleton = new UserMaterialDataBankManager();

        /// <summary>The banks read, until uninitialized.</summary>
        private List<MaterialDataBank> m_lstBanks;

        /// <summary>
        /// Gets the one manager of the program.
        /// </summary>
        /// <returns>The manager.</returns>
        public static UserMaterialDataBankManager GetSingleton()
        {
            return m_singleton;
        }

        /// <summary>
        /// Gets the user's databanks, reading the user databank folder on the first call after
        /// an uninitialize. A file that can't be read is reported and left out.
        /// </summary>
        /// <returns>The banks.</returns>
        public List<MaterialDataBank> GetDataBank()
        {
            if (m_lstBanks == null)
            {
                m_lstBanks = new List<MaterialDataBank>();
                try
                {
                    foreach (Databank catalog in Databank.OpenUserCatalogs())
                    {
                        foreach (string strName in catalog.GetDatabankNames())
                        {
                            m_lstBanks.Add(new UserMaterialDataBank(catalog, strName));
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorReporter.ErrorReporter.ReportError("User databank", ErrorReporter.ErrorLevel.Error, e.Message, false, true, false);
                }
            }
            return m_lstBanks;
        }

        /// <summary>
        /// Drops the banks read, so that the next GetDataBank reads the folder again.
        /// </summary>
        public void UnInitialize()
        {
            m_lstBanks = null;
        }
    }
}
