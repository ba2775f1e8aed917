// Stands in for the entry point of the molecular structure renderer, which hands out its
// render and drawing engines.
namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// Creates the engines of the structure renderer.
    /// </summary>
    public static class MolecularEditorNetEngine
    {
        /// <summary>
        /// Creates an engine that draws molecules.
        /// </summary>
        /// <returns>A new render engine.</returns>
        public static IMoleculeRenderEngine CreateMoleculeRenderEngine()
        {
            return new MoleculeRenderEngine();
        }

        /// <summary>
        /// Creates an engine that reads connection tables and formulas.
        /// </summary>
        /// <returns>A new drawing engine.</returns>
        public static IMoleculeDrawingEngine CreateMoleculeDrawingEngine()
        {
            return new MoleculeDrawingEngine();
        }
    }
}
