using System;
using BelneLia.BatchPlus.ApplicationALTAVAN;

namespace BelneLia.BatchPlus.Operations.Configuration
{
    /// <summary>
    /// The locations of a project with its material and equipment stores. A project named "P"
    /// keeps its materials and its equipment in its project file "P.bpj", as the import dialogs
    /// expect when they copy a chosen project file; a working copy of another project's file,
    /// opened for import, is "P.mwc" for its materials and "P.ewc" for its equipment.
    /// </summary>
    public class ABPDProjectNamesLocations : ALTAVANProjectNamesLocations
    {
        /// <summary>Extension of the material store.</summary>
        public const string MaterialExtension = ProjectExtension;

        /// <summary>Extension of the working copy of a material store.</summary>
        public const string MaterialWorkingCopyExtension = ".mwc";

        /// <summary>Extension of the equipment store.</summary>
        public const string EquipmentExtension = ProjectExtension;

        /// <summary>Extension of the working copy of an equipment store.</summary>
        public const string EquipmentWorkingCopyExtension = ".ewc";

        /// <summary>
        /// Creates the locations of a project.
        /// </summary>
        /// <param name="strPath">The project folder.</param>
        /// <param name="strFileName">The project name, or the file name of one of its stores.</param>
        public ABPDProjectNamesLocations(string strPath, string strFileName)
            : base(strPath, strFileName)
        {
        }

        /// <summary>
        /// Gets the file name of the material store.
        /// </summary>
        public string FileNameMaterial
        {
            get
            {
                return FileName + (IsWorkingCopy ? MaterialWorkingCopyExtension : MaterialExtension);
            }
        }

        /// <summary>
        /// Gets the full path of the material store.
        /// </summary>
        public string FullPathMaterial
        {
            get
            {
                return Path + FileNameMaterial;
            }
        }

        /// <summary>
        /// Gets the full path of the equipment store.
        /// </summary>
        public string FullPathEquipment
        {
            get
            {
                return Path + FileName + (IsWorkingCopy ? EquipmentWorkingCopyExtension : EquipmentExtension);
            }
        }

        /// <summary>
        /// Tells whether a store file extension is one of a working copy.
        /// </summary>
        /// <param name="strExtension">The extension with its dot.</param>
        /// <returns>True for ".mwc" and ".ewc".</returns>
        protected override bool IsWorkingCopyExtension(string strExtension)
        {
            return string.Equals(strExtension, MaterialWorkingCopyExtension, StringComparison.OrdinalIgnoreCase)
                || string.Equals(strExtension, EquipmentWorkingCopyExtension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
