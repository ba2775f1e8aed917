namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// A bond type of the general structure: as the grid shows it, the keyword the estimation
    /// input takes, the bonds each of its end atoms makes, and the carbons it implies between them.
    /// </summary>
    public class PPBondType
    {
        /// <summary>
        /// Creates a bond type.
        /// </summary>
        /// <param name="strDescription">The text the grid shows.</param>
        /// <param name="strBondType">The keyword of the estimation input.</param>
        /// <param name="nBondNum">The bonds each atom of the bond makes with it.</param>
        /// <param name="nAtom">The carbons the bond implies after its first atom.</param>
        public PPBondType(string strDescription, string strBondType, int nBondNum, int nAtom)
        {
            Description = strDescription;
            BondType = strBondType;
            BondNum = nBondNum;
            Atom = nAtom;
        }

        /// <summary>
        /// Gets the text the grid shows.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the keyword of the estimation input.
        /// </summary>
        public string BondType { get; private set; }

        /// <summary>
        /// Gets the bonds each atom of the bond makes with it (its share of the valence).
        /// </summary>
        public int BondNum { get; private set; }

        /// <summary>
        /// Gets the number of carbons the bond implies after its first atom (the inner atoms of
        /// a ring).
        /// </summary>
        public int Atom { get; private set; }
    }
}
