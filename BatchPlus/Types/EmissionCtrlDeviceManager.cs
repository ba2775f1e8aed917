namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The emission control devices of a project by equipment unit, kept in its equipment store.
    /// </summary>
    public partial class EmissionCtrlDeviceManager
    {
        /// <summary>
        /// The project of the devices.
        /// </summary>
        private readonly ApplicationABPD.Project m_project;

        /// <summary>
        /// Creates the emission control device manager of a project.
        /// </summary>
        /// <param name="project">The project.</param>
        public EmissionCtrlDeviceManager(ApplicationABPD.Project project)
        {
            m_project = project;
        }

        /// <summary>
        /// Gets the project of the devices.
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
