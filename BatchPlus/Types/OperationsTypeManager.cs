using System;
using System.Collections.Generic;
using BelneLia.BatchPlus.DataAccessLayer;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Knows which unit-of-measure list serves each quantity.
    /// </summary>
    public class OperationsTypeManager
    {
        /// <summary>The one manager.</summary>
        private static readonly OperationsTypeManager m_singleton = new OperationsTypeManager();

        /// <summary>The list of each quantity that has one.</summary>
        private readonly Dictionary<TypeUnitOfMeasure, InternalList> m_dicUnitLists = new Dictionary<TypeUnitOfMeasure, InternalList>();

        /// <summary>
        /// Reads which quantities have a list in the lists beside the program.
        /// </summary>
        private OperationsTypeManager()
        {
            // By name, since some quantities have two names (K is Temperature) and only one
            // names a list.
            foreach (string strName in Enum.GetNames(typeof(TypeUnitOfMeasure)))
            {
                InternalList list = InternalListFile.Default.FindList(strName);
                if (list != null && list.IsUnitList)
                {
                    m_dicUnitLists[(TypeUnitOfMeasure)Enum.Parse(typeof(TypeUnitOfMeasure), strName)] = list;
                }
            }
        }

        /// <summary>
        /// Gets the one manager.
        /// </summary>
        /// <returns>The manager.</returns>
        public static OperationsTypeManager GetOperationsTypeManagerSingleton()
        {
            return m_singleton;
        }

        /// <summary>
        /// Gets the unit list of a quantity.
        /// </summary>
        /// <param name="quantity">The quantity.</param>
        /// <returns>The list, or null when the quantity has none.</returns>
        public InternalList GetUnitList(TypeUnitOfMeasure quantity)
        {
            InternalList list;
            m_dicUnitLists.TryGetValue(quantity, out list);
            return list;
        }
    }
}
