using System.Collections.Generic;
using BelneLia.BatchPlus.DataAccessLayer;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// A batch-process project: its stores and the managers of its materials, equipment,
    /// reactions and emission control devices. There is one project object per project; a
    /// project without store files starts empty and gets them on its first submit.
    /// </summary>
    public partial class Project : ApplicationALTAVAN.Project
    {
        /// <summary>The open projects, by project key.</summary>
        private static readonly Dictionary<string, Project> m_dicProjects = new Dictionary<string, Project>();

        /// <summary>The locations of the project.</summary>
        private readonly ABPDProjectNamesLocations m_locations;

        /// <summary>The project store.</summary>
        private readonly ProjectStore m_storeProject;

        /// <summary>The material store.</summary>
        private readonly ProjectStore m_storeMaterial;

        /// <summary>The equipment store.</summary>
        private readonly ProjectStore m_storeEquipment;

        /// <summary>The material manager, made on first use.</summary>
        private MaterialManager m_materialManager;

        /// <summary>The equipment manager, made on first use.</summary>
        private EquipmentManager m_equipmentManager;

        /// <summary>The reaction manager, made on first use.</summary>
        private ReactionSetManager m_reactionSetManager;

        /// <summary>The emission control device manager, made on first use.</summary>
        private EmissionCtrlDeviceManager m_emissionCtrlDeviceManager;

        /// <summary>
        /// Opens the stores of a project.
        /// </summary>
        /// <param name="locations">The locations of the project.</param>
        private Project(ABPDProjectNamesLocations locations)
            : base(locations)
        {
            m_locations = locations;
            // Stores that share one file share one store object, so that one store's submit
            // doesn't write over the others' tables.
            m_storeProject = new ProjectStore(locations.FullPathProject);
            m_storeMaterial = locations.FullPathMaterial == m_storeProject.FullPath ? m_storeProject : new ProjectStore(locations.FullPathMaterial);
            m_storeEquipment = locations.FullPathEquipment == m_storeProject.FullPath ? m_storeProject
                : locations.FullPathEquipment == m_storeMaterial.FullPath ? m_storeMaterial : new ProjectStore(locations.FullPathEquipment);
        }

        /// <summary>
        /// Gets the project of the given locations, opening it on the first request.
        /// </summary>
        /// <param name="locations">The locations of the project.</param>
        /// <returns>The one project object of those locations.</returns>
        public static Project GetProject(ABPDProjectNamesLocations locations)
        {
            lock (m_dicProjects)
            {
                Project project;
                if (!m_dicProjects.TryGetValue(locations.ProjectKey, out project))
                {
                    project = new Project(locations);
                    m_dicProjects.Add(locations.ProjectKey, project);
                }
                return project;
            }
        }

        /// <summary>
        /// Opens the stores of another project (usually a working copy of them) to read from,
        /// as a new project object apart from the open projects.
        /// </summary>
        /// <param name="locations">The locations of the stores.</param>
        /// <returns>A project object over those stores.</returns>
        public static Project GetProjectForImport(ABPDProjectNamesLocations locations)
        {
            return new Project(locations);
        }

        /// <summary>
        /// Closes a project: the next GetProject for its locations reads it from its stores again.
        /// </summary>
        /// <param name="locations">The locations of the project.</param>
        public static void CloseProject(ABPDProjectNamesLocations locations)
        {
            lock (m_dicProjects)
            {
                m_dicProjects.Remove(locations.ProjectKey);
            }
        }

        /// <summary>
        /// Gets the locations of the project.
        /// </summary>
        public ABPDProjectNamesLocations Locations
        {
            get
            {
                return m_locations;
            }
        }

        /// <summary>
        /// Gets the project store: defaults and reactions.
        /// </summary>
        public ProjectStore ProjectStore
        {
            get
            {
                return m_storeProject;
            }
        }

        /// <summary>
        /// Gets the material store.
        /// </summary>
        public ProjectStore MaterialStore
        {
            get
            {
                return m_storeMaterial;
            }
        }

        /// <summary>
        /// Gets the equipment store: plants, equipment and emission control devices.
        /// </summary>
        public ProjectStore EquipmentStore
        {
            get
            {
                return m_storeEquipment;
            }
        }

        /// <summary>
        /// Gets the manager of the project's materials.
        /// </summary>
        public MaterialManager MaterialManager
        {
            get
            {
                if (m_materialManager == null)
                {
                    m_materialManager = new MaterialManager(this);
                }
                return m_materialManager;
            }
        }

        /// <summary>
        /// Gets the manager of the project's plants and equipment.
        /// </summary>
        public EquipmentManager EquipmentManager
        {
            get
            {
                if (m_equipmentManager == null)
                {
                    m_equipmentManager = new EquipmentManager(this);
                }
                return m_equipmentManager;
            }
        }

        /// <summary>
        /// Gets the manager of the project's reaction data sets.
        /// </summary>
        public ReactionSetManager ReactionSetManager
        {
            get
            {
                if (m_reactionSetManager == null)
                {
                    m_reactionSetManager = new ReactionSetManager(this);
                }
                return m_reactionSetManager;
            }
        }

        /// <summary>
        /// Gets the manager of the project's emission control devices.
        /// </summary>
        public EmissionCtrlDeviceManager EmissionControlDeviceManager
        {
            get
            {
                if (m_emissionCtrlDeviceManager == null)
                {
                    m_emissionCtrlDeviceManager = new EmissionCtrlDeviceManager(this);
                }
                return m_emissionCtrlDeviceManager;
            }
        }

        /// <summary>
        /// Checks that a temperature is not below absolute zero.
        /// </summary>
        /// <param name="dValue">The temperature.</param>
        /// <param name="strUOM">Its unit, a unit of the Temperature list.</param>
        /// <param name="strMessage">Set to the message for the user when it is refused, else empty.</param>
        /// <returns>True when the temperature is valid.</returns>
        public static bool ResourceDlgTempValidation(double dValue, string strUOM, out string strMessage)
        {
            strMessage = string.Empty;
            double dKelvin = ABPDConversion.UserToInternal(strUOM, dValue, 1.0, 1.0);
            if (dKelvin < 0.0)
            {
                double? dZero = ABPDConversion.ConvertUOM("K", 0.0, strUOM);
                strMessage = "The temperature " + dValue.ToString() + " " + strUOM + " is below absolute zero ("
                    + (dZero.HasValue ? dZero.Value.ToString("0.##") : "0") + " " + strUOM + ").";
                return false;
            }
            return true;
        }
    }
}
