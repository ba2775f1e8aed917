using System.Collections.Generic;
using BelneLia.BatchPlus.Types;
using BelneLia.BatchPlus.Utility;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// Orders materials by name in list order; null comes first.
    /// </summary>
    public class MaterialNameComparer : IComparer<MaterialBase>
    {
        /// <summary>The one comparer.</summary>
        private static readonly MaterialNameComparer m_singleton = new MaterialNameComparer();

        /// <summary>
        /// Creates the comparer.
        /// </summary>
        private MaterialNameComparer()
        {
        }

        /// <summary>
        /// Gets the one comparer.
        /// </summary>
        /// <returns>The comparer.</returns>
        public static MaterialNameComparer GetSingleton()
        {
            return m_singleton;
        }

        /// <summary>
        /// Compares two materials by name.
        /// </summary>
        /// <param name="x">The first material.</param>
        /// <param name="y">The second material.</param>
        /// <returns>Less than zero when x comes first, zero when equal, else greater than zero.</returns>
        public int Compare(MaterialBase x, MaterialBase y)
        {
            if (x == null)
            {
                return y == null ? 0 : -1;
            }
            if (y == null)
            {
                return 1;
            }
            return SortHelper.Compare(x.Name, y.Name);
        }
    }
}
