/*
 * Holds static lookup tables and two small data classes. BatchEquipmentClass and ConEquipmentClass
 * each pair a list key with a display name, and UOM does the same for unit-of-measure keys.
 * NonTransID and SecondryEquipmentID are plain ID sets, and EquipmentPropertyUnitLst is a catalog
 * of property ID, category and name. PropertyData is a mutable record for one property, with Reset
 * to restore its defaults and Clone to copy it with its own choice list. Nothing here reads one
 * table from another, so lookups, ordering and matching against the MAX_ constants all fall to
 * calling code, and every static table is shared state for the whole process.
 */
using System;

using System.Collections.Generic;




using System.Collections.Generic;



namespace BelneLia.BatchPlus.ResourceDialogs

{
    /// <summary>
    /// Has no instance state: every constant, table and nested class is static or a type member, so
    /// callers use it as EquipmentClassDlgEtc.UOM or EquipmentClassDlgEtc.PropertyData without
    /// making an instance.
    /// </summary>
    public class EquipmentClassDlgEtc
    {

        #region Constants //and static fields as well as nested classes
        /// <summary>
        /// Equals the number of entries in BatchEquipmentClass (26). These are public const values,
        /// so C# copies them into any other assembly that uses them at compile time; changing one
        /// here does not reach such an assembly until it is rebuilt.
        /// </summary>
        public const int MAX_BATCH_CLASS = 26;
        /// <summary>
        /// Equals the number of entries in ConEquipmentClass (32, counting the two emission-control
        /// entries at its end). If an entry is added to or removed from that array, the two no
        /// longer match unless this value changes as well.
        /// </summary>
        public const int MAX_CON_CLASS = 32;
        /// <summary>
        /// Equals the number of entries in UOM (64). Code that sizes a buffer or bounds a loop with
        /// this value instead of UOM.Length depends on the two staying equal.
        /// </summary>
        public const int MAX_UOM = 64;
        public const int MAX_MAT_UOM = 17;
        /// <summary>
        /// Equals the number of IDs in NonTransID (28, counting all six of 150 to 155).
        /// </summary>
        public const int MAX_NON_TRANSFER = 28;
        /// <summary>
        /// Equals the number of IDs in SecondryEquipmentID (12).
        /// </summary>
        public const int MAX_SEC_EQ = 12;
        public const int MAX_PROP = 250;
        public const int MAX_UNIT = 386;


        /// <summary>
        /// Each pair is (list key, display text), for example index 0 is "CellCultureList" shown as
        /// "Bio Reactor". Keys run alphabetically up to "TestList", then "CIPSkidList" and the two
        /// emission-control entries follow, so array order is not sorted order. The last two keys
        /// also appear in ConEquipmentClass, so merging both arrays into one Dictionary by key
        /// would throw on the duplicate. Static readonly fixes only the array reference: any code
        /// can still overwrite a slot, and that change is seen everywhere.
        /// </summary>
        public static readonly KeyValuePair<string, string>[] BatchEquipmentClass = {
            new KeyValuePair<string, string>("CellCultureList", "Bio Reactor"), new KeyValuePair<string, string>("CentrifugeList", "Centrifuge"), new KeyValuePair<string, string>("ChromatographyList", "Chromatography"), new KeyValuePair<string, string>("CoaterList", "Coater"),
            new KeyValuePair<string, string>("CoilList", "Heating Coil"), new KeyValuePair<string, string>("ColumnList", "Column"), new KeyValuePair<string, string>("CondenserList", "Condenser"), new KeyValuePair<string, string>("DepthFilterList", "Depth Filter"),
            new KeyValuePair<string, string>("DryerFluidBedList", "Fluid Bed Dryer"), new KeyValuePair<string, string>("DryerList", "Dryer"), new KeyValuePair<string, string>("ExtrudeList", "Extruder"), new KeyValuePair<string, string>("FilterDryerList", "Filter Dryer"),
            new KeyValuePair<string, string>("FilterList", "Filter"), new KeyValuePair<string, string>("FreezeDryList", "Freeze Dryer"), new KeyValuePair<string, string>("HeaderList", "Piping Header"), new KeyValuePair<string, string>("HeatingDeviceList", "Heating Device"),
            new KeyValuePair<string, string>("HighShearGranulateList", "High Shear Granulator"), new KeyValuePair<string, string>("MembraneList", "Membrane"), new KeyValuePair<string, string>("MillList", "Mill"), new KeyValuePair<string, string>("ReactorList", "Reactor"),
            new KeyValuePair<string, string>("ScreenList", "Screen"), new KeyValuePair<string, string>("ScrubberList", "Scrubber"), new KeyValuePair<string, string>("TestList", "Tester"), new KeyValuePair<string, string>("CIPSkidList", "CIP Skid"),
            new KeyValuePair<string, string>("VaporEmissionControlList", "Vapor Emission Percent Control Device"), new KeyValuePair<string, string>("FlashEmissionControlList", "Vapor Emission Flash Control Device")};

        /// <summary>
        /// Same (list key, display text) layout as BatchEquipmentClass, 32 entries. The first 30
        /// are alphabetical by key, from "AgitatorList" to "TabletToolList". The final two,
        /// "VaporEmissionControlList" and "FlashEmissionControlList", have the same keys and
        /// display texts as the last two batch entries, so a key alone does not tell which of the
        /// two arrays it came from.
        /// </summary>
        public static readonly KeyValuePair<string, string>[] ConEquipmentClass = {
            new KeyValuePair<string, string>("AgitatorList", "Agitator"), new KeyValuePair<string, string>("AirCapList", "Air Cap"), new KeyValuePair<string, string>("AirDistributionList", "Air Distributor"), new KeyValuePair<string, string>("BeadMillList", "Bead Mill"),
            new KeyValuePair<string, string>("ClassifyList", "Classifier"), new KeyValuePair<string, string>("CompressorList", "Compressor"), new KeyValuePair<string, string>("ContinuousColumnList", "Continuous Column"), new KeyValuePair<string, string>("ContinuousCrystallizerList", "Continuous Crystallizer"),
            new KeyValuePair<string, string>("ContinuousDecanterList", "Continuous Decanter"), new KeyValuePair<string, string>("ContinuousDryerList", "Continuous Dryer"), new KeyValuePair<string, string>("ContinuousExtractorList", "Continuous Extractor"), new KeyValuePair<string, string>("ContinuousFermenterList", "Continuous Fermenter"),
            new KeyValuePair<string, string>("ContinuousFilterList", "Continuous Filter"), new KeyValuePair<string, string>("ContinuousReactorList", "Continuous Reactor"), new KeyValuePair<string, string>("EncapsulatorList", "Encapsulator"), new KeyValuePair<string, string>("FillList", "Filling Machine"),
            new KeyValuePair<string, string>("FilterSockList", "Filter Socks"), new KeyValuePair<string, string>("GranulateList", "Granulator"), new KeyValuePair<string, string>("HeatExchangerList", "Heat Exchanger"), new KeyValuePair<string, string>("HomogenizerList", "Homogenizer"),
            new KeyValuePair<string, string>("InLineMixerList", "In-Line Mixer"), new KeyValuePair<string, string>("MillScreenList", "Screen - Used in Mill"), new KeyValuePair<string, string>("NozzleList", "Nozzle"), new KeyValuePair<string, string>("PulverizeList", "Pulverizer"),
            new KeyValuePair<string, string>("PumpList", "Pump"), new KeyValuePair<string, string>("RollerCompactorList", "Roller Compactor"), new KeyValuePair<string, string>("SolidTransportEquipmentList", "Solid Transportation Equipment"), new KeyValuePair<string, string>("SterilizerList", "Sterilizer"),
            new KeyValuePair<string, string>("TabletList", "Tableting Machine"), new KeyValuePair<string, string>("TabletToolList", "Tools Used in Tableting Machine"),
            new KeyValuePair<string, string>("VaporEmissionControlList", "Vapor Emission Percent Control Device"), new KeyValuePair<string, string>("FlashEmissionControlList", "Vapor Emission Flash Control Device")
        };

