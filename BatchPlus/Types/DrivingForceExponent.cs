using System;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The exponent of one component of a reaction in a driving-force or adsorption term, keyed by
    /// the coefficient id of the component's element in the reaction.
    /// </summary>
    public partial class DrivingForceExponent : ICloneable
    {
        /// <summary>
        /// Creates an exponent with no value for an element of the reaction.
        /// </summary>
        /// <param name="lCoefficientID">The coefficient id of the element.</param>
        public DrivingForceExponent(long lCoefficientID)
        {
            CoefficientID = lCoefficientID;
        }

        /// <summary>
        /// Gets or sets the coefficient id of the element.
        /// </summary>
        public long CoefficientID { get; set; }

        /// <summary>
        /// Gets or sets the exponent; null when not set.
        /// </summary>
        public double? Exponent { get; set; }

        /// <summary>
        /// Gets or sets a copy of the element of the reaction, for its component and order.
        /// </summary>
        public ReactElement ReactElement { get; set; }

        /// <summary>
        /// Compares two exponents in the order of their elements (see ReactElement.Compare), then
        /// by coefficient id; null comes first.
        /// </summary>
        /// <param name="x">The first exponent.</param>
        /// <param name="y">The second exponent.</param>
        /// <returns>Less than zero when x comes first, zero when equal, else greater than zero.</returns>
        public static int Compare(DrivingForceExponent x, DrivingForceExponent y)
        {
            if (x == null || y == null)
            {
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }
            int nResult = 0;
            if (x.ReactElement != null && y.ReactElement != null)
            {
                nResult = ReactElement.Compare(x.ReactElement, y.ReactElement);
            }
            return nResult != 0 ? nResult : x.CoefficientID.CompareTo(y.CoefficientID);
        }

        /// <summary>
        /// Makes a copy of the exponent with a copy of its element.
        /// </summary>
        /// <returns>The copy.</returns>
        public DrivingForceExponent Clone()
        {
            DrivingForceExponent copy = new DrivingForceExponent(CoefficientID);
            copy.Exponent = Exponent;
            copy.ReactElement = ReactElement == null ? null : ReactElement.Clone();
            return copy;
        }

        /// <summary>
        /// Makes a copy, for DeepCopyTool.
        /// </summary>
        /// <returns>The copy.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
