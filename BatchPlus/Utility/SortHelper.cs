using System;
using System.Collections.Generic;
using System.Globalization;

namespace BelneLia.BatchPlus.Utility
{
    /// <summary>
    /// The order in which names are listed: alphabetical without regard to case, and names that
    /// differ only in case in ordinal order, so that no two different names compare equal.
    /// </summary>
    public static class SortHelper
    {
        /// <summary>
        /// The comparer of that order, for sorted dictionaries keyed by name.
        /// </summary>
        private static readonly IComparer<string> m_stringComparer = Comparer<string>.Create(Compare);

        /// <summary>
        /// Gets the comparer of names in list order.
        /// </summary>
        public static IComparer<string> StringComparer
        {
            get
            {
                return m_stringComparer;
            }
        }

        /// <summary>
        /// Compares two names in list order; null comes first.
        /// </summary>
        /// <param name="strA">The first name.</param>
        /// <param name="strB">The second name.</param>
        /// <returns>Less than zero when strA comes first, zero when equal, else greater than zero.</returns>
        public static int Compare(string strA, string strB)
        {
            int nResult = string.Compare(strA, strB, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
            if (nResult == 0)
            {
                nResult = string.CompareOrdinal(strA, strB);
            }
            return nResult;
        }

        /// <summary>
        /// Sorts a list in place by insertion, which keeps items that compare equal in their order.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="list">The list to sort.</param>
        /// <param name="comparison">The order of the items.</param>
        public static void InsertSort<T>(List<T> list, Comparison<T> comparison)
        {
            for (int i = 1; i < list.Count; i++)
            {
                T item = list[i];
                int j = i - 1;
                while (j >= 0 && comparison(list[j], item) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = item;
            }
        }
    }
}
