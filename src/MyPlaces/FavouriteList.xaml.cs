/*
 * Lists the saved places. Each time the page is shown it reads the stored JSON list from isolated
 * storage, binds it to the list control, and shows the empty-list text when the list has no items.
 * Tapping a place opens the detail page with that place's position in the list. The detail page
 * reads the same file through ReadFavouriteItems, so that position selects the same place there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Newtonsoft.Json;

namespace MyPlaces
{
    public partial class FavouriteList : PhoneApplicationPage
    {
        public FavouriteList()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            List<FavouriteItem> items = ReadFavouriteItems();
            FavouritesList.ItemsSource = items;
            NoFavouritesText.Visibility = items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        // The saved places, as MainPage and SaveFavourites read them from favouriteItems.json
        internal static List<FavouriteItem> ReadFavouriteItems()
        {
            List<FavouriteItem> items = new List<FavouriteItem>();

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storage.FileExists("favouriteItems.json"))
                {
                    using (IsolatedStorageFileStream stream = storage.OpenFile("favouriteItems.json", FileMode.Open))
                    {
                        BinaryReader reader = new BinaryReader(stream);
                        // The file holds one length-prefixed string, as BinaryWriter.Write(string)
                        // stores it, so it is read back with ReadString rather than as plain text;
                        // with no file the empty list is returned.
                        items = JsonConvert.DeserializeObject<List<FavouriteItem>>(reader.ReadString());
                    }
                }
            }

            return items;
        }

        private void Favourite_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // ItemsSource is the stored list in file order, so the tapped item's position here is
            // also its index in the detail page's own read of the file.
            int index = FavouritesList.Items.IndexOf((sender as TextBlock).DataContext);
            string url = String.Format("/FavouriteListDetail.xaml?index={0}&map=no", index);
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }
    }
}
