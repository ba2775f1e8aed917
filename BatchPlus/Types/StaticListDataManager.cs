using System.Collections.Generic;
using BelneLia.BatchPlus.DataAccessLayer;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Translates between the values of the internal lists as the project stores them and the
    /// texts shown to the user, as the language database gives them.
    /// </summary>
    public class StaticListDataManager
    {
        /// <summary>Suffix of the list names the dialogs pass, e.g. "TemperatureListData".</summary>
        private const string ListDataSuffix = "ListData";

        /// <summary>One manager per language database.</summary>
        private static readonly Dictionary<string, StaticListDataManager> m_dicManagers = new Dictionary<string, StaticListDataManager>();

        /// <summary>The lists of the language database.</summary>
        private readonly InternalListFile m_listFile;

        /// <summary>
        /// Creates the manager of a language database.
        /// </summary>
        private StaticListDataManager(string strLanguageDatabase)
        {
            m_listFile = InternalListFile.GetInternalListFile(strLanguageDatabase);
        }

        /// <summary>
        /// Gets the manager of a language database.
        /// </summary>
        /// <param name="strLanguageDatabase">The full path of the language database.</param>
        /// <returns>The one manager of that database.</returns>
        public static StaticListDataManager GetStaticListDataManager(string strLanguageDatabase)
        {
            lock (m_dicManagers)
            {
                StaticListDataManager manager;
                if (!m_dicManagers.TryGetValue(strLanguageDatabase, out manager))
                {
                    manager = new StaticListDataManager(strLanguageDatabase);
                    m_dicManagers.Add(strLanguageDatabase, manager);
                }
                return manager;
            }
        }

        /// <summary>
        /// Gets the text shown for a value of a list.
        /// </summary>
        /// <param name="strListDataName">The list, e.g. "TemperatureListData".</param>
        /// <param name="strValue">The value as stored, e.g. "C".</param>
        /// <returns>The text shown, or null when the list lacks the value.</returns>
        public string GetDisplayValue(string strListDataName, string strValue)
        {
            InternalList list = FindList(strListDataName);
            InternalListItem item = list == null ? null : list.FindItem(strValue);
            return item == null ? null : item.Display;
        }

        /// <summary>
        /// Gets the stored value of a text shown for a list.
        /// </summary>
        /// <param name="strListDataName">The list, e.g. "TemperatureListData".</param>
        /// <param name="strDisplay">The text shown.</param>
        /// <returns>The value as stored, or null when the list lacks the text.</returns>
        public string GetKey(string strListDataName, string strDisplay)
        {
            InternalList list = FindList(strListDataName);
            InternalListItem item = list == null ? null : list.FindItemByDisplay(strDisplay);
            return item == null ? null : item.Value;
        }

        /// <summary>
        /// Finds a list by its list-data name.
        /// </summary>
        private InternalList FindList(string strListDataName)
        {
            if (string.IsNullOrEmpty(strListDataName))
            {
                return null;
            }
            string strName = strListDataName.EndsWith(ListDataSuffix) ? strListDataName.Substring(0, strListDataName.Length - ListDataSuffix.Length) : strListDataName;
            return m_listFile.FindList(strName);
        }
    }
}
