/*
 * Tests an INI parser and editor held in memory. Each test builds its data through Parse, which
 * feeds the given lines to a fresh IniFile. The results are checked through GetLines, the typed
 * getters, the edit methods and the static helpers that work directly on a file.
 */
using System.IO;
using Configuration.Booster.IO;
using Xunit;

namespace Booster.Tests
{
    public class IniFileTests
    {
        private static IniFile Parse(params string[] lines)
        {
            IniFile iniFile = new IniFile();
            iniFile.LoadLines(lines);
            return iniFile;
        }

        [Fact]
        public void LinesParseIntoSectionsAndEntries()
        {
            IniFile iniFile = Parse(
                "before=dropped",
                "; whole-line comment",
                "[a]",
                "  k1 = v1 ; c1",
                "flag",
                "empty=",
                "[ b ]",
                "n=12",
                "[a]",
                "k1=again");

            // The expected lines show what parsing keeps. The entry and comment before any section
            // are dropped. "[ b ]" is trimmed to "[b]". The second [a] merges into the first one.
            // The later k1 replaces the earlier one, loses its "c1" comment and ends up at the end
            // of section a.
            Assert.Equal(new[] { "[a]", "flag", "empty=", "k1=again", "[b]", "n=12" }, iniFile.GetLines());
            // A bare key with no '=' reads as null, while "empty=" reads as an empty string.
            Assert.Null(iniFile.GetString("a", "flag"));
            Assert.Equal("", iniFile.GetString("a", "empty"));
            // A separate parse is needed here because the merged k1 above no longer carries a
            // comment; the text after ';' is trimmed into Comment.
            Assert.Equal("c1", Parse("[a]", "k1 = v1 ; c1").FindEntry("a", "k1").Comment);
            // A key that appears before the first section header is not placed in any section, so
            // it is not found under a.
            Assert.Null(iniFile.FindEntry("a", "before"));
        }

        [Fact]
        public void TypedGettersFallBackToTheirDefaults()
        {
            IniFile iniFile = Parse("[a]", "n=12", "d=x", "b=TRUE", "flag");

            Assert.Equal(12, iniFile.GetInt("a", "n", -1));
            // Each getter falls back to its default for a different reason. The bare flag has a
            // null value and the section "missing" does not exist. "x" is not a double. "12" is
            // not a bool, so the default true stands. "TRUE" is expected to read as true.
            Assert.Equal(-1, iniFile.GetInt("a", "flag", -1));
            Assert.Equal(-1, iniFile.GetInt("missing", "n", -1));
            Assert.Equal(2.5, iniFile.GetDouble("a", "d", 2.5));
            Assert.True(iniFile.GetBool("a", "b", false));
            Assert.True(iniFile.GetBool("a", "n", true));
            Assert.Equal("dflt", iniFile.GetValue("a", "none", "dflt"));
        }

        [Fact]
        public void EditsChangeTheLines()
        {
            IniFile iniFile = Parse("[a]", "k=1;note", "[b]", "x=2");

            // SetValue on k keeps the ";note" comment. SetEntry appends j with its own comment at
            // the end of a. Renaming a to the existing name bb is refused and leaves a as it was.
            // After RemoveSection, nothing of c remains in the lines.
            iniFile.SetValue("a", "k", "3");
            iniFile.SetEntry("a", "j", "4", "new");
            iniFile.SetValue("c", "y", null);
            Assert.True(iniFile.RenameSection("b", "bb"));
            Assert.False(iniFile.RenameSection("a", "bb"));
            iniFile.RemoveSection("c");

            Assert.Equal(new[] { "[a]", "k=3;note", "j=4;new", "[bb]", "x=2" }, iniFile.GetLines());
        }

        [Fact]
        public void SavedFileReadsBackTheSameAndStaticHelpersWorkOnIt()
        {
            string path = Path.GetTempFileName();
            try
            {
                IniFile iniFile = Parse("[a]", "k=v;c", "flag", "[b]");
                Assert.True(iniFile.SaveAs(path));
                // A file saved and then reloaded through the path constructor must give back
                // exactly the lines that were saved.
                Assert.Equal(iniFile.GetLines(), new IniFile(path).GetLines());

                // Each static helper works on the file itself. WriteValue adds x=1 under the empty
                // [b], and DeleteKey drops the bare flag line, as ReadLines then shows.
                Assert.True(IniFile.WriteValue(path, "b", "x", "1"));
                Assert.True(IniFile.DeleteKey(path, "a", "flag"));
                Assert.Equal("1", IniFile.ReadValue(path, "b", "x"));
                Assert.Equal(new[] { "[a]", "k=v;c", "[b]", "x=1" }, IniFile.ReadLines(path));
            }
            finally
            {
                // GetTempFileName creates the file, so it is deleted in finally even when an
                // assertion fails.
                File.Delete(path);
            }
        }
    }
}
