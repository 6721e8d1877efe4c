/*
 * A combo box for choosing how long before an event an alarm should fire, holding the choice as a
 * TimeBefore in Value. FillTimeBefore lists only the preset leads whose alarm time is still in the
 * future, counted back from EventDate, so EventDate must be set first. When focus leaves, the
 * typed text is parsed. A parsed amount of zero shows a warning balloon and falls back to
 * lastKnownGoodValue, or else to the first listed item or one minute. Gaining focus records the
 * current positive Value as that fallback.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace myreminders
{
	/// <summary>
	/// Summary description for AlarmCombobox.
	/// </summary>
	public class AlarmCombobox : ComboBox
	{
		/// <summary>
		/// Backing field for Value; a zero amount means no lead has been set yet.
		/// </summary>
		private TimeBefore selValue;
		/// <summary>
		/// Value restored after unreadable text; updated on focus and on any leave whose lead still
		/// ends in the future.
		/// </summary>
		private TimeBefore lastKnownGoodValue;
		private const int WM_KEYDOWN = 0x0100;
		private MessageBalloon mb;
		/// <summary>
		/// Preset leads in ascending duration; FillTimeBefore relies on that order to stop at the
		/// first lead whose alarm time has passed.
		/// </summary>
		private ArrayList tbOpt;
		/// <summary>
		/// Event time the leads count back from; initCombo sets it to the current moment.
		/// </summary>
		private DateTime _dt;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Adding the box to the container lets the owning form's components container dispose it
		/// with the form.
		/// </summary>
		public AlarmCombobox(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			initCombo();
		}
		public AlarmCombobox() 
		{
			initCombo();
		}
		/// <summary>
		/// The date is assigned after initCombo because initCombo resets it to the current moment.
		/// </summary>
		public AlarmCombobox(DateTime dt) 
		{
			initCombo();
			_dt = dt;
		}

		public DateTime EventDate
		{
			get
			{
				return _dt;
			}
			set
			{
				_dt = value;
			}
		}
		public TimeBefore Value
		{
			get
			{
				return selValue;
			}
			set
			{
				selValue = value;
			}
		}
		/// <summary>
		/// Every constructor calls this. The text starts as '1 minute' while selValue has a zero
		/// amount until a leave or fallback sets it.
		/// </summary>
		private void initCombo()
		{
			this.Leave += new EventHandler(this.AlarmCombobox_Leave);
			this.GotFocus += new EventHandler(this.AlarmCombobox_GotFocus);

			// msgBalloon
			mb = new MessageBalloon(this);
			mb.Align = BalloonAlignment.BottomMiddle;
			mb.UseAbsolutePositioning = false;
			mb.TitleIcon = TooltipIcon.Warning;
			mb.CenterStem = false;
			mb.Align = BalloonAlignment.BottomMiddle;
			mb.Title = "Unrecognized format";
			mb.Text = "I can recognize '3 min', '2hr', '1 day', '23 minutes' etc.";

			// links bindings
			tbOpt = new ArrayList(20);
			tbOpt.Add(new TimeBefore(1,TimeUnit.Minute));
			tbOpt.Add(new TimeBefore(5,TimeUnit.Minute));
			tbOpt.Add(new TimeBefore(10,TimeUnit.Minute));
			tbOpt.Add(new TimeBefore(15,TimeUnit.Minute));
			tbOpt.Add(new TimeBefore(20,TimeUnit.Minute));
			tbOpt.Add(new TimeBefore(30,TimeUnit.Minute));
			tbOpt.Add(new TimeBefore(45,TimeUnit.Minute));
			tbOpt.Add(new TimeBefore(1,TimeUnit.Hour));
			tbOpt.Add(new TimeBefore(2,TimeUnit.Hour));
			tbOpt.Add(new TimeBefore(3,TimeUnit.Hour));
			tbOpt.Add(new TimeBefore(5,TimeUnit.Hour));
			tbOpt.Add(new TimeBefore(1,TimeUnit.Day));
			tbOpt.Add(new TimeBefore(2,TimeUnit.Day));
			tbOpt.Add(new TimeBefore(3,TimeUnit.Day));
			tbOpt.Add(new TimeBefore(7,TimeUnit.Day));

			// miscellaneous
			selValue = new TimeBefore(0,TimeUnit.Minute);
			this.Text = "1 minute";
			lastKnownGoodValue = new TimeBefore(0,TimeUnit.Minute);
			_dt = DateTime.Now;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		public void HideBalloon()
		{
			if(mb != null)
				mb.Hide();
		}
		public void ShowBalloon(string text)
		{
			if(mb != null)
			{
				mb.Text = text;
				mb.ShowHide(3000);
			}
		}
		public void ShowBalloon(string title, string text)
		{
			if(mb != null)
			{
				mb.Title = title;
				mb.Text = text;
				mb.ShowHide(3000);
			}
		}

		/// <summary>
		/// The arrow keys step the box. Under Mono a grid the box is laid over would take them first
		/// and move its current cell.
		/// </summary>
		protected override bool ProcessKeyMessage(ref Message m)
		{
			// Key-down messages for keys the box accepts as input go to its own key handling, not
			// the base routing.
			if(m.Msg == WM_KEYDOWN && IsInputKey((Keys)m.WParam.ToInt32()))
				return ProcessKeyEventArgs(ref m);
			return base.ProcessKeyMessage(ref m);
		}

		private void AlarmCombobox_Leave(object sender, System.EventArgs e)
		{
			// A parsed amount of zero is treated as unrecognized text.
			TimeBefore tb = TimeBefore.Parse(this.Text);
		
			if(tb.getX() == 0)
			{
				ShowBalloon("Unrecognized format", "I can recognize '3 mins', '2hr', '1 day' etc.\nI am switching back to my last known good value.");
				tryToSetLastKnownGoodValue();
			}
			else
			{
				// The parsed lead always becomes Value, but it is remembered only if the alarm
				// still lands in the future. With the event 30 minutes away, '45 min' is used but
				// not remembered.
				if(isValueValid(tb))
					lastKnownGoodValue = tb;
				Value = tb;
				this.Text = tb.ToString();
			}
			this.BackColor = System.Drawing.Color.White;
		}
		/// <summary>
		/// Returns true when a remembered nonzero value was restored. Otherwise it falls back to
		/// the first listed item, or to one minute if none are listed, and returns false. Both
		/// paths raise TextChanged.
		/// </summary>
		public bool tryToSetLastKnownGoodValue()
		{
			if(lastKnownGoodValue.getX() !=0)
			{
				Value = lastKnownGoodValue;
				this.Text = lastKnownGoodValue.ToString();
				// Mono raises no TextChanged when the text returns to a listed value after bad text.
				OnTextChanged(EventArgs.Empty);
				return true;
			}
			else
			{
				if(Items.Count == 0)
				{
					Value = new TimeBefore(1,TimeUnit.Minute);
					this.Text = "1 minute";
				}
				else
				{
					// Selecting index 0 makes SelectedItem the first preset, which is read back as
					// a TimeBefore.
					this.SelectedIndex = 0;
					Value = (TimeBefore)this.SelectedItem;
					this.Text=Value.ToString();
				}
				OnTextChanged(EventArgs.Empty);
				return false;
			}
		}
		public void setLastKnownGoodValue()
		{
			if(tryToSetLastKnownGoodValue())
			{
			}
		}
		private void AlarmCombobox_GotFocus(object sender, System.EventArgs e)
		{
			if(mb != null)
				mb.Hide();
			// Only a positive amount is remembered, so the zero default never becomes the
			// fallback.
			if(Value.getX() > 0)
				lastKnownGoodValue = Value;
		}

		/// <summary>
		/// Valid when EventDate minus the lead is not before now. For an event at 10:00, a
		/// 15-minute lead and a time of 9:50, the alarm would be 9:45, which has passed, so the
		/// result is false.
		/// </summary>
		private bool isValueValid(TimeBefore v)
		{
			TimeSpan ts = v.ToTimeSpan();
			if(_dt - ts < DateTime.Now)
				return false;
			return true;
		}
		public bool ValidateTime()
		{
			return isValueValid(Value);
		}
		/// <summary>
		/// Lists presets in order until one would put the alarm at or before now, or the presets
		/// run out. With the event 25 minutes away, it lists 1, 5, 10, 15 and 20 minutes and stops
		/// at 30. An event under a minute away leaves the list empty.
		/// </summary>
		public void FillTimeBefore()
		{
			this.Items.Clear();
			DateTime alarmTime = _dt - ((TimeBefore)tbOpt[0]).ToTimeSpan();
			int idx = 0;
			while(alarmTime > DateTime.Now)
			{
				this.Items.Add(tbOpt[idx]);
				idx = idx + 1;
				if(idx >= tbOpt.Count)
					return;
				alarmTime = _dt - ((TimeBefore)tbOpt[idx]).ToTimeSpan();
			}
			
		}

	}
}
