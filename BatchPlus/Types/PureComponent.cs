namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that is a pure component.
    /// </summary>
    public partial class PureComponent : MaterialBase
    {
        /// <summary>
        /// Creates an empty PureComponent.
        /// </summary>
        public PureComponent()
        {
            MaterialTypeID = MaterialType.PureComponent;
        }
    }
}
