using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The atoms of one side of a reaction: the number of atoms of each element, summed over the
    /// components by their coefficients, and whether the formula of every component was known.
    /// </summary>
    public partial class AtomicInformation
    {
        /// <summary>
        /// The number of atoms, by element symbol.
        /// </summary>
        private readonly Dictionary<string, double> m_dicAtoms = new Dictionary<string, double>();

        /// <summary>
        /// Creates the atomic information of a side without components.
        /// </summary>
        public AtomicInformation()
        {
            HasAtom = true;
        }

        /// <summary>
        /// Gets the number of atoms, by element symbol.
        /// </summary>
        public Dictionary<string, double> AtomDictionary
        {
            get
            {
                return m_dicAtoms;
            }
        }

        /// <summary>
        /// Gets or sets whether the atoms of every component were known; false when the formula
        /// of some component is missing, so the counts are incomplete.
        /// </summary>
        public bool HasAtom { get; set; }

        /// <summary>
        /// Adds atoms of an element.
        /// </summary>
        /// <param name="strSymbol">The symbol of the element.</param>
        /// <param name="dCount">The number of atoms.</param>
        public void AddAtoms(string strSymbol, double dCount)
        {
            double dHeld;
            m_dicAtoms.TryGetValue(strSymbol, out dHeld);
            m_dicAtoms[strSymbol] = dHeld + dCount;
        }
    }
}
