namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// A functional group of a group-contribution estimation method: its number in the method's
    /// table and its description.
    /// </summary>
    public class PPMethodGroup
    {
        /// <summary>
        /// Creates a group.
        /// </summary>
        /// <param name="nGroupNum">The number of the group in its method's table.</param>
        /// <param name="strGroupDesc">The description of the group.</param>
        public PPMethodGroup(int nGroupNum, string strGroupDesc)
        {
            GroupNum = nGroupNum;
            GroupDesc = strGroupDesc;
        }

        /// <summary>
        /// Gets the number of the group in its method's table; the estimation input names the
        /// group by it.
        /// </summary>
        public int GroupNum { get; private set; }

        /// <summary>
        /// Gets the description of the group.
        /// </summary>
        public string GroupDesc { get; private set; }

        /// <summary>
        /// Gets the group table of the method with a label and how many of its entries the method
        /// takes.
        /// </summary>
        /// <param name="strLabel">The method label, e.g. "JOBACK" (ignoring case).</param>
        /// <param name="group">Set to the method's groups; an empty table for an unknown label.</param>
        /// <param name="limit">Set to the number of entries of the table the method takes.</param>
        public static void GetGroupAndLimit(string strLabel, ref PPMethodGroup[] group, ref int limit)
        {
            PPEstimateMethod method = PPEstimateMethod.GetMethodObjectbyLable(strLabel);
            if (method == null)
            {
                group = new PPMethodGroup[0];
                limit = 0;
                return;
            }
            group = method.Groups;
            limit = method.GroupLimit;
        }
    }
}
