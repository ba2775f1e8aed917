namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// One component of a composition: the material, its amount with the unit and its phase.
    /// </summary>
    public partial class Component
    {
        /// <summary>
        /// Gets or sets the material, a pure component.
        /// </summary>
        public PureComponent Material { get; set; }

        /// <summary>
        /// Gets or sets the amount as entered.
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// Gets or sets the unit of the amount.
        /// </summary>
        public string UOM { get; set; }

        /// <summary>
        /// Gets or sets the phase of the component.
        /// </summary>
        public string Phase { get; set; }
    }
}
