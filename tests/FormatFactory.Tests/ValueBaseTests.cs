/*
 * Checks that settings given to ValueBase survive a reload. XDG_CONFIG_HOME points first at one
 * folder under the clips folder while the settings are set, then at an empty folder, then back
 * again. The variable is put back in the finally block so later tests read the real location.
 */
using FactoryService.Util;
using System;
using System.IO;
using Xunit;

namespace FormatFactory.Tests
{
    public class ValueBaseTests
    {
        [Fact]
        public void SavedSettingsAreReadBackByLoadData()
        {
            string saved = Path.Combine(Clips.Folder, "saved");
            string empty = Path.Combine(Clips.Folder, "empty");
            string original = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            try
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
                // No save call follows, so the reload below finds these values only if the setters
                // and assignments store them as they run.
                ValueBase.LoadData();
                ValueBase.SetFolder("/videos/out");
                ValueBase.SetLanguage("ja-JP");
                ValueBase.IsExit = true;
                ValueBase.IsSend = true;

                // The empty folder holds no settings, so this reload must give defaults, showing
                // that the later values come from disk and not from memory.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", empty);
                ValueBase.LoadData();
                Assert.False(ValueBase.IsExit || ValueBase.IsSend);
                Assert.NotEqual("/videos/out", ValueBase.ProjectFileFolder);

                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved);
                ValueBase.LoadData();
                Assert.True(ValueBase.IsExit && ValueBase.IsSend);
                Assert.Equal("/videos/out", ValueBase.ProjectFileFolder);
                // The cut folder is derived from the project folder: "/videos/out" gives
                // "/videos/out/Cut".
                Assert.Equal(Path.Combine("/videos/out", "Cut"), ValueBase.CutVideoDirectory);
                Assert.Equal("ja-JP", ValueBase.Language);
                // The join image folder must exist after loading.
                Assert.True(Directory.Exists(ValueBase.JoinImageDirectory));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", original);
            }
        }
    }
}
