/*
 * Runs the main map page: once loaded, it reads the tracking settings, shows saved favourite
 * places on the map as pushpins, then asks the geolocator for a position and centres the map
 * there, or on a fixed coordinate if that fails. A single overlay layer marks the current
 * position. Real GPS fixes, the continuous position watcher and points chosen by holding the map
 * all redraw it through ShowMe and update coordinatesToSend, which the photos button passes on.
 * SystemTray.ProgressIndicator is created in the Loaded handler before any step that shows
 * progress. The application bar, map context menu and back key lead to other pages or quit the
 * app.
 */
using Coding4Fun.Toolkit.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Maps.Controls;
using Microsoft.Phone.Maps.Toolkit;
using Microsoft.Phone.Shell;
using MyPlaces.Resources;
using Tasks = System.Threading.Tasks;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Windows.Shapes;
using System.Device.Location;
using System.Windows.Media;
using Windows.Devices.Geolocation;
using System.Windows;
using System.IO.IsolatedStorage;
using System.Windows.Input;
using System.Windows.Navigation;
using System.IO;
using Windows.System;
using System.Windows.Controls;
using GestureEventArgs = System.Windows.Input.GestureEventArgs;

//Zdroje
//http://channel9.msdn.com/coding4fun/blog/Building-a-Read-Later-App-with-Globalization-Support-and-Lotsa-Async-in-less-than-200-lines
//http://msdn.microsoft.com/library/windows/apps/jj207074

namespace MyPlaces
{
    public partial class MainPage : PhoneApplicationPage
    {

