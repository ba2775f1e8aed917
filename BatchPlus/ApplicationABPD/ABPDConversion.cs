using BelneLia.BatchPlus.DataAccessLayer;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// Converts values between the units of the unit-of-measure lists, through the internal unit
    /// of each list (kelvin, pascal, kilogram, ...).
    /// </summary>
    public static class ABPDConversion
    {
        /// <summary>
        /// Converts a value from a unit to another unit of the same list.
        /// </summary>
        /// <param name="strFromUOM">The unit of the value.</param>
        /// <param name="dValue">The value; null gives null.</param>
        /// <param name="strToUOM">The unit wanted.</param>
        /// <returns>The converted value, or null when no list holds both units.</returns>
        public static double? ConvertUOM(string strFromUOM, double? dValue, string strToUOM)
        {
            if (!dValue.HasValue)
            {
                return null;
            }
            if (strFromUOM == strToUOM)
            {
                return dValue;
            }
            foreach (InternalList list in InternalListFile.Default.Lists)
            {
                if (!list.IsUnitList)
                {
                    continue;
                }
                InternalListItem from = list.FindItem(strFromUOM);
                InternalListItem to = list.FindItem(strToUOM);
                if (from != null && to != null)
                {
                    return to.FromInternal(from.ToInternal(dValue.Value, 1.0, 1.0), 1.0, 1.0);
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a value from a user unit to the internal unit of its list. A unit that no
        /// list holds is taken as internal, and the value is returned unchanged.
        /// </summary>
        /// <param name="strUOM">The user unit.</param>
        /// <param name="dValue">The value in that unit.</param>
        /// <param name="dMolecularWeight">The molecular weight, for units on a mole basis.</param>
        /// <param name="dDensity">The density in kg/m3, for units on a volume basis.</param>
        /// <returns>The value in the internal unit.</returns>
        public static double UserToInternal(string strUOM, double dValue, double dMolecularWeight, double dDensity)
        {
            InternalList list;
            InternalListItem unit = InternalListFile.Default.FindUnit(strUOM, out list);
            return unit == null ? dValue : unit.ToInternal(dValue, dMolecularWeight, dDensity);
        }

        /// <summary>
        /// Converts a value from the internal unit of a list to a user unit of it. A unit that no
        /// list holds is taken as internal, and the value is returned unchanged.
        /// </summary>
        /// <param name="strUOM">The user unit.</param>
        /// <param name="dValue">The value in the internal unit.</param>
        /// <param name="dMolecularWeight">The molecular weight, for units on a mole basis.</param>
        /// <param name="dDensity">The density in kg/m3, for units on a volume basis.</param>
        /// <returns>The value in the user unit.</returns>
        public static double InternalToUser(string strUOM, double dValue, double dMolecularWeight, double dDensity)
        {
            InternalList list;
            InternalListItem unit = InternalListFile.Default.FindUnit(strUOM, out list);
            return unit == null ? dValue : unit.FromInternal(dValue, dMolecularWeight, dDensity);
        }
    }
}
