/*
 * Shows a balloon tooltip with a stem next to a WinForms control by driving a native tooltip
 * window directly. Show destroys any earlier tooltip and builds a new one from the current title,
 * text, icon and alignment settings. It then registers the parent as a tracked tool, places the
 * stem on the parent's client area and activates it. Hide deactivates and destroys the window.
 * Hide runs on a click in the balloon (through MessageTool's DeActivate), when the ShowHide timer
 * fires, on Dispose, or when called directly.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace myreminders 
{
    /// Where to orient the bottom vertex of the balloon tip.
        public enum BalloonAlignment
        {
            /// <summary>Top-left corner</summary>
            TopLeft,
            /// <summary>Top edge, centered</summary>
            TopMiddle,
            /// <summary>Top-right corner</summary>
            TopRight,
            /// <summary>Left edge, middle</summary>
            LeftMiddle,
            /// <summary>Right edge, middle</summary>
            RightMiddle,
            /// <summary>Bottom-left corner</summary>
            BottomLeft,
            /// <summary>Bottom edge, centered</summary>
            BottomMiddle,
            /// <summary>Bottom-right corner</summary>
            BottomRight,
        }
	
    public enum BalloonPosition 
    {
        /// <summary>Use absolute screen coordinates</summary>
        Absolute,
        /// <summary>Position is relative to the parent control</summary>
        Track
    }

    /// <summary>Icon shown beside the balloon title</summary>
    public enum TooltipIcon
    {
        None,
        Info,
        Warning,
        Error
    }


    /// class MessageBalloon can display tooltips that have a stem
    public partial class MessageBalloon : IDisposable
    {
        #region constants

        /// <summary>
        /// Window class of the common-controls tooltip; together with TTS_BALLOON it draws the
        /// rounded balloon with a stem.
        /// </summary>
        private const string  TOOLTIPS_CLASS            = "tooltips_class32";
        /// <summary>
        /// 0x80000000 does not fit in an int, so the unchecked cast keeps the bit pattern as a
        /// negative int for the style mask.
        /// </summary>
        private const int     WS_POPUP                  =    unchecked ((int)0x80000000);
        private const int     WM_USER                   =        0x0400;
        private const int     SWP_NOSIZE                =        0x0001;
        private const int     SWP_NOMOVE                =        0x0002;
        private const int     SWP_NOACTIVATE            =       0x0010;
        private const int     SWP_NOZORDER              =       0x0004;
        private const int     ECM_FIRST                 =       0x1500;
        private const int     EM_SHOWBALLOONTIP         = (ECM_FIRST + 3);
        private const int     TTS_ALWAYSTIP             =       0x0001;
        private const int     TTS_NOPREFIX              =       0x0002;
        private const int     TTS_BALLOON               =       0x0040;
        private const int     TTS_CLOSE                 =       0x0080;
        private const int     TTM_TRACKPOSITION         =  (WM_USER + 18);
        private const int     TTM_SETMAXTIPWIDTH        =  (WM_USER + 24);
        private const int     TTM_TRACKACTIVATE         =  (WM_USER + 17);
        private const int     TTM_ADDTOOL               = (WM_USER + 50);
        private const int     TTM_SETTITLE              = WM_USER + 33;
        private const int     TTF_IDISHWND              =       0x0001;
        private const int     TTF_SUBCLASS              =       0x0010;
        private const int     TTF_TRACK                 =       0x0020;
        private const int     TTF_ABSOLUTE              =       0x0080;
        private const int     TTF_TRANSPARENT           =       0x0100;
        private const int     TTF_CENTERTIP = 0x0002;
        private const int     TTF_PARSELINKS            =       0x1000;

        #endregion // constants

        [DllImport("User32", SetLastError=true)]
        private static extern int SetWindowPos(IntPtr hWnd, IntPtr  hWndInsertAfter,int X, int Y, int cx,int cy, int  uFlags);
        
        [DllImport("User32", SetLastError=true)]
        private static extern int GetClientRect(IntPtr hWnd,ref RECT lpRect);

        [DllImport("User32", SetLastError=true)]
        private static extern int ClientToScreen(IntPtr hWnd,ref RECT lpRect);
        
        [DllImport("User32", SetLastError=true)]
        private static extern int SendMessage(  IntPtr hWnd,int Msg, int wParam, IntPtr lParam);

        #region structures

        /// <summary>
        /// Mirrors the native TOOLINFO layout field by field, because it is copied into unmanaged
        /// memory and read back; cbSize must hold Marshal.SizeOf of it.
        /// </summary>
        private struct TOOLINFO  
        {
            public Int32    cbSize;
            public Int32    uFlags;
            public IntPtr   hwnd;
            public IntPtr   uId;
            public RECT     rect;
            public IntPtr   hinst;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpszText;
            public UInt32   lParam;
        }

        /// <summary>
        /// GetClientRect sets left and top to 0 and right and bottom to the width and height.
        /// ClientToScreen then converts only the first point. Afterwards left and top are screen
        /// coordinates while right and bottom still hold the size.
        /// </summary>
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        #endregion // structures



        #region member variables

        /// <summary>
        /// Owns the tooltip window handle, which is destroyed by every Hide and created again by
        /// each Show.
        /// </summary>
        private MessageTool     m_tool;
        private Control         m_parent;
        /// <summary>
        /// Tool description as read back after TTM_ADDTOOL, reused by Display to activate and
        /// deactivate.
        /// </summary>
        private TOOLINFO        ti;
        Timer t;

        private int             m_maxWidth;
        private string          m_text;
        private string          m_title;
        private TooltipIcon     m_titleIcon;
        private BalloonAlignment m_align;
        private bool            m_absPosn;
        private bool            m_centerStem;
        /// <summary>
        /// The handle value -1 as insert-after places a window above all non-topmost windows.
        /// </summary>
        private readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
        #endregion // member variables

        public MessageBalloon(Control parent)
        {
            m_parent = parent;
            m_tool = new MessageTool();
            // A click in the balloon hides it.
            m_tool.DeActivate += new DeActivateEventHandler(this.Hide);
            // Width in pixels sent with TTM_SETMAXTIPWIDTH, so longer text wraps onto several
            // lines.
            m_maxWidth = 250;
        }

        ~MessageBalloon()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool disposed;
        protected virtual void Dispose(bool disposing)
        {
            // Hide runs at most once, from Dispose: the finalizer's thread may not touch the timer
            // or the tool window.
            if(!disposed)
            {
                if(disposing)
                {
                    Hide();
                }
            }
            disposed = true;
        }

        #region event handlers

        #endregion // event handlers

        #region private methods

        private void CreateTool()
        {
            // Reading Handle makes the parent create its window if it has none yet; the tool is
            // attached to that handle and placed from its client area.
            Debug.Assert(m_parent.Handle!=System.IntPtr.Zero,"parent hwnd is null","SetToolTip");
            CreateParams cParams =new CreateParams();
            cParams.ClassName=TOOLTIPS_CLASS;
            cParams.Caption=""; // Mono needs a window text
            // TTS_BALLOON gives the stemmed shape, TTS_CLOSE adds a close button, and TTS_NOPREFIX
            // keeps ampersands in the text as typed.
            cParams.Style=WS_POPUP |TTS_ALWAYSTIP | TTS_BALLOON | TTS_NOPREFIX |TTS_CLOSE;
            m_tool.CreateHandle(cParams);
            this.ti = new TOOLINFO();
            this.ti.cbSize = Marshal.SizeOf( this.ti );
            // With TTF_TRACK the tip does not follow the mouse. It appears only on
            // TTM_TRACKACTIVATE, at the point given by TTM_TRACKPOSITION. TTF_IDISHWND marks uId
            // as a window handle.
            this.ti.uFlags |= ( TTF_IDISHWND | TTF_TRACK | TTF_SUBCLASS | TTF_TRANSPARENT |TTF_PARSELINKS); 
            // These two settings are read only here, so a change takes effect on the next Show.
            if( m_absPosn ) this.ti.uFlags |= TTF_ABSOLUTE;
            if( m_centerStem ) this.ti.uFlags |= TTF_CENTERTIP;
            this.ti.uId = m_tool.Handle;
            this.ti.lpszText = this.m_text;
            this.ti.hwnd =m_parent.Handle;
            GetClientRect( m_parent.Handle, ref this.ti.rect );
            ClientToScreen( m_parent.Handle, ref this.ti.rect );
            // Raises the tooltip to topmost without moving, sizing or activating it, so focus
            // stays in the parent.
            SetWindowPos( m_tool.Handle, this.HWND_TOPMOST, 0, 0, 0, 0, SWP_NOACTIVATE | SWP_NOSIZE | SWP_NOMOVE );
            // TTM_ADDTOOL takes a pointer, so the struct is copied into unmanaged memory, with
            // lpszText marshalled as a native string.
            IntPtr itoolptr = Marshal.AllocHGlobal( Marshal.SizeOf( this.ti ) );
            Marshal.StructureToPtr( this.ti, itoolptr, false );
            SendMessage( m_tool.Handle, TTM_ADDTOOL, 0, itoolptr );
            
            // Windows (in its infinite stupidity) wont let you change a tool struct. 
            // So you have to read it back in 
            this.ti = (TOOLINFO)Marshal.PtrToStructure( itoolptr, typeof(TOOLINFO) );
            SendMessage(m_tool.Handle, TTM_SETMAXTIPWIDTH, 0, new System.IntPtr(this.m_maxWidth) );
            IntPtr ititle = Marshal.StringToHGlobalAuto(m_title);
            // The icon is sent in wParam; TooltipIcon's order gives None, Info, Warning and Error
            // the codes 0 to 3.
            SendMessage(m_tool.Handle, TTM_SETTITLE, (int)m_titleIcon, ititle);
            this.SetBalloonPosition( this.ti.rect );
            // Both buffers, and the text copied with the struct, are freed only after the messages
            // using them have returned.
            Marshal.DestroyStructure( itoolptr, typeof(TOOLINFO) );
            Marshal.FreeHGlobal( itoolptr );
            Marshal.FreeHGlobal( ititle );
        }

        /// <summary>
        /// Picks the stem point from m_align, using rect.left and rect.top as the screen origin and
        /// rect.right and rect.bottom as the size. For a parent at screen (100, 200) of size 120 by
        /// 21, BottomMiddle gives x = 100 + 60 = 160 and y = 200 + 21 = 221.
        /// </summary>
        private void SetBalloonPosition( RECT rect )
        {
            int x = 0, y = 0; 
            switch ( m_align )
            {
                case BalloonAlignment.TopLeft:
                    x = rect.left;
                    y = rect.top;
                    break;
                case BalloonAlignment.TopMiddle:
                    x = rect.left + (rect.right/2);
                    y = rect.top;
                    break;
                case BalloonAlignment.TopRight:
                    x = rect.left + rect.right;
                    y = rect.top;
                    break;
                case BalloonAlignment.LeftMiddle:
                    x = rect.left;
                    y = rect.top + (rect.bottom/2);
                    break;
                case BalloonAlignment.RightMiddle:
                    x = rect.left + rect.right;
                    y = rect.top + (rect.bottom/2);
                    break;
                case BalloonAlignment.BottomLeft:
                    x = rect.left;
                    y = rect.top + rect.bottom;
                    break;
                case BalloonAlignment.BottomMiddle:
                    x = rect.left + (rect.right/2);
                    y = rect.top + rect.bottom;
                    break;
                case BalloonAlignment.BottomRight:
                    x = rect.left + rect.right;
                    y = rect.top + rect.bottom;
                    break;
                default:
                    System.Diagnostics.Debug.Assert(false,"undefined enum","default case reached");
                    break;
            }

            // Packs x into the low and y into the high 16 bits, so (160, 221) becomes 221 × 65536
            // + 160 = 14483616.
            SendMessage(m_tool.Handle, TTM_TRACKPOSITION, 0, new System.IntPtr( this.MAKELONG(x,y) ));
        }

        private void Display( int show )
        {
            // Windows changed its TTM_TRACKACTIVATE API at some point.  The new version now expects a POINTER to a 
            // TOOLINFO structure, not the structure itself as was the case back in the Win95 era.  On older versions of 
            // Windows this function doesn't work, presumably beacuse of this change.  So we need to marshal TOOLINFO 
            // into a pointer before we send it to SendMessage
            IntPtr itoolptr = Marshal.AllocHGlobal( Marshal.SizeOf( this.ti ) );
            Marshal.StructureToPtr( this.ti, itoolptr, false );
            // A non-zero show (Show passes -1) activates the tracked tip and 0 hides it; the
            // buffer is freed only after SendMessage returns.
            SendMessage( m_tool.Handle, TTM_TRACKACTIVATE, show, itoolptr );
            Marshal.DestroyStructure( itoolptr, typeof(TOOLINFO) );
            Marshal.FreeHGlobal( itoolptr );
        }

        /// <summary>
        /// Shows the balloon at once and hides it after the given milliseconds through a Windows
        /// Forms timer, whose Tick runs on the UI thread. A second call before the first fires
        /// disposes the old timer, so only the latest delay applies.
        /// </summary>
        public void ShowHide( int miliseconds)
        {
            if (t != null) t.Dispose();
            t = new Timer();
            t.Interval=miliseconds;
            t.Tick +=new EventHandler( t_Tick );
            this.Show();
            t.Start();
        }

        private void t_Tick(object sender, EventArgs e)
        {
            if( t != null ) t.Stop();
            this.Hide();
        }

        #endregion // private methods

        #region public methods

	    /// <summary>
	    /// Stops any pending automatic hide, deactivates the tip and destroys its window, so each
	    /// later Show starts from scratch.
	    /// </summary>
	    public void Hide()
        {
            if( t != null ) t.Stop();
            this.Display( 0 );
            // Mono destroys only the windows of controls and throws for this one, which is then let go.
            try { this.m_tool.DestroyHandle(); }
            catch (InvalidCastException) { this.m_tool.ReleaseHandle(); }
        }
        #endregion // public methods

        #region  utility functions

        /// <summary> MAKELONG utility function </summary>
        /// <param name="loWord">low word</param>
        /// <param name="hiWord">high word</param>
        /// <returns>combined value</returns>
        private int MAKELONG(int loWord, int hiWord)
        {
	        // loWord is masked to 16 bits so a negative x cannot spill into the high word; x = -1
	        // contributes 0xFFFF.
	        return (( hiWord << 16 ) | (loWord & 0xffff ));
        }

        #endregion // utility functions

        #region public properties

        /// <summary>
        /// Title, icon, text, alignment and the positioning flags are read only in CreateTool, so
        /// changing them affects the next Show, not a balloon already visible.
        /// </summary>
        public string Title
        {
            get { return this.m_title; }
            set { m_title = value; }
        }

        public TooltipIcon TitleIcon
        {
            get { return this.m_titleIcon; }
            set { m_titleIcon = value; }
        }

        public string Text
        {
            get { return this.m_text; }
            set { m_text = value; }
        }

        public Control Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public BalloonAlignment Align
        {
            get { return m_align; }
            set { m_align = value; }
        }

        public bool UseAbsolutePositioning
        {
            get { return this.m_absPosn; }
            set { m_absPosn = value; }
        }

        public bool CenterStem
        {
            get { return m_centerStem; }
            set { m_centerStem = value; }
        }
        #endregion // properties

        /// <summary>
        /// Display the balloon
        /// </summary>
        public void Show()
        {
            // Tearing down the old tooltip first lets the new one pick up the current properties
            // and the parent's current position.
            Hide(); // re-create    
            this.CreateTool();
            this.Display( -1 );
        }
    }
}
