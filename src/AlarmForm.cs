/*
 * A borderless, always-on-top alert window for a single reminder. afShow fills in the reminder's
 * text and date, loads the lead choices for that date into the AlarmCombobox, shows the form and
 * plays an embedded sound. On OK, the checked radio button decides whether MainForm deletes the
 * reminder, postpones it by the chosen lead, or opens it for editing; the form then closes.
 * Dragging with the left mouse button moves the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace myreminders
{
	/// <summary>
	/// Summary description for AlarmForm.
	/// </summary>
	public partial class AlarmForm : System.Windows.Forms.Form
	{
		private bool isMouseDown = false;
		/// <summary>
		/// Negated press point inside the form; adding it to the cursor's screen position keeps the
		/// form at the same offset from the cursor.
		/// </summary>
		private System.Drawing.Point mouseOffset;
		public Label remDate;
		public System.Windows.Forms.Label remInfo;
		private System.Windows.Forms.RadioButton btnThanks;
		private System.Windows.Forms.RadioButton btnAgain;
		private System.Windows.Forms.RadioButton btnEdit;
		private System.Windows.Forms.Button btnOk;
		public MainForm mf;
		/// <summary>
		/// Reminder id handed back to MainForm when OK is clicked.
		/// </summary>
		private int index;
		private AlarmCombobox mcbAlarmBefore;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private DateTime _dt;
		// The sound playing now: its array stays pinned until the next sound replaces it.
		private static GCHandle playingSound;

		/// <summary>
		/// With the SND_MEMORY flag, PlaySound takes a pointer to WAV bytes instead of a file name.
		/// </summary>
		[DllImport("Winmm.dll")]
		public static extern bool PlaySound(IntPtr data, IntPtr hMod, uint dwFlags);

		public AlarmForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Sets mf and index, which btnOk_Click needs, so this must run before the user can press
		/// OK.
		/// </summary>
		public void afShow(DateTime dt, string info, int id, MainForm f)
		{
			mf = f;
			index = id;
			remInfo.Text = info;
			_dt = dt;
			// 'Today' needs the same year and day of year, and 'Tomorrow' needs the same year and
			// the next day. So on 31 December an event on 1 January shows the full date.
			int yearDiff = dt.Year - DateTime.Now.Year;
			int dayDiff = dt.DayOfYear - DateTime.Now.DayOfYear;
			if(yearDiff == 0 && dayDiff == 0)
				remDate.Text = _dt.ToString("'Today at' HH:mm");
			else 
				remDate.Text = _dt.ToString("dddd, MMMM d yyyy, HH:mm");
			if(yearDiff == 0 && dayDiff == 1)
				remDate.Text = _dt.ToString("'Tomorrow at' HH:mm");
			// EventDate is set before FillTimeBefore because the list counts back from it.
			mcbAlarmBefore.EventDate = _dt;
			mcbAlarmBefore.FillTimeBefore();
			// The box starts on the value it shows: the first listed lead, or one minute.
			mcbAlarmBefore.tryToSetLastKnownGoodValue();
			// With the event a minute or less away, postponing is not offered.
			if(DateTime.Now + new TimeSpan(0,1,0) >= _dt)
			{
				btnAgain.Enabled = false;
				mcbAlarmBefore.Enabled = false;
			}
			Show();
			Activate();
			PlayWavResource("alert.wav");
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources =  new System.Resources.ResourceManager(typeof(AlarmForm));
			this.remDate = new System.Windows.Forms.Label();
			this.remInfo = new System.Windows.Forms.Label();
			this.btnThanks = new System.Windows.Forms.RadioButton();
			this.btnAgain = new System.Windows.Forms.RadioButton();
			this.btnEdit = new System.Windows.Forms.RadioButton();
			this.btnOk = new System.Windows.Forms.Button();
			this.mcbAlarmBefore = new AlarmCombobox(this.components);
			this.SuspendLayout();
			// 
			// remDate
			// 
			this.remDate.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.remDate.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.remDate.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.remDate.Location = new System.Drawing.Point(215, 58);
			this.remDate.Name = "remDate";
			this.remDate.Size = new System.Drawing.Size(393, 32);
			this.remDate.TabIndex = 99;
			this.remDate.Text = "Miercuri, 20 September";
			this.remDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// remInfo
			// 
			this.remInfo.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.remInfo.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(128)), ((System.Byte)(0)));
			this.remInfo.Location = new System.Drawing.Point(126, 94);
			this.remInfo.Name = "remInfo";
			this.remInfo.Size = new System.Drawing.Size(566, 33);
			this.remInfo.TabIndex = 98;
			this.remInfo.Text = "This is a dummy reminder ";
			this.remInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnThanks
			// 
			this.btnThanks.Checked = true;
			this.btnThanks.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnThanks.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(40)), ((System.Byte)(40)), ((System.Byte)(40)));
			this.btnThanks.Location = new System.Drawing.Point(40, 178);
			this.btnThanks.Name = "btnThanks";
			this.btnThanks.Size = new System.Drawing.Size(264, 20);
			this.btnThanks.TabIndex = 2;
			this.btnThanks.TabStop = true;
			this.btnThanks.Text = "Thanks, don\'t remind me again";
			// 
			// btnAgain
			// 
			this.btnAgain.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnAgain.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(40)), ((System.Byte)(40)), ((System.Byte)(40)));
			this.btnAgain.Location = new System.Drawing.Point(40, 202);
			this.btnAgain.Name = "btnAgain";
			this.btnAgain.Size = new System.Drawing.Size(144, 17);
			this.btnAgain.TabIndex = 3;
			this.btnAgain.Text = "Remind me again";
			// 
			// btnEdit
			// 
			this.btnEdit.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnEdit.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(40)), ((System.Byte)(40)), ((System.Byte)(40)));
			this.btnEdit.Location = new System.Drawing.Point(40, 223);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(155, 19);
			this.btnEdit.TabIndex = 5;
			this.btnEdit.Text = "Manage reminder";
			// 
			// btnOk
			// 
			this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOk.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.Image")));
			this.btnOk.Location = new System.Drawing.Point(592, 211);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(96, 35);
			this.btnOk.TabIndex = 1;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// mcbAlarmBefore
			// 
			this.mcbAlarmBefore.EventDate = new System.DateTime(2005, 11, 26, 20, 23, 55, 531);
			this.mcbAlarmBefore.Location = new System.Drawing.Point(182, 198);
			this.mcbAlarmBefore.Name = "mcbAlarmBefore";
			this.mcbAlarmBefore.Size = new System.Drawing.Size(93, 21);
			this.mcbAlarmBefore.TabIndex = 4;
			this.mcbAlarmBefore.Text = "1 minute";
			this.mcbAlarmBefore.Leave += new System.EventHandler(this.mcbAlarmBefore_Leave);
			// 
			// AlarmForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(712, 270);
			this.Controls.Add(this.mcbAlarmBefore);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.btnAgain);
			this.Controls.Add(this.remInfo);
			this.Controls.Add(this.remDate);
			this.Controls.Add(this.btnThanks);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AlarmForm";
			this.ShowInTaskbar = false;
			this.Text = "Reminder Alert!!";
			this.TopMost = true;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AlarmForm_MouseDown);
			this.Load += new System.EventHandler(this.AlarmForm_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AlarmForm_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AlarmForm_MouseMove);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnOk_Click(object sender, System.EventArgs e)
		{    
			// The chosen lead is read once and passed to MainForm as an amount and a unit string.
			int poffsetX = mcbAlarmBefore.Value.getX();
			string poffsetU = mcbAlarmBefore.Value.getUnit();
			if(btnThanks.Checked)
				mf.deleteReminder(index);
			else if(btnAgain.Checked)
				mf.postponeReminder(index, poffsetX, poffsetU);
			else
				mf.editReminder(index);
			Close();
		}

		private void AlarmForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (isMouseDown)
			{
				// Get the new location
				Point mousePos = Control.MousePosition;
				// Set the Location property to cause the control to be moved
				mousePos.Offset(mouseOffset.X, mouseOffset.Y);
				Location = mousePos;
			}
		}

		private void AlarmForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				mouseOffset = new Point(-e.X, -e.Y);
				isMouseDown = true;
			}
		}

		private void AlarmForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
				isMouseDown = false;
		}

		private void AlarmForm_Load(object sender, System.EventArgs e)
		{
		
		}

		private void mcbAlarmBefore_Leave(object sender, System.EventArgs e)
		{
			if(btnAgain.Checked)
			{
			}
		}
	
		//Play sound from resource
		public static void PlayWavResource(string wavName) 
		{
			// Sounds are read from the embedded resources under myreminders.Sounds; if the name is
			// not found, nothing plays.
			System.IO.Stream str = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("myreminders.Sounds." + wavName);
			if (str == null) 
			{
				return;
			}
			byte[] bytStr = new byte[str.Length];
			str.Read(bytStr, 0, (int)str.Length);
			str.Close();
			// 5 is SND_ASYNC (1) plus SND_MEMORY (4). The sound plays from the byte array without
			// blocking the form, so the array is pinned for as long as it plays; the previous one
			// is released once this call has stopped its sound.
			GCHandle previous = playingSound;
			playingSound = GCHandle.Alloc(bytStr, GCHandleType.Pinned);
			PlaySound(playingSound.AddrOfPinnedObject(), IntPtr.Zero, 5);
			if (previous.IsAllocated)
				previous.Free();
		}
	}
}