        /// <summary>
        /// Pairs a unit key with its display text. Most display texts are the key split into words
        /// ("MassFlowRate" becomes "Mass Flow Rate"), but not all: "AmtAndPct" shows as "Amount And
        /// Percent", "VolumeFlowRate" as "Volumetric Flow Rate", and "LiquidUtilityFlowRate" as
        /// "Utility Flow Rate - Liquid Service". The key "Flow Rate" itself contains a space. So
        /// display text cannot be derived from a key by rule; it has to be looked up here. Keys are
        /// unique within this array.
        /// </summary>
        public static readonly KeyValuePair<string, string>[] UOM =
        {
            new KeyValuePair<string, string>("Acceleration", "Acceleration"), new KeyValuePair<string, string>("AirEmissionFlowRate", "Air Emission Flow Rate"), new KeyValuePair<string, string>("Amount", "Amount"), new KeyValuePair<string, string>("AmtAndPct", "Amount And Percent"),
            new KeyValuePair<string, string>("Angle", "Angle"), new KeyValuePair<string, string>("Area", "Area"), new KeyValuePair<string, string>("AreaPerMass", "Area Per Mass"), new KeyValuePair<string, string>("Capacity", "Capacity"),
            new KeyValuePair<string, string>("ColumnRate", "Column Rate"), new KeyValuePair<string, string>("ColumnVolume", "Column Volume"), new KeyValuePair<string, string>("Concentration", "Concentration"), new KeyValuePair<string, string>("Currency", "Currency"),
            new KeyValuePair<string, string>("Density", "Density"), new KeyValuePair<string, string>("DisposalCost", "Disposal Cost"), new KeyValuePair<string, string>("DoseSize", "Dose Size"), new KeyValuePair<string, string>("ElectricityCost", "Electricity Cost"),
            new KeyValuePair<string, string>("Energy", "Energy"), new KeyValuePair<string, string>("EnergyRate", "Energy Rate"), new KeyValuePair<string, string>("Enthalpy", "Enthalpy"), new KeyValuePair<string, string>("Entropy", "Entropy"), 
            new KeyValuePair<string, string>("Flow Rate", "Flow Rate"), new KeyValuePair<string, string>("FlowResistance", "Flow Resistance"), new KeyValuePair<string, string>("Force", "Force"), new KeyValuePair<string, string>("Frequency", "Frequency"),
            new KeyValuePair<string, string>("Hardness", "Hardness"), new KeyValuePair<string, string>("HeatCapacity", "Heat Capacity"), new KeyValuePair<string, string>("HeatTransferCoefficient", "Heat Transfer Coefficient"),
            new KeyValuePair<string, string>("InverseLength", "Inverse Length"), new KeyValuePair<string, string>("LaborCost", "Labor Cost"), new KeyValuePair<string, string>("Length", "Length"), new KeyValuePair<string, string>("LiquidUtilityFlowRate", "Utility Flow Rate - Liquid Service"),
            new KeyValuePair<string, string>("Mass", "Mass"), new KeyValuePair<string, string>("MassEnthalpy", "Mass Enthalpy"), new KeyValuePair<string, string>("MassFlowRate", "Mass Flow Rate"), new KeyValuePair<string, string>("MassFluxRate", "Mass Flux Rate"),
            new KeyValuePair<string, string>("MassHeatCapacity", "Mass Heat Capacity"), new KeyValuePair<string, string>("MaterialCost", "Material Cost"), new KeyValuePair<string, string>("MicroLength", "Micro Length"), new KeyValuePair<string, string>("MolarVolume", "Molar Volume"), 
            new KeyValuePair<string, string>("Mole", "Mole"), new KeyValuePair<string, string>("MoleFlowRate", "Mole Flow Rate"), new KeyValuePair<string, string>("OperatingCost", "Operating Cost"), new KeyValuePair<string, string>("ParticleSize", "Particle Size"),
            new KeyValuePair<string, string>("PlanQuantity", "Plan Quantity"), new KeyValuePair<string, string>("Power", "Power"), new KeyValuePair<string, string>("Pressure", "Pressure"), new KeyValuePair<string, string>("PressureRate", "Pressure Rate"), 
            new KeyValuePair<string, string>("RateOfRotation", "Rate Of Rotation"), new KeyValuePair<string, string>("ScaleQuantity", "Scale Quantity"), new KeyValuePair<string, string>("SpecificFlowResistance", "Specific Flow Resistance"), new KeyValuePair<string, string>("StandardVolumetricFlowRate", "Standard Volumetric Flow Rate"),
            new KeyValuePair<string, string>("SurfaceTension", "Surface Tension"), new KeyValuePair<string, string>("Temperature", "Temperature"), new KeyValuePair<string, string>("TemperatureRate", "Temperature Rate"), new KeyValuePair<string, string>("ThermalConductivity", "Thermal Conductivity"), 
            new KeyValuePair<string, string>("Time", "Time"), new KeyValuePair<string, string>("UtilityCost", "Utility Cost"), new KeyValuePair<string, string>("VaporUtilityFlowRate", "Utility Flow Rate - Condensing Service"), new KeyValuePair<string, string>("Velocity", "Velocity"), 
            new KeyValuePair<string, string>("Viscosity", "Viscosity"), new KeyValuePair<string, string>("Volume", "Volume"), new KeyValuePair<string, string>("VolumeFlowRate", "Volumetric Flow Rate"), new KeyValuePair<string, string>("VolumeFluxRate", "Volumetric Flux Rate"), 
            new KeyValuePair<string, string>("VolumePerRevolution", "Volume Per Revolution")
        };

