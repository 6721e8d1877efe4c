/*
 * A combo box for choosing how long before an event its reminder fires. FillTimeBefore fills the
 * list with the preset lead times that still leave the alarm in the future. GotFocus saves the
 * current value. On Leave, text that does not parse is replaced by that saved value and a warning
 * balloon appears. ValidateTime shows the same balloon when the chosen lead time would put the
 * alarm in the past.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace myreminders
{
	public class MemCombo : System.Windows.Forms.ComboBox
	{
        private TimeBefore  selValue;
        /// <summary>
        /// Value saved when focus arrives; Leave puts it back if the typed text does not parse.
        /// </summary>
        private TimeBefore prevValue;
		private MessageBalloon mb;
		/// <summary>
		/// Preset lead times in ascending order; FillTimeBefore depends on that order to stop at
		/// the first one that is too long.
		/// </summary>
		private ArrayList	tbOpt;
        
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public MemCombo (System.ComponentModel.IContainer container)
        {
            container.Add(this);
            initCombo();
        }

        public MemCombo()
        {
            initCombo();
        }

        public MemCombo(DateTime dt)
        {
            initCombo();
            _dt = dt;
        }

        public DateTime Date
        {
            get { return _dt; }
            set { _dt = value; }
        }
        private DateTime _dt;

        private void initCombo()
        {
            //add event handlers
            this.Leave +=new EventHandler(MemCombo_Leave);
            this.GotFocus +=new EventHandler(MemCombo_GotFocus);
            // One balloon per combo, placed at the bottom middle of the control. Its text is set
            // once here and serves both the parse failure and the past-alarm warning.
            mb = new MessageBalloon(this);
            mb.Align = BalloonAlignment.BottomMiddle;
            mb.UseAbsolutePositioning = false;
            mb.TitleIcon = TooltipIcon.Warning;
            mb.CenterStem = false;

            mb.Align = BalloonAlignment.BottomMiddle;
            mb.Title = "Invalid time";
            mb.Text = "An invalid time was entered, switching back to last known good value.";


            //populate the list of available time before options 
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

            selValue = new TimeBefore( 0, TimeUnit.Minute );
            this.Text = "0 minutes";
        }
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        
        // call this from the main form in ManageEvents
        public void HideBalloon()
        {
            if( mb != null ) 
                mb.Hide();
        }

        public  TimeBefore Value
        {
            get{ return selValue; }
            set{ selValue = value; }
        }

        private void  MemCombo_Leave(object sender, EventArgs e)
        {
            // Parse returns 0 minutes for unreadable text, and valid text never gives a zero
            // count, so zero marks failure.
            TimeBefore tb1 = TimeBefore.Parse( this.Text );
            if( tb1.getX() == 0 ) {
                this.SelectedValue = prevValue;
                this.Text = prevValue.ToString();
                if( mb != null ) 
                    mb.ShowHide( 5000 );
                return;
            } 
            
            this.selValue = tb1;
            // Puts the text in standard form, e.g. "2 HRS" becomes "2 hours".
            this.Text = tb1.ToString();

        }

        private void MemCombo_GotFocus( object sender, EventArgs e )
        {
            if( mb != null ) 
                mb.Hide();
            // Any balloon left from an earlier warning is cleared before the rollback value is
            // saved.
            this.prevValue = Value;
        }

        /// <summary>
        /// Returns false and shows the balloon when eventTime minus the lead time is already past.
        /// For example, an event 10 minutes away with a 15 minute lead fails, and the list is
        /// rebuilt to offer only the lead times that still fit.
        /// </summary>
        public bool ValidateTime( DateTime eventTime )
        {
            bool retV = true;
            if( Value != null ){
                TimeSpan ts = selValue.ToTimeSpan();
                if( ( eventTime - ts ) < DateTime.Now ) {
                    if( mb != null ) 
                        mb.ShowHide( 5000 );
                    retV = false;
                    FillTimeBefore( eventTime );
                }
            } else {
                selValue = new TimeBefore( 0, TimeUnit.Minute );
                this.Text = "0 minutes";
            }

            // An empty or one-item list is rebuilt even when the check passes, and that rebuild
            // also replaces Value with the option just below the middle.
            if( retV && this.Items.Count <=1 )
                FillTimeBefore( eventTime );

            return retV;
        }

        // fill in the combobox with possible timebefore options, for the asti datetime
        public void FillTimeBefore( DateTime dt )
        {
            this.Items.Clear();
            // Adds options from the shortest up while dt minus the option is still in the future,
            // stopping at the first that is not or at the end of the list. For an event 4 hours
            // away, the ten options from 1 minute through 3 hours are added.
            DateTime alarmTime = dt - ((TimeBefore)tbOpt[0]).ToTimeSpan();
            int i=0;
            while ( alarmTime > DateTime.Now )
            {
                this.Items.Add( tbOpt[i] );
                if( ( ++i ) >= tbOpt.Count )
                    break;
                alarmTime = dt - ((TimeBefore)tbOpt[i]).ToTimeSpan();
            }
            // Ten items give index 4 (20 minutes) and fifteen give index 6 (45 minutes). With 0 or
            // 1 items the index is -1, nothing is selected and Value falls back to 0 minutes.
            this.SelectedIndex = this.Items.Count/2 - 1;
            this.Value =(TimeBefore)this.SelectedItem;
            if( Value == null ) {
                selValue = new TimeBefore( 0, TimeUnit.Minute );
                this.Text = "0 minutes";
            }

        }
		
 
	}
}
