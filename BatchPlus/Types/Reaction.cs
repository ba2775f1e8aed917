using System;
using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A reaction of a reaction data set: its reactants and products, heat of reaction, and
    /// either a conversion of a key component (shortcut) or a rate law (power law, LHHW).
    /// </summary>
    public partial class Reaction
    {
        /// <summary>
        /// The reactants, by coefficient id.
        /// </summary>
        private Dictionary<long, ReactElement> m_dicReactants = new Dictionary<long, ReactElement>();

        /// <summary>
        /// The products, by coefficient id.
        /// </summary>
        private Dictionary<long, ReactElement> m_dicProducts = new Dictionary<long, ReactElement>();

        /// <summary>
        /// Creates an empty reaction.
        /// </summary>
        /// <param name="lReactionID">The id of the reaction.</param>
        public Reaction(long lReactionID)
        {
            ReactionID = lReactionID;
            Tolerance = 0.001;
            Kinetic = new Kinetic();
            Term1 = new DrivingForceTerm();
            Term2 = new DrivingForceTerm();
            Adsorption = new Adsorption();
        }

        /// <summary>
        /// Orders reactions by their sequence number in the data set.
        /// </summary>
        public static readonly Comparison<Reaction> ReactionComparison = delegate(Reaction x, Reaction y)
        {
            return x.SequenceNumber.CompareTo(y.SequenceNumber);
        };

        /// <summary>
        /// Gets or sets the id of the reaction, unique in the project.
        /// </summary>
        public long ReactionID { get; set; }

        /// <summary>
        /// Gets or sets the name of the reaction.
        /// </summary>
        public string ReactionName { get; set; }

        /// <summary>
        /// Gets or sets the position of the reaction in its data set, from 1.
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Gets the reactants, by coefficient id.
        /// </summary>
        public Dictionary<long, ReactElement> Reactants
        {
            get
            {
                return m_dicReactants;
            }
        }

        /// <summary>
        /// Gets the products, by coefficient id.
        /// </summary>
        public Dictionary<long, ReactElement> Products
        {
            get
            {
                return m_dicProducts;
            }
        }

        /// <summary>
        /// Gets or sets the component whose conversion is given (shortcut reactions); else null.
        /// </summary>
        public PureComponent KeyComponent { get; set; }

        /// <summary>
        /// Gets or sets the conversion of the key component, percent (shortcut reactions); else null.
        /// </summary>
        public double? Conversion { get; set; }

        /// <summary>
        /// Gets or sets the heat of reaction; null when not set.
        /// </summary>
        public double? HeatOfReaction { get; set; }

        /// <summary>
        /// Gets or sets the unit of the heat of reaction, one of the Enthalpy list.
        /// </summary>
        public string HeatOfReactionUOM { get; set; }

        /// <summary>
        /// Gets or sets a comment on the reaction.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the largest mass balance (product minus reactant amount) accepted without
        /// a warning.
        /// </summary>
        public double Tolerance { get; set; }

        /// <summary>
        /// Gets or sets the rate law (power-law and LHHW reactions).
        /// </summary>
        public Kinetic Kinetic { get; set; }

        /// <summary>
        /// Gets or sets the first driving-force term of an LHHW rate law.
        /// </summary>
        public DrivingForceTerm Term1 { get; set; }

        /// <summary>
        /// Gets or sets the second driving-force term of an LHHW rate law.
        /// </summary>
        public DrivingForceTerm Term2 { get; set; }

        /// <summary>
        /// Gets or sets the adsorption term of an LHHW rate law.
        /// </summary>
        public Adsorption Adsorption { get; set; }

        /// <summary>
        /// Gets the reactants and then the products.
        /// </summary>
        /// <returns>The elements.</returns>
        public IEnumerable<ReactElement> AllElements()
        {
            foreach (ReactElement element in m_dicReactants.Values)
            {
                yield return element;
            }
            foreach (ReactElement element in m_dicProducts.Values)
            {
                yield return element;
            }
        }

        /// <summary>
        /// Gets the driving-force terms and the adsorption terms of the rate law.
        /// </summary>
        /// <returns>The terms.</returns>
        public IEnumerable<DrivingForceTerm> AllTerms()
        {
            yield return Term1;
            yield return Term2;
            foreach (DrivingForceTerm term in Adsorption.DrivingForceTerms.Values)
            {
                yield return term;
            }
        }

        /// <summary>
        /// Checks whether the reaction uses a pure component, as a reactant, a product or its key
        /// component.
        /// </summary>
        /// <param name="lMaterialID">The id of the component.</param>
        /// <returns>True when the reaction uses it.</returns>
        public bool IsUsedPureComponent(long lMaterialID)
        {
            if (KeyComponent != null && KeyComponent.MaterialID == lMaterialID)
            {
                return true;
            }
            foreach (ReactElement element in AllElements())
            {
                if (element.MaterialID == lMaterialID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Makes a copy of the reaction, with the same ids, copies of its elements, rate law and
        /// terms, and the same component objects.
        /// </summary>
        /// <returns>The copy.</returns>
        public Reaction Clone()
        {
            Reaction copy = (Reaction)MemberwiseClone();
            copy.m_dicReactants = new Dictionary<long, ReactElement>();
            copy.m_dicProducts = new Dictionary<long, ReactElement>();
            copy.CopyElementsFrom(this);
            copy.Kinetic = Kinetic == null ? null : Kinetic.Clone();
            copy.Term1 = Term1 == null ? null : Term1.Clone();
            copy.Term2 = Term2 == null ? null : Term2.Clone();
            copy.Adsorption = Adsorption == null ? null : Adsorption.Clone();
            return copy;
        }

        /// <summary>
        /// Fills the element lists of a copy with copies of the source's elements.
        /// </summary>
        /// <param name="source">The reaction copied.</param>
        private void CopyElementsFrom(Reaction source)
        {
            foreach (KeyValuePair<long, ReactElement> pair in source.m_dicReactants)
            {
                m_dicReactants.Add(pair.Key, pair.Value.Clone());
            }
            foreach (KeyValuePair<long, ReactElement> pair in source.m_dicProducts)
            {
                m_dicProducts.Add(pair.Key, pair.Value.Clone());
            }
        }
    }
}
