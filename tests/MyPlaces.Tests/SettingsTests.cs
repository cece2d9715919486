/*
 * Tests how Settings writes and reads settings.xml in isolated storage: defaults when the file is
 * missing, values saved by CreateXmlSettingsFile, and a file that is not XML. The constructor and
 * Dispose delete the file, so each test starts and ends without one.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Xunit;

namespace MyPlaces.Tests
{
    // The settings that MainPage and the settings page read from settings.xml.
    public class SettingsTests : IDisposable
    {
        public SettingsTests()
        {
            DeleteSettingsFile();
        }

        public void Dispose()
        {
            DeleteSettingsFile();
        }

        private static void DeleteSettingsFile()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists("settings.xml"))
                    store.DeleteFile("settings.xml");
            }
        }

        [Fact]
        public void ReadXmlSettings_WithoutAFile_WritesAndReturnsTheDefaults()
        {
            var settings = Settings.ReadXmlSettings();

            // Order matters: distance, a true/false flag, a number and the licence list.
            Assert.Equal(new[] { "3", "true", "25", "4%2C5%2C6%2C7" }, settings);
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                Assert.True(store.FileExists("settings.xml"));
            }
        }

        [Fact]
        public void ReadXmlSettings_ReturnsWhatTheSettingsPageSaved()
        {
            // Values come back as given, so "False" is not rewritten to "false".
            Settings.CreateXmlSettingsFile("12", "False", "50", "0%2C4");

            Assert.Equal(new[] { "12", "False", "50", "0%2C4" }, Settings.ReadXmlSettings());
        }

        [Fact]
        public void ReadXmlSettingsData_OfAFileThatIsNotXml_IsEmpty()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var writer = new StreamWriter(store.CreateFile("settings.xml")))
            {
                // Plain text rather than XML, so ReadXmlSettingsData must give an empty result
                // instead of throwing.
                writer.Write("searchDistance=3");
            }

            Assert.Empty(Settings.ReadXmlSettingsData());
        }
    }
}
