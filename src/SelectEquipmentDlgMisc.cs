/*
 * Supplies the icon shown for each equipment class in an equipment tree, keyed by the numeric
 * class ID that callers pass in. The constructor runs Initialize, which loads icons from resources
 * embedded in this class's assembly through DialogHelper.LoadImageFromEmbeddedResx. It stores them
 * in three pieces of shared state: a dictionary from ClassID to image, one default image and one
 * custom image. GetBitmapImage only reads that state. IDs above 1000 or below -1 get the custom
 * image, other IDs get their dictionary entry, and IDs with no entry fall back to the default
 * image.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// This class contains data and functionality required for to handle icons when displaying a tree with different euipment types. It is created only for usability (for enterprise model).
    /// </summary>
    public class SelectEquipmentDlgMisc
    {
        #region Private Bitmap Images

        /// <summary>
        /// Default image.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage m_DefaultImage;

        /// <summary>
        /// Custom image.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage m_CustomImage;

        /// <summary>
        /// Image map
        /// </summary>
        private System.Collections.Generic.Dictionary<ClassID, System.Windows.Media.Imaging.BitmapImage> m_imageMap = new System.Collections.Generic.Dictionary<ClassID, BitmapImage>();


        #endregion

        #region Definitions from Equipment.h file in Enterprise Modeling SDK Samples.
        /// <summary>
        /// This enum has class IDs for different types of equipment defined in Enterprisemodeling SDK.
        /// </summary>
        public enum ClassID
        {
            /// <summary>
            /// Values are explicit and not contiguous (7, 15, 20, 21, 23, 31, 45, 60 and 118 are
            /// skipped). GetBitmapImage casts the caller's raw number straight to ClassID, so
            /// renumbering a member would move its icon to a different numeric ID.
            /// </summary>
            EQ_Class_Centrifuge = 1,
            EQ_Class_Column = 2,
            EQ_Class_Condenser = 3,
            EQ_Class_Filter_Cross_Flow = 4,
            EQ_Class_Crystallizer = 5,
            EQ_Class_Extractor = 6,
            EQ_Class_Fermenter = 8,
            EQ_Class_Filter_Pot = 9,
            EQ_Class_Filter_Press = 10,
            EQ_Class_Filter_In_Line = 11,
            EQ_Class_Inventory_Location = 12,
            EQ_Class_Piping = 13,
            EQ_Class_Reactor = 14,
            EQ_Class_Dryer_Rotary = 16,
            EQ_Class_Scrubber = 17,
            EQ_Class_Filter_Sparkler = 18,
            EQ_Class_Tank = 19,
            EQ_Class_Dryer_Tray = 22,
            EQ_Class_Column_Continuous_Packed = 24,
            EQ_Class_Column_Continuous_Tray = 25,
            EQ_Class_Crystallizer_Continuous = 26,
            EQ_Class_Dryer_Continuous = 27,
            EQ_Class_Extractor_Continuous = 28,
            EQ_Class_Filter_Continuous = 29,
            EQ_Class_Heat_Exchanger = 30,
            EQ_Class_Evaporator_Long_Tube = 32,
            EQ_Class_Pump = 33,
            EQ_Class_Evaporator_Wiped_Film = 34,
            EQ_Class_Agitator_Propellor = 35,
            EQ_Class_Agitator_Helical_Ribbon = 36,
            EQ_Class_Agitator_Anchor = 37,
            EQ_Class_Inventory_Location_Vapor = 38,
            EQ_Class_Jacket_Conventional = 39,
            EQ_Class_Jacket_Baffled_Conventional = 40,
            EQ_Class_Jacket_Agitated_Conventional = 41,
            EQ_Class_Internal_Helical_Coil = 42,
            EQ_Class_Jacket_Dimple = 43,
            EQ_Class_Jacket_Half_Pipe_Coils = 44,
            EQ_Class_Agitator_Paddle = 46,
            EQ_Class_Agitator_Turbine = 47,
            EQ_Class_Centrifuge_Horizontal_Basket = 48,
            EQ_Class_Centrifuge_Vertical_Basket = 49,
            EQ_Class_Dryer = 50,
            EQ_Class_Filter_Dryer = 51,
            EQ_Class_Dryer_Agitated_Pan = 52,
            EQ_Class_Hopper = 53,
            EQ_Class_Filter_Agitated_Nutsche = 54,
            EQ_Class_Dryer_Conical = 55,
            EQ_Class_Dryer_Blender = 56,
            EQ_Class_Dryer_Horizontal_Paddle = 57,
            EQ_Class_Screw_Conveyor = 58,
            EQ_Class_Plate_Feeder = 59,
            EQ_Class_Vacuum_Pressure_Lock = 61,
            EQ_Class_Filter_Tank_Sheet = 62,
            EQ_Class_Reactor_Continuous = 63,
            EQ_Class_Homogenizer = 64,
            EQ_Class_Bead_Mill = 65,
            EQ_Class_Autoclave = 66,
            EQ_Class_Cell_Factory = 67,
            EQ_Class_Centrifuge_Decanter = 68,
            EQ_Class_Filter_Depth = 69,
            EQ_Class_Diafilter = 70,
            EQ_Class_Centrifuge_Disc_Stack = 71,
            EQ_Class_Incubator = 72,
            EQ_Class_Laminar_Flow_Hood = 73,
            EQ_Class_Lyophilizer = 74,
            EQ_Class_Microfilter = 75,
            EQ_Class_Centrifuge_Multichamber_Bowl = 76,
            EQ_Class_Incubator_Shaker = 77,
            EQ_Class_Sterilizer = 78,
            EQ_Class_Transfer_Panel = 79,
            EQ_Class_Triblender = 80,
            EQ_Class_Centrifuge_Tubular_Bowl = 81,
            EQ_Class_Ultrafilter = 82,
            EQ_Class_Valve = 83,
            EQ_Class_Filter_Belt = 84,
            EQ_Class_Pump_Vacuum = 85,
            EQ_Class_Compressor = 86,
            EQ_Class_Filter_Bag = 87,
            EQ_Class_Fermenter_Continuous = 88,
            EQ_Class_Filter_Air = 89,
            EQ_Class_Dryer_Spray = 90,
            EQ_Class_Dryer_Fluid_Bed = 91,
            EQ_Class_Dryer_Freeze = 92,
            EQ_Class_Screen = 93,
            EQ_Class_Mill = 94,
            EQ_Class_Tablet_Unit = 95,
            EQ_Class_Classifier = 96,
            EQ_Class_Mill_Jet = 97,
            EQ_Class_Ejector = 98,
            EQ_Class_Blower = 99,
            EQ_Class_Granulator_Fluid_Bed = 100,
            EQ_Class_Extruder = 101,
            EQ_Class_Coater = 102,
            EQ_Class_Mixter = 103,
            EQ_Class_Kneader = 104,
            EQ_Class_Sifter = 105,
            EQ_Class_Fan = 106,
            EQ_Class_Refrigeration_Unit = 107,
            EQ_Class_Electric_Heater = 108,
            EQ_Class_Adsorption_System = 109,
            EQ_Class_Cooling_Tower = 110,
            EQ_Class_Filling_System = 111,
            EQ_Class_Fired_Heater = 112,
            EQ_Class_Decanter_Continuous = 113,
            EQ_Class_Thermal_Oxidizer = 114,
            EQ_Class_Vapor_Emission_Vent = 115,
            EQ_Class_Agitator_3_Blade_Retreat_Impeller = 116,
            EQ_Class_Hydrocyclone = 117,
            EQ_Class_Mill_Continuous = 119,
            EQ_Class_Mill_Hammer = 120,
            EQ_Class_Mixer_In_Line = 121,
            EQ_Class_Electrostatic_Precipitator = 122,
            EQ_Class_Bag_House = 123,
            EQ_Class_VOC_Concentrator = 124,
            EQ_Class_Carbon_Adsorption_System = 125,
            EQ_Class_Bio_Filter = 126,
            EQ_Class_Zeolite_Adsorption_System = 127,
            EQ_Class_Sponge_Iron_Adsorption_System = 128,
            EQ_Class_Fog_Scrubber = 129,
            EQ_Class_Venturt_Separators = 130,
            EQ_Class_Nox_Catalytic_Converter = 131,
            EQ_Class_Nox_Non_Catalytic_Converter = 132,
            EQ_Class_Demister = 133,
            EQ_Class_Column_Chromatography = 134,
            EQ_Class_Centrifuge_Filter = 135,
            /// <summary>
            /// 136 is the largest value, well inside the 1000 ceiling that GetBitmapImage uses for
            /// custom types. A new member above 1000 would never reach the dictionary lookup and
            /// would always get the custom image.
            /// </summary>
            EQ_Class_Evaporator_Thin_Film = 136
        };
        #endregion



        /// <summary>
        /// Default constructor.
        /// </summary>
        public SelectEquipmentDlgMisc()
        {
            // The default and custom image fields are only assigned in Initialize. Running it here
            // means they are set before any caller can reach GetBitmapImage.
            Initialize();
        }

        /// <summary>
        /// This method returns a bitmap image corresponding to a particular equipment type ID.
        /// </summary>
        /// <param name="nEquipmentClassID">
        /// Equipment Class ID.
        /// </param>
        /// <returns>
        /// Bitmap image corresponding to passed equipment class ID.
        /// </returns>
        public BitmapImage GetBitmapImage(long nEquipmentClassID)
        {
            // Code to support custom equipment types
            if ((int)nEquipmentClassID > 1000 || (int)nEquipmentClassID < -1)
            {
                // Anything above 1000 or below -1 is treated as a custom equipment type, so 1001
                // and -2 both return the custom icon without consulting the dictionary. The test
                // uses the value after narrowing to int. In the default unchecked context, a long
                // outside the int range is cut to its low 32 bits before it is compared.
                return m_CustomImage;
            }

            // Starting from the default icon means any in-range ID without a dictionary entry
            // still gets an image. Examples are 0, -1, 7, or a member like
            // EQ_Class_Column_Chromatography (134) that Initialize never loads.
            BitmapImage bitmapImage = m_DefaultImage;
            // Casting an int to ClassID is legal even when no member has that value, so it is the
            // ContainsKey test, not the cast, that filters unknown IDs. For example, 19 finds
            // EQ_Class_Tank and returns the image loaded from tank.ico, while 7 falls through to
            // the default.
            if (m_imageMap.ContainsKey((ClassID)(int)nEquipmentClassID))
            {
                // Typecast to integer is required beaucse of object oriented code
                bitmapImage = m_imageMap[(ClassID)(int)nEquipmentClassID];
            }

            // The result is one of the instances held by this object, so every tree node of the
            // same class receives the same BitmapImage reference.
            return bitmapImage;
        }

        /// <summary>
        /// Initializes all class variables, especially bitmap images. Method created only to reduce clutter in default constructor.
        /// </summary>
        private void Initialize()
        {
            // GetType() returns the runtime type. If this class is subclassed, the assembly
            // searched for icons is the subclass's assembly rather than this one.
            System.Reflection.Assembly zAssembly = this.GetType().Assembly;
            // Like the assembly, this is the runtime type's namespace. Every load call below
            // receives it together with a file name, so moving the class to another namespace
            // changes the value passed for every icon.
            string strNamespace = this.GetType().Namespace;
            // Assigning through the indexer instead of Add means a repeated ClassID would keep the
            // later image instead of throwing. Each ClassID is assigned only once in this list.
            m_imageMap[ClassID.EQ_Class_Filter_Agitated_Nutsche] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "a_nutsch.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Agitated_Pan] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"a_pan_dr.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Jacket_Agitated_Conventional] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"AgitatedConventionalJacket.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Agitator_Anchor] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"anchor_a.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Jacket_Baffled_Conventional] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"baffled_.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Centrifuge] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"centrifu.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Column] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"column2.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Condenser] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"condense.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Jacket_Conventional] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"conventi.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Conical] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"conical_.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Crystallizer_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"cont_cry.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"cont_dry.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Extractor_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"cont_ext.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"cont_fil.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Column_Continuous_Packed] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"cont_pac.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Column_Continuous_Tray] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"cont_tra.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Cross_Flow] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"cross_fl.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Crystallizer] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"crystall.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Jacket_Dimple] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"dimple_j.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"dryer.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Blender] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"dryer_bl.ico", zAssembly);
            // The default image goes into its own field rather than the dictionary, so its
            // position among the dictionary loads has no effect on lookups.
            m_DefaultImage = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"equipmen.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Extractor] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"extracto.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Fermenter] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"fermente.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Dryer] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"filter_d.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Press] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"filter_p.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Pot] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"filterpo.ico", zAssembly);
            // Each centrifuge variant gets its own icon, but EQ_Class_Centrifuge_Filter (135) has
            // no entry and shows the default image.
            m_imageMap[ClassID.EQ_Class_Centrifuge_Horizontal_Basket] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"h_b_cent.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Horizontal_Paddle] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"h_p_drye.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Jacket_Half_Pipe_Coils] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"half_pip.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Heat_Exchanger] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"heat_exc.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Agitator_Helical_Ribbon] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"helical_.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Hopper] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"hopper.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_In_Line] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"inline_f.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Internal_Helical_Coil] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"internal.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Inventory_Location] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"inventor.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Evaporator_Long_Tube] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"long_tub.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Agitator_Paddle] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"paddle_a.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Piping] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"Piping.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Plate_Feeder] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"plate_fe.ico", zAssembly);
            // Agitator entries are loaded at scattered points in this list.
            // EQ_Class_Agitator_3_Blade_Retreat_Impeller (116) has no entry anywhere and gets the
            // default image.
            m_imageMap[ClassID.EQ_Class_Agitator_Propellor] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"propello.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Pump] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"pump.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Reactor] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"reactor.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Rotary] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"rotary_d.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Screw_Conveyor] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"screw_co.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Scrubber] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"scrubber.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Sparkler] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"sparkler.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Tank] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"tank.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Tank_Sheet] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"tank_she.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Tray] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"tray_dry.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Agitator_Turbine] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"turbine_.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Centrifuge_Vertical_Basket] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"v_b_cent.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Vacuum_Pressure_Lock] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"vacuum_p.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Evaporator_Wiped_Film] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"wiped_fi.ico", zAssembly);
            // File names switch here from short names to longer ones and are passed exactly as
            // written. Any rename of an embedded icon has to be matched in the string on its line.
            m_imageMap[ClassID.EQ_Class_Homogenizer] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"homogenizer.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Bead_Mill] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"bead_mill.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Sterilizer] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "sterilizer.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Diafilter] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "diafilter.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Ultrafilter] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "ultrafilter.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Microfilter] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "microfilter.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Depth] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "depth_filter.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Centrifuge_Tubular_Bowl] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "tubular_bowl.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Centrifuge_Multichamber_Bowl] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "mulichamber_bowl.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Centrifuge_Decanter] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "decanter_centrifuge.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Centrifuge_Disc_Stack] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "disc_stack_centrifuge.ico", zAssembly);
            // EQ_Class_Mixter (103) is the key for mixer.ico. Callers look icons up by the number,
            // so only the ID value matters to them, not the member name or the file name.
            m_imageMap[ClassID.EQ_Class_Mixter] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "mixer.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Classifier] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "classify.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Coater] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "coater.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Compressor] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "compressor.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Cooling_Tower] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "cooling_tower.ico", zAssembly);
            // EQ_Class_Hydrocyclone (117) is paired with cyclone.ico. Keys and file names are
            // matched only by these assignments, never by any naming rule.
            m_imageMap[ClassID.EQ_Class_Hydrocyclone] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "cyclone.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Fluid_Bed] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "dryer_fluid_bed.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Ejector] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "ejector.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Extruder] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "extruder.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Fan] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "fan.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Freeze] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "DryerFreeze.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Fired_Heater] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "fired_heater.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Granulator_Fluid_Bed] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "granulater.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Kneader] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "kneader.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Mill_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "mill_continuous.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Mill_Hammer] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "mill_hammer.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Mill_Jet] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "mill_jet.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Screen] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "screen.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Sifter] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "sifter.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Dryer_Spray] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "dryer_spray.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Valve] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "valve.ico", zAssembly);
            // Names from here use mixed capitals and are handed to the loader unchanged, so
            // editing their case changes the name being requested.
            m_imageMap[ClassID.EQ_Class_Autoclave] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "Autoclave.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Cell_Factory] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "CellFactory.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filling_System] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "FillingSystem.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Bag] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "FilterBag.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Filter_Belt] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "FilterBelt.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Incubator] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "Incubator.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Incubator_Shaker] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "IncubatorShaker.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Laminar_Flow_Hood] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "LaminarFlowHood.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Lyophilizer] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "Lyophilizer.ico", zAssembly);
            // EQ_Class_Inventory_Location_Vapor (38) gets its own icon, separate from the one
            // loaded for EQ_Class_Inventory_Location (12).
            m_imageMap[ClassID.EQ_Class_Inventory_Location_Vapor] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "InventoryLocationVapor.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Pump_Vacuum] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "PumpVacuum.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Tablet_Unit] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "TabletingUnit.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Transfer_Panel] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "TransferPanel.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Triblender] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "TriBlender.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Decanter_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "DecanterContinuous.ico", zAssembly);
            m_imageMap[ClassID.EQ_Class_Fermenter_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "FermentContinuous.ico", zAssembly);
            // EQ_Class_Reactor_Continuous (63) has its own icon distinct from EQ_Class_Reactor
            // (14). No image is derived from another member's, so each continuous variant needs
            // its own line here or it gets the default.
            m_imageMap[ClassID.EQ_Class_Reactor_Continuous] = DialogHelper.LoadImageFromEmbeddedResx(strNamespace, "ReactorContinuous.ico", zAssembly);
            // Loaded last, and like the default image it sits outside the dictionary. Only the
            // range test at the top of GetBitmapImage returns it, so no ClassID member ever
            // receives it, since all of them are at most 136.
            m_CustomImage = DialogHelper.LoadImageFromEmbeddedResx(strNamespace,"custom.ico", zAssembly);
        }
    }
}
