using System.Collections.Generic;
using BelneLia.BatchPlus.DataAccessLayer;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// The nodes of the property tree of the pure-component dialog, from the categories of the
    /// material property catalog.
    /// </summary>
    public static class PureComponentTreeViewConstant
    {
        /// <summary>
        /// The node ids, in tree order: each sub node follows its top node.
        /// </summary>
        public static readonly int[] TreeNodeIDs = CreateNodeIDs();

        /// <summary>
        /// The resource keys of the node names, parallel to TreeNodeIDs: a top node has its key
        /// first and an empty second entry, a sub node an empty first entry and its key second.
        /// </summary>
        public static readonly string[][] TreeNodeNames = CreateNodeNames();

        /// <summary>
        /// Makes the node ids from the catalog categories.
        /// </summary>
        private static int[] CreateNodeIDs()
        {
            List<int> lstIDs = new List<int>();
            foreach (int[] anCategory in MaterialPropertyCatalog.Categories)
            {
                lstIDs.Add(anCategory[0]);
            }
            return lstIDs.ToArray();
        }

        /// <summary>
        /// Makes the node names from the catalog categories.
        /// </summary>
        private static string[][] CreateNodeNames()
        {
            string[][] aNames = new string[MaterialPropertyCatalog.Categories.Count][];
            for (int i = 0; i < aNames.Length; i++)
            {
                string strKey = MaterialPropertyCatalog.CategoryNames[i];
                bool bSubNode = MaterialPropertyCatalog.Categories[i][1] != 0;
                aNames[i] = bSubNode ? new string[] { string.Empty, strKey } : new string[] { strKey, string.Empty };
            }
            return aNames;
        }
    }
}
