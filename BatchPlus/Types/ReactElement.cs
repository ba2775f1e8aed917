using System.Collections.Generic;
using System.Globalization;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A reactant or product of a reaction: a pure component with its stoichiometric
    /// coefficient, its phase (shortcut reactions) or its exponent in the rate law (power-law
    /// reactions). Its amount and heat follow from the component's molecular weight and heat of
    /// formation.
    /// </summary>
    public partial class ReactElement
    {
        /// <summary>
        /// The id of the molecular weight property of a material.
        /// </summary>
        public const long MolecularWeightPropertyID = 1L;

        /// <summary>
        /// The component.
        /// </summary>
        private PureComponent m_component;

        /// <summary>
        /// Creates an element of a reaction.
        /// </summary>
        /// <param name="lCoefficientID">The id of the element.</param>
        /// <param name="lMaterialID">The id of its component; -1 when none is chosen yet.</param>
        public ReactElement(long lCoefficientID, long lMaterialID)
        {
            CoefficientID = lCoefficientID;
            MaterialID = lMaterialID;
        }

        /// <summary>
        /// Gets or sets the id of the element, unique in the project.
        /// </summary>
        public long CoefficientID { get; set; }

        /// <summary>
        /// Gets or sets the id of the component; -1 when none is chosen.
        /// </summary>
        public long MaterialID { get; set; }

        /// <summary>
        /// Gets or sets the component; setting it sets MaterialID too.
        /// </summary>
        public PureComponent Component
        {
            get
            {
                return m_component;
            }
            set
            {
                m_component = value;
                MaterialID = value == null ? -1 : value.MaterialID;
            }
        }

        /// <summary>
        /// Gets or sets the stoichiometric coefficient.
        /// </summary>
        public double Coefficient { get; set; }

        /// <summary>
        /// Gets or sets the phase, "Gas", "Liquid" or "Solid", for shortcut reactions; else null.
        /// </summary>
        public string Phase { get; set; }

        /// <summary>
        /// Gets or sets the exponent of the component's concentration in a power-law rate; else null.
        /// </summary>
        public double? KineticExponent { get; set; }

        /// <summary>
        /// Gets or sets the position of the element in its list, from 0.
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Gets the molecular weight of the component, or null when it has none.
        /// </summary>
        public double? MolecularWeight
        {
            get
            {
                return GetPropertyValue(MolecularWeightPropertyID);
            }
        }

        /// <summary>
        /// Gets the mass of the component that the coefficient stands for: coefficient times
        /// molecular weight; null when the molecular weight is unknown.
        /// </summary>
        public double? Amount
        {
            get
            {
                double? dMolecularWeight = MolecularWeight;
                return dMolecularWeight.HasValue ? Coefficient * dMolecularWeight.Value : (double?)null;
            }
        }

        /// <summary>
        /// Gets the heat of formation of the component in HeatUOM, or null when it has none.
        /// </summary>
        public double? HeatOfFormation
        {
            get
            {
                return GetPropertyValue((long)PropertyID.HeatOfFormation);
            }
        }

        /// <summary>
        /// Gets the unit of the heat of formation.
        /// </summary>
        public string HeatUOM
        {
            get
            {
                MaterialProperty property = m_component == null ? null : m_component.GetProperty((long)PropertyID.HeatOfFormation);
                return property == null ? null : property.UOM;
            }
        }

        /// <summary>
        /// Gets the heat of formation of the amount the coefficient stands for, in HeatUOM; null
        /// when the heat of formation is unknown.
        /// </summary>
        public double? Heat
        {
            get
            {
                double? dHeat = HeatOfFormation;
                return dHeat.HasValue ? Coefficient * dHeat.Value : (double?)null;
            }
        }

        /// <summary>
        /// Adds up the amounts of elements; elements without an amount add nothing.
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <returns>The total mass.</returns>
        public static double CaculateTotalAmount(IEnumerable<ReactElement> elements)
        {
            double dTotal = 0.0;
            foreach (ReactElement element in elements)
            {
                double? dAmount = element.Amount;
                if (dAmount.HasValue)
                {
                    dTotal += dAmount.Value;
                }
            }
            return dTotal;
        }

        /// <summary>
        /// Compares two elements by their position in the list, then by id; null comes first.
        /// </summary>
        /// <param name="x">The first element.</param>
        /// <param name="y">The second element.</param>
        /// <returns>Less than zero when x comes first, zero when equal, else greater than zero.</returns>
        public static int Compare(ReactElement x, ReactElement y)
        {
            if (x == null || y == null)
            {
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }
            int nResult = x.SequenceNumber.CompareTo(y.SequenceNumber);
            return nResult != 0 ? nResult : x.CoefficientID.CompareTo(y.CoefficientID);
        }

        /// <summary>
        /// Makes a copy of the element that refers to the same component.
        /// </summary>
        /// <returns>The copy.</returns>
        public ReactElement Clone()
        {
            return (ReactElement)MemberwiseClone();
        }

        /// <summary>
        /// Reads a number-valued property of the component.
        /// </summary>
        /// <param name="lPropertyID">The property id.</param>
        /// <returns>The value, or null when the component, the property or a number is missing.</returns>
        private double? GetPropertyValue(long lPropertyID)
        {
            MaterialProperty property = m_component == null ? null : m_component.GetProperty(lPropertyID);
            double dValue;
            if (property != null && double.TryParse(property.Value, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                return dValue;
            }
            return null;
        }
    }
}
