namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// One choice of the drop-down list of a custom material property.
    /// </summary>
    public class CustomMaterialPropDropdownData
    {
        /// <summary>The id of the custom property the choice belongs to.</summary>
        public long lPropertyID;

        /// <summary>The text of the choice.</summary>
        public string strPropDropdownChoice;
    }
}
