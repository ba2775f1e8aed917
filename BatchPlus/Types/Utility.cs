namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that is a utility, such as steam or cooling water, with the pseudo component that carries it.
    /// </summary>
    public partial class Utility : MaterialBase
    {
        /// <summary>
        /// Creates an empty Utility.
        /// </summary>
        public Utility()
        {
            MaterialTypeID = MaterialType.Utility;
        }

        /// <summary>
        /// Gets or sets the pure or pseudo component that carries the utility.
        /// </summary>
        public MaterialBase Pseudocomponent { get; set; }
    }
}
