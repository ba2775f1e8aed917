using System;
using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A term of an LHHW rate law: an equilibrium constant (its coefficients) times the
    /// concentrations of reactants and products raised to their exponents.
    /// </summary>
    public partial class DrivingForceTerm : ICloneable
    {
        /// <summary>
        /// The exponents of the reactants, by coefficient id.
        /// </summary>
        private readonly Dictionary<long, DrivingForceExponent> m_dicReactantExponents = new Dictionary<long, DrivingForceExponent>();

        /// <summary>
        /// The exponents of the products, by coefficient id.
        /// </summary>
        private readonly Dictionary<long, DrivingForceExponent> m_dicProductExponents = new Dictionary<long, DrivingForceExponent>();

        /// <summary>
        /// Gets or sets the coefficients of the equilibrium constant; null when none is set.
        /// </summary>
        public DrivingForceCoefficient DrivingForceCoefficient { get; set; }

        /// <summary>
        /// Gets the exponents of the reactants, by the coefficient id of their elements.
        /// </summary>
        public Dictionary<long, DrivingForceExponent> ReactantExponentDictionary
        {
            get
            {
                return m_dicReactantExponents;
            }
        }

        /// <summary>
        /// Gets the exponents of the products, by the coefficient id of their elements.
        /// </summary>
        public Dictionary<long, DrivingForceExponent> ProductExponentDictionary
        {
            get
            {
                return m_dicProductExponents;
            }
        }

        /// <summary>
        /// Gets the exponents of the reactants and then of the products.
        /// </summary>
        /// <returns>The exponents.</returns>
        public IEnumerable<DrivingForceExponent> AllExponents()
        {
            foreach (DrivingForceExponent exponent in m_dicReactantExponents.Values)
            {
                yield return exponent;
            }
            foreach (DrivingForceExponent exponent in m_dicProductExponents.Values)
            {
                yield return exponent;
            }
        }

        /// <summary>
        /// Makes a copy of the term with copies of its coefficients and exponents.
        /// </summary>
        /// <returns>The copy.</returns>
        public DrivingForceTerm Clone()
        {
            DrivingForceTerm copy = new DrivingForceTerm();
            copy.DrivingForceCoefficient = DrivingForceCoefficient == null ? null : DrivingForceCoefficient.Clone();
            foreach (KeyValuePair<long, DrivingForceExponent> pair in m_dicReactantExponents)
            {
                copy.m_dicReactantExponents.Add(pair.Key, pair.Value.Clone());
            }
            foreach (KeyValuePair<long, DrivingForceExponent> pair in m_dicProductExponents)
            {
                copy.m_dicProductExponents.Add(pair.Key, pair.Value.Clone());
            }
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
