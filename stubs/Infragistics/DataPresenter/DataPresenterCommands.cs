// Stands in for DataPresenterCommands of the Infragistics NetAdvantage WPF DataPresenter: the
// routed commands a grid carries out through XamDataGrid.ExecuteCommand, known by their names.
using System.Windows.Input;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// The commands of the data grid.
    /// </summary>
    public static class DataPresenterCommands
    {
        /// <summary>
        /// Unselects every record and cell of the grid.
        /// </summary>
        public static readonly RoutedCommand ClearAllSelected = new RoutedCommand("ClearAllSelected", typeof(DataPresenterCommands));

        /// <summary>
        /// Deletes the selected records from the grid and its data source.
        /// </summary>
        public static readonly RoutedCommand DeleteSelectedDataRecords = new RoutedCommand("DeleteSelectedDataRecords", typeof(DataPresenterCommands));
    }
}
