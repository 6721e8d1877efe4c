/*
 * Declares the handler type for a button click inside a data grid cell.
 */
namespace myreminders
{
    public delegate void DataGridCellButtonClickEventHandler(object sender, DataGridCellButtonClickEventArgs e);
}
