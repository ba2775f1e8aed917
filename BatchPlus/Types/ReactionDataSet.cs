using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A named set of reactions of a project, of one type: "Shortcut" (conversion of a key
    /// component), "Power Law" or "LHHW" (rate laws).
    /// </summary>
    public partial class ReactionDataSet
    {
        /// <summary>
        /// The reactions, by reaction id.
        /// </summary>
        private Dictionary<long, Reaction> m_dicReactions = new Dictionary<long, Reaction>();

        /// <summary>
        /// Creates an empty reaction data set of the shortcut type.
        /// </summary>
        /// <param name="lID">The id of the set.</param>
        public ReactionDataSet(long lID)
        {
            ID = lID;
            Type = "Shortcut";
        }

        /// <summary>
        /// Gets or sets the id of the set.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Gets or sets the name of the set.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the set: "Shortcut", "Power Law" or "LHHW".
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the description of the set.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets the reactions, by reaction id.
        /// </summary>
        public Dictionary<long, Reaction> Reactions
        {
            get
            {
                return m_dicReactions;
            }
        }

        /// <summary>
        /// Gets the reactions in their order in the set.
        /// </summary>
        /// <returns>The reactions sorted by sequence number.</returns>
        public List<Reaction> GetSortedReactions()
        {
            List<Reaction> lstReactions = new List<Reaction>(m_dicReactions.Values);
            lstReactions.Sort(Reaction.ReactionComparison);
            return lstReactions;
        }

        /// <summary>
        /// Makes a copy of the set with the same ids and copies of its reactions.
        /// </summary>
        /// <returns>The copy.</returns>
        public ReactionDataSet Clone()
        {
            ReactionDataSet copy = (ReactionDataSet)MemberwiseClone();
            copy.m_dicReactions = new Dictionary<long, Reaction>();
            foreach (KeyValuePair<long, Reaction> pair in m_dicReactions)
            {
                copy.m_dicReactions.Add(pair.Key, pair.Value.Clone());
            }
            return copy;
        }

        /// <summary>
        /// Writes the set as text: its name, type and description, then each reaction in order
        /// with its equation, heat of reaction and mass balance, and its conversion (shortcut) or
        /// rate law (power law, LHHW). Lines end with a line feed.
        /// </summary>
        /// <param name="strType">The type of the set as the user reads it.</param>
        /// <returns>The text.</returns>
        public string GetReactionText(string strType)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Reaction Data Set: ").Append(Name).Append('\n');
            sb.Append("Type: ").Append(strType).Append('\n');
            if (!string.IsNullOrEmpty(Comment))
            {
                sb.Append("Description: ").Append(Comment.Replace("\r\n", "\n")).Append('\n');
            }
            foreach (Reaction reaction in GetSortedReactions())
            {
                sb.Append('\n');
                sb.Append(reaction.SequenceNumber).Append(". ").Append(reaction.ReactionName).Append('\n');
                sb.Append("    ").Append(GetSideText(reaction.Reactants)).Append(" --> ").Append(GetSideText(reaction.Products)).Append('\n');
                if (reaction.HeatOfReaction.HasValue)
                {
                    sb.Append("    Heat of Reaction: ").Append(Format(reaction.HeatOfReaction)).Append(' ').Append(reaction.HeatOfReactionUOM).Append('\n');
                }
                double dBalance = ReactElement.CaculateTotalAmount(reaction.Products.Values) - ReactElement.CaculateTotalAmount(reaction.Reactants.Values);
                sb.Append("    Mass Balance (Product - Reactant): ").Append(Format(dBalance)).Append('\n');
                if (Type == "Shortcut")
                {
                    sb.Append("    Conversion: ").Append(Format(reaction.Conversion)).Append(" % of ")
                        .Append(reaction.KeyComponent == null ? string.Empty : reaction.KeyComponent.Name).Append('\n');
                }
                else
                {
                    AppendKineticText(sb, reaction);
                }
                if (!string.IsNullOrEmpty(reaction.Comment))
                {
                    sb.Append("    Comment: ").Append(reaction.Comment.Replace("\r\n", "\n")).Append('\n');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the rate law of a reaction: its parameters, and the exponents (power law) or the
        /// driving-force and adsorption terms (LHHW).
        /// </summary>
        /// <param name="sb">The text.</param>
        /// <param name="reaction">The reaction.</param>
        private void AppendKineticText(StringBuilder sb, Reaction reaction)
        {
            Kinetic kinetic = reaction.Kinetic ?? new Kinetic();
            sb.Append("    Pre-exponential Factor: ").Append(Format(kinetic.PreExponentConstant)).Append('\n');
            sb.Append("    Temperature Exponent: ").Append(Format(kinetic.TemperatureExponent)).Append('\n');
            sb.Append("    Activation Energy: ").Append(Format(kinetic.ActivationEnergy)).Append(' ').Append(kinetic.ActivationEnergyUOM).Append('\n');
            if (kinetic.ReferenceTemperature.HasValue)
            {
                sb.Append("    Reference Temperature: ").Append(Format(kinetic.ReferenceTemperature)).Append(' ').Append(kinetic.ReferenceTemperatureUOM).Append('\n');
            }
            sb.Append("    Concentration Basis: ").Append(kinetic.ConcentrationBasis).Append('\n');
            if (Type == "Power Law")
            {
                sb.Append("    Exponents:");
                foreach (ReactElement element in reaction.AllElements())
                {
                    sb.Append(' ').Append(GetComponentName(element)).Append(' ').Append(Format(element.KineticExponent)).Append(';');
                }
                sb.Append('\n');
                return;
            }
            AppendTermText(sb, "Driving Force Term 1", reaction.Term1);
            AppendTermText(sb, "Driving Force Term 2", reaction.Term2);
            if (reaction.Adsorption != null)
            {
                sb.Append("    Adsorption Power: ").Append(Format(reaction.Adsorption.AdsorptionPower)).Append('\n');
                for (int i = 1; i <= (reaction.Adsorption.AdsorptionTerms ?? 0); i++)
                {
                    DrivingForceTerm term;
                    reaction.Adsorption.DrivingForceTerms.TryGetValue(i, out term);
                    AppendTermText(sb, "Adsorption Term " + i.ToString(CultureInfo.CurrentCulture), term);
                }
            }
        }

        /// <summary>
        /// Writes a driving-force or adsorption term: its coefficients and its exponents.
        /// </summary>
        /// <param name="sb">The text.</param>
        /// <param name="strTitle">The name of the term.</param>
        /// <param name="term">The term; null writes the name only.</param>
        private static void AppendTermText(StringBuilder sb, string strTitle, DrivingForceTerm term)
        {
            sb.Append("    ").Append(strTitle).Append(':');
            if (term != null)
            {
                DrivingForceCoefficient coefficient = term.DrivingForceCoefficient ?? new DrivingForceCoefficient();
                sb.Append(" A=").Append(Format(coefficient.A)).Append(" B=").Append(Format(coefficient.B))
                    .Append(" C=").Append(Format(coefficient.C)).Append(" D=").Append(Format(coefficient.D));
                List<DrivingForceExponent> lstExponents = new List<DrivingForceExponent>(term.AllExponents());
                lstExponents.Sort(DrivingForceExponent.Compare);
                foreach (DrivingForceExponent exponent in lstExponents)
                {
                    if (exponent.Exponent.HasValue)
                    {
                        sb.Append("; ").Append(GetComponentName(exponent.ReactElement)).Append(' ').Append(Format(exponent.Exponent));
                    }
                }
            }
            sb.Append('\n');
        }

        /// <summary>
        /// Writes one side of a reaction equation, e.g. "2 H2(Gas) + 1 O2(Gas)".
        /// </summary>
        /// <param name="dicElements">The elements of the side.</param>
        /// <returns>The text.</returns>
        private static string GetSideText(Dictionary<long, ReactElement> dicElements)
        {
            List<ReactElement> lstElements = new List<ReactElement>(dicElements.Values);
            lstElements.Sort(ReactElement.Compare);
            StringBuilder sb = new StringBuilder();
            foreach (ReactElement element in lstElements)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" + ");
                }
                sb.Append(Format(element.Coefficient)).Append(' ').Append(GetComponentName(element));
                if (!string.IsNullOrEmpty(element.Phase))
                {
                    sb.Append('(').Append(element.Phase).Append(')');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the name of the component of an element.
        /// </summary>
        private static string GetComponentName(ReactElement element)
        {
            return element == null || element.Component == null ? "?" : element.Component.Name;
        }

        /// <summary>
        /// Writes a number with up to 8 significant digits; nothing for null.
        /// </summary>
        private static string Format(double? dValue)
        {
            return dValue.HasValue ? dValue.Value.ToString("g8", CultureInfo.CurrentCulture) : string.Empty;
        }
    }
}
