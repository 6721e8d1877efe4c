using System;
using System.Windows.Forms;

namespace myreminders
{
	/// <summary>
	/// A DateTimePicker that acts under Mono as Windows' picker does. Its value stays at or above
	/// MinDate: Mono's picker throws ArgumentOutOfRangeException when its keys, up-down arrows or
	/// calendar step below MinDate, so the picker itself takes any value and one below MinDate is
	/// put back to MinDate before anyone is told of the change. And its arrow keys step it, where
	/// Mono's grid would take them first when the picker is laid over a cell.
	/// </summary>
	public class LimitedDateTimePicker : DateTimePicker
	{
		private const int WM_KEYDOWN = 0x0100;
		private DateTime minDate = DateTimePicker.MinimumDateTime;

		public new DateTime MinDate
		{
			get { return minDate; }
			set
			{
				minDate = value;
				if(Value < minDate) Value = minDate;
			}
		}

		protected override void OnValueChanged(EventArgs e)
		{
			if(Value < minDate) Value = minDate;
			else base.OnValueChanged(e);
		}

		protected override bool ProcessKeyMessage(ref Message m)
		{
			if(m.Msg == WM_KEYDOWN && IsInputKey((Keys)m.WParam.ToInt32())) return ProcessKeyEventArgs(ref m);
			return base.ProcessKeyMessage(ref m);
		}
	}
}
