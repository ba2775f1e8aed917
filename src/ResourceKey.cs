/*
 * Holds the string keys used to look up localized messages and labels in the resource set named by
 * RESOURCENAME in this assembly. It wraps a shared CultureHelper so callers can fetch plain or
 * formatted text by key. A static constructor fills a small table that maps numeric property IDs
 * to the keys of their display names, then creates the helper. The two null-message methods use
 * that table to choose between a message that names the property and a generic one. The other
 * methods pass straight through to the helper, and every member is static, so the table and helper
 * are shared by all callers.
 */
using BelneLia.BatchPlus.Operations.Configuration;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// used to define field resource ids or key
    /// </summary>
    public class ResourceKey
    {
        /// <summary>
        ///resource key of resource name retrieved from file to resource key constant
        /// </summary>
        public const string RESOURCENAME = "BelneLia.BatchPlus.ResourceDialogs.Properties.Resources";

        //key to batchplus
        public const string MATEIRAL_ERROR = "MaterialDialog";
        /// <summary>
        /// Each string value here is handed to the helper as a resource name, so it is the value,
        /// not the constant's name, that has to agree with an entry in the resource file; renaming
        /// a constant is harmless, editing its string is not.
        /// </summary>
        public const string BATCH_PLUS = "BatchPlus";
        public const string NULL_CELL = "NoCell";
        public const string NULL_MIXTURE = "NoMixture";
        public const string NOT_DOUBLE_VALUE = "NotDoubleValue";
        public const string NO_COMPOSITION = "NoComposition";
        public const string NULL_DENSITY_UOM = "NULLDensityUOM";
        public const string NULL_PRESSURE_UOM = "NULLPressureUOM";
        public const string NULL_TEMPERATURE_UOM = "NULLTemperatureUOM";
        public const string NULL_COST_VALUE = "NULLCostValue";
        public const string NULL_MATERIAL_NAME = "NULLMaterialName";
        public const string NULL_UTILITY_NAME = "NULLUtilityName";
        public const string NULL_CELL_NAME = "NULLCellName";
        public const string NULL_REACTION_DATA_SET_NAME = "NULLReactionDataSetName";
        public const string NULL_REACTION_NAME = "NULLReactionName";
        public const string DELETE_ITEM = "DeleteMaterial";
        public const string NO_PSEUDOCOMPONENT = "NoPseudocomponent";
        public const string MATERIAL_USED_IN_ECD = "MaterialUsedInEmissionControlDevice";
        public const string MATERIAL_USED_IN_STEP = "MaterialUsedInStep";
        public const string NULL_COMPONENT = "NULLComponent";
        public const string COMPONENT_DATA_NOT_FINISHED = "ComponentDataNotFinished";
        public const string CATEGORY_DATA_NOT_FINISHED = "CategoryDataNotFinished";
        public const string COMPONENT_DATA_DUPLICATE = "ComponentDataDuplicate";
        public const string CATEGORY_DATA_DUPLICATE = "CategoryDataDuplicate";
        public const string NULL_VALUE = "NULLValue";
        public const string NULL_UOM = "NULLUOM";
        public const string NULL_PROPERTY_VALUE = "NULLPropertyValue";
        public const string NULL_PROPERTY_UOM = "NULLPropertyUOM";
        /// <summary>
        /// These four keys are the display names reached through propertyIDNameDictionary; their
        /// localized text becomes the argument of the NULL_PROPERTY_UOM and NULL_PROPERTY_VALUE
        /// format strings.
        /// </summary>
        public const string PRESSUE_NAME = "Pressure";
        public const string TEMPERATURE_NAME = "Temperature";
        public const string MATERIAL_COST_NAME = "MaterialCost";
        public const string MASS_CELL_NAME = "MassPerCell";
        public const string ENTER_UTILITY_NAME = "EnterUtilityName";
        public const string RENAME_UTILITY_TITLE = "RenameUtiltiyTitle";
        public const string RENAME_UTILITY_MESSAGE = "RenameUtilityMessage";
        public const string ENTER_CELL_NAME = "EnterCellName";
        public const string RENAME_CELL_TITLE = "RenameCellTitle";
        public const string RENAME_CELL_MESSAGE = "RenameCellMessage";
        public const string ENTER_REACTION_DATA_SET_NAME = "EnterReactionDataSetName";
        public const string RENAME_REACTION_DATA_SET_TITLE = "RenameReactionDataSetTitle";
        public const string RENAME_REACTION_DATA_SET_MESSAGE = "RenameReactionDataSetMessage";
        public const string NEW_UTITLITY = "NewUtility";
        public const string NEW_CELL = "NewCell";
        public const string NEW_REACTION_DATA_SET = "NewReactionDataSet";
        public const string SAVE_CONFIRM = "ConfirmSave";
        public const string MATERIAL_DELETE_CONFIRM = "MaterialConfirmDelete";
        public const string DUPLICATE_MATERIAL_NAME = "DuplicateMaterialName";
        public const string DUPLICATE_UTILITY_NAME = "DuplicateUtilityName";
        public const string DUPLICATE_CELL_NAME = "DuplicateCellName";
        public const string DUPLICATE_REACTION_DATA_SET_NAME = "DuplicateReactionDataSetName";
        public const string DUPLICATE_REACTION_NAME = "DuplicateReactionName";
        public const string INPUT_INVALID = "InputInvalid";
        public const string LHHW = "LHHW";
        public const string POWER_LAW = "PowerLaw";
        public const string SHORT_CUT = "Shortcut";
        public const string NO_REACTION_INSERT = "NoReactionInsert";
        public const string NO_REACTION_COPY = "NoReactionCopy";
        public const string NO_REACTION_DELETE = "NoReactionDelete";
        public const string NO_REACTION_MOVE_DOWN = "NoReactionMoveDown";
        public const string NO_REACTION_MOVE_UP = "NoReactionMoveUp";
        public const string MOVE_BEYOND_FIRST_ROW = "MoveBeyondFirstRow";
        public const string MOVE_BEYOND_LASE_ROW = "MoveBeyondLastRow";
        public const string NO_REACTION = "NoReaction";
        public const string NULL_COEFFICIENT = "NULLCoefficient";
        public const string NULL_COMPONENT_IN_REACTION_DIALOG = "NULLComponentInReactionDialog";
        public const string NULL_PHASE = "NULLPhase";
        public const string NULL_EXPONENT = "NULLExponent";
        public const string REACT_COMPONENT_DUPLICATE = "ReactComponentDuplicate";
        public const string PRODUCT_COMPONENT_DUPLICATE = "ProductComponentDuplicate";
        public const string NO_REACTANT = "NoReactant";
        public const string NO_PRODUCT = "NoProduct";
        public const string COMPONENT_USEDIN_REACTANT = "ComponentUsedAsReactant";
        public const string TOLERANCE_ERROR = "ToleranceError";
        public const string CANNOT_DELETE_ITEM = "CannotDeleteItem";
        public const string PURECOMPONENT_USED_CURRENT_REACTION_SET = "PureComponentUsedInCurrentReactionDataSet";
        public const string PURECOMPONENT_USED_REACTION_SET = "PureComponentUsedInReactionDataSet";
        public const string PURECOMPONENT_USED_CURRENT_UTILITY = "PureComponentUsedInCurrentUtility";
        public const string NO_MOLECULAR_WEIGHT = "NoMolecularWeight";
        public const string UNEXPECT_ERROR = "UnexpectError";
        public const string ATOM_BALANCED = "AtomBalanced";
        public const string REACTANT_ATOM_BALANCED = "NegativeBalanced";
        public const string PRODUCT_ATOM_BALANCED = "PositiveBalanced";
        public const string OVERWRITE_ITEM = "OverwriteItem";

        public const string SelMatMoreThan100ImportWarning = "SelMatMoreThan100ImportWarning";
        public const string NISTPropertyCalculationsIgnored = "NISTPropertyCalculationsIgnored";
        public const string MaxNotGreaterThanMin = "MaxNotGreaterThanMin";
        public const string CANNOT_CHANGE_EDITING_ITEM = "CannotChangeEditingItem";

        public const string LOAD_EQUIPMENT_FAIL = "LoadEquipmentFailed";
        public const string MOLECULAR_WEIGHT_CHANGED = "MolecularWeightChanged";
        public const string ReplaceMaterial = "ReplaceMaterial";
        public const string ReplaceEquipment = "ReplaceEquipment";
        public const string NO_ROW_DELETE = "NoRowDelete";
        public const string EquipmentPropertyChangeMessage = "EquipmentPropertyChangeMessage";

        public const string FailedCreateNewProperty = "FailedCreateNewProperty";
        public const string CreateNewEquipmentProperty = "CreateNewEquipmentProperty";
        public const string CannotRenamePropertyIsUsed = "CannotRenamePropertyIsUsed";

        public const string MaterialLength = "MaterialLength";
        public const string EquipmentLength = "EquipmentLength";
        public const string EquipmentClassLength = "EquipmentClassLength";
        public const string ReactionSetLength = "ReactionSetLength";
        public const string ReactionLength = "ReactionLength";
        public const string EquipmentPropertyLength = "EquipmentPropertyLength";

        /// <summary>
        /// Builds the missing-unit message in two steps when the ID is known: the table gives a
        /// name key, the helper turns it into localized text, and that text is formatted into
        /// NULL_PROPERTY_UOM. For example, 906 maps to TEMPERATURE_NAME, whose localized text fills
        /// the format's placeholder. An ID not in the table, such as 1000, falls back to the
        /// unformatted NULL_UOM text.
        /// </summary>
        public static string GetNULLUOMMessage(long propertyID)
        {
            // The empty initial value is always replaced, because both branches assign message.
            string message = string.Empty;

            if (propertyIDNameDictionary.ContainsKey(propertyID) == true)
            {
                // The table stores a resource key rather than display text, so the property name
                // is localized in the same way as the surrounding message.
                string parameter = cultureHelper.GetString(propertyIDNameDictionary[propertyID]);
                message = cultureHelper.GetFormattedString(NULL_PROPERTY_UOM, parameter);
            }
            else
            {
                message = cultureHelper.GetString(NULL_UOM);
            }

            return message;
        }

        /// <summary>
        /// Works like GetNULLUOMMessage but with NULL_PROPERTY_VALUE for known IDs and NULL_VALUE
        /// otherwise. For example, 909 yields the MATERIAL_COST_NAME text formatted into the
        /// property-value message, while an unknown ID gets the generic one.
        /// </summary>
        public static string GetNULLValueMessage(long propertyID)
        {
            string message = string.Empty;

            if (propertyIDNameDictionary.ContainsKey(propertyID) == true)
            {
                string parameter = cultureHelper.GetString(propertyIDNameDictionary[propertyID]);
                message = cultureHelper.GetFormattedString(NULL_PROPERTY_VALUE, parameter);
            }
            else
            {
                message = cultureHelper.GetString(NULL_VALUE);
            }

            return message;
        }

        /// <summary>
        /// Forwards to the shared helper; any of the constants above, or another resource name, can
        /// be passed.
        /// </summary>
        public static string GetString(string resourceKey)
        {
            return cultureHelper.GetString(resourceKey);
        }

        /// <summary>
        /// A call with one non-array argument binds here. A single object[] argument binds to the
        /// params overload in its normal form instead, so its elements are passed as separate
        /// format arguments.
        /// </summary>
        public static string GetFormattedString(string resourceKey, object parameter)
        {
            return cultureHelper.GetFormattedString(resourceKey, parameter);
        }

        /// <summary>
        /// Accepts any number of format arguments, including none, and forwards the array
        /// unchanged.
        /// </summary>
        public static string GetFormattedString(string resourceKey, params object[] parameterrArray)
        {
            return cultureHelper.GetFormattedString(resourceKey, parameterrArray);
        }

        /// <summary>
        /// Maps property IDs to resource keys of their names. It is filled only by the static
        /// constructor and only read afterwards, so it currently holds four entries.
        /// </summary>
        private static Dictionary<long, string> propertyIDNameDictionary;
        /// <summary>
        /// Runs once, before the first access to a static method or field of this class; reading a
        /// const alone does not trigger it, because constants are compiled into the caller. If
        /// anything here throws, the type fails to initialize and every later call to a static
        /// method throws TypeInitializationException.
        /// </summary>
        static ResourceKey()
        {
            propertyIDNameDictionary = new Dictionary<long, string>();

            // Dictionary.Add throws on a repeated key, so each ID listed here must be distinct or
            // the static constructor fails.
            propertyIDNameDictionary.Add(904L, PRESSUE_NAME); //Pres
            propertyIDNameDictionary.Add(906L, TEMPERATURE_NAME); //Temp
            propertyIDNameDictionary.Add(909L, MATERIAL_COST_NAME); //MaterialCost
            propertyIDNameDictionary.Add(467L, MASS_CELL_NAME); //MassPerCell

            // Must match the resource file name 
            cultureHelper = new CultureHelper(RESOURCENAME, typeof(ResourceKey).Assembly);
        }

        /// <summary>
        /// Assigned only in the static constructor and shared by every static method; its place
        /// after the constructor in the source has no effect on initialization order.
        /// </summary>
        private static CultureHelper cultureHelper;
    }
}
