namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The kind of value a property holds.
    /// </summary>
    public enum TypeValues
    {
        /// <summary>Text.</summary>
        String,
        /// <summary>A whole number.</summary>
        Integer,
        /// <summary>A real number with a unit.</summary>
        Real,
        /// <summary>Yes or no.</summary>
        Boolean,
        /// <summary>One of a list of choices.</summary>
        Enum,
    }
}
