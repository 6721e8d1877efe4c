/*
 * Checks the embedded reminders.xsd through SimpleValidator against both saved and hand-made
 * documents, and checks the order kept by SUndoRedo's undo and redo.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace myreminders.Tests
{
    public class RulesTests
    {
        static bool Valid(string xml)
        {
            Stream xsd = typeof(MainForm).Assembly.GetManifestResourceStream("myreminders.reminders.xsd");
            return new SimpleValidator(xml, xsd).IsValid();
        }

        const string Saved = "<?xml version=\"1.0\" standalone=\"yes\"?>\n<root>\n  <reminder>\n    <Info>A &amp; B</Info>\n"
            + "    <Date>2099-12-31</Date>\n    <Time>12:00</Time>\n    <ATB>15 minutes</ATB>\n    <Viewed>false</Viewed>\n  </reminder>\n</root>";

        [Fact]
        public void ValidatorAcceptsWhatTheProgramSavesAndRefusesOtherDocuments()
        {
            string appData = Ui.NewAppData();
            using (MainForm f = new MainForm(0))
                Ui.Add(f, "Saved", System.DateTime.Today.AddDays(2), new TimeBefore(1, TimeUnit.Hour));
            // A file the program wrote itself and the hand-written Saved text both pass. A foreign
            // root, month 13 with day 45, a missing Time element and an unclosed root each fail.
            Assert.True(Valid(File.ReadAllText(Ui.RemindersFile(appData))));
            Assert.True(Valid(Saved));
            Assert.False(Valid("<project><a>1</a></project>"));
            Assert.False(Valid(Saved.Replace("2099-12-31", "2099-13-45")));
            Assert.False(Valid(Saved.Replace("<Time>12:00</Time>", "")));
            Assert.False(Valid(Saved.Replace("</root>", "")));
        }

        [Fact]
        public void UndoRedoKeepsOrderAndANewStateDropsRedo()
        {
            // Worked trace. With nothing saved, undo gives null. After states A and B, undo('C')
            // returns B and undo('B') returns A; each call hands over the current state so it can
            // be redone. redo('A') then returns B and leaves one redo. newState('X') empties redo,
            // so redo('Y') is null, and undo('Y') returns X.
            SUndoRedo sur = new SUndoRedo();
            Assert.Null(sur.undo("C"));
            sur.newState("A");
            sur.newState("B");
            Assert.Equal("B", sur.undo("C"));
            Assert.Equal("A", sur.undo("B"));
            Assert.Equal("B", sur.redo("A"));
            Assert.Equal(1, sur.RCount());
            sur.newState("X");
            Assert.Equal(0, sur.RCount());
            Assert.Null(sur.redo("Y"));
            Assert.Equal("X", sur.undo("Y"));
        }
    }
}
