namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// An atom type of the property estimation: its symbol, atomic number, atomic weight and the
    /// valence the structure methods give it.
    /// </summary>
    public class PPAtoms
    {
        /// <summary>
        /// Creates an atom type.
        /// </summary>
        /// <param name="strAtom">The element symbol.</param>
        /// <param name="nAtomicNumber">The atomic number.</param>
        /// <param name="dAtomWeight">The standard atomic weight, g/mol.</param>
        /// <param name="nValence">The valence; 0 where the structure methods don't use the element.</param>
        public PPAtoms(string strAtom, int nAtomicNumber, double dAtomWeight, int nValence)
        {
            Atom = strAtom;
            AtomicNumber = nAtomicNumber;
            AtomWeight = dAtomWeight;
            Valence = nValence;
        }

        /// <summary>
        /// Gets the element symbol.
        /// </summary>
        public string Atom { get; private set; }

        /// <summary>
        /// Gets the atomic number.
        /// </summary>
        public int AtomicNumber { get; private set; }

        /// <summary>
        /// Gets the standard atomic weight, g/mol.
        /// </summary>
        public double AtomWeight { get; private set; }

        /// <summary>
        /// Gets the number of bonds the atom makes in a neutral molecule.
        /// </summary>
        public int Valence { get; private set; }
    }
}
