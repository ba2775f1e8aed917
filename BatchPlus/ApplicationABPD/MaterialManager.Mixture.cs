using System;
using System.Collections.Generic;
using System.Data;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The predefined mixtures of a project, and the compositions (of mixtures and cells) and
    /// particle-size distributions of its materials, kept in the material store.
    /// </summary>
    public partial class MaterialManager
    {
        /// <summary>Table of the compositions: MaterialID, ComponentID, Amount, UOM, Phase, in the order of the entries.</summary>
        public const string CompositionTable = "MaterialComposition";

        /// <summary>Table of the particle-size distributions: MaterialID, LowerLimit, UpperLimit, MassFraction, SieveAssay, IntervalUOM, Phase.</summary>
        public const string SizeDistributionTable = "SizeDistribution";

        /// <summary>
        /// Raised after materials were imported into the project.
        /// </summary>
        public event MaterialImportedHandler MaterialImported;

        /// <summary>
        /// Gets the materials of one kind, by name.
        /// </summary>
        /// <param name="nMaterialTypeID">The kind, one of MaterialType.</param>
        /// <returns>The materials of that kind that are not deleted, sorted by name.</returns>
        public List<MaterialBase> GetMaterialList(int nMaterialTypeID)
        {
            List<MaterialBase> lstMaterials = new List<MaterialBase>();
            foreach (MaterialBase material in m_sdMaterials.Values)
            {
                if (material.MaterialTypeID == nMaterialTypeID && material.MaterialStatus != PersistenceStatus.Deleted)
                {
                    lstMaterials.Add(material);
                }
            }
            lstMaterials.Sort(MaterialNameComparer.GetSingleton());
            return lstMaterials;
        }

        /// <summary>
        /// Gets a new id for an item of the given kind; materials of every kind share one id space,
        /// so the id is one that no material of the project holds.
        /// </summary>
        /// <param name="idType">The kind of item.</param>
        /// <param name="lID">Set to the new id.</param>
        public void GetUniqueID(IDType idType, out long lID)
        {
            do
            {
                lID = UniqueID.GetUniqueMaterialID();
            }
            while (m_sdMaterials.ContainsKey(lID));
        }

        /// <summary>
        /// Reads the mixtures again from the material store, with their properties, compositions
        /// and size distributions, dropping their changes not submitted. The mixture objects held
        /// stay the same; mixtures no longer in the store are dropped.
        /// </summary>
        public void LoadMixtures()
        {
            Dictionary<long, MaterialBase> dicMixtures = new Dictionary<long, MaterialBase>();
            foreach (DataRow row in GetMaterialTable().Rows)
            {
                if (Convert.ToInt32(row["MaterialTypeID"]) != MaterialType.Mixture)
                {
                    continue;
                }
                long lMaterialID = Convert.ToInt64(row["MaterialID"]);
                MaterialBase mixture;
                if (!m_sdMaterials.TryGetValue(lMaterialID, out mixture) || !(mixture is Mixture))
                {
                    mixture = new Mixture();
                    mixture.MaterialID = lMaterialID;
                }
                mixture.Name = row["Name"].ToString();
                mixture.MaterialStatus = PersistenceStatus.Original;
                mixture.Properties.Clear();
                dicMixtures[lMaterialID] = mixture;
            }
            foreach (MaterialBase material in GetMaterialList(MaterialType.Mixture))
            {
                m_sdMaterials.Remove(material.MaterialID);
            }
            foreach (MaterialBase mixture in dicMixtures.Values)
            {
                m_sdMaterials[mixture.MaterialID] = mixture;
            }
            ReadProperties(dicMixtures);
            LoadCompositionsAndSizeDistributions(dicMixtures.Values);
        }

        /// <summary>
        /// Tells the listeners that materials were imported into the project.
        /// </summary>
        private void OnMaterialImported()
        {
            MaterialImportedHandler handler = MaterialImported;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Gets the composition of a mixture or cell.
        /// </summary>
        /// <returns>The composition, or null for a material of another kind.</returns>
        private static List<Component> GetComposition(MaterialBase material)
        {
            if (material is Mixture)
            {
                return ((Mixture)material).Composition;
            }
            if (material is Cell)
            {
                return ((Cell)material).Composition;
            }
            return null;
        }

        /// <summary>
        /// Reads the compositions and size distributions of the given materials from the material
        /// store; a component that is not a pure component of the project is left out.
        /// </summary>
        private void LoadCompositionsAndSizeDistributions(ICollection<MaterialBase> materials)
        {
            HashSet<long> setIDs = new HashSet<long>();
            foreach (MaterialBase material in materials)
            {
                setIDs.Add(material.MaterialID);
                List<Component> lstComposition = GetComposition(material);
                if (lstComposition != null)
                {
                    lstComposition.Clear();
                }
                material.ParticleSizeDistribution.Clear();
            }
            foreach (DataRow row in GetCompositionTable().Rows)
            {
                long lMaterialID = Convert.ToInt64(row["MaterialID"]);
                MaterialBase componentMaterial;
                if (!setIDs.Contains(lMaterialID) || GetComposition(m_sdMaterials[lMaterialID]) == null
                    || !m_sdMaterials.TryGetValue(Convert.ToInt64(row["ComponentID"]), out componentMaterial) || !(componentMaterial is PureComponent))
                {
                    continue;
                }
                Component component = new Component();
                component.Material = (PureComponent)componentMaterial;
                component.Amount = row["Amount"] as string;
                component.UOM = row["UOM"] as string;
                component.Phase = row["Phase"] as string;
                GetComposition(m_sdMaterials[lMaterialID]).Add(component);
            }
            foreach (DataRow row in GetSizeDistributionTable().Rows)
            {
                long lMaterialID = Convert.ToInt64(row["MaterialID"]);
                SortedList<double, SizeDistributionData> slDistribution = setIDs.Contains(lMaterialID) ? m_sdMaterials[lMaterialID].ParticleSizeDistribution : null;
                double dLowerLimit = Convert.ToDouble(row["LowerLimit"]);
                if (slDistribution == null || slDistribution.ContainsKey(dLowerLimit))
                {
                    continue;
                }
                SizeDistributionData data = new SizeDistributionData();
                data.LowerLimit = dLowerLimit;
                data.UpperLimit = Convert.ToDouble(row["UpperLimit"]);
                data.MassFraction = Convert.ToDouble(row["MassFraction"]);
                data.SieveAssay = Convert.ToDouble(row["SieveAssay"]);
                data.IntervalUOM = row["IntervalUOM"] as string;
                data.Phase = row["Phase"] as string;
                slDistribution.Add(dLowerLimit, data);
            }
        }

        /// <summary>
        /// Writes into the material store the compositions and size distributions of the materials
        /// that are new or modified, and removes those of the deleted ones.
        /// </summary>
        private void UpdateCompositionsAndSizeDistributions()
        {
            DataTable tblComposition = GetCompositionTable();
            DataTable tblSizeDistribution = GetSizeDistributionTable();
            foreach (MaterialBase material in m_sdMaterials.Values)
            {
                if (material.MaterialStatus == PersistenceStatus.Original)
                {
                    continue;
                }
                DeleteMaterialRows(tblComposition, material.MaterialID);
                DeleteMaterialRows(tblSizeDistribution, material.MaterialID);
                if (material.MaterialStatus == PersistenceStatus.Deleted)
                {
                    continue;
                }
                List<Component> lstComposition = GetComposition(material);
                if (lstComposition != null)
                {
                    foreach (Component component in lstComposition)
                    {
                        if (component.Material != null)
                        {
                            tblComposition.Rows.Add(material.MaterialID, component.Material.MaterialID, component.Amount, component.UOM, component.Phase);
                        }
                    }
                }
                foreach (SizeDistributionData data in material.ParticleSizeDistribution.Values)
                {
                    tblSizeDistribution.Rows.Add(material.MaterialID, data.LowerLimit, data.UpperLimit, data.MassFraction, data.SieveAssay, data.IntervalUOM, data.Phase);
                }
            }
        }

        /// <summary>
        /// Removes from the material store the composition and size distribution of a material.
        /// </summary>
        /// <param name="lMaterialID">The material id.</param>
        private void DeleteCompositionAndSizeDistribution(long lMaterialID)
        {
            DeleteMaterialRows(GetCompositionTable(), lMaterialID);
            DeleteMaterialRows(GetSizeDistributionTable(), lMaterialID);
        }

        /// <summary>
        /// Deletes the rows of a material from a table.
        /// </summary>
        private static void DeleteMaterialRows(DataTable table, long lMaterialID)
        {
            for (int i = table.Rows.Count - 1; i >= 0; i--)
            {
                DataRow row = table.Rows[i];
                if (row.RowState != DataRowState.Deleted && Convert.ToInt64(row["MaterialID"]) == lMaterialID)
                {
                    row.Delete();
                }
            }
        }

        /// <summary>
        /// Gets the table of compositions of the material store.
        /// </summary>
        private DataTable GetCompositionTable()
        {
            return m_project.MaterialStore.GetTable(CompositionTable,
                new DataColumn("MaterialID", typeof(long)), new DataColumn("ComponentID", typeof(long)), new DataColumn("Amount", typeof(string)),
                new DataColumn("UOM", typeof(string)), new DataColumn("Phase", typeof(string)));
        }

        /// <summary>
        /// Gets the table of particle-size distributions of the material store.
        /// </summary>
        private DataTable GetSizeDistributionTable()
        {
            return m_project.MaterialStore.GetTable(SizeDistributionTable,
                new DataColumn("MaterialID", typeof(long)), new DataColumn("LowerLimit", typeof(double)), new DataColumn("UpperLimit", typeof(double)),
                new DataColumn("MassFraction", typeof(double)), new DataColumn("SieveAssay", typeof(double)),
                new DataColumn("IntervalUOM", typeof(string)), new DataColumn("Phase", typeof(string)));
        }
    }
}
