using System;
using System.Windows.Forms;
using System.Drawing;

namespace myreminders
{
	/// <summary>
	/// DataGridButtonColumn is a custom DataGridTextBoxColumn that paints a button bitmap in each
	/// cell, the pressed bitmap while the mouse is down on that cell. A mouse down and up on the
	/// same cell of its column raises CellButtonClicked. HandleMouseDown and HandleMouseUp are
	/// attached to the grid's mouse events.
	/// </summary>
	public class DataGridButtonColumn : DataGridTextBoxColumn
	{
		public event DataGridCellButtonClickEventHandler CellButtonClicked;

		private Bitmap _buttonFace;
		private Bitmap _buttonFacePressed;
		private int _columnNum;
		private int _pressedRow = -1;

		public DataGridButtonColumn(int colNum, Bitmap buttonFace, Bitmap buttonFacePressed)
		{
			_columnNum = colNum;
			_buttonFace = buttonFace;
			_buttonFacePressed = buttonFacePressed;
		}

		/// <summary>
		/// No text box is shown, so the cell takes no typing.
		/// </summary>
		protected override void Edit(CurrencyManager Source, int Rownum, Rectangle Bounds, bool ReadOnly, string InstantText, bool CellIsVisible)
		{
		}

		public void HandleMouseDown(object sender, MouseEventArgs e)
		{
			DataGrid dg = (DataGrid) sender;
			DataGrid.HitTestInfo hti = dg.HitTest(e.X, e.Y);
			if(hti.Type == DataGrid.HitTestType.Cell && hti.Column == _columnNum)
			{
				_pressedRow = hti.Row;
				dg.Invalidate();
			}
		}

		public void HandleMouseUp(object sender, MouseEventArgs e)
		{
			DataGrid dg = (DataGrid) sender;
			DataGrid.HitTestInfo hti = dg.HitTest(e.X, e.Y);
			int row = _pressedRow;
			_pressedRow = -1;
			if(row == -1)
				return;
			dg.Invalidate();
			if(hti.Type == DataGrid.HitTestType.Cell && hti.Column == _columnNum && hti.Row == row && CellButtonClicked != null)
				CellButtonClicked(this, new DataGridCellButtonClickEventArgs(row, _columnNum));
		}

		protected override void Paint(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
		{
			Bitmap face = (RowNum == _pressedRow) ? _buttonFacePressed : _buttonFace;
			g.FillRectangle(BackBrush, Bounds);
			g.DrawImage(face, Bounds.X + (Bounds.Width - face.Width) / 2, Bounds.Y + (Bounds.Height - face.Height) / 2, face.Width, face.Height);
		}
	}
}
