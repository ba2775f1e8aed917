namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// An area of a site that equipment units are placed in.
    /// </summary>
    public class Area : EquipmentLocation
    {
    }
}
