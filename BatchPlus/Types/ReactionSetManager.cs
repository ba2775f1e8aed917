namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The reaction data sets of a project, kept in its project store.
    /// </summary>
    public partial class ReactionSetManager
    {
        /// <summary>
        /// The project of the reactions.
        /// </summary>
        private readonly ApplicationABPD.Project m_project;

        /// <summary>
        /// Creates the reaction manager of a project.
        /// </summary>
        /// <param name="project">The project.</param>
        public ReactionSetManager(ApplicationABPD.Project project)
        {
            m_project = project;
        }

        /// <summary>
        /// Gets the project of the reactions.
        /// </summary>
        public ApplicationABPD.Project Project
        {
            get
            {
                return m_project;
            }
        }
    }
}
