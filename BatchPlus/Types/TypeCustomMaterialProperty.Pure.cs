using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The drop-down choices of a custom material property.
    /// </summary>
    public partial class TypeCustomMaterialProperty
    {
        /// <summary>
        /// The choices of the property's drop-down list.
        /// </summary>
        private List<CustomMaterialPropDropdownData> m_lstDropDown = new List<CustomMaterialPropDropdownData>();

        /// <summary>
        /// Gets or sets the choices of the property's drop-down list (ValidationID 0); empty for
        /// other properties.
        /// </summary>
        public List<CustomMaterialPropDropdownData> DropDownList
        {
            get
            {
                return m_lstDropDown;
            }
            set
            {
                m_lstDropDown = value;
            }
        }
    }
}
