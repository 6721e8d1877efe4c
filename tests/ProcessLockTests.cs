/*
 * Starts the built program as a separate mono process with its own APPDATA. Through ProcessLock's
 * AlreadyExists, it checks that the program holds the 'myreminders' lock while it runs and gives
 * it up once killed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace myreminders.Tests
{
    public class ProcessLockTests
    {
        /// <summary>
        /// Takes and disposes a lock of the same name. True means another process holds it. When
        /// the result is false, the test's own hold ends with the using block, so it never blocks
        /// the child.
        /// </summary>
        static bool HeldElsewhere()
        {
            using (ProcessLock l = new ProcessLock("myreminders"))
                return l.AlreadyExists;
        }

        [Fact]
        public void SecondStartSeesTheRunningProgram()
        {
            Assert.False(HeldElsewhere());
            ProcessStartInfo psi = new ProcessStartInfo("mono", "myreminders.exe");
            psi.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["APPDATA"] = Ui.NewAppData();
            using (Process running = Process.Start(psi))
            {
                bool seen = false;
                // Polls up to 100 times at 200 ms each, and stops early once the lock is seen or
                // the child has exited.
                for (int i = 0; i < 100 && !seen && !running.HasExited; i++)
                {
                    seen = HeldElsewhere();
                    if (!seen) Thread.Sleep(200);
                }
                running.Kill();
                running.WaitForExit();
                Assert.True(seen);
            }
            // The killed child no longer holds the lock.
            Assert.False(HeldElsewhere());
        }
    }
}
