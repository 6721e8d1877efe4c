using System.Windows.Forms;
using System.Diagnostics;

namespace myreminders
{
    // **** delegates & event handlers ****
    public delegate void DeActivateEventHandler();





    //class to handle W32 messages
    //  A benefit of this design is that it doesn't interfere with your external 
    //  features sucha as XP styled controls
    class MessageTool : NativeWindow
    {
        #region W32 constants

        private const int WM_LBUTTONDOWN = 0x0201;

        #endregion



        #region member variables
        /// <summary>
        /// Raised on a left click in the tool window, before default handling.
        /// </summary>
        public event  DeActivateEventHandler     DeActivate;


        #endregion



        /// <summary>
        /// Override WndProc to handle messages
        /// </summary>
        /// <param name="m">Windows Message</param>
        protected override void WndProc(ref Message m)
        {
            // Watch for W32 messages, eg mousedown, mousemove
            switch( m.Msg )
            {
                // base.WndProc still runs after the event, so the click keeps its normal effect.
                case MessageTool.WM_LBUTTONDOWN:
                    Debug.WriteLine(m);	
                    if(DeActivate != null)DeActivate();
                    break;
            }
            base.WndProc(ref m);
        }
    }
}
