/*
 * Checks the tab-separated language table in the program's resources against the languages the
 * settings offer. Its first line is a header whose columns after the first must equal each
 * language's region code, in the same order. Every later line is one key and must hold one
 * non-blank text per column.
 */
using FormatFactory.Utility;
using System;
using System.IO;
using System.Linq;
using System.Resources;
using Xunit;

namespace FormatFactory.Tests
{
    public class LanguageTests
    {
        /// <summary>
        /// Reads the language table from the program's own resources, where LanguageHelper finds it.
        /// </summary>
        [Fact]
        public void EveryLanguageOfTheSettingsHasATextForEveryKey()
        {
            string[] lines;
            using (var reader = new StreamReader(new ResourceManager("FormatFactory.g", typeof(UserLanguageEnum).Assembly).GetStream("resource/language.txt")))
            {
                // Empty entries are dropped, so a "\r\n" pair or a blank line never becomes a row
                // of its own.
                lines = reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
            string[] codes = lines[0].Split('\t');

            Assert.Equal(UserLanguageExtend.GetLanguageList<UserLanguageEnum>().Select(language => language.RegionCode), codes.Skip(1));
            Assert.All(lines.Skip(1), line =>
            {
                string[] texts = line.Split('\t');
                Assert.Equal(codes.Length, texts.Length);
                Assert.DoesNotContain(texts, string.IsNullOrWhiteSpace);
            });
        }
    }
}
