using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace myreminders
{
	/// <summary>
	/// DataGridStatusColumn is a custom DataGridTextBoxColumn. It paints its cells
	/// with a grey background and black text; cells reading "Expired" are drawn
	/// with red text.
	/// 
	/// It extends the DataGridTextBoxColumn and it overrides the Paint() method.
	/// How to use this type of column:
	/// a) extend (inherit) the DataGridTextBoxColumn class
	/// b) override the Paint() method
	/// c) add the column to the DataGridTableStyle DataGridTableStyle dgts = ...
	/// add the following:
	/// DataGridStatusColumn dgs = new DataGridStatusColumn();
	/// d) dgts.GridColumnStyles.Add(dgs);
	/// 
	/// This control will not work with editable DataGrids
	/// </summary>
	public class DataGridStatusColumn : DataGridTextBoxColumn
	{
		private string _status;
		public string Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}

		/// <summary>
		/// The descriptor is not used, and the base column is built with no arguments.
		/// </summary>
		public DataGridStatusColumn(PropertyDescriptor pcol) : base()
		{
			
		}

		/// <summary>
		/// The edit overrides do nothing and Commit always reports success, so cells in this column
		/// cannot be edited.
		/// </summary>
		protected override void Abort(int RowNum)
		{
			
		}

		protected override bool Commit(CurrencyManager DataSource, int RowNum)
		{
			return true;
		}

		protected override void Edit(CurrencyManager Source, int Rownum, Rectangle Bounds, bool ReadOnly, string InstantText, bool CellIsVisible)
		{
			
		}

		/// <summary>
		/// The fixed 16 pixel height matches the preferred height and size below.
		/// </summary>
		protected override int GetMinimumHeight()
		{
			return 16;
		}

		protected override int GetPreferredHeight(Graphics g, object Value)
		{
			return 16;
		}

		protected override System.Drawing.Size GetPreferredSize(Graphics g, object Value)
		{
			return new Size(75, 16);
		}

		protected override void Paint(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum)
		{
			Brush backBrush = new SolidBrush(Color.FromArgb(222,222,222));
			Brush foreBrush = Brushes.Black;
			// The value text is compared with String.CompareTo, which is culture-sensitive. Only
			// text equal to "Expired" is drawn in red.
			String s = GetColumnValueAtRow(Source, RowNum).ToString();
			if(s.CompareTo("Expired") == 0)
				foreBrush = Brushes.Red;
			// Each overload fills the whole cell grey, then draws the text at its top-left corner.
			// AlignToRight is not used.
			g.FillRectangle(backBrush, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
			Font f = new Font(FontFamily.GenericSansSerif, 8.25f);
			g.DrawString(s, f, foreBrush, Bounds.X, Bounds.Y);
			f.Dispose();
			backBrush.Dispose();
		}

		protected override void Paint(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum, bool AlignToRight)
		{
			Brush backBrush = new SolidBrush(Color.FromArgb(222,222,222));
			Brush foreBrush = Brushes.Black;
			String s = GetColumnValueAtRow(Source, RowNum).ToString();
			if(s.CompareTo("Expired") == 0)
				foreBrush = Brushes.Red;
			g.FillRectangle(backBrush, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
			Font f = new Font(FontFamily.GenericSansSerif, 8.25f);
			g.DrawString(s, f, foreBrush, Bounds.X, Bounds.Y);
			f.Dispose();
			backBrush.Dispose();
		}

		protected override void Paint(Graphics g, Rectangle Bounds, CurrencyManager Source, int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
		{
			// The brushes passed in by the grid are replaced, so the grid's own cell colours never
			// show in this column.
			BackBrush = new SolidBrush(Color.FromArgb(222,222,222));
			ForeBrush = Brushes.Black;
			String s = GetColumnValueAtRow(Source, RowNum).ToString();
			if(s.CompareTo("Expired") == 0)
				ForeBrush = Brushes.Red;
			g.FillRectangle(BackBrush, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
			Font f = new Font(FontFamily.GenericSansSerif, 8.25f);
			g.DrawString(s, f, ForeBrush, Bounds.X, Bounds.Y);
			f.Dispose();
			BackBrush.Dispose();
		}
	}
}
