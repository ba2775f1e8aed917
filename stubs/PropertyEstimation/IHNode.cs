// Stands in for a node of the results tree of the property-estimation program: a named node
// holding a value and child nodes.
namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A node of the estimation results tree.
    /// </summary>
    public interface IHNode
    {
        /// <summary>
        /// The node's children, in order.
        /// </summary>
        IHNodeCol Elements
        {
            get;
        }

        /// <summary>
        /// The value the node holds (a number or a text), or null for a node without one.
        /// </summary>
        /// <param name="force">Kept for the program's calling convention; every value is already computed.</param>
        /// <returns>The value.</returns>
        object get_Value(object force);
    }
}
