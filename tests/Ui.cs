using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace myreminders.Tests
{
    /// <summary>
    /// Reaches the forms' private parts as their own handlers do, and gives each test a fresh
    /// APPDATA folder.
    /// </summary>
    static class Ui
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static string NewAppData()
        {
            string dir = Path.Combine(Path.GetTempPath(), "myreminders-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("APPDATA", dir);
            return dir;
        }

        public static string RemindersFile(string appData)
        {
            return Path.Combine(appData, "My reminders", "reminders.xml");
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Private).GetValue(o);
        }

        public static void Click(object o, string handler)
        {
            Call(o, handler, null, EventArgs.Empty);
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, Private).Invoke(o, args);
        }

        public static DataTable Reminders(MainForm f)
        {
            return Field<DataSet>(f, "ds").Tables["reminder"];
        }

        /// <summary>Fills the new-reminder fields and presses Add.</summary>
        public static void Add(MainForm f, string info, DateTime when, TimeBefore lead)
        {
            Field<TextBox>(f, "txtInfo").Text = info;
            Field<DateTimePicker>(f, "dtpDate").Value = when;
            Field<DateTimePicker>(f, "dtpTime").Value = when;
            AlarmCombobox alarmCB = Field<AlarmCombobox>(f, "alarmCB");
            alarmCB.Value = lead;
            alarmCB.Text = lead.ToString();
            Click(f, "btnAdd_Click");
        }

        /// <summary>Hands a key press to a control's window procedure, as the message loop does.</summary>
        public static void Key(Control control, Keys key)
        {
            Call(control, "WndProc", Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero));
        }

        /// <summary>Raises a control's event as focus moves would, e.g. "OnLeave".</summary>
        public static void Raise(object control, string onEvent)
        {
            typeof(Control).GetMethod(onEvent, Private).Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}