        /// <summary>
        /// Key in the application settings whose presence marks that the first-run check has
        /// already happened; its stored value is never read.
        /// </summary>
        static string firstRun = "tempWord";
        static IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        #region
        /// <summary>
        /// Returns true only on the first call for which the key is absent, because that call adds
        /// the key; every later call returns false until the settings are cleared, as the back-key
        /// handler does on quit.
        /// </summary>
        public bool IsFirstRun()
        {
            if (!settings.Contains(firstRun))
            {
                settings.Add(firstRun, false);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Last position from a successful geolocator fix; stays null if the fix failed.
        /// </summary>
        private GeoCoordinate gpsCoordinates;
        /// <summary>
        /// Fallback centre used when no GPS position can be obtained.
        /// </summary>
        private GeoCoordinate defaultGeoCoordinates = new GeoCoordinate(50.086506, 14.411292);
        /// <summary>
        /// Zoom used for SetView; the position watcher overwrites it with the map's current zoom
        /// after its first update, so a zoom chosen by the user is kept.
        /// </summary>
        private double zoomLevel = 16;

        /// <summary>
        /// Bound to the map's MapItemsControl, so clearing or adding items here updates the
        /// pushpins shown.
        /// </summary>
        private ObservableCollection<FavouritePlaces> favourites = new ObservableCollection<FavouritePlaces>();

        public MainPage()
        {
            InitializeComponent();

            Loaded += MainPage_Loaded;

            BuildLocalizedApplicationBar();
        }


        /// <summary>
        /// Point picked by holding the map; null until the first hold, which crossButton_Tap uses
        /// to choose between tracking and recentring.
        /// </summary>
        private GeoCoordinate fakeCoordinates;
        /// <summary>
        /// Movement threshold for the position watcher, taken from the third settings entry;
        /// GeoCoordinateWatcher measures it in metres.
        /// </summary>
        private double _distanceUpdate;
        /// <summary>
        /// Taken from the second settings entry; when true, a watcher keeps following the device
        /// after the first GPS fix.
        /// </summary>
        private bool _dynamicTracking;

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {

            // Created before the other steps because SetProgressIndicator and the Text assignments
            // below dereference SystemTray.ProgressIndicator.
            SystemTray.ProgressIndicator = new ProgressIndicator();

            ReadSettingsFile();
            
            LoadFavouritePlaces();
            // Async void, so Loaded returns before the GPS fix arrives and the map first shows
            // without a position marker.
            UpdateRealMap();
            
        }

        /// <summary>
        /// Reads the list from Settings.ReadXmlSettings by position: index 1 must hold a boolean
        /// string such as "True" and index 2 a number, or the Convert calls throw; index 0 is not
        /// used here.
        /// </summary>
        void ReadSettingsFile()
        {
            List<string> setting = Settings.ReadXmlSettings();
            _dynamicTracking = Convert.ToBoolean(setting[1]);
            _distanceUpdate = Convert.ToDouble(setting[2]);

        }

        /// <summary>
        /// Rebuilds the favourites collection from favouriteItems.json, which must hold a
        /// length-prefixed string, the format BinaryReader.ReadString expects, containing a JSON
        /// list of FavouriteItem. Without the file the collection stays empty and the map binding
        /// is skipped.
        /// </summary>
        void LoadFavouritePlaces()
        {
            SetProgressIndicator(true);
            SystemTray.ProgressIndicator.Text = AppResources.LoadingFavouritesText;

            favourites.Clear();
            List<FavouriteItem> favouriteItems = new List<FavouriteItem>();

            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (storage.FileExists("favouriteItems.json"))
                {
                    using (IsolatedStorageFileStream stream = storage.OpenFile("favouriteItems.json", System.IO.FileMode.Open))
                    {
                        BinaryReader sr = new BinaryReader(stream);
                        string content = sr.ReadString();
                        favouriteItems = JsonConvert.DeserializeObject<List<FavouriteItem>>(content);

                    }

                    foreach (FavouriteItem item in favouriteItems)
                    {
                        string koordinaty = item.Coordinates;
                        // Coordinates are stored as "latitude & longitude". For "50.08 & 14.41",
                        // IndexOf(" &") is 5, so latitude is "50.08"; IndexOf("& ") is 6, so
                        // longitude starts at 8 and takes 13 - 8 = 5 characters, "14.41".
                        string latitude = koordinaty.Substring(0, (koordinaty.IndexOf(" &")));
                        string longitude = koordinaty.Substring(koordinaty.IndexOf("& ") + 2, (koordinaty.Length - (koordinaty.IndexOf("& ") + 2)));

                        GeoCoordinate coordinate = new GeoCoordinate(Convert.ToDouble(latitude), Convert.ToDouble(longitude));
                        FavouritePlaces place = new FavouritePlaces();
                        place.Name = item.Name;
                        place.Coordinate = coordinate;
                        favourites.Add(place);
                    }

                }


            } 

            if (favourites.Count > 0)
            {
                // GetChildren from the maps toolkit finds the MapItemsControl declared inside the
                // map, which holds the pushpin template.
                var children = MyPlacesMap.GetChildren();
                var itemsControl = children.FirstOrDefault(p => p.GetType() == typeof(MapItemsControl)) as MapItemsControl;
                itemsControl.ItemsSource = favourites;
            }
            
            SetProgressIndicator(false);
        }

        /// <summary>
        /// Item type for the map's pushpins: Coordinate positions each pin and Name is the content
        /// that Pushpin_Tap compares to find the tapped favourite.
        /// </summary>
        public class FavouritePlaces
        {
            private GeoCoordinate _coordinate;
            private string _name;

            public GeoCoordinate Coordinate
            {
                get
                {
                    return _coordinate;
                }

                set
                {
                    _coordinate = value;
                }
            }
            public string Name
            {
                get
                {
                    return _name;
                }

                set
                {
                    _name = value;
                }
            }
        }

        /// <summary>
        /// Requests one fix, accepting a cached position up to one minute old and waiting at most
        /// 30 seconds. On success it centres the map, draws the marker and, if enabled, starts
        /// continuous tracking. Any exception in the try block, including one after the fix, leads
        /// to the fallback path.
        /// </summary>
        async void UpdateRealMap()
        {
            var geolocator = new Windows.Devices.Geolocation.Geolocator();
            geolocator.DesiredAccuracyInMeters = 20;

            try
            {
                SetProgressIndicator(true);
                SystemTray.ProgressIndicator.Text = AppResources.LoadingGpsText;
                Windows.Devices.Geolocation.Geoposition pos = await geolocator.GetGeopositionAsync(maximumAge: TimeSpan.FromMinutes(1), timeout: TimeSpan.FromSeconds(30));

                SystemTray.ProgressIndicator.Text = AppResources.GPSCoordinatesAcquiredText;

                //tady dostaneme reálné souřadnice
                GeoCoordinate gpsCoordinates = new GeoCoordinate(pos.Coordinate.Latitude, pos.Coordinate.Longitude);

                
                //zaznamenej pozici
                MyPlacesMap.SetView(gpsCoordinates, this.zoomLevel);
                // Saved in the field; the local variable of the same name hides the field inside
                // this method.
                this.gpsCoordinates = gpsCoordinates;

                // skryj trvale progress
                SetProgressIndicator(false);
                // vyznač mi pozici
                ShowMe(gpsCoordinates);
                //čekej jednu vteřinu než se mapa nacenruje
                await Tasks.Task.Delay(1000);

                // Starts the watcher only after the one-second pause, so the first watcher update
                // does not compete with the initial centring.
                if (_dynamicTracking)
                    DynamicCoordinates();

                coordinatesToSend = gpsCoordinates;

            }
            catch
            {
                // The GPS prompts appear only on the first run; later failures go straight to the
                // default view without a message.
                if (IsFirstRun())
                {
                    var geo = new Windows.Devices.Geolocation.Geolocator();
                    // A new Geolocator is used only to read LocationStatus: if location is
                    // disabled, the user can open the location settings page, otherwise a general
                    // GPS error is shown.
                    if (geo.LocationStatus == PositionStatus.Disabled)
                    {
                        var pozadavek = MessageBox.Show(AppResources.GpsOffText, AppResources.GpsOffTitle, MessageBoxButton.OKCancel);

                        if (pozadavek == MessageBoxResult.OK)
                        {
                            var zapnuto = Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                        }

                    }
                    else
                        MessageBox.Show(AppResources.GpsErrorMessageText, AppResources.GpsErrorMessageTitle, MessageBoxButton.OK);

                    IsFirstRun();
                }
                // coordinatesToSend is not changed here, so it keeps its initial value, which
                // equals defaultGeoCoordinates.
                MyPlacesMap.SetView(defaultGeoCoordinates, this.zoomLevel);
                ShowMe(defaultGeoCoordinates);
                SetProgressIndicator(false);
            }

        }


        /// <summary>
        /// Position handed to the photos page; it is updated by a GPS fix, watcher updates and the
        /// "edit my position" menu item.
        /// </summary>
        private GeoCoordinate coordinatesToSend = new GeoCoordinate(50.086506, 14.411292);
        /// <summary>
        /// If the map has more than one layer, the one at index 1 is removed before a new marker
        /// layer is appended. When another layer sits at index 0, repeated calls therefore replace
        /// the marker instead of stacking markers.
        /// </summary>
        private void ShowMe(GeoCoordinate gpsCoordinates)
        {
            if (MyPlacesMap.Layers.Count > 1)
            {
                MyPlacesMap.Layers.RemoveAt(1);
            }

            // Vytvor mi overlay
            var overlay = new MapOverlay
            {
                GeoCoordinate = gpsCoordinates,
                Content = new Ellipse
                {
                    Fill = new SolidColorBrush(Colors.Blue),
                    Stroke = new SolidColorBrush(Colors.Black),
                    StrokeThickness = 4,
                    Width = 30,
                    Height = 30
                },
                PositionOrigin = new Point(0, 1)
            };

            //Vytvoř mi vrstvu
            var vrstva = new MapLayer();
            // Přidej moje overlay do vrstvy
            vrstva.Add(overlay);
            // Přidej vrstvu na mapu 
            MyPlacesMap.Layers.Add(vrstva);
        }

        /// <summary>
        /// Only one watcher exists at a time; DynamicCoordinates stops and disposes any previous
        /// one before creating another.
        /// </summary>
        private GeoCoordinateWatcher watcher;

        /// <summary>
        /// Poslouchá mi těch GPS změny a aktualizuje to v reálném čase
        /// </summary>
        private void DynamicCoordinates()
        {
            // Stopping and disposing the old watcher keeps the crossButton tap from attaching a
            // second handler that would move the marker twice.
            if (watcher != null)
            {
                watcher.Stop();
                watcher.Dispose();
            }
            watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High) { MovementThreshold = _distanceUpdate };
            watcher.PositionChanged += watcher_PositionChanged;
            watcher.Start();
        }


