namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The kinds of material, as the MaterialTypeID of a material holds them.
    /// </summary>
    public static partial class MaterialType
    {
        /// <summary>A pure component.</summary>
        public const int PureComponent = 1;
        /// <summary>Same as PureComponent: a component of compositions and reactions.</summary>
        public const int Component = 1;
        /// <summary>A predefined mixture.</summary>
        public const int Mixture = 2;
        /// <summary>A predefined cell.</summary>
        public const int Cell = 3;
        /// <summary>Same as Cell.</summary>
        public const int TYPE_CELL = 3;
        /// <summary>A utility.</summary>
        public const int Utility = 4;
        /// <summary>A pseudo component, whose properties vary with the utility it serves.</summary>
        public const int Variable = 5;
    }
}
