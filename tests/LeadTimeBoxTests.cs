/*
 * Checks the lead-time boxes: MainForm's alarmCB, and a MemCombo placed on a bare form. The tests
 * cover how MemCombo fills its list from the time left before an event, how it judges whether a
 * lead still ends after now, and how both boxes fall back to their last good value when left
 * holding text that is not a lead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace myreminders.Tests
{
    public class LeadTimeBoxTests
    {
        [Fact]
        public void LeavingWithBadTextRestoresTheLastGoodLead()
        {
            Ui.NewAppData();
            using (MainForm f = new MainForm(0))
            {
                AlarmCombobox alarmCB = Ui.Field<AlarmCombobox>(f, "alarmCB");
                string good = alarmCB.Text;
                alarmCB.Text = "xyz";
                // Text that is not a lead disables Add at once, before the box is left.
                Assert.False(Ui.Field<Button>(f, "btnAdd").Enabled);
                Ui.Raise(alarmCB, "OnLeave");
                // Leaving the box restores the earlier text, gives a white background and enables
                // Add again.
                Assert.Equal(good, alarmCB.Text);
                Assert.Equal(Color.White, alarmCB.BackColor);
                Assert.True(Ui.Field<Button>(f, "btnAdd").Enabled);
            }
        }

        /// <summary>
        /// Each MemCombo test here uses a box placed on a form that has been shown.
        /// </summary>
        static MemCombo NewMemCombo(Form host)
        {
            MemCombo box = new MemCombo();
            host.Controls.Add(box);
            host.Show();
            return box;
        }

        [Fact]
        public void MemComboListsFittingPresetsAndSelectsTheMiddle()
        {
            using (Form host = new Form())
            {
                MemCombo box = NewMemCombo(host);
                // With the event 40 minutes away, six presets are listed and '10 minutes' is the
                // selected value.
                box.FillTimeBefore(DateTime.Now.AddMinutes(40));
                Assert.Equal(6, box.Items.Count);
                Assert.Equal("10 minutes", box.Value.ToString());
            }
        }

        [Fact]
        public void MemComboRejectsALeadEndingBeforeNowAndRefills()
        {
            using (Form host = new Form())
            {
                MemCombo box = NewMemCombo(host);
                box.Value = new TimeBefore(1, TimeUnit.Hour);
                // A 1-hour lead before an event 40 minutes away would fall 20 minutes in the past,
                // so ValidateTime refuses it and the list is refilled to the same six presets. A
                // 5-minute lead leaves 35 minutes to go and is accepted.
                Assert.False(box.ValidateTime(DateTime.Now.AddMinutes(40)));
                Assert.Equal(6, box.Items.Count);
                box.Value = new TimeBefore(5, TimeUnit.Minute);
                Assert.True(box.ValidateTime(DateTime.Now.AddMinutes(40)));
            }
        }

        [Fact]
        public void MemComboLeavingWithBadTextRestoresThePreviousValue()
        {
            using (Form host = new Form())
            {
                MemCombo box = NewMemCombo(host);
                box.Value = new TimeBefore(3, TimeUnit.Hour);
                // OnGotFocus is raised first, as entering the box would. Leaving with 'xyz' then
                // restores both Text and Value to '3 hours'.
                Ui.Raise(box, "OnGotFocus");
                box.Text = "xyz";
                Ui.Raise(box, "OnLeave");
                Assert.Equal("3 hours", box.Text);
                Assert.Equal("3 hours", box.Value.ToString());
            }
        }
    }
}
