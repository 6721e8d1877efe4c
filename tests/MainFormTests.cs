using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace myreminders.Tests
{
    public class MainFormTests
    {
        static DataTable Reminders(MainForm f)
        {
            return Ui.Field<DataSet>(f, "ds").Tables["reminder"];
        }

        static void Add(MainForm f, string info, DateTime when, TimeBefore lead)
        {
            Ui.Field<TextBox>(f, "r").Text = info;
            Ui.Field<DateTimePicker>(f, "dt").Value = when;
            Ui.Field<DateTimePicker>(f, "dtpTime").Value = when;
            AlarmCombobox alarmCB = Ui.Field<AlarmCombobox>(f, "alarmCB");
            alarmCB.Value = lead;
            alarmCB.Text = lead.ToString();
            Ui.Click(f, "btnAdd_Click");
        }

        [Fact]
        public void StartShowsTheSeedReminder()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Assert.True(f.Visible);
                Assert.Equal("Sample reminder", Ui.Field<DataGrid>(f, "dg")[0, 0]);
            }
        }

        [Fact]
        public void AddShowsSavesAndReadsBack()
        {
            string appData = Ui.NewAppData();
            DateTime when = DateTime.Today.AddDays(3).AddHours(10).AddMinutes(30);
            using (MainForm f = new MainForm(0))
            {
                Add(f, "Call Anna", when, new TimeBefore(2, TimeUnit.Hour));
                DataRow row = Reminders(f).Rows[1];
                Assert.Equal("Call Anna", row["Info"]);
                Assert.Equal(when.ToString("yyyy-MM-dd"), row["Date"]);
                Assert.Equal("10:30", row["Time"]);
                Assert.Equal("2 hours", row["ATB"]);
                Assert.Equal("Active", row["Status"]);
            }
            Assert.Contains("<Info>Call Anna</Info>", File.ReadAllText(Ui.RemindersFile(appData)));
            using (MainForm again = new MainForm(0))
            {
                Assert.Equal(2, Reminders(again).Rows.Count);
                Assert.Equal("Call Anna", Reminders(again).Rows[1]["Info"]);
            }
        }

        [Fact]
        public void AddWithEmptyTextSavesGeneralReminder()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Add(f, "", DateTime.Today.AddDays(2).AddHours(9), new TimeBefore(15, TimeUnit.Minute));
                Assert.Equal("General Reminder", Reminders(f).Rows[1]["Info"]);
            }
        }
    }
}
