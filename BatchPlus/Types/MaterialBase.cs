using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material of a project: a pure component, mixture, cell, utility or pseudo component,
    /// with its properties keyed by property id.
    /// </summary>
    public partial class MaterialBase
    {
        /// <summary>
        /// The properties, by property id.
        /// </summary>
        private SortedDictionary<long, MaterialProperty> m_sdProperties = new SortedDictionary<long, MaterialProperty>();

        /// <summary>
        /// Gets or sets the id of the material.
        /// </summary>
        public long MaterialID { get; set; }

        /// <summary>
        /// Gets or sets the name of the material.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the kind of the material, one of MaterialType.
        /// </summary>
        public int MaterialTypeID { get; set; }

        /// <summary>
        /// Gets or sets what the store must do with the material on the next submit.
        /// </summary>
        public PersistenceStatus MaterialStatus { get; set; }

        /// <summary>
        /// Gets or sets the properties, by property id.
        /// </summary>
        public SortedDictionary<long, MaterialProperty> Properties
        {
            get
            {
                return m_sdProperties;
            }
            set
            {
                m_sdProperties = value;
            }
        }

        /// <summary>
        /// Gets a property of the material.
        /// </summary>
        /// <param name="lPropertyID">The property id.</param>
        /// <returns>The property, or null when the material has none of that id.</returns>
        public MaterialProperty GetProperty(long lPropertyID)
        {
            MaterialProperty property;
            m_sdProperties.TryGetValue(lPropertyID, out property);
            return property;
        }

        /// <summary>
        /// Creates an empty material of a kind.
        /// </summary>
        /// <param name="nMaterialTypeID">The kind, one of MaterialType.</param>
        /// <returns>The material of the class of that kind.</returns>
        public static MaterialBase CreateMaterial(int nMaterialTypeID)
        {
            MaterialBase material;
            switch (nMaterialTypeID)
            {
                case MaterialType.PureComponent:
                    material = new PureComponent();
                    break;
                case MaterialType.Mixture:
                    material = new Mixture();
                    break;
                case MaterialType.Cell:
                    material = new Cell();
                    break;
                case MaterialType.Utility:
                    material = new Utility();
                    break;
                case MaterialType.Variable:
                    material = new PseudoComponent();
                    break;
                default:
                    material = new MaterialBase();
                    break;
            }
            material.MaterialTypeID = nMaterialTypeID;
            return material;
        }

        /// <summary>
        /// Gets the name of the material.
        /// </summary>
        /// <returns>The name.</returns>
        public override string ToString()
        {
            return Name;
        }
    }
}
