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
        }
    }
}