        /// <summary>
        /// 28 equipment IDs held as a set. Order is not strictly ascending: 77 comes before 75.
        /// Array.IndexOf or Contains check every slot and find both. Array.BinarySearch assumes
        /// ascending order and can miss one of them. A number missing from the list, such as 74,
        /// gives -1 from IndexOf and false from Contains.
        /// </summary>
        public static readonly int[] NonTransID =
        {
            3, 11, 12, 13, 38, 39, 40, 41, 42, 43, 44, 69, 70, 72, 73, 77, 75, 80, 82, 134, 150, 151, 152, 153, 154, 155, 160, 178
        };

        /// <summary>
        /// 12 equipment IDs in ascending order with no repeats. Being readonly does not stop code
        /// from writing to individual elements, and any such write changes the set for every user
        /// in the process.
        /// </summary>
        public static readonly int[] SecondryEquipmentID =
        {
            27, 91, 95, 96, 97, 100, 101, 111, 118, 165, 166, 168
        };


        /// <summary>
        /// The catalog of equipment properties, grouped by Category (Angle, Area, ... Number,
        /// Multiple Choice, ... Volume), mostly ordered by name inside each group. IDs are not
        /// unique: 387 names five tank capacities and 397 five pump horsepowers. 262, 372 and 147
        /// each appear under two different categories. Names repeat as well ("Internal Diameter"
        /// has IDs 4 and 375). A first-match search returns the earlier entry: searching for 262
        /// gives "Pattern Air Diameter" (Diameter), not "Volume Flow Range" (Flowrate).
        /// ToDictionary keyed by ID or by Name throws ArgumentException on these repeats.
        /// </summary>
        public static readonly EquipmentPropertyUnit[] EquipmentPropertyUnitLst =
        {
            new EquipmentPropertyUnit(266, "Angle", "Angle From Vertical"), new EquipmentPropertyUnit(37, "Angle", "Blade Angle"), new EquipmentPropertyUnit(204, "Angle", "Cone Angle"), new EquipmentPropertyUnit(277, "Angle", "Cone Angle From Vertical"),
            new EquipmentPropertyUnit(61, "Angle", "Development Angle"), new EquipmentPropertyUnit(144, "Angle", "Half Cone Angle of Disc"), new EquipmentPropertyUnit(250, "Angle", "Hopper Cone Angle From Vertical"), new EquipmentPropertyUnit(361, "Angle", "Pattern Air Angle"),
            new EquipmentPropertyUnit(224, "Angle", "Spray Angle"), new EquipmentPropertyUnit(216, "Area", "Area per Plate"), new EquipmentPropertyUnit(172, "Area", "Area per Tray"), new EquipmentPropertyUnit(129, "Area", "Floorspace"), 
            new EquipmentPropertyUnit(175, "Area", "Fluid Bed Area"), new EquipmentPropertyUnit(106, "Area", "Heated Agitator Area"), new EquipmentPropertyUnit(372, "Area", "Jacket Area"), new EquipmentPropertyUnit(162, "Area", "Membrane Area"), 
            new EquipmentPropertyUnit(12, "Area", "Surface Area"), new EquipmentPropertyUnit(233, "Area", "Total Filter Surface Area"), new EquipmentPropertyUnit(1, "Capacity", "Capacity"), new EquipmentPropertyUnit(171, "Capacity", "Cold Trap Capacity"),
            new EquipmentPropertyUnit(185, "Capacity", "Cooling Capacity"), new EquipmentPropertyUnit(218, "Capacity", "Heat Capacity of the Vessel"), new EquipmentPropertyUnit(199, "Capacity", "Heating Capacity"), new EquipmentPropertyUnit(377, "Capacity", "Maximum Capacity"),
            new EquipmentPropertyUnit(378, "Capacity", "Minimum Capacity"), new EquipmentPropertyUnit(387, "Capacity", "Tank 1 Capacity"), new EquipmentPropertyUnit(387, "Capacity", "Tank 2 Capacity"), new EquipmentPropertyUnit(387, "Capacity", "Tank 3 Capacity"),
            new EquipmentPropertyUnit(387, "Capacity", "Tank 4 Capacity"), new EquipmentPropertyUnit(387, "Capacity", "Tank 5 Capacity"), new EquipmentPropertyUnit(64, "Conductivity", "Lining Conductivity"), new EquipmentPropertyUnit(69, "Conductivity", "Wall Conductivity"),
            new EquipmentPropertyUnit(84, "Cost", "Purchase Cost"), new EquipmentPropertyUnit(66, "Diameter", "Agitator Diameter"), new EquipmentPropertyUnit(360, "Diameter", "Annulus Diameter"),
            new EquipmentPropertyUnit(258, "Diameter", "Annulus Plate Hole Diameter"), new EquipmentPropertyUnit(300, "Diameter", "Average Pore Diameter"), new EquipmentPropertyUnit(80, "Diameter", "Basket Diameter"), new EquipmentPropertyUnit(222, "Diameter", "Blade Diameter"), 
            new EquipmentPropertyUnit(223, "Diameter", "Chopper Diameter"), new EquipmentPropertyUnit(253, "Diameter", "Coating Column Diameter"), new EquipmentPropertyUnit(53, "Diameter", "Coil Diameter"), new EquipmentPropertyUnit(135, "Diameter", "Column Diameter"),
            new EquipmentPropertyUnit(119, "Diameter", "Diameter"), new EquipmentPropertyUnit(202, "Diameter", "Diameter of Inlet"), new EquipmentPropertyUnit(203, "Diameter", "Diameter of Overflow"), new EquipmentPropertyUnit(205, "Diameter", "Diameter of Underflow"),
            new EquipmentPropertyUnit(58, "Diameter", "Dimple Diameter 1"), new EquipmentPropertyUnit(59, "Diameter", "Dimple Diameter 2"), new EquipmentPropertyUnit(231, "Diameter", "Discharge Diameter"), new EquipmentPropertyUnit(267, "Diameter", "Discharge Opening Diameter"),
            new EquipmentPropertyUnit(276, "Diameter", "Discharge Port Diameter"), new EquipmentPropertyUnit(174, "Diameter", "Disk Diameter"), new EquipmentPropertyUnit(113, "Diameter", "External Rotor Diameter"), new EquipmentPropertyUnit(60, "Diameter", "Half-Pipe Size"),
            new EquipmentPropertyUnit(221, "Diameter", "Impeller Diameter"), new EquipmentPropertyUnit(263, "Diameter", "Inlet Diameter"), new EquipmentPropertyUnit(146, "Diameter", "Inner Radius of Bowl"), new EquipmentPropertyUnit(160, "Diameter", "Inner Radius of Chamber"), 
            new EquipmentPropertyUnit(150, "Diameter", "Inner Radius of Chamber 1"), new EquipmentPropertyUnit(152, "Diameter", "Inner Radius of Chamber 2"), new EquipmentPropertyUnit(154, "Diameter", "Inner Radius of Chamber 3"), new EquipmentPropertyUnit(156, "Diameter", "Inner Radius of Chamber 4"),
            new EquipmentPropertyUnit(145, "Diameter", "Inner Radius of Liquid"), new EquipmentPropertyUnit(112, "Diameter", "Inner Rotor Diameter"), new EquipmentPropertyUnit(4, "Diameter", "Internal Diameter"), new EquipmentPropertyUnit(375, "Diameter", "Internal Diameter"), 
            new EquipmentPropertyUnit(167, "Diameter", "Maximum Die Diameter"), new EquipmentPropertyUnit(142, "Diameter", "Maximum Radius of Disc"), new EquipmentPropertyUnit(143, "Diameter", "Minimum Radius of Disc"), new EquipmentPropertyUnit(225, "Diameter", "Nozzle Diameter"),
            new EquipmentPropertyUnit(47, "Diameter", "Nozzle Size"), new EquipmentPropertyUnit(95, "Diameter", "Other Nozzles Diameter"), new EquipmentPropertyUnit(161, "Diameter", "Outer Radius of Chamber"), new EquipmentPropertyUnit(151, "Diameter", "Outer Radius of Chamber 1"),
            new EquipmentPropertyUnit(153, "Diameter", "Outer Radius of Chamber 2"), new EquipmentPropertyUnit(155, "Diameter", "Outer Radius of Chamber 3"), new EquipmentPropertyUnit(157, "Diameter", "Outer Radius of Chamber 4"), new EquipmentPropertyUnit(264, "Diameter", "Outlet Diameter"), 
            new EquipmentPropertyUnit(259, "Diameter", "Partition Plate Hole Diameter"), new EquipmentPropertyUnit(262, "Diameter", "Pattern Air Diameter"), new EquipmentPropertyUnit(251, "Diameter", "Piping Diameter"), new EquipmentPropertyUnit(132, "Diameter", "Pore Size"),
            new EquipmentPropertyUnit(236, "Diameter", "Pore Size of Filters"), new EquipmentPropertyUnit(295, "Diameter", "Product Bowl Diameter"), new EquipmentPropertyUnit(116, "Diameter", "Production Connection Diameter"), new EquipmentPropertyUnit(207, "Diameter", "Rotor Diameter"),
            new EquipmentPropertyUnit(108, "Diameter", "Screw Diameter"), new EquipmentPropertyUnit(211, "Diameter", "Shell Side Internal Diameter"), new EquipmentPropertyUnit(51, "Diameter", "Tube External Diameter"), new EquipmentPropertyUnit(50, "Diameter", "Tube Internal Diameter"), 
            new EquipmentPropertyUnit(191, "Flowrate", "Adsorption Flowrate"), new EquipmentPropertyUnit(358, "Flowrate", "Air Flowrate - Maximum"), new EquipmentPropertyUnit(359, "Flowrate", "Air Flowrate - Minimum"), new EquipmentPropertyUnit(22, "Flowrate", "Cake Discharge Rate"), 
            new EquipmentPropertyUnit(402, "Flowrate", "Cleaning Flowrate - Minimum"), new EquipmentPropertyUnit(403, "Flowrate", "Cleaning Flowrate - Maximum"), new EquipmentPropertyUnit(188, "Flowrate", "Cooling Medium Flowrate"), new EquipmentPropertyUnit(184, "Flowrate", "Cooling Water Flowrate"),
            new EquipmentPropertyUnit(418, "Flowrate", "Flowrate - Maximum"), new EquipmentPropertyUnit(417, "Flowrate", "Flowrate - Minimum"), new EquipmentPropertyUnit(169, "Flowrate", "Gas Flowrate"), new EquipmentPropertyUnit(261, "Flowrate", "Mass Flow Range"),
            new EquipmentPropertyUnit(18, "Flowrate", "Maximum Condensing Service Flowrate"), new EquipmentPropertyUnit(17, "Flowrate", "Maximum Liquid Service Flowrate"), new EquipmentPropertyUnit(353, "Flowrate", "Throughput - Maximum"), new EquipmentPropertyUnit(354, "Flowrate", "Throughput - Minimum"),
            new EquipmentPropertyUnit(2, "Flowrate", "Transfer Rate"), new EquipmentPropertyUnit(242, "Flowrate", "Vacuum Rating"), new EquipmentPropertyUnit(262, "Flowrate", "Volume Flow Range"), new EquipmentPropertyUnit(313, "Force", "Roll Maximum Force"), 
            new EquipmentPropertyUnit(314, "Force", "Roll Minimum Force"), new EquipmentPropertyUnit(238, "Frequency", "Frequency of Air Pulses"), new EquipmentPropertyUnit(195, "Frequency", "Maximum Production Rate"), new EquipmentPropertyUnit(27, "Heat Transfer Coefficient", "Fouling Coefficient"),
            new EquipmentPropertyUnit(178, "Length", "Agitator Travel Distance"), new EquipmentPropertyUnit(127, "Length", "Aperture"), new EquipmentPropertyUnit(33, "Length", "Baffle Width"), new EquipmentPropertyUnit(81, "Length", "Basket Depth"),
            new EquipmentPropertyUnit(34, "Length", "Blade Width"), new EquipmentPropertyUnit(39, "Length", "Bottom Clearance"), new EquipmentPropertyUnit(416, "Length", "Bubble Trap Size"), new EquipmentPropertyUnit(78, "Length", "Center-to-Center Distance"),
            new EquipmentPropertyUnit(219, "Length", "Clearance between Agitator Lower Limit/Base Plate"), new EquipmentPropertyUnit(134, "Length", "Column Height"), new EquipmentPropertyUnit(367, "Length", "Curvature Size 1"), new EquipmentPropertyUnit(384, "Length", "Curvature Size 2"),
            new EquipmentPropertyUnit(355, "Length", "Dosing Disc Thickness"), new EquipmentPropertyUnit(265, "Length", "Drop Height"), new EquipmentPropertyUnit(349, "Length", "Feed Hopper - Dimensions"), new EquipmentPropertyUnit(350, "Length", "Feed Hopper - Finish"),
            new EquipmentPropertyUnit(352, "Length", "Feed Hopper - Outlet Size"), new EquipmentPropertyUnit(209, "Length", "Head"), new EquipmentPropertyUnit(42, "Length", "Height"), new EquipmentPropertyUnit(348, "Length", "Horizontal Screw Length"), 
            new EquipmentPropertyUnit(147, "Length", "Inner Length of Bowl"), new EquipmentPropertyUnit(44, "Length", "Jacket Gap"), new EquipmentPropertyUnit(107, "Length", "Jacket Height"), new EquipmentPropertyUnit(371, "Length", "Land Size"),
            new EquipmentPropertyUnit(120, "Length", "Length"), new EquipmentPropertyUnit(148, "Length", "Length of Bowl"), new EquipmentPropertyUnit(159, "Length", "Length of Conical Section"), new EquipmentPropertyUnit(201, "Length", "Length of Cylinder"),
            new EquipmentPropertyUnit(158, "Length", "Length of Cylindrical Section"), new EquipmentPropertyUnit(214, "Length", "Length of Tube"), new EquipmentPropertyUnit(63, "Length", "Lining Thickness"), new EquipmentPropertyUnit(102, "Length", "Maximum Cake Height"),
            new EquipmentPropertyUnit(168, "Length", "Maximum Die Thickness"), new EquipmentPropertyUnit(98, "Length", "Maximum Pipe Head"), new EquipmentPropertyUnit(166, "Length", "Maximum Powder Filling Height"), new EquipmentPropertyUnit(163, "Length", "Mesh Size"), 
            new EquipmentPropertyUnit(165, "Length", "Minimum Powder Filling Height"), new EquipmentPropertyUnit(30, "Length", "Passage Width"), new EquipmentPropertyUnit(248, "Length", "Piping Distance"), new EquipmentPropertyUnit(296, "Length", "Product Bowl Height"),
            new EquipmentPropertyUnit(114, "Length", "Rotor Length"), new EquipmentPropertyUnit(369, "Length", "Size - Major Axis"), new EquipmentPropertyUnit(370, "Length", "Size - Minor Axis"), new EquipmentPropertyUnit(68, "Length", "Straight Side"),
            new EquipmentPropertyUnit(125, "Length", "Surface Roughness"), new EquipmentPropertyUnit(128, "Length", "Tray Depth"), new EquipmentPropertyUnit(5, "Length", "Vessel Height"), new EquipmentPropertyUnit(6, "Length", "Vessel Length"),
            new EquipmentPropertyUnit(86, "Length", "Vessel Width"), new EquipmentPropertyUnit(28, "Length", "Wall Thickness"), new EquipmentPropertyUnit(177, "Mass", "Maximum Loading Weight"), new EquipmentPropertyUnit(3, "Mass", "Vessel Mass"),
            new EquipmentPropertyUnit(36, "Number", "# Baffles"), new EquipmentPropertyUnit(54, "Number", "# Coil Turns Per Pass"), new EquipmentPropertyUnit(123, "Number", "# Couplings"), new EquipmentPropertyUnit(121, "Number", "# Elbows"), 
            new EquipmentPropertyUnit(48, "Number", "# Nozzles"), new EquipmentPropertyUnit(31, "Number", "# Parallel Passes"), new EquipmentPropertyUnit(40, "Number", "# Propellors"), new EquipmentPropertyUnit(43, "Number", "# Ribbons"),
            new EquipmentPropertyUnit(118, "Number", "# Sheets"), new EquipmentPropertyUnit(35, "Number", "# Turbines"), new EquipmentPropertyUnit(122, "Number", "# Valves"), new EquipmentPropertyUnit(38, "Number", "Blades Per Turbine"),
            new EquipmentPropertyUnit(356, "Number", "Bores/Segment"), new EquipmentPropertyUnit(131, "Number", "Cut-off Molecular Weight"), new EquipmentPropertyUnit(124, "Number", "Friction Factor"), new EquipmentPropertyUnit(365, "Number", "Hob No."),
            new EquipmentPropertyUnit(49, "Number", "Nozzle/Diameter Ratio"), new EquipmentPropertyUnit(220, "Number", "Number of Blades"), new EquipmentPropertyUnit(147, "Number", "Number of Chambers"), new EquipmentPropertyUnit(141, "Number", "Number of Discs"), 
            new EquipmentPropertyUnit(376, "Number", "Number of Element"), new EquipmentPropertyUnit(183, "Number", "Number of Fans"), new EquipmentPropertyUnit(317, "Number", "Number of Feed Screws"), new EquipmentPropertyUnit(234, "Number", "Number of Filters"),
            new EquipmentPropertyUnit(208, "Number", "Number of Hammers"), new EquipmentPropertyUnit(404, "Number", "Number of Inlets"), new EquipmentPropertyUnit(329, "Number", "Number of Mills"), new EquipmentPropertyUnit(405, "Number", "Number of Outlets"), 
            new EquipmentPropertyUnit(212, "Number", "Number of Passes in Shell Side"), new EquipmentPropertyUnit(213, "Number", "Number of Passes in Tube Side"), new EquipmentPropertyUnit(363, "Number", "Number of Pattern Air Openings"),
            new EquipmentPropertyUnit(385, "Number", "Number of Pumps"), new EquipmentPropertyUnit(206, "Number", "Number of Screws"), new EquipmentPropertyUnit(269, "Number", "Number Of Sides"), new EquipmentPropertyUnit(173, "Number", "Number of Stages"),
            new EquipmentPropertyUnit(164, "Number", "Number of Stations"), new EquipmentPropertyUnit(386, "Number", "Number of Tanks"), new EquipmentPropertyUnit(25, "Number", "Number Of Trays"), new EquipmentPropertyUnit(215, "Number", "Number of Tubes"),
            new EquipmentPropertyUnit(41, "Number", "Pitch/Diameter Ratio"), new EquipmentPropertyUnit(140, "Number", "Polytropic Factor"), new EquipmentPropertyUnit(246, "Multiple Choice", "Addition Via Wand"), 
            new EquipmentPropertyUnit(294, "Multiple Choice", "Air Bypass Control"), new EquipmentPropertyUnit(279, "Multiple Choice", "Air Handling Unit De-Humidification"), new EquipmentPropertyUnit(286, "Multiple Choice", "Air Handling Unit Frost Protection"),
            new EquipmentPropertyUnit(278, "Multiple Choice", "Air Handling Unit Humidification"), new EquipmentPropertyUnit(237, "Multiple Choice", "Air Pulse for Filter Clean"), new EquipmentPropertyUnit(92, "Multiple Choice", "Basket Material"), 
            new EquipmentPropertyUnit(26, "Multiple Choice", "Bottom Dish"), new EquipmentPropertyUnit(291, "Multiple Choice", "Cleaning"), new EquipmentPropertyUnit(366, "Multiple Choice", "Curvature Type"),
            new EquipmentPropertyUnit(293, "Multiple Choice", "Differential Bed Pressure Probe"), new EquipmentPropertyUnit(302, "Multiple Choice", "Discharge Location"), new EquipmentPropertyUnit(232, "Multiple Choice", "Discharge Valve Type"),
            new EquipmentPropertyUnit(275, "Multiple Choice", "Electro-polished"), new EquipmentPropertyUnit(321, "Multiple Choice", "Feed Agitator Type"), new EquipmentPropertyUnit(100, "Multiple Choice", "Filtering Medium Material"),
            new EquipmentPropertyUnit(357, "Multiple Choice", "Fluid Delivery Assembly"), new EquipmentPropertyUnit(104, "Multiple Choice", "Half-Pipe Coils"), new EquipmentPropertyUnit(105, "Multiple Choice", "Heated Agitator"),
            new EquipmentPropertyUnit(103, "Multiple Choice", "Heated Dish"), new EquipmentPropertyUnit(110, "Multiple Choice", "Heated Plate"), new EquipmentPropertyUnit(249, "Multiple Choice", "Impactor"), new EquipmentPropertyUnit(290, "Multiple Choice", "In-Line NIR Probe"),
            new EquipmentPropertyUnit(241, "Multiple Choice", "Inlet Filter Exists"), new EquipmentPropertyUnit(274, "Multiple Choice", "Interior Finish"), new EquipmentPropertyUnit(228, "Multiple Choice", "Jacket"), new EquipmentPropertyUnit(46, "Multiple Choice", "Jacket Entry"), 
            new EquipmentPropertyUnit(45, "Multiple Choice", "Jacket On Dish"), new EquipmentPropertyUnit(88, "Multiple Choice", "Lining Material"), new EquipmentPropertyUnit(111, "Multiple Choice", "Lock Type"), 
            new EquipmentPropertyUnit(65, "Multiple Choice", "Material Of Construction"), new EquipmentPropertyUnit(379, "Multiple Choice", "Material of Construction of Diaphram or Piston"), 
            new EquipmentPropertyUnit(380, "Multiple Choice", "Material of Housing"), new EquipmentPropertyUnit(181, "Multiple Choice", "Material of Impeller"), new EquipmentPropertyUnit(374, "Multiple Choice", "Material of Liquid Contact Area"), 
            new EquipmentPropertyUnit(382, "Multiple Choice", "Material of Rotor"), new EquipmentPropertyUnit(381, "Multiple Choice", "Material of Stator"), new EquipmentPropertyUnit(252, "Multiple Choice", "Method"), new EquipmentPropertyUnit(332, "Multiple Choice", "Mill #1 Osicillation"), 
            new EquipmentPropertyUnit(338, "Multiple Choice", "Mill #2 Osicillation"), new EquipmentPropertyUnit(15, "Multiple Choice", "Motor Drive"), new EquipmentPropertyUnit(24, "Multiple Choice", "Packing Material"), new EquipmentPropertyUnit(303, "Multiple Choice", "Pan Perforation Type"),
            new EquipmentPropertyUnit(368, "Multiple Choice", "Position"), new EquipmentPropertyUnit(243, "Multiple Choice", "Pressure Switch Exists"), new EquipmentPropertyUnit(244, "Multiple Choice", "Pressure Transmitter Exists"), new EquipmentPropertyUnit(260, "Multiple Choice", "Principle Of Operation"), 
            new EquipmentPropertyUnit(308, "Multiple Choice", "Principle of Operation"), new EquipmentPropertyUnit(292, "Multiple Choice", "Product Temperature Probe"), new EquipmentPropertyUnit(342, "Multiple Choice", "Recycle Capability"),
            new EquipmentPropertyUnit(312, "Multiple Choice", "Roll Cooling"), new EquipmentPropertyUnit(289, "Multiple Choice", "Sample Port Type"), new EquipmentPropertyUnit(79, "Multiple Choice", "Solid Discharge Mode"), new EquipmentPropertyUnit(133, "Multiple Choice", "Top Dish"),
            new EquipmentPropertyUnit(268, "Multiple Choice", "Type Of Feed System"), new EquipmentPropertyUnit(239, "Multiple Choice", "Type of Pump"), new EquipmentPropertyUnit(247, "Multiple Choice", "Type of Throttling Valve"), new EquipmentPropertyUnit(245, "Multiple Choice", "Unloading Valve Exists"), 
            new EquipmentPropertyUnit(83, "Others", "Centrifugal Force"), new EquipmentPropertyUnit(318, "Others", "Feed Screw Displacement per Revolution"), new EquipmentPropertyUnit(99, "Others", "Filtering Medium Resistance"), new EquipmentPropertyUnit(344, "Others", "Horizontal Screw Displacement per Volume"),
            new EquipmentPropertyUnit(32, "Percentage", "% Baffle Leakage"), new EquipmentPropertyUnit(29, "Percentage", "% Straight Side"), new EquipmentPropertyUnit(217, "Percentage", "%Vessel Mass for Heat Transfer Calculations"), 
            new EquipmentPropertyUnit(182, "Percentage", "Coefficient of Performance"), new EquipmentPropertyUnit(138, "Percentage", "Efficiency"), new EquipmentPropertyUnit(192, "Percentage", "Inlet Concentration"), 
            new EquipmentPropertyUnit(21, "Percentage", "Maximum Fill Factor (0 - 1)"), new EquipmentPropertyUnit(75, "Percentage", "Maximum Flow Factor (0 - 1)"), new EquipmentPropertyUnit(193, "Percentage", "Outlet Concentration"),
            new EquipmentPropertyUnit(256, "Percentage", "Percent Open Area on Annulus Plate"), new EquipmentPropertyUnit(257, "Percentage", "Percent Open Area on Partition Plate"), new EquipmentPropertyUnit(301, "Percentage", "Percentage of Open Area"), 
            new EquipmentPropertyUnit(322, "Power", "Feed Agitator Motor"), new EquipmentPropertyUnit(316, "Power", "Feed Screw Motor"), new EquipmentPropertyUnit(347, "Power", "Horizontal Screw Motor"), new EquipmentPropertyUnit(315, "Power", "Hydraulic Motor"),
            new EquipmentPropertyUnit(335, "Power", "Mill #1 Motor"), new EquipmentPropertyUnit(341, "Power", "Mill #2 Motor"), new EquipmentPropertyUnit(85, "Power", "Power Consumption"), new EquipmentPropertyUnit(240, "Power", "Pump Horsepower"), 
            new EquipmentPropertyUnit(397, "Power", "Pump 1 Horsepower"), new EquipmentPropertyUnit(397, "Power", "Pump 2 Horsepower"), new EquipmentPropertyUnit(397, "Power", "Pump 3 Horsepower"), new EquipmentPropertyUnit(397, "Power", "Pump 4 Horsepower"), 
            new EquipmentPropertyUnit(397, "Power", "Pump 5 Horsepower"), new EquipmentPropertyUnit(311, "Power", "Roll Motor Power"), new EquipmentPropertyUnit(327, "Power", "Sheet Breaker Motor"), new EquipmentPropertyUnit(328, "Power", "Vacuum Pump Motor"), 
            new EquipmentPropertyUnit(180, "Pressure", "Discharge Pressure"), new EquipmentPropertyUnit(197, "Pressure", "Pressure of Compressed Air"), new EquipmentPropertyUnit(179, "Pressure", "Suction Pressure"), new EquipmentPropertyUnit(198, "Pressure", "Vacuum Pressure"), new EquipmentPropertyUnit(373, "Rotation Speed", "Agitator Speed"), 
            new EquipmentPropertyUnit(323, "Rotation Speed", "Feed Agitator Maximum Speed"), new EquipmentPropertyUnit(324, "Rotation Speed", "Feed Agitator Minimum Speed"), new EquipmentPropertyUnit(319, "Rotation Speed", "Feed Screw Maximum Speed"), new EquipmentPropertyUnit(320, "Rotation Speed", "Feed Screw Minimum Speed"), 
            new EquipmentPropertyUnit(345, "Rotation Speed", "Horizontal Maximum Screw Speed"), new EquipmentPropertyUnit(346, "Rotation Speed", "Horizontal Minimum Screw Speed"), new EquipmentPropertyUnit(372, "Rotation Speed", "Maximum Chopper Speed"), new EquipmentPropertyUnit(270, "Rotation Speed", "Maximum Impeller Speed"), 
            new EquipmentPropertyUnit(330, "Rotation Speed", "Mill #1 Maximum Speed (Forward)"), new EquipmentPropertyUnit(333, "Rotation Speed", "Mill #1 Maximum Speed (Reverse)"), new EquipmentPropertyUnit(331, "Rotation Speed", "Mill #1 Minimum Speed (Forward)"), new EquipmentPropertyUnit(334, "Rotation Speed", "Mill #1 Minimum Speed (Reverse)"), 
            new EquipmentPropertyUnit(336, "Rotation Speed", "Mill #2 Maximum Speed (Forward)"), new EquipmentPropertyUnit(339, "Rotation Speed", "Mill #2 Maximum Speed (Reverse)"), new EquipmentPropertyUnit(337, "Rotation Speed", "Mill #2 Minimum Speed (Forward)"), new EquipmentPropertyUnit(340, "Rotation Speed", "Mill #2 Minimum Speed (Reverse)"), 
            new EquipmentPropertyUnit(273, "Rotation Speed", "Minimum Chopper Speed"), new EquipmentPropertyUnit(271, "Rotation Speed", "Minimum Impeller Speed"), new EquipmentPropertyUnit(309, "Rotation Speed", "Roll Maximum Speed"), new EquipmentPropertyUnit(310, "Rotation Speed", "Roll Minimum Speed"), 
            new EquipmentPropertyUnit(109, "Rotation Speed", "Screw Speed"), new EquipmentPropertyUnit(325, "Rotation Speed", "Sheet Breaker Maximum Speed"), new EquipmentPropertyUnit(326, "Rotation Speed", "Sheet Breaker Minimum Speed"), new EquipmentPropertyUnit(23, "Rotation Speed", "Speed"), 
            new EquipmentPropertyUnit(97, "Rotation Speed", "Speed - Maximum"), new EquipmentPropertyUnit(96, "Rotation Speed", "Speed - Minimum"), new EquipmentPropertyUnit(288, "Temperature", "Air Handling Unit Max Dew Point Temp"), 
            new EquipmentPropertyUnit(281, "Temperature", "Air Handling Unit Max Temp of Cooling Coil"), new EquipmentPropertyUnit(285, "Temperature", "Air Handling Unit Max Temp of Final Heat Steam"), new EquipmentPropertyUnit(283, "Temperature", "Air Handling Unit Max Temp of Preheat Steam"), 
            new EquipmentPropertyUnit(287, "Temperature", "Air Handling Unit Min Dew Point Temp"), new EquipmentPropertyUnit(280, "Temperature", "Air Handling Unit Min Temp of Cooling Coil"), new EquipmentPropertyUnit(284, "Temperature", "Air Handling Unit Min Temp of Final Heat Steam"), new EquipmentPropertyUnit(282, "Temperature", "Air Handling Unit Min Temp of Preheat Steam"), 
            new EquipmentPropertyUnit(170, "Temperature", "Cold Trap Temperature"), new EquipmentPropertyUnit(419, "Temperature", "DeltaT"), new EquipmentPropertyUnit(196, "Temperature", "Sterilizing Temperature"), new EquipmentPropertyUnit(200, "Temperature", "Wet Bulb Temperature"), 
            new EquipmentPropertyUnit(189, "Text", "Absorbent Name"), new EquipmentPropertyUnit(254, "Text", "Annulus Plate"), new EquipmentPropertyUnit(139, "Text", "Component"), new EquipmentPropertyUnit(186, "Text", "Compressor Type"), 
            new EquipmentPropertyUnit(187, "Text", "Cooling Medium Name"), new EquipmentPropertyUnit(190, "Text", "Heating Source"), new EquipmentPropertyUnit(406, "Text", "Inlet 1 Type"), new EquipmentPropertyUnit(407, "Text", "Inlet 2 Type"), 
            new EquipmentPropertyUnit(408, "Text", "Inlet 3 Type"), new EquipmentPropertyUnit(409, "Text", "Inlet 4 Type"), new EquipmentPropertyUnit(410, "Text", "Inlet 5 Type"), 
            new EquipmentPropertyUnit(297, "Text", "Material of Construction of Filter Socks"), new EquipmentPropertyUnit(235, "Text", "Material of Construction of Filters"), new EquipmentPropertyUnit(130, "Text", "Membrane Material"), new EquipmentPropertyUnit(16, "Text", "Nozzle"),
            new EquipmentPropertyUnit(226, "Text", "Nozzle Type"), new EquipmentPropertyUnit(411, "Text", "Outlet 1 Type"), new EquipmentPropertyUnit(412, "Text", "Outlet 2 Type"), new EquipmentPropertyUnit(413, "Text", "Outlet 3 Type"),
            new EquipmentPropertyUnit(414, "Text", "Outlet 4 Type"), new EquipmentPropertyUnit(415, "Text", "Outlet 5 Type"), new EquipmentPropertyUnit(255, "Text", "Partition Plate"), new EquipmentPropertyUnit(136, "Text", "Pump Type"), 
            new EquipmentPropertyUnit(392, "Text", "Pump 1 Type"), new EquipmentPropertyUnit(393, "Text", "Pump 2 Type"), new EquipmentPropertyUnit(394, "Text", "Pump 3 Type"), new EquipmentPropertyUnit(395, "Text", "Pump 4 Type"), 
            new EquipmentPropertyUnit(396, "Text", "Pump 5 Type"), new EquipmentPropertyUnit(194, "Text", "Refrigeration Type"), new EquipmentPropertyUnit(210, "Text", "Resin Material"), new EquipmentPropertyUnit(137, "Text", "Seal Type"), 
            new EquipmentPropertyUnit(364, "Text", "Shape"), new EquipmentPropertyUnit(227, "Text", "Type"), new EquipmentPropertyUnit(299, "Text", "Type of Air Distributor Plate"), new EquipmentPropertyUnit(383, "Text", "Type of Encapsulator"), 
            new EquipmentPropertyUnit(117, "Time", "Residence Time"), new EquipmentPropertyUnit(351, "Volume", "Feed Hopper - Volume"), new EquipmentPropertyUnit(14, "Volume", "Jacket Volume"), new EquipmentPropertyUnit(126, "Volume", "Maximum Cake Volume"), 
            new EquipmentPropertyUnit(67, "Volume", "Minimum Stirred Volume"), new EquipmentPropertyUnit(229, "Volume", "Nominal Volume"), new EquipmentPropertyUnit(115, "Volume", "Rotor Volume"), new EquipmentPropertyUnit(176, "Volume", "Surge Volume"),
            new EquipmentPropertyUnit(101, "Volume", "Total Volume"), new EquipmentPropertyUnit(230, "Volume", "Usable Volume")
        };

