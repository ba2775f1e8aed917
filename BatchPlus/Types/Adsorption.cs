using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The adsorption term of an LHHW rate law: (sum of its driving-force terms) raised to the
    /// adsorption power.
    /// </summary>
    public partial class Adsorption
    {
        /// <summary>
        /// The terms, by term number from 1.
        /// </summary>
        private readonly Dictionary<int, DrivingForceTerm> m_dicTerms = new Dictionary<int, DrivingForceTerm>();

        /// <summary>
        /// Gets or sets the power of the adsorption term; null when not set.
        /// </summary>
        public double? AdsorptionPower { get; set; }

        /// <summary>
        /// Gets or sets the number of terms; null when not set. Terms numbered above it are kept
        /// but not part of the rate law.
        /// </summary>
        public long? AdsorptionTerms { get; set; }

        /// <summary>
        /// Gets the terms, by term number from 1.
        /// </summary>
        public Dictionary<int, DrivingForceTerm> DrivingForceTerms
        {
            get
            {
                return m_dicTerms;
            }
        }

        /// <summary>
        /// Makes a copy of the adsorption term with copies of its terms.
        /// </summary>
        /// <returns>The copy.</returns>
        public Adsorption Clone()
        {
            Adsorption copy = new Adsorption();
            copy.AdsorptionPower = AdsorptionPower;
            copy.AdsorptionTerms = AdsorptionTerms;
            foreach (KeyValuePair<int, DrivingForceTerm> pair in m_dicTerms)
            {
                copy.m_dicTerms.Add(pair.Key, pair.Value.Clone());
            }
            return copy;
        }
    }
}
