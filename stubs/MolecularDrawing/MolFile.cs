// Part of the stand-in for the molecular structure renderer: reads the atom and bond blocks of
// a MOL file (V2000), which is all the renderer's engines need from it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The atoms and bonds held by the lines of a MOL file (V2000 connection table).
    /// </summary>
    internal class MolFile
    {
        /// <summary>
        /// Lowest first: a neutral atom takes the smallest of its element's valences that its
        /// bonds do not exceed; the rest up to it are implicit hydrogens.
        /// </summary>
        private static readonly Dictionary<string, int[]> m_dictValences = new Dictionary<string, int[]>()
        {
            { "B", new int[] { 3 } },
            { "C", new int[] { 4 } },
            { "Si", new int[] { 4 } },
            { "N", new int[] { 3, 5 } },
            { "P", new int[] { 3, 5 } },
            { "O", new int[] { 2 } },
            { "S", new int[] { 2, 4, 6 } },
            { "F", new int[] { 1 } },
            { "Cl", new int[] { 1, 3, 5, 7 } },
            { "Br", new int[] { 1, 3, 5, 7 } },
            { "I", new int[] { 1, 3, 5, 7 } },
        };

        /// <summary>
        /// The atoms in the order of the atom block; atom n of the file is Atoms[n - 1].
        /// </summary>
        public List<MolAtom> Atoms = new List<MolAtom>();

        /// <summary>
        /// The bonds in the order of the bond block.
        /// </summary>
        public List<MolBond> Bonds = new List<MolBond>();

        /// <summary>
        /// Reads the counts line, the atom block and the bond block. Line ends left by a "\r\n"
        /// split are ignored.
        /// </summary>
        /// <param name="molLines">The lines of the MOL file.</param>
        /// <returns>The molecule the lines hold.</returns>
        /// <exception cref="FormatException">The lines are not a V2000 connection table.</exception>
        public static MolFile Read(string[] molLines)
        {
            // Three header lines (name, program, comment) come before the counts line.
            const int nCountsLine = 3;
            if (molLines == null || molLines.Length <= nCountsLine)
            {
                throw new FormatException("The molecule text has no counts line.");
            }
            string strCounts = molLines[nCountsLine].TrimEnd('\r');
            if (strCounts.Contains("V3000"))
            {
                throw new FormatException("Only V2000 molecule files can be read.");
            }
            int nAtoms = ReadInt(strCounts, 0, 3);
            int nBonds = ReadInt(strCounts, 3, 3);
            if (molLines.Length < nCountsLine + 1 + nAtoms + nBonds)
            {
                throw new FormatException("The molecule text ends before its atom and bond blocks do.");
            }

            MolFile mol = new MolFile();
            for (int i = 0; i < nAtoms; i++)
            {
                // xxxxx.xxxxyyyyy.yyyyzzzzz.zzzz aaa: x, y and z take ten columns each, the
                // symbol three after a blank.
                string strLine = molLines[nCountsLine + 1 + i].TrimEnd('\r');
                MolAtom atom = new MolAtom();
                atom.X = ReadDouble(strLine, 0, 10);
                atom.Y = ReadDouble(strLine, 10, 10);
                atom.Symbol = ReadText(strLine, 31, 3);
                if (atom.Symbol.Length == 0)
                {
                    throw new FormatException("Atom " + (i + 1) + " has no element symbol.");
                }
                mol.Atoms.Add(atom);
            }
            for (int i = 0; i < nBonds; i++)
            {
                // 111222tttsss: first atom, second atom, bond type, stereo; three columns each.
                string strLine = molLines[nCountsLine + 1 + nAtoms + i].TrimEnd('\r');
                MolBond bond = new MolBond();
                bond.Atom1 = ReadInt(strLine, 0, 3);
                bond.Atom2 = ReadInt(strLine, 3, 3);
                bond.Type = ReadInt(strLine, 6, 3);
                if (bond.Atom1 < 1 || bond.Atom1 > nAtoms || bond.Atom2 < 1 || bond.Atom2 > nAtoms)
                {
                    throw new FormatException("Bond " + (i + 1) + " joins an atom the atom block does not have.");
                }
                mol.Bonds.Add(bond);
            }
            return mol;
        }

        /// <summary>
        /// The formula in Hill order (carbon, hydrogen, then the other symbols alphabetically; all
        /// alphabetically without carbon), with the hydrogens that the atoms' valences leave
        /// implicit.
        /// </summary>
        /// <param name="strSymbols">The element symbols.</param>
        /// <param name="nCounts">The number of atoms of each symbol.</param>
        public void GetFormula(out string[] strSymbols, out int[] nCounts)
        {
            Dictionary<string, int> dictCounts = new Dictionary<string, int>();
            for (int i = 0; i < this.Atoms.Count; i++)
            {
                AddCount(dictCounts, this.Atoms[i].Symbol, 1);
                AddCount(dictCounts, "H", this.GetImplicitHydrogens(i + 1));
            }

            List<string> lstSymbols = new List<string>(dictCounts.Keys);
            lstSymbols.Sort(string.CompareOrdinal);
            if (dictCounts.ContainsKey("C"))
            {
                lstSymbols.Remove("C");
                lstSymbols.Insert(0, "C");
                if (lstSymbols.Remove("H"))
                {
                    lstSymbols.Insert(1, "H");
                }
            }

            strSymbols = lstSymbols.ToArray();
            nCounts = new int[strSymbols.Length];
            for (int i = 0; i < strSymbols.Length; i++)
            {
                nCounts[i] = dictCounts[strSymbols[i]];
            }
        }

        /// <summary>
        /// Hydrogens that atom nAtom (1-based) carries without the file listing them: its valence
        /// less the orders of its bonds, an aromatic bond counting one and a half. Elements
        /// without a valence in the table carry none.
        /// </summary>
        private int GetImplicitHydrogens(int nAtom)
        {
            int[] nValences;
            if (!m_dictValences.TryGetValue(this.Atoms[nAtom - 1].Symbol, out nValences))
            {
                return 0;
            }
            double dBonds = 0.0;
            foreach (MolBond bond in this.Bonds)
            {
                if (bond.Atom1 == nAtom || bond.Atom2 == nAtom)
                {
                    dBonds += (bond.Type == 4) ? 1.5 : bond.Type;
                }
            }
            int nBonds = (int)Math.Ceiling(dBonds - 1e-9);
            foreach (int nValence in nValences)
            {
                if (nValence >= nBonds)
                {
                    return nValence - nBonds;
                }
            }
            return 0;
        }

        private static void AddCount(Dictionary<string, int> dictCounts, string strSymbol, int nCount)
        {
            if (nCount <= 0)
            {
                return;
            }
            int nOld;
            dictCounts.TryGetValue(strSymbol, out nOld);
            dictCounts[strSymbol] = nOld + nCount;
        }

        private static string ReadText(string strLine, int nStart, int nLength)
        {
            if (strLine.Length <= nStart)
            {
                return string.Empty;
            }
            return strLine.Substring(nStart, Math.Min(nLength, strLine.Length - nStart)).Trim();
        }

        private static int ReadInt(string strLine, int nStart, int nLength)
        {
            int nValue;
            if (!int.TryParse(ReadText(strLine, nStart, nLength), NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
            {
                throw new FormatException("\"" + strLine + "\" has no number in columns " + (nStart + 1) + " to " + (nStart + nLength) + ".");
            }
            return nValue;
        }

        private static double ReadDouble(string strLine, int nStart, int nLength)
        {
            double dValue;
            if (!double.TryParse(ReadText(strLine, nStart, nLength), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            {
                throw new FormatException("\"" + strLine + "\" has no coordinate in columns " + (nStart + 1) + " to " + (nStart + nLength) + ".");
            }
            return dValue;
        }
    }

    /// <summary>
    /// An atom of the atom block: its 2D position and element symbol.
    /// </summary>
    internal class MolAtom
    {
        /// <summary>
        /// X coordinate, in the file's units.
        /// </summary>
        public double X;

        /// <summary>
        /// Y coordinate, in the file's units (upwards).
        /// </summary>
        public double Y;

        /// <summary>
        /// Element symbol.
        /// </summary>
        public string Symbol;
    }

    /// <summary>
    /// A bond of the bond block: the numbers (1-based) of its atoms and its type.
    /// </summary>
    internal class MolBond
    {
        /// <summary>
        /// Number of the first atom.
        /// </summary>
        public int Atom1;

        /// <summary>
        /// Number of the second atom.
        /// </summary>
        public int Atom2;

        /// <summary>
        /// Bond type: 1 single, 2 double, 3 triple, 4 aromatic.
        /// </summary>
        public int Type;
    }
}
