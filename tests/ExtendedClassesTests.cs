/*
 * Checks the event payload classes, the SzFrequencyDelimiter throttle, SzValueDescr's text
 * fallback and enum listing, and the IOUtils helpers. The IOUtils tests write files into a random
 * temp folder and read them back, try bad and missing inputs, and round-trip an object through
 * byte serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using dorronor.Utils;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// Event payloads, the throttle, values with descriptions and IOUtils.
    /// </summary>
    public class ExtendedClassesTests
    {
        [Fact]
        public void EventPayloadsCarryTheirValue()
        {
            string[] texts = { "a", "b" };
            int[] numbers = { 1, 2 };

            Assert.Equal("a", new EventArgsString("a").value);
            // Assert.Same shows that array payloads keep the caller's array itself, so later
            // changes to it show through.
            Assert.Same(texts, new EventArgsStringArray(texts).value);
            Assert.True(new EventArgsBool(true).value);
            Assert.Equal(7u, new EventArgsUInt(7).value);
            Assert.Equal(-7, new EventArgsInt(-7).value);
            Assert.Same(numbers, new EventArgsIntArray(numbers).value);
        }

        [Fact]
        public void ThrottleIsReadyOncePerWaitLimit()
        {
            SzFrequencyDelimiter throttle = new SzFrequencyDelimiter() { WaitLimit = 200 };

            // Reading IsReady uses up the readiness: an immediate second read is false until
            // WaitLimit has passed.
            Assert.True(throttle.IsReady);
            Assert.False(throttle.IsReady);
            // Waits well over the 200 limit so that IsReady turns true again.
            Thread.Sleep(500);
            Assert.True(throttle.IsReady);
            Assert.False(throttle.IsReady);

            // Reset makes the very next read true without waiting.
            throttle.Reset();
            Assert.True(throttle.IsReady);
        }

        [Fact]
        public void ThrottleWithoutALimitIsAlwaysReady()
        {
            // With a limit of 0, every read is true.
            SzFrequencyDelimiter throttle = new SzFrequencyDelimiter() { WaitLimit = 0 };

            Assert.True(throttle.IsReady);
            Assert.True(throttle.IsReady);
        }

        [Fact]
        public void ValueDescriptionsFallBackToTheValue()
        {
            // One entry per enum value in value order. DayOfWeek starts at Sunday = 0, so index 1
            // is Monday, and its Text falls back to the value's name.
            SzValueDescr<DayOfWeek>[] days = SzValueDescr<DayOfWeek>.GetAllEnumDescr();

            Assert.Equal(7, days.Length);
            Assert.Equal(DayOfWeek.Monday, days[1].Value);
            Assert.Equal("Monday", days[1].Text);
            Assert.Equal("first", new SzValueDescr<int>(1, "first").Text);
            // A null value without a description gives null Text.
            Assert.Null(new SzValueDescr<string>(null).Text);
            // int is not an enum, so listing its values throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => SzValueDescr<int>.GetAllEnumDescr());
        }

        [Fact]
        public void FilesAndObjectsMakeTheRoundTrip()
        {
            // A random folder keeps runs apart; finally deletes it with everything inside.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                IOUtils.WriteBinaryFileContent(Path.Combine(dir, "one.bin"), new byte[] { 1, 2, 3 });
                // Names and contents pair by index; the empty array writes an empty file.
                IOUtils.WriteBinaryFilesToDir(dir, new[] { "two.bin", "three.txt" }, new[] { new byte[] { 4 }, new byte[0] });
                string[] fullNames;
                string[] names;
                byte[][] contents;

                // The "*.bin" pattern leaves out three.txt.
                IOUtils.ReadBinaryFilesFromDir(dir, "*.bin", out fullNames, out names, out contents);

                // The directory does not fix the file order, so names are sorted and contents
                // reordered with them before comparing.
                Array.Sort(names, contents);
                Assert.Equal(new[] { "one.bin", "two.bin" }, names);
                Assert.Equal(new byte[] { 1, 2, 3 }, contents[0]);
                Assert.Equal(new byte[] { 4 }, contents[1]);
                Assert.Equal(new byte[0], IOUtils.ReadBinaryFileContent(Path.Combine(dir, "three.txt")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }

            List<string> list = new List<string>() { "a", "b" };
            Assert.Equal(list, (List<string>)IOUtils.DeserializeObjectFromBytes(IOUtils.SerializeObjectToBytes(list)));
        }

        [Fact]
        public void FileHelpersRefuseMismatchedArraysAndGiveNullsForAMissingFolder()
        {
            string[] fullNames;
            string[] names;
            byte[][] contents;

            // Two names with one content array throw before anything is written.
            Assert.Throws<ArgumentOutOfRangeException>(() => IOUtils.WriteBinaryFilesToDir(Path.GetTempPath(), new[] { "a", "b" }, new[] { new byte[0] }));
            // For a folder that does not exist, this overload without a pattern sets all three
            // outputs to null and does not throw.
            IOUtils.ReadBinaryFilesFromDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()), out fullNames, out names, out contents);
            Assert.Null(fullNames);
            Assert.Null(names);
            Assert.Null(contents);
            Assert.Throws<FileNotFoundException>(() => IOUtils.ReadBinaryFileContent(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }
    }
}
