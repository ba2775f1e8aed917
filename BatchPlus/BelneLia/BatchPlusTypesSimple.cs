namespace BelneLia
{
    /// <summary>
    /// Plain type definitions shared by the program's parts.
    /// </summary>
    public static class BatchPlusTypesSimple
    {
        /// <summary>
        /// The kinds of material by their MaterialTypeID (see BatchPlus.Types.MaterialType).
        /// </summary>
        public enum MaterialTypeIDDefinition
        {
            /// <summary>A pure component.</summary>
            PURE_COMPONENT = BatchPlus.Types.MaterialType.PureComponent,
            /// <summary>A predefined mixture.</summary>
            MIXTURE = BatchPlus.Types.MaterialType.Mixture,
            /// <summary>A predefined cell.</summary>
            CELL = BatchPlus.Types.MaterialType.Cell,
            /// <summary>A utility.</summary>
            UTILITY = BatchPlus.Types.MaterialType.Utility
        }
    }
}
