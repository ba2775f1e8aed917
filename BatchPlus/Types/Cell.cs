using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that is a predefined cell of a cell culture, made of the components of its composition.
    /// </summary>
    public partial class Cell : MaterialBase
    {
        /// <summary>
        /// Creates an empty Cell.
        /// </summary>
        public Cell()
        {
            MaterialTypeID = MaterialType.Cell;
            Composition = new List<Component>();
        }

        /// <summary>
        /// Gets or sets the components with their amounts and phases.
        /// </summary>
        public List<Component> Composition { get; set; }
    }
}
