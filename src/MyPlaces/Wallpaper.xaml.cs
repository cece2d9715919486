/*
 * Shows one image full-screen, lets the user pinch-zoom and pan it, and sets it as the phone's
 * lock screen image. The navigation query string decides whether the image is read from isolated
 * storage or loaded from an absolute URL. In both cases the bitmap ends up in fullImage and
 * tempImage, and OnImageOpened fits it to the viewport. The check button either passes the stored
 * file name to the lock screen, or writes tempImage to data.json as JSON, reads it back, downloads
 * its URI into isolated storage when no file of that name exists, and sets that file. The gesture
 * handlers share the scale fields, and every ResizeImage call follows a CoerceScale call, so it
 * works from a freshly clamped _coercedScale.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using Microsoft.Phone.Shell;
using MyPlaces.Resources;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MyPlaces
{
    public partial class Wallpaper : PhoneApplicationPage
    {
        /// <summary>
        /// Upper zoom limit, as a multiple of the bitmap's pixel size.
        /// </summary>
        private const double MaxScale = 10.0;

        /// <summary>
        /// Requested scale before clamping; OnImageOpened replaces this starting value with the
        /// fit-to-viewport scale.
        /// </summary>
        double _scale = 1;
        /// <summary>
        /// For remote images, an absolute URL; for local images, the isolated storage path left
        /// after trimming the query value.
        /// </summary>
        string _url;
        /// <summary>
        /// Last bitmap shown; for remote images this is what the wallpaper button serializes.
        /// </summary>
        BitmapImage tempImage;
        /// <summary>
        /// Raw "local" query value, compared with "yes" both on navigation and on button click.
        /// </summary>
        string _local;
        /// <summary>
        /// Set only for local images; passed to SetLockScreen as the file name.
        /// </summary>
        string _localUrl;

        public Wallpaper()
        {
            InitializeComponent();
            this.BuildLocalizedApplicationBar();
        }

        private void BuildLocalizedApplicationBar()
        {
            // Set the page's ApplicationBar to a new instance of ApplicationBar.
            ApplicationBar = new ApplicationBar();

            // Create a new button and set the text value to the localized string 
            // from AppResources.
            ApplicationBarIconButton wallpaperButton =
                new ApplicationBarIconButton(new Uri("/Assets/icons/appbar.check.png", UriKind.Relative));
            wallpaperButton.Text = AppResources.WallpaperButtonText;
            ApplicationBar.Buttons.Add(wallpaperButton);

            ApplicationBarMenuItem settingsMenuItem = new ApplicationBarMenuItem(AppResources.SettingsItemText);
            ApplicationBarMenuItem helpMenuItem = new ApplicationBarMenuItem(AppResources.HelpItemText);
            ApplicationBarMenuItem aboutMenuItem = new ApplicationBarMenuItem(AppResources.AboutItemText);

            ApplicationBar.MenuItems.Add(settingsMenuItem);
            ApplicationBar.MenuItems.Add(helpMenuItem);
            ApplicationBar.MenuItems.Add(aboutMenuItem);

            wallpaperButton.Click += appBarWallpaperButton_Click;
            settingsMenuItem.Click += (sender, e) => NavigationService.Navigate(new Uri("/Settings.xaml", UriKind.Relative));
            helpMenuItem.Click += (sender, e) => NavigationService.Navigate(new Uri("/help.xaml", UriKind.Relative));
            // The About item reuses the static handler on MainPage.
            aboutMenuItem.Click += MainPage.aboutItem_Click;
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // The indicators stay visible until a load succeeds or fails.
            loadingBox.Visibility = Visibility.Visible;
            loadingProgressBar.Visibility = Visibility.Visible;

            // Both "local" and "url" must be present in the query string; the indexer throws if a
            // key is missing.
            _local = NavigationContext.QueryString["local"];
            if (_local == "yes")
            {
                // Drops the first 20 characters of the value, which throws if the value is shorter
                // than that; the rest is used as an isolated storage path.
                _url = NavigationContext.QueryString["url"].Remove(0, 20);
                _localUrl = _url;
                ShowImage(true);
            }
            else
            {
                _url = NavigationContext.QueryString["url"];
                ShowImage(false);
            }
        }

        private void ShowImage(bool local)
        {
            BitmapImage bitmap = new BitmapImage();

            // Bypasses the image cache, so each visit fetches the image again.
            bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;

            // Handlers are attached before UriSource is set so the remote load cannot complete
            // unobserved.
            bitmap.ImageOpened += image_ImageOpened;
            bitmap.ImageFailed += image_ImageFailed;

            if (!local)
            {
                bitmap.UriSource = new Uri(_url, UriKind.Absolute);
            }
            else
            {
                // The local branch does the display work itself: it shows the bitmap, hides the
                // indicators, stores tempImage and calls OnImageOpened directly.
                using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var stream = iso.OpenFile(_url, FileMode.Open, FileAccess.Read))
                    {
                        bitmap.SetSource(stream);
                    }

                    fullImage.Source = bitmap;

                    loadingBox.Visibility = Visibility.Collapsed;
                    loadingProgressBar.Visibility = Visibility.Collapsed;

                    tempImage = bitmap;

                    OnImageOpened(bitmap, null);
                }
            }
        }

        /// <summary>
        /// Hides the indicators and reports the error text; tempImage keeps its previous value,
        /// which is null on a first load.
        /// </summary>
        private void image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            loadingBox.Visibility = Visibility.Collapsed;
            loadingProgressBar.Visibility = Visibility.Collapsed;

            MessageBox.Show(string.Format(AppResources.ImageFailedText, e.ErrorException.Message));
        }

        /// <summary>
        /// Raised for remote loads; the sender is the BitmapImage created in ShowImage.
        /// </summary>
        private void image_ImageOpened(object sender, RoutedEventArgs e)
        {
            fullImage.Source = (BitmapImage)sender;

            loadingBox.Visibility = Visibility.Collapsed;
            loadingProgressBar.Visibility = Visibility.Collapsed;

            tempImage = (BitmapImage)sender;

            OnImageOpened(sender, e);
        }

        /// <summary>
        /// Only HttpRequestException from the download path is caught; on it the method returns
        /// before the success message.
        /// </summary>
        private async void appBarWallpaperButton_Click(object sender, EventArgs e)
        {
            if (_local == "yes")
            {
                await SetLockScreen(_localUrl);
            }
            else
            {
                SaveImageToLocalStorage(tempImage);
                try
                {
                    await LoadImageFromLocalStorage();
                }
                catch (HttpRequestException ex)
                {
                    MessageBox.Show(string.Format(AppResources.ImageFailedText, ex.Message));
                    return;
                }
            }

            MessageBox.Show(AppResources.WallpaperSetText, AppResources.WallpaperSetTitle, MessageBoxButton.OK);
        }

        /// <summary>
        /// CreateFile replaces any earlier data.json, so only the latest image is kept.
        /// </summary>
        private static void SaveImageToLocalStorage(BitmapImage image)
        {
            var serializedImage = JsonConvert.SerializeObject(image);

            using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
            using (var file = iso.CreateFile("data.json"))
            using (var sw = new StreamWriter(file))
            {
                sw.Write(serializedImage);
            }
        }

        /// <summary>
        /// Returns quietly when data.json is absent or deserializes to null; otherwise only the
        /// image's UriSource is used.
        /// </summary>
        private static async Task LoadImageFromLocalStorage()
        {
            string data;

            using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!iso.FileExists("data.json"))
                {
                    return;
                }

                using (var file = iso.OpenFile("data.json", FileMode.Open))
                using (var streamReader = new StreamReader(file))
                {
                    data = streamReader.ReadToEnd();
                }
            }

            var image = JsonConvert.DeserializeObject<BitmapImage>(data);
            if (image != null)
            {
                await SetImage(image.UriSource);
            }
        }

        private static async Task SetImage(Uri uri)
        {
            string fileName = uri.Segments[uri.Segments.Length - 1];
            using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!iso.FileExists(fileName))
                {
                    using (var client = new HttpClient())
                    {
                        // GetByteArrayAsync throws HttpRequestException on a failed request, which
                        // the button handler catches.
                        var fileBytes = await client.GetByteArrayAsync(uri);

                        using (var file = iso.CreateFile(fileName))
                        {
                            await file.WriteAsync(fileBytes, 0, fileBytes.Length);
                        }
                    }
                }
            }

            await SetLockScreen(fileName);
        }

        private static async Task SetLockScreen(string fileName)
        {
            // If the app is not yet the lock screen provider, the user is asked; a refusal leaves
            // the lock screen unchanged without an error.
            bool isProvider = Windows.Phone.System.UserProfile.LockScreenManager.IsProvidedByCurrentApplication;
            if (!isProvider)
            {
                var op = await Windows.Phone.System.UserProfile.LockScreenManager.RequestAccessAsync();
                isProvider = op == Windows.Phone.System.UserProfile.LockScreenRequestResult.Granted;
            }

            if (isProvider)
            {
                Uri uri = new Uri(@"ms-appdata:///local/" + fileName, UriKind.RelativeOrAbsolute);
                Windows.Phone.System.UserProfile.LockScreen.SetImageUri(uri);
            }
        }

        #region Gestures

        void OnImageOpened(object sender, RoutedEventArgs e)
        {
            _bitmap = (BitmapImage)fullImage.Source;

            // Zero is below any positive minimum, so CoerceScale raises it to _minScale, the fit
            // scale. E.g. a 1920x1080 bitmap in a 480x800 viewport gives min(0.25, 0.741) = 0.25,
            // a 480x270 canvas and a centered origin of (0, -265).
            _scale = 0.0;
            CoerceScale(true);
            _scale = _coercedScale;
            ResizeImage(true);
        }

        /// <summary>
        /// Smallest scale at which the whole bitmap fits the viewport.
        /// </summary>
        double _minScale;
        double _coercedScale;
        /// <summary>
        /// Scale at the start of the current gesture; pinch factors multiply this value.
        /// </summary>
        double _originalScale;
        Size _viewportSize;
        bool _pinching;
        /// <summary>
        /// Pinch center in viewport coordinates.
        /// </summary>
        Point _screenMidpoint;
        /// <summary>
        /// Pinch center as a fraction of the image size, used to keep that point still while
        /// zooming.
        /// </summary>
        Point _relativeMidpoint;
        BitmapImage _bitmap;

        /// <summary>
        /// Recomputing the minimum is skipped during pinch deltas, which pass false and reuse the
        /// cached value. Clamping example with _minScale 0.25: 12 becomes 10, 0.1 becomes 0.25, 2
        /// stays 2.
        /// </summary>
        void CoerceScale(bool recompute)
        {
            if (recompute && _bitmap != null && viewport != null)
            {
                double scaleX = viewport.ActualWidth / _bitmap.PixelWidth;
                double scaleY = viewport.ActualHeight / _bitmap.PixelHeight;
                _minScale = Math.Min(scaleX, scaleY);
            }

            _coercedScale = Math.Min(MaxScale, Math.Max(_scale, _minScale));
        }
        void ResizeImage(bool center)
        {
            // Does nothing until a bitmap and a nonzero scale exist.
            if (_coercedScale != 0 && _bitmap != null)
            {
                // Resize bitmap
                canvas.Width = Math.Round(_bitmap.PixelWidth * _coercedScale);
                canvas.Height = Math.Round(_bitmap.PixelHeight * _coercedScale);
                xform.ScaleX = xform.ScaleY = _coercedScale;

                // Get the secondary scaling factor on the bitmap
                double width = canvas.Width;
                double height = canvas.Height;

                // Set a new content boundary
                this.viewport.Bounds = new Rect(0, 0, width, height);

                // Center image or keep it pinned to screen viewport
                if (center)
                {
                    // Center viewport
                    viewport.SetViewportOrigin(new Point(Math.Round((width - viewport.ActualWidth) / 2),
                                                         Math.Round((height - viewport.ActualHeight) / 2)));
                }
                else
                {
                    // Locate the image midpoint on the screen
                    Point pointOnImage = new Point(width * _relativeMidpoint.X, height * _relativeMidpoint.Y);
                    // Places the viewport so the pinched image point stays under the fingers; e.g.
                    // relative (0.5, 0.5) on a 1000x600 canvas with screen midpoint (240, 400)
                    // gives an origin of (260, -100).
                    Point pointOnScreen = new Point(pointOnImage.X - _screenMidpoint.X, pointOnImage.Y - _screenMidpoint.Y);
                    viewport.SetViewportOrigin(pointOnScreen);
                }
            }
        }

        /// <summary>
        /// Reacts only to size changes, not scrolling; it recomputes the fit scale and resizes
        /// around the last pinch midpoints instead of recentering.
        /// </summary>
        private void viewport_ViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // Handle viewport changes due to layout resizing
            Size viewportSize = new Size(viewport.Viewport.Width, viewport.Viewport.Height);

            // new size --> recalculate _coercedScale, rezise
            if (viewportSize != _viewportSize)
            {
                _viewportSize = viewportSize;
                CoerceScale(true);
                ResizeImage(false);
            }
        }

        private void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            _pinching = false;
            // Save initial scale
            _originalScale = _scale;
        }

        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // If pinching...
            if (e.PinchManipulation != null)
            {
                // Marking the event handled keeps the viewport from also panning during a pinch.
                e.Handled = true;

                // First pinch delta?
                if (!_pinching)
                {
                    _pinching = true;

                    // Find relative midpoint in the image
                    Point pt = e.PinchManipulation.Original.Center;
                    // E.g. a center of (300, 150) on an image that is 600x300 gives (0.5, 0.5).
                    _relativeMidpoint = new Point(pt.X / fullImage.ActualWidth, pt.Y / fullImage.ActualHeight);

                    // Find _screenMidpoint in viewport
                    GeneralTransform xfrm = fullImage.TransformToVisual(viewport);
                    _screenMidpoint = xfrm.Transform(pt);
                }

                // Coerce new scale into bounds
                _scale = _originalScale * e.PinchManipulation.CumulativeScale;
                CoerceScale(false);

                // resize image
                ResizeImage(false);
            }

            // else if (not anymore) pinching...
            else if (_pinching)
            {
                // When a pinch turns into a one-finger drag, the clamped scale becomes the new
                // baseline so a later pinch continues from it.
                _pinching = false;
                _originalScale = _scale = _coercedScale;
            }
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            _pinching = false;
            // Stores the clamped value, so the next gesture starts from a scale within bounds.
            _scale = _coercedScale;
        }

        #endregion
    }
}