        /// <summary>
        /// A mutable record of one property: ID, name, UOM basis, validation rule, a list of choice
        /// strings and two flags. All fields are public, so callers read and write them directly.
        /// ICloneable makes Clone return object, so callers cast the result back to PropertyData.
        /// </summary>
        public class PropertyData: ICloneable
        {
            /// <summary>
            /// Does nothing in its body. Field initializers run before it and set the same defaults
            /// that Reset applies, so a new instance and a reset one are in the same state, except
            /// that a reset instance keeps its original list object.
            /// </summary>
            public PropertyData()
            {

            }

            /// <summary>
            /// Puts every field back to its initial value, so one instance can be reused for
            /// another property. The choice list is emptied in place rather than replaced, so any
            /// other code holding a reference to that same list also sees it empty afterwards. If
            /// m_aChoices has been set to null from outside, the final Clear throws
            /// NullReferenceException after the other fields are already reset.
            /// </summary>
            public void Reset()
            {
                // -1 is the default for both the property ID and the validation rule, both in the
                // field initializers and here. The two resetting paths give the same values.
                m_lPropertyID = -1;
                m_strPropName = "";
                m_strPropUOMBasis = "";
                m_iValidationRule = -1;
                // Both flags go back to false, as they start. No code shown here sets either flag
                // to true; only outside code and Clone change them.
                m_bHaveData = false;
                m_bNeedUpdate = false;
                // Clear removes all elements of the existing List. The instance stays the same, so
                // m_aChoices is never replaced by Reset.
                m_aChoices.Clear();
            }

