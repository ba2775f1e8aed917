using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// Copies reaction data sets, reactions and their elements, for reverting an edit and for
    /// "new same as" and copied reactions.
    /// </summary>
    public class ReactionDataCopyTool
    {
        /// <summary>
        /// The one copy tool.
        /// </summary>
        private static readonly ReactionDataCopyTool m_singleton = new ReactionDataCopyTool();

        /// <summary>
        /// Gets the copy tool.
        /// </summary>
        /// <returns>The one copy tool.</returns>
        public static ReactionDataCopyTool GetSingleton()
        {
            return m_singleton;
        }

        /// <summary>
        /// Copies a data set with its reactions; the copy keeps the ids, and its elements refer
        /// to the manager project's current components of the same ids.
        /// </summary>
        /// <param name="source">The data set.</param>
        /// <param name="manager">The reaction manager of the project.</param>
        /// <returns>The copy.</returns>
        public ReactionDataSet CloneReactionDataSet(ReactionDataSet source, ReactionSetManager manager)
        {
            ReactionDataSet copy = source.Clone();
            foreach (Reaction reaction in copy.Reactions.Values)
            {
                PointAtProjectComponents(reaction, manager);
            }
            return copy;
        }

        /// <summary>
        /// Copies a reaction; the copy keeps the ids, and its elements refer to the manager
        /// project's current components of the same ids.
        /// </summary>
        /// <param name="source">The reaction.</param>
        /// <param name="manager">The reaction manager of the project.</param>
        /// <returns>The copy.</returns>
        public Reaction CloneReaction(Reaction source, ReactionSetManager manager)
        {
            Reaction copy = source.Clone();
            PointAtProjectComponents(copy, manager);
            return copy;
        }

        /// <summary>
        /// Copies an element of a reaction; the copy refers to the same component.
        /// </summary>
        /// <param name="source">The element.</param>
        /// <returns>The copy.</returns>
        public ReactElement CloneReactElement(ReactElement source)
        {
            return source.Clone();
        }

        /// <summary>
        /// Points the elements and the key component of a copied reaction at the project's
        /// components of the same ids, where the project holds them.
        /// </summary>
        private static void PointAtProjectComponents(Reaction reaction, ReactionSetManager manager)
        {
            MaterialManager materialManager = manager.Project.MaterialManager;
            foreach (ReactElement element in reaction.AllElements())
            {
                element.Component = FindPureComponent(materialManager, element.MaterialID) ?? element.Component;
            }
            if (reaction.KeyComponent != null)
            {
                reaction.KeyComponent = FindPureComponent(materialManager, reaction.KeyComponent.MaterialID) ?? reaction.KeyComponent;
            }
        }

        /// <summary>
        /// Finds a pure component of a project by id.
        /// </summary>
        /// <returns>The component, or null when the project has no pure component of that id.</returns>
        private static PureComponent FindPureComponent(MaterialManager materialManager, long lMaterialID)
        {
            MaterialBase material;
            materialManager.Materials.TryGetValue(lMaterialID, out material);
            return material as PureComponent;
        }
    }
}
