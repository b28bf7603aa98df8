/*
 * Checks the angle types for heading, longitude, pitch and bank: how they wrap into range, signed
 * and absolute differences, interpolation along the shorter way, and the range checks. It also
 * checks that each light property of SzLightStateFS sets and clears its own bit of HexVal.
 */
using System;
using System.Reflection;
using dorronor.Utils;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// Degree values, and the light flags.
    /// </summary>
    public class DegreeTests
    {
        [Fact]
        public void HeadingWrapsAndTakesTheShortWayRound()
        {
            SzDegreeHeading heading = new SzDegreeHeading(350);

            // From 350 to 10 is +20 through 360; the reverse direction gives -20, not +340.
            Assert.Equal(20, heading.GetDiffTo(10));
            Assert.Equal(-20, new SzDegreeHeading(10).GetDiffTo(350));
            Assert.Equal(20, SzDegreeHeading.GetAbsDiff(10, 350));
            // Heading wraps into 0 to 360: 370 becomes 10 and -30 becomes 330.
            Assert.Equal(10, SzDegreeHeading.Normalize(370));
            Assert.Equal(330, SzDegreeHeading.Normalize(-30));
            // 350 plus 0.25 of the 20-degree short arc gives 355. With 0.75, 350 + 15 = 365 wraps
            // to 5, as checked below.
            Assert.Equal(355, SzDegreeHeading.Interpolate(350, 10, 0.25));
            heading.InterpolateWith(10, 0.75);
            Assert.Equal(5, heading.Value);
        }

        [Fact]
        public void LongitudeTakesTheShortWayAcrossTheDateLine()
        {
            // 170 and -170 are 20 apart across the date line. A quarter of the way gives 175, and
            // 170 + 15 = 185 becomes -175.
            Assert.Equal(20, SzDegreeLongitude.GetAbsDiff(170, -170));
            Assert.Equal(175, SzDegreeLongitude.Interpolate(170, -170, 0.25));
            Assert.Equal(-175, SzDegreeLongitude.Interpolate(170, -170, 0.75));
            // 550 - 360 = 190, which leaves the longitude range and becomes -170.
            Assert.Equal(-170, SzDegreeLongitude.Normalize(550));
        }

        [Fact]
        public void ValuesOutsideTheRangeOrPercentagesOutsideZeroToOneThrow()
        {
            // Both constructors and Value setters check the range, and fractions outside 0 to 1
            // throw as well.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SzDegreeHeading(360.5));
            Assert.Throws<ArgumentOutOfRangeException>(() => new SzDegreeLongitude().Value = -181);
            Assert.Throws<ArgumentOutOfRangeException>(() => new SzDegreePitch().Value = 91);
            Assert.Throws<ArgumentOutOfRangeException>(() => SzDegreeHeading.Interpolate(10, 20, 1.1));
            Assert.Throws<ArgumentOutOfRangeException>(() => new SzDegreeLongitude(10).InterpolateWith(20, -0.1));
        }

        [Fact]
        public void PitchAndBankWrapWithinTheirRanges()
        {
            // Pitch stays within 90 degrees of level, so 100 becomes -80. Bank wraps like
            // longitude: 190 becomes -170.
            Assert.Equal(-80, SzDegreePitch.Normalize(100));
            Assert.Equal(45, SzDegreePitch.Normalize(45));
            Assert.Equal(-170, SzDegreeBank.Normalize(190));
            SzDegreeBank bank = new SzDegreeBank();
            // NormalizeValue takes an out-of-range value and wraps it, where Value would throw;
            // from 170 to -170 is +20.
            bank.NormalizeValue = 170;
            Assert.Equal(20, bank.GetDiffTo(-170));
        }

        [Fact]
        public void EachLightSwitchesItsOwnBit()
        {
            // The order of the names is the bit order: Nav is bit 0 and Cabin is bit 9.
            string[] lights = { "Nav", "Beacon", "Landing", "Taxi", "Strobe", "Panel", "Recognition", "Wing", "Logo", "Cabin" };
            for (int i = 0; i < lights.Length; i++)
            {
                object state = new SzLightStateFS();
                PropertyInfo light = typeof(SzLightStateFS).GetProperty("Is" + lights[i] + "On");
                light.SetValue(state, true);
                // For example, Strobe at i = 4 sets only 0x10.
                Assert.Equal(1 << i, ((SzLightStateFS)state).HexVal);
                Assert.True((bool)light.GetValue(state));
                light.SetValue(state, false);
                Assert.Equal(0, ((SzLightStateFS)state).HexVal);
            }
        }

        [Fact]
        public void HexValueStringShowsTheFlags()
        {
            SzLightStateFS state = new SzLightStateFS();
            state.IsNavOn = true;
            state.IsBeaconOn = true;
            state.IsStrobeOn = true;
            // Nav 0x1 + Beacon 0x2 + Strobe 0x10 = 0x13, shown as bare hex digits. Clearing Beacon
            // then leaves 0x11.
            Assert.Equal("13", state.HexValueString);

            state.IsBeaconOn = false;
            Assert.Equal(0x11, state.HexVal);
            Assert.False(state.IsBeaconOn);
            Assert.True(state.IsNavOn);
        }
    }
}
