/*
 * Entry point that lets only one instance run. If processSync reports AlreadyExists, the program
 * just posts WM_SHOWWINDOW to the threads of the other instance, whose ThreadMessageFilter then
 * brings its form forward. Otherwise it creates MainForm, either shown at once or, with
 * "--systray", left hidden. It then runs the message loop with that filter installed.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace myreminders
{
    public sealed class SingleInstance
    {
        static readonly string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        const int WM_SHOWWINDOW = 0x18;

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "PostThreadMessage")]
        static extern bool PostThreadMessage(int threadId, int message, int wParam, int lParam);

        SingleInstance() { }

        [STAThread()]
        static void Main(string[] args)
        {
            // The using block holds the lock until Run returns, so it is disposed only after the
            // message loop ends.
            using (ProcessLock processSync = new ProcessLock(assemblyName))
            {
                try
                {
                    // "--systray" counts only as the sole argument; any other command line opens
                    // the window.
                    if (processSync.AlreadyExists) SetForeground();
                    else if (args.Length == 1 &&  args[0] == "--systray") Run(1);
                    else Run(0);
                }
                // A failure at start or one that leaves the message loop ends the program with its message.
                catch (Exception x) { MessageBox.Show(x.Message, assemblyName, MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }
        }

        static void SetForeground()  
        {
            Process[] active = Process.GetProcessesByName(assemblyName);
            foreach (Process actProc in active) {
                if (actProc.Id == Process.GetCurrentProcess().Id)
                {
                    continue;
                }
                // Every thread of the other instance is sent the message with no window handle,
                // because the thread that pumps its form is not known.
                foreach (ProcessThread thread in actProc.Threads) PostThreadMessage(thread.Id, WM_SHOWWINDOW, 0, 0); 
            }
            // Under Mono another instance goes by its runtime's name and its threads are not listed,
            // so where there is /proc the instance and its threads are read from there.
            if (Directory.Exists("/proc"))
                foreach (string proc in Directory.GetDirectories("/proc"))
                {
                    int id;
                    // Only numeric directory names are process ids, and this process is skipped.
                    if (!int.TryParse(Path.GetFileName(proc), out id) || id == Process.GetCurrentProcess().Id) continue;
                    try
                    {
                        // An instance is recognised by a command line that contains the assembly
                        // name plus ".exe"; an IOException, such as a process that has already
                        // exited, skips it.
                        if (!File.ReadAllText(proc + "/cmdline").Contains(assemblyName + ".exe")) continue;
                        foreach (string task in Directory.GetDirectories(proc + "/task")) PostThreadMessage(int.Parse(Path.GetFileName(task)), WM_SHOWWINDOW, 0, 0);
                    }
                    catch (IOException) { }
                }
        }

        static void Run(int goToSysTray)
        {
            using (MainForm mainForm = new MainForm(goToSysTray))
            {
                IMessageFilter tmf = new ThreadMessageFilter(mainForm);
                Application.AddMessageFilter(tmf);
                try
                {
                    if (goToSysTray == 0){
                        mainForm.WindowState = FormWindowState.Normal;
                        mainForm.Show();
                        mainForm.Activate();
                    }
                    // Run without a form keeps the loop going while the form is hidden in the
                    // tray; closing the form alone does not end it.
                    Application.Run();
                }
                finally
                {
                    Application.RemoveMessageFilter(tmf);
                }
            }
        }
    }

}
