namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The classes of material as the MaterialTypeID of a material holds them. Salts and
    /// nonconventional solids are kept as pure components, so they share that class.
    /// </summary>
    public enum MaterialTypeClassID
    {
        /// <summary>A pure component.</summary>
        PureComponent = MaterialType.PureComponent,
        /// <summary>A salt, kept as a pure component.</summary>
        Salt = MaterialType.PureComponent,
        /// <summary>A nonconventional solid, kept as a pure component.</summary>
        Nonconventional = MaterialType.PureComponent,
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
