/*
 * Shows one saved place, chosen by its index in the stored list: its text, the Flickr and camera
 * photos whose files are still in isolated storage, and its sound notes. The application bar
 * offers edit and delete. OnNavigatedTo rereads the whole list on every visit and keeps both the
 * list and the index, and the edit and delete handlers use them. Deleting removes the entry and
 * rewrites the file with what remains, so every later place moves down one index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyPlaces.Resources;
using Newtonsoft.Json;

namespace MyPlaces
{
    public partial class FavouriteListDetail : PhoneApplicationPage
    {
        private List<FavouriteItem> items;
        private int _index;
        /// <summary>
        /// Holds the Flickr photos whose files were found, in the same order as the FlickrPhotos
        /// items, so a tapped position maps back to the right photo even when some were skipped.
        /// </summary>
        private List<FlickrImage> shownFlickrPhotos = new List<FlickrImage>();

        public FavouriteListDetail()
        {
            InitializeComponent();
            BuildLocalizedApplicationBar();
        }

        private void BuildLocalizedApplicationBar()
        {
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton editButton = new ApplicationBarIconButton(new Uri("/Assets/icons/appbar.edit.png", UriKind.Relative));
            ApplicationBarIconButton deleteButton = new ApplicationBarIconButton(new Uri("/Assets/icons/appbar.delete.png", UriKind.Relative));

            editButton.Text = AppResources.EditButtonText;
            deleteButton.Text = AppResources.DeleteButtonText;

            ApplicationBar.Buttons.Add(editButton);
            ApplicationBar.Buttons.Add(deleteButton);

            editButton.Click += appBarEditButton_Click;
            deleteButton.Click += appBarDeleteButton_Click;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // A missing or non-numeric index throws here, and an index past the end of the stored
            // list throws at items[_index].
            _index = Convert.ToInt32(NavigationContext.QueryString["index"]);
            items = FavouriteList.ReadFavouriteItems();
            FavouriteItem item = items[_index];

            PlaceName.Text = item.Name;
            PlaceDescription.Text = item.Description;
            PlaceCoordinates.Text = item.Coordinates;
            PlaceCategories.Text = item.Categories != null ? String.Join(", ", item.Categories) : String.Empty;

            var flickrImages = new List<BitmapImage>();
            var cameraImages = new List<BitmapImage>();
            // OnNavigatedTo can run again on this page, for example on return from editing, so the
            // earlier visit's photos are dropped to keep this list aligned with the new
            // FlickrPhotos items.
            shownFlickrPhotos.Clear();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (item.FlickrImageList != null)
                {
                    foreach (FlickrImage photo in item.FlickrImageList)
                    {
                        // The local file name is the URL text without its first 20 characters;
                        // Remove throws if the text is shorter, and photos whose files are missing
                        // are skipped.
                        string fileName = Convert.ToString(photo.Image320).Remove(0, 20);
                        if (store.FileExists(fileName))
                        {
                            flickrImages.Add(LoadImage(store, fileName));
                            shownFlickrPhotos.Add(photo);
                        }
                    }
                }

                if (item.CameraPhotosList != null)
                {
                    foreach (string fileName in item.CameraPhotosList)
                    {
                        if (store.FileExists(fileName))
                            cameraImages.Add(LoadImage(store, fileName));
                    }
                }
            }

            FlickrPhotos.ItemsSource = flickrImages;
            CameraPhotos.ItemsSource = cameraImages;
            SoundNotes.ItemsSource = item.SoundNotesList;
        }

        /// <summary>
        /// SetSource reads the stream before the using block disposes it, so the returned image
        /// does not depend on the open file.
        /// </summary>
        private static BitmapImage LoadImage(IsolatedStorageFile store, string fileName)
        {
            using (var stream = store.OpenFile(fileName, FileMode.Open, FileAccess.Read))
            {
                var image = new BitmapImage();
                image.SetSource(stream);
                return image;
            }
        }

        private void FlickrPhoto_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The tapped image's position among the shown images indexes shownFlickrPhotos, which
            // lists those photos in the same order.
            int photo = FlickrPhotos.Items.IndexOf((sender as Image).DataContext);
            string url = String.Format("/Wallpaper.xaml?local=yes&url={0}", shownFlickrPhotos[photo].Image320);
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        private void appBarEditButton_Click(object sender, EventArgs e)
        {
            // Passes the same index as id, so the editor finds the place by its position in the
            // stored list.
            string url = String.Format("/SaveFavourites.xaml?edit=yes&id={0}", _index);
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        private void appBarDeleteButton_Click(object sender, EventArgs e)
        {
            MessageBoxResult result = MessageBox.Show(AppResources.DeleteFavouriteItemText, AppResources.DeleteButtonText, MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
                return;

            // Removes the entry from the list read on arrival, then FileMode.Create replaces the
            // file with the JSON of the remaining places, stored in the length-prefixed form that
            // ReadFavouriteItems reads.
            items.RemoveAt(_index);
            using (var isolationContainer = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream _stream = isolationContainer.OpenFile("favouriteItems.json", FileMode.Create))
            {
                var _writer = new BinaryWriter(_stream);
                _writer.Write(JsonConvert.SerializeObject(items));
                _writer.Close();
            }

            MessageBox.Show(AppResources.FavouriteItemDeletedText);
            // Going back reruns the previous page's OnNavigatedTo; FavouriteList rereads the file
            // there, so the deleted place no longer appears.
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }
    }
}
