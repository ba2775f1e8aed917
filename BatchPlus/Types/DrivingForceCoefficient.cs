namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The coefficients of the equilibrium constant of a driving-force or adsorption term of an
    /// LHHW rate law: ln K = A + B/T + C ln T + D T. A coefficient that is not set is null.
    /// </summary>
    public partial class DrivingForceCoefficient
    {
        /// <summary>
        /// Creates a coefficient set with no coefficient set.
        /// </summary>
        public DrivingForceCoefficient()
        {
        }

        /// <summary>
        /// Creates a coefficient set.
        /// </summary>
        /// <param name="dA">The constant term.</param>
        /// <param name="dB">The coefficient of 1/T.</param>
        /// <param name="dC">The coefficient of ln T.</param>
        /// <param name="dD">The coefficient of T.</param>
        public DrivingForceCoefficient(double? dA, double? dB, double? dC, double? dD)
        {
            A = dA;
            B = dB;
            C = dC;
            D = dD;
        }

        /// <summary>
        /// Gets or sets the constant term.
        /// </summary>
        public double? A { get; set; }

        /// <summary>
        /// Gets or sets the coefficient of 1/T.
        /// </summary>
        public double? B { get; set; }

        /// <summary>
        /// Gets or sets the coefficient of ln T.
        /// </summary>
        public double? C { get; set; }

        /// <summary>
        /// Gets or sets the coefficient of T.
        /// </summary>
        public double? D { get; set; }

        /// <summary>
        /// Makes a copy of the coefficients.
        /// </summary>
        /// <returns>The copy.</returns>
        public DrivingForceCoefficient Clone()
        {
            return new DrivingForceCoefficient(A, B, C, D);
        }
    }
}
