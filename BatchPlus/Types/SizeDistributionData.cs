namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// One class of a particle-size distribution: its lower and upper limits, the mass fraction of
    /// the particles in it and the sieve assay, in percent. A value not given is -1.
    /// </summary>
    public class SizeDistributionData
    {
        /// <summary>
        /// Creates a class with no values given.
        /// </summary>
        public SizeDistributionData()
        {
            LowerLimit = -1;
            UpperLimit = -1;
            MassFraction = -1;
            SieveAssay = -1;
        }

        /// <summary>
        /// Gets or sets the lower limit of the class, in IntervalUOM.
        /// </summary>
        public double LowerLimit { get; set; }

        /// <summary>
        /// Gets or sets the upper limit of the class, in IntervalUOM.
        /// </summary>
        public double UpperLimit { get; set; }

        /// <summary>
        /// Gets or sets the mass fraction of the class, percent.
        /// </summary>
        public double MassFraction { get; set; }

        /// <summary>
        /// Gets or sets the sieve assay of the class, percent.
        /// </summary>
        public double SieveAssay { get; set; }

        /// <summary>
        /// Gets or sets the unit of the limits (a unit of the ParticleSize list).
        /// </summary>
        public string IntervalUOM { get; set; }

        /// <summary>
        /// Gets or sets the phase of the particles.
        /// </summary>
        public string Phase { get; set; }
    }
}
