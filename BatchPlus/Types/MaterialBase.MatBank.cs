using System;
using System.Collections.Generic;

namespace BelneLia.BatchPlus.Types
{
    /// <summary>
    /// The copy of a material that the select-material dialog stages for import (through
    /// DeepCopyTool), so that renaming or re-pointing the copy leaves the bank's material as it is.
    /// </summary>
    public partial class MaterialBase : ICloneable
    {
        /// <summary>
        /// Copies the material with copies of its property values and, for a mixture or cell,
        /// of its composition entries and their component materials.
        /// </summary>
        /// <returns>The copy.</returns>
        public object Clone()
        {
            MaterialBase copy = (MaterialBase)MemberwiseClone();
            copy.m_sdProperties = new SortedDictionary<long, MaterialProperty>();
            foreach (KeyValuePair<long, MaterialProperty> kvp in m_sdProperties)
            {
                copy.m_sdProperties.Add(kvp.Key, kvp.Value == null ? null : (MaterialProperty)kvp.Value.Clone());
            }
            if (copy is Mixture)
            {
                ((Mixture)copy).Composition = CopyComposition(((Mixture)this).Composition);
            }
            else if (copy is Cell)
            {
                ((Cell)copy).Composition = CopyComposition(((Cell)this).Composition);
            }
            return copy;
        }

        /// <summary>
        /// Copies the entries of a composition, each with a copy of its material.
        /// </summary>
        private static List<Component> CopyComposition(List<Component> lstComposition)
        {
            if (lstComposition == null)
            {
                return null;
            }
            List<Component> lstCopy = new List<Component>();
            foreach (Component component in lstComposition)
            {
                Component copy = component.Clone();
                copy.Material = (PureComponent)component.Material.Clone();
                lstCopy.Add(copy);
            }
            return lstCopy;
        }
    }
}
