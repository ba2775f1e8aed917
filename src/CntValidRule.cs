using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Validation rules for textbox content
    /// </summary>
    public enum CntValidRule
    {
        /// <summary>
        /// Values start at 48 and run consecutively; the numeric value is the identity, so don't
        /// reorder or renumber existing members.
        /// </summary>
        NUMBER_GE_0 = 48,           // should be a number >= 0
        NUMBER_GT_0 = 49,
        ANY_NUMBER = 50,            // it can be any number, no matter +/-
        TEMP_NUM = 51,              // so complex leave it alone
        TEXT_INPUT = 52,            // can be whatever (ex. coil names) - no equip name, no material name
        DEF_TEXT_INPUT = 53,
        /// <summary>
        /// Unlike TEXT_INPUT, this rule rejects an empty entry.
        /// </summary>
        EMPTY = 54,                 // shouldn't be empty
        NUMBER_FRACTION = 55,       // should be a number within 0-1
        MOLECULAR_STRUCT = 56,      // should be a molecular structure
        PH_NUMBER = 57,             // should be > 0 and <= 14
        PERCENT_NUM = 58,           // should be > 0. % if specified
        CUSTOM_COMBO = 59,          // cnt should be a custom value
    }
}
