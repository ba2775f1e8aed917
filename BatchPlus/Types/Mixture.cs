using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// A material that is a predefined mixture of components.
    /// </summary>
    public partial class Mixture : MaterialBase
    {
        /// <summary>
        /// Creates an empty Mixture.
        /// </summary>
        public Mixture()
        {
            MaterialTypeID = MaterialType.Mixture;
            Composition = new List<Component>();
        }

        /// <summary>
        /// Gets or sets the components with their amounts and phases.
        /// </summary>
        public List<Component> Composition { get; set; }

        /// <summary>
        /// Gets the active ingredient: the component whose material id the ActiveIngredient
        /// property holds, or null when none is chosen or it is no longer in the composition.
        /// </summary>
        public PureComponent ActiveIngredient
        {
            get
            {
                MaterialProperty property = GetProperty((long)MixturePropertyID.ActiveIngredient);
                long lMaterialID;
                if (property == null || property.PropertyStatus == PersistenceStatus.Deleted || !long.TryParse(property.Value, out lMaterialID))
                {
                    return null;
                }
                foreach (Component component in Composition)
                {
                    if (component.Material != null && component.Material.MaterialID == lMaterialID)
                    {
                        return component.Material;
                    }
                }
                return null;
            }
        }
    }
}
