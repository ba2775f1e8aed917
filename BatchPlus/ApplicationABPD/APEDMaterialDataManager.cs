using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelneLia.BatchPlus.Types;
using PropertyDatabank;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The program's access to the property databank: its databanks as material banks, the
    /// materials formed from its compounds, and the compounds the user adds from its search.
    /// </summary>
    public class APEDMaterialDataManager
    {
        /// <summary>The one manager of the program.</summary>
        private static APEDMaterialDataManager m_singleton;

        /// <summary>The material store of the project the databanks serve.</summary>
        private string m_strMaterialFile;

        /// <summary>The databank's system catalog; null when it can't be read.</summary>
        private Databank m_catalog;

        /// <summary>
        /// Raised with an ArrayList of IDbankCompound when the user adds compounds from a search.
        /// </summary>
        public event ApedSelectedCompoundsCtlEventHandler NewCompoundsAdded;

        /// <summary>
        /// Gets the manager, reading the databank's catalog again when it serves another project.
        /// </summary>
        /// <param name="strMaterialFile">The material store of the project; empty keeps the current one.</param>
        /// <returns>The one manager.</returns>
        public static APEDMaterialDataManager GetAPEDMaterialManaterSingleton(string strMaterialFile)
        {
            if (m_singleton == null)
            {
                m_singleton = new APEDMaterialDataManager();
            }
            if (!string.IsNullOrEmpty(strMaterialFile) && strMaterialFile != m_singleton.m_strMaterialFile)
            {
                m_singleton.m_strMaterialFile = strMaterialFile;
                m_singleton.m_catalog = null;
            }
            return m_singleton;
        }

        /// <summary>
        /// Gets the databanks of the property databank, by name; none when its catalog can't be read.
        /// </summary>
        /// <returns>The databanks.</returns>
        public SortedDictionary<string, APEDMaterialDataBank> GetAllDataBanks()
        {
            SortedDictionary<string, APEDMaterialDataBank> sdBanks = new SortedDictionary<string, APEDMaterialDataBank>();
            if (m_catalog == null)
            {
                try
                {
                    m_catalog = Databank.OpenSystemCatalog();
                }
                catch (Exception e)
                {
                    ErrorReporter.ErrorReporter.ReportError("Property databank", ErrorReporter.ErrorLevel.Error, e.Message, false, true, false);
                    return sdBanks;
                }
            }
            foreach (string strName in m_catalog.GetDatabankNames())
            {
                sdBanks.Add(strName, new APEDMaterialDataBank(m_catalog, strName));
            }
            return sdBanks;
        }

        /// <summary>
        /// Forms a pure component from a compound of the databank, with the constants the
        /// databank holds: molecular weight, alias, formula, CAS number, normal boiling and
        /// melting points (K) and the atoms of the formula.
        /// </summary>
        /// <param name="material">Set to the pure component, or null when the compound is no databank compound.</param>
        /// <param name="compound">The databank's record of the compound.</param>
        public void FormMaterial(out MaterialBase material, object compound)
        {
            material = null;
            DatabankCompound dbCompound = compound as DatabankCompound;
            if (dbCompound == null)
            {
                return;
            }
            material = MaterialBase.CreateMaterial(MaterialType.PureComponent);
            material.MaterialID = dbCompound.CompoundID;
            material.Name = dbCompound.Name;
            material.MaterialStatus = PersistenceStatus.New;
            AddProperty(material, (long)PropertyID.MW, dbCompound.MolecularWeight.ToString(CultureInfo.CurrentCulture), null);
            AddProperty(material, (long)PropertyID.ALI, dbCompound.Alias, null);
            AddProperty(material, (long)PropertyID.FOR, dbCompound.Formula, null);
            AddProperty(material, (long)PropertyID.CAS, dbCompound.CasNumber, null);
            AddProperty(material, (long)PropertyID.SMI, dbCompound.Smiles, null);
            AddProperty(material, (long)PropertyID.NBP, dbCompound.NormalBoilingPoint.ToString(CultureInfo.CurrentCulture), "K");
            AddProperty(material, (long)PropertyID.MPT, dbCompound.MeltingPoint.ToString(CultureInfo.CurrentCulture), "K");
            int i = 0;
            foreach (KeyValuePair<string, double> atom in dbCompound.GetAtoms())
            {
                foreach (PeriodicElementData element in PeriodicElementData.Elements.Values)
                {
                    if (i < 10 && element.strSymbol == atom.Key)
                    {
                        AddProperty(material, (long)PropertyID.AN1 + i, element.nAtomicNum.ToString(CultureInfo.InvariantCulture), null);
                        AddProperty(material, (long)PropertyID.OC1 + i, atom.Value.ToString(CultureInfo.CurrentCulture), null);
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Hands the compounds the user added from a search to the listeners of NewCompoundsAdded.
        /// </summary>
        /// <param name="lstCompounds">The compounds.</param>
        internal void OnCompoundsSelected(List<DatabankCompound> lstCompounds)
        {
            ArrayList alCompounds = new ArrayList();
            foreach (DatabankCompound compound in lstCompounds)
            {
                alCompounds.Add(new SelectedCompound(compound));
            }
            if (NewCompoundsAdded != null)
            {
                NewCompoundsAdded(this, alCompounds);
            }
        }

        /// <summary>
        /// Adds a new property to a material formed from the databank.
        /// </summary>
        private static void AddProperty(MaterialBase material, long lPropertyID, string strValue, string strUOM)
        {
            MaterialProperty property = new MaterialProperty();
            property.Value = strValue;
            property.UOM = strUOM;
            property.PropertyStatus = PersistenceStatus.New;
            material.Properties[lPropertyID] = property;
        }

        /// <summary>
        /// A compound added from the databank's search.
        /// </summary>
        private class SelectedCompound : IDbankCompound
        {
            /// <summary>
            /// Wraps a databank compound.
            /// </summary>
            public SelectedCompound(DatabankCompound compound)
            {
                Compound = compound;
            }

            /// <summary>Gets the databank's record of the compound.</summary>
            public object Compound { get; private set; }
        }
    }
}
