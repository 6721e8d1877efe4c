using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace myreminders.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void StartShowsTheSeedReminder()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Assert.True(f.Visible);
                DataGrid dg = Ui.Field<DataGrid>(f, "dg");
                Assert.Equal("Sample reminder", dg[0, 0]);
                Assert.Equal("Active", dg[0, 5]);
                // The delete column paints its button from the start.
                Rectangle cell = dg.GetCellBounds(0, 6);
                // The button column paints its face centred in the cell, so the pixel at the
                // centre of row 0's delete cell is compared with pixel (0, 0) of the embedded
                // btnDelete image.
                using (Bitmap shot = new Bitmap(dg.Width, dg.Height))
                {
                    dg.DrawToBitmap(shot, new Rectangle(0, 0, dg.Width, dg.Height));
                    Color button = new Bitmap(typeof(MainForm).Assembly.GetManifestResourceStream("myreminders.Images.btnDelete.bmp")).GetPixel(0, 0);
                    Assert.Equal(button.ToArgb(), shot.GetPixel(cell.X + cell.Width / 2, cell.Y + cell.Height / 2).ToArgb());
                }
            }
        }

        [Fact]
        public void AddShowsSavesAndReadsBack()
        {
            string appData = Ui.NewAppData();
            // Three days ahead at 10:30 keeps a 2-hour lead in the future, so the row is Active.
            // It is added after the seed, at index 1.
            DateTime when = DateTime.Today.AddDays(3).AddHours(10).AddMinutes(30);
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "Call Anna", when, new TimeBefore(2, TimeUnit.Hour));
                DataRow row = Ui.Reminders(f).Rows[1];
                Assert.Equal("Call Anna", row["Info"]);
                Assert.Equal(when.ToString("yyyy-MM-dd"), row["Date"]);
                Assert.Equal("10:30", row["Time"]);
                Assert.Equal("2 hours", row["ATB"]);
                Assert.Equal("Active", row["Status"]);
            }
            // The saved file holds the Info as an element, and a second MainForm reads both rows
            // back.
            Assert.Contains("<Info>Call Anna</Info>", File.ReadAllText(Ui.RemindersFile(appData)));
            using (MainForm again = new MainForm(0))
            {
                Assert.Equal(2, Ui.Reminders(again).Rows.Count);
                Assert.Equal("Call Anna", Ui.Reminders(again).Rows[1]["Info"]);
            }
        }

        [Fact]
        public void EventPickersRefuseAMomentLessThanFiveMinutesAhead()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                // The time starts at its minimum; its hour, then its minutes, are stepped down.
                DateTimePicker dtpTime = Ui.Field<DateTimePicker>(f, "dtpTime");
                foreach (Keys key in new Keys[] { Keys.Right, Keys.Down, Keys.Right, Keys.Down })
                    Ui.Key(dtpTime, key);
                // getEventDate is called after the time has been stepped below its minimum. The
                // event moment must still be at least four minutes ahead, which leaves one minute
                // of slack on the five minutes the test name gives.
                Assert.True((DateTime)Ui.Call(f, "getEventDate") >= DateTime.Now.AddMinutes(4));
                // The date as its calendar sets it, which also sets the limits again.
                DateTimePicker dt = Ui.Field<DateTimePicker>(f, "dtpDate");
                // A date set to now must also end up at least four minutes ahead.
                dt.Value = DateTime.Now;
                Assert.True(dt.Value >= DateTime.Now.AddMinutes(4));
            }
        }

        [Fact]
        public void CopyrightLinkHandsTheAddressToTheUrlOpener()
        {
            // A stand-in for the system's URL opener, first on PATH, writes down what it is handed.
            string bin = Ui.NewAppData(), opened = Path.Combine(bin, "opened");
            // The script writes its arguments to a .part file and then renames it, so the polling
            // loop below never reads a half-written file.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + opened + ".part && mv " + opened + ".part " + opened + "\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // bin goes first on PATH, so this script is found before any other xdg-open.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                using (MainForm f = new MainForm(0))
                {
                    LinkLabel link = Ui.Field<LinkLabel>(f, "linkCopyright");
                    Ui.Call(f, "linkCopyright_LinkClicked", link, new LinkLabelLinkClickedEventArgs(link.Links[0]));
                }
                // Polls up to 50 times at 100 ms each, about five seconds, because the script may
                // run after the form is gone.
                for (int i = 0; i < 50 && !File.Exists(opened); i++) Thread.Sleep(100);
                // The single argument must be an http address with no spaces that ends in a slash.
                Assert.Matches("^http://[^ ]+/$", File.ReadAllText(opened).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void TrayExitSavesAndLetsTheTrayIconGo()
        {
            string appData = Ui.NewAppData();
            // The form is kept outside a using block, so only the tray exit can dispose the tray
            // icon, and the Disposed handler records that it did.
            MainForm f = new MainForm(0);
            bool iconGone = false;
            Ui.Field<NotifyIcon>(f, "notifyIcon1").Disposed += delegate { iconGone = true; };
            Ui.Click(f, "menuClose_Click");
            Assert.True(File.Exists(Ui.RemindersFile(appData)));
            // Left to its finalizer, the icon held the ended program for some forty seconds.
            Assert.True(iconGone);
        }

        [Fact]
        public void AddWithEmptyTextSavesGeneralReminder()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                // Empty info text is stored as 'General Reminder'. Nine o'clock two days out with
                // a 15-minute lead keeps the add valid.
                Ui.Add(f, "", DateTime.Today.AddDays(2).AddHours(9), new TimeBefore(15, TimeUnit.Minute));
                Assert.Equal("General Reminder", Ui.Reminders(f).Rows[1]["Info"]);
            }
        }
    }
}
