using System;
using System.Collections.Generic;
using BelneLia.BatchPlus.ApplicationABPD;

namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The tables of the pure-component property estimation: atom types, bond types of the
    /// general structure and the group-contribution methods with their groups.
    /// </summary>
    public static class EstimateConstant
    {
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
        /// The elements of the program's table in formula (Hill) order: carbon, hydrogen, then the others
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
                PeriodicElementData element = FindElement((string)aAtoms[i, 0]);
                atoms[i] = new PPAtoms(element.strSymbol, element.nAtomicNum, element.dAtomicWeight, (int)aAtoms[i, 1]);
            }
            return atoms;
        }

        /// <summary>
        /// Finds the element of a symbol in the program's table of the elements.
        /// </summary>
        private static PeriodicElementData FindElement(string strSymbol)
        {
            foreach (PeriodicElementData element in PeriodicElementData.Elements.Values)
            {
                if (element.strSymbol == strSymbol)
                {
                    return element;
                }
            }
            throw new ArgumentException("Unknown element " + strSymbol);
        }

        /// <summary>
        /// Makes the elements in formula order, each with the valence PPATOMLIST gives it.
        /// </summary>
        private static PPAtoms[] CreateFormulaAtomList()
        {
            List<PPAtoms> lstAtoms = new List<PPAtoms>();
            foreach (PeriodicElementData element in PeriodicElementData.Elements.Values)
            {
                int nNumber = element.nAtomicNum;
                int nValence = 0;
                foreach (PPAtoms atom in PPATOMLIST)
                {
                    if (atom.AtomicNumber == nNumber)
                    {
                        nValence = atom.Valence;
                    }
                }
                lstAtoms.Add(new PPAtoms(element.strSymbol, nNumber, element.dAtomicWeight, nValence));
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
