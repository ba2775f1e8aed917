using System;
using System.Collections.Generic;

namespace BelneLia.BatchPlus.ApplicationALTAVAN
{
    /// <summary>
    /// The call counter of the ALTAVAN layer: one object per type, counting the calls of each method.
    /// </summary>
    public class ALTAVANCodeCoverage : BelneLia.ABPDCodeCoverage
    {
        /// <summary>
        /// One coverage object per type.
        /// </summary>
        private static readonly Dictionary<Type, ALTAVANCodeCoverage> m_sdCoverage = new Dictionary<Type, ALTAVANCodeCoverage>();

        /// <summary>
        /// Creates the counter of a type.
        /// </summary>
        /// <param name="type">The type whose calls are counted.</param>
        private ALTAVANCodeCoverage(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Gets the coverage object of a type, creating it on the first request.
        /// </summary>
        /// <param name="type">The type whose calls are counted.</param>
        /// <returns>The one coverage object of that type.</returns>
        public static ALTAVANCodeCoverage GetALTAVANCodeCoverage(Type type)
        {
            lock (m_sdCoverage)
            {
                ALTAVANCodeCoverage coverage;
                if (!m_sdCoverage.TryGetValue(type, out coverage))
                {
                    coverage = new ALTAVANCodeCoverage(type);
                    m_sdCoverage.Add(type, coverage);
                }
                return coverage;
            }
        }
    }
}
