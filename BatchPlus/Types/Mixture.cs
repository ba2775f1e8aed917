using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that is a predefined mixture of components.
    /// </summary>
    public partial class Mixture : MaterialBase
    {
        /// <summary>
        /// Creates an empty Mixture.
        /// </summary>
        public Mixture()
        {
            MaterialTypeID = MaterialType.Mixture;
            Composition = new List<Component>();
        }

        /// <summary>
        /// Gets or sets the components with their amounts and phases.
        /// </summary>
        public List<Component> Composition { get; set; }
    }
}
