namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A factory that equipment units belong to.
    /// </summary>
    public class Factory : EquipmentLocation
    {
    }
}
