/*
 * Keeps the app's four settings in an XML file in isolated storage and reads them back as a list
 * of strings. Reading first checks that the file exists and, if it does not, writes default values
 * before reading. Both the writer and the reader use the same element names and nesting, so
 * changing one means changing the other. The returned list always keeps this order: search
 * distance, dynamic tracking flag, dynamic update distance, license string.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using System.Linq;
using MyPlaces.ViewModel;
using MyPlaces.Model;
using System.Xml;
using System.Xml.Linq;

namespace MyPlaces
{
    public class Settings
    {
        public static List<string> ReadXmlSettings()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Check if settings are already set in the file, if not create settings
                if (store.FileExists("settings.xml"))
                {
                    return ReadXmlSettingsData();
                }
                else
                {
                    // Defaults on first run: distance 3, tracking on, update distance 25, and
                    // license indexes 4, 5, 6 and 7 joined by the same "%2C" separator that
                    // SettingsPage builds when it saves.
                    CreateXmlSettingsFile("3", "true", "25", "4%2C5%2C6%2C7");
                    return ReadXmlSettingsData();
                }

            }
        }

        // Create XML file to store app settings
        public static void CreateXmlSettingsFile(string searchDistance, string dynamicTracking, string dynamicUpdate, string flickrLicenses)
        {
            // FileMode.Create replaces any existing settings.xml, so every call rewrites all four
            // values.
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var isoStream = new IsolatedStorageFileStream("settings.xml", FileMode.Create, store))
            using (var writer = System.Xml.XmlWriter.Create(isoStream, new System.Xml.XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("settings");
                // The values sit one level down, under settings/setting, which is the path
                // ReadXmlSettingsData walks.
                writer.WriteStartElement("setting");
                writer.WriteStartElement("searchDistance");
                writer.WriteString(searchDistance);
                writer.WriteEndElement();
                writer.WriteStartElement("dynamicTracking");
                writer.WriteString(dynamicTracking);
                writer.WriteEndElement();
                writer.WriteStartElement("dynamicUpdate");
                writer.WriteString(dynamicUpdate);
                writer.WriteEndElement();
                writer.WriteStartElement("flickrLicenses");
                writer.WriteString(flickrLicenses);
                writer.WriteEndElement();
                // WriteEndDocument also closes the still-open setting and settings elements.
                writer.WriteEndDocument();
                writer.Flush();
                writer.Close();
            }
        }

        // Store settings from XDocument to List
        public static List<string> ReadXmlSettingsData()
        {
            // Filled in the fixed order that callers index by position, 0 to 3.
            List<string> settings = new List<string>();

            // Any failure, whether a missing file, malformed XML or a missing element, ends here
            // and returns whatever was added so far, which may be an empty list.
            try
            {
                using (IsolatedStorageFile isf = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream fileStream = isf.OpenFile("settings.xml", System.IO.FileMode.Open);
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        string fileContents = reader.ReadToEnd();
                        XDocument xdoc = XDocument.Parse(fileContents);
                        settings.Add(xdoc.Element("settings").Element("setting").Element("searchDistance").Value);
                        settings.Add(xdoc.Element("settings").Element("setting").Element("dynamicTracking").Value);
                        settings.Add(xdoc.Element("settings").Element("setting").Element("dynamicUpdate").Value);
                        settings.Add(xdoc.Element("settings").Element("setting").Element("flickrLicenses").Value);
                        return settings;
                    }
                }

            }
            catch (Exception)
            {
                return settings;
            }
        }
    }
}
