/*
 * Event data giving the row and column of a grid cell whose button was clicked; both indices are
 * fixed at construction.
 */
using System;
using System.Windows.Forms;

namespace myreminders
{
    public class DataGridCellButtonClickEventArgs : EventArgs
    {
        private int _row, _col;

        public DataGridCellButtonClickEventArgs(int row, int col)
        {
            _row = row;
            _col = col;
        }

        public int RowIndex
        {
            get { return _row; }
        }

        public int ColIndex
        {
            get { return _col; }
        }
    }
}
