namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// An equipment class that the user defined; it is kept in the project's equipment store,
    /// while the predefined classes come from the catalog.
    /// </summary>
    public class TypeCustomEquipment : TypeEquipment
    {
    }
}
