/*
 * Builds a table of the chemical elements once and shares it through the static Elements property.
 * The static field initializer runs CreateElements before any member of the class reads the table.
 * CreateElements reads a literal array of atomic number, symbol and weight rows and turns each row
 * into a PeriodicElementData instance. The entries are keyed by atomic number in a
 * SortedDictionary, so enumeration runs in ascending atomic number.
 */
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
            // The values are stored exactly as passed, and nothing checks that the symbol or
            // weight belongs to the atomic number, so an instance built here need not match its
            // table entry.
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
            // Every reader gets the same static dictionary, and its elements have public fields.
            get
            {
                // The field itself is returned, not a copy, so adding, removing or editing entries
                // through this property changes the table for every caller for the life of the
                // process.
                return m_sdElements;
            }
        }

        /// <summary>
        /// Makes the table of the elements 1 to 107 (standard atomic weights, IUPAC; for an element
        /// without a stable isotope, the mass number of its longest-lived isotope).
        /// </summary>
        private static SortedDictionary<int, PeriodicElementData> CreateElements()
        {
            // The weights are written with a decimal point, even whole ones such as 98.0, so each
            // one boxes as a double. The (double) unboxing cast below needs that: a literal 98
            // would box as an int, and that cast would throw InvalidCastException.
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
                { 41, "Nb", 92.90637 }, { 42, "Mo", 95.95 }, { 43, "Tc", 98.0 }, { 44, "Ru", 101.07 },
                { 45, "Rh", 102.90550 }, { 46, "Pd", 106.42 }, { 47, "Ag", 107.8682 }, { 48, "Cd", 112.414 },
                { 49, "In", 114.818 }, { 50, "Sn", 118.710 }, { 51, "Sb", 121.760 }, { 52, "Te", 127.60 },
                { 53, "I", 126.90447 }, { 54, "Xe", 131.293 }, { 55, "Cs", 132.90545196 }, { 56, "Ba", 137.327 },
                { 57, "La", 138.90547 }, { 58, "Ce", 140.116 }, { 59, "Pr", 140.90766 }, { 60, "Nd", 144.242 },
                { 61, "Pm", 145.0 }, { 62, "Sm", 150.36 }, { 63, "Eu", 151.964 }, { 64, "Gd", 157.25 },
                { 65, "Tb", 158.92535 }, { 66, "Dy", 162.500 }, { 67, "Ho", 164.93033 }, { 68, "Er", 167.259 },
                { 69, "Tm", 168.93422 }, { 70, "Yb", 173.045 }, { 71, "Lu", 174.9668 }, { 72, "Hf", 178.49 },
                { 73, "Ta", 180.94788 }, { 74, "W", 183.84 }, { 75, "Re", 186.207 }, { 76, "Os", 190.23 },
                { 77, "Ir", 192.217 }, { 78, "Pt", 195.084 }, { 79, "Au", 196.966569 }, { 80, "Hg", 200.592 },
                { 81, "Tl", 204.38 }, { 82, "Pb", 207.2 }, { 83, "Bi", 208.98040 }, { 84, "Po", 209.0 },
                { 85, "At", 210.0 }, { 86, "Rn", 222.0 }, { 87, "Fr", 223.0 }, { 88, "Ra", 226.0 },
                { 89, "Ac", 227.0 }, { 90, "Th", 232.0377 }, { 91, "Pa", 231.03588 }, { 92, "U", 238.02891 },
                { 93, "Np", 237.0 }, { 94, "Pu", 244.0 }, { 95, "Am", 243.0 }, { 96, "Cm", 247.0 },
                { 97, "Bk", 247.0 }, { 98, "Cf", 251.0 }, { 99, "Es", 252.0 }, { 100, "Fm", 257.0 },
                { 101, "Md", 258.0 }, { 102, "No", 259.0 }, { 103, "Lr", 262.0 }, { 104, "Rf", 267.0 },
                { 105, "Db", 268.0 }, { 106, "Sg", 269.0 }, { 107, "Bh", 270.0 },
            };
            // A SortedDictionary keeps its keys ordered, so the order of the rows above does not
            // affect enumeration order.
            SortedDictionary<int, PeriodicElementData> sdElements = new SortedDictionary<int, PeriodicElementData>();
            // GetLength(0) is the number of rows, 107 here. Dimension 1 holds the three columns of
            // each row.
            for (int i = 0; i < aElements.GetLength(0); i++)
            {
                // An unboxing cast must name the exact boxed type, so column 0 must hold int
                // literals.
                int nNumber = (int)aElements[i, 0];
                // Add throws ArgumentException on a repeated atomic number. Because this runs in
                // the static initializer, the type would then fail to initialize, and every later
                // use of the class would throw TypeInitializationException.
                sdElements.Add(nNumber, new PeriodicElementData(nNumber, (string)aElements[i, 1], (double)aElements[i, 2]));
            }
            // The result becomes the only instance behind m_sdElements.
            return sdElements;
        }
    }
}
