// Part of the stand-in for the property-estimation program: the element data it computes
// molecular weights with, taken from the program's table of the elements.
using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Element symbols and atomic weights by atomic number.
    /// </summary>
    internal static class PeriodicTable
    {
        /// <summary>
        /// True for an atomic number the table holds.
        /// </summary>
        public static bool IsKnown(int nAtomicNumber)
        {
            return PeriodicElementData.Elements.ContainsKey(nAtomicNumber);
        }

        /// <summary>
        /// The element symbol of a known atomic number.
        /// </summary>
        public static string Symbol(int nAtomicNumber)
        {
            return PeriodicElementData.Elements[nAtomicNumber].strSymbol;
        }

        /// <summary>
        /// The atomic weight (g/mol) of a known atomic number.
        /// </summary>
        public static double Weight(int nAtomicNumber)
        {
            return PeriodicElementData.Elements[nAtomicNumber].dAtomicWeight;
        }
    }
}