            /// <summary>
            /// Makes a new instance with the same scalar values and its own copy of the choice
            /// list. After cloning, adding, removing or reordering choices on either object leaves
            /// the other's list unchanged, because each holds a separate List. Clone calls no other
            /// method here and does not go through Reset.
            /// </summary>
            public object Clone()
            {
                // The new object gets a fresh empty m_aChoices from its field initializer. The
                // loop below fills that list, so it never shares the source's List instance.
                var clone = new PropertyData();
                clone.m_lPropertyID = m_lPropertyID;
                clone.m_strPropName = m_strPropName;
                clone.m_strPropUOMBasis = m_strPropUOMBasis;
                clone.m_iValidationRule = m_iValidationRule;
                clone.m_bHaveData = m_bHaveData;
                clone.m_bNeedUpdate = m_bNeedUpdate;
                // Copies choices in their original order, repeats included. For example, a source
                // list of "A", "B", "A" gives a clone list of "A", "B", "A".
                foreach (string value in m_aChoices)
                {
                    // string.Clone returns the same string instance, and the cast is needed only
                    // because Clone is typed as object. The clone's list therefore holds the same
                    // immutable strings as the source, which is enough, because strings cannot
                    // change. A null element in m_aChoices makes value.Clone() throw
                    // NullReferenceException partway through the copy.
                    clone.m_aChoices.Add( (string)value.Clone());
                }
                // Returned as object because of the ICloneable signature. A caller writes
                // (PropertyData)x.Clone() to get the typed instance back.
                return clone;
            }

