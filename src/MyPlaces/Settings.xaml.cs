/*
 * Settings screen that loads stored values into sliders, a tracking switch and a list of license
 * toggles, then writes them back through Settings.CreateXmlSettingsFile. A second panel,
 * licenseGrid, swaps in for ContentPanel while licenses are chosen. Each list position stands for
 * a license index: ts_Loaded turns the stored string into checked toggles by counting loads, and
 * saveLicenses_Click turns checked positions back into a "%2C"-joined string kept in
 * allowedLicenses until Save.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows.Media.Animation;
using MyPlaces.ViewModel;
using System.Net.Http;
using Newtonsoft.Json;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Controls.Primitives;
using MyPlaces.Model;
using System.Linq;
using System.ComponentModel;

namespace MyPlaces
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        #region Settings Variables

        /// <summary>
        /// Latest search distance slider value, rounded to three decimals by its ValueChanged
        /// handler.
        /// </summary>
        double _searchDistance;

        /// <summary>
        /// Latest dynamic tracking slider value, rounded to a whole number.
        /// </summary>
        double _dynamicPosition;

        /// <summary>
        /// Positions of checked license toggles as strings, rebuilt on each license save.
        /// </summary>
        List<string> _licenses = new List<string>();

        #endregion

        #region Get and Set Settings Data

        public SettingsPage()
        {
            InitializeComponent();
            // The view model's licenses feed the license list, so it is set as DataContext before
            // the stored settings are applied.
            FlickrLicenseViewModel vm = new FlickrLicenseViewModel();
            vm.GetLicenses();
            DataContext = vm;
            GetSettingsData();
        }

        #region Read Settings

        /// <summary>
        /// When assigning the slider values changes them, the ValueChanged handlers run and refresh
        /// the labels.
        /// </summary>
        private void GetSettingsData()
        {
            List<string> _settings = Settings.ReadXmlSettings();

            // Search Distance Slider Settings
            distanceSlider.Value = Convert.ToDouble(_settings[0]);

            // Dynamic Tracking Toggle Button Settings
            dynamicSwitch.IsChecked = Convert.ToBoolean(_settings[1]);

            // Dynamic Tracking Distance Settings
            dynamicSlider.Value = Convert.ToDouble(_settings[2]);

            // Keep the stored licenses unless they are changed
            allowedLicenses = _settings[3];
        }

        /// <summary>
        /// Runs once for each license toggle as it loads and treats licenseIndex as that toggle's
        /// list position, so toggles must load in list order. Example: stored "4%2C5%2C6%2C7"
        /// becomes "4567" and then [4, 5, 6, 7], so the fifth toggle, with licenseIndex 4, is
        /// checked.
        /// </summary>
        private void ts_Loaded(object sender, RoutedEventArgs e)
        {
            List<string> _settings = Settings.ReadXmlSettings();
            string licenses = _settings[3].Replace("%2C", "");
            char[] licenseChar = licenses.ToCharArray();
            List<int> onLicenses = new List<int>();
            foreach (char i in licenseChar)
            {
                // Each character is read as one index, so only single-digit indexes survive this
                // parsing.
                onLicenses.Add((int)Char.GetNumericValue(i));
            }
            ToggleSwitch ts = sender as ToggleSwitch;
            if (onLicenses.Contains(licenseIndex)) ts.IsChecked = true;
            else ts.IsChecked = false;
            licenseIndex++;
        }
        #endregion
        #endregion

        #region Slider Changed Events

        private void distanceSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Update search distance text as slider is moved
            Dispatcher.BeginInvoke(() =>
            {
                // Dispatcher.BeginInvoke queues the update on the UI thread. The label shows one
                // decimal while the field keeps three, so 3.14159 shows 3.1 and stores 3.142.
                distanceText.Text = string.Format(MyPlaces.Resources.AppResources.SearchDistanceText, Math.Round(distanceSlider.Value, 1));
                _searchDistance = Math.Round(distanceSlider.Value, 3);  // 3 decimal places
            });
        }

        private void dynamicSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Update dynamic tracking distance text as slider is moved
            Dispatcher.BeginInvoke(() =>
            {
                dynamicSettingsText.Text = String.Format(MyPlaces.Resources.AppResources.DynamicTrackingDistanceText, Math.Round(dynamicSlider.Value, 0));
                _dynamicPosition = Math.Round(dynamicSlider.Value, 0);
            });
        }
        #endregion

        #region Switch Flickr Licenses Methods

        /// <summary>
        /// Reversed by saveLicenses_Click and by the back key.
        /// </summary>
        private void licenses_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Show the licenses panel
            ContentPanel.Visibility = Visibility.Collapsed;
            licenseGrid.Visibility = Visibility.Visible;
        }

        private void dynamicSwitch_Checked(object sender, RoutedEventArgs e)
        {
            // The tracking distance controls are shown only while tracking is on.
            dynamicSettings.Visibility = Visibility.Visible;
        }

        private void dynamicSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            dynamicSettings.Visibility = Visibility.Collapsed;
        }

        private void saveLicenses_Click(object sender, RoutedEventArgs e)
        {
            // Add the indexes of all enabled licenses to the list

            _licenses.Clear();
            allowedLicenses = string.Empty;

            // The list position i is the license index, which matches how ts_Loaded reads
            // positions back.
            for (int i = 0; i < FlickrLicensesLB.Items.Count; i++)
            {
                ListBoxItem lbItem = (ListBoxItem)FlickrLicensesLB.ItemContainerGenerator.ContainerFromIndex(i);
                ToggleSwitch ts = FindFirstElementInVisualTree<ToggleSwitch>(lbItem);
                if (ts.IsChecked == true)
                {
                    _licenses.Add(Convert.ToString(i));
                }
            }
            // Build API compatible licence string
            for (int i = 0; i < _licenses.Count; i++)
            {
                // Example: with toggles 0, 4 and 5 checked, the result is "0%2C4%2C5". If nothing
                // is checked, the string stays empty.
                allowedLicenses += _licenses[i];
                if (!(i == _licenses.Count - 1)) allowedLicenses += "%2C";
            }

            // Show the settings panel
            licenseGrid.Visibility = Visibility.Collapsed;
            ContentPanel.Visibility = Visibility.Visible;
        }
        #endregion

        // If the back hardware key is pressed and the Flickr license panel is visible, swap back to main panel
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Back closes the license panel without leaving the page. Otherwise the normal back
            // navigation runs and nothing is saved.
            if (licenseGrid.Visibility == System.Windows.Visibility.Visible)
            {
                ContentPanel.Visibility = System.Windows.Visibility.Visible;
                licenseGrid.Visibility = System.Windows.Visibility.Collapsed;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Set from the file in GetSettingsData, replaced in saveLicenses_Click, and written only
        /// by saveSettings_Click.
        /// </summary>
        string allowedLicenses;
        /// <summary>
        /// Next list position for ts_Loaded. It increases with every toggle load.
        /// </summary>
        int licenseIndex = 0;

        /// <summary>
        /// Depth-first search that tests each child before descending into it and returns the first
        /// T found, or null if there is none.
        /// </summary>
        private T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            var count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;

            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }

                var result = FindFirstElementInVisualTree<T>(child);
                if (result != null)
                    return result;
            }
            return null;
        }

        private void saveSettings_Click(object sender, RoutedEventArgs e)
        {
            // Delete the current settings file and create a new one with new settings
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.DeleteFile("settings.xml");
            }
            // The distance is saved rounded to one decimal and the update distance unrounded.
            // IsChecked gives "True" or "False", which Convert.ToBoolean reads back in
            // GetSettingsData.
            Settings.CreateXmlSettingsFile(Math.Round(distanceSlider.Value, 1).ToString(), dynamicSwitch.IsChecked.ToString(), dynamicSlider.Value.ToString(), allowedLicenses);
            // Tell user it is saved
            MessageBox.Show(MyPlaces.Resources.AppResources.SettingsConfirmationText, MyPlaces.Resources.AppResources.SettingsConfirmationTitle, MessageBoxButton.OK);
            // MessageBox.Show returns only after the user dismisses it, so the page closes after
            // confirmation.
            if (NavigationService.CanGoBack) NavigationService.GoBack();
        }
    }    
}
