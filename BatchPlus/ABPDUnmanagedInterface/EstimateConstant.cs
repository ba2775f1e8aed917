using System;
using System.Collections.Generic;

namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The tables of the pure-component property estimation: atom types, bond types of the
    /// general structure and the group-contribution methods with their groups.
    /// </summary>
    public static class EstimateConstant
    {
        /// <summary>
        /// Element symbols by atomic number (1 to 107).
        /// </summary>
        private static readonly string[] m_strSymbols =
        {
            "",
            "H", "He", "Li", "Be", "B", "C", "N", "O", "F", "Ne",
            "Na", "Mg", "Al", "Si", "P", "S", "Cl", "Ar", "K", "Ca",
            "Sc", "Ti", "V", "Cr", "Mn", "Fe", "Co", "Ni", "Cu", "Zn",
            "Ga", "Ge", "As", "Se", "Br", "Kr", "Rb", "Sr", "Y", "Zr",
            "Nb", "Mo", "Tc", "Ru", "Rh", "Pd", "Ag", "Cd", "In", "Sn",
            "Sb", "Te", "I", "Xe", "Cs", "Ba", "La", "Ce", "Pr", "Nd",
            "Pm", "Sm", "Eu", "Gd", "Tb", "Dy", "Ho", "Er", "Tm", "Yb",
            "Lu", "Hf", "Ta", "W", "Re", "Os", "Ir", "Pt", "Au", "Hg",
            "Tl", "Pb", "Bi", "Po", "At", "Rn", "Fr", "Ra", "Ac", "Th",
            "Pa", "U", "Np", "Pu", "Am", "Cm", "Bk", "Cf", "Es", "Fm",
            "Md", "No", "Lr", "Rf", "Db", "Sg", "Bh",
        };

        /// <summary>
        /// Standard atomic weights by atomic number, g/mol (IUPAC, abridged; the mass number of
        /// the longest-lived isotope for elements without a standard weight).
        /// </summary>
        private static readonly double[] m_dWeights =
        {
            0.0,
            1.008, 4.0026, 6.94, 9.0122, 10.81, 12.011, 14.007, 15.999, 18.998, 20.180,
            22.990, 24.305, 26.982, 28.085, 30.974, 32.06, 35.45, 39.95, 39.098, 40.078,
            44.956, 47.867, 50.942, 51.996, 54.938, 55.845, 58.933, 58.693, 63.546, 65.38,
            69.723, 72.630, 74.922, 78.971, 79.904, 83.798, 85.468, 87.62, 88.906, 91.224,
            92.906, 95.95, 98.0, 101.07, 102.91, 106.42, 107.87, 112.41, 114.82, 118.71,
            121.76, 127.60, 126.90, 131.29, 132.91, 137.33, 138.91, 140.12, 140.91, 144.24,
            145.0, 150.36, 151.96, 157.25, 158.93, 162.50, 164.93, 167.26, 168.93, 173.05,
            174.97, 178.49, 180.95, 183.84, 186.21, 190.23, 192.22, 195.08, 196.97, 200.59,
            204.38, 207.2, 208.98, 209.0, 210.0, 222.0, 223.0, 226.0, 227.0, 232.04,
            231.04, 238.03, 237.0, 244.0, 243.0, 247.0, 247.0, 251.0, 252.0, 257.0,
            258.0, 259.0, 262.0, 267.0, 268.0, 269.0, 270.0,
        };

        /// <summary>
        /// The atoms the general structure takes, with their valences.
        /// </summary>
        public static readonly PPAtoms[] PPATOMLIST = CreateAtomList(new object[,]
        {
            { "C", 4 }, { "H", 1 }, { "O", 2 }, { "N", 3 }, { "S", 2 }, { "F", 1 }, { "Cl", 1 }, { "Br", 1 },
            { "I", 1 }, { "P", 3 }, { "Si", 4 }, { "B", 3 }, { "Al", 3 }, { "Se", 2 }, { "Te", 2 }, { "As", 3 },
            { "Sb", 3 }, { "Ge", 4 }, { "Sn", 4 }, { "Pb", 4 }, { "Hg", 2 }, { "Bi", 3 }, { "Ga", 3 },
        });

        /// <summary>
        /// The elements 1 to 107 in formula (Hill) order: carbon, hydrogen, then the others
        /// alphabetically.
        /// </summary>
        public static readonly PPAtoms[] PPATOMLIST2 = CreateFormulaAtomList();

        /// <summary>
        /// The bond types of the general structure. The first three are the single, double and
        /// triple bonds of a molecule file's bond orders 1 to 3, the fourth its aromatic bond.
        /// </summary>
        public static readonly PPBondType[] PPBONDLIST =
        {
            new PPBondType("Single bond", "S", 1, 0),
            new PPBondType("Double bond", "D", 2, 0),
            new PPBondType("Triple bond", "T", 3, 0),
            new PPBondType("Benzene ring", "B", 3, 4),
            new PPBondType("Saturated 5-ring", "SAT5", 2, 3),
            new PPBondType("Saturated 6-ring", "SAT6", 2, 4),
            new PPBondType("Saturated 7-ring", "SAT7", 2, 5),
            new PPBondType("SATC", "SATC", 2, 0),
        };

        /// <summary>
        /// The bond types that span several atoms: a six-ring, a five-ring, a six-ring, a
        /// seven-ring (from the first atom to the one 5, 4, 5 and 6 numbers on), and a saturated
        /// carbon chain between its two atoms.
        /// </summary>
        public static readonly string[] STRBONDTYPES =
        {
            PPBONDLIST[3].Description,
            PPBONDLIST[4].Description,
            PPBONDLIST[5].Description,
            PPBONDLIST[6].Description,
            PPBONDLIST[7].Description,
        };

        /// <summary>
        /// The group-contribution methods.
        /// </summary>
        public static readonly PPEstimateMethod[] PPEstMethods =
        {
            new PPEstimateMethod("Joback", "JOBACK", CreateGroups(
                "-CH3", "-CH2-", ">CH-", ">C<", "=CH2", "=CH-", "=C<", "=C=", "#CH", "#C-",
                "-CH2- (ring)", ">CH- (ring)", ">C< (ring)", "=CH- (ring)", "=C< (ring)",
                "-F", "-Cl", "-Br", "-I",
                "-OH (alcohol)", "-OH (phenol)", "-O- (nonring)", "-O- (ring)", ">C=O (nonring)", ">C=O (ring)",
                "O=CH- (aldehyde)", "-COOH (acid)", "-COO- (ester)", "=O (other)",
                "-NH2", ">NH (nonring)", ">NH (ring)", ">N- (nonring)", "-N= (nonring)", "-N= (ring)", "=NH",
                "-CN", "-NO2", "-SH", "-S- (nonring)", "-S- (ring)")),
        };

        /// <summary>
        /// Makes atom types from symbols and valences.
        /// </summary>
        private static PPAtoms[] CreateAtomList(object[,] aAtoms)
        {
            PPAtoms[] atoms = new PPAtoms[aAtoms.GetLength(0)];
            for (int i = 0; i < atoms.Length; i++)
            {
                int nNumber = Array.IndexOf(m_strSymbols, (string)aAtoms[i, 0]);
                atoms[i] = new PPAtoms(m_strSymbols[nNumber], nNumber, m_dWeights[nNumber], (int)aAtoms[i, 1]);
            }
            return atoms;
        }

        /// <summary>
        /// Makes the elements in formula order, each with the valence PPATOMLIST gives it.
        /// </summary>
        private static PPAtoms[] CreateFormulaAtomList()
        {
            List<PPAtoms> lstAtoms = new List<PPAtoms>();
            for (int nNumber = 1; nNumber < m_strSymbols.Length; nNumber++)
            {
                int nValence = 0;
                foreach (PPAtoms atom in PPATOMLIST)
                {
                    if (atom.AtomicNumber == nNumber)
                    {
                        nValence = atom.Valence;
                    }
                }
                lstAtoms.Add(new PPAtoms(m_strSymbols[nNumber], nNumber, m_dWeights[nNumber], nValence));
            }
            lstAtoms.Sort(delegate(PPAtoms a, PPAtoms b)
            {
                return HillRank(a).CompareTo(HillRank(b)) != 0 ? HillRank(a).CompareTo(HillRank(b)) : string.CompareOrdinal(a.Atom, b.Atom);
            });
            return lstAtoms.ToArray();
        }

        /// <summary>
        /// Carbon first, hydrogen second, the rest after.
        /// </summary>
        private static int HillRank(PPAtoms atom)
        {
            return atom.Atom == "C" ? 0 : (atom.Atom == "H" ? 1 : 2);
        }

        /// <summary>
        /// Numbers a method's groups from 1 in the order given.
        /// </summary>
        private static PPMethodGroup[] CreateGroups(params string[] strDescriptions)
        {
            PPMethodGroup[] groups = new PPMethodGroup[strDescriptions.Length];
            for (int i = 0; i < groups.Length; i++)
            {
                groups[i] = new PPMethodGroup(i + 1, strDescriptions[i]);
            }
            return groups;
        }
    }
}
