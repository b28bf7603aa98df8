/*
 * Checks SzUtils' helpers for reflection, number comparison and rounding, TimeSpan rounding,
 * sorted-list search, strings and units. GreatCircleTests covers distance, heading, moving by a
 * distance, and the round trip of a relative position. CoordinateTextTests covers latitude and
 * longitude text; its tests alone change SzUtils' static format provider and degree mark.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using dorronor.Utils;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// Reflection, number, list search, string and unit helpers of SzUtils.
    /// </summary>
    public class SzUtilsTests
    {
        #region test helpers
        /// <summary>
        /// The Category attributes let PropertiesEqual compare only the properties of one category.
        /// </summary>
        public class Sample
        {
            [Category("Position")]
            public double? Altitude { get; set; }
            [Category("Label")]
            public string Name { get; set; }
        }

        public class Item
        {
            public Item(int pKey) { Key = pKey; }
            public int Key { get; private set; }
        }

        /// <summary>
        /// A subclass so that the typed searches can skip plain Items.
        /// </summary>
        public class Marked : Item
        {
            public Marked(int pKey) : base(pKey) { }
        }

        private static IComparer<int> _ints = Comparer<int>.Default;
        /// <summary>
        /// Orders Items by Key alone.
        /// </summary>
        private static IComparer<Item> _items = Comparer<Item>.Create((a, b) => a.Key.CompareTo(b.Key));
        #endregion

        [Fact]
        public void ReflectionChecks()
        {
            SzUtils.checkParameterType("ctx", "text", typeof(string));
            // The value is a string, yet checking it against object throws, so the check is not a
            // plain assignability test.
            Assert.Throws<ArgumentException>(() => SzUtils.checkParameterType("ctx", "text", typeof(object)));
            Assert.True(SzUtils.IsNullableType(typeof(int?)));
            Assert.False(SzUtils.IsNullableType(typeof(int)));
            Assert.Equal(typeof(double), SzUtils.getUnderlyingType(typeof(double?)));
            // Gives null for a type that is not Nullable<T>.
            Assert.Null(SzUtils.getUnderlyingType(typeof(string)));
        }

        [Fact]
        public void PropertiesEqualFiltersByCategoryAndToleratesRounding()
        {
            Sample a = new Sample() { Altitude = 0.3, Name = "a" };
            // 0.1 + 0.2 is a double just above 0.3, so an exact comparison would fail.
            Sample b = new Sample() { Altitude = 0.1 + 0.2, Name = "b" };

            // Without a category filter, the different Names make this false. With "Position" only
            // the altitudes count, and they agree within the tolerance.
            Assert.False(SzUtils.PropertiesEqual(a, b));
            Assert.True(SzUtils.PropertiesEqual(a, b, new CategoryAttribute("Position")));
            // 0.0001 off is beyond the tolerance.
            b.Altitude = 0.3001;
            Assert.False(SzUtils.PropertiesEqual(a, b, new CategoryAttribute("Position")));
            Assert.False(SzUtils.PropertiesEqual(a, "a"));
            Assert.Throws<ArgumentNullException>(() => SzUtils.PropertiesEqual(null, b));
        }

        [Fact]
        public void NumbersCompareRoundAndInterpolate()
        {
            Assert.True(SzUtils.NullableDoublesEqual(null, null));
            Assert.False(SzUtils.NullableDoublesEqual(1.0, null));
            // A difference of 1E-10 still counts as equal.
            Assert.True(SzUtils.NullableDoublesEqual(1.0, 1.0 + 1E-10));
            // 2.675 is stored just below 2.675, yet the helper rounds it up to 2.68.
            Assert.Equal(2.68, SzUtils.RoundDoubleWithDecimals(2.675, 2));
            Assert.Null(SzUtils.RoundDoubleWithDecimals((double?)null, 2));
            Assert.True(double.IsNaN(SzUtils.RoundDoubleWithDecimals(double.NaN, 2)));
            // 10 + 0.25 * (20 - 10) = 12.5; a fraction of 1.5 is outside 0 to 1 and throws.
            Assert.Equal(12.5, SzUtils.InterpolateLinear(10, 20, 0.25));
            Assert.Throws<ArgumentOutOfRangeException>(() => SzUtils.InterpolateLinear(10, 20, 1.5));
        }

        /// <summary>
        /// Ceiling moves toward plus infinity (-12.8 gives -12) and Floor toward minus infinity
        /// (-13). Round sends 12.5 up to 13.
        /// </summary>
        [Theory]
        [InlineData(12.75, 13, 12, 13)]
        [InlineData(-12.8, -12, -13, -13)]
        [InlineData(12.5, 13, 12, 13)]
        public void TimeSpansRoundToWholeSeconds(double pSeconds, double pCeiling, double pFloor, double pRound)
        {
            TimeSpan span = TimeSpan.FromSeconds(pSeconds);
            Assert.Equal(TimeSpan.FromSeconds(pCeiling), SzUtils.TimeSpanCeiling(span));
            Assert.Equal(TimeSpan.FromSeconds(pFloor), SzUtils.TimeSpanFloor(span));
            Assert.Equal(TimeSpan.FromSeconds(pRound), SzUtils.TimeSpanRound(span));
        }

        /// <summary>
        /// In {1, 3, 3, 3, 5}, Low is the first index whose item is at least the search value and
        /// High the last index whose item is at most it. For 3 that is 1 and 3, for 4 it is 4 and
        /// 3, and -1 means there is no such item.
        /// </summary>
        [Theory]
        [InlineData(3, 1, 3)]
        [InlineData(4, 4, 3)]
        [InlineData(0, 0, -1)]
        [InlineData(6, -1, 4)]
        public void SortedListSearchesFindTheLowAndHighBound(int pSearch, int pLow, int pHigh)
        {
            List<int> list = new List<int>() { 1, 3, 3, 3, 5 };
            Assert.Equal(pLow, SzUtils.BinarySearchInList_Low(list, pSearch, _ints));
            Assert.Equal(pHigh, SzUtils.BinarySearchInList_High(list, pSearch, _ints));
        }

        [Fact]
        public void SortedListSearchesFindAnItemOfTheAskedType()
        {
            // Marked items sit at indices 1 (key 2) and 3 (key 4); the typed search only looks at
            // those.
            List<Item> list = new List<Item>() { new Item(1), new Marked(2), new Item(3), new Marked(4), new Item(5) };

            // The first Marked with key at least 3 is index 3; the last with key at most 3 is
            // index 1. No Marked has key 5 or more, or key 0 or less, so both of those give -1.
            Assert.Equal(3, SzUtils.BinarySearchInList_Low<Item, Marked>(list, new Item(3), _items));
            Assert.Equal(1, SzUtils.BinarySearchInList_High<Item, Marked>(list, new Item(3), _items));
            Assert.Equal(-1, SzUtils.BinarySearchInList_Low<Item, Marked>(list, new Item(5), _items));
            Assert.Equal(-1, SzUtils.BinarySearchInList_High<Item, Marked>(list, new Item(0), _items));
        }

        [Fact]
        public void StringsEscapeQuoteAndConvert()
        {
            // true gives "1", false "0", and the text converts back.
            Assert.Equal("1", SzUtils.BoolToString01(true));
            Assert.False(SzUtils.String01ToBool(SzUtils.BoolToString01(false)));
            // EscapeQuotes puts a backslash before each quote. QuoteString instead doubles inner
            // quotes and wraps the whole string in quotes.
            Assert.Equal("say \\\"hi\\\"", SzUtils.EscapeQuotes("say \"hi\""));
            Assert.Equal("a\\nb", SzUtils.EscapeNewLine("a" + Environment.NewLine + "b"));
            Assert.Equal("a" + Environment.NewLine + "b", SzUtils.DeEscapeNewLine("a\\nb"));
            Assert.Equal("\"say \"\"hi\"\"\"", SzUtils.QuoteString("say \"hi\""));
        }

        [Theory]
        [InlineData("true")]
        [InlineData(" 1")]
        [InlineData(null)]
        public void String01ToBoolRefusesAllButZeroAndOne(string pText)
        {
            // Only exactly "0" or "1" is accepted; a leading blank or null throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => SzUtils.String01ToBool(pText));
        }

        [Fact]
        public void SplitsBySpaceWithQuotesOrByTab()
        {
            // Leading spaces are skipped; a quoted field keeps its spaces, and a doubled quote
            // inside it becomes one quote.
            Assert.Equal(new[] { "a", "b \"c\" d", "e" }, SzUtils.SplitStringBySpaceQuoted("  a \"b \"\"c\"\" d\" e"));
            Assert.Equal(new[] { "say \"hi\"", "x" }, SzUtils.SplitStringByTabOrSpace(SzUtils.QuoteString("say \"hi\"") + " x"));
            // A quoted empty string gives an empty field rather than being dropped.
            Assert.Equal(new[] { "\"a", "", "x" }, SzUtils.SplitStringBySpaceQuoted(SzUtils.QuoteString("\"a") + " " + SzUtils.QuoteString("") + " x"));
            // When the text has tabs, only tabs split it: spaces and quotes stay, and the trailing
            // tab gives an empty last field.
            Assert.Equal(new[] { "a b", "\"c\"", "" }, SzUtils.SplitStringByTabOrSpace("a b\t\"c\"\t"));
        }

        [Fact]
        public void UnitsConvert()
        {
            // 1852 metres is about 6076.1 feet; "Miles" here are nautical, 1852 metres each.
            Assert.Equal(6076.1, SzUtils.metersToFeet(1852), 1);
            Assert.Equal(1852, SzUtils.feetToMeters(SzUtils.metersToFeet(1852)), 9);
            Assert.Equal(1852, SzUtils.MilesToMeters(1));
            Assert.Equal(1, SzUtils.MetersToMiles(1852));
            Assert.Equal(2, SzUtils.FeetToMiles(SzUtils.MilesToFeet(2)), 9);
            Assert.Equal(Math.PI, SzUtils.DegreesToRadians(180), 12);
            Assert.Equal(180, SzUtils.RadiansToDegrees(Math.PI), 12);
            Assert.Equal(60, SzUtils.RadiansToMiles(SzUtils.MilesToRadians(60)), 12);
            // One degree of arc, pi/180 radians, is 60 nautical miles.
            Assert.Equal(60, SzUtils.RadiansToMiles(Math.PI / 180), 12);
            // Unlike C#'s %, the result is never negative: -1 gives 359.
            Assert.Equal(359, SzUtils.Modulo(-1, 360));
        }
    }

    /// <summary>
    /// Great-circle math and relative positions.
    /// </summary>
    public class GreatCircleTests
    {
        private static LatLon _paris = new LatLon(48.8566, 2.3522);
        private static LatLon _london = new LatLon(51.5074, -0.1278);

        [Fact]
        public void DistanceAndHeadingBetweenTwoCities()
        {
            double nm = SzUtils.GCDistance(_paris, _london);

            // About 185.4 NM, heading about 330; metres and feet are the same distance converted.
            Assert.Equal(185.4, nm, 1);
            Assert.Equal(nm, SzUtils.GCDistance(_paris.Latitude, _paris.Longitude, _london.Latitude, _london.Longitude));
            Assert.Equal(nm * 1852, SzUtils.GCDistanceInMeters(_paris, _london), 6);
            Assert.Equal(SzUtils.MilesToFeet(nm), SzUtils.GCDistanceInFeet(_paris, _london), 6);
            Assert.Equal(330.0, SzUtils.GCHeading(_paris, _london), 1);
            Assert.Equal(0, SzUtils.GCDistance(_paris, _paris));
        }

        /// <summary>
        /// On the equator one degree is 60 NM. The last row crosses the date line eastward, heading
        /// 90 over 60 NM rather than 359 degrees westward.
        /// </summary>
        [Theory]
        [InlineData(0, -0.5, 0, 0.5, 90)]
        [InlineData(0, 0, 1, 0, 0)]
        [InlineData(0, 0.5, 0, -0.5, 270)]
        [InlineData(0, 179.5, 0, -179.5, 90)]
        public void HeadingIsACompassBearing(double pLat1, double pLon1, double pLat2, double pLon2, double pHeading)
        {
            // due north may come as 360 as well as 0
            Assert.Equal(0, SzDegreeHeading.GetAbsDiff(pHeading, SzUtils.GCHeading(pLat1, pLon1, pLat2, pLon2)), 9);
            Assert.Equal(60, SzUtils.GCDistance(pLat1, pLon1, pLat2, pLon2), 9);
        }

        [Fact]
        public void AddDistanceMovesAlongTheHeadingAcrossTheDateLine()
        {
            // 60 NM east from 179.5 ends at 180.5, which wraps to -179.5.
            LatLon east = SzUtils.GCAddDistance(0, 179.5, 60, 90);
            LatLon north = SzUtils.GCAddDistance(new LatLon(10, 20), 60, 0);

            Assert.Equal(0, east.Latitude, 9);
            Assert.Equal(-179.5, east.Longitude, 9);
            Assert.Equal(11, north.Latitude, 9);
            Assert.Equal(20, north.Longitude, 9);

            // Going the Paris-London distance along the Paris-London heading lands on London to
            // six decimals.
            LatLon london = SzUtils.GCAddDistanceInMeters(_paris, SzUtils.GCDistanceInMeters(_paris, _london), SzUtils.GCHeading(_paris, _london));
            Assert.Equal(_london.Latitude, london.Latitude, 6);
            Assert.Equal(_london.Longitude, london.Longitude, 6);
            LatLon byFeet = SzUtils.GCAddDistanceInFeet(_paris.Latitude, _paris.Longitude, SzUtils.GCDistanceInFeet(_paris, _london), SzUtils.GCHeading(_paris, _london));
            Assert.Equal(_london.Longitude, byFeet.Longitude, 6);
        }

        [Fact]
        public void AddingTheDifferenceOfTwoPositionsGivesBackTheEnd()
        {
            // Chosen to wrap. Heading goes from 350 to 20, a difference of +30. Bank goes from
            // -170 to 170, a difference of -20 across ±180.
            PosAbs start = new PosAbs() { Latitude = 48.8566, Longitude = 2.3522, Altitude = 1000, Heading = 350, Pitch = 10, Bank = -170 };
            PosAbs end = new PosAbs() { Latitude = 51.5074, Longitude = -0.1278, Altitude = 35000, Heading = 20, Pitch = -5, Bank = 170 };

            PosAbsRelative diff = SzUtils.GCGetDiffPosAbs(start, end);
            PosAbs back = SzUtils.GCAddPosAbsRelative(start, diff);

            Assert.Equal(30, diff.DiffHeading, 9);
            Assert.Equal(-20, diff.DiffBank, 9);
            // The heading of travel relative to the start heading: 330 - 350 = -20, shown as 340.
            Assert.Equal(340, diff.DistanceHeading, 1);
            Assert.Equal(end.Latitude, back.Latitude, 6);
            Assert.Equal(end.Longitude, back.Longitude, 6);
            Assert.Equal(end.Altitude, back.Altitude, 9);
            Assert.Equal(end.Heading, back.Heading, 9);
            Assert.Equal(end.Pitch, back.Pitch, 9);
            Assert.Equal(end.Bank, back.Bank, 9);
        }
    }

    /// <summary>
    /// Coordinate text; these tests alone set the shared format provider and degree mark.
    /// </summary>
    public class CoordinateTextTests
    {
        /// <summary>
        /// xUnit runs the constructor before each test, so every test formats with "." as the
        /// decimal separator.
        /// </summary>
        public CoordinateTextTests()
        {
            SzUtils.LatLonFormatProvider = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// 0.8566 * 60 = 51.396 minutes, so 51.40, and 0.396 * 60 = 23.76 seconds. For 48.99999 the
        /// minutes round to 60.00 and carry into N49, while the seconds form shows 59.9640 with no
        /// carry. The seconds form pads degrees to three digits.
        /// </summary>
        [Theory]
        [InlineData(48.8566, "N48*51.40'", "N048* 51' 23.7600\"")]
        [InlineData(-33.9, "S33*54.00'", "S033* 54' 00.0000\"")]
        [InlineData(48.99999, "N49*00.00'", "N048* 59' 59.9640\"")]
        [InlineData(59.99999999, "N60*00.00'", "N060* 00' 00.0000\"")]
        public void LatitudeText(double pLat, string pDegMin, string pDegMinSec)
        {
            Assert.Equal(pDegMin, SzUtils.latFltToStrDegMin(pLat));
            Assert.Equal(pDegMinSec, SzUtils.latFltToStrDegMinSec(pLat));
        }

        /// <summary>
        /// -179.999999 shows its minutes as W180*00.00' after the carry, while the seconds form
        /// stays at W179.
        /// </summary>
        [Theory]
        [InlineData(2.3522, "E2*21.13'", "E002* 21' 07.9200\"")]
        [InlineData(-33.9, "W33*54.00'", "W033* 54' 00.0000\"")]
        [InlineData(-179.999999, "W180*00.00'", "W179* 59' 59.9964\"")]
        public void LongitudeText(double pLon, string pDegMin, string pDegMinSec)
        {
            Assert.Equal(pDegMin, SzUtils.lonFltToStrDegMin(pLon));
            Assert.Equal(pDegMinSec, SzUtils.lonFltToStrDegMinSec(pLon));
        }

        [Fact]
        public void DegreeMarkIsOneCharacter()
        {
            // The mark replaces "*" in the text. A mark longer than one character throws, and
            // finally puts "*" back for the other tests.
            SzUtils.LatLonDegreeString = "d";
            try
            {
                Assert.Equal("N48d51.40'", SzUtils.latFltToStrDegMin(48.8566));
                Assert.Throws<ArgumentException>(() => SzUtils.LatLonDegreeString = "deg");
            }
            finally
            {
                SzUtils.LatLonDegreeString = "*";
            }
        }
    }
}
