namespace BelneLia.BatchPlus.Types.PercentEmissionDevice
{
    /// <summary>
    /// A component that a percent-removal device generates, with its amount or flow rate.
    /// </summary>
    public class GeneratedComponent
    {
        /// <summary>
        /// Gets or sets the generated pure component.
        /// </summary>
        public PureComponent Component { get; set; }

        /// <summary>
        /// Gets or sets the amount or flow rate generated.
        /// </summary>
        public double DAmount { get; set; }

        /// <summary>
        /// Gets or sets the unit of the amount or flow rate.
        /// </summary>
        public string StrAmount { get; set; }
    }
}
