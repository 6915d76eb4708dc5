/*
 * Tests for two groups of Common helpers. The first group opens Npgsql connections to the test
 * PostgreSQL server held in TestDb.Server. The second group covers string and char parsing
 * extensions, checked with small inputs and the exact results they must give.
 */
using System;
using System.Data;
using Common;
using Npgsql;
using Xunit;

namespace CalsaLia.Tests
{
    public class ConnectionExtensionsTests
    {
        [Fact]
        public void OpenReachesTheNamedDatabase()
        {
            // Opens the named database. The scalar query proves the connection landed in
            // "postgres" and not just on the server.
            using (var connection = TestDb.Server.Open("postgres"))
            using (var command = new NpgsqlCommand("select current_database()", connection))
            {
                Assert.Equal(ConnectionState.Open, connection.State);
                Assert.Equal("postgres", command.ExecuteScalar());
            }

            // Called with no database argument, TryOpen reports success as true instead of handing
            // back a connection.
            Assert.True(TestDb.Server.TryOpen());
        }

        [Fact]
        public void AFailedOpenIsWrappedAndTryOpenSaysFalse()
        {
            var wrongPassword = TestDb.Server;
            wrongPassword.Password += "-wrong";

            // Open wraps the server's PostgresException in an InvalidOperationException, while
            // TryOpen on the same settings just returns false.
            var ex = Assert.Throws<InvalidOperationException>(() => wrongPassword.Open());
            Assert.IsType<PostgresException>(ex.InnerException);
            Assert.False(wrongPassword.TryOpen());
        }
    }

    public class StringExtensionsTests
    {
        /// <summary>
        /// In "$1,234" the comma groups thousands, while in "0,75" it is the decimal point. Reading
        /// stops at the second dot ("3..5" gives 3), and text without digits gives 0.
        /// </summary>
        [Theory]
        [InlineData("x 12.5y", 12.5)]
        [InlineData("$1,234", 1234)]
        [InlineData("0,75", 0.75)]
        [InlineData("3..5", 3)]
        [InlineData("no number", 0)]
        public void ParseDoubleReadsTheFirstNumber(string text, double expected)
        {
            Assert.Equal(expected, text.ParseDouble());
        }

        [Fact]
        public void ParseDoubleStartsAfterTheMarkerOrGivesZeroWithoutIt()
        {
            // Parsing starts after the marker word. A text without the marker gives 0, even though
            // it contains the digit 1.
            Assert.Equal(2.5, "Seat 1: bets $2.5".ParseDouble("bets"));
            Assert.Equal(0, "Seat 1: checks".ParseDouble("bets"));
        }

        [Fact]
        public void GetOnlyNumericListsEachNumberOnce()
        {
            // Each run of digits is one number, and a repeat is listed only at its first position,
            // so 7, 7, 3 give 7, 3.
            Assert.Equal(new[] { 7, 3 }, "7a7b3".GetOnlyNumeric());
        }

        [Fact]
        public void BetweenMarkers()
        {
            // "Next" stops at the first closing marker after the opening one, and a missing
            // closing marker gives null.
            Assert.Equal("b", "a[b]c[d]".BetweenFirstAndNext("[", "]"));
            Assert.Null("a[b".BetweenFirstAndNext("[", "]"));
            Assert.Equal("b]c[d", "a[b]c[d]".BetweenFirstAndLast("[", "]"));
            Assert.Equal("d", "a[b]c[d]".BetweenLastAndLast("[", "]"));
        }

        [Fact]
        public void WordsAndLines()
        {
            Assert.Equal("Hero", "Dealt to Hero [Ah Kd]".GetNextWord("to "));
            Assert.Equal("[Ah", "Dealt to Hero [Ah".GetLastWord());
            // Both \r\n and \n split lines, and empty lines are kept, including the one after a
            // trailing newline.
            Assert.Equal(new[] { "one", "two", "" }, "one\r\ntwo\n".GetStrokes());
            Assert.Equal(new[] { "one", "", "two" }, "one\r\n\r\ntwo".GetStrokes());
            Assert.Equal("two", "one\ntwo".RemoveFirstStroke());
            // The hyphen becomes a space, each word gets a capital, and an all-capital word stays
            // as it is.
            Assert.Equal("Big Blind NL", "big-blind NL".ToTitleCase());
        }

        [Fact]
        public void ReplaceFirstThrowsOnAMissingMarker()
        {
            Assert.Equal("a-b+b", "a+b+b".ReplaceFirst("+", "-"));
            // A marker that is absent throws instead of returning the text unchanged.
            Assert.Throws<ArgumentOutOfRangeException>(() => "ab".ReplaceFirst("+", "-"));
        }

        [Fact]
        public void CharTests()
        {
            Assert.True('T'.IsCardRank());
            Assert.False('1'.IsCardRank());
            Assert.False('H'.IsCardSuit());
            Assert.True('€'.IsCurrencyChar());
            Assert.False('0'.IsNonZeroDigit());
        }
    }
}
