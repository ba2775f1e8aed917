namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The main kinds of material, with the values of MaterialType.
    /// </summary>
    public enum MaterialMainType
    {
        /// <summary>A pure component.</summary>
        PureComponent = MaterialType.PureComponent,
        /// <summary>A predefined mixture.</summary>
        Mixture = MaterialType.Mixture,
        /// <summary>A predefined cell.</summary>
        Cell = MaterialType.Cell,
        /// <summary>A utility.</summary>
        Utility = MaterialType.Utility,
        /// <summary>A pseudo component.</summary>
        Variable = MaterialType.Variable,
    }
}
