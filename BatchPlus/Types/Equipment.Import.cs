namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// What the import of equipment shows of a unit beside its name.
    /// </summary>
    public partial class Equipment
    {
        /// <summary>
        /// The id of the Capacity property of the equipment classes.
        /// </summary>
        private const long CapacityPropertyID = 1;

        /// <summary>
        /// Gets the text shown after the unit's name in a list of units: its capacity with its
        /// unit (e.g. "2000 l"); empty when the unit holds no capacity.
        /// </summary>
        public string ExtraInformation
        {
            get
            {
                EquipmentProperty ep;
                if (!Properties.TryGetValue(CapacityPropertyID, out ep) || string.IsNullOrEmpty(ep.Value))
                {
                    return string.Empty;
                }
                return string.IsNullOrEmpty(ep.UOM) ? ep.Value : ep.Value + " " + ep.UOM;
            }
        }
    }
}
