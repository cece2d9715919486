/*
 * Shows Flickr photos taken near a place, either to browse or to pick photos for a favourite.
 * OnNavigatedTo reads the coordinates and mode from the query string, then LoadPhotos searches
 * with the saved settings and binds the results; the search button repeats the search with a
 * keyword. In browse mode a tap opens Wallpaper with the large image. In favourite mode the list
 * allows several selections, and the save button downloads each chosen image into isolated
 * storage, puts the list in the static flickrList and goes back. SetProgressIndicator runs the
 * system tray indicator during both network steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyPlaces.Resources;

namespace MyPlaces
{
    public partial class Photos : PhoneApplicationPage
    {
        // Your own Flickr API key (https://www.flickr.com/services/api/keys/)
        private const string FlickrApiKey = "YOUR_FLICKR_API_KEY";

        // The photos chosen for a place, read back by SaveFavourites
        public static List<FlickrImage> flickrList;

        /// <summary>
        /// Set once per forward navigation; favourite picks multiple selection and the save button
        /// over tap-to-open.
        /// </summary>
        private double _latitude, _longitude;
        private bool favourite;

        public Photos()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Coming back from a photo keeps the photos found
            if (e.NavigationMode == NavigationMode.Back)
                return;

            // SetProgressIndicator sets properties on SystemTray.ProgressIndicator, so it must
            // exist before the first LoadPhotos.
            SystemTray.ProgressIndicator = new ProgressIndicator();

            _latitude = Convert.ToDouble(NavigationContext.QueryString["latitude"]);
            _longitude = Convert.ToDouble(NavigationContext.QueryString["longitude"]);
            // Any value but exactly "yes" means browse mode.
            favourite = NavigationContext.QueryString["favourite"] == "yes";

            if (favourite)
            {
                PhotosList.SelectionMode = SelectionMode.Multiple;
                BuildLocalizedApplicationBar();
            }

            // The first search has no keyword and finds photos by location alone.
            LoadPhotos(string.Empty);
        }

        private void BuildLocalizedApplicationBar()
        {
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton saveButton = new ApplicationBarIconButton(new Uri("/Assets/icons/appbar.disk.png", UriKind.Relative));
            saveButton.Text = AppResources.SaveFlickrImagesText;
            ApplicationBar.Buttons.Add(saveButton);
            saveButton.Click += appBarSaveButton_Click;
        }

        private async void LoadPhotos(string keyword)
        {
            // Read on every search, so changes made on the settings page apply without reopening
            // this page; item 0 is the search distance and item 3 the licence list.
            List<string> settings = Settings.ReadXmlSettings();

            SetProgressIndicator(true, AppResources.LoadingText);
            List<FlickrImage> images = await FlickrImage.GetFlickrImages(FlickrApiKey, keyword, settings[0], settings[3], _latitude, _longitude);
            SetProgressIndicator(false, string.Empty);

            // Bound before the checks, so a failed search (null) also empties the list.
            PhotosList.ItemsSource = images;

            // null means the request failed and an empty list means it ran but found nothing, so
            // the two get different messages.
            if (images == null)
                MessageBox.Show(AppResources.FlickrErrorText, AppResources.FlickrErrorTitle, MessageBoxButton.OK);
            else if (images.Count == 0)
                MessageBox.Show(AppResources.NoPhotosFoundText);
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // The keyword is escaped here because LoadPhotos passes it on unchanged.
            LoadPhotos(Uri.EscapeDataString(SearchBox.Text));
        }

        private void Photo_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // In favourite mode a tap only toggles selection.
            if (favourite)
                return;

            // The tapped element is the Image whose DataContext is its FlickrImage item.
            FlickrImage image = (sender as Image).DataContext as FlickrImage;
            string url = String.Format("/Wallpaper.xaml?local=no&url={0}", image.Image1024);
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        /// <summary>
        /// Downloads one image at a time; the first failed download stops the loop, and files
        /// already written stay in storage while flickrList keeps its earlier value.
        /// </summary>
        private async void appBarSaveButton_Click(object sender, EventArgs e)
        {
            if (PhotosList.SelectedItems.Count == 0)
            {
                MessageBox.Show(AppResources.NoSelectedImagesText);
                return;
            }

            SetProgressIndicator(true, AppResources.SavingImagesText);

            var savedImages = new List<FlickrImage>();
            // One client serves every download in the loop.
            var client = new HttpClient();
            foreach (FlickrImage image in PhotosList.SelectedItems)
            {
                // Saved under the name SaveFavourites, FavouriteListDetail and Wallpaper read it by
                string fileName = Convert.ToString(image.Image320).Remove(0, 20);
                byte[] fileBytes;
                try
                {
                    fileBytes = await client.GetByteArrayAsync(image.Image320);
                }
                catch (HttpRequestException)
                {
                    SetProgressIndicator(false, string.Empty);
                    MessageBox.Show(AppResources.FlickrErrorText, AppResources.FlickrErrorTitle, MessageBoxButton.OK);
                    return;
                }
                using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The directory part of the name must exist before CreateFile can write there.
                    iso.CreateDirectory(Path.GetDirectoryName(fileName));
                    using (var file = iso.CreateFile(fileName))
                    {
                        await file.WriteAsync(fileBytes, 0, fileBytes.Length);
                    }
                }

                savedImages.Add(image);
            }
            // Replaced only after every download succeeded; the page navigated back to reads this
            // static list.
            flickrList = savedImages;

            SetProgressIndicator(false, string.Empty);

            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        /// <summary>
        /// Hiding passes an empty text, so no stale message remains.
        /// </summary>
        private static void SetProgressIndicator(bool isVisible, string text)
        {
            SystemTray.ProgressIndicator.Text = text;
            SystemTray.ProgressIndicator.IsIndeterminate = isVisible;
            SystemTray.ProgressIndicator.IsVisible = isVisible;
        }
    }
}
