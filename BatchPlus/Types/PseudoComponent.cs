namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that is a pseudo component, whose properties vary with the utility it serves.
    /// </summary>
    public partial class PseudoComponent : MaterialBase
    {
        /// <summary>
        /// Creates an empty PseudoComponent.
        /// </summary>
        public PseudoComponent()
        {
            MaterialTypeID = MaterialType.Variable;
        }
    }
}
