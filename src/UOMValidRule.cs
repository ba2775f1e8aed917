/*
 * Declares the user-defined unit-of-measure validation rules as a public enum, with explicit
 * values numbered consecutively from 48 to 71.
 */
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// User Defined UOM validation rules
    /// </summary>
    public enum UOMValidRule
    {
        /// <summary>
        /// Every member has an explicit value, so reordering or inserting members leaves the
        /// existing numbers unchanged.
        /// </summary>
        TEMPERATURE = 48,
        PRESSURE = 49,
        MATERIAL_COST = 50,
        MOLAR_VOLUME = 51,
        ENTHALPY = 52,
        HEAT_CAPACITY_UOM = 53,
        DENSITY_UOM = 54,
        VISCOCITY = 55,
        THERMO_CONDUCTIVITY = 56,
        AREA_UOM = 57,
        EMPTY_UOM = 58,
        NUM_UOM = 59,
        DEFINED_UOM = 60,
		FORCE = 61,
		ENERGY = 62,
		PRESSURE_RATE = 63,
		CONCENTRATION = 64,
		ENTROPY = 65,
        PERCENT_UOM = 66,
        LENGTH_UOM = 67,
		INT_NUMBER_0_5 = 68,
		INT_NUMBER_1_5 = 69,
		YES_NO = 70,
		KST_UOM = 71,
    }
}
