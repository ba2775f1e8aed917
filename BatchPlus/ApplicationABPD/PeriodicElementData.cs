using System.Collections.Generic;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// An element of the periodic table with its standard atomic weight.
    /// </summary>
    public partial class PeriodicElementData
    {
        /// <summary>
        /// The elements, by atomic number.
        /// </summary>
        private static readonly SortedDictionary<int, PeriodicElementData> m_sdElements = CreateElements();

        /// <summary>
        /// Creates an element.
        /// </summary>
        /// <param name="nAtomicNumArg">The atomic number.</param>
        /// <param name="strSymbolArg">The symbol.</param>
        /// <param name="dAtomicWeightArg">The standard atomic weight, g/mol.</param>
        public PeriodicElementData(int nAtomicNumArg, string strSymbolArg, double dAtomicWeightArg)
        {
            nAtomicNum = nAtomicNumArg;
            strSymbol = strSymbolArg;
            dAtomicWeight = dAtomicWeightArg;
        }

        /// <summary>The atomic number.</summary>
        public int nAtomicNum;

        /// <summary>The symbol.</summary>
        public string strSymbol;

        /// <summary>The standard atomic weight, g/mol.</summary>
        public double dAtomicWeight;

        /// <summary>
        /// Gets the elements, by atomic number.
        /// </summary>
        public static SortedDictionary<int, PeriodicElementData> Elements
        {
            get
            {
                return m_sdElements;
            }
        }

        /// <summary>
        /// Makes the table of the elements met in process chemistry (standard atomic weights, IUPAC).
        /// </summary>
        private static SortedDictionary<int, PeriodicElementData> CreateElements()
        {
            object[,] aElements =
            {
                { 1, "H", 1.008 }, { 2, "He", 4.002602 }, { 3, "Li", 6.94 }, { 4, "Be", 9.0121831 },
                { 5, "B", 10.81 }, { 6, "C", 12.011 }, { 7, "N", 14.007 }, { 8, "O", 15.999 },
                { 9, "F", 18.998403163 }, { 10, "Ne", 20.1797 }, { 11, "Na", 22.98976928 }, { 12, "Mg", 24.305 },
                { 13, "Al", 26.9815385 }, { 14, "Si", 28.085 }, { 15, "P", 30.973761998 }, { 16, "S", 32.06 },
                { 17, "Cl", 35.45 }, { 18, "Ar", 39.948 }, { 19, "K", 39.0983 }, { 20, "Ca", 40.078 },
                { 21, "Sc", 44.955908 }, { 22, "Ti", 47.867 }, { 23, "V", 50.9415 }, { 24, "Cr", 51.9961 },
                { 25, "Mn", 54.938044 }, { 26, "Fe", 55.845 }, { 27, "Co", 58.933194 }, { 28, "Ni", 58.6934 },
                { 29, "Cu", 63.546 }, { 30, "Zn", 65.38 }, { 31, "Ga", 69.723 }, { 32, "Ge", 72.630 },
                { 33, "As", 74.921595 }, { 34, "Se", 78.971 }, { 35, "Br", 79.904 }, { 36, "Kr", 83.798 },
                { 37, "Rb", 85.4678 }, { 38, "Sr", 87.62 }, { 39, "Y", 88.90584 }, { 40, "Zr", 91.224 },
                { 41, "Nb", 92.90637 }, { 42, "Mo", 95.95 }, { 44, "Ru", 101.07 }, { 45, "Rh", 102.90550 },
                { 46, "Pd", 106.42 }, { 47, "Ag", 107.8682 }, { 48, "Cd", 112.414 }, { 49, "In", 114.818 },
                { 50, "Sn", 118.710 }, { 51, "Sb", 121.760 }, { 52, "Te", 127.60 }, { 53, "I", 126.90447 },
                { 54, "Xe", 131.293 }, { 55, "Cs", 132.90545196 }, { 56, "Ba", 137.327 }, { 74, "W", 183.84 },
                { 78, "Pt", 195.084 }, { 79, "Au", 196.966569 }, { 80, "Hg", 200.592 }, { 82, "Pb", 207.2 },
                { 83, "Bi", 208.98040 },
            };
            SortedDictionary<int, PeriodicElementData> sdElements = new SortedDictionary<int, PeriodicElementData>();
            for (int i = 0; i < aElements.GetLength(0); i++)
            {
                int nNumber = (int)aElements[i, 0];
                sdElements.Add(nNumber, new PeriodicElementData(nNumber, (string)aElements[i, 1], (double)aElements[i, 2]));
            }
            return sdElements;
        }
    }
}
