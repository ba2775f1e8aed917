// Stands in for the bond table of the molecular structure renderer: the bonds of one molecule
// as parallel arrays, one entry per bond.
namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The bonds of a molecule: for bond i, its two atoms (number and element symbol) and its
    /// order.
    /// </summary>
    public class BondInfo
    {
        /// <summary>
        /// Number of each bond's first atom in the molecule's atom list (1-based).
        /// </summary>
        public long[] atom1_num;

        /// <summary>
        /// Element symbol of each bond's first atom.
        /// </summary>
        public string[] atom1_symbol;

        /// <summary>
        /// Number of each bond's second atom in the molecule's atom list (1-based).
        /// </summary>
        public long[] atom2_num;

        /// <summary>
        /// Element symbol of each bond's second atom.
        /// </summary>
        public string[] atom2_symbol;

        /// <summary>
        /// Order of each bond, kept as the char whose code is the bond type (1 single, 2 double,
        /// 3 triple, 4 aromatic).
        /// </summary>
        public char[] bond_order;

        /// <summary>
        /// Makes a table for the given number of bonds, every entry still to be filled.
        /// </summary>
        /// <param name="nBonds">Number of bonds.</param>
        public BondInfo(int nBonds)
        {
            this.atom1_num = new long[nBonds];
            this.atom1_symbol = new string[nBonds];
            this.atom2_num = new long[nBonds];
            this.atom2_symbol = new string[nBonds];
            this.bond_order = new char[nBonds];
        }

        /// <summary>
        /// True when the five arrays have one entry per bond and every bond joins two numbered
        /// atoms with symbols and has an order.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (this.atom1_num == null || this.atom1_symbol == null || this.atom2_num == null || this.atom2_symbol == null || this.bond_order == null)
                {
                    return false;
                }
                int nBonds = this.bond_order.Length;
                if (this.atom1_num.Length != nBonds || this.atom1_symbol.Length != nBonds || this.atom2_num.Length != nBonds || this.atom2_symbol.Length != nBonds)
                {
                    return false;
                }
                for (int i = 0; i < nBonds; i++)
                {
                    if (this.atom1_num[i] <= 0 || this.atom2_num[i] <= 0 || string.IsNullOrEmpty(this.atom1_symbol[i]) || string.IsNullOrEmpty(this.atom2_symbol[i]) || this.bond_order[i] == '\0')
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