        /// <summary>
        /// Counts watcher updates; it is never reset, so only the very first update uses the stored
        /// zoom level.
        /// </summary>
        private int positionUpdates = 0;
        void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {

            GeoCoordinate _gps = new GeoCoordinate(e.Position.Location.Latitude, e.Position.Location.Longitude);

            if (positionUpdates > 0)
            {
                // After the first update, the map's current zoom is kept so that recentring does
                // not undo a zoom made by the user.
                zoomLevel = MyPlacesMap.ZoomLevel;
            }
                MyPlacesMap.SetView(_gps, zoomLevel);
            
            positionUpdates++;
            ShowMe(_gps);
            coordinatesToSend = _gps;
        }

        #region Menu
        /// <summary>
        /// Finds the favourite whose Name equals the pin's content and opens its detail page with
        /// that index. When names repeat, the first match wins; if none matches, nothing happens.
        /// </summary>
        private void Pushpin_Tap(object sender, GestureEventArgs e)
        {
            Pushpin _pushpin = sender as Pushpin;
            for (int i = 0; i < favourites.Count; i++)
            {
                if (favourites[i].Name == (_pushpin.Content).ToString())
                {
                    string url = String.Format("/FavouriteListDetail.xaml?index={0}&map=yes", i);
                    NavigationService.Navigate(new Uri(url, UriKind.Relative));
                    return;
                }
            } 
        }

