/*
 * Checks that TimeBefore.Parse reads a count and a unit from free text and that ToString writes
 * them back in full.
 */
using Xunit;

namespace myreminders.Tests
{
    public class TimeBeforeTests
    {
        /// <summary>
        /// Unit words may be cut short, written in any case, joined to the count or followed by
        /// spaces, and a count of 1 takes the singular. A leading zero or space, a count of 32768,
        /// a missing count or an unknown unit each give '0 minutes'.
        /// </summary>
        [Theory]
        [InlineData("3 min", "3 minutes")]
        [InlineData("1 m", "1 minute")]
        [InlineData("90 mins", "90 minutes")]
        [InlineData("23 MINUTES", "23 minutes")]
        [InlineData("2hr", "2 hours")]
        [InlineData("5 hrs", "5 hours")]
        [InlineData("4 ho", "4 hours")]
        [InlineData("1 Hour", "1 hour")]
        [InlineData("1 day", "1 day")]
        [InlineData("7d", "7 days")]
        [InlineData("3 da  ", "3 days")]
        [InlineData("min", "0 minutes")]
        [InlineData("0 m", "0 minutes")]
        [InlineData("05 min", "0 minutes")]
        [InlineData(" 5 min", "0 minutes")]
        [InlineData("32768 min", "0 minutes")]
        [InlineData("5 weeks", "0 minutes")]
        public void ParseReadsCountAndUnit(string text, string parsed)
        {
            Assert.Equal(parsed, TimeBefore.Parse(text).ToString());
        }
    }
}
