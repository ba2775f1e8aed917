/*
 * Exercises the reaction data set store end to end: each store test builds a throwaway project in
 * a fresh temporary folder with three components, writes data sets through the ReactionSetManager,
 * then closes and reopens the project so the assertions read from the reopened project. NewProject
 * must run before AddElement, which looks components up by name in the project's material manager.
 * One test replaces the host callback, which is program-wide state, so the class joins a
 * collection that runs without parallelism.
 */
using System.Collections.Generic;
using System.IO;
using ABPDUnmanagedInterface;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// Tests that set the host program's callback, which is shared by the whole program, run
    /// apart from the others.
    /// </summary>
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection
    {
    }

    /// <summary>
    /// Reaction data sets: their order by name, their reactions and rate laws kept in the
    /// project store, renaming, and the refusal to delete a set the process uses.
    /// </summary>
    [Collection("Host")]
    public class ReactionTests
    {
        /// <summary>
        /// Makes a new project with hydrogen, oxygen and water and their molecular weights.
        /// </summary>
        private static ABPDProjectNamesLocations NewProject()
        {
            // A random folder name gives each test its own project, so tests never share a store.
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(strFolder, "Reactions");
            // GetProject is called again with the same locations after CloseProject to read the
            // store back.
            MaterialManager materials = Project.GetProject(locations).MaterialManager;
            foreach (KeyValuePair<string, string> pair in new Dictionary<string, string> { { "Hydrogen", "2.016" }, { "Oxygen", "31.998" }, { "Water", "18.015" } })
            {
                // Both the component and its molecular weight property are marked New before
                // UpdateDBData writes the manager's materials.
                PureComponent component = new PureComponent { MaterialID = UniqueID.GetUniqueMaterialID(), Name = pair.Key, MaterialStatus = PersistenceStatus.New };
                component.Properties.Add(ReactElement.MolecularWeightPropertyID, new MaterialProperty { Value = pair.Value, PropertyStatus = PersistenceStatus.New });
                materials.Materials.Add(component.MaterialID, component);
            }
            // The materials are written before any reaction refers to them; AddElement later finds
            // components by name in this manager.
            materials.UpdateDBData();
            return locations;
        }

        /// <summary>
        /// Adds a data set with a reaction to the project's store.
        /// </summary>
        private static ReactionDataSet InsertDataSet(ReactionSetManager manager, string strName)
        {
            long lID;
            // The assertion stops the test if no data set ID can be issued, before a set is built
            // with that ID.
            Assert.True(manager.GetUniqueID(out lID, ReactionSetManager.IDType.REACTION_DATASET));
            ReactionDataSet dataSet = new ReactionDataSet(lID) { Name = strName };
            // The set is stored with the one reaction that AddNewReaction attaches to it.
            manager.AddNewReaction(dataSet);
            manager.InsertReactionDataSet(new[] { dataSet });
            return dataSet;
        }

        /// <summary>
        /// Adds an element of a component to one side of a reaction.
        /// </summary>
        private static void AddElement(ReactionSetManager manager, Dictionary<long, ReactElement> side, string strComponent, double dCoefficient, double dExponent)
        {
            long lID;
            manager.GetUniqueID(out lID, ReactionSetManager.IDType.elementID);
            // strComponent must be one of the names NewProject added; Find returns null otherwise
            // and reading component.MaterialID on the next line would throw.
            PureComponent component = manager.Project.MaterialManager.PureComponents.Find(c => c.Name == strComponent);
            // SequenceNumber takes the side's current count, so elements are numbered 0, 1, 2 in
            // the order they are added.
            ReactElement element = new ReactElement(lID, component.MaterialID) { Component = component, Coefficient = dCoefficient, KineticExponent = dExponent, SequenceNumber = side.Count };
            side.Add(lID, element);
        }

        /// <summary>
        /// The comparer is expected to put null before any named set and to compare names without
        /// case, so "Hydrolysis" precedes "hydrolysis 2", of which it is a prefix, and "oxidation"
        /// sorts last despite its lowercase first letter.
        /// </summary>
        [Fact]
        public void DataSetsAreListedByNameWithoutRegardToCaseNullFirst()
        {
            List<ReactionDataSet> lstSets = new List<ReactionDataSet>
            {
                new ReactionDataSet(1) { Name = "oxidation" }, null, new ReactionDataSet(2) { Name = "Hydrolysis" },
                new ReactionDataSet(3) { Name = "hydrolysis 2" }, new ReactionDataSet(4) { Name = "Esterification" },
            };
            lstSets.Sort(ReactionDataSetNameComparer.GetSingleton());
            Assert.Null(lstSets[0]);
            // GetRange(1, 4) skips the null at index 0, so ConvertAll never reads Name from null.
            Assert.Equal(new[] { "Esterification", "Hydrolysis", "hydrolysis 2", "oxidation" }, lstSets.GetRange(1, 4).ConvertAll(s => s.Name));
        }

        /// <summary>
        /// Stores a Power Law set with two reactions, the second the reverse of the first, then
        /// reads it from the reopened project and checks kinetics, an exponent, the mass balance
        /// and the text form.
        /// </summary>
        [Fact]
        public void PowerLawDataSetIsReadBackAndWrittenAsText()
        {
            ABPDProjectNamesLocations locations = NewProject();
            ReactionSetManager manager = Project.GetProject(locations).ReactionSetManager;
            long lID;
            manager.GetUniqueID(out lID, ReactionSetManager.IDType.REACTION_DATASET);
            ReactionDataSet dataSet = new ReactionDataSet(lID) { Name = "Combustion", Type = "Power Law" };
            // AddNewReaction creates the reaction inside the data set; the single insert below
            // stores the set with both reactions and their elements.
            Reaction burn = manager.AddNewReaction(dataSet);
            AddElement(manager, burn.Reactants, "Hydrogen", 2, 1);
            // Oxygen gets a kinetic exponent of 0.5, a value checked again after reloading.
            AddElement(manager, burn.Reactants, "Oxygen", 1, 0.5);
            AddElement(manager, burn.Products, "Water", 2, 0);
            burn.Kinetic.PreExponentConstant = 1.5e6;
            burn.Kinetic.ActivationEnergy = 50;
            burn.Kinetic.ActivationEnergyUOM = "kJ/mol";
            burn.Kinetic.TemperatureExponent = 0;
            burn.Kinetic.ConcentrationBasis = "Molarity";
            Reaction split = manager.AddNewReaction(dataSet);
            AddElement(manager, split.Reactants, "Water", 2, 1);
            AddElement(manager, split.Products, "Hydrogen", 2, 0);
            AddElement(manager, split.Products, "Oxygen", 1, 0);
            manager.InsertReactionDataSet(new[] { dataSet });

            // The reads below use a manager from the reopened project, not the one that built the
            // set.
            Project.CloseProject(locations);
            ReactionSetManager read = Project.GetProject(locations).ReactionSetManager;
            read.ReLoadAllReactionDataSet(true);
            ReactionDataSet readSet = read.AllReactionDataSet[lID];
            List<Reaction> lstReactions = readSet.GetSortedReactions();
            // The reactions are expected to carry generated names in the order they were added.
            Assert.Equal(new[] { "Reaction 1", "Reaction 2" }, lstReactions.ConvertAll(r => r.ReactionName));
            Reaction readBurn = lstReactions[0];
            Assert.Equal(50, readBurn.Kinetic.ActivationEnergy);
            Assert.Equal("kJ/mol", readBurn.Kinetic.ActivationEnergyUOM);
            Assert.Equal(0.5, new List<ReactElement>(readBurn.Reactants.Values).Find(e => e.Component.Name == "Oxygen").KineticExponent);
            // With NewProject's weights both sides come to the same mass, compared to six decimal
            // places: reactants 2 × 2.016 + 1 × 31.998 = 36.03, products 2 × 18.015 = 36.03.
            Assert.Equal(ReactElement.CaculateTotalAmount(readBurn.Reactants.Values), ReactElement.CaculateTotalAmount(readBurn.Products.Values), 6);

            // The type passed selects the Power Law layout, whose text includes the activation
            // energy with its unit.
            string strText = readSet.GetReactionText("Power Law");
            // Coefficients are written before component names with the arrow between the sides;
            // the second check shows the reverse reaction is listed as well.
            Assert.Contains("2 Hydrogen + 1 Oxygen --> 2 Water", strText);
            Assert.Contains("2 Water --> 2 Hydrogen + 1 Oxygen", strText);
            Assert.Contains("Activation Energy: 50 kJ/mol", strText);
        }

        /// <summary>
        /// The expected text has K0 in the first placeholder and nothing where the second stands,
        /// so GetFormattedString is expected not to throw when the pattern has more placeholders
        /// than arguments.
        /// </summary>
        [Fact]
        public void KineticMessageFillsAPlaceholderWithoutArgumentWithEmptyText()
        {
            // The kinetic dialog formats KineticEnterValue ({0} and {1}) with the box's name alone.
            CultureHelper helper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(ResourceKey).Assembly);
            Assert.Equal("Please enter value for K0, where K(Tr)=K0*EXP(E/R*(1/Tr-1/T))", helper.GetFormattedString("KineticEnterValue", "K0"));
        }

        /// <summary>
        /// Renames in two steps, updating the stored set and then telling the project, and checks
        /// duplicate detection against the reopened store.
        /// </summary>
        [Fact]
        public void RenamedDataSetIsFoundUnderItsNewName()
        {
            ABPDProjectNamesLocations locations = NewProject();
            ReactionSetManager manager = Project.GetProject(locations).ReactionSetManager;
            ReactionDataSet dataSet = InsertDataSet(manager, "Set A");
            dataSet.Name = "Set B";
            manager.UpdateReactionDataSet(new[] { dataSet });
            manager.RenameReactionDataSetInProject(dataSet.ID, dataSet.Name);

            Project.CloseProject(locations);
            ReactionSetManager read = Project.GetProject(locations).ReactionSetManager;
            read.ReLoadAllReactionDataSet(true);
            // The duplicate check ignores case: "set b" matches the stored "Set B".
            Assert.True(read.IsReactionDataSetNamDuplicated("set b", null));
            // After reloading, the old name no longer matches any set.
            Assert.False(read.IsReactionDataSetNamDuplicated("Set A", null));
            // The second argument excludes that set from the check, so a set does not count as a
            // duplicate of its own name.
            Assert.False(read.IsReactionDataSetNamDuplicated("Set B", read.AllReactionDataSet[dataSet.ID]));
            Assert.Equal("Set B", read.AllReactionDataSet[dataSet.ID].Name);
        }

        /// <summary>
        /// Sets a host that reports only the Used set as in use, asks the manager about both sets,
        /// then deletes the free one and checks after reopening that only it is gone.
        /// </summary>
        [Fact]
        public void DataSetThatTheProcessUsesIsNotDeleted()
        {
            ABPDProjectNamesLocations locations = NewProject();
            ReactionSetManager manager = Project.GetProject(locations).ReactionSetManager;
            ReactionDataSet used = InsertDataSet(manager, "Used");
            ReactionDataSet free = InsertDataSet(manager, "Free");
            string strMessage;
            // The callback is program-wide, which is why the class is in the Host collection; the
            // finally block clears it even when an assertion fails, so later tests see no host.
            ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack = new HostUsingDataSet(used.ID);
            try
            {
                Assert.True(manager.ReactionDataSetInProject(used.ID, used.Name, out strMessage));
                // The message comes from HostUsingDataSet and names the batch.
                Assert.Contains("Batch 1", strMessage);
                // For the free set the host returns false and leaves the message unchanged.
                Assert.False(manager.ReactionDataSetInProject(free.ID, free.Name, out strMessage));
            }
            finally
            {
                ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack = null;
            }
            // Deletion runs after the callback is cleared.
            manager.DeleteReactionDataSet(new[] { free });

            Project.CloseProject(locations);
            ReactionSetManager read = Project.GetProject(locations).ReactionSetManager;
            read.ReLoadAllReactionDataSet(true);
            // The used set survives the reload and the deleted one is absent.
            Assert.True(read.AllReactionDataSet.ContainsKey(used.ID));
            Assert.False(read.AllReactionDataSet.ContainsKey(free.ID));
        }

        /// <summary>
        /// Builds an LHHW set whose first driving force term holds one exponent per reactant,
        /// removes the oxygen reactant and updates, expecting its exponent entry to go with it both
        /// in memory and in the store.
        /// </summary>
        [Fact]
        public void ExponentOfARemovedReactantIsDroppedWithItsElement()
        {
            ABPDProjectNamesLocations locations = NewProject();
            ReactionSetManager manager = Project.GetProject(locations).ReactionSetManager;
            long lID;
            manager.GetUniqueID(out lID, ReactionSetManager.IDType.REACTION_DATASET);
            ReactionDataSet dataSet = new ReactionDataSet(lID) { Name = "Surface", Type = "LHHW" };
            Reaction reaction = manager.AddNewReaction(dataSet);
            AddElement(manager, reaction.Reactants, "Hydrogen", 2, 0);
            AddElement(manager, reaction.Reactants, "Oxygen", 1, 0);
            foreach (ReactElement element in reaction.Reactants.Values)
            {
                // Each exponent is keyed by its element's CoefficientID and holds the result of
                // Clone rather than the element itself.
                reaction.Term1.ReactantExponentDictionary.Add(element.CoefficientID, new DrivingForceExponent(element.CoefficientID) { Exponent = 1, ReactElement = element.Clone() });
            }
            manager.InsertReactionDataSet(new[] { dataSet });
            ReactElement oxygen = new List<ReactElement>(reaction.Reactants.Values).Find(e => e.Component.Name == "Oxygen");
            // Only the reactant is removed; the term's dictionary is not touched here, so the
            // single entry checked below must come from UpdateReactionDataSet.
            reaction.Reactants.Remove(oxygen.CoefficientID);
            manager.UpdateReactionDataSet(new[] { dataSet });

            // Checked before closing, so the in-memory term is expected to be pruned as well as
            // the stored one.
            Assert.Single(reaction.Term1.ReactantExponentDictionary);
            Project.CloseProject(locations);
            ReactionSetManager read = Project.GetProject(locations).ReactionSetManager;
            read.ReLoadAllReactionDataSet(true);
            DrivingForceTerm term = read.AllReactionDataSet[lID].GetSortedReactions()[0].Term1;
            // The one remaining exponent belongs to hydrogen.
            Assert.Equal("Hydrogen", Assert.Single(term.ReactantExponentDictionary.Values).ReactElement.Component.Name);
        }

        /// <summary>
        /// A host program whose process uses one reaction data set.
        /// </summary>
        private class HostUsingDataSet : IABPDUnmanagedCallBack
        {
            /// <summary>
            /// ID of the only data set this host reports as used.
            /// </summary>
            private readonly long m_lUsedID;

            public HostUsingDataSet(long lUsedID)
            {
                m_lUsedID = lUsedID;
            }

            /// <summary>
            /// Returns true for the used ID and writes a message naming the set; for any other ID
            /// it returns false and leaves strMessage as passed in.
            /// </summary>
            public bool ReactionDataSetInProject(long lReactionDataSetID, string strName, ref string strMessage)
            {
                strMessage = lReactionDataSetID == m_lUsedID ? strName + " is used by the operation React of Batch 1." : strMessage;
                return lReactionDataSetID == m_lUsedID;
            }

            /// <summary>
            /// The remaining members do nothing, return false or hand back their input, so only the
            /// data set check above affects the tests.
            /// </summary>
            public void NotifyRenameReactionDataSetInProject(long lReactionDataSetID, string strNewName) { }
            public void NotifyReactionDataSetModifiedInProject(long lReactionDataSetID) { }
            public void NotifyProjectChange() { }
            public bool MaterialInProject(long lMaterialID, string strName, ref string strMessage) { return false; }
            public bool MixtureInProject(long lMaterialID, string strName, ref string strMessage) { return false; }
            public bool CellInProject(long lMaterialID, string strName, ref string strMessage) { return false; }
            public bool EquipmentInProject(long lEquipmentID, string strName, ref string strMessage) { return false; }
            public void NotifyRenameComponentInProject(long lMaterialID, string strNewName) { }
            public void NotifyRenameMixtureInProject(long lMaterialID, string strNewName) { }
            public void NotifyRenameCellInProject(long lMaterialID, string strNewName) { }
            public void NotifyRenameUtilityInProject(long lMaterialID, string strNewName) { }
            public void NotifyRenameEquipmentInProject(long lEquipmentID, string strNewName) { }
            /// <summary>
            /// Returns the value unconverted, whatever the unit.
            /// </summary>
            public double ConversionUserToInternal(string strUOM, double dValue, double dMolecularWeight, double dDensity) { return dValue; }
            public string GetBPUnit(string strEstimationUnit) { return strEstimationUnit; }
            public bool GetMaterialOrEquipmentFileFromBpzFile(int nKind, string strFolder, string strName, ref string strExtractedFile) { return false; }
            public void GetMoleculeHostWindow(string strName) { }
            public bool LoadMoleculeHostWindowFilename(string strName, string strFileName) { return false; }
            public bool LoadMoleculeHostWindowCompressedString(string strName, string strCompressed) { return false; }
        }
    }
}