            /// <summary>
            /// Starts at -1 and Reset sets it back to -1. Clone copies it unchanged, so a clone of
            /// a reset instance also has -1.
            /// </summary>
            public long m_lPropertyID = -1;
            public string m_strPropName = "";
            /// <summary>
            /// Starts as the empty string, not null, and Reset sets it back to "". Clone copies the
            /// reference, so source and clone share the same immutable string.
            /// </summary>
            public string m_strPropUOMBasis = "";
            /// <summary>
            /// Declared as long. It starts at -1, is reset to -1 and is copied as is by Clone.
            /// </summary>
            public long m_iValidationRule = -1;
            /// <summary>
            /// Public and not readonly, so callers may replace it with another list or with null.
            /// Reset and Clone both dereference it and then throw NullReferenceException. A
            /// replaced list is the one that Reset clears and Clone copies.
            /// </summary>
            public List<string> m_aChoices = new List<string>();
            /// <summary>
            /// False at creation and after Reset. Clone carries the current value across to the
            /// copy.
            /// </summary>
            public bool m_bHaveData = false;
            /// <summary>
            /// False at creation and after Reset. Like m_bHaveData, it is copied by Clone, so a
            /// clone starts with the same pending state as its source.
            /// </summary>
            public bool m_bNeedUpdate = false;
                
        };

