using System.Collections.Generic;
using System.Data;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.Operations.DynamicListManager
{
    /// <summary>
    /// Gives the dialogs of a project and step the internal lists they show (unit schedules and
    /// choice lists), each as a DataSet with one table named as asked. Lists are read once and
    /// kept until a save marks the project's lists stale.
    /// </summary>
    public partial class DynamicListManager
    {
        /// <summary>Prefix of the table names the dialogs ask for.</summary>
        public const string InternalIDPrefix = "InternalID:";

        /// <summary>Suffix of the table names the dialogs ask for.</summary>
        public const string ListDataSuffix = "ListData";

        /// <summary>One manager per project and step.</summary>
        private static readonly Dictionary<string, DynamicListManager> m_dicManagers = new Dictionary<string, DynamicListManager>();

        /// <summary>The locations of the project.</summary>
        private readonly ABPDProjectNamesLocations m_locations;

        /// <summary>The lists read so far, by table name.</summary>
        private readonly Dictionary<string, DataSet> m_dicLists = new Dictionary<string, DataSet>();

        /// <summary>Whether the lists kept must be read again.</summary>
        private bool m_bStale;

        /// <summary>
        /// Creates the manager of a project and step.
        /// </summary>
        private DynamicListManager(ABPDProjectNamesLocations locations, long lStepID)
        {
            m_locations = locations;
            StepID = lStepID;
        }

        /// <summary>
        /// Gets the id of the step whose lists this manager gives.
        /// </summary>
        public long StepID { get; private set; }

        /// <summary>
        /// Gets the list manager of a project and step.
        /// </summary>
        /// <param name="locations">The locations of the project.</param>
        /// <param name="lStepID">The step the dialog is opened from; 0 for none.</param>
        /// <returns>The one manager of that project and step.</returns>
        public static DynamicListManager GetDynamicListManagerSingleton(ABPDProjectNamesLocations locations, long lStepID)
        {
            lock (m_dicManagers)
            {
                string strKey = locations.ProjectKey + "|" + lStepID.ToString();
                DynamicListManager manager;
                if (!m_dicManagers.TryGetValue(strKey, out manager))
                {
                    manager = new DynamicListManager(locations, lStepID);
                    m_dicManagers.Add(strKey, manager);
                }
                return manager;
            }
        }

        /// <summary>
        /// Gets an internal list as a DataSet with one table of the asked name, whose columns are
        /// ListName, Sequence, Value (the entry as stored) and DisplayValue.
        /// </summary>
        /// <param name="strTableName">The table name, e.g. "InternalID:TemperatureListData".</param>
        /// <returns>The list, or null when there is no list of that name.</returns>
        public DataSet GetInternalList(string strTableName)
        {
            if (m_bStale)
            {
                m_dicLists.Clear();
                InternalListFile.ReloadInternalListFile(m_locations.FullPathLanguageDatabase);
                m_bStale = false;
            }
            DataSet dsList;
            if (m_dicLists.TryGetValue(strTableName, out dsList))
            {
                return dsList;
            }
            string strListName = strTableName;
            if (strListName.StartsWith(InternalIDPrefix))
            {
                strListName = strListName.Substring(InternalIDPrefix.Length);
            }
            if (strListName.EndsWith(ListDataSuffix))
            {
                strListName = strListName.Substring(0, strListName.Length - ListDataSuffix.Length);
            }
            InternalList list = InternalListFile.GetInternalListFile(m_locations.FullPathLanguageDatabase).FindList(strListName);
            if (list == null)
            {
                return null;
            }
            dsList = new DataSet();
            DataTable table = dsList.Tables.Add(strTableName);
            table.Columns.Add("ListName", typeof(string));
            table.Columns.Add("Sequence", typeof(int));
            table.Columns.Add("Value", typeof(string));
            table.Columns.Add("DisplayValue", typeof(string));
            for (int i = 0; i < list.Items.Count; i++)
            {
                table.Rows.Add(list.Name, i, list.Items[i].Value, list.Items[i].Display);
            }
            m_dicLists[strTableName] = dsList;
            return dsList;
        }

        /// <summary>
        /// Tells that a dialog saved data of the project: the lists of every step of the project
        /// are read again on their next request.
        /// </summary>
        /// <param name="strSource">The dialog that saved.</param>
        /// <param name="dop">The operation the dialog was opened from.</param>
        public void SourceDataListUpdateNotification(string strSource, DataOperation dop)
        {
            lock (m_dicManagers)
            {
                foreach (DynamicListManager manager in m_dicManagers.Values)
                {
                    if (manager.m_locations.ProjectKey == m_locations.ProjectKey)
                    {
                        manager.m_bStale = true;
                    }
                }
            }
        }

        /// <summary>
        /// Tells that data of the open projects was saved: every list is read again on its next request.
        /// </summary>
        public static void SourceDataListUpdateNotification()
        {
            lock (m_dicManagers)
            {
                foreach (DynamicListManager manager in m_dicManagers.Values)
                {
                    manager.m_bStale = true;
                }
            }
        }
    }
}
