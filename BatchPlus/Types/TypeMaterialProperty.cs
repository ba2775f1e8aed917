namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A kind of material property that the program defines.
    /// </summary>
    public partial class TypeMaterialProperty : TypeCustomMaterialProperty
    {
    }
}
