using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.DataAccessLayer
{
    /// <summary>
    /// The catalog of material properties that ships beside the program (MaterialProperties.xml):
    /// each kind of property with its category, value kind, unit list, default unit and range,
    /// and the categories of the property tree.
    /// </summary>
    public static class MaterialPropertyCatalog
    {
        /// <summary>
        /// Name of the catalog file.
        /// </summary>
        public const string FileName = "MaterialProperties.xml";

        /// <summary>
        /// The kinds of property, by property id.
        /// </summary>
        private static readonly SortedDictionary<long, TypeMaterialProperty> m_sdProperties = new SortedDictionary<long, TypeMaterialProperty>();

        /// <summary>
        /// The categories in file order: id, resource key of the name, parent id (0 for a top node).
        /// </summary>
        private static readonly List<int[]> m_lstCategoryIDs = new List<int[]>();

        /// <summary>
        /// The resource keys of the category names, in file order.
        /// </summary>
        private static readonly List<string> m_lstCategoryNames = new List<string>();

        /// <summary>
        /// Reads the catalog file.
        /// </summary>
        static MaterialPropertyCatalog()
        {
            XDocument doc = XDocument.Load(Path.Combine(AppContext.BaseDirectory, FileName));
            foreach (XElement xCategory in doc.Root.Elements("Category"))
            {
                m_lstCategoryIDs.Add(new int[] { (int)xCategory.Attribute("ID"), (int?)xCategory.Attribute("Parent") ?? 0 });
                m_lstCategoryNames.Add((string)xCategory.Attribute("Name"));
            }
            foreach (XElement xProperty in doc.Root.Elements("Property"))
            {
                TypeMaterialProperty property = new TypeMaterialProperty();
                property.PropertyID = (long)xProperty.Attribute("ID");
                property.PropertyName = (string)xProperty.Attribute("Name");
                property.CategoryID = (int)xProperty.Attribute("Category");
                property.Type = (TypeValues)Enum.Parse(typeof(TypeValues), (string)xProperty.Attribute("Type"));
                property.UOMBasis = (string)xProperty.Attribute("UnitType") ?? string.Empty;
                property.DefaultUOM = (string)xProperty.Attribute("DefaultUnit") ?? string.Empty;
                property.MinValue = ReadDouble(xProperty, "Min");
                property.MaxValue = ReadDouble(xProperty, "Max");
                property.IsMinExclusive = (bool?)xProperty.Attribute("MinExclusive") ?? false;
                property.IsCommon = (bool?)xProperty.Attribute("Common") ?? false;
                m_sdProperties[property.PropertyID] = property;
            }
        }

        /// <summary>
        /// Gets the kinds of property, by property id.
        /// </summary>
        public static SortedDictionary<long, TypeMaterialProperty> Properties
        {
            get
            {
                return m_sdProperties;
            }
        }

        /// <summary>
        /// Gets the categories in tree order: each entry is the category id and its parent id
        /// (0 for a top node).
        /// </summary>
        public static List<int[]> Categories
        {
            get
            {
                return m_lstCategoryIDs;
            }
        }

        /// <summary>
        /// Gets the resource keys of the category names, in the order of Categories.
        /// </summary>
        public static List<string> CategoryNames
        {
            get
            {
                return m_lstCategoryNames;
            }
        }

        /// <summary>
        /// Reads an optional number attribute.
        /// </summary>
        private static double? ReadDouble(XElement element, string strName)
        {
            XAttribute attribute = element.Attribute(strName);
            return attribute == null ? (double?)null : double.Parse(attribute.Value, CultureInfo.InvariantCulture);
        }
    }
}
