namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// Handles the import of materials into a project.
    /// </summary>
    public delegate void MaterialImportedHandler();
}
