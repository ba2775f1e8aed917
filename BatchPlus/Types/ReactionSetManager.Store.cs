using System;
using System.Collections.Generic;
using System.Data;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The tables of the reaction data sets in the project store.
    /// </summary>
    public partial class ReactionSetManager
    {
        /// <summary>Table of the data sets: ID, Name, Type, Comment.</summary>
        public const string DataSetTable = "ReactionDataSet";

        /// <summary>Table of the reactions, with their conversion or rate law.</summary>
        public const string ReactionTable = "Reaction";

        /// <summary>Table of the reactants and products of the reactions.</summary>
        public const string ElementTable = "ReactElement";

        /// <summary>Table of the coefficients of the driving-force and adsorption terms.</summary>
        public const string TermTable = "DrivingForceTerm";

        /// <summary>Table of the component exponents of the driving-force and adsorption terms.</summary>
        public const string ExponentTable = "DrivingForceExponent";

        /// <summary>Term number of the adsorption terms in the term tables; the driving-force terms are 1 and 2.</summary>
        private const int AdsorptionTermBase = 100;

        /// <summary>
        /// Reads the data sets with their reactions from the project store.
        /// </summary>
        /// <returns>The data sets.</returns>
        private List<ReactionDataSet> ReadDataSets()
        {
            Dictionary<long, Reaction> dicReactions = new Dictionary<long, Reaction>();
            Dictionary<long, long> dicDataSetOfReaction = new Dictionary<long, long>();
            foreach (DataRow row in GetReactionTable().Rows)
            {
                Reaction reaction = new Reaction(Convert.ToInt64(row["ReactionID"]));
                reaction.SequenceNumber = Convert.ToInt32(row["SequenceNumber"]);
                reaction.ReactionName = row["ReactionName"] as string;
                reaction.KeyComponent = row["KeyComponentID"] is DBNull ? null : FindPureComponent(Convert.ToInt64(row["KeyComponentID"]));
                reaction.Conversion = GetDouble(row, "Conversion");
                reaction.HeatOfReaction = GetDouble(row, "HeatOfReaction");
                reaction.HeatOfReactionUOM = row["HeatOfReactionUOM"] as string;
                reaction.Comment = row["Comment"] as string;
                reaction.Tolerance = GetDouble(row, "Tolerance") ?? reaction.Tolerance;
                reaction.Kinetic.PreExponentConstant = GetDouble(row, "PreExponentConstant");
                reaction.Kinetic.TemperatureExponent = GetDouble(row, "TemperatureExponent");
                reaction.Kinetic.ActivationEnergy = GetDouble(row, "ActivationEnergy");
                reaction.Kinetic.ActivationEnergyUOM = row["ActivationEnergyUOM"] as string;
                reaction.Kinetic.ReferenceTemperature = GetDouble(row, "ReferenceTemperature");
                reaction.Kinetic.ReferenceTemperatureUOM = row["ReferenceTemperatureUOM"] as string;
                reaction.Kinetic.ConcentrationBasis = row["ConcentrationBasis"] as string;
                reaction.Adsorption.AdsorptionPower = GetDouble(row, "AdsorptionPower");
                reaction.Adsorption.AdsorptionTerms = row["AdsorptionTerms"] is DBNull ? (long?)null : Convert.ToInt64(row["AdsorptionTerms"]);
                dicReactions[reaction.ReactionID] = reaction;
                dicDataSetOfReaction[reaction.ReactionID] = Convert.ToInt64(row["DataSetID"]);
            }

            foreach (DataRow row in GetElementTable().Rows)
            {
                Reaction reaction;
                PureComponent component = FindPureComponent(Convert.ToInt64(row["MaterialID"]));
                if (!dicReactions.TryGetValue(Convert.ToInt64(row["ReactionID"]), out reaction) || component == null)
                {
                    continue;
                }
                ReactElement element = new ReactElement(Convert.ToInt64(row["CoefficientID"]), component.MaterialID);
                element.Component = component;
                element.Coefficient = GetDouble(row, "Coefficient") ?? 0.0;
                element.Phase = row["Phase"] as string;
                element.KineticExponent = GetDouble(row, "KineticExponent");
                element.SequenceNumber = Convert.ToInt32(row["SequenceNumber"]);
                (Convert.ToBoolean(row["IsReactant"]) ? reaction.Reactants : reaction.Products).Add(element.CoefficientID, element);
            }

            foreach (DataRow row in GetTermTable().Rows)
            {
                Reaction reaction;
                if (dicReactions.TryGetValue(Convert.ToInt64(row["ReactionID"]), out reaction))
                {
                    DrivingForceTerm term = GetTerm(reaction, Convert.ToInt32(row["TermNumber"]));
                    double? dA = GetDouble(row, "A");
                    double? dB = GetDouble(row, "B");
                    double? dC = GetDouble(row, "C");
                    double? dD = GetDouble(row, "D");
                    if (dA.HasValue || dB.HasValue || dC.HasValue || dD.HasValue)
                    {
                        term.DrivingForceCoefficient = new DrivingForceCoefficient(dA, dB, dC, dD);
                    }
                }
            }

            foreach (DataRow row in GetExponentTable().Rows)
            {
                Reaction reaction;
                if (dicReactions.TryGetValue(Convert.ToInt64(row["ReactionID"]), out reaction))
                {
                    DrivingForceTerm term = GetTerm(reaction, Convert.ToInt32(row["TermNumber"]));
                    bool bReactant = Convert.ToBoolean(row["IsReactant"]);
                    DrivingForceExponent exponent = new DrivingForceExponent(Convert.ToInt64(row["CoefficientID"]));
                    exponent.Exponent = GetDouble(row, "Exponent");
                    ReactElement element;
                    if (!(bReactant ? reaction.Reactants : reaction.Products).TryGetValue(exponent.CoefficientID, out element))
                    {
                        continue;
                    }
                    exponent.ReactElement = element.Clone();
                    (bReactant ? term.ReactantExponentDictionary : term.ProductExponentDictionary)[exponent.CoefficientID] = exponent;
                }
            }

            List<ReactionDataSet> lstDataSets = new List<ReactionDataSet>();
            Dictionary<long, ReactionDataSet> dicDataSets = new Dictionary<long, ReactionDataSet>();
            foreach (DataRow row in GetDataSetTable().Rows)
            {
                ReactionDataSet dataSet = new ReactionDataSet(Convert.ToInt64(row["ID"]));
                dataSet.Name = row["Name"] as string;
                dataSet.Type = row["Type"] as string;
                dataSet.Comment = row["Comment"] as string;
                dicDataSets[dataSet.ID] = dataSet;
                lstDataSets.Add(dataSet);
            }
            foreach (KeyValuePair<long, Reaction> pair in dicReactions)
            {
                ReactionDataSet dataSet;
                if (dicDataSets.TryGetValue(dicDataSetOfReaction[pair.Key], out dataSet))
                {
                    dataSet.Reactions.Add(pair.Key, pair.Value);
                }
            }
            return lstDataSets;
        }

        /// <summary>
        /// Writes a data set with its reactions into the tables of the project store.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        private void WriteRows(ReactionDataSet dataSet)
        {
            GetDataSetTable().Rows.Add(dataSet.ID, dataSet.Name, dataSet.Type, dataSet.Comment);
            foreach (Reaction reaction in dataSet.Reactions.Values)
            {
                Kinetic kinetic = reaction.Kinetic ?? new Kinetic();
                GetReactionTable().Rows.Add(reaction.ReactionID, dataSet.ID, reaction.SequenceNumber, reaction.ReactionName,
                    reaction.KeyComponent == null ? (object)DBNull.Value : reaction.KeyComponent.MaterialID,
                    Value(reaction.Conversion), Value(reaction.HeatOfReaction), reaction.HeatOfReactionUOM, reaction.Comment, reaction.Tolerance,
                    Value(kinetic.PreExponentConstant), Value(kinetic.TemperatureExponent), Value(kinetic.ActivationEnergy), kinetic.ActivationEnergyUOM,
                    Value(kinetic.ReferenceTemperature), kinetic.ReferenceTemperatureUOM, kinetic.ConcentrationBasis,
                    Value(reaction.Adsorption.AdsorptionPower),
                    reaction.Adsorption.AdsorptionTerms.HasValue ? (object)reaction.Adsorption.AdsorptionTerms.Value : DBNull.Value);
                foreach (ReactElement element in reaction.AllElements())
                {
                    GetElementTable().Rows.Add(element.CoefficientID, reaction.ReactionID, reaction.Reactants.ContainsKey(element.CoefficientID),
                        element.MaterialID, element.Coefficient, element.Phase, Value(element.KineticExponent), element.SequenceNumber);
                }
                foreach (DrivingForceTerm term in reaction.AllTerms())
                {
                    if (term != null)
                    {
                        KeepExponentsOfElements(term.ReactantExponentDictionary, reaction.Reactants);
                        KeepExponentsOfElements(term.ProductExponentDictionary, reaction.Products);
                    }
                }
                WriteTerm(reaction.ReactionID, 1, reaction.Term1);
                WriteTerm(reaction.ReactionID, 2, reaction.Term2);
                foreach (KeyValuePair<int, DrivingForceTerm> pair in reaction.Adsorption.DrivingForceTerms)
                {
                    WriteTerm(reaction.ReactionID, AdsorptionTermBase + pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Writes a driving-force or adsorption term with its exponents.
        /// </summary>
        /// <param name="lReactionID">The id of the reaction.</param>
        /// <param name="nTermNumber">1 or 2 for the driving-force terms, AdsorptionTermBase plus n for adsorption term n.</param>
        /// <param name="term">The term; null writes nothing.</param>
        private void WriteTerm(long lReactionID, int nTermNumber, DrivingForceTerm term)
        {
            if (term == null)
            {
                return;
            }
            DrivingForceCoefficient coefficient = term.DrivingForceCoefficient ?? new DrivingForceCoefficient();
            GetTermTable().Rows.Add(lReactionID, nTermNumber, Value(coefficient.A), Value(coefficient.B), Value(coefficient.C), Value(coefficient.D));
            foreach (DrivingForceExponent exponent in term.ReactantExponentDictionary.Values)
            {
                GetExponentTable().Rows.Add(lReactionID, nTermNumber, exponent.CoefficientID, true, Value(exponent.Exponent));
            }
            foreach (DrivingForceExponent exponent in term.ProductExponentDictionary.Values)
            {
                GetExponentTable().Rows.Add(lReactionID, nTermNumber, exponent.CoefficientID, false, Value(exponent.Exponent));
            }
        }

        /// <summary>
        /// Drops the exponents of a term whose element is no longer in the reaction, and points the
        /// others at a copy of their element as it is now, so the kinetics grids, which list the
        /// elements in order, find one exponent per row.
        /// </summary>
        /// <param name="dicExponents">The exponents of one side of a term, by element id.</param>
        /// <param name="dicElements">The elements of that side of the reaction.</param>
        private static void KeepExponentsOfElements(Dictionary<long, DrivingForceExponent> dicExponents, Dictionary<long, ReactElement> dicElements)
        {
            foreach (DrivingForceExponent exponent in new List<DrivingForceExponent>(dicExponents.Values))
            {
                ReactElement element;
                if (dicElements.TryGetValue(exponent.CoefficientID, out element))
                {
                    exponent.ReactElement = element.Clone();
                }
                else
                {
                    dicExponents.Remove(exponent.CoefficientID);
                }
            }
        }

        /// <summary>
        /// Removes a data set and the rows of its reactions from the tables of the project store.
        /// </summary>
        /// <param name="lDataSetID">The id of the data set.</param>
        private void RemoveRows(long lDataSetID)
        {
            List<long> lstReactionIDs = new List<long>();
            foreach (DataRow row in GetReactionTable().Select())
            {
                if (Convert.ToInt64(row["DataSetID"]) == lDataSetID)
                {
                    lstReactionIDs.Add(Convert.ToInt64(row["ReactionID"]));
                    row.Delete();
                }
            }
            foreach (DataTable table in new DataTable[] { GetElementTable(), GetTermTable(), GetExponentTable() })
            {
                foreach (DataRow row in table.Select())
                {
                    if (lstReactionIDs.Contains(Convert.ToInt64(row["ReactionID"])))
                    {
                        row.Delete();
                    }
                }
            }
            foreach (DataRow row in GetDataSetTable().Select())
            {
                if (Convert.ToInt64(row["ID"]) == lDataSetID)
                {
                    row.Delete();
                }
            }
        }

        /// <summary>
        /// Gets a term of a reaction by its number in the term tables, making an adsorption term
        /// that the reaction lacks.
        /// </summary>
        private static DrivingForceTerm GetTerm(Reaction reaction, int nTermNumber)
        {
            if (nTermNumber == 1)
            {
                return reaction.Term1;
            }
            if (nTermNumber == 2)
            {
                return reaction.Term2;
            }
            DrivingForceTerm term;
            if (!reaction.Adsorption.DrivingForceTerms.TryGetValue(nTermNumber - AdsorptionTermBase, out term))
            {
                term = new DrivingForceTerm();
                reaction.Adsorption.DrivingForceTerms.Add(nTermNumber - AdsorptionTermBase, term);
            }
            return term;
        }

        /// <summary>
        /// Reads a number column that may be empty.
        /// </summary>
        private static double? GetDouble(DataRow row, string strColumn)
        {
            return row[strColumn] is DBNull ? (double?)null : Convert.ToDouble(row[strColumn]);
        }

        /// <summary>
        /// Gives the value to store for a number that may be unset.
        /// </summary>
        private static object Value(double? dValue)
        {
            return dValue.HasValue ? (object)dValue.Value : DBNull.Value;
        }

        /// <summary>
        /// Gets the table of the data sets.
        /// </summary>
        private DataTable GetDataSetTable()
        {
            return m_project.ProjectStore.GetTable(DataSetTable,
                new DataColumn("ID", typeof(long)), new DataColumn("Name", typeof(string)), new DataColumn("Type", typeof(string)),
                new DataColumn("Comment", typeof(string)));
        }

        /// <summary>
        /// Gets the table of the reactions.
        /// </summary>
        private DataTable GetReactionTable()
        {
            return m_project.ProjectStore.GetTable(ReactionTable,
                new DataColumn("ReactionID", typeof(long)), new DataColumn("DataSetID", typeof(long)), new DataColumn("SequenceNumber", typeof(int)),
                new DataColumn("ReactionName", typeof(string)), new DataColumn("KeyComponentID", typeof(long)), new DataColumn("Conversion", typeof(double)),
                new DataColumn("HeatOfReaction", typeof(double)), new DataColumn("HeatOfReactionUOM", typeof(string)), new DataColumn("Comment", typeof(string)),
                new DataColumn("Tolerance", typeof(double)), new DataColumn("PreExponentConstant", typeof(double)),
                new DataColumn("TemperatureExponent", typeof(double)), new DataColumn("ActivationEnergy", typeof(double)),
                new DataColumn("ActivationEnergyUOM", typeof(string)), new DataColumn("ReferenceTemperature", typeof(double)),
                new DataColumn("ReferenceTemperatureUOM", typeof(string)), new DataColumn("ConcentrationBasis", typeof(string)),
                new DataColumn("AdsorptionPower", typeof(double)), new DataColumn("AdsorptionTerms", typeof(long)));
        }

        /// <summary>
        /// Gets the table of the reactants and products.
        /// </summary>
        private DataTable GetElementTable()
        {
            return m_project.ProjectStore.GetTable(ElementTable,
                new DataColumn("CoefficientID", typeof(long)), new DataColumn("ReactionID", typeof(long)), new DataColumn("IsReactant", typeof(bool)),
                new DataColumn("MaterialID", typeof(long)), new DataColumn("Coefficient", typeof(double)), new DataColumn("Phase", typeof(string)),
                new DataColumn("KineticExponent", typeof(double)), new DataColumn("SequenceNumber", typeof(int)));
        }

        /// <summary>
        /// Gets the table of the term coefficients.
        /// </summary>
        private DataTable GetTermTable()
        {
            return m_project.ProjectStore.GetTable(TermTable,
                new DataColumn("ReactionID", typeof(long)), new DataColumn("TermNumber", typeof(int)), new DataColumn("A", typeof(double)),
                new DataColumn("B", typeof(double)), new DataColumn("C", typeof(double)), new DataColumn("D", typeof(double)));
        }

        /// <summary>
        /// Gets the table of the term exponents.
        /// </summary>
        private DataTable GetExponentTable()
        {
            return m_project.ProjectStore.GetTable(ExponentTable,
                new DataColumn("ReactionID", typeof(long)), new DataColumn("TermNumber", typeof(int)), new DataColumn("CoefficientID", typeof(long)),
                new DataColumn("IsReactant", typeof(bool)), new DataColumn("Exponent", typeof(double)));
        }
    }
}
