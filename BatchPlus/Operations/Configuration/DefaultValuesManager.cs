using System;
using System.Collections.Generic;
using System.Data;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// The defaults of a project: its preferred unit of each quantity and its other default
    /// values, kept in the project store. What the project doesn't set comes from the lists
    /// beside the program.
    /// </summary>
    public partial class DefaultValuesManager
    {
        /// <summary>Table of the preferred units: Quantity, UOM.</summary>
        public const string DefaultUOMTable = "DefaultUOM";

        /// <summary>Table of the other defaults: Name, Value.</summary>
        public const string DefaultValueTable = "DefaultValue";

        /// <summary>Name of the default phase of new components, and of its list.</summary>
        public const string CompAvailablePhase = "CompAvailablePhase";

        /// <summary>One manager per project.</summary>
        private static readonly Dictionary<string, DefaultValuesManager> m_dicManagers = new Dictionary<string, DefaultValuesManager>();

        /// <summary>The locations of the project.</summary>
        private readonly ABPDProjectNamesLocations m_locations;

        /// <summary>The preferred units the project sets, by quantity.</summary>
        private readonly Dictionary<string, string> m_dicDefaultUOM = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The other defaults the project sets, by name.</summary>
        private readonly Dictionary<string, string> m_dicDefaultValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Whether the defaults were read from the store.</summary>
        private bool m_bLoaded;

        /// <summary>
        /// Creates the manager of a project.
        /// </summary>
        private DefaultValuesManager(ABPDProjectNamesLocations locations)
        {
            m_locations = locations;
        }

        /// <summary>
        /// Gets or sets whether the project store may have changed, so that the next read takes
        /// the defaults from it again.
        /// </summary>
        public bool NeedUpdateProjectDBSet { get; set; }

        /// <summary>
        /// Gets the defaults manager of a project.
        /// </summary>
        /// <param name="locations">The locations of the project.</param>
        /// <returns>The one manager of that project.</returns>
        public static DefaultValuesManager GetDefaultValuesManager(ABPDProjectNamesLocations locations)
        {
            lock (m_dicManagers)
            {
                DefaultValuesManager manager;
                if (!m_dicManagers.TryGetValue(locations.ProjectKey, out manager))
                {
                    manager = new DefaultValuesManager(locations);
                    m_dicManagers.Add(locations.ProjectKey, manager);
                }
                return manager;
            }
        }

        /// <summary>
        /// Gets the project's preferred unit of a quantity, else the default of its list.
        /// </summary>
        /// <param name="quantity">The quantity.</param>
        /// <returns>The unit, or an empty string when the quantity has no unit list.</returns>
        public string GetDefaultUOM(TypeUnitOfMeasure quantity)
        {
            InternalList list = OperationsTypeManager.GetOperationsTypeManagerSingleton().GetUnitList(quantity);
            if (list == null)
            {
                return string.Empty;
            }
            LoadDefaults();
            string strUOM;
            if (m_dicDefaultUOM.TryGetValue(list.Name, out strUOM) && list.FindItem(strUOM) != null)
            {
                return strUOM;
            }
            return list.DefaultValue ?? string.Empty;
        }

        /// <summary>
        /// Sets the project's preferred unit of a quantity and writes it to the project store.
        /// </summary>
        /// <param name="quantity">The quantity.</param>
        /// <param name="strUOM">A unit of the quantity's list.</param>
        public void SetDefaultUOM(TypeUnitOfMeasure quantity, string strUOM)
        {
            InternalList list = OperationsTypeManager.GetOperationsTypeManagerSingleton().GetUnitList(quantity);
            if (list == null || list.FindItem(strUOM) == null)
            {
                throw new ArgumentException("\"" + strUOM + "\" is not a unit of " + quantity.ToString() + ".", "strUOM");
            }
            ProjectStore store = Project.GetProject(m_locations).ProjectStore;
            DataTable table = GetDefaultUOMTable(store);
            DataRow rowFound = null;
            foreach (DataRow row in table.Rows)
            {
                if (string.Equals(row["Quantity"].ToString(), list.Name, StringComparison.OrdinalIgnoreCase))
                {
                    rowFound = row;
                }
            }
            if (rowFound == null)
            {
                rowFound = table.Rows.Add(list.Name);
            }
            rowFound["UOM"] = strUOM;
            store.Submit();
            m_dicDefaultUOM[list.Name] = strUOM;
        }

        /// <summary>
        /// Gets the phase a new pure component is given.
        /// </summary>
        /// <param name="locations">The locations of the project.</param>
        /// <returns>The phase.</returns>
        public string GetDefaultCompAvailablePhase(ABPDProjectNamesLocations locations)
        {
            LoadDefaults();
            string strPhase;
            if (m_dicDefaultValues.TryGetValue(CompAvailablePhase, out strPhase) && !string.IsNullOrEmpty(strPhase))
            {
                return strPhase;
            }
            InternalList list = InternalListFile.GetInternalListFile(locations.FullPathLanguageDatabase).FindList(CompAvailablePhase);
            return list == null ? string.Empty : list.DefaultValue;
        }

        /// <summary>
        /// Reads the defaults from the project store, the first time and when the store may have changed.
        /// </summary>
        private void LoadDefaults()
        {
            if (m_bLoaded && !NeedUpdateProjectDBSet)
            {
                return;
            }
            ProjectStore store = Project.GetProject(m_locations).ProjectStore;
            if (NeedUpdateProjectDBSet)
            {
                store.Reload();
            }
            m_dicDefaultUOM.Clear();
            foreach (DataRow row in GetDefaultUOMTable(store).Rows)
            {
                m_dicDefaultUOM[row["Quantity"].ToString()] = row["UOM"].ToString();
            }
            m_dicDefaultValues.Clear();
            foreach (DataRow row in store.GetTable(DefaultValueTable, new DataColumn("Name", typeof(string)), new DataColumn("Value", typeof(string))).Rows)
            {
                m_dicDefaultValues[row["Name"].ToString()] = row["Value"].ToString();
            }
            m_bLoaded = true;
            NeedUpdateProjectDBSet = false;
        }

        /// <summary>
        /// Gets the table of preferred units of a store.
        /// </summary>
        private static DataTable GetDefaultUOMTable(ProjectStore store)
        {
            return store.GetTable(DefaultUOMTable, new DataColumn("Quantity", typeof(string)), new DataColumn("UOM", typeof(string)));
        }
    }
}
