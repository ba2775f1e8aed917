// Stands in for the child collection of a node of the property-estimation program's results
// tree.
using System.Collections;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The children of a results-tree node; enumerates them in order.
    /// </summary>
    public interface IHNodeCol : IEnumerable
    {
        /// <summary>
        /// The child at a position (0-based); the other four arguments are kept for the
        /// program's calling convention (further dimensions) and are not used.
        /// </summary>
        IHNode this[object location, object location2, object location3, object location4, object location5]
        {
            get;
        }
    }
}
