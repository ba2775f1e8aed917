// Stand-in for the compound record of the pure-component property databank product.
using System.Collections.Generic;

namespace PropertyDatabank
{
    /// <summary>
    /// One compound of a databank with the constants the databank keeps for it.
    /// </summary>
    public class DatabankCompound
    {
        /// <summary>Gets or sets the number of the compound in the databank.</summary>
        public long CompoundID { get; set; }

        /// <summary>Gets or sets the databank that holds the compound.</summary>
        public string Databank { get; set; }

        /// <summary>Gets or sets the name of the compound.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the alias (short formula name) of the compound.</summary>
        public string Alias { get; set; }

        /// <summary>Gets or sets the formula, e.g. "C2H6O".</summary>
        public string Formula { get; set; }

        /// <summary>Gets or sets the CAS registry number.</summary>
        public string CasNumber { get; set; }

        /// <summary>Gets or sets the structure as a SMILES string.</summary>
        public string Smiles { get; set; }

        /// <summary>Gets or sets the molecular weight, g/mol.</summary>
        public double MolecularWeight { get; set; }

        /// <summary>Gets or sets the normal boiling point, K.</summary>
        public double NormalBoilingPoint { get; set; }

        /// <summary>Gets or sets the melting point, K.</summary>
        public double MeltingPoint { get; set; }

        /// <summary>
        /// Gets the elements of the formula with their numbers of atoms, in the order of the
        /// formula, e.g. "CH2Cl2" gives C 1, H 2, Cl 2.
        /// </summary>
        /// <returns>The element symbols with their counts.</returns>
        public List<KeyValuePair<string, double>> GetAtoms()
        {
            List<KeyValuePair<string, double>> lstAtoms = new List<KeyValuePair<string, double>>();
            string strFormula = Formula ?? string.Empty;
            int i = 0;
            while (i < strFormula.Length)
            {
                if (!char.IsUpper(strFormula[i]))
                {
                    i++;
                    continue;
                }
                int nStart = i++;
                while (i < strFormula.Length && char.IsLower(strFormula[i]))
                {
                    i++;
                }
                string strSymbol = strFormula.Substring(nStart, i - nStart);
                int nDigits = i;
                while (i < strFormula.Length && char.IsDigit(strFormula[i]))
                {
                    i++;
                }
                double dCount = i > nDigits ? double.Parse(strFormula.Substring(nDigits, i - nDigits)) : 1.0;
                int nFound = lstAtoms.FindIndex(a => a.Key == strSymbol);
                if (nFound >= 0)
                {
                    lstAtoms[nFound] = new KeyValuePair<string, double>(strSymbol, lstAtoms[nFound].Value + dCount);
                }
                else
                {
                    lstAtoms.Add(new KeyValuePair<string, double>(strSymbol, dCount));
                }
            }
            return lstAtoms;
        }

        /// <summary>
        /// Gets the name of the compound.
        /// </summary>
        /// <returns>The name.</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
