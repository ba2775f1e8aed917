// Stand-in for the pure-component property databank product: the databanks it serves, read from
// its catalog file, and its searches.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;

namespace PropertyDatabank
{
    /// <summary>
    /// A catalog of databanks: the system catalog that ships beside the program, or a user
    /// databank file. Each file holds Compound entries, each naming its databank.
    /// </summary>
    public class Databank
    {
        /// <summary>File name of the system catalog, beside the program.</summary>
        public const string SystemCatalogFileName = "PropertyDatabank.xml";

        /// <summary>The compounds of the catalog, in file order.</summary>
        private readonly List<DatabankCompound> m_lstCompounds = new List<DatabankCompound>();

        /// <summary>
        /// Reads a catalog file.
        /// </summary>
        /// <param name="strCatalogPath">The full path of the catalog file.</param>
        public Databank(string strCatalogPath)
        {
            CatalogPath = strCatalogPath;
            DataSet dsCatalog = new DataSet();
            dsCatalog.ReadXml(strCatalogPath);
            DataTable tblCompound = dsCatalog.Tables["Compound"];
            if (tblCompound == null)
            {
                return;
            }
            string strDefaultBank = Path.GetFileNameWithoutExtension(strCatalogPath);
            foreach (DataRow row in tblCompound.Rows)
            {
                DatabankCompound compound = new DatabankCompound();
                compound.CompoundID = Convert.ToInt64(row["CompoundID"], CultureInfo.InvariantCulture);
                compound.Databank = tblCompound.Columns.Contains("Databank") && row["Databank"] != DBNull.Value ? (string)row["Databank"] : strDefaultBank;
                compound.Name = (string)row["Name"];
                compound.Alias = row["Alias"] as string;
                compound.Formula = row["Formula"] as string;
                compound.CasNumber = row["CasNumber"] as string;
                compound.Smiles = tblCompound.Columns.Contains("Smiles") ? row["Smiles"] as string : null;
                compound.MolecularWeight = Convert.ToDouble(row["MolecularWeight"], CultureInfo.InvariantCulture);
                compound.NormalBoilingPoint = Convert.ToDouble(row["NormalBoilingPoint"], CultureInfo.InvariantCulture);
                compound.MeltingPoint = Convert.ToDouble(row["MeltingPoint"], CultureInfo.InvariantCulture);
                m_lstCompounds.Add(compound);
            }
        }

        /// <summary>Gets the full path of the catalog file.</summary>
        public string CatalogPath { get; private set; }

        /// <summary>
        /// Opens the system catalog that ships beside the program.
        /// </summary>
        /// <returns>The system catalog.</returns>
        public static Databank OpenSystemCatalog()
        {
            return new Databank(Path.Combine(AppContext.BaseDirectory, SystemCatalogFileName));
        }

        /// <summary>
        /// Gets the folder of the user's own databanks: one catalog file per databank.
        /// </summary>
        public static string UserDatabankFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PropertyDatabank", "User");
            }
        }

        /// <summary>
        /// Opens the user's databank files.
        /// </summary>
        /// <returns>One catalog per file of the user databank folder.</returns>
        public static List<Databank> OpenUserCatalogs()
        {
            List<Databank> lstCatalogs = new List<Databank>();
            if (Directory.Exists(UserDatabankFolder))
            {
                foreach (string strFile in Directory.GetFiles(UserDatabankFolder, "*.xml"))
                {
                    lstCatalogs.Add(new Databank(strFile));
                }
            }
            return lstCatalogs;
        }

        /// <summary>
        /// Gets the names of the databanks of the catalog.
        /// </summary>
        /// <returns>The names, sorted.</returns>
        public List<string> GetDatabankNames()
        {
            List<string> lstNames = new List<string>();
            foreach (DatabankCompound compound in m_lstCompounds)
            {
                if (!lstNames.Contains(compound.Databank))
                {
                    lstNames.Add(compound.Databank);
                }
            }
            lstNames.Sort(StringComparer.OrdinalIgnoreCase);
            return lstNames;
        }

        /// <summary>
        /// Gets the compounds of a databank.
        /// </summary>
        /// <param name="strDatabank">The databank name.</param>
        /// <returns>Its compounds.</returns>
        public List<DatabankCompound> GetCompounds(string strDatabank)
        {
            return m_lstCompounds.FindAll(c => string.Equals(c.Databank, strDatabank, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Searches a databank: compounds whose name, alias, formula or CAS number (digits only;
        /// the text's dashes left out) contains the text (any case) and whose molecular weight
        /// lies in the range.
        /// </summary>
        /// <param name="strDatabank">The databank name.</param>
        /// <param name="strText">The text; empty matches every compound.</param>
        /// <param name="dMolWeightLow">The lowest molecular weight.</param>
        /// <param name="dMolWeightHigh">The highest molecular weight.</param>
        /// <returns>The compounds found.</returns>
        public List<DatabankCompound> Search(string strDatabank, string strText, double dMolWeightLow, double dMolWeightHigh)
        {
            string strFind = (strText ?? string.Empty).Trim().ToUpperInvariant();
            return GetCompounds(strDatabank).FindAll(c => c.MolecularWeight >= dMolWeightLow && c.MolecularWeight <= dMolWeightHigh
                && (strFind.Length == 0 || Contains(c.Name, strFind) || Contains(c.Alias, strFind) || Contains(c.Formula, strFind) || Contains(c.CasNumber, strFind.Replace("-", string.Empty))));
        }

        /// <summary>
        /// Tells whether a text contains an upper-case search text, in any case.
        /// </summary>
        private static bool Contains(string strValue, string strFind)
        {
            return strValue != null && strValue.ToUpperInvariant().Contains(strFind);
        }
    }
}
