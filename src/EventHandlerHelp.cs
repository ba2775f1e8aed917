using System;                
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.BatchPlus.ResourceDialogs
{
    /// <summary>
    /// Delegate to handle selected change
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="args">MethodSelectChangedEventArgs</param> 
    public delegate void MethodSelectChanged(object sender, MethodSelectChangedArg args);

    /// <summary>
    /// Notify pure component had been changed
    /// </summary>
    public delegate void ChangedPureComponentHandler();

    /// <summary>
    /// Notify pure component will be changed
    /// </summary>
    public delegate void ChangingPureComponentHandler();

    /// <summary>
    /// Result comes back through the out parameter; true means the pure component with this ID is
    /// not in use.
    /// </summary>
    public delegate void HasPureComponentBeenUsed(long lPureCompId, out bool bNotUsed);

    /// <summary>
    /// Imported materials come back through the out list; the params array lets callers pass one or
    /// many source materials from the given bank.
    /// </summary>
    public delegate void ImportMaterialHandler(out List<BelneLia.BatchPlus.Types.MaterialBase> importedList, ApplicationABPD.MaterialDataBank sourceBank, params BelneLia.BatchPlus.Types.MaterialBase[] sourceMaterialArray);
}
