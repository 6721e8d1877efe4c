/*
 * Exercises MainForm's reminder grid: its delete button column, the purge of expired rows, editing
 * a row's lead, its date and time pickers, undo, redo and discard, and saving on close, then
 * reading back at the next start. Rows are compared through Infos, which turns the whole table
 * into one string, so a single assertion checks the order and status of every row. In these tests
 * column 0 is the Info cell, column 1 carries the date picker, column 3 holds the lead and column
 * 6 holds the delete button.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace myreminders.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Two days ahead at 10:00. With a one-hour or one-day lead the alarm still lies in the
        /// future, so the row is Active. With a three- or seven-day lead the alarm has already
        /// passed, so the row is Expired.
        /// </summary>
        static readonly DateTime Soon = DateTime.Today.AddDays(2).AddHours(10);

        /// <summary>
        /// Each row adds 'Info|Status;'. For example, the seed alone gives 'Sample
        /// reminder|Active;' and an empty table gives the empty string.
        /// </summary>
        static string Infos(MainForm f)
        {
            string s = "";
            foreach (DataRow row in Ui.Reminders(f).Rows) s += row["Info"] + "|" + row["Status"] + ";";
            return s;
        }

        /// <summary>
        /// A click on a delete button enters the grid, which opens the current cell's edit box,
        /// then moves the current cell to the button.
        /// </summary>
        static void ClickDelete(MainForm f, int row)
        {
            DataGrid dg = Ui.Field<DataGrid>(f, "dg");
            dg.Focus();
            // Column 6 is made current before the handler runs, so the delete happens while the
            // grid's current cell sits on the row being removed.
            dg.CurrentCell = new DataGridCell(row, 6);
            Ui.Call(f, "dgBtnDeleteColumn_CellButtonClicked", null, new DataGridCellButtonClickEventArgs(row, 6));
        }

        [Fact]
        public void DeleteButtonRemovesTheRowAndUndoBringsItBack()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "Two", Soon, new TimeBefore(1, TimeUnit.Hour));
                // The handler is called directly, with no focus and no current cell, and deletes
                // row 0, the seed. Undo puts the seed back in its old place ahead of 'Two'.
                Ui.Call(f, "dgBtnDeleteColumn_CellButtonClicked", null, new DataGridCellButtonClickEventArgs(0, 6));
                Assert.Equal("Two|Active;", Infos(f));
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal("Sample reminder|Active;Two|Active;", Infos(f));
            }
        }

        [Fact]
        public void DeletingTheLastRowWithItsButtonLeavesAnEmptyGridThatTakesKeys()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                ClickDelete(f, 0);
                // Keys that move the current cell, then Tab, which moves on to the next control.
                DataGrid dg = Ui.Field<DataGrid>(f, "dg");
                foreach (Keys key in new Keys[] { Keys.Right, Keys.End, Keys.Tab })
                {
                    // 0x100 is the key-down message. The grid's preprocessing must take each key
                    // even though no rows are left.
                    Message m = Message.Create(dg.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
                    Assert.True(dg.PreProcessMessage(ref m));
                }
                // Tab has moved focus off the grid.
                Assert.NotSame(dg, f.ActiveControl);
                // Moving focus to txtInfo makes the grid leave its cell before the rows are read.
                Ui.Field<TextBox>(f, "txtInfo").Focus();
                Assert.Equal("", Infos(f));
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal("Sample reminder|Active;", Infos(f));
            }
        }

        [Fact]
        public void DeleteExpiredRemovesEveryExpiredRowAndUndoBringsThemBack()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                // Worked case with Soon two days out: leads of 3 and 7 days put the alarms in the
                // past, so both Late rows are Expired, while a 1-day lead leaves 'Fine' Active.
                Ui.Add(f, "Late 1", Soon, new TimeBefore(3, TimeUnit.Day));
                Ui.Add(f, "Late 2", Soon, new TimeBefore(7, TimeUnit.Day));
                Ui.Add(f, "Fine", Soon, new TimeBefore(1, TimeUnit.Day));
                // The full string is kept so the test can check that one undo restores exactly
                // these rows in this order.
                string all = Infos(f);
                Assert.Equal("Sample reminder|Active;Late 1|Expired;Late 2|Expired;Fine|Active;", all);
                Ui.Click(f, "btnDeleteExpired_Click");
                // Only the two Expired rows go; the seed and 'Fine' stay.
                Assert.Equal("Sample reminder|Active;Fine|Active;", Infos(f));
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal(all, Infos(f));
            }
        }

        [Fact]
        public void EditingTheLeadRecomputesStatusAndCanBeUndone()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "Trip", Soon, new TimeBefore(1, TimeUnit.Hour));
                DataGrid dg = Ui.Field<DataGrid>(f, "dg");
                AlarmCombobox atb = Ui.Field<AlarmCombobox>(f, "atb");
                // Row 1 column 3 holds Trip's lead. The atb handler writes the box's text into
                // that cell when the box loses focus.
                dg.CurrentCell = new DataGridCell(1, 3);
                atb.Text = "3 days";
                Ui.Call(f, "atb_LostFocus", atb, EventArgs.Empty);
                Assert.Equal("3 days", dg[1, 3]);
                // With Soon two days out, a '3 days' lead puts the alarm a day in the past, so
                // Status turns Expired. Undo must bring back both the '1 hours' text and Active.
                Assert.Equal("Expired", Ui.Reminders(f).Rows[1]["Status"]);
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal("1 hours", dg[1, 3]);
                Assert.Equal("Active", Ui.Reminders(f).Rows[1]["Status"]);
                // The cell shows the restored lead: its picker is hidden with its edit box.
                Assert.False(atb.Visible);
            }
        }

        [Fact]
        public void TheGridsPickersShowTheirOwnCellsValue()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "Trip", Soon, new TimeBefore(1, TimeUnit.Hour));
                DataGrid dg = Ui.Field<DataGrid>(f, "dg");
                DateTimePicker date = Ui.Field<DateTimePicker>(f, "dgDTPDate");
                DateTimePicker time = Ui.Field<DateTimePicker>(f, "dgDTPTime");
                // The current cell moves to row 0 and then to row 1, so the date picker must
                // switch to row 1's date, Soon, and must not keep row 0's.
                dg.CurrentCell = new DataGridCell(0, 1);
                dg.CurrentCell = new DataGridCell(1, 1);
                Assert.Equal(Soon.ToString("yyyy-MM-dd"), date.Text);
                // Arrow keys step the picker, and the grid keeps its current cell.
                foreach (Keys key in new Keys[] { Keys.Right, Keys.Right, Keys.Right, Keys.Up })
                    Ui.Key(date, key);
                Assert.Equal(new DataGridCell(1, 1), dg.CurrentCell);
                Assert.Equal(Soon.AddDays(1).ToString("yyyy-MM-dd"), date.Text);
                // A focus event while the current cell is in another column leaves the pickers alone.
                dg.CurrentCell = new DataGridCell(0, 0);
                // The texts are captured so the test can show that both focus handlers change
                // nothing while column 0 is current.
                string dateText = date.Text, timeText = time.Text;
                Ui.Call(f, "dgTextBoxDate_GotFocus", null, EventArgs.Empty);
                Ui.Call(f, "dgTextBoxTime_GotFocus", null, EventArgs.Empty);
                Assert.Equal(dateText, date.Text);
                Assert.Equal(timeText, time.Text);
            }
        }

        [Fact]
        public void UndoAndRedoWalkThroughTheStatesInOrder()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "A", Soon, new TimeBefore(1, TimeUnit.Hour));
                Ui.Add(f, "B", Soon, new TimeBefore(1, TimeUnit.Hour));
                // Each Add is one undo step. Two undos go back through A to the seed alone, and
                // Undo is then disabled. Two redos bring both rows back, and Redo is then
                // disabled.
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal("Sample reminder|Active;A|Active;", Infos(f));
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal("Sample reminder|Active;", Infos(f));
                Assert.False(Ui.Field<Button>(f, "btnUndo").Enabled);
                Ui.Click(f, "btnRedo_Click");
                Ui.Click(f, "btnRedo_Click");
                Assert.Equal("Sample reminder|Active;A|Active;B|Active;", Infos(f));
                Assert.False(Ui.Field<Button>(f, "btnRedo").Enabled);
            }
        }

        [Fact]
        public void UndoOfAnAddToAnEmptyTableEmptiesItAgain()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                // The seed is removed with its button first, so the undo after the add must return
                // to the empty table, not to the seed.
                ClickDelete(f, 0);
                Ui.Add(f, "New one", Soon, new TimeBefore(1, TimeUnit.Hour));
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal("", Infos(f));
            }
        }

        [Fact]
        public void CtrlZInAnInfoCellLeavesTheLoadedRowsAlone()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "Two", Soon, new TimeBefore(1, TimeUnit.Hour));
                DataGrid dg = Ui.Field<DataGrid>(f, "dg");
                dg.Focus();
                // Row 1 column 0 is the Info cell of 'Two'.
                dg.CurrentCell = new DataGridCell(1, 0);
                KeyEventArgs ctrlZ = new KeyEventArgs(Keys.Control | Keys.Z);
                Ui.Call(f, "MainForm_KeyDown", f, ctrlZ);
                // Its character would reach the Info box, which takes it as typing in a row.
                Assert.True(ctrlZ.SuppressKeyPress);
                Ui.Field<TextBox>(f, "txtInfo").Focus();
                // Ctrl+Z undid the add of 'Two', so only the loaded seed remains, and its Info
                // text is unchanged after the grid loses focus.
                Assert.Equal("Sample reminder|Active;", Infos(f));
            }
        }

        [Fact]
        public void DiscardReturnsToTheLoadedStateAndCanBeUndone()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, "A", Soon, new TimeBefore(1, TimeUnit.Hour));
                Ui.Add(f, "B", Soon, new TimeBefore(1, TimeUnit.Hour));
                // Undo-all returns to the rows as loaded in a single step. A single undo then
                // restores both added rows, so the discard is itself kept as one undo state.
                Ui.Click(f, "btnUndoAll_Click");
                Assert.Equal("Sample reminder|Active;", Infos(f));
                Ui.Click(f, "btnUndo_Click");
                Assert.Equal("Sample reminder|Active;A|Active;B|Active;", Infos(f));
            }
        }

        [Fact]
        public void CloseSavesWhatTheNextStartShowsAndAnEmptyListRemovesTheFile()
        {
            string appData = Ui.NewAppData();
            // The text holds &, <, > and both kinds of quote. The saved file must escape them and
            // read them back unchanged.
            string text = "Tom & Jerry <at> \"home\" 'now'";
            using (MainForm f = new MainForm(0))
            {
                Ui.Add(f, text, Soon, new TimeBefore(1, TimeUnit.Hour));
                // Row 0, the seed, is deleted, so the saved file holds only the added text.
                Ui.Call(f, "dgBtnDeleteColumn_CellButtonClicked", null, new DataGridCellButtonClickEventArgs(0, 6));
                Ui.Click(f, "btnClose_Click");
                Assert.False(f.Visible);
            }
            using (MainForm f = new MainForm(0))
            {
                Assert.Equal(text + "|Active;", Infos(f));
                // This time the only row is deleted before closing. An empty list leaves no
                // reminders file, and the next start shows the seed again.
                Ui.Call(f, "dgBtnDeleteColumn_CellButtonClicked", null, new DataGridCellButtonClickEventArgs(0, 6));
                Ui.Click(f, "btnClose_Click");
            }
            Assert.False(File.Exists(Ui.RemindersFile(appData)));
            using (MainForm f = new MainForm(0))
                Assert.Equal("Sample reminder|Active;", Infos(f));
        }

        [Fact]
        public void StatusFollowsTheAlarmMomentAndALeadThatDoesNotParseCountsAsNone()
        {
            string appData = Ui.NewAppData();
            Directory.CreateDirectory(Path.GetDirectoryName(Ui.RemindersFile(appData)));
            // Template for one stored row: {0} is the info, {1} is the moment written as Date and
            // Time, and {2} is the lead text. Viewed is true in all four rows.
            string row = "<reminder><Info>{0}</Info><Date>{1:yyyy-MM-dd}</Date><Time>{1:HH:mm}</Time><ATB>{2}</ATB><Viewed>true</Viewed></reminder>";
            DateTime inAnHour = DateTime.Now.AddHours(1);
            // Worked cases. A day ago is Expired. An hour ahead with a 2-hour lead puts the alarm
            // an hour in the past, so Expired. With a 30-minute lead the alarm is half an hour
            // ahead, so Active. 'whenever' does not parse and counts as no lead, so the event an
            // hour ahead decides, and the row is Active.
            File.WriteAllText(Ui.RemindersFile(appData), "<root>" + string.Format(row, "past", DateTime.Now.AddDays(-1), "5 minutes")
                + string.Format(row, "lead passed", inAnHour, "2 hours") + string.Format(row, "future", inAnHour, "30 minutes")
                + string.Format(row, "odd lead", inAnHour, "whenever") + "</root>");
            using (MainForm f = new MainForm(0))
                Assert.Equal("past|Expired;lead passed|Expired;future|Active;odd lead|Active;", Infos(f));
        }
    }
}
