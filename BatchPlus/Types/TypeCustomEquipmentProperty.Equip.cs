using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    public partial class TypeCustomEquipmentProperty
    {
        /// <summary>
        /// Makes a user-defined property with the id, name, list, choices and rule of another
        /// property; the choices are copied, so the two can change apart.
        /// </summary>
        /// <param name="source">The property to copy.</param>
        /// <returns>The new property.</returns>
        public static TypeCustomEquipmentProperty Create(TypeEquipmentProperty source)
        {
            TypeCustomEquipmentProperty property = new TypeCustomEquipmentProperty();
            property.PropertyID = source.PropertyID;
            property.PropertyName = source.PropertyName;
            property.InternalListName = source.InternalListName;
            property.ValidationID = source.ValidationID;
            property.Choices = (source.Choices == null) ? new List<string>() : new List<string>(source.Choices);
            return property;
        }
    }
}
