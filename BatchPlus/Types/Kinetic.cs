namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The rate law of a reaction: r = k T^n exp(-E/RT) times the concentrations of its
    /// components raised to their exponents, with k given at a reference temperature when one is
    /// set. A value that is not set is null.
    /// </summary>
    public partial class Kinetic
    {
        /// <summary>
        /// Gets or sets the pre-exponential constant k.
        /// </summary>
        public double? PreExponentConstant { get; set; }

        /// <summary>
        /// Gets or sets the temperature exponent n.
        /// </summary>
        public double? TemperatureExponent { get; set; }

        /// <summary>
        /// Gets or sets the activation energy E.
        /// </summary>
        public double? ActivationEnergy { get; set; }

        /// <summary>
        /// Gets or sets the unit of the activation energy, one of the Enthalpy list.
        /// </summary>
        public string ActivationEnergyUOM { get; set; }

        /// <summary>
        /// Gets or sets the reference temperature.
        /// </summary>
        public double? ReferenceTemperature { get; set; }

        /// <summary>
        /// Gets or sets the unit of the reference temperature, one of the Temperature list.
        /// </summary>
        public string ReferenceTemperatureUOM { get; set; }

        /// <summary>
        /// Gets or sets the basis of the concentrations in the rate law, e.g. "Molarity".
        /// </summary>
        public string ConcentrationBasis { get; set; }

        /// <summary>
        /// Makes a copy of the rate law.
        /// </summary>
        /// <returns>The copy.</returns>
        public Kinetic Clone()
        {
            return (Kinetic)MemberwiseClone();
        }
    }
}
