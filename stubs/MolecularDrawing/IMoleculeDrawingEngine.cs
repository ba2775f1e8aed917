// Stands in for the drawing-engine interface of the molecular structure renderer, which reads
// the connection table and the formula out of a MOL file.
namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// Gives the bonds and the formula of a molecule given as the lines of a MOL file (V2000).
    /// </summary>
    public interface IMoleculeDrawingEngine
    {
        /// <summary>
        /// Reads the connection table of a molecule: one entry per bond in the order of the bond
        /// block, and one entry per element of its formula (Hill order, hydrogens that the MOL
        /// file leaves implicit included).
        /// </summary>
        /// <param name="molLines">The lines of a MOL file (V2000).</param>
        /// <param name="atom1">Number (1-based, in the atom block) of each bond's first atom.</param>
        /// <param name="atom2">Number of each bond's second atom.</param>
        /// <param name="atom1Symbol">Element symbol of each bond's first atom.</param>
        /// <param name="atom2Symbol">Element symbol of each bond's second atom.</param>
        /// <param name="bondProperties">Bond type of each bond as the MOL file gives it (1 single, 2 double, 3 triple, 4 aromatic).</param>
        /// <param name="formulaSymbols">Element symbols of the formula.</param>
        /// <param name="formulaAtomNumbers">Number of atoms of each formula element.</param>
        void GenerateConnectionTable(string[] molLines, out int[] atom1, out int[] atom2, out string[] atom1Symbol, out string[] atom2Symbol, out int[] bondProperties, out string[] formulaSymbols, out int[] formulaAtomNumbers);
    }
}
