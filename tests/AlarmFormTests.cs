/*
 * Tests AlarmForm's answers (thanks, remind again, manage) and its date line against a MainForm
 * holding the seed reminder, then reads the outcome back from the rows and the grid. ShowSeedAlarm
 * is the shared start: it opens the alarm for the first row with that row's own date, time and
 * info. Every test but the last calls Ui.NewAppData before the MainForm is made. The last test
 * checks ThreadMessageFilter on its own, with messages built by hand.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace myreminders.Tests
{
    public class AlarmFormTests
    {
        /// <summary>
        /// The alarm's moment is built by joining the row's Date and Time text with a space and
        /// parsing the result, so both columns must hold text that DateTime.Parse reads. The row is
        /// returned so that a test can change it and then see what the answer wrote into it.
        /// </summary>
        static DataRow ShowSeedAlarm(MainForm f, out AlarmForm af)
        {
            DataRow seed = Ui.Reminders(f).Rows[0];
            af = new AlarmForm();
            af.afShow(DateTime.Parse(seed["Date"] + " " + seed["Time"]), seed["Info"].ToString(), 0, f);
            return seed;
        }

        [Fact]
        public void ThanksDeletesTheReminder()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                AlarmForm af;
                ShowSeedAlarm(f, out af);
                Assert.Equal("Sample reminder", af.remInfo.Text);
                Ui.Click(af, "btnOk_Click");
                // The seed is the only row, so thanks leaves the table with no rows at all.
                Assert.Equal(0, Ui.Reminders(f).Rows.Count);
            }
        }

        [Fact]
        public void ThanksLeavesTheInfoCellBeingEditedOnTheOtherRowsAlone()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "Two", DateTime.Today.AddDays(2), new TimeBefore(1, TimeUnit.Hour));
                DataGrid dg = Ui.Field<DataGrid>(f, "dg");
                dg.Focus();
                // The current cell is the seed's Info cell, row 0 column 0, so the grid is editing
                // a cell of the row that thanks removes.
                dg.CurrentCell = new DataGridCell(0, 0);
                AlarmForm af;
                ShowSeedAlarm(f, out af);
                Ui.Click(af, "btnOk_Click");
                // Moving focus to txtInfo makes the grid leave its cell. 'Two', which is now row
                // 0, must still read 'Two' and must not take the removed seed's text.
                Ui.Field<TextBox>(f, "txtInfo").Focus();
                Assert.Equal("Two", Ui.Reminders(f).Rows[0]["Info"]);
            }
        }

        [Fact]
        public void RemindAgainTakesTheChosenLead()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                AlarmForm af;
                DataRow seed = ShowSeedAlarm(f, out af);
                // Viewed is set to true first, so the last check proves that remind again resets
                // it to false.
                seed["Viewed"] = "true";
                Ui.Field<RadioButton>(af, "btnAgain").Checked = true;
                AlarmCombobox box = Ui.Field<AlarmCombobox>(af, "mcbAlarmBefore");
                box.Text = "2 hours";
                // Raising OnLeave runs the box's leave handling on the typed text, as tabbing away
                // would, before OK is clicked.
                Ui.Raise(box, "OnLeave");
                Ui.Click(af, "btnOk_Click");
                Assert.Equal("2 hours", seed["ATB"]);
                Assert.Equal("false", seed["Viewed"]);
            }
        }

        [Fact]
        public void RemindAgainWithTheBoxLeftAsShownTakesItsMinute()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                AlarmForm af;
                DataRow seed = ShowSeedAlarm(f, out af);
                // The box is never left, so it keeps the '1 minute' it opened with, and the ATB
                // text stored for that lead must read '1 minutes'.
                Assert.Equal("1 minute", Ui.Field<AlarmCombobox>(af, "mcbAlarmBefore").Text);
                Ui.Field<RadioButton>(af, "btnAgain").Checked = true;
                Ui.Click(af, "btnOk_Click");
                Assert.Equal("1 minutes", seed["ATB"]);
            }
        }

        [Fact]
        public void ManageShowsTheMainWindowWithTheRowSelected()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(1))
            {
                AlarmForm af;
                ShowSeedAlarm(f, out af);
                Ui.Field<RadioButton>(af, "btnEdit").Checked = true;
                Ui.Click(af, "btnOk_Click");
                // Manage must bring the main form up and select row 0, the seed's row.
                Assert.True(f.Visible);
                Assert.True(Ui.Field<DataGrid>(f, "dg").IsSelected(0));
            }
        }

        [Fact]
        public void DateLineNamesTodayTomorrowOrTheDate()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(1))
            {
                // now is read once, so the expected strings and the moments shown come from the
                // same instant. The third case is three days ahead, past tomorrow, which gives the
                // full weekday and date form: days == 2 maps to 3 days ahead.
                DateTime now = DateTime.Now;
                string[] expected = { now.ToString("'Today at' HH:mm"), now.AddDays(1).ToString("'Tomorrow at' HH:mm"),
                    now.AddDays(3).ToString("dddd, MMMM d yyyy, HH:mm") };
                for (int days = 0; days < 3; days++)
                {
                    AlarmForm af = new AlarmForm();
                    af.afShow(now.AddDays(days == 2 ? 3 : days), "x", -1, f);
                    Assert.Equal(expected[days], af.remDate.Text);
                    // Each alarm is closed before the next one is made.
                    af.Close();
                }
            }
        }

        [Fact]
        public void ThreadMessageFilterShowsItsOwnerOnlyOnAWindowlessShowMessage()
        {
            using (Form owner = new Form())
            {
                IMessageFilter filter = new ThreadMessageFilter(owner);
                // Only the message with handle zero and number 0x18 is taken: the filter returns
                // true and shows the owner. The same number sent to handle 1, or number 0x10 with
                // handle zero, returns false and leaves the owner hidden.
                Message other = Message.Create(IntPtr.Zero, 0x10, IntPtr.Zero, IntPtr.Zero);
                Message toWindow = Message.Create(new IntPtr(1), 0x18, IntPtr.Zero, IntPtr.Zero);
                Message show = Message.Create(IntPtr.Zero, 0x18, IntPtr.Zero, IntPtr.Zero);
                Assert.False(filter.PreFilterMessage(ref other));
                Assert.False(filter.PreFilterMessage(ref toWindow));
                Assert.False(owner.Visible);
                Assert.True(filter.PreFilterMessage(ref show));
                Assert.True(owner.Visible);
            }
        }
    }
}