        /// <summary>
        /// Slouží mi k editaci mé pozice
        /// </summary>

        private void MyPlacesMap_Hold(object sender, GestureEventArgs e)
        {
            // Converts the hold point from screen pixels to a map coordinate and stores it for
            // both context-menu actions.
            Point point = e.GetPosition(MyPlacesMap);
            fakeCoordinates = MyPlacesMap.ConvertViewportPointToGeoCoordinate(point);
            MapMenu();
        }

        /// <summary>
        /// Builds a new menu on each hold and attaches it to the map; both items act on
        /// fakeCoordinates from the same hold.
        /// </summary>
        private void MapMenu()
        {
            ContextMenu contextMenu = new ContextMenu();

            MenuItem mimo = new MenuItem { Header = AppResources.MapMenuHeader1 };
            mimo.Click += EditMyPosition;

            MenuItem pridat = new MenuItem { Header = AppResources.MapMenuHeader2 };
            pridat.Click += AddToFavourites;

            contextMenu.Items.Add(mimo);
            contextMenu.Items.Add(pridat);

            ContextMenuService.SetContextMenu(MyPlacesMap, contextMenu);
        }

        private void EditMyPosition(object sender, RoutedEventArgs e)
        {
            UpdateFakeMap();
        }


        /// <summary>
        /// Uses a fixed zoom of 16 instead of zoomLevel, and makes the held point the position sent
        /// to the photos page.
        /// </summary>
        private void UpdateFakeMap()
        {

            MyPlacesMap.SetView(fakeCoordinates, 16);
            ShowMe(fakeCoordinates);

            coordinatesToSend = fakeCoordinates;
        }

        /// <summary>
        /// Opens the save page for a new favourite at the held point; edit=no tells that page it is
        /// not editing an existing entry.
        /// </summary>
        private void AddToFavourites(object sender, RoutedEventArgs e)
        {
            String url = String.Format("/SaveFavourites.xaml?latitude={0}&longitude={1}&edit=no", fakeCoordinates.Latitude, fakeCoordinates.Longitude);
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }
        #endregion

        #region GUI Events

        /// <summary>
        /// Before any hold, the button starts live tracking; after a hold, it recentres on the held
        /// point and does not resume tracking.
        /// </summary>
        private void crossButton_Tap(object sender, GestureEventArgs e)
        {
            if (fakeCoordinates == null)
                DynamicCoordinates();
            else
                UpdateFakeMap();

        }

        private void layerButton_Tap(object sender, GestureEventArgs e)
        {
            if (layerMenu.Visibility == System.Windows.Visibility.Visible)
                layerMenu.Visibility = System.Windows.Visibility.Collapsed;
            else
                layerMenu.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Paints every item black, then the selected one red, and switches the map mode. The four
        /// Czech labels map to enum names; any other label is passed through unchanged and must
        /// already be a MapCartographicMode name, because Enum.Parse throws ArgumentException
        /// otherwise.
        /// </summary>
        private void layerMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            foreach (ListBoxItem item in layerMenu.Items)
            {
                item.Foreground = new SolidColorBrush(Colors.Black);
            }

            ListBoxItem selected = (ListBoxItem)(sender as ListBox).SelectedItem;
            selected.Foreground = new SolidColorBrush(Colors.Red);

            string selectedString = (selected.Content).ToString();

            switch (selectedString)
            {
                case "Letecká":
                    selectedString = "Aerial";
                    break;

                case "Klasická":
                    selectedString = "Road";
                    break;

                case "Hybridní":
                    selectedString = "Hybrid";
                    break;

                case "Terénní":
                    selectedString = "Terrain";
                    break;

            }

            MapCartographicMode newMap = (MapCartographicMode)Enum.Parse(typeof(MapCartographicMode), selectedString);
            MyPlacesMap.CartographicMode = newMap;

            layerMenu.Visibility = System.Windows.Visibility.Collapsed;

        }