        /// <summary>
        /// A plain record of one catalog entry with public mutable fields and no equality override.
        /// Two instances with the same ID, Category and Name are therefore different objects to
        /// Equals, and code that needs to match entries has to compare the fields.
        /// </summary>
        public class EquipmentPropertyUnit
        {
            /// <summary>
            /// Not unique across the catalog: the same number can label several entries, even in
            /// different categories. Code that looks up by ID gets more than one candidate.
            /// </summary>
            public long ID;
            /// <summary>
            /// Free text that groups entries in EquipmentPropertyUnitLst, such as "Diameter",
            /// "Number", "Multiple Choice" or "Text". Matching on it is an ordinal string
            /// comparison unless the caller chooses otherwise, so case and spacing must match
            /// exactly.
            /// </summary>
            public string Category;
            /// <summary>
            /// Display text for the property. Names are not unique either, and some differ only by
            /// letter case, such as "Principle Of Operation" (ID 260) and "Principle of Operation"
            /// (ID 308).
            /// </summary>
            public string Name;

            /// <summary>
            /// Copies the three arguments into the fields without checks, so a negative ID, a null
            /// category or a null name are stored as given.
            /// </summary>
            public EquipmentPropertyUnit(long id, string category, string name)
            {
                this.ID = id;
                this.Category = category;
                this.Name = name;
            }
        };
        #endregion

    }
}
