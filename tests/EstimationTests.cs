/*
 * Checks the pure-component property estimation against the material model. It covers the sort
 * orders used for structure-group rows, the atom table that the formula code walks, a round trip
 * of estimation data through a project's store, and the conversion of an estimated result into the
 * unit that a component's property already uses. The store-backed tests each open a project in a
 * new temporary folder. The round trip closes and reopens that project before asserting, so the
 * values checked are the ones read back from the store rather than the objects held in memory.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ABPDUnmanagedInterface;
using BelneLia.BatchPlus.ApplicationABPD;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;
using Xunit;

namespace BelneLia.BatchPlus.ResourceDialogs.Tests
{
    /// <summary>
    /// The property estimation of a pure component: the order of the structure rows, the
    /// structure kept with the component, and an estimated result taken into the component.
    /// </summary>
    public class EstimationTests
    {
        [Fact]
        public void StructureGroupsSortByMethodWithNullsFirst()
        {
            // The lower-case "benson" is deliberate: an ordinal comparison would put "Joback"
            // first ('J' is 74, 'b' is 98), so the expected order below shows that
            // MethodListComparer does not compare ordinally.
            EstStructureGroupsData joback = new EstStructureGroupsData { Method = "Joback Method" };
            EstStructureGroupsData benson = new EstStructureGroupsData { Method = "benson Method" };
            // Two nulls are mixed in so the comparer has to handle a null on either side and null
            // against null.
            List<EstStructureGroupsData> lstGroups = new List<EstStructureGroupsData> { joback, null, benson, null };
            lstGroups.Sort(new MethodListComparer());
            // Both nulls come first and keep no fixed place relative to each other; only the order
            // of the named groups after them is checked.
            Assert.Equal(new EstStructureGroupsData[] { null, null, benson, joback }, lstGroups);

            List<FunctionGridItem> lstItems = new List<FunctionGridItem>
            {
                new FunctionGridItem("Joback Method", "2    -CH2-", 1),
                null,
                new FunctionGridItem("Joback Method", "1    -CH3", 2),
                new FunctionGridItem("Benson Method", "9    >C<", 1),
            };
            // Within "Joback Method" the rows end up ordered by function name text: "1    -CH3" is
            // built with 2 and "2    -CH2-" with 1, so the third constructor argument does not
            // decide the order.
            lstItems.Sort(FunctionGridItem.CompareFunctionGridItemByMethodName);
            Assert.Null(lstItems[0]);
            Assert.Equal("Benson Method", lstItems[1].MethodName);
            Assert.Equal("1    -CH3", lstItems[2].Functionname);
            Assert.Equal("2    -CH2-", lstItems[3].Functionname);
        }

        [Fact]
        public void FormulaAtomListHoldsTheElementsTheDialogWalks()
        {
            // SortFormula, Calculate Bonds and GetAtomNo walk the first 107 entries.
            SortedSet<int> setNumbers = new SortedSet<int>();
            // Only the first 107 entries are read, the same span that the dialog's formula code
            // walks.
            for (int i = 0; i < 107; i++)
            {
                setNumbers.Add(EstimateConstant.PPATOMLIST2[i].AtomicNumber);
            }
            // A set drops duplicates, so a count of 107 proves that the 107 atomic numbers are all
            // different, and the maximum shows that none is above 107.
            Assert.Equal(107, setNumbers.Count);
            Assert.Equal(107, setNumbers.Max);
            // The table opens with C, H and then Ac, so it is not in atomic-number order; an entry
            // has to be found by its symbol or its AtomicNumber, not by position.
            Assert.Equal(new[] { "C", "H", "Ac" }, new[] { EstimateConstant.PPATOMLIST2[0].Atom, EstimateConstant.PPATOMLIST2[1].Atom, EstimateConstant.PPATOMLIST2[2].Atom });
        }

        [Fact]
        public void StructureKeptWithTheComponentIsReadBack()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            ABPDProjectNamesLocations locations = new ABPDProjectNamesLocations(strFolder, "Est");
            MaterialManager manager = Project.GetProject(locations).MaterialManager;
            // Loading first fills the estimation dictionaries for this project, and the test then
            // adds its records to them.
            manager.LoadAllEstimateInfo();
            // The same key is used in all four estimation dictionaries and as each record's ID, so
            // they all belong to one component.
            const long lEthanol = 42;

            // What the estimation dialog's ReadData writes for ethanol: C-C-O, C2H6O, MW, TB.
            EstInformationData info = new EstInformationData { ID = lEthanol, Componnet = "Ethanol", MW = 46.07, TB = 78.3, tb_UOM = "C" };
            info.ATOMOArray[0] = "C";
            info.NOATOMArray[0] = 2;
            info.ATOMOArray[1] = "H";
            info.NOATOMArray[1] = 6;
            manager.EstimateInformation.Add(lEthanol, info);
            // Atom 2 (C) bonded to atom 3 (O) by a single bond, the C-O link of C-C-O.
            EstStructureGeneralData bond = new EstStructureGeneralData { ID = lEthanol, BondType = "Single bond" };
            bond.ATOMNUMArray[0] = 2;
            bond.ATOMTYPEArray[0] = "C";
            bond.ATOMNUMArray[1] = 3;
            bond.ATOMTYPEArray[1] = "O";
            manager.EstimateGeneralStructure.Add(lEthanol, new List<EstStructureGeneralData> { bond });
            manager.EstimateGroupStructure.Add(lEthanol, new List<EstStructureGroupsData> { new EstStructureGroupsData { ID = lEthanol, Method = "Joback Method", Group = "20    -OH (alcohol)", Noccur = 1 } });
            EstPropertyData results = new EstPropertyData { ID = lEthanol, History = "done" };
            results.ResultRecords.Add(new EstPropResultTblRecord { Value = "351.45", UOM = "K", Method = "USER", PurePropId = 35 });
            manager.EstimateProperties.Add(lEthanol, results);
            // Writes the records held under this ID in the four dictionaries to the project's
            // store.
            manager.SubmitEstimateData(lEthanol);

            // Closing and reopening makes the assertions below read from the store and not from
            // the objects built above.
            Project.CloseProject(locations);
            manager = Project.GetProject(locations).MaterialManager;
            manager.LoadAllEstimateInfo();
            EstInformationData read = manager.EstimateInformation[lEthanol];
            Assert.Equal(46.07, read.MW);
            Assert.Equal("C", read.tb_UOM);
            Assert.Equal(new string[] { "C", "H" }, new string[] { read.ATOMOArray[0], read.ATOMOArray[1] });
            // The atom counts come back as doubles, while the bond atom numbers below come back as
            // shorts.
            Assert.Equal(6.0, read.NOATOMArray[1]);
            Assert.Equal((short)3, manager.EstimateGeneralStructure[lEthanol][0].ATOMNUMArray[1]);
            Assert.Equal("O", manager.EstimateGeneralStructure[lEthanol][0].ATOMTYPEArray[1]);
            Assert.Equal("20    -OH (alcohol)", manager.EstimateGroupStructure[lEthanol][0].Group);
            // Finds the unit of the result record whose PurePropId is 35, the record that was
            // added with "K".
            Assert.Equal("K", manager.EstimateProperties[lEthanol].FindUOMByPropId(35, 1));
            Assert.Equal("done", manager.EstimateProperties[lEthanol].History);

            // The delete is followed by another close and reopen, so the missing key shows that
            // the removal reached the store.
            manager.DeleteEstimationData(new long[] { lEthanol });
            Project.CloseProject(locations);
            manager = Project.GetProject(locations).MaterialManager;
            manager.LoadAllEstimateInfo();
            Assert.False(manager.EstimateInformation.ContainsKey(lEthanol));
        }

        [Fact]
        public void ImportedResultGoesIntoTheComponentsPropertyInItsUnit()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            MaterialManager manager = Project.GetProject(new ABPDProjectNamesLocations(strFolder, "Imp")).MaterialManager;
            SortedDictionary<string, APEDTransformData> sdTransforms;
            // Fills a name-keyed table that links estimated property names to pure-component
            // property IDs.
            manager.LoadAPEDTrasformTbl(out sdTransforms);

            // The estimated normal boiling point goes into property 35 of the pure-component grid.
            EstPropResultTblRecord rec = new EstPropResultTblRecord { Value = "351.45", UOM = "K" };
            rec.Header.PropName = "TB";
            // "TB" resolves to property 35; an unknown name gives -1 instead of throwing, so a
            // caller has to check for -1 before using the ID as a Properties key.
            rec.PurePropId = APEDTransformData.GetTransformObjByName(rec.Header.PropName, sdTransforms).lPropertyId;
            Assert.Equal(35, rec.PurePropId);
            Assert.Equal(-1, APEDTransformData.GetTransformObjByName("NOSUCH", sdTransforms).lPropertyId);

            PureComponent ethanol = new PureComponent();
            ethanol.Properties.Add(rec.PurePropId, new MaterialProperty { Value = "70", UOM = "C", PropertyStatus = PersistenceStatus.Original });
            // The target unit is the one the component's property already has. Worked through:
            // 351.45 K minus 273.15 gives 78.3 C. The value is parsed with the invariant culture
            // because the result text uses a dot.
            double? dValue = ABPDConversion.ConvertUOM(rec.UOM, double.Parse(rec.Value, CultureInfo.InvariantCulture), ethanol.Properties[rec.PurePropId].UOM);
            // "0.##" keeps at most two decimals, so 78.3 is written as "78.3" in the current
            // culture.
            DialogHelper.UpdatePropertyValue(propertyValue: dValue.Value.ToString("0.##", CultureInfo.CurrentCulture), propertyID: rec.PurePropId, material: ethanol, materialManager: manager);

            // Parsed with the current culture to match how the value was formatted; the old 70 C
            // has been replaced while the unit stays C.
            Assert.Equal(78.3, double.Parse(ethanol.Properties[35].Value, CultureInfo.CurrentCulture), 2);
            Assert.Equal("C", ethanol.Properties[35].UOM);
        }
    }
}