        #endregion

        #region GUI Handle
        /// <summary>
        /// The four handlers below swap each button image to its pressed version on touch down and
        /// back on release.
        /// </summary>
        private void crossButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            crossButton.Source = new ImageSourceConverter().ConvertFromString("/Assets/icons/click/appbar.cross.png") as ImageSource;
        }

        private void crossButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            crossButton.Source = new ImageSourceConverter().ConvertFromString("/Assets/icons/appbar.cross.png") as ImageSource;
        }

        private void layerButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            layerButton.Source = new ImageSourceConverter().ConvertFromString("/Assets/icons/click/appbar.layer.png") as ImageSource;
        }

        private void layerButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            layerButton.Source = new ImageSourceConverter().ConvertFromString("/Assets/icons/appbar.layer.png") as ImageSource;
        }
        #endregion



        /// <summary>
        /// Creates the application bar in code so that button and menu texts come from the
        /// localized AppResources.
        /// </summary>
        private void BuildLocalizedApplicationBar()
        {
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton listButton = new ApplicationBarIconButton(new Uri("/Assets/icons/appbar.list.png", UriKind.Relative));
            ApplicationBarIconButton photosButton = new ApplicationBarIconButton(new Uri("/Assets/icons/appbar.image.light.png", UriKind.Relative));
            

            listButton.Text = AppResources.ListButtonText;
            photosButton.Text = AppResources.ImageButtonText;
            


            ApplicationBar.Buttons.Add(listButton);
            ApplicationBar.Buttons.Add(photosButton);

            ApplicationBarMenuItem settingsItem = new ApplicationBarMenuItem(AppResources.SettingsItemText);           
            ApplicationBarMenuItem helpItem = new ApplicationBarMenuItem(AppResources.HelpItemText);
            ApplicationBarMenuItem aboutItem = new ApplicationBarMenuItem(AppResources.AboutItemText);

            ApplicationBar.MenuItems.Add(settingsItem);
            ApplicationBar.MenuItems.Add(helpItem);
            ApplicationBar.MenuItems.Add(aboutItem);


            listButton.Click += appBarListButton_Click;
            photosButton.Click += appBarPhotosButton_Click;

            settingsItem.Click += settingsItem_Click;
            helpItem.Click += helpItem_Click;

            aboutItem.Click += aboutItem_Click;
        }

        /// <summary>
        /// Static so it uses no page state; it shows a Coding4Fun AboutPrompt whose body joins four
        /// resource strings with blank lines.
        /// </summary>
        internal static void aboutItem_Click(object sender, EventArgs e)
        {
            var _aboutPrompt = new AboutPrompt();
            _aboutPrompt.Title = "MyPlaces";
            _aboutPrompt.VersionNumber = "1.0, 2014";
            _aboutPrompt.Body = new TextBlock { Text = "\n" + AppResources.aboutPart1Text + AppResources.aboutPart2Text + "\n\n" + AppResources.aboutPart3Text + "\n\n" + AppResources.aboutPart4Text, TextWrapping = System.Windows.TextWrapping.Wrap };
            _aboutPrompt.Show();
        }

        private void appBarPhotosButton_Click(object sender, EventArgs e)
        {
            // Sends whichever position was set last: the GPS fix, a watcher update, the held
            // point, or the initial default.
            String url = String.Format("/Photos.xaml?latitude={0}&longitude={1}&favourite=no", coordinatesToSend.Latitude, coordinatesToSend.Longitude);
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        private void helpItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/help.xaml", UriKind.Relative));
        }

        private void settingsItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
        }

        private void appBarListButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/FavouriteList.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Uses the shared SystemTray.ProgressIndicator, so it must not run before MainPage_Loaded
        /// creates it.
        /// </summary>
        private static void SetProgressIndicator(bool isVisible)
        {
            SystemTray.ProgressIndicator.IsIndeterminate = isVisible;
            SystemTray.ProgressIndicator.IsVisible = isVisible;
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // Asks for confirmation. On OK, it clears all application settings, which removes the
            // first-run key, and ends the app. Otherwise it cancels the back navigation.
            MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(AppResources.QuitApplicationText,
                                                                                AppResources.QuitApplicationTitle, MessageBoxButton.OKCancel);
            if (messageBoxResult == MessageBoxResult.OK)
            {
                settings.Clear();
                Application.Current.Terminate();
            }
            else
            {
                e.Cancel = true;
            }
        }


    }
}
