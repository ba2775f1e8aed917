namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// An emission control device that condenses vent gas by flashing it against a utility.
    /// </summary>
    public class FlashEmissionDevice : EmissionControlDevice
    {
        /// <summary>
        /// The kind of a flash device as the store keeps it.
        /// </summary>
        public const string TYPE_NAME = "Flash";

        /// <summary>
        /// Gets the kind of the device as the store keeps it.
        /// </summary>
        public override string DeviceType
        {
            get
            {
                return TYPE_NAME;
            }
        }
    }
}
