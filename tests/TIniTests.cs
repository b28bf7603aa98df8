/*
 * Checks TIni on a test.ini file in a fresh temp folder for each test, and deletes the folder
 * afterwards. The tests cover reads with and without defaults and typed reads, listing sections
 * and keys, and removing keys and sections. They also cover BufferLen cutting and clamping,
 * CleanCFGString, culture handling, name case, keeping a hand-written layout, and a missing file.
 */
using System;
using System.Globalization;
using System.IO;
using dorronor.TIniFile;
using Xunit;

namespace dorronor.Tests
{
    /// <summary>
    /// TIni on an ini file in a folder of its own, through the kernel32 stand-in.
    /// </summary>
    public class TIniTests : IDisposable
    {
        private string _dir;
        private TIni _ini;

        public TIniTests()
        {
            // xUnit creates a new instance for each test, so this constructor and Dispose bracket
            // every test with its own folder.
            _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(_dir);
            // Creating the TIni does not create the file.
            _ini = new TIni(Path.Combine(_dir, "test.ini"));
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void WrittenValuesReadBackAndMissingOnesGiveTheDefault()
        {
            _ini.WriteValue("Main", "Name", "tower");
            _ini.WriteValue("Main", "Count", "42");
            _ini.WriteValue("Main", "Ratio", "1.5");

            Assert.Equal("tower", _ini.ReadString("Main", "Name"));
            // The default only applies when the key is missing.
            Assert.Equal("tower", _ini.ReadString("Main", "Name", "none"));
            Assert.Equal(42, _ini.ReadInteger("Main", "Count", 0));
            Assert.Equal(1.5, _ini.ReadFloat("Main", "Ratio", 0));

            // Without a default, a missing key reads as "".
            Assert.Equal("", _ini.ReadString("Main", "Missing"));
            Assert.Equal("none", _ini.ReadString("Other", "Name", "none"));
            Assert.Equal(7, _ini.ReadInteger("Main", "Missing", 7));
            // A value that is not a number also gives the default.
            Assert.Equal(7, _ini.ReadInteger("Main", "Name", 7));
            Assert.Equal(2.5, _ini.ReadFloat("Main", "Missing", 2.5));
        }

        [Fact]
        public void ListsSectionsAndTheKeysOfASection()
        {
            _ini.WriteValue("First", "a", "1");
            _ini.WriteValue("First", "b", "2");
            _ini.WriteValue("Second", "c", "3");
            Array sections = null;
            Array keys = null;

            // The ref array is replaced by the names, in file order.
            _ini.ReadSections(ref sections);
            _ini.ReadValues("First", ref keys);

            Assert.Equal(new[] { "First", "Second" }, (string[])sections);
            Assert.Equal(new[] { "a", "b" }, (string[])keys);
        }

        [Fact]
        public void RemovesAKeyAndASection()
        {
            _ini.WriteValue("First", "a", "1");
            _ini.WriteValue("First", "b", "2");
            _ini.WriteValue("Second", "c", "3");

            _ini.RemoveValue("First", "a");
            _ini.RemoveSection("Second");

            Assert.Equal("", _ini.ReadString("First", "a"));
            Assert.Equal("2", _ini.ReadString("First", "b"));
            Assert.Equal("gone", _ini.ReadString("Second", "c", "gone"));
            // The removed section disappears entirely, header and all.
            Assert.Equal(new[] { "[First]", "b=2" }, File.ReadAllLines(_ini.IniFile));
        }

        [Fact]
        public void BufferLenCutsALongValueAndIsClamped()
        {
            _ini.WriteValue("Main", "Long", "abcdefghij");

            // A 5-character buffer returns 4 characters; one slot goes to the terminating null.
            _ini.BufferLen = 5;
            Assert.Equal("abcd", _ini.ReadString("Main", "Long"));

            // 0 is raised to 1, which leaves room only for the terminator, so reads give "".
            // Values over 32767 come down to 32767.
            _ini.BufferLen = 0;
            Assert.Equal(1, _ini.BufferLen);
            Assert.Equal("", _ini.ReadString("Main", "Long"));
            _ini.BufferLen = 40000;
            Assert.Equal(32767, _ini.BufferLen);
        }

        [Fact]
        public void BufferLenCutsTheListOfSections()
        {
            _ini.WriteValue("Alpha", "a", "1");
            _ini.WriteValue("Beta", "b", "2");
            Array sections = null;

            // 9 characters hold "Alpha", its terminator and only "B" of the second name before the
            // closing terminators.
            _ini.BufferLen = 9;
            _ini.ReadSections(ref sections);

            Assert.Equal(new[] { "Alpha", "B" }, (string[])sections);
        }

        [Fact]
        public void CleanCFGStringDropsTheCommentAndBlanks()
        {
            // Removes a "//" comment and the outer blanks and tabs; inner spaces stay.
            Assert.Equal("a=1", TIni.CleanCFGString(" a=1 // x "));
            Assert.Equal("b = 2", TIni.CleanCFGString("\tb = 2 "));
        }

        [Fact]
        public void ReadFloatAndgetDecimalSepFollowTheCurrentCulture()
        {
            CultureInfo saved = CultureInfo.CurrentCulture;
            bool dot = CultureInfo.InstalledUICulture.NumberFormat.NumberDecimalSeparator == ".";
            // Picks a culture whose separator differs from the installed one's, and restores the
            // current culture in finally.
            CultureInfo.CurrentCulture = new CultureInfo(dot ? "de-DE" : "en-US");
            try
            {
                _ini.WriteValue("Main", "Ratio", "1.5");
                // The "1.5" written before is still read as 1.5, while getDecimalSep reports the
                // current culture's separator.
                Assert.Equal(1.5, _ini.ReadFloat("Main", "Ratio", 0));
                Assert.Equal(2.5, _ini.ReadFloat("Main", "Missing", 2.5));
                Assert.Equal(dot ? "," : ".", TIni.getDecimalSep());
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void NamesMatchWhateverTheirCaseAndAValueIsReplaced()
        {
            _ini.WriteValue("Main", "Name", "first");
            // Section and key match without regard to case. The section keeps its first spelling,
            // but the key line is rewritten with the spelling of the last write.
            _ini.WriteValue("MAIN", "name", "second");

            Assert.Equal("second", _ini.ReadString("main", "NAME"));
            Assert.Equal(new[] { "[Main]", "name=second" }, File.ReadAllLines(_ini.IniFile));
        }

        [Fact]
        public void BlanksAroundNamesAndValuesDoNotCount()
        {
            // A hand-written file with a comment, blanks around names and values, and an empty
            // line.
            File.WriteAllText(_ini.IniFile, "; comment\r\n[ Main ]\r\n  Name = tower \r\n\r\n[Next]\r\n");

            _ini.WriteValue("Main", "Count", "3");

            Assert.Equal("tower", _ini.ReadString("Main", "Name"));
            // Existing lines stay as they are; the new key goes after Main's last key, before the
            // empty line.
            Assert.Equal(new[] { "; comment", "[ Main ]", "  Name = tower ", "Count=3", "", "[Next]" }, File.ReadAllLines(_ini.IniFile));
        }

        [Fact]
        public void AMissingFileReadsAsEmpty()
        {
            Array sections = null;

            _ini.ReadSections(ref sections);

            // A missing file lists one empty section name, and reading does not create the file.
            Assert.Equal(new[] { "" }, (string[])sections);
            Assert.Equal("none", _ini.ReadString("Main", "Name", "none"));
            Assert.False(File.Exists(_ini.IniFile));
        }
    }
}
