namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A property of an equipment class that the user defined.
    /// </summary>
    public partial class TypeCustomEquipmentProperty : TypeEquipmentProperty
    {
    }
}
