namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Enumerations of the kinds of material.
    /// </summary>
    public static class MaterialTypeEnumerations
    {
        /// <summary>
        /// The kinds of material, with the values of BelneLia.BatchPlus.Types.MaterialType.
        /// </summary>
        public enum MaterialType
        {
            /// <summary>A pure component.</summary>
            PURE_COMPONENT = Types.MaterialType.PureComponent,
            /// <summary>A predefined mixture.</summary>
            MIXTURE = Types.MaterialType.Mixture,
            /// <summary>A predefined cell.</summary>
            CELL = Types.MaterialType.Cell,
            /// <summary>A utility.</summary>
            UTILITY = Types.MaterialType.Utility,
            /// <summary>A pseudo component.</summary>
            VARIABLE = Types.MaterialType.Variable,
        }
    }
}
