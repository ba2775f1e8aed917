// Part of the stand-in for the molecular structure renderer: its drawing engine, which gives
// the connection table and formula of a MOL file.
namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// Reads connection tables and formulas out of MOL text.
    /// </summary>
    internal class MoleculeDrawingEngine : IMoleculeDrawingEngine
    {
        /// <summary>
        /// See <see cref="IMoleculeDrawingEngine.GenerateConnectionTable"/>.
        /// </summary>
        public void GenerateConnectionTable(string[] molLines, out int[] atom1, out int[] atom2, out string[] atom1Symbol, out string[] atom2Symbol, out int[] bondProperties, out string[] formulaSymbols, out int[] formulaAtomNumbers)
        {
            MolFile mol = MolFile.Read(molLines);
            int nBonds = mol.Bonds.Count;
            atom1 = new int[nBonds];
            atom2 = new int[nBonds];
            atom1Symbol = new string[nBonds];
            atom2Symbol = new string[nBonds];
            bondProperties = new int[nBonds];
            for (int i = 0; i < nBonds; i++)
            {
                MolBond bond = mol.Bonds[i];
                atom1[i] = bond.Atom1;
                atom2[i] = bond.Atom2;
                atom1Symbol[i] = mol.Atoms[bond.Atom1 - 1].Symbol;
                atom2Symbol[i] = mol.Atoms[bond.Atom2 - 1].Symbol;
                bondProperties[i] = bond.Type;
            }
            mol.GetFormula(out formulaSymbols, out formulaAtomNumbers);
        }
    }
}
