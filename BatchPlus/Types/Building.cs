namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A building that equipment units are placed in.
    /// </summary>
    public class Building : EquipmentLocation
    {
    }
}
