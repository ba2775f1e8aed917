using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.DataAccessLayer
{
    /// <summary>
    /// The equipment class catalog that ships beside the program (EquipmentClasses.xml): the
    /// properties a unit can carry, the materials of construction and the predefined classes.
    /// Each equipment manager gets its own objects of the classes and their properties; the
    /// general properties every unit carries are shared.
    /// </summary>
    internal static class EquipmentCatalog
    {
        /// <summary>The file name of the catalog.</summary>
        public const string CatalogFileName = "EquipmentClasses.xml";

        /// <summary>The catalog document, read on first use.</summary>
        private static XDocument m_docCatalog;

        /// <summary>The general properties every unit carries, by property id.</summary>
        private static SortedDictionary<long, TypeEquipmentProperty> m_sdCommonProperties;

        /// <summary>The lock of the catalog.</summary>
        private static readonly object m_lock = new object();

        /// <summary>
        /// Gets the catalog document, reading it on first use.
        /// </summary>
        private static XDocument Catalog
        {
            get
            {
                lock (m_lock)
                {
                    if (m_docCatalog == null)
                    {
                        m_docCatalog = XDocument.Load(Path.Combine(AppContext.BaseDirectory, CatalogFileName));
                    }
                    return m_docCatalog;
                }
            }
        }

        /// <summary>
        /// Gets the general properties every unit carries (area, building, factory, design
        /// limits, ...), by property id.
        /// </summary>
        public static SortedDictionary<long, TypeEquipmentProperty> CommonProperties
        {
            get
            {
                lock (m_lock)
                {
                    if (m_sdCommonProperties == null)
                    {
                        SortedDictionary<long, TypeEquipmentProperty> sdCommon = new SortedDictionary<long, TypeEquipmentProperty>();
                        foreach (XElement xProperty in Catalog.Root.Elements("Property"))
                        {
                            if ((bool?)xProperty.Attribute("Common") == true)
                            {
                                TypeEquipmentProperty property = ReadProperty(xProperty, null);
                                sdCommon.Add(property.PropertyID, property);
                            }
                        }
                        m_sdCommonProperties = sdCommon;
                    }
                    return m_sdCommonProperties;
                }
            }
        }

        /// <summary>
        /// Gets the materials of construction of the catalog.
        /// </summary>
        /// <returns>A new list of the materials.</returns>
        public static List<TypeMaterialOfConstruction> GetMaterials()
        {
            List<TypeMaterialOfConstruction> lstMaterials = new List<TypeMaterialOfConstruction>();
            foreach (XElement xMaterial in Catalog.Root.Elements("Material"))
            {
                TypeMaterialOfConstruction material = new TypeMaterialOfConstruction();
                material.MaterialOfConstruction = (string)xMaterial.Attribute("Name");
                material.AppliesTo = (string)xMaterial.Attribute("AppliesTo");
                lstMaterials.Add(material);
            }
            return lstMaterials;
        }

        /// <summary>
        /// Makes the class properties of the catalog (all but the general ones); a property whose
        /// values are materials of construction gets the materials of its part as choices.
        /// </summary>
        /// <returns>New property objects, by property id.</returns>
        public static SortedDictionary<long, TypeEquipmentProperty> CreateProperties()
        {
            List<TypeMaterialOfConstruction> lstMaterials = GetMaterials();
            SortedDictionary<long, TypeEquipmentProperty> sdProperties = new SortedDictionary<long, TypeEquipmentProperty>();
            foreach (XElement xProperty in Catalog.Root.Elements("Property"))
            {
                if ((bool?)xProperty.Attribute("Common") != true)
                {
                    TypeEquipmentProperty property = ReadProperty(xProperty, lstMaterials);
                    sdProperties[property.PropertyID] = property;
                }
            }
            return sdProperties;
        }

        /// <summary>
        /// Makes the predefined classes of the catalog over the given property objects.
        /// </summary>
        /// <param name="sdProperties">The class properties, as CreateProperties made them.</param>
        /// <returns>New class objects, by class id.</returns>
        public static SortedDictionary<long, TypeEquipment> CreateClasses(SortedDictionary<long, TypeEquipmentProperty> sdProperties)
        {
            SortedDictionary<long, TypeEquipment> sdClasses = new SortedDictionary<long, TypeEquipment>();
            foreach (XElement xClass in Catalog.Root.Elements("Class"))
            {
                TypeEquipment te = new TypeEquipment();
                te.EquipmentClassID = (long)xClass.Attribute("ID");
                te.EquipmentClassName = (string)xClass.Attribute("Name");
                te.ProcessType = (TypeEquipmentProcess)Enum.Parse(typeof(TypeEquipmentProcess), (string)xClass.Attribute("Process"));
                te.EquipmentCategories.AddRange(SplitList((string)xClass.Attribute("Categories")));
                foreach (string strID in SplitList((string)xClass.Attribute("Properties")))
                {
                    TypeEquipmentProperty property;
                    if (sdProperties.TryGetValue(Convert.ToInt64(strID), out property))
                    {
                        te.Properties[property.PropertyID] = property;
                    }
                }
                sdClasses.Add(te.EquipmentClassID, te);
            }
            return sdClasses;
        }

        /// <summary>
        /// Splits a comma-separated list of the catalog.
        /// </summary>
        /// <param name="strList">The list; null gives no entries.</param>
        /// <returns>The entries.</returns>
        private static string[] SplitList(string strList)
        {
            if (string.IsNullOrEmpty(strList))
            {
                return new string[0];
            }
            return strList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Reads one property of the catalog.
        /// </summary>
        /// <param name="xProperty">The property element.</param>
        /// <param name="lstMaterials">The materials of construction, for a material choice.</param>
        /// <returns>The property.</returns>
        private static TypeEquipmentProperty ReadProperty(XElement xProperty, List<TypeMaterialOfConstruction> lstMaterials)
        {
            TypeEquipmentProperty property = new TypeEquipmentProperty();
            property.PropertyID = (long)xProperty.Attribute("ID");
            property.PropertyName = (string)xProperty.Attribute("Name");
            property.InternalListName = (string)xProperty.Attribute("List");
            property.ValidationID = (int)xProperty.Attribute("Validation");
            foreach (XElement xChoice in xProperty.Elements("Choice"))
            {
                property.Choices.Add(xChoice.Value);
            }
            string strPart = (string)xProperty.Attribute("Materials");
            if (!string.IsNullOrEmpty(strPart) && lstMaterials != null)
            {
                foreach (TypeMaterialOfConstruction material in lstMaterials)
                {
                    if (string.Compare(material.AppliesTo, strPart, true) == 0)
                    {
                        property.Choices.Add(material.MaterialOfConstruction);
                    }
                }
            }
            return property;
        }
    }
}
