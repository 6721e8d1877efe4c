/*
 * Brings the owner form forward when another launch posts WM_SHOWWINDOW to this thread. Only
 * messages with no window handle are taken. The form is shown, restored if minimized and
 * activated, and true stops further dispatch; an exception lets the message pass through
 * unhandled.
 */
using System;
using System.Windows.Forms;

namespace myreminders
{
    public class ThreadMessageFilter : IMessageFilter
    {
        const int WM_SHOWWINDOW = 0x18;
        Form owner;

        public ThreadMessageFilter(Form owner) { this.owner = owner; }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (m.HWnd == IntPtr.Zero)
            {
                if (m.Msg == WM_SHOWWINDOW)
                {
                    try
                    {
                        owner.Show();
                        if (owner.WindowState == FormWindowState.Minimized) owner.WindowState = FormWindowState.Normal;
                        owner.Activate();
                        return true;
                    }
                    catch
                    {
                    }
                }
            }
            return false;
        }
    }
}
