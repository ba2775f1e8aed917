namespace ABPDUnmanagedInterface
{
    /// <summary>
    /// The services of the host program that the dialogs call back into. The host hands an object
    /// of this kind to ABPDUnmanagedAccessManager.ABPDUnmanagedCallBack; without a host it is null.
    /// </summary>
    public partial interface IABPDUnmanagedCallBack
    {
        /// <summary>
        /// Tells the host that the project was changed, so it marks the project modified.
        /// </summary>
        void NotifyProjectChange();

        /// <summary>
        /// Asks the host whether the project's process uses a material.
        /// </summary>
        /// <param name="lMaterialID">The material id.</param>
        /// <param name="strName">The material name.</param>
        /// <param name="strMessage">Set to the host's explanation when the material is in use.</param>
        /// <returns>True when the material is in use.</returns>
        bool MaterialInProject(long lMaterialID, string strName, ref string strMessage);

        /// <summary>
        /// Asks the host whether the project's process uses a mixture.
        /// </summary>
        bool MixtureInProject(long lMaterialID, string strName, ref string strMessage);

        /// <summary>
        /// Asks the host whether the project's process uses a cell.
        /// </summary>
        bool CellInProject(long lMaterialID, string strName, ref string strMessage);

        /// <summary>
        /// Asks the host whether the project's process uses an equipment unit.
        /// </summary>
        bool EquipmentInProject(long lEquipmentID, string strName, ref string strMessage);

        /// <summary>
        /// Tells the host that a pure component was renamed.
        /// </summary>
        void NotifyRenameComponentInProject(long lMaterialID, string strNewName);

        /// <summary>
        /// Tells the host that a mixture was renamed.
        /// </summary>
        void NotifyRenameMixtureInProject(long lMaterialID, string strNewName);

        /// <summary>
        /// Tells the host that a cell was renamed.
        /// </summary>
        void NotifyRenameCellInProject(long lMaterialID, string strNewName);

        /// <summary>
        /// Tells the host that a utility was renamed.
        /// </summary>
        void NotifyRenameUtilityInProject(long lMaterialID, string strNewName);

        /// <summary>
        /// Tells the host that an equipment unit was renamed.
        /// </summary>
        void NotifyRenameEquipmentInProject(long lEquipmentID, string strNewName);

        /// <summary>
        /// Converts a value from a user unit to the host's internal unit.
        /// </summary>
        /// <param name="strUOM">The user unit.</param>
        /// <param name="dValue">The value in that unit.</param>
        /// <param name="dMolecularWeight">The molecular weight, for units on a mole basis.</param>
        /// <param name="dDensity">The density, for units on a volume basis.</param>
        /// <returns>The value in the internal unit.</returns>
        double ConversionUserToInternal(string strUOM, double dValue, double dMolecularWeight, double dDensity);

        /// <summary>
        /// Gets the host's name of a unit written by the property-estimation program.
        /// </summary>
        /// <param name="strEstimationUnit">The unit as the estimation program writes it.</param>
        /// <returns>The host's name of the unit.</returns>
        string GetBPUnit(string strEstimationUnit);

        /// <summary>
        /// Extracts the material or equipment store from a compound project file.
        /// </summary>
        /// <param name="nKind">0 for the material store, 1 for the equipment store.</param>
        /// <param name="strFolder">The folder of the compound file.</param>
        /// <param name="strName">The compound file name without extension.</param>
        /// <param name="strExtractedFile">Set to the full path of the extracted store.</param>
        /// <returns>True when the store was extracted.</returns>
        bool GetMaterialOrEquipmentFileFromBpzFile(int nKind, string strFolder, string strName, ref string strExtractedFile);

        /// <summary>
        /// Registers a molecule view with the host under its name.
        /// </summary>
        void GetMoleculeHostWindow(string strName);

        /// <summary>
        /// Loads a molecule file into the host's molecule view of that name.
        /// </summary>
        /// <returns>True when the host loaded the file.</returns>
        bool LoadMoleculeHostWindowFilename(string strName, string strFileName);

        /// <summary>
        /// Loads a compressed molecule into the host's molecule view of that name.
        /// </summary>
        /// <returns>True when the host loaded the molecule.</returns>
        bool LoadMoleculeHostWindowCompressedString(string strName, string strCompressed);
    }
}
