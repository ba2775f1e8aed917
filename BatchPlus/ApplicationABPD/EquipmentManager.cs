using System.Collections.Generic;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The plants, equipment classes and equipment of a project, kept in its equipment store.
    /// </summary>
    public partial class EquipmentManager
    {
        /// <summary>
        /// The project of the equipment.
        /// </summary>
        private readonly Project m_project;

        /// <summary>
        /// The plants with their equipment, by plant id.
        /// </summary>
        private readonly SortedDictionary<long, Plant> m_sdPlants = new SortedDictionary<long, Plant>();

        /// <summary>
        /// The properties of the equipment classes, by property id.
        /// </summary>
        private readonly SortedDictionary<long, TypeEquipmentProperty> m_sdTypeEquipmentProperties = new SortedDictionary<long, TypeEquipmentProperty>();

        /// <summary>
        /// Creates the equipment manager of a project.
        /// </summary>
        /// <param name="project">The project.</param>
        public EquipmentManager(Project project)
        {
            m_project = project;
        }

        /// <summary>
        /// Gets the equipment manager of a project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>The project's equipment manager.</returns>
        public static EquipmentManager GetEquipmentManager(Project project)
        {
            return project.EquipmentManager;
        }

        /// <summary>
        /// Gets the project of the equipment.
        /// </summary>
        public Project Project
        {
            get
            {
                return m_project;
            }
        }

        /// <summary>
        /// Gets or sets whether the project is opened only to import equipment from it.
        /// </summary>
        public bool ForImport { get; set; }

        /// <summary>
        /// Gets the plants with their equipment, by plant id.
        /// </summary>
        public SortedDictionary<long, Plant> Plants
        {
            get
            {
                EnsurePlantsLoaded();
                return m_sdPlants;
            }
        }

        /// <summary>
        /// Gets the properties of the equipment classes, by property id.
        /// </summary>
        public SortedDictionary<long, TypeEquipmentProperty> TypeEquipmentProperties
        {
            get
            {
                EnsureClassesLoaded();
                return m_sdTypeEquipmentProperties;
            }
        }
    }
}
