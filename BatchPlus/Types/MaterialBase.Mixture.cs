using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The particle-size distribution of a material (a solid component or a mixture with solids).
    /// </summary>
    public partial class MaterialBase
    {
        /// <summary>
        /// The classes of the distribution, by lower limit.
        /// </summary>
        private SortedList<double, SizeDistributionData> m_slParticleSizeDistribution = new SortedList<double, SizeDistributionData>();

        /// <summary>
        /// Gets or sets the classes of the particle-size distribution, by lower limit.
        /// </summary>
        public SortedList<double, SizeDistributionData> ParticleSizeDistribution
        {
            get
            {
                return m_slParticleSizeDistribution;
            }
            set
            {
                m_slParticleSizeDistribution = value ?? new SortedList<double, SizeDistributionData>();
            }
        }
    }
}
