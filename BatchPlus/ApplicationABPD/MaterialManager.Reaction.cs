using System.Collections.Generic;
using BelneLia.BatchPlus.Operations.Configuration;
using BelneLia.BatchPlus.Types;

namespace BelneLia.BatchPlus.ApplicationABPD
{
    /// <summary>
    /// The pure components of a project, as the reaction dialogs list them.
    /// </summary>
    public partial class MaterialManager
    {
        /// <summary>
        /// Gets the pure components of the project that are not deleted, in name order.
        /// </summary>
        public List<PureComponent> PureComponents
        {
            get
            {
                List<PureComponent> lstComponents = new List<PureComponent>();
                foreach (MaterialBase material in Materials.Values)
                {
                    PureComponent component = material as PureComponent;
                    if (component != null && component.MaterialStatus != PersistenceStatus.Deleted)
                    {
                        lstComponents.Add(component);
                    }
                }
                lstComponents.Sort(MaterialNameComparer.GetSingleton());
                return lstComponents;
            }
        }
    }
}
