using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The catalog data of a kind of material property: its category, default unit and range.
    /// </summary>
    public partial class TypeMaterialProperty
    {
        /// <summary>
        /// Gets or sets the id of the category (node of the property tree) the property is shown in.
        /// </summary>
        public int CategoryID { get; set; }

        /// <summary>
        /// Gets or sets the default unit of the values, in which MinValue and MaxValue are given.
        /// </summary>
        public string DefaultUOM { get; set; }

        /// <summary>
        /// Gets or sets the smallest value allowed, or null for none.
        /// </summary>
        public double? MinValue { get; set; }

        /// <summary>
        /// Gets or sets the largest value allowed, or null for none.
        /// </summary>
        public double? MaxValue { get; set; }

        /// <summary>
        /// Gets or sets whether MinValue itself is refused.
        /// </summary>
        public bool IsMinExclusive { get; set; }

        /// <summary>
        /// Gets or sets whether every kind of material carries the property.
        /// </summary>
        public bool IsCommon { get; set; }

        /// <summary>
        /// Checks a value against the range of the property. The value is converted from its unit
        /// into the default unit first; a value without a unit is taken as in the default unit.
        /// </summary>
        /// <param name="dValue">The value.</param>
        /// <param name="strUOM">The unit of the value.</param>
        /// <param name="strMessage">Set to the message for the user when the value is refused, else empty.</param>
        /// <returns>True when the value is in range.</returns>
        public bool IsInRange(double dValue, string strUOM, out string strMessage)
        {
            strMessage = string.Empty;
            double dDefault = dValue;
            if (!string.IsNullOrEmpty(strUOM) && !string.IsNullOrEmpty(DefaultUOM))
            {
                dDefault = ABPDConversion.ConvertUOM(strUOM, dValue, DefaultUOM) ?? dValue;
            }
            if (MinValue.HasValue && (dDefault < MinValue.Value || (IsMinExclusive && dDefault == MinValue.Value)))
            {
                strMessage = string.Format("{0} must be {1} {2} {3}.", PropertyName, IsMinExclusive ? "greater than" : "at least", MinValue.Value, DefaultUOM).Replace(" .", ".");
                return false;
            }
            if (MaxValue.HasValue && dDefault > MaxValue.Value)
            {
                strMessage = string.Format("{0} must be at most {1} {2}.", PropertyName, MaxValue.Value, DefaultUOM).Replace(" .", ".");
                return false;
            }
            return true;
        }
    }
}
