using System.Collections.Generic;
using System.Data;
using ABPDUnmanagedInterface;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The predefined cells and the utilities of a project.
    /// </summary>
    public partial class MaterialManager
    {
        /// <summary>The property of a utility that holds the id of the component carrying it.</summary>
        public const long UtilityComponentPropertyID = 469;

        /// <summary>
        /// Reads from the store the properties of a material that it doesn't hold yet; a utility
        /// is then linked to the project's component whose id it holds.
        /// </summary>
        /// <param name="material">A material of this manager.</param>
        public void LoadAllProperties(MaterialBase material)
        {
            LoadAllProperties(new MaterialBase[] { material });
            if (material is Types.Utility)
            {
                LinkPseudocomponent((Types.Utility)material);
            }
        }

        /// <summary>
        /// Gets the materials of one kind, by name.
        /// </summary>
        /// <param name="materialType">The kind.</param>
        /// <returns>The materials of that kind that are not deleted, sorted by name.</returns>
        public List<MaterialBase> GetMaterialList(MaterialTypeEnumerations.MaterialType materialType)
        {
            return GetMaterialList((int)materialType);
        }

        /// <summary>
        /// Checks a value entered for a property without a unit of its own, by the kind of value
        /// the property catalog gives: text takes any value, a number must be in its range.
        /// </summary>
        /// <param name="nMaterialTypeID">The kind of the material; every kind shares the catalog.</param>
        /// <param name="lPropertyID">The property.</param>
        /// <param name="value">The value entered; empty is valid.</param>
        /// <param name="strMessage">Set to the message for the user when the value is refused, else empty.</param>
        /// <returns>True when the value is valid.</returns>
        public bool ValidateNoUOMProperty(int nMaterialTypeID, long lPropertyID, object value, out string strMessage)
        {
            strMessage = string.Empty;
            TypeMaterialProperty propertyType;
            if (!m_sdTypeMaterialProperties.TryGetValue(lPropertyID, out propertyType))
            {
                strMessage = "The property " + lPropertyID.ToString() + " is not defined.";
                return false;
            }
            return ValidateMaterialPropertyValue(propertyType, value, propertyType.DefaultUOM, ref strMessage);
        }

        /// <summary>
        /// Asks the host program whether an operation of the project uses a cell.
        /// </summary>
        /// <param name="lMaterialID">The id of the cell.</param>
        /// <param name="strName">Its name.</param>
        /// <param name="strMessage">Set to the message for the user when it is in use, else empty.</param>
        /// <returns>True when the cell is in use.</returns>
        public bool CellInProject(long lMaterialID, string strName, out string strMessage)
        {
            strMessage = string.Empty;
            IABPDUnmanagedCallBack host = ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack;
            if (host == null || !host.CellInProject(lMaterialID, strName, ref strMessage))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strMessage))
            {
                strMessage = "The cell \"" + strName + "\" is used in the process and cannot be deleted.";
            }
            return true;
        }

        /// <summary>
        /// Asks the host program whether an operation of the project uses a utility.
        /// </summary>
        /// <param name="lMaterialID">The id of the utility.</param>
        /// <param name="strName">Its name.</param>
        /// <param name="strMessage">Set to the message for the user when it is in use, else empty.</param>
        /// <returns>True when the utility is in use.</returns>
        public bool UtilityInProject(long lMaterialID, string strName, out string strMessage)
        {
            strMessage = string.Empty;
            IABPDUnmanagedCallBack host = ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack;
            if (host == null || !host.MaterialInProject(lMaterialID, strName, ref strMessage))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strMessage))
            {
                strMessage = "The utility \"" + strName + "\" is used in the process and cannot be deleted.";
            }
            return true;
        }

        /// <summary>
        /// Takes up a utility just written as new: it is linked to the project's component
        /// whose id it holds.
        /// </summary>
        /// <param name="lMaterialID">The id of the utility.</param>
        public void UtilityAdded(long lMaterialID)
        {
            MaterialBase material;
            if (m_sdMaterials.TryGetValue(lMaterialID, out material) && material is Types.Utility)
            {
                LinkPseudocomponent((Types.Utility)material);
            }
        }

        /// <summary>
        /// Takes up a utility just written as changed: it is linked to the project's component
        /// whose id it holds.
        /// </summary>
        /// <param name="lMaterialID">The id of the utility.</param>
        public void UtilityModified(long lMaterialID)
        {
            UtilityAdded(lMaterialID);
        }

        /// <summary>
        /// Takes up a utility just deleted: rows of it that are left in the material store (of
        /// properties it did not hold when it was deleted) are removed too.
        /// </summary>
        /// <param name="lMaterialID">The id of the utility.</param>
        public void UtilityDeleted(long lMaterialID)
        {
            bool bRemoved = false;
            foreach (DataTable table in new DataTable[] { GetMaterialTable(), GetMaterialPropertyTable() })
            {
                for (DataRow row = FindRow(table, lMaterialID, -1); row != null; row = FindRow(table, lMaterialID, -1))
                {
                    row.Delete();
                    bRemoved = true;
                }
            }
            if (bRemoved)
            {
                m_project.MaterialStore.Submit();
            }
        }

        /// <summary>
        /// Tells the project that a utility changed: the internal lists of the open projects are
        /// read again on their next request.
        /// </summary>
        /// <param name="lMaterialID">The id of the utility.</param>
        public void UtilityModifiedInProject(long lMaterialID)
        {
            Operations.DynamicListManager.DynamicListManager.SourceDataListUpdateNotification();
        }

        /// <summary>
        /// Tells the project that a cell changed: the internal lists of the open projects are
        /// read again on their next request.
        /// </summary>
        /// <param name="lMaterialID">The id of the cell.</param>
        public void CellModifiedInProject(long lMaterialID)
        {
            Operations.DynamicListManager.DynamicListManager.SourceDataListUpdateNotification();
        }

        /// <summary>
        /// Links a utility to the project's component whose id its property 469 holds; without
        /// that property or component it has none.
        /// </summary>
        private void LinkPseudocomponent(Types.Utility utility)
        {
            MaterialProperty property;
            MaterialBase component = null;
            long lComponentID;
            if (utility.Properties.TryGetValue(UtilityComponentPropertyID, out property) && property != null
                && long.TryParse(property.Value, out lComponentID))
            {
                m_sdMaterials.TryGetValue(lComponentID, out component);
            }
            utility.Pseudocomponent = component;
        }
    }
}
