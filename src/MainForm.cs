/*
 * Keeps a list of reminders in a DataSet read from reminders.xml under the user's APPDATA folder,
 * or from an embedded default when that read fails, and shows them in a DataGrid with date, time
 * and alarm pickers laid over the cell editors. Every change first snapshots the whole table as
 * XML through getCurrentState and saveState into the undo store, and undo, redo and discard-all
 * reload a snapshot through updateData and readReminders. A one-minute timer opens an alarm window
 * for each unviewed reminder whose alarm moment is under 30 seconds away, then marks it viewed.
 * Status and Delete are display-only columns, removed before every file write and added back
 * after. The constructor must run InitializeComponent, then myInitRoutine (which sets myAssembly
 * and ds), then setBtnImages.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace myreminders
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		// simple flags
		private int isGoneToSysTray=0; // start hidden in the system tray when 1
		/// <summary>
		/// Alarm box docked inside the ATB column's edit box; atb_LostFocus writes its text back to
		/// the current row when it is left.
		/// </summary>
		private AlarmCombobox atb;     // datagrid callback alarmcombobox
		/// <summary>
		/// Date picker docked inside the Date column's edit box; dgDTPDate_LostFocus copies its
		/// text into the cell on Leave.
		/// </summary>
		private System.Windows.Forms.DateTimePicker dgDTPDate;
		/// <summary>
		/// Time picker docked inside the Time column's edit box; its LostFocus handler copies its
		/// text into the cell.
		/// </summary>
		private System.Windows.Forms.DateTimePicker dgDTPTime;
		/// <summary>
		/// Set by a left press on the form background and cleared on release; while it is set,
		/// MainForm_MouseMove drags the borderless window.
		/// </summary>
		private bool isMouseDown=false;

		// undo and redo logic.
		SState initialState=null, lastState;
		/// <summary>
		/// Label passed to getCurrentState when undo or redo snapshots the current table; each
		/// editing action sets it before saving a state.
		/// </summary>
		string lastOperation="";
		/// <summary>
		/// Undo and redo store, created with room for 32 states in myInitRoutine.
		/// </summary>
		SUndoRedo sur=null;

		// misc
		private string filepath;             // reminders file path
		/// <summary>
		/// Button images keyed by button name plus "", "Hover" or "Push", filled by setBtnImages
		/// and read by setButtonImage.
		/// </summary>
		private Hashtable htImg;
		/// <summary>
		/// Set in myInitRoutine before setDataGrid runs; setDataGrid, setBtnImages and
		/// btnImport_Click read embedded resources from it.
		/// </summary>
		private Assembly myAssembly;
		/// <summary>
		/// Holds the embedded default reminders stream only while setDataGrid reads it.
		/// </summary>
		private Stream myStream;
		/// <summary>
		/// Negated cursor position inside the form at press time, so adding it to the screen cursor
		/// position gives the form's top-left corner.
		/// </summary>
		private System.Drawing.Point mouseOffset;
	    /// <summary>
	    /// Style for the "reminder" table; its column order (Info, Date, Time, ATB, Viewed, Status,
	    /// Delete) is what the index-based width and read-only settings rely on.
	    /// </summary>
	    private System.Windows.Forms.DataGridTableStyle ts1;  //datagrid table style
		// my own membern objects

		#region Member Objects
		private AlarmCombobox alarmCB;
		private System.Data.DataSet ds;
		private System.Windows.Forms.TextBox txtInfo;
		private LimitedDateTimePicker dtpDate;
		private System.Windows.Forms.DataGrid dg;
		private System.Windows.Forms.Button btnUndo;
		private System.Windows.Forms.Button btnRedo;
		private System.Windows.Forms.Button btnUndoAll;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.OpenFileDialog dlgOpen;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuClose;
		private System.Windows.Forms.MenuItem menuRestore;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label labelTimeUntilEvent;
		private LimitedDateTimePicker dtpTime;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.Button btnDeleteExpired;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnMinimize;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.LinkLabel linkCopyright;
        private System.ComponentModel.IContainer components;
		#endregion
		public MainForm()
		{
			// to pass the VS designer.
		}
		/// <summary>
		/// A goToSysTray of 1 keeps the window hidden at start; the value is also stored so
		/// MainForm_Load hides the form again when it loads.
		/// </summary>
		public MainForm(int goToSysTray) : base()
		{
			InitializeComponent();
			myInitRoutine();
			// Runs after myInitRoutine because it loads images through myAssembly, which
			// myInitRoutine assigns.
			setBtnImages();
			isGoneToSysTray = goToSysTray;
			myStart(goToSysTray);
		}
		
        /// <summary>
        /// For each of nine buttons loads three bitmaps from resources named
        /// myreminders.Images.&lt;button name&gt;&lt;suffix&gt;.bmp, e.g. btnAddHover, and hooks
        /// the mouse events that swap them; a missing resource gives a null stream, which
        /// Image.FromStream rejects with an exception.
        /// </summary>
        private void setBtnImages()
        {
            ArrayList al=new ArrayList(12);
            al.Add(btnClose);
            al.Add(btnAdd);
            al.Add(btnUndo);
            al.Add(btnRedo);
            al.Add(btnUndoAll);
            al.Add(btnImport);
            al.Add(btnExport);
            al.Add(btnMinimize);
            al.Add(btnDeleteExpired);

            htImg=new Hashtable(12);
            // The empty suffix names the button's normal image, the one shown when the mouse is
            // released or leaves.
            string[] types={"","Hover","Push"};
           
            foreach(Button btn in al) {
                btn.MouseDown+=new MouseEventHandler(btn_MouseDown);
                btn.MouseUp+=new MouseEventHandler(btn_MouseUp);
                btn.MouseEnter+=new EventHandler(btn_MouseEnter);
                btn.MouseLeave+=new EventHandler(btn_MouseLeave);
                for(int i=0;i<types.Length;i++) {                
                    string shortname = btn.Name + types[i];
                    string longname = "myreminders.Images." + shortname + ".bmp";
                    Stream imgStream = myAssembly.GetManifestResourceStream(longname);
                    htImg.Add(shortname, Image.FromStream(imgStream));
                }
            }
            al.Clear(); 
        }
        /// <summary>
        /// With 1 nothing is shown here and the form stays in the tray; any other value shows and
        /// activates it.
        /// </summary>
        private void myStart(int goToSysTray)
		{
			if (goToSysTray!=1) myShow();
		}
         /// <summary>
         /// Builds the data path, the alarm box, the grid and the undo state in that order;
         /// getCurrentState needs ds from setDataGrid, and the limits and statuses need both the
         /// pickers and the rows.
         /// </summary>
         public void myInitRoutine()
		{
			string home=Environment.GetEnvironmentVariable("APPDATA");
			// An empty APPDATA value falls back to the C: root, giving C:\My reminders.
			if(home=="") home="C:";
			filepath = home + @"\My reminders";

			// if dir doesnt exist, create it
			if(!File.Exists(filepath)) Directory.CreateDirectory(filepath); // creates directory
			// filepath names the XML file from here on; the directory part is only used for the
			// creation step above.
			filepath += @"\reminders.xml";

			// initialize notify icon.
			menuRestore.Text="Show main window";

			// The new-reminder date starts one hour ahead; the time picker keeps its own value.
			dtpDate.Value = DateTime.Now + new TimeSpan(1,0,0);

			// alarmCB initialization
			alarmCB = new AlarmCombobox();
			alarmCB.Location = new System.Drawing.Point(435,99);
			alarmCB.Name = "alarmCB";
			alarmCB.Size = new System.Drawing.Size(80, 20);
			// Set here so the box has an event date before any text event fires; it is set again
			// at the end once the pickers have their limits.
			alarmCB.EventDate=getEventDate();
			// Both a committed list choice and typed text revalidate the entry and enable or
			// disable the Add button.
			alarmCB.SelectionChangeCommitted += new System.EventHandler(alarmCB_TextChanged);
			alarmCB.TextChanged += new System.EventHandler(alarmCB_TextChanged);
			alarmCB.KeyDown+=new KeyEventHandler(alarmCB_KeyDown);
			alarmCB.TabIndex = 4;
			this.Controls.Add(alarmCB);


			myAssembly=Assembly.GetExecutingAssembly();

			// set datagrid
			setDataGrid();

			// set undo and redo buttons
			sur=new SUndoRedo(32); // 32 undo stack size
			// initialState is the snapshot Discard All returns to; lastState tracks the last
			// snapshot loaded by updateData.
			lastOperation = "Back to Initial State";
			initialState=getCurrentState("Back to Initial State");
			lastState=getCurrentState("Initial State");
			
			// TIMER
			System.Windows.Forms.Timer clock = new System.Windows.Forms.Timer();
			clock.Interval=60000; // check every minute
			clock.Start();
			// The first tick comes a minute after start; MainForm_Load calls clock_Tick once
			// directly so alarms already due show at once.
			clock.Tick +=new EventHandler(clock_Tick);

			// Each date change recomputes the time picker's lower limit, since only today's date
			// restricts the time.
			dtpDate.ValueChanged+=new EventHandler(setMinSelectDateTime);
			// set limiting min values for date picker
			setMinSelectDateTime();
			
			// set all status labels in the grid
			updateReminderStatus();

			// set accurately the ATB box 
			// we, must update the atb box because the first value
			// in the ctor of the form hasn't been loaded
			alarmCB.EventDate=getEventDate();
			// Rebuilds the alarm choices for the current event date, takes the first entry as the
			// current value and syncs Value with it.
			alarmCB.FillTimeBefore();
            alarmCB.SelectedIndex = 0;
			alarmCB.Value = (TimeBefore) alarmCB.SelectedItem;

			// Focus refreshes the event date so the choices match the pickers; Leave warns when
			// the alarm moment has already passed.
			alarmCB.GotFocus +=new EventHandler(alarmCB_GotFocus);
			alarmCB.Leave+=new EventHandler(alarmCB_Leave);
		}

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
			    if (components != null) {
					components.Dispose();
				}
				// Mono's NotifyIcon does not join the container it is given, and its finalizer then
				// removes the tray icon after the X connection has gone, which holds the exit.
				notifyIcon1.Dispose();
            }
            base.Dispose( disposing );
            
		}

		#region Windows Form Designer generated code
		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.btnClose = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.txtInfo = new System.Windows.Forms.TextBox();
			this.dtpDate = new LimitedDateTimePicker();
			this.dg = new System.Windows.Forms.DataGrid();
			this.btnUndo = new System.Windows.Forms.Button();
			this.btnRedo = new System.Windows.Forms.Button();
			this.btnUndoAll = new System.Windows.Forms.Button();
			this.btnImport = new System.Windows.Forms.Button();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuRestore = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuClose = new System.Windows.Forms.MenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnMinimize = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
			this.dtpTime = new LimitedDateTimePicker();
			this.labelTimeUntilEvent = new System.Windows.Forms.Label();
			this.btnExport = new System.Windows.Forms.Button();
			this.btnDeleteExpired = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.linkCopyright = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.dg)).BeginInit();
			this.SuspendLayout();
			// 
			// btnClose
			// 
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
			this.btnClose.Location = new System.Drawing.Point(572, 12);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(32, 32);
			this.btnClose.TabIndex = 12;
			this.toolTip1.SetToolTip(this.btnClose, "Send to tray");
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnAdd.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
			this.btnAdd.Location = new System.Drawing.Point(540, 81);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(65, 38);
			this.btnAdd.TabIndex = 5;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// txtInfo
			// 
			this.txtInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtInfo.Location = new System.Drawing.Point(21, 99);
			this.txtInfo.Name = "txtInfo";
			this.txtInfo.Size = new System.Drawing.Size(150, 20);
			this.txtInfo.TabIndex = 1;
			this.txtInfo.Text = "";
			// 
			// dtpDate
			// 
			this.dtpDate.CustomFormat = "yyyy-MM-dd";
			this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpDate.Location = new System.Drawing.Point(204, 99);
			this.dtpDate.Name = "dtpDate";
			this.dtpDate.Size = new System.Drawing.Size(94, 20);
			this.dtpDate.TabIndex = 2;
			this.dtpDate.ValueChanged += new System.EventHandler(this.onEventDateChanged);
			// 
			// dg
			// 
			this.dg.AllowNavigation = false;
			this.dg.AllowSorting = false;
			this.dg.AlternatingBackColor = System.Drawing.Color.Lavender;
			this.dg.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dg.BackgroundColor = System.Drawing.Color.LightGray;
			this.dg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dg.CaptionBackColor = System.Drawing.Color.LightSteelBlue;
			this.dg.CaptionForeColor = System.Drawing.Color.MidnightBlue;
			this.dg.DataMember = "";
			this.dg.FlatMode = true;
			this.dg.Font = new System.Drawing.Font("Tahoma", 8F);
			this.dg.ForeColor = System.Drawing.Color.MidnightBlue;
			this.dg.GridLineColor = System.Drawing.Color.Gainsboro;
			this.dg.HeaderBackColor = System.Drawing.Color.MidnightBlue;
			this.dg.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.dg.HeaderForeColor = System.Drawing.Color.WhiteSmoke;
			this.dg.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.dg.LinkColor = System.Drawing.Color.Teal;
			this.dg.Location = new System.Drawing.Point(29, 176);
			this.dg.Name = "dg";
			this.dg.ParentRowsBackColor = System.Drawing.Color.Gainsboro;
			this.dg.ParentRowsForeColor = System.Drawing.Color.MidnightBlue;
			this.dg.PreferredRowHeight = 20;
			this.dg.SelectionBackColor = System.Drawing.Color.CadetBlue;
			this.dg.SelectionForeColor = System.Drawing.Color.WhiteSmoke;
			this.dg.Size = new System.Drawing.Size(580, 227);
			this.dg.TabIndex = 999;
			this.dg.TabStop = false;
			// 
			// btnUndo
			// 
			this.btnUndo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnUndo.Enabled = false;
			this.btnUndo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUndo.Image = ((System.Drawing.Image)(resources.GetObject("btnUndo.Image")));
			this.btnUndo.Location = new System.Drawing.Point(520, 150);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(39, 23);
			this.btnUndo.TabIndex = 6;
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// btnRedo
			// 
			this.btnRedo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnRedo.Enabled = false;
			this.btnRedo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnRedo.Image = ((System.Drawing.Image)(resources.GetObject("btnRedo.Image")));
			this.btnRedo.Location = new System.Drawing.Point(568, 150);
			this.btnRedo.Name = "btnRedo";
			this.btnRedo.Size = new System.Drawing.Size(38, 23);
			this.btnRedo.TabIndex = 7;
			this.btnRedo.Click += new System.EventHandler(this.btnRedo_Click);
			// 
			// btnUndoAll
			// 
			this.btnUndoAll.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnUndoAll.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnUndoAll.Enabled = false;
			this.btnUndoAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnUndoAll.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnUndoAll.Image = ((System.Drawing.Image)(resources.GetObject("btnUndoAll.Image")));
			this.btnUndoAll.Location = new System.Drawing.Point(28, 411);
			this.btnUndoAll.Name = "btnUndoAll";
			this.btnUndoAll.Size = new System.Drawing.Size(112, 19);
			this.btnUndoAll.TabIndex = 10;
			this.btnUndoAll.Click += new System.EventHandler(this.btnUndoAll_Click);
			// 
			// btnImport
			// 
			this.btnImport.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnImport.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnImport.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnImport.Image = ((System.Drawing.Image)(resources.GetObject("btnImport.Image")));
			this.btnImport.Location = new System.Drawing.Point(252, 155);
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size(59, 22);
			this.btnImport.TabIndex = 8;
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenu = this.contextMenu1;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "My Reminders";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDown);
			this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuRestore,
																						 this.menuItem3,
																						 this.menuClose});
			// 
			// menuRestore
			// 
			this.menuRestore.Index = 0;
			this.menuRestore.Text = "Restore";
			this.menuRestore.Click += new System.EventHandler(this.menuRestore_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// menuClose
			// 
			this.menuClose.Index = 2;
			this.menuClose.Text = "Exit";
			this.menuClose.Click += new System.EventHandler(this.menuClose_Click);
			// 
			// btnMinimize
			// 
			this.btnMinimize.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMinimize.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnMinimize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnMinimize.Image = ((System.Drawing.Image)(resources.GetObject("btnMinimize.Image")));
			this.btnMinimize.Location = new System.Drawing.Point(533, 12);
			this.btnMinimize.Name = "btnMinimize";
			this.btnMinimize.Size = new System.Drawing.Size(32, 32);
			this.btnMinimize.TabIndex = 1012;
			this.toolTip1.SetToolTip(this.btnMinimize, "Minimize");
			this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(326, 21);
			this.button1.Name = "button1";
			this.button1.TabIndex = 1000;
			this.button1.Text = "button1";
			this.button1.Visible = false;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// dtpTime
			// 
			this.dtpTime.CustomFormat = "HH:mm";
			this.dtpTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpTime.Location = new System.Drawing.Point(314, 99);
			this.dtpTime.Name = "dtpTime";
			this.dtpTime.ShowUpDown = true;
			this.dtpTime.Size = new System.Drawing.Size(62, 20);
			this.dtpTime.TabIndex = 3;
			this.dtpTime.ValueChanged += new System.EventHandler(this.onEventDateChanged);
			// 
			// labelTimeUntilEvent
			// 
			this.labelTimeUntilEvent.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.labelTimeUntilEvent.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTimeUntilEvent.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(133)), ((System.Byte)(178)), ((System.Byte)(143)));
			this.labelTimeUntilEvent.Location = new System.Drawing.Point(172, 121);
			this.labelTimeUntilEvent.Name = "labelTimeUntilEvent";
			this.labelTimeUntilEvent.Size = new System.Drawing.Size(241, 13);
			this.labelTimeUntilEvent.TabIndex = 1002;
			this.labelTimeUntilEvent.Text = "0 days 0 hours 5 minutes from now";
			this.labelTimeUntilEvent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnExport
			// 
			this.btnExport.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnExport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnExport.BackgroundImage")));
			this.btnExport.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnExport.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
			this.btnExport.Location = new System.Drawing.Point(316, 155);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(59, 22);
			this.btnExport.TabIndex = 9;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// btnDeleteExpired
			// 
			this.btnDeleteExpired.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnDeleteExpired.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnDeleteExpired.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDeleteExpired.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.btnDeleteExpired.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteExpired.Image")));
			this.btnDeleteExpired.Location = new System.Drawing.Point(521, 411);
			this.btnDeleteExpired.Name = "btnDeleteExpired";
			this.btnDeleteExpired.Size = new System.Drawing.Size(87, 19);
			this.btnDeleteExpired.TabIndex = 11;
			this.btnDeleteExpired.Click += new System.EventHandler(this.btnDeleteExpired_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(407, 21);
			this.button2.Name = "button2";
			this.button2.TabIndex = 1003;
			this.button2.Text = "Exit";
			this.button2.Visible = false;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.label1.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(82)), ((System.Byte)(111)), ((System.Byte)(88)));
			this.label1.Location = new System.Drawing.Point(21, 81);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(97, 14);
			this.label1.TabIndex = 1004;
			this.label1.Text = "Remind me about";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.label2.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(82)), ((System.Byte)(111)), ((System.Byte)(88)));
			this.label2.Location = new System.Drawing.Point(204, 82);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 14);
			this.label2.TabIndex = 1005;
			this.label2.Text = "Event Date";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.label3.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(82)), ((System.Byte)(111)), ((System.Byte)(88)));
			this.label3.Location = new System.Drawing.Point(314, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 14);
			this.label3.TabIndex = 1006;
			this.label3.Text = "Event Time";
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.label4.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(82)), ((System.Byte)(111)), ((System.Byte)(88)));
			this.label4.Location = new System.Drawing.Point(434, 82);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(68, 14);
			this.label4.TabIndex = 1007;
			this.label4.Text = "Alarm Time";
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.label5.Font = new System.Drawing.Font("Verdana", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(133)), ((System.Byte)(178)), ((System.Byte)(143)));
			this.label5.Location = new System.Drawing.Point(434, 123);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(83, 14);
			this.label5.TabIndex = 1008;
			this.label5.Text = "..before event";
			// 
			// label6
			// 
			this.label6.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.label6.Font = new System.Drawing.Font("Verdana", 7F, System.Drawing.FontStyle.Bold);
			this.label6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(133)), ((System.Byte)(178)), ((System.Byte)(143)));
			this.label6.Location = new System.Drawing.Point(14, 60);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(85, 14);
			this.label6.TabIndex = 1009;
			this.label6.Text = "New Reminder";
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.label7.Font = new System.Drawing.Font("Verdana", 7F, System.Drawing.FontStyle.Bold);
			this.label7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(133)), ((System.Byte)(178)), ((System.Byte)(143)));
			this.label7.Location = new System.Drawing.Point(14, 150);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(105, 14);
			this.label7.TabIndex = 1010;
			this.label7.Text = "Manage reminders";
			// 
			// lblStatus
			// 
			this.lblStatus.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.lblStatus.Font = new System.Drawing.Font("Verdana", 7F, System.Drawing.FontStyle.Bold);
			this.lblStatus.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(60)), ((System.Byte)(60)), ((System.Byte)(60)));
			this.lblStatus.Location = new System.Drawing.Point(23, 125);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(148, 14);
			this.lblStatus.TabIndex = 1011;
			this.lblStatus.Text = "Status Label";
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblStatus.Visible = false;
			// 
			// linkCopyright
			// 
			this.linkCopyright.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(228)), ((System.Byte)(242)), ((System.Byte)(231)));
			this.linkCopyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.linkCopyright.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkCopyright.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.linkCopyright.Location = new System.Drawing.Point(219, 423);
			this.linkCopyright.Name = "linkCopyright";
			this.linkCopyright.Size = new System.Drawing.Size(195, 13);
			this.linkCopyright.TabIndex = 1013;
			this.linkCopyright.TabStop = true;
			this.linkCopyright.Text = "© 2005-2006 www.obrezo.com";
			this.linkCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkCopyright.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(64)));
			this.linkCopyright.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCopyright_LinkClicked);
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(620, 443);
			this.Controls.Add(this.linkCopyright);
			this.Controls.Add(this.btnMinimize);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.btnDeleteExpired);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.labelTimeUntilEvent);
			this.Controls.Add(this.dtpTime);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.btnImport);
			this.Controls.Add(this.btnUndoAll);
			this.Controls.Add(this.btnRedo);
			this.Controls.Add(this.btnUndo);
			this.Controls.Add(this.dg);
			this.Controls.Add(this.dtpDate);
			this.Controls.Add(this.txtInfo);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.label7);
			this.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(133)), ((System.Byte)(178)), ((System.Byte)(143)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "My Reminders";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseDown);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
			((System.ComponentModel.ISupportInitialize)(this.dg)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Moves the form while dragging: a press at (30,10) inside the form stores offset
		/// (-30,-10), and with the cursor at screen (500,300) the form goes to (470,290), so the
		/// grabbed point stays under the cursor.
		/// </summary>
		private void MainForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(isMouseDown) {
				Point tmp=MousePosition;
				tmp.Offset(mouseOffset.X,mouseOffset.Y);
				this.Location=tmp;
			}
		}

		private void MainForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// catch mouse, keeping the cursor's place within the form
			if(e.Button==MouseButtons.Left) {
				// Only the left button starts a drag; the offset is kept for every later move
				// until release.
				mouseOffset=new Point(-e.X,-e.Y);
				isMouseDown=true;
			}
		}

		private void MainForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// releaes mouse
			if(e.Button==MouseButtons.Left) isMouseDown=false;
		}

		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// These shortcuts work anywhere on the form because KeyPreview is on. Undo and redo
			// run only when their buttons are enabled.
			// Pressed in the grid, a shortcut first takes the focus from the cell being edited, as a
			// click on a button would, and its key types nothing into that cell. Otherwise the cell's
			// box stays focused over the reloaded rows, with the text of the row it was opened on.
			if((e.Modifiers==Keys.Control) && dg.ContainsFocus && (e.KeyCode==Keys.I || e.KeyCode==Keys.E || e.KeyCode==Keys.Z || e.KeyCode==Keys.Y)) {
				dg.Focus();
				e.SuppressKeyPress=true;
			}
			// Import and export are called with null arguments, which neither handler reads.
			if((e.Modifiers==Keys.Control) && (e.KeyCode==Keys.I)) btnImport_Click(null,null);
			if((e.Modifiers==Keys.Control) && (e.KeyCode==Keys.E)) btnExport_Click(null,null);
			if((e.Modifiers==Keys.Control) && (e.KeyCode==Keys.Z) && (btnUndo.Enabled==true)) btnUndo_Click(null,null);
			if((e.Modifiers==Keys.Control) && (e.KeyCode==Keys.Y) && (btnRedo.Enabled==true)) btnRedo_Click(null,null);

		}
		/// <summary>
		/// Mono's grid fails on the keys that move its current cell while it has no rows, so the
		/// form takes them then: Tab moves on to another control, the others do nothing.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Modifiers are stripped so Shift+Tab matches Tab; PageUp through Down in the Keys
			// order covers PageUp, PageDown, End, Home and the four arrows.
			Keys k=keyData & Keys.KeyCode;
			if(dg.ContainsFocus && ds.Tables[0].Rows.Count==0 && (k==Keys.Tab || (k>=Keys.PageUp && k<=Keys.Down))) {
				// Without Shift the focus moves forward, with Shift backward; the grid itself is
				// skipped over.
				if(k==Keys.Tab) SelectNextControl(dg,(keyData & Keys.Shift)==0,true,false,true);
				// Returning true marks the key handled, so the grid never receives it.
				return true;
			}
			return base.ProcessCmdKey(ref msg,keyData);
		}

		/// <summary>
		/// When the Info cell's edit box loses focus with changed text, the table is snapshotted
		/// for undo before the new text is written, so undo brings back the old text; the row's
		/// status is then recomputed.
		/// </summary>
		private void dgTextBoxInfo_Leave(object sender, System.EventArgs e)
		{
			int c=dg.CurrentCell.ColumnNumber;
			int r=dg.CurrentCell.RowNumber;
			string text=((TextBox) sender).Text;
			// validate
			if(c!=0) return;
			// CompareTo returning 0 means equal text, so leaving a cell unchanged adds no undo
			// step.
			if(dg[r,c].ToString().CompareTo(text) !=0) {
				lastOperation="Editing Table";
				SState before=getCurrentState("Editing table");
				saveState(before);
				dg[r,c]=text;
				updateReminderStatus(r);
			}
		}
		/// <summary>
		/// Same flow as the Info handler for the Date column (index 1), taking the new value from
		/// the overlaid date picker.
		/// </summary>
		private void dgDTPDate_LostFocus(object sender, System.EventArgs e)
		{
			int c=dg.CurrentCell.ColumnNumber;
			int r=dg.CurrentCell.RowNumber;

			if(c!=1) return;

			if(dg[r,c].ToString().CompareTo(dgDTPDate.Text) !=0) {
				lastOperation="Editing Table";
				SState before=getCurrentState("Editing table");
				saveState(before);
				dg[r,c]=dgDTPDate.Text;
				updateReminderStatus(r);
			}
		}
		/// <summary>
		/// Also hooked to the edit box's TextChanged, so the picker shows the date of whichever row
		/// the box now edits.
		/// </summary>
		private void dgTextBoxDate_GotFocus(object sender, System.EventArgs e)
		{
			int c=dg.CurrentCell.ColumnNumber;
			int r=dg.CurrentCell.RowNumber;
			// Under Mono the grid's current cell can already be in another column, as on leaving.
			if(c!=1) return;
			dgDTPDate.Text=dg[r,c].ToString();
		}
		/// <summary>
		/// Same flow for the Time column (index 2), taking the new value from the overlaid time
		/// picker.
		/// </summary>
		private void dgDTPTime_LostFocus(object sender, System.EventArgs e)
		{
			int c=dg.CurrentCell.ColumnNumber;
			int r=dg.CurrentCell.RowNumber;

			if(c!=2) return;
			if(dg[r,c].ToString().CompareTo(dgDTPTime.Text) !=0) {
				lastOperation="Editing Table";
				SState before=getCurrentState("Editing table");
				saveState(before);
				dg[r,c]=dgDTPTime.Text;
				updateReminderStatus(r);
			}
		}
		/// <summary>
		/// Loads the Time cell into the time picker; runs on focus and on text change as the date
		/// handler does.
		/// </summary>
		private void dgTextBoxTime_GotFocus(object sender, System.EventArgs e)
		{
			int c=dg.CurrentCell.ColumnNumber;
			int r=dg.CurrentCell.RowNumber;
			if(c!=2) return;
			dgDTPTime.Text=dg[r,c].ToString();
		}
	    /// <summary>
	    /// Same flow for the ATB column (index 3), taking the new value from the alarm box's text.
	    /// </summary>
	    private void atb_LostFocus(object sender, System.EventArgs e)
		{
			int c=dg.CurrentCell.ColumnNumber;
			int r=dg.CurrentCell.RowNumber;

			if(c!=3) return;
			if(dg[r,c].ToString().CompareTo(atb.Text) !=0) {
				lastOperation="Editing Table";
				SState before=getCurrentState("Editing table");
				saveState(before);
				dg[r,c]=atb.Text;
				updateReminderStatus(r);
			}
		}

		/// <summary>
		/// Loads the ATB cell into the alarm box, then sets its event date from the row's Date and
		/// Time cells joined with a space and parsed by DateTime.Parse; text that does not parse
		/// throws FormatException. It runs on the edit box's focus and text change and on the alarm
		/// box's own focus.
		/// </summary>
		private void dgTextBoxATB_GotFocus(object sender, System.EventArgs e)
		{
			int c=dg.CurrentCell.ColumnNumber;
			int r=dg.CurrentCell.RowNumber;
			atb.Text=dg[r,c].ToString();
			string date=dg[r,1].ToString();
			string time=dg[r,2].ToString();

			// update the ATB with the current event date and time
			atb.EventDate=DateTime.Parse(date + " " + time);
			// update the combo values, keep the selection to the current value
			atb.FillTimeBefore();
		}
		//
		// DATA SHOULD BE ALREADY VALIDATED BY THIS TIME
		//
		private void setDataGrid()
		{
			// dataset loading
			ds=new System.Data.DataSet("reminder");
			// Any failure reading the user's file, including a missing file, loads the embedded
			// default reminders instead.
			try {
				ds.ReadXml(filepath);
			} catch {
				myStream=myAssembly.GetManifestResourceStream("myreminders.reminders.xml");
				ds.ReadXml(myStream);
				myStream.Close();
			}
			// Add Status and delete columns
			ds.Tables["reminder"].Columns.Add("Status");
			// Status and Delete exist only in memory; saveReminders and btnExport_Click remove
			// them before each write.
			ds.Tables["reminder"].Columns.Add("Delete");

			// Set before the grid binds, as Mono lays out its rows then, the new row included.
			CurrencyManager currencyManager1 = (CurrencyManager)this.BindingContext[ds,"reminder"];
			((DataView) currencyManager1.List).AllowNew = false; // remove ADD button
			((DataView) currencyManager1.List).AllowEdit = true; // Allow edits
			((DataView) currencyManager1.List).AllowDelete = false;

			// connect datagrid to dataset
			dg.DataSource=ds;
			// The grid binds to the "reminder" table, the same name the table style's MappingName
			// must match.
			dg.DataMember="reminder";


			// prepare datagrid caption
			dg.CaptionText="My Reminders";
			dg.AllowSorting=false; // disable oncolumn header sorting

			// create table style
			ts1 = new System.Windows.Forms.DataGridTableStyle();
			ts1.AlternatingBackColor = System.Drawing.Color.Lavender;
			ts1.BackColor = System.Drawing.Color.WhiteSmoke;
			ts1.ForeColor = System.Drawing.Color.MidnightBlue;
			ts1.GridLineColor = System.Drawing.Color.Gainsboro;
			ts1.HeaderBackColor = System.Drawing.Color.MidnightBlue;
			ts1.HeaderFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			ts1.HeaderForeColor = System.Drawing.Color.WhiteSmoke;
			ts1.LinkColor = System.Drawing.Color.Teal;
			ts1.PreferredRowHeight = 22;
			ts1.SelectionBackColor = System.Drawing.Color.CadetBlue;
			ts1.SelectionForeColor = System.Drawing.Color.WhiteSmoke;
			ts1.AllowSorting = false;

			// The style applies only to a table whose name equals this mapping name.
			ts1.MappingName = "reminder";

			// Five text columns: the four shown ones plus Viewed, kept in the style at zero width
			// so its alarm flag stays in the rows without showing.
			System.Windows.Forms.DataGridTextBoxColumn[] myColumn = new System.Windows.Forms.DataGridTextBoxColumn[5];

			string[] names={"Info","Date","Time","ATB"};
			for(int i=0;i<4;i++) {
				myColumn[i]=new System.Windows.Forms.DataGridTextBoxColumn();
				myColumn[i].MappingName=names[i];
				myColumn[i].HeaderText=names[i];
			}

			myColumn[4] = new System.Windows.Forms.DataGridTextBoxColumn();
			myColumn[4].MappingName = "Viewed";
			myColumn[4].Width = 0;
			// Info is the one column edited as text; its Leave handler records the edit for undo.
			myColumn[0].TextBox.Leave +=new EventHandler(dgTextBoxInfo_Leave);

			ts1.GridColumnStyles.AddRange(myColumn);


			// DataGridStatusColumn is custom column type to paint status
			// Add status column
			CurrencyManager source=(CurrencyManager) this.BindingContext[ds,"reminder"];
			PropertyDescriptorCollection prop=source.GetItemProperties();
			// The status column is given the list's property descriptor named "reminder" from the
			// grid's binding.
			DataGridStatusColumn cs=new DataGridStatusColumn(prop["reminder"]);
			cs.MappingName="Status";
			cs.HeaderText="Status";
			ts1.GridColumnStyles.Add(cs);


			// Add delete bitmaps
			System.IO.Stream pb=myAssembly.GetManifestResourceStream("myreminders.Images.btnDelete.bmp");
			Bitmap bTmp=new Bitmap(pb);
			System.IO.Stream pt=myAssembly.GetManifestResourceStream("myreminders.Images.btnDeletePressed.bmp");
			Bitmap dTmp=new Bitmap(pt);
			// Add delete button column
			DataGridButtonColumn deleteColumn = new DataGridButtonColumn(6,bTmp,dTmp);
			deleteColumn.MappingName = "Delete";
			deleteColumn.HeaderText = "";
			// A click on a row's delete button removes that row through
			// dgBtnDeleteColumn_CellButtonClicked.
			deleteColumn.CellButtonClicked +=new DataGridCellButtonClickEventHandler(dgBtnDeleteColumn_CellButtonClicked);
			deleteColumn.Width = 28;
			// indicator for being clickable
			deleteColumn.TextBox.Cursor=Cursors.Hand;
			ts1.GridColumnStyles.Add(deleteColumn);
			// Added once all its columns are in, so Mono lays out Status and Delete from the start.
			dg.TableStyles.Add(ts1);
			
			// attach events for button
			dg.MouseDown+=new MouseEventHandler(deleteColumn.HandleMouseDown);
			dg.MouseUp+=new MouseEventHandler(deleteColumn.HandleMouseUp);


			// recalculate the column size based on the number of columns
			dg.TableStyles[0].GridColumnStyles[0].Width = 200;

			// date picker, time picker and alarm picker, read only columns
			DataGridTextBoxColumn tb1=(DataGridTextBoxColumn) dg.TableStyles[0].GridColumnStyles["Info"];
			DataGridTextBoxColumn tb2=(DataGridTextBoxColumn) dg.TableStyles[0].GridColumnStyles["Date"];
			DataGridTextBoxColumn tb3=(DataGridTextBoxColumn) dg.TableStyles[0].GridColumnStyles["Time"];
			DataGridTextBoxColumn tb4=(DataGridTextBoxColumn) dg.TableStyles[0].GridColumnStyles["ATB"];
			tb1.TextBox.BorderStyle= System.Windows.Forms.BorderStyle.FixedSingle;

			// *EDIT* the datapicker - BEGIN
			dgDTPDate=new LimitedDateTimePicker();
			dgDTPDate.CustomFormat = "yyyy-MM-dd";
			dgDTPDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			dgDTPDate.Dock=System.Windows.Forms.DockStyle.Fill;
			dgDTPDate.Cursor=Cursors.Arrow;
			// The picker becomes a child of the edit box, fills it and is brought to front so it
			// covers the box's own text.
			tb2.TextBox.Controls.Add(dgDTPDate);
			tb2.TextBox.SendToBack();
			dgDTPDate.BringToFront();
			dgDTPDate.Leave+=new EventHandler(dgDTPDate_LostFocus);
			/// *EDIT* the datepicker - END
			tb2.TextBox.GotFocus +=new EventHandler(dgTextBoxDate_GotFocus);
			// Under Mono an arrow key moves the edit box to another row without a new GotFocus, so
			// each picker also follows the text the grid gives its box.
			tb2.TextBox.TextChanged +=new EventHandler(dgTextBoxDate_GotFocus);

			// *EDIT* the time picker - START
			dgDTPTime=new LimitedDateTimePicker();
			dgDTPTime.CustomFormat = "HH:mm";
			dgDTPTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			dgDTPTime.ShowUpDown=true;
			dgDTPTime.Dock=System.Windows.Forms.DockStyle.Fill;
			dgDTPTime.Cursor=Cursors.Arrow;
			tb3.TextBox.Controls.Add(dgDTPTime);
			tb3.TextBox.SendToBack();
			dgDTPTime.BringToFront();
			dgDTPTime.LostFocus+=new EventHandler(dgDTPTime_LostFocus);
			/// *EDIT* the time picker - END
			tb3.TextBox.GotFocus +=new EventHandler(dgTextBoxTime_GotFocus);
			tb3.TextBox.TextChanged +=new EventHandler(dgTextBoxTime_GotFocus);

			// *EDIT* the alarmCB picker - START
			atb=new AlarmCombobox();
			atb.Dock=System.Windows.Forms.DockStyle.Fill;
			tb4.TextBox.Controls.Add(atb);
			tb4.TextBox.Cursor=Cursors.Arrow;
			tb4.TextBox.SendToBack();
			atb.BringToFront();
			atb.Text=tb4.TextBox.Text;
			atb.Leave+=new EventHandler(atb_LostFocus);
			/// *EDIT* the alarmed picker - END
			tb4.TextBox.GotFocus +=new EventHandler(dgTextBoxATB_GotFocus);
			tb4.TextBox.TextChanged +=new EventHandler(dgTextBoxATB_GotFocus);
			// any click within the cell will give initial focus to the child
			// therfore the input box will actually get the focus and simulate edit
			atb.GotFocus +=new EventHandler(dgTextBoxATB_GotFocus);

			// Date, Time and ATB are read-only in the grid; their values change through the
			// overlaid controls' handlers writing dg[r,c].
			for(int i=1;i<4;i++) dg.TableStyles[0].GridColumnStyles[i].ReadOnly=true;

			// Widths are set after every column is in place, since the Info width depends on all
			// the others.
			setDataGridColumnWidths();
			dg.TableStyles[0].GridColumnStyles[3].HeaderText = "Alarm Time, before";
		}
		private void setDataGridColumnWidths()
		{
			// width assignment -- START
			dg.TableStyles[0].GridColumnStyles[0].Width = 175;
			// Fixed widths by style index: Date, Time, ATB, the hidden Viewed, Status and Delete.
			dg.TableStyles[0].GridColumnStyles[1].Width = 90;
			dg.TableStyles[0].GridColumnStyles[2].Width = 75;
			dg.TableStyles[0].GridColumnStyles[3].Width = 140;
			dg.TableStyles[0].GridColumnStyles[4].Width = 0;
			dg.TableStyles[0].GridColumnStyles[5].Width = 50;
			dg.TableStyles[0].GridColumnStyles[6].Width = 28;

			GridColumnStylesCollection cols = dg.TableStyles[0].GridColumnStyles;

			dg.TableStyles[0].RowHeaderWidth = 20;
			// The Info column takes what is left: for the 580-wide grid, 540 minus 383 for the
			// other columns gives 157, replacing the 175 set above.
			int width=dg.Width-40;
			for(int i=1;i<cols.Count;i++) width-=cols[i].Width;
			cols[0].Width = width;
			// width assignment -- END
		}
		/// <summary>
		/// Hides again when started for the tray, since showing the form raises Load, then checks
		/// alarms at once.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			if(isGoneToSysTray==1) myHide();
			clock_Tick(null,null);
		}

		/// <summary>
		/// Out-of-range indexes do nothing; a valid row is removed and the file is rewritten at
		/// once, with no undo snapshot taken.
		/// </summary>
		public void deleteReminder(int i)
		{
			if( (i>=0) && (i<ds.Tables[0].Rows.Count) )
			{
				// As for the delete button, an edit box open in the grid leaves while its row still
				// exists.
				if(dg.Contains(ActiveControl)) dg.Focus();
				ds.Tables[0].Rows.RemoveAt(i);
				saveReminders();
			}
		}

		/// <summary>
		/// Sets the alarm lead text, e.g. x=10 and units "minutes" give "10 minutes", and clears
		/// Viewed so a later tick can alarm again; statuses are recomputed even for an out-of-range
		/// index.
		/// </summary>
		public void postponeReminder(int i,int x, string units)
		{
			if( (i>=0) && (i<ds.Tables[0].Rows.Count) )
			{
				ds.Tables[0].Rows[i]["ATB"] = "" + x + " " + units;
				ds.Tables[0].Rows[i]["Viewed"] = "false";
			}
			updateReminderStatus();
		}
		/// <summary>
		/// Shows the form, selects the row and marks it unviewed and Expired; out-of-range indexes
		/// do nothing.
		/// </summary>
		public void editReminder(int i)
		{
			if( (i>=0) && (i<ds.Tables[0].Rows.Count) )
			{
				myShow();
				dg.Select();
				dg.Select(i);
				ds.Tables[0].Rows[i]["Viewed"] = "false";
				ds.Tables[0].Rows[i]["Status"]="Expired";
			}
		}
		/// <summary>
		/// For each row the time left is event minus (now plus alarm lead): an event at 18:00 with
		/// a 15-minute lead checked at 17:44:40 gives 20 seconds, under 30, so the alarm opens.
		/// Past alarms also fire while unviewed, and a Viewed value other than true or false throws
		/// in bool.Parse.
		/// </summary>
		private void clock_Tick(object sender, System.EventArgs e)
		{
			setMinSelectDateTime();

			int rowCount=ds.Tables[0].Rows.Count;
			for(int i=0;i<rowCount;i++)
			{
				TimeSpan t=getDiffMinutes(i);
				bool isViewed=bool.Parse(ds.Tables[0].Rows[i]["Viewed"].ToString());

				if( (t.TotalSeconds<30) && !isViewed)
				{
					string inf=ds.Tables[0].Rows[i]["Info"].ToString();
					string d=ds.Tables[0].Rows[i]["Date"].ToString();
					string tim=ds.Tables[0].Rows[i]["Time"].ToString();

					DateTime date=System.DateTime.Parse(d + " " + tim);
					// The row index and this form are handed to the alarm window.
					new AlarmForm().afShow(date,inf,i,this);
					// Marked viewed so the next tick does not open the same alarm again.
					ds.Tables[0].Rows[i]["Viewed"] = "true";
				}
			}
		}

		/// <summary>
		/// An empty table yields the "(null)" marker instead of XML; otherwise the whole DataSet,
		/// Status and Delete columns included, is written as the state text.
		/// </summary>
		private SState getCurrentState(string op)
		{
			if(ds.Tables[0].Rows.Count==0) return new SState("(null)",op);
			StringWriter sw=new StringWriter();
			ds.WriteXml(sw);
			return new SState(sw.ToString(),op);
		}

		/// <summary>
		/// Pushes the snapshot and reloads it at once through updateData; a new change enables undo
		/// and undo-all and disables redo.
		/// </summary>
		private void saveState(SState ss)
		{
			sur.newState(ss);

			// publish and notify subscribers
			updateData(ss);
			// set the enabled and diableness of undo and redo btsn
			btnUndo.Enabled=true;
			btnRedo.Enabled=false;
			btnUndoAll.Enabled=true;
		}

		/*initializes all widgets with new state */
		private void updateData(object o)
		{
			if(o==null) return;
			// The cell being edited is ended first, so its edit box and the picker laid over it are
			// hidden and the cell shows the loaded value.
			dg.EndEdit(dg.TableStyles[0].GridColumnStyles[dg.CurrentCell.ColumnNumber],dg.CurrentCell.RowNumber,true);
			SState tmp=(SState) o;
			// Clear drops the rows and keeps the columns, including Status and Delete.
			ds.Clear();
			// A state captured from an empty table is stored as the "(null)" marker. Loading it
			// leaves the table empty.
			if(tmp.getState().CompareTo("(null)")==0) return;
			lastState=tmp;
			readReminders(new StringReader(tmp.getState()));
		}
		/// <summary>
		/// ReadXml adds the reader's rows to the existing table, so callers clear it first when
		/// replacing rather than appending.
		/// </summary>
		private void readReminders(TextReader reader)
		{
			// Mono's grid follows a load row by row and, from an empty table, loses its place, so it
			// is bound again once the rows are in.
			dg.SetDataBinding(null,"");
			ds.ReadXml(reader);
			dg.SetDataBinding(ds,"reminder");
		}
		private void alert(string s)
		{
			MessageBox.Show(s);
		}
		/// <summary>
		/// The ampersand is escaped first so the entities added after it are not escaped again:
		/// "a&lt;b &amp; c" becomes "a&amp;lt;b &amp;amp; c"; escaping &lt; first would turn it
		/// into "&amp;amp;lt;".
		/// </summary>
		private string xmlReplaceChars(string input)
		{
			string s=input.Replace("&","&amp;");
			s=s.Replace(">","&gt;");
			s=s.Replace("<","&lt;");
			s=s.Replace("\"","&quot;");
			s=s.Replace("'","&apos;");
			return s;
		}

		/// <summary>
		/// Builds a one-row XML document from the inputs and appends it through readReminders; the
		/// snapshot taken before the append is what undo restores.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// An alarm that has already passed is still added, after a warning.
			if(alarmCB.ValidateTime()==false) 
				alarmCB.ShowBalloon("Expired alarm","Alarm time is before current time. The alarm will be entered expired");
			string info=txtInfo.Text;
			if(info=="") info="General Reminder";
			string dd=dtpDate.Text;
			// Hour and minute are written without padding, e.g. "9" and "5".
			string hh=""+dtpTime.Value.Hour;
			string mm=""+dtpTime.Value.Minute;

			string tt=dtpTime.Text;  // for reminders file
			string xx=""+alarmCB.Value.getX(); // for reminder file
			string uu=alarmCB.Value.getUnit(); // for reminder file

			TimeSpan t=getDiffMinutes(dd,hh,mm,xx,uu);
			lastOperation="Add Reminder \"" + info + "\"";
			SState before=getCurrentState(lastOperation);
			saveState(before);

			// Only the free text is escaped; the date, time and alarm text come from the pickers
			// and the alarm box.
			string informationTag="<Info>"+xmlReplaceChars(info)+"</Info>";
			string dateTag="<Date>"+dd+"</Date>";
			string timeTag="<Time>"+tt+"</Time>";
			// special case for ATB (alarm time before)
			string atbTag="<ATB>"+xx+" "+uu+"</ATB>";
			string viewTag="<Viewed>false</Viewed>";
			// entry xml contruction
			string reminder="<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<root>\n<reminder>\n"+ informationTag + "\n" + dateTag + "\n" + timeTag + "\n" + atbTag + "\n" + viewTag + "\n</reminder>\n</root>";
			// reminder file grabbed
			StringReader reader=new StringReader(reminder);
			try 
			{
				readReminders(reader);
				// The appended row is the last one, so only its status is computed here.
				updateReminderStatus(ds.Tables[0].Rows.Count - 1);

				saveReminders();
			} 
			catch(Exception ex) 
			{ 
				// On failure the stack trace is shown, and the info field is still cleared below.
				MessageBox.Show(ex.StackTrace);
			}
			// all is good, clear the reminder field
			txtInfo.Text="";
			txtInfo.Focus();
		}
		/// <summary>
		/// The current table is passed in so a later redo can return to it; a null result means
		/// nothing is left to undo, and any exception is ignored.
		/// </summary>
		private void btnUndo_Click(object sender, System.EventArgs e)
		{
			try {
				SState prev=(SState) sur.undo(getCurrentState(lastOperation));
				if(prev==null) this.btnUndo.Enabled=false; else {
					this.btnUndo.Enabled=(sur.UCount()==0)? false:true;
					updateData(prev);
				}
				this.btnRedo.Enabled=true;
				// update .. do this for each widget
				updateReminderStatus();
			} catch(Exception) {}
		}

		/// <summary>
		/// Mirror of undo: the current table is passed so undo can return to it, and a null result
		/// disables redo.
		/// </summary>
		private void btnRedo_Click(object sender, System.EventArgs e)
		{
			SState next=(SState) sur.redo(getCurrentState(lastOperation));
			if(next==null) this.btnRedo.Enabled=false; else {
				this.btnRedo.Enabled=(sur.RCount()==0)? false:true;
				updateData(next);
			}
			this.btnUndo.Enabled=true;
			// update .. do this for each widget
			updateReminderStatus();
		}

		/// <summary>
		/// The current table is saved first, so undo can come back from the initial state; then
		/// initialState is loaded and Discard All is disabled.
		/// </summary>
		private void btnUndoAll_Click(object sender, System.EventArgs e)
		{
			lastOperation="Discard All Changes";
			SState before=getCurrentState(lastOperation);
			saveState(before);
			// update
			updateData(initialState);
			updateReminderStatus();
			btnUndoAll.Enabled=false;
		}

		/// <summary>
		/// The undo label carries the row's Info text; the removal is kept in memory and reaches
		/// the file on the next save.
		/// </summary>
		private void dgBtnDeleteColumn_CellButtonClicked(object sender, DataGridCellButtonClickEventArgs e)
		{
			int r=e.RowIndex;
			lastOperation="Delete Reminder \"" + dg[r,0] + "\"";
			SState before=getCurrentState("Delete Reminder \"" + dg[r,0] + "\"");
			saveState(before);
			// The grid takes the focus from the edit box its click opened, so that box leaves
			// while its row still exists.
			if(dg.Contains(ActiveControl)) dg.Focus();
			ds.Tables[0].Rows.RemoveAt(r);
		}

		/// <summary>
		/// Loops until a file passes the embedded schema or the user cancels; a valid file replaces
		/// every row after an undo snapshot, and Retry reopens the dialog.
		/// </summary>
		private void btnImport_Click(object sender, System.EventArgs e)
		{
			bool exitloop=false;

			while(!exitloop) {
				dlgOpen = new System.Windows.Forms.OpenFileDialog();
				dlgOpen.Filter = "Xml reminder files|*.xml";

				if (dlgOpen.ShowDialog() == DialogResult.OK) 
				{
					// This local filepath hides the field, so the reminders file path is left
					// unchanged.
					string filepath=dlgOpen.FileName;
					// cache file, does not change as the user adds reminders
					StreamReader sr=new StreamReader(filepath);
					string docText=sr.ReadToEnd();
					sr.Close();

					// Load schema from embedded assembly
					System.IO.Stream myStream = myAssembly.GetManifestResourceStream("myreminders.reminders.xsd");
					
					SimpleValidator sv=new SimpleValidator(docText,myStream);
					myStream.Close();
					if(sv.IsValid()) {
						// Data is valid, load it
						lastOperation="Import Reminders";
						SState before=getCurrentState("Import Reminders");
						saveState(before);
						ds.Clear();
						readReminders(new StringReader(docText));
						// this will break out of while loop
						exitloop=true;
					} else {
						DialogResult result=MessageBox.Show("\""+filepath+"\" is not a valid XML reminder file.\nPress \"Retry\" to choose another or \"Cancel\" to cancel the operation.","Format not recognized",MessageBoxButtons.RetryCancel,MessageBoxIcon.Warning);
						if(result==DialogResult.Retry) exitloop=false; else exitloop=true;
					}
				} else exitloop=true; // cancel pressed
			}
			updateReminderStatus();
		}

		/// <summary>
		/// Saves and hides to the tray; the tray icon or its menu shows the form again.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{	
			saveReminders();
			this.Hide();
			menuRestore.Text="Show main window";
		}
		
		private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
		{
			myShow();
		 }
		/// <summary>
		/// Saves before closing so in-memory changes reach the file.
		/// </summary>
		private void menuClose_Click(object sender, System.EventArgs e)
		{
			saveReminders();
			this.Close();
			System.Windows.Forms.Application.Exit();
		}
		/// <summary>
		/// Restores from minimized before showing and activating.
		/// </summary>
		private void myShow()
		{
			this.WindowState = FormWindowState.Normal;
			this.Show();
			this.Activate();
		}
		private void myHide()
		{
			this.Hide();
		}
		private void menuRestore_Click(object sender, System.EventArgs e)
		{
			myShow();
		}

		private void notifyIcon1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Right)
				// Update text menu label
				if(this.Visible) menuRestore.Text="Show main window"; else menuRestore.Text="Show main window";
		}
		/// <summary>
		/// With hour "14", min "30", x "2" and units "hours" the result is event time minus (now
		/// plus 2 hours); units other than "hours" and "minutes" count as days, and any parse
		/// failure returns TimeSpan.Zero.
		/// </summary>
		private TimeSpan getDiffMinutes(string date, string hour, string min, string x, string units)
		{
			DateTime nowTime=System.DateTime.Now;
			try {
				DateTime tmp=DateTime.Parse(date + " " + hour + ":" + min+":00");
				TimeSpan tmpSpan;
				if(units=="hours") tmpSpan=new TimeSpan(0,Int32.Parse(x),0,0); else
				if(units=="minutes") tmpSpan=new TimeSpan(0,0,Int32.Parse(x),0); else
				tmpSpan=new TimeSpan(Int32.Parse(x),0,0,0);
				
				return tmp.Subtract(nowTime.Add(tmpSpan));
			} catch { // exception would have been thrown when invalid entry has been validated
				return TimeSpan.Zero;
			}
		}

		/// <summary>
		/// Same difference for a stored row, with the lead parsed from the ATB text; unparsable
		/// date or time throws here.
		/// </summary>
		private TimeSpan getDiffMinutes(int rowIndex)
		{
			// get the event and edit dates
			string date=ds.Tables[0].Rows[rowIndex]["Date"].ToString();
			string time=ds.Tables[0].Rows[rowIndex]["Time"].ToString();
			string atb=ds.Tables[0].Rows[rowIndex]["ATB"].ToString();
			DateTime eventDateTime=DateTime.Parse(date + " " + time); 
			TimeSpan ts=TimeBefore.Parse(atb).ToTimeSpan();

			return eventDateTime.Subtract(DateTime.Now.Add(ts));
		}

		/// <summary>
		/// A zero difference leaves the status unchanged and returns true; zero or fewer minutes
		/// marks the row Expired and enables Delete Expired; otherwise it is Active, e.g. 0.5
		/// minutes left is still Active.
		/// </summary>
		private bool updateReminderStatus(int rowIndex)
		{
			TimeSpan ts=getDiffMinutes(rowIndex);
			if(ts!=TimeSpan.Zero)
				if(ts.TotalMinutes<=0)
				{
					ds.Tables[0].Rows[rowIndex]["Status"]="Expired";
					btnDeleteExpired.Enabled=true;
					return false;
				} else
				{
					ds.Tables[0].Rows[rowIndex]["Status"]="Active";
					return true;
				}
			return true;
		}

		/// <summary>
		/// Recomputes the status of every row, one call per index.
		/// </summary>
		private void updateReminderStatus()
		{
			int len=ds.Tables[0].Rows.Count;
			for(int i=0;i<len;i++)
			{
				// publish, this will update the entire row
				updateReminderStatus(i); 
			}
		}
		/// <summary>
		/// Writes without the display columns, then adds them back; the style maps columns by name,
		/// so the new column order does not matter. An empty table deletes the file instead, and
		/// the next start then loads the embedded default.
		/// </summary>
		private void saveReminders()
		{
			if(ds.Tables[0].Rows.Count>0)
			{
				// we need to remove the status column because this is a custom non-xml column
				ds.Tables[0].Columns.Remove("Status");
				ds.Tables[0].Columns.Remove("Delete");
				ds.WriteXml(filepath);
				ds.Tables[0].Columns.Add("Delete");
				ds.Tables[0].Columns.Add("Status");

				// Update the status after remove and add back
				updateReminderStatus();
			} else File.Delete(this.filepath);

			// Avoid the column resizing
			setDataGridColumnWidths();

		}

		/// <summary>
		/// Combines the date picker's day with the time picker's hour and minute at zero seconds;
		/// if that fails the event is five minutes from now.
		/// </summary>
		private DateTime getEventDate()
		{
			try
			{
				return new DateTime(dtpDate.Value.Year, dtpDate.Value.Month, dtpDate.Value.Day, dtpTime.Value.Hour, dtpTime.Value.Minute, 0);
			} catch(Exception)
			{
				return DateTime.Now + new TimeSpan(0,5,0); // five mins later
			}
		}
		/// <summary>
		/// Refreshes the countdown label and rebuilds the alarm choices for the new event date,
		/// keeping the previous choice when it is still valid and non-zero.
		/// </summary>
		private void onEventDateChanged(object sender, System.EventArgs e)
		{
			labelTimeUntilEvent.Text = getRemainingTime();
			// update the ATB box data accordingly only when its value is != null
			if(alarmCB != null)
				if(alarmCB.Value != null)
				{
					TimeBefore item=alarmCB.Value;
					alarmCB.EventDate=getEventDate();
					alarmCB.FillTimeBefore();
					if(alarmCB.ValidateTime()==false) alarmCB.tryToSetLastKnownGoodValue(); else
					// we still dont want to set the value to zero, it will look weird when the user click the smartbox
					if(item.getX()!=0) {
						alarmCB.Value=item;alarmCB.Text=item.ToString();
					} else {
						alarmCB.tryToSetLastKnownGoodValue();
					}	
				}
		}
		/// <summary>
		/// Opens an alarm window for the current event date with row index -1.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			AlarmForm af=new AlarmForm();
			af.afShow(getEventDate(),"momo",-1,this);
		}

		private void alarmCB_GotFocus(object sender, System.EventArgs e)
		{
			alarmCB.EventDate=getEventDate();
		}
		private void setMinSelectDateTime(object sender,System.EventArgs e)
		{
			setMinSelectDateTime();
		}
		/// <summary>
		/// One minute is added so a partly gone minute counts: at 10:00:30 an event at 10:05 gives
		/// 5 minutes 30 seconds and shows 5 minutes, not 4.
		/// </summary>
		private string getRemainingTime()
		{
			TimeSpan ts = new DateTime(dtpDate.Value.Year, dtpDate.Value.Month, dtpDate.Value.Day, dtpTime.Value.Hour, dtpTime.Value.Minute, 0).AddMinutes(1) - DateTime.Now;
			return string.Format("{0} days, {1} hours, {2} minutes from now",ts.Days,ts.Hours,ts.Minutes);
		}
		private void setMinSelectDateTime()
		{
			// The event must be at least five minutes in the future, in the whole minutes the pickers
			// show: a value change that calls this again within the minute sets the same limit.
			DateTime min=DateTime.Now+new TimeSpan(0,5,0);
			// Drops seconds and ticks, e.g. 10:07:42.5 becomes 10:07:00.
			min=new DateTime(min.Ticks-min.Ticks%TimeSpan.TicksPerMinute);
			dtpDate.MinDate=min;

			// if the dtpDate date picker is on a future day, any time is allowed
			// otherwise min time = current time plus 5 minutes
			if( dtpDate.Value.Date > DateTime.Now.Date )
			{
				// set an arbitrary time here, window will use the last/default value
				dtpTime.MinDate = new DateTime(1900,1,1,0,0,0);
			}
			else
				dtpTime.MinDate = min;
			
			labelTimeUntilEvent.Text = getRemainingTime();
		}

		/// <summary>
		/// A parsed X of 0 disables Add and colours the box orange; any other value re-enables
		/// both.
		/// </summary>
		private void alarmCB_TextChanged(object sender, System.EventArgs e)
		{
			// validate the data to see it is valid TimeBefore entry
			TimeBefore tb=TimeBefore.Parse(alarmCB.Text);
			if(tb.getX()==0) {
				this.btnAdd.Enabled=false;
				alarmCB.BackColor=System.Drawing.Color.Orange;
			}
			else {
				this.btnAdd.Enabled=true;
				alarmCB.BackColor=System.Drawing.Color.White;
			}
		}

		/// <summary>
		/// Escape restores the last good alarm value; Enter parses the text and moves focus to Add
		/// when the alarm moment is still ahead, or reselects the text with a warning.
		/// </summary>
		private void alarmCB_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Escape) // return to last known good value
			{
				alarmCB.tryToSetLastKnownGoodValue();
				alarmCB.Select(0,alarmCB.Text.Length);
				alarmCB.BackColor=System.Drawing.Color.White;
			}
			else if(e.KeyCode==Keys.Enter)
			{
				// parse for validity
				TimeBefore tb=TimeBefore.Parse(alarmCB.Text);
				if(tb.getX()==0) {
					alarmCB.ShowBalloon("Unrecognized format","I can recognize '3 min','2hr', '1 day' etc. ");
					alarmCB.tryToSetLastKnownGoodValue();
					alarmCB.Focus();
					alarmCB.Select(0,alarmCB.Text.Length);
				}
				else
				{
					// parsing good, hit enter again 
					alarmCB.Value=tb;
					alarmCB.Text=tb.ToString();
					if(alarmCB.ValidateTime()==true)
					{
						alarmCB.Value=tb;
						alarmCB.Text = tb.ToString();
						this.alarmCB.BackColor = System.Drawing.Color.White;
						// if the insert button is enabled select insert button, otherwise leave focus.
						this.btnAdd.Select();
						this.btnAdd.Focus();
					} else
					{
						// select all entry, go back from where entry came and start all over
						alarmCB.Focus();
						alarmCB.Select(0,alarmCB.Text.Length);
						this.alarmCB.BackColor = System.Drawing.Color.White;
						alarmCB.ShowBalloon("Expired alarm","Alarm time is before current time. The alarm will be entered expired");
					}
				}
			}
		}

		/// <summary>
		/// With no rows nothing is written, even after a file name is chosen.
		/// </summary>
		private void btnExport_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dialog=new SaveFileDialog();
			dialog.Filter = "Xml reminder files|*.xml";
			if (dialog.ShowDialog() == DialogResult.OK) 
			{
				//save	
				string generalfilename=dialog.FileName;
				if(ds.Tables[0].Rows.Count>0)
				{
					// we need to remove the status column because this is a custom non-xml column
					ds.Tables[0].Columns.Remove("Status");
					ds.Tables[0].Columns.Remove("Delete");
					ds.WriteXml(generalfilename);
					ds.Tables[0].Columns.Add("Delete");
					ds.Tables[0].Columns.Add("Status");

					// Update the status after remove and add back
					updateReminderStatus();
				}
			}
		}

		/// <summary>
		/// After each removal the inner loop resumes at index 1, skipping the row that moved to 0,
		/// so the outer loop repeats the scan until a pass removes nothing; e.g. [Expired, Expired,
		/// Active] needs two passes.
		/// </summary>
		private void btnDeleteExpired_Click(object sender, System.EventArgs e)
		{
			lastOperation="Delete Expired";
			SState before=getCurrentState("Delete Expired");
			saveState(before);

			int i=0; int max=ds.Tables[0].Rows.Count; bool exitLoop=false;
			// we cant iterate because the on delete we realign rows
			// therefore we iterate tope to bottom
			while(!exitLoop) {
				exitLoop=true;
				for(i=0;i<max;i++) {
					if(ds.Tables[0].Rows[i]["Status"].ToString()=="Expired") {
						ds.Tables[0].Rows.RemoveAt(i);
						i=0; max=ds.Tables[0].Rows.Count; exitLoop=false;
					}
				}
			}
			// update all items
			updateReminderStatus();
			btnDeleteExpired.Enabled=false;
		}

		/// <summary>
		/// An unknown key gives null from the Hashtable, leaving the button with no image.
		/// </summary>
		private void setButtonImage(Button btn, string type)
		{
			btn.Image=(Bitmap) this.htImg[btn.Name+type];
		}

		private void btn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			setButtonImage((Button) sender, "Push");
		}

		private void btn_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			setButtonImage((Button) sender, "");
		}

		private void btn_MouseEnter(object sender, System.EventArgs e)
		{
			setButtonImage((Button) sender, "Hover");
		}
		private void btn_MouseLeave(object sender, System.EventArgs e)
		{
			setButtonImage((Button) sender, "");
		}

		/// <summary>
		/// Exits without saving the reminders.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Application.Exit();
		}

		private void btnMinimize_Click(object sender, System.EventArgs e)
		{
			this.WindowState=FormWindowState.Minimized;
		}

		/// <summary>
		/// Leaving the alarm box warns when its alarm moment is already past; the entry itself is
		/// kept.
		/// </summary>
		private void alarmCB_Leave(object sender, System.EventArgs e)
		{
			if(alarmCB.ValidateTime()==false) 
				alarmCB.ShowBalloon("Expired alarm","Alarm time is before current time. The alarm will be entered expired");
		}

		private void linkCopyright_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process p=new System.Diagnostics.Process();
			p.StartInfo.FileName="http://www.obrezo.com/";
			// Mono on Linux does not open an address itself: the system's URL opener is handed it.
			if(Environment.OSVersion.Platform==PlatformID.Unix) {
				p.StartInfo.Arguments=p.StartInfo.FileName;
				p.StartInfo.FileName="xdg-open";
			}
			p.Start();
		}
	}
}
