using System;
using System.IO;
using System.Reflection;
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
            o.GetType().GetMethod(handler, Private).Invoke(o, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Raises a control's event as focus moves would, e.g. "OnLeave".</summary>
        public static void Raise(object control, string onEvent)
        {
            typeof(System.Windows.Forms.Control).GetMethod(onEvent, Private).Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}
