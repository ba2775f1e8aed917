using System;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The value of one class property on an equipment unit, with its unit of measure. A choice
    /// property keeps the chosen text as its value.
    /// </summary>
    public class EquipmentProperty : ICloneable
    {
        /// <summary>
        /// Gets or sets the property of the equipment class the value belongs to.
        /// </summary>
        public TypeEquipmentProperty Property { get; set; }

        /// <summary>
        /// Gets or sets the value as text; null when the unit holds no value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure of the value; null for a value without unit.
        /// </summary>
        public string UOM { get; set; }

        /// <summary>
        /// Makes a copy of the value that refers to the same class property.
        /// </summary>
        /// <returns>The copy.</returns>
        public object Clone()
        {
            EquipmentProperty copy = new EquipmentProperty();
            copy.Property = Property;
            copy.Value = Value;
            copy.UOM = UOM;
            return copy;
        }
    }
}
