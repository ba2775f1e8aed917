/*
 * Builds a fixed catalogue of pure-component properties for a grouped property grid and derives
 * lookup tables from it. Each Items row ties a group key, a localized label, an input rule, a unit
 * rule and one or two numeric property ids. On first use of the class, the static constructor
 * walks the rows once and records in NodeRangeDict, per tree node id, the half-open index range of
 * that node's rows, translating group names through PureComponentTreeViewConstant. FindProperty
 * scans Items for a row carrying a given id, and GetPropertyTypeValue maps that row's input rule
 * to Real, String or Boolean.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Static-only holder for the grid's row catalogue and its lookups. All members are static, so
    /// every dialog or caller in the process sees the same Items array and the same NodeRangeDict.
    /// Type initialization runs the field initializers in declaration order and then the static
    /// constructor, so the first touch of any member pays for building all the rows and the range
    /// table.
    /// </summary>
    public class PureComponentGridConstant
    {
        /// <summary>
        /// Process-wide mutable dictionary keyed by string, with a list of PureProperty rows per
        /// key; it starts empty. Because it is static, any entry added by one caller is visible to
        /// every later reader for the life of the application domain.
        /// </summary>
        public static Dictionary<string, List<PureProperty>> PureItem = new Dictionary<string, List<PureProperty>>();
        /// <summary>
        /// Process-wide mutable dictionary from a string key to a list of strings, created empty;
        /// like PureItem it is shared by every caller, so additions persist for the life of the
        /// application domain.
        /// </summary>
        public static Dictionary<string, List<string>> PureGoroup = new Dictionary<string, List<string>>();
        /// <summary>
        /// Filled once by BuildRangeDictionary: the key is a tree node id and the Point holds a
        /// half-open range of Items indexes, X being the first row of the node and Y one past its
        /// last row. For example, the eight Node1000 rows at indexes 0 to 7 give Point(0, 8), so a
        /// consumer iterating from X while index &lt; Y visits exactly those rows. Point stores
        /// doubles, so the integer indexes come back as doubles.
        /// </summary>
        public static Dictionary<int, Point> NodeRangeDict = new Dictionary<int, Point>();

        /// <summary>
        /// The name list of unit for database.
        /// </summary>
        public static string[] UOMNameArray =
            {
                "Temperature",
                "Pressure",
                "MaterialCost",
                "MolarVolume",
                "Enthalpy",
                "HeatCapacity",
                "Density",
                "Viscosity",
                "ThermalConductivity",
                "AreaPerMass",
                "Empty",
                "Numuber",
                "Defined",
                "Force",
                "Energy",
                "PressureRate",
                "Concentration",
                "Entropy",
                "Percent",
                "ParticleSize",
                "Number_0_5",
                "Number_1_5",
                "YesNo",
                "KST"
            };

        /// <summary>
        /// Placeholder id passed first by rows whose input rule is CntValidRule.EMPTY, which then
        /// carry their real id in the second id argument (for example the skin-irritation row
        /// passes NullPropertyId and 20). Its value is read while Items is being built, because
        /// this field is declared above Items. Reassigning it later changes nothing in rows already
        /// constructed, since a long is passed by value.
        /// </summary>
        public static long NullPropertyId = -1;

        /// <summary>
        /// Resolves the label keys used in Items from the resource set with this base name inside
        /// the assembly that contains PureComponentDlg. It must stay declared above Items: static
        /// initializers run in textual order, and if this field came later it would still be null
        /// when the Items initializer calls GetString, and type initialization would fail with a
        /// TypeInitializationException. Labels are looked up once, during type initialization, so a
        /// culture change after that does not relabel any row.
        /// </summary>
        public static CultureHelper m_CultureHelper = new CultureHelper("BelneLia.BatchPlus.ResourceDialogs.Properties.Resources", typeof(PureComponentDlg).Assembly);

        /// <summary>
        /// The row catalogue. Each entry gives its group key, a label resolved by m_CultureHelper,
        /// a CntValidRule for the value, a UOMValidRule for the unit, a string argument (empty, or
        /// values such as Calculate, CODCalculate or Particle Size), then one id or two. Array
        /// order matters. BuildRangeDictionary requires the rows of each group to be contiguous,
        /// with the first row in Node1000 and the last two rows in the same group. Many groups
        /// reuse the same label keys, such as the C1 to C7 coefficients, so rows are told apart by
        /// group and ids, not by label.
        /// </summary>
        public static PureProperty[] Items = 
            {
            
       # region GrpNode1000

            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_MoleWeight"   ), CntValidRule.NUMBER_GE_0, UOMValidRule.EMPTY_UOM, "Calculate", 1   ),
            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_Alias"        ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM, "",          903 ),
            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_ShortFormula" ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM, "",          3   ),
            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_Descript"     ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM, "",          913 ),
            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_SafeNote"     ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM, "",          914 ),
            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_Comment"      ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM, "",          920 ),
            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_WhoEnter"     ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM, "",          911 ),
            new PureProperty ( "Node1000", m_CultureHelper.GetString ( "PureCompDlg_DataSrc"      ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM, "",          912 ),

            new PureProperty ( "Node1100", m_CultureHelper.GetString ( "PureCompDlg_CASCode"      ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 916 ),
            new PureProperty ( "Node1100", m_CultureHelper.GetString ( "PureCompDlg_CompCode"     ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 915 ),
            new PureProperty ( "Node1100", m_CultureHelper.GetString ( "PureCompDlg_SAPCode"      ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 917 ),
            new PureProperty ( "Node1100", m_CultureHelper.GetString ( "PureCompDlg_PurchaseCode" ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 918 ),
            new PureProperty ( "Node1100", m_CultureHelper.GetString ( "PureCompDlg_MSDSCode"     ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 919 ),

            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg1"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 4  ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg2"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 5  ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg3"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 6  ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg4"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 7  ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg5"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 8  ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg6"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 9  ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg7"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 10 ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg8"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 11 ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg9"  ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 12 ),
            new PureProperty ( "Node1200", m_CultureHelper.GetString ( "PureCompDlg_Reg10" ), CntValidRule.TEXT_INPUT, UOMValidRule.EMPTY_UOM, "", 13 ),

            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_EnvironQualCritEQCe1" ), CntValidRule.NUMBER_GT_0, UOMValidRule.CONCENTRATION,  "", 14 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_EnvironQualCritEQCh"  ), CntValidRule.NUMBER_GT_0, UOMValidRule.CONCENTRATION,  "", 15 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_EnvironQualCritCQCe2" ), CntValidRule.NUMBER_GT_0, UOMValidRule.CONCENTRATION,  "", 16 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_ExpContLim"           ), CntValidRule.NUMBER_GT_0, UOMValidRule.CONCENTRATION,  "", 17 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_PerfBaseExpConLim"    ), CntValidRule.EMPTY,       UOMValidRule.INT_NUMBER_0_5, "", NullPropertyId, 18 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_BurnClass"            ), CntValidRule.EMPTY,       UOMValidRule.INT_NUMBER_1_5, "", NullPropertyId, 19 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_SkinIrr"              ), CntValidRule.EMPTY,       UOMValidRule.YES_NO,         "", NullPropertyId, 20 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_EyeIrr"               ), CntValidRule.EMPTY,       UOMValidRule.YES_NO,         "", NullPropertyId, 21 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_Explo"                ), CntValidRule.NUMBER_GT_0, UOMValidRule.DENSITY_UOM,    "", 22 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_KstExpForce"          ), CntValidRule.NUMBER_GT_0, UOMValidRule.KST_UOM,        "", 23 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_MaxIgnTemp"           ), CntValidRule.TEMP_NUM,    UOMValidRule.TEMPERATURE,    "", 24 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_MinIgnTemp"           ), CntValidRule.TEMP_NUM,    UOMValidRule.TEMPERATURE,    "", 25 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_MaxIgnEng"            ), CntValidRule.NUMBER_GT_0, UOMValidRule.ENERGY,         "", 26 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_MinIngEng"            ), CntValidRule.NUMBER_GT_0, UOMValidRule.ENERGY,         "", 27 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_MaxExpPres"           ), CntValidRule.NUMBER_GT_0, UOMValidRule.PRESSURE,       "", 28 ),
            new PureProperty ( "Node1300", m_CultureHelper.GetString ( "PureCompDlg_MaxRatPresRise"       ), CntValidRule.NUMBER_GT_0, UOMValidRule.PRESSURE_RATE,  "", 29 ),

            new PureProperty ( "Node1400", m_CultureHelper.GetString ( "PureCompDlg_AvailTemp"  ), CntValidRule.TEMP_NUM,       UOMValidRule.TEMPERATURE,   "",              906, 907 ),
            new PureProperty ( "Node1400", m_CultureHelper.GetString ( "PureCompDlg_AvailPress" ), CntValidRule.NUMBER_GT_0,    UOMValidRule.PRESSURE,      "",              904, 905 ),
            new PureProperty ( "Node1400", m_CultureHelper.GetString ( "PureCompDlg_AvailPhase" ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.EMPTY_UOM,     "Particle Size", 30 ),
            new PureProperty ( "Node1400", m_CultureHelper.GetString ( "PureCompDlg_AvailClass" ), CntValidRule.TEXT_INPUT,     UOMValidRule.EMPTY_UOM,     "",              908 ),
            new PureProperty ( "Node1400", m_CultureHelper.GetString ( "PureCompDlg_AvailCost"  ), CntValidRule.NUMBER_GE_0,    UOMValidRule.MATERIAL_COST, "",              909, 910 ),

            new PureProperty ( "Node1500", m_CultureHelper.GetString ( "PureCompDlg_CritTemp"    ), CntValidRule.TEMP_NUM,    UOMValidRule.TEMPERATURE,  "", 31 ),
            new PureProperty ( "Node1500", m_CultureHelper.GetString ( "PureCompDlg_CritPress"   ), CntValidRule.NUMBER_GT_0, UOMValidRule.PRESSURE,     "", 32 ),
            new PureProperty ( "Node1500", m_CultureHelper.GetString ( "PureCompDlg_CritVol"     ), CntValidRule.NUMBER_GT_0, UOMValidRule.MOLAR_VOLUME, "", 33 ),
            new PureProperty ( "Node1500", m_CultureHelper.GetString ( "PureCompDlg_CritCompres" ), CntValidRule.NUMBER_GT_0, UOMValidRule.EMPTY_UOM,    "", 34 ),

            new PureProperty ( "Node1600", m_CultureHelper.GetString ( "PureCompDlg_BolPoint"    ), CntValidRule.TEMP_NUM, UOMValidRule.TEMPERATURE, "", 35 ),
            new PureProperty ( "Node1600", m_CultureHelper.GetString ( "PureCompDlg_FreezPoint"  ), CntValidRule.TEMP_NUM, UOMValidRule.TEMPERATURE, "", 36 ),
            new PureProperty ( "Node1600", m_CultureHelper.GetString ( "PureCompDlg_SublimPoint" ), CntValidRule.TEMP_NUM, UOMValidRule.TEMPERATURE, "", 37 ),

            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom1"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 38, 48 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom2"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 39, 49 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom3"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 40, 50 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom4"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 41, 51 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom5"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 42, 52 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom6"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 43, 53 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom7"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 44, 54 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom8"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 45, 55 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom9"  ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 46, 56 ),
            new PureProperty ( "Node1700", m_CultureHelper.GetString ( "PureCompDlg_Atom10" ), CntValidRule.DEF_TEXT_INPUT, UOMValidRule.NUM_UOM, "", 47, 57 ),

            new PureProperty ( "Node1800", m_CultureHelper.GetString ( "PureCompDlg_HeatForm"     ), CntValidRule.ANY_NUMBER,  UOMValidRule.ENTHALPY,  "", 58 ),
            new PureProperty ( "Node1800", m_CultureHelper.GetString ( "PureCompDlg_GibbFreeEng"  ), CntValidRule.ANY_NUMBER,  UOMValidRule.ENTHALPY,  "", 59 ),
            new PureProperty ( "Node1800", m_CultureHelper.GetString ( "PureCompDlg_AbsolEntropy" ), CntValidRule.NUMBER_GT_0, UOMValidRule.ENTROPY,   "", 60 ),
            new PureProperty ( "Node1800", m_CultureHelper.GetString ( "PureCompDlg_HeatCombust"  ), CntValidRule.ANY_NUMBER,  UOMValidRule.ENTHALPY,  "", 61 ),
            new PureProperty ( "Node1800", m_CultureHelper.GetString ( "PureCompDlg_HeatFusion"   ), CntValidRule.ANY_NUMBER,  UOMValidRule.ENTHALPY,  "", 62 ),
            new PureProperty ( "Node1800", m_CultureHelper.GetString ( "PureCompDlg_HeatVapor"    ), CntValidRule.ANY_NUMBER,  UOMValidRule.ENTHALPY,  "", 63 ),
            new PureProperty ( "Node1800", m_CultureHelper.GetString ( "PureCompDlg_RackettPara"  ), CntValidRule.NUMBER_GT_0, UOMValidRule.EMPTY_UOM, "", 64 ),

            new PureProperty ( "Node1900", m_CultureHelper.GetString ( "PureCompDlg_BioOxyDem"  ), CntValidRule.NUMBER_GE_0, UOMValidRule.DEFINED_UOM, "",             65 ),
            new PureProperty ( "Node1900", m_CultureHelper.GetString ( "PureCompDlg_CheOxyDem"  ), CntValidRule.NUMBER_GE_0, UOMValidRule.DEFINED_UOM, "CODCalculate", 66 ),
            new PureProperty ( "Node1900", m_CultureHelper.GetString ( "PureCompDlg_TheOxyDem"  ), CntValidRule.NUMBER_GE_0, UOMValidRule.DEFINED_UOM, "TODCalculate", 67 ),
            new PureProperty ( "Node1900", m_CultureHelper.GetString ( "PureCompDlg_TolOrgCarb" ), CntValidRule.NUMBER_GE_0, UOMValidRule.DEFINED_UOM, "TOCCalculate", 68 ),
            new PureProperty ( "Node1900", m_CultureHelper.GetString ( "PureCompDlg_NiContent"  ), CntValidRule.NUMBER_GE_0, UOMValidRule.DEFINED_UOM, "NCCalculate",  69 ),
            new PureProperty ( "Node1900", m_CultureHelper.GetString ( "PureCompDlg_HeatValue"  ), CntValidRule.ANY_NUMBER,  UOMValidRule.ENTHALPY,    "",             70 ),

            new PureProperty ( "Node2000", m_CultureHelper.GetString ( "PureCompDlg_ConstHeatCap" ), CntValidRule.NUMBER_GE_0, UOMValidRule.HEAT_CAPACITY_UOM, "", 71 ),

            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_C1"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 72 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_C2"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 73 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_C3"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 74 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_C4"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 75 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_C5"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 76 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_C6"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 77 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_C7"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 78 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 79 ),
            new PureProperty ( "Node2005", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"    ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE,       "", NullPropertyId, 80 ),

            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C1"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 81 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C2"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 82 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C3"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 83 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C4"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 84 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C5"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 85 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C6"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 86 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C7"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 87 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C8"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 88 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C9"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 89 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C10"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 90 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_C11"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 91 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 92 ),
            new PureProperty ( "Node2010", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"    ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE,       "", NullPropertyId, 93 ),

            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_C1"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 94 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_C2"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 95 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_C3"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 96 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_C4"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 97 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_C5"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 98 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_C6"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 99 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_C7"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 100 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 101 ),
            new PureProperty ( "Node2015", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"    ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE,       "", NullPropertyId, 102 ),

            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C1"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 103 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C2"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 104 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C3"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 105 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C4"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 106 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C5"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 107 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C6"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 108 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C7"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 109 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_C8"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 110 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 111 ),
            new PureProperty ( "Node2020", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"    ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE,       "", NullPropertyId, 112 ),

            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 204 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 205 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 206 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 207 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 208 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 209 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 210 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 211 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 212, 214 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 213 ),
            new PureProperty ( "Node2025", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 217 ),

            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 218 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 219 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 220 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 221 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 222 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 223 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 224 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 225 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 226, 228 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 227 ),
            new PureProperty ( "Node2030", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 231 ),

            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 232 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 233 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 234 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 235 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 236 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 237 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 238 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 239 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 240, 242 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 241 ),
            new PureProperty ( "Node2035", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 245 ),

            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 246 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 247 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 248 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 249 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 250 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 251 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 252 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 253 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 254, 256 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 255 ),
            new PureProperty ( "Node2040", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 259 ),

            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 260 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 261 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 262 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 263 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 264 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 265 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 266 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 267 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 268, 270 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 269 ),
            new PureProperty ( "Node2045", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 273 ),

            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 274 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 275 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 276 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 277 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 278 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 279 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 280 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 281 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 282, 284 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 283 ),
            new PureProperty ( "Node2050", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 287 ),

            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 288 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 289 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 290 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 291 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 292 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 293 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 294 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 295 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 296, 298 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 297 ),
            new PureProperty ( "Node2055", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 301 ),

            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 302 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 303 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 304 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 305 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 306 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 307 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 308 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 309 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 310, 312 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 311 ),
            new PureProperty ( "Node2060", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 315 ),

            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 316 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 317 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 318 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 319 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 320 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 321 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 322 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 323 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 324, 326 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 325 ),
            new PureProperty ( "Node2065", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 329 ),

            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 330 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 331 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 332 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 333 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 334 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 335 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 336 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 337 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 338, 340 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 339 ),
            new PureProperty ( "Node2070", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 343 ),

            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 344 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 345 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 346 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 347 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 348 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 349 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 350 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 351 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 352, 354 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 353 ),
            new PureProperty ( "Node2075", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 357 ),

            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_A"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 358 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_B"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 359 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_C"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 360 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_D"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 361 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_E"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 362 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_F"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 363 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_G"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 364 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_H"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,         "", 365 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_LowTemp"            ), CntValidRule.TEMP_NUM,   UOMValidRule.TEMPERATURE,       "", 366, 368 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_HighTemp"           ), CntValidRule.TEMP_NUM,   UOMValidRule.EMPTY_UOM,         "", 367 ),
            new PureProperty ( "Node2080", m_CultureHelper.GetString ( "PureCompDlg_HeatCapUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.HEAT_CAPACITY_UOM, "", NullPropertyId, 371 ),

            new PureProperty ( "Node2100", m_CultureHelper.GetString ( "PureCompDlg_ConstLiqDensity"  ), CntValidRule.NUMBER_GT_0,     UOMValidRule.DENSITY_UOM, "", 113 ),
            new PureProperty ( "Node2100", m_CultureHelper.GetString ( "PureCompDlg_ConstSolDensity"  ), CntValidRule.NUMBER_GT_0,     UOMValidRule.DENSITY_UOM, "", 114 ),
            new PureProperty ( "Node2100", m_CultureHelper.GetString ( "PureCompDlg_ConstBulkDensity" ), CntValidRule.NUMBER_GT_0,     UOMValidRule.DENSITY_UOM, "", 115 ),
            new PureProperty ( "Node2100", m_CultureHelper.GetString ( "PureCompDlg_VoidFrac"         ), CntValidRule.NUMBER_FRACTION, UOMValidRule.EMPTY_UOM,   "", 116 ),
            new PureProperty ( "Node2100", m_CultureHelper.GetString ( "PureCompDlg_Porosity"         ), CntValidRule.NUMBER_FRACTION, UOMValidRule.EMPTY_UOM,   "", 117 ),
            new PureProperty ( "Node2100", m_CultureHelper.GetString ( "PureCompDlg_SpecifSurfArea"   ), CntValidRule.NUMBER_GT_0,     UOMValidRule.AREA_UOM,    "", 118 ),

            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_C1"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 119 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_C2"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 120 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_C3"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 121 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_C4"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 122 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_C5"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 123 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_C6"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 124 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_C7"                 ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 125 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_DensityUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.DENSITY_UOM, "", NullPropertyId, 126 ),
            new PureProperty ( "Node2105", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"    ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE, "", NullPropertyId, 127 ),

            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_C1"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,    "", 128 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_C2"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,    "", 129 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_C3"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,    "", 130 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_C4"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,    "", 131 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_C5"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,    "", 132 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_C6"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,    "", 133 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_C7"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,    "", 134 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_MolVolUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.MOLAR_VOLUME, "", NullPropertyId, 135 ),
            new PureProperty ( "Node2110", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"   ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE,  "", NullPropertyId, 136 ),

            new PureProperty ( "Node2200", m_CultureHelper.GetString ( "PureCompDlg_ConstVaporPress" ), CntValidRule.NUMBER_GT_0, UOMValidRule.PRESSURE, "", 137 ),

            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C1"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 138 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C2"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 139 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C3"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 140 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C4"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 141 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C5"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 142 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C6"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 143 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C7"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 144 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C8"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 145 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_C9"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 146 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_PressUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.PRESSURE,    "", NullPropertyId, 147 ),
            new PureProperty ( "Node2205", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"  ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE, "", NullPropertyId, 148 ),

            new PureProperty ( "Node2300", m_CultureHelper.GetString ( "PureCompDlg_ConstHeatVapor" ), CntValidRule.ANY_NUMBER, UOMValidRule.ENTHALPY, "", 149 ),

            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_C1"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 150 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_C2"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 151 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_C3"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 152 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_C4"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 153 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_C5"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 154 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_C6"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 155 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_C7"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 156 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_EnthalpyUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.ENTHALPY,    "", NullPropertyId, 157 ),
            new PureProperty ( "Node2305", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"     ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE, "", NullPropertyId, 158 ),

            new PureProperty ( "Node2310", m_CultureHelper.GetString ( "PureCompDlg_DHVAP"               ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 159 ),
            new PureProperty ( "Node2310", m_CultureHelper.GetString ( "PureCompDlg_T1"                  ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 160 ),
            new PureProperty ( "Node2310", m_CultureHelper.GetString ( "PureCompDlg_A"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 161 ),
            new PureProperty ( "Node2310", m_CultureHelper.GetString ( "PureCompDlg_B"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 162 ),
            new PureProperty ( "Node2310", m_CultureHelper.GetString ( "PureCompDlg_MinTemp"             ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 163 ),
            new PureProperty ( "Node2310", m_CultureHelper.GetString ( "PureCompDlg_EnthalpyUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.ENTHALPY,    "", NullPropertyId, 164 ),
            new PureProperty ( "Node2310", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"     ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE, "", NullPropertyId, 165 ),

            new PureProperty ( "Node2400", m_CultureHelper.GetString ( "PureCompDlg_ConstViscos" ), CntValidRule.ANY_NUMBER, UOMValidRule.VISCOCITY, "", 166 ),

            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_C1"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 167 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_C2"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 168 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_C3"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 169 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_C4"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 170 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_C5"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 171 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_C6"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 172 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_C7"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 173 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_ViscosUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.VISCOCITY,   "", NullPropertyId, 174 ),
            new PureProperty ( "Node2405", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"   ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE, "", NullPropertyId, 175 ),

            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_C1"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 176 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_C2"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 177 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_C3"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 178 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_C4"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 179 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_C5"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 180 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_C6"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 181 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_C7"                ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,   "", 182 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_ViscosUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.VISCOCITY,   "", NullPropertyId, 183 ),
            new PureProperty ( "Node2410", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"   ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE, "", NullPropertyId, 184 ),

            new PureProperty ( "Node2500", m_CultureHelper.GetString ( "PureCompDlg_ConstThermalConduct" ), CntValidRule.ANY_NUMBER, UOMValidRule.THERMO_CONDUCTIVITY, "", 185 ),

            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_C1"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 186 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_C2"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 187 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_C3"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 188 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_C4"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 189 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_C5"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 190 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_C6"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 191 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_C7"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 192 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_ThermCondUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.THERMO_CONDUCTIVITY, "", NullPropertyId, 193 ),
            new PureProperty ( "Node2505", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"      ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE,         "", NullPropertyId, 194 ),

            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_C1"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 195 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_C2"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 196 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_C3"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 197 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_C4"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 198 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_C5"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 199 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_C6"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 200 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_C7"                   ), CntValidRule.ANY_NUMBER, UOMValidRule.EMPTY_UOM,           "", 201 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_ThermCondUnitMeasure" ), CntValidRule.EMPTY,      UOMValidRule.THERMO_CONDUCTIVITY, "", NullPropertyId, 202 ),
            new PureProperty ( "Node2510", m_CultureHelper.GetString ( "PureCompDlg_TempUnitMeasure"      ), CntValidRule.EMPTY,      UOMValidRule.TEMPERATURE,         "", NullPropertyId, 203 ),

            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PH1"                 ), CntValidRule.PH_NUMBER,   UOMValidRule.EMPTY_UOM,     "", 470 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PHComm"              ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 471 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PH2"                 ), CntValidRule.PH_NUMBER,   UOMValidRule.EMPTY_UOM,     "", 472 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PH2Comm"             ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 473 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PH3"                 ), CntValidRule.PH_NUMBER,   UOMValidRule.EMPTY_UOM,     "", 474 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PH3Comm"             ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 475 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_Visco1"              ), CntValidRule.ANY_NUMBER,  UOMValidRule.VISCOCITY,     "", 494 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_Visco1Comm"          ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 495 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_Visco2"              ), CntValidRule.ANY_NUMBER,  UOMValidRule.VISCOCITY,     "", 496 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_Visco2Comm"          ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 497 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_Visco3"              ), CntValidRule.ANY_NUMBER,  UOMValidRule.VISCOCITY,     "", 498 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_Visco3Comm"          ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 499 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PartSzieDp10"        ), CntValidRule.NUMBER_GT_0, UOMValidRule.LENGTH_UOM,    "", 476 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PartSizeDp50"        ), CntValidRule.NUMBER_GT_0, UOMValidRule.LENGTH_UOM,    "", 477 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PartSizeDp90"        ), CntValidRule.NUMBER_GT_0, UOMValidRule.LENGTH_UOM,    "", 478 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_FlashPoint"          ), CntValidRule.TEMP_NUM,    UOMValidRule.TEMPERATURE,   "", 381 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_Hardness"            ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 479 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_HealthRate"          ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 480 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_FlamRate"            ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 481 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_ReactRate"           ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 482 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_ContactRate"         ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 483 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_AutoIgnTemp"         ), CntValidRule.TEMP_NUM,    UOMValidRule.TEMPERATURE,   "", 384 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_PermExpLim"          ), CntValidRule.NUMBER_GT_0, UOMValidRule.CONCENTRATION, "", 484 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_TapDensity"          ), CntValidRule.NUMBER_GT_0, UOMValidRule.DENSITY_UOM,   "", 492 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_MeltPoint"           ), CntValidRule.TEMP_NUM,    UOMValidRule.TEMPERATURE,   "", 491 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_AnalyMethodSpecSurf" ), CntValidRule.TEXT_INPUT,  UOMValidRule.EMPTY_UOM,     "", 493 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_SensitLight"         ), CntValidRule.EMPTY,       UOMValidRule.YES_NO,        "", NullPropertyId, 485 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_SensitOxy"           ), CntValidRule.EMPTY,       UOMValidRule.YES_NO,        "", NullPropertyId, 486 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_SensitTemp"          ), CntValidRule.EMPTY,       UOMValidRule.YES_NO,        "", NullPropertyId, 487 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_StorageTemp"         ), CntValidRule.TEMP_NUM,    UOMValidRule.TEMPERATURE,   "", 488 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_StorageHum"          ), CntValidRule.PERCENT_NUM, UOMValidRule.PERCENT_UOM,   "", 489 ),
            new PureProperty ( "Node2600", m_CultureHelper.GetString ( "PureCompDlg_MatWaterCont"        ), CntValidRule.PERCENT_NUM, UOMValidRule.PERCENT_UOM,   "", 490 )
	# endregion
            
        };

        /// <summary>
        /// Runs once per application domain, after every static field initializer has run, so Items
        /// and the empty NodeRangeDict already exist here. If BuildRangeDictionary throws, the
        /// runtime reports a TypeInitializationException and the type stays unusable, so every
        /// later access to any member, including FindProperty, fails the same way.
        /// </summary>
        static PureComponentGridConstant()
        {
            // Fills NodeRangeDict from Items before any caller can read the table. NodeRangeDict
            // is never cleared, so calling BuildRangeDictionary a second time would make
            // Dictionary.Add throw on the first key already present.
            BuildRangeDictionary();
        }

        /// <summary>
        /// Splits Items into runs of rows that share strGroup and records each run as a half-open
        /// index range keyed by the tree node id of its group. A run is closed when the loop meets
        /// the first row of the next group, or when it reaches the last row. Trace: rows 0 to 7 are
        /// Node1000, so at index 8 (the first Node1100 row) Point(0, 8) is added. Rows 8 to 12 are
        /// Node1100, so at index 13 Point(8, 13) is added, and so on. A group that appears in two
        /// separate runs, or two groups mapping to the same id, makes Add throw.
        /// </summary>
        private static void BuildRangeDictionary()
        {
            // Despite its name, nEnd holds the index at which the current group's run began; it
            // becomes X of the Point recorded when that run closes. It starts at 0 because the
            // first run begins at the first row.
            var nEnd = 0;
            // Index of the row being visited. It is incremented at the bottom of the loop, so
            // inside the loop body it equals the position of item in Items. After the loop it
            // equals the row count.
            var nItem = 0;


            // Seeded with the group of the first row, so the first iteration sees no group change
            // and records nothing. If the first row belonged to another group, the first iteration
            // would add an empty Point(0, 0) under Node1000's id, and later entries would then be
            // keyed by different names.
            var strNode = "Node1000";

            // Single forward pass over the rows in array order. Range detection depends on
            // comparing each row's group with the group of the row before it, held in strNode, so
            // the result is correct only when every group's rows sit next to each other.
            foreach (var item in Items)
            {
                // Fires on a group boundary (this row's group differs from the previous row's) or
                // on the last row, so the final run, which has no following row to trigger a
                // change, still gets an entry. GetLength(0) on this one-dimensional array is its
                // length, so nItem + 1 equals it only for the last row. On the last row of a long
                // final group only the second test is true.
                if (item.strGroup != strNode || nItem + 1 == Items.GetLength(0))
                {
                    // Separates an ordinary boundary, where the run ends just before the current
                    // row, from the last row, where the run must include the current row. A
                    // boundary that happens to fall on the last row takes the else branch.
                    if (nItem + 1 != Items.GetLength(0))
                    {
                        // Records the run that just ended, under the id of the previous row's
                        // group (strNode), as Point(start, current index). For example, when nItem
                        // is 23 and the first Node1300 row is reached after the ten Node1200 rows
                        // that began at 13, Node1200 gets Point(13, 23). Dictionary.Add throws
                        // ArgumentException if that id is already present, for example when a
                        // group's rows were split into two runs.
                        NodeRangeDict.Add(TranslateNodeNameToId(strNode), new Point(nEnd, nItem));
                    }
                    else
                    {
                        // Closes the final run. Its exclusive end is nItem + 1, the row count, so
                        // the last row is included. The key again comes from strNode, the group of
                        // the row before the last. The last row must therefore share that group,
                        // as the closing Node2600 rows do; if it did not, it would be counted in
                        // the previous group's range and its own group would get no entry.
                        NodeRangeDict.Add(TranslateNodeNameToId(strNode), new Point(nEnd, nItem + 1));
                    }
                    // The current row opens the next run, so its index becomes the start of the
                    // next recorded range. On the last row this assignment also runs, but the loop
                    // ends right after it and the value is not used.
                    nEnd = nItem;
                }
                // Keeps nItem equal to the index of the next row to be visited; after the final
                // iteration it equals the length of Items, which the trailing entry below relies
                // on.
                nItem++;
                // Updated only after the boundary test, so on the next iteration strNode still
                // names the group of the row just finished. That is why the ranges above are keyed
                // by strNode and not by item.strGroup.
                strNode = item.strGroup;
            }

            // Adds an empty range at the end for tree node id 2700: X and Y both equal the row
            // count, so a loop from X while index < Y visits no row. The key is hard-coded rather
            // than translated, and Add throws if a translated group id is also 2700.
            NodeRangeDict.Add(2700, new Point(nItem, nItem));
        }

        /// <summary>
        /// translate the node name to its tree node id
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static int TranslateNodeNameToId(string name)
        {
            // Position counter into TreeNodeNames, used to read the matching entry of TreeNodeIDs.
            // The two collections must be aligned position by position for the returned id to
            // belong to the matched names.
            var index = 0;
            // Linear scan in the order of TreeNodeNames. BuildRangeDictionary calls this once per
            // group during type initialization, so the cost is paid once per recorded range.
            foreach(var node in PureComponentTreeViewConstant.TreeNodeNames)
            {
                // An entry matches if either of its first two names equals the group name. String
                // == in C# is an ordinal, case-sensitive comparison, so node8 and Node1000 do not
                // match. The first matching entry in list order wins, even if later entries carry
                // the same name.
                if (node[0] == name || node[1] == name)
                {
                    // Returns the id stored at the same position as the matched names, so one name
                    // entry yields exactly one id. For example, a match at position 3 returns
                    // TreeNodeIDs[3].
                    return PureComponentTreeViewConstant.TreeNodeIDs[index];
                }
                // Advanced only after a miss, so on a match index still points at the matched
                // entry.
                index++;
            }
            // No entry carries the name, so -1 comes back. In BuildRangeDictionary one unmatched
            // group is stored under key -1, and a second unmatched group makes Dictionary.Add
            // throw. The exception fails type initialization, so a new group key in Items needs a
            // matching tree-node entry.
            return -1;
        }

        /// <summary>
        /// find the property in the grid by its property id
        /// </summary>
        /// <param name="PropertyId">property id</param>
        /// <returns>property in grid</returns>
        public static PureProperty FindProperty(long PropertyId)
        {
            // Fallback result, returned as is when no row carries the id. A miss therefore gives a
            // default-constructed PureProperty rather than null, and callers such as
            // GetPropertyTypeValue go on to read its fields. The fallback object is built on every
            // call, even when a row is found.
            var Property = new PureProperty();
            // Linear scan over every row in array order; lookups cost time proportional to the row
            // count and nothing is cached, so callers that query many ids repeat the full scan
            // each time.
            foreach (var item in Items)
            {
                // Compares the id with both id fields, so a row can be found by either of them.
                // For example, if the AvailTemp row stores 906 and 907 in these two fields, both
                // FindProperty(906) and FindProperty(907) return that row. Passing NullPropertyId
                // (-1) matches the first row whose either id field holds -1, if any.
                if (item.lPropertyId == PropertyId || item.lPropertyId2 == PropertyId)
                {
                    // Returns the catalogue row itself, with its group, label, rules and ids
                    // exactly as built during type initialization.
                    Property = item;
                    // Stops at the first hit, so if two rows carried the same id, the one earlier
                    // in Items would always be returned and the later one would never be reached.
                    break;
                }
            }
            // Either the first matching row or the default object created at the top. Nothing in
            // the result marks a miss, so a caller must compare the ids it gets back with the id
            // it asked for to detect one.
            return Property;
        }

        /// <summary>
        /// get the property type
        /// </summary>
        /// <param name="PropertyId"></param>
        /// <returns></returns>
        public static TypeValues GetPropertyTypeValue(long PropertyId)
        {
            // Looks up the row with the same linear scan. An id that no row carries yields the
            // default-constructed PureProperty, whose nValidationId then decides the result
            // through the switch below.
            var Property = FindProperty(PropertyId);
            // The result depends only on the row's input rule, not on its unit rule or group. For
            // example, the molecular-weight row (id 1, NUMBER_GE_0) yields Real and the alias row
            // (id 903, TEXT_INPUT) yields String.
            switch (Property.nValidationId)
            {
                // All seven numeric rules in this block share one result, so a new numeric rule
                // needs its own case label added here; otherwise it falls to the default branch
                // and is typed Boolean. NUMBER_GE_0 covers rows such as constant heat capacity (id
                // 71) and the oxygen-demand rows.
                case CntValidRule.NUMBER_GE_0:
                // NUMBER_GT_0 covers rows such as the critical-volume row (id 33) and the
                // particle-size rows (476 to 478), all typed Real.
                case CntValidRule.NUMBER_GT_0:
                // ANY_NUMBER covers the correlation coefficients, for example C1 of Node2005 (id
                // 72), and signed values such as the heat of formation (id 58).
                case CntValidRule.ANY_NUMBER:
                // NUMBER_FRACTION is used by the void-fraction (116) and porosity (117) rows of
                // Node2100; both come back as Real.
                case CntValidRule.NUMBER_FRACTION:
                // PH_NUMBER is used by the three pH rows of Node2600 (ids 470, 472 and 474); their
                // comment rows use TEXT_INPUT and so map to String instead.
                case CntValidRule.PH_NUMBER:
                // PERCENT_NUM is used by the storage-humidity (489) and water-content (490) rows,
                // which also carry PERCENT_UOM.
                case CntValidRule.PERCENT_NUM:
                // TEMP_NUM covers temperature rows such as boiling point (35) and flash point
                // (381). It also covers the HighTemp rows of the Node2025 to Node2080 groups,
                // whose unit rule is EMPTY_UOM, because only the input rule is checked.
                case CntValidRule.TEMP_NUM:
                    // Numeric rules map to Real whether or not the row has a unit.
                    // For example, Rackett parameter (NUMBER_GT_0, EMPTY_UOM) and
                    // critical pressure (PRESSURE) both map to Real.
                    return TypeValues.Real;
                // Free-text rows map to String. TEXT_INPUT covers codes and notes such as the CAS
                // code (916). The result is the same whether or not the row passes a default
                // string argument.
                case CntValidRule.TEXT_INPUT:
                // DEF_TEXT_INPUT rows, such as the atom rows of Node1700 (38 to 47) and the phase
                // row (30) whose string argument is Particle Size, are typed String as well.
                case CntValidRule.DEF_TEXT_INPUT:
                    return TypeValues.String;
                // Every other rule lands here, including EMPTY and any rule not listed above.
                default:
                    // Catches CntValidRule.EMPTY, used by the yes/no rows such as light
                    // sensitivity (485) and by the unit-of-measure rows, together with any rule
                    // added later without its own case. The sensitivity rows therefore come back
                    // as Boolean.
                    return TypeValues.Boolean;
            }
        }

    }
}
