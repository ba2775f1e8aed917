using System.Collections.Generic;
using ABPDUnmanagedInterface;
using BelneLia.BatchPlus.ApplicationABPD;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The reaction data sets of a project, kept in its project store.
    /// </summary>
    public partial class ReactionSetManager
    {
        /// <summary>
        /// The kinds of item that get ids from the manager.
        /// </summary>
        public enum IDType
        {
            /// <summary>A reaction data set.</summary>
            REACTION_DATASET,

            /// <summary>A reaction.</summary>
            REACTION,

            /// <summary>An element (reactant or product) of a reaction.</summary>
            elementID,
        }

        /// <summary>
        /// The project of the reactions.
        /// </summary>
        private readonly ApplicationABPD.Project m_project;

        /// <summary>
        /// The data sets, by id, as last read or submitted.
        /// </summary>
        private readonly Dictionary<long, ReactionDataSet> m_dicDataSets = new Dictionary<long, ReactionDataSet>();

        /// <summary>
        /// Whether the data sets were read from the store.
        /// </summary>
        private bool m_bLoaded;

        /// <summary>
        /// Creates the reaction manager of a project.
        /// </summary>
        /// <param name="project">The project.</param>
        public ReactionSetManager(ApplicationABPD.Project project)
        {
            m_project = project;
        }

        /// <summary>
        /// Gets the project of the reactions.
        /// </summary>
        public ApplicationABPD.Project Project
        {
            get
            {
                return m_project;
            }
        }

        /// <summary>
        /// Gets the data sets of the project, by id, reading them on first use.
        /// </summary>
        public Dictionary<long, ReactionDataSet> AllReactionDataSet
        {
            get
            {
                ReLoadAllReactionDataSet(false);
                return m_dicDataSets;
            }
        }

        /// <summary>
        /// Reads the data sets from the project store, dropping changes not submitted.
        /// </summary>
        /// <param name="bForce">True to read them even when they were read before.</param>
        public void ReLoadAllReactionDataSet(bool bForce)
        {
            if (m_bLoaded && !bForce)
            {
                return;
            }
            m_bLoaded = true;
            m_dicDataSets.Clear();
            foreach (ReactionDataSet dataSet in ReadDataSets())
            {
                m_dicDataSets[dataSet.ID] = dataSet;
            }
        }

        /// <summary>
        /// Gets a new id.
        /// </summary>
        /// <param name="lID">Set to the id.</param>
        /// <param name="type">The kind of item; a data set id is also checked against the ids of the sets held.</param>
        /// <returns>True when an id was made.</returns>
        public bool GetUniqueID(out long lID, IDType type)
        {
            lID = UniqueID.GetGloballyUniqueID();
            while (type == IDType.REACTION_DATASET && m_dicDataSets.ContainsKey(lID))
            {
                lID = UniqueID.GetGloballyUniqueID();
            }
            return lID > 0;
        }

        /// <summary>
        /// Adds a new reaction at the end of a data set, named "Reaction n" with the first n
        /// that no reaction of the set has.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <returns>The reaction.</returns>
        public Reaction AddNewReaction(ReactionDataSet dataSet)
        {
            long lID;
            GetUniqueID(out lID, IDType.REACTION);
            Reaction reaction = new Reaction(lID);
            reaction.SequenceNumber = dataSet.Reactions.Count + 1;
            List<string> lstNames = new List<string>();
            foreach (Reaction held in dataSet.Reactions.Values)
            {
                lstNames.Add(held.ReactionName);
            }
            int n = 1;
            while (lstNames.Contains("Reaction " + n.ToString()))
            {
                n++;
            }
            reaction.ReactionName = "Reaction " + n.ToString();
            dataSet.Reactions.Add(reaction.ReactionID, reaction);
            return reaction;
        }

        /// <summary>
        /// Checks whether another data set has a name, without regard to case.
        /// </summary>
        /// <param name="strName">The name.</param>
        /// <param name="exclude">The data set that may keep the name; null for none.</param>
        /// <returns>True when another data set has the name.</returns>
        public bool IsReactionDataSetNamDuplicated(string strName, ReactionDataSet exclude)
        {
            foreach (ReactionDataSet dataSet in AllReactionDataSet.Values)
            {
                if ((exclude == null || dataSet.ID != exclude.ID) && string.Compare(dataSet.Name, strName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes new data sets to the project store.
        /// </summary>
        /// <param name="aDataSets">The data sets.</param>
        public void InsertReactionDataSet(ReactionDataSet[] aDataSets)
        {
            UpdateReactionDataSet(aDataSets);
        }

        /// <summary>
        /// Writes data sets to the project store, replacing what it held of them, and holds them
        /// as the project's sets. A component that the reactions use and that is not yet in the
        /// material store (one made to fix a mass balance) is written there first.
        /// </summary>
        /// <param name="aDataSets">The data sets.</param>
        public void UpdateReactionDataSet(ReactionDataSet[] aDataSets)
        {
            ReLoadAllReactionDataSet(false);
            bool bNewComponent = false;
            foreach (ReactionDataSet dataSet in aDataSets)
            {
                foreach (Reaction reaction in dataSet.Reactions.Values)
                {
                    foreach (ReactElement element in reaction.AllElements())
                    {
                        bNewComponent = bNewComponent || (element.Component != null && element.Component.MaterialStatus == PersistenceStatus.New);
                    }
                }
            }
            if (bNewComponent)
            {
                m_project.MaterialManager.UpdateDBData();
            }
            foreach (ReactionDataSet dataSet in aDataSets)
            {
                RemoveRows(dataSet.ID);
                WriteRows(dataSet);
                m_dicDataSets[dataSet.ID] = dataSet;
            }
            m_project.ProjectStore.Submit();
        }

        /// <summary>
        /// Removes data sets and their reactions from the project store.
        /// </summary>
        /// <param name="aDataSets">The data sets.</param>
        public void DeleteReactionDataSet(ReactionDataSet[] aDataSets)
        {
            ReLoadAllReactionDataSet(false);
            foreach (ReactionDataSet dataSet in aDataSets)
            {
                RemoveRows(dataSet.ID);
                m_dicDataSets.Remove(dataSet.ID);
            }
            m_project.ProjectStore.Submit();
        }

        /// <summary>
        /// Asks the host program whether an operation of the project uses a data set.
        /// </summary>
        /// <param name="lID">The id of the data set.</param>
        /// <param name="strName">Its name.</param>
        /// <param name="strMessage">Set to the message for the user when it is in use, else empty.</param>
        /// <returns>True when the data set is in use.</returns>
        public bool ReactionDataSetInProject(long lID, string strName, out string strMessage)
        {
            strMessage = string.Empty;
            IABPDUnmanagedCallBack host = ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack;
            if (host == null || !host.ReactionDataSetInProject(lID, strName, ref strMessage))
            {
                return false;
            }
            if (string.IsNullOrEmpty(strMessage))
            {
                strMessage = "The reaction data set \"" + strName + "\" is used in the process and cannot be deleted.";
            }
            return true;
        }

        /// <summary>
        /// Tells the host program that a data set was renamed.
        /// </summary>
        /// <param name="lID">The id of the data set.</param>
        /// <param name="strNewName">Its new name.</param>
        public void RenameReactionDataSetInProject(long lID, string strNewName)
        {
            if (ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyRenameReactionDataSetInProject(lID, strNewName);
            }
        }

        /// <summary>
        /// Tells the host program that the reactions of data sets changed.
        /// </summary>
        /// <param name="alIDs">The ids of the data sets.</param>
        public void ReactionModifiedInProject(long[] alIDs)
        {
            if (ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack != null)
            {
                foreach (long lID in alIDs)
                {
                    ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack.NotifyReactionDataSetModifiedInProject(lID);
                }
            }
        }

        /// <summary>
        /// Points the elements and the key component of a reaction at the project's current
        /// pure components of the same ids; elements whose component is no longer in the project
        /// are dropped, and so is such a key component.
        /// </summary>
        /// <param name="reaction">The reaction.</param>
        public void RefreshPurecomponent(Reaction reaction)
        {
            foreach (Dictionary<long, ReactElement> dicElements in new Dictionary<long, ReactElement>[] { reaction.Reactants, reaction.Products })
            {
                foreach (ReactElement element in new List<ReactElement>(dicElements.Values))
                {
                    PureComponent component = FindPureComponent(element.MaterialID);
                    if (component == null)
                    {
                        dicElements.Remove(element.CoefficientID);
                    }
                    else
                    {
                        element.Component = component;
                    }
                }
            }
            if (reaction.KeyComponent != null)
            {
                reaction.KeyComponent = FindPureComponent(reaction.KeyComponent.MaterialID);
            }
        }

        /// <summary>
        /// Gives a reaction and its elements new ids, keeping the exponents of its rate-law terms
        /// with their elements.
        /// </summary>
        /// <param name="reaction">The reaction.</param>
        /// <returns>True when every id was made.</returns>
        public bool RegenerateAllIDForReaction(Reaction reaction)
        {
            long lID;
            if (!GetUniqueID(out lID, IDType.REACTION))
            {
                return false;
            }
            reaction.ReactionID = lID;
            Dictionary<long, long> dicNewIDs = new Dictionary<long, long>();
            foreach (Dictionary<long, ReactElement> dicElements in new Dictionary<long, ReactElement>[] { reaction.Reactants, reaction.Products })
            {
                List<ReactElement> lstElements = new List<ReactElement>(dicElements.Values);
                dicElements.Clear();
                foreach (ReactElement element in lstElements)
                {
                    if (!GetUniqueID(out lID, IDType.elementID))
                    {
                        return false;
                    }
                    dicNewIDs[element.CoefficientID] = lID;
                    element.CoefficientID = lID;
                    dicElements.Add(lID, element);
                }
            }
            foreach (DrivingForceTerm term in reaction.AllTerms())
            {
                RenumberExponents(term.ReactantExponentDictionary, dicNewIDs);
                RenumberExponents(term.ProductExponentDictionary, dicNewIDs);
            }
            return true;
        }

        /// <summary>
        /// Gives a data set, its reactions and their elements new ids.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <returns>True when every id was made.</returns>
        public bool RegenerateAllIDForReactionDataSet(ReactionDataSet dataSet)
        {
            long lID;
            if (!GetUniqueID(out lID, IDType.REACTION_DATASET))
            {
                return false;
            }
            dataSet.ID = lID;
            List<Reaction> lstReactions = new List<Reaction>(dataSet.Reactions.Values);
            dataSet.Reactions.Clear();
            foreach (Reaction reaction in lstReactions)
            {
                if (!RegenerateAllIDForReaction(reaction))
                {
                    return false;
                }
                dataSet.Reactions.Add(reaction.ReactionID, reaction);
            }
            return true;
        }

        /// <summary>
        /// Counts the atoms of the components of elements, each times its coefficient, from the
        /// formulas of the components (atomic numbers and occurrences).
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <returns>The atoms; HasAtom is false when a component has no formula.</returns>
        public AtomicInformation GetAtomicInformation(IEnumerable<ReactElement> elements)
        {
            AtomicInformation information = new AtomicInformation();
            foreach (ReactElement element in elements)
            {
                bool bFound = false;
                for (int i = 0; element.Component != null && i < FormulaAtomCount; i++)
                {
                    MaterialProperty atom = element.Component.GetProperty((long)PropertyID.AN1 + i);
                    MaterialProperty occurrence = element.Component.GetProperty((long)PropertyID.OC1 + i);
                    int nAtomicNumber;
                    double dCount;
                    PeriodicElementData periodicElement;
                    if (atom != null && occurrence != null && int.TryParse(atom.Value, out nAtomicNumber)
                        && double.TryParse(occurrence.Value, out dCount)
                        && PeriodicElementData.Elements.TryGetValue(nAtomicNumber, out periodicElement))
                    {
                        information.AddAtoms(periodicElement.strSymbol, element.Coefficient * dCount);
                        bFound = true;
                    }
                }
                information.HasAtom = information.HasAtom && bFound;
            }
            return information;
        }

        /// <summary>
        /// The number of atom slots of a formula: the properties AN1 and OC1 onward.
        /// </summary>
        private const int FormulaAtomCount = 10;

        /// <summary>
        /// Finds a pure component of the project.
        /// </summary>
        /// <param name="lMaterialID">The id of the component.</param>
        /// <returns>The component, or null when the project has no pure component of that id.</returns>
        private PureComponent FindPureComponent(long lMaterialID)
        {
            MaterialBase material;
            m_project.MaterialManager.Materials.TryGetValue(lMaterialID, out material);
            PureComponent component = material as PureComponent;
            return component == null || component.MaterialStatus == PersistenceStatus.Deleted ? null : component;
        }

        /// <summary>
        /// Moves the exponents of a term to the new ids of their elements.
        /// </summary>
        /// <param name="dicExponents">The exponents, by element id.</param>
        /// <param name="dicNewIDs">The new id of each element, by its old id.</param>
        private static void RenumberExponents(Dictionary<long, DrivingForceExponent> dicExponents, Dictionary<long, long> dicNewIDs)
        {
            List<DrivingForceExponent> lstExponents = new List<DrivingForceExponent>(dicExponents.Values);
            dicExponents.Clear();
            foreach (DrivingForceExponent exponent in lstExponents)
            {
                long lNewID;
                if (dicNewIDs.TryGetValue(exponent.CoefficientID, out lNewID))
                {
                    exponent.CoefficientID = lNewID;
                    if (exponent.ReactElement != null)
                    {
                        exponent.ReactElement.CoefficientID = lNewID;
                    }
                    dicExponents[lNewID] = exponent;
                }
            }
        }
    }
}
