namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// An emission control device of an equipment unit. Its kind is given by the derived class:
    /// ApplicationABPD.PercentEmissionDevice or FlashEmissionDevice.
    /// </summary>
    public abstract class EmissionControlDevice
    {
        /// <summary>
        /// Gets or sets the equipment unit the device belongs to.
        /// </summary>
        public long EquipmentID { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the kind of the device as the store keeps it.
        /// </summary>
        public abstract string DeviceType { get; }

        /// <summary>
        /// Gives the name of the device, as lists show it.
        /// </summary>
        /// <returns>The name.</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
