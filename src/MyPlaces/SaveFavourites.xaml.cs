/*
 * Lets the user create a new saved place or edit an existing one, attaching categories, Flickr
 * images, camera photos and recorded sound notes, then writes the whole list of places to
 * "favouriteItems.json" in isolated storage. OnNavigatedTo picks the mode from the "edit" query
 * value: a new place takes its coordinates from the query string, and an edit loads one stored
 * entry by its "id" index. Media lives in parallel field lists, one set for new places and a
 * "temp" set for edits, and the page also reads and clears static state on Photos and RecordAudio
 * that those pages fill while the user visits them. SaveButton_Click reloads the stored list,
 * SaveFavouriteObject adds or replaces the entry and rewrites the file, and OnBackKeyPress clears
 * the collected state when the user leaves without saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using MyPlaces.Resources;
using Newtonsoft.Json;

namespace MyPlaces
{
    public partial class SaveFavourites : PhoneApplicationPage
    {
        /// <summary>
        /// Coordinates of the place, parsed from the query string for a new place or from the
        /// stored "lat &amp; lon" text when editing; AddFlickrPhotos_Tap passes them on to the
        /// Photos page.
        /// </summary>
        private double _latitude, _longitude;
        /// <summary>
        /// True when the page was opened with edit other than "no"; every handler uses it to choose
        /// between the new-place lists and the temp lists.
        /// </summary>
        private bool editationMode;
        /// <summary>
        /// Position of the edited entry in the stored JSON list; SaveFavouriteObject removes the
        /// entry at this position before appending the updated one.
        /// </summary>
        private int _index;
        /// <summary>
        /// Index of the sound note last tapped, used to find its list item container so its
        /// play/stop icon can be swapped.
        /// </summary>
        private int _indexImage;

        /// <summary>
        /// Container and icon of the sound note last started; AudioPlayer_MediaEnded resets this
        /// icon, so it must be set by SoundNotes_SelectionChanged before playback ends.
        /// </summary>
        private ListBoxItem lib;
        private Image img;
        /// <summary>
        /// Localized category names shown in the multi-select list; the selected strings themselves
        /// are what gets stored in FavouriteItem.Categories.
        /// </summary>
        string[] Categories = new string[]
        {
            AppResources.Category1,
            AppResources.Category2,
            AppResources.Category3,
            AppResources.Category4,
            AppResources.Category5,
            AppResources.Category6,
            AppResources.Category7,
            AppResources.Category8,
            AppResources.Category9,
            AppResources.Category10,
            AppResources.Category11,
            AppResources.Category12,
            AppResources.Category13
        };

        /// <summary>
        /// Flickr images of the entry being edited; in new-place mode the static Photos.flickrList
        /// is used instead.
        /// </summary>
        private List<FlickrImage> tempList = new List<FlickrImage>();
        private List<String> selectedCategories = new List<string>();
        /// <summary>
        /// Sound notes recorded for a new place; tempSoundNotes holds the notes of an edited place,
        /// starting with its stored ones.
        /// </summary>
        private List<SoundData> soundNotes = new List<SoundData>();
        private List<SoundData> tempSoundNotes = new List<SoundData>();

        /// <summary>
        /// Bitmaps decoded from the Flickr image files, bound to SelectedFlickrImages;
        /// SetDataContext rebuilds it, and Image_Hold relies on its positions matching the source
        /// list.
        /// </summary>
        private List<BitmapImage> bImgs = new List<BitmapImage>();

        /// <summary>
        /// File names of camera photos for an edited place, kept index-aligned with
        /// tempCameraPhotosList; photoNames and CameraPhotosList form the same pair for a new
        /// place.
        /// </summary>
        List<string> tempNames = new List<string>();
        List<string> photoNames = new List<string>();
        List<BitmapImage> tempCameraPhotosList = new List<BitmapImage>();
        List<BitmapImage> CameraPhotosList = new List<BitmapImage>();

        /// <summary>
        /// Whole list of stored places, read from the JSON file just before saving and written back
        /// in full.
        /// </summary>
        List<FavouriteItem> favouriteItems = new List<FavouriteItem>();
        private FavouriteItem item = new FavouriteItem();

        /// <summary>
        /// Set once the edited entry's Flickr images, camera photos and sound notes have been
        /// copied into the temp lists, so later visits to this page instance, such as returning
        /// from Photos or RecordAudio, keep the user's changes instead of reloading them.
        /// </summary>
        private bool loadedPhotos = false;
        private bool loadedFlickr = false;
        private bool loadedSounds = false;

        private CameraCaptureTask cameraCaptureTask;
        /// <summary>
        /// Stream of the sound note currently handed to AudioPlayer; kept in a field so it can be
        /// disposed when another note starts or a note is deleted.
        /// </summary>
        private IsolatedStorageFileStream soundStream;

        /// <summary>
        /// Binds the category list and hooks the camera task's Completed event once, so every
        /// capture started by AddCameraPhotos_Tap lands in cameraCaptureTask_Completed.
        /// </summary>
        public SaveFavourites()
        {
            InitializeComponent();
            categoryList.ItemsSource = Categories;
            categoryList.SummaryForSelectedItemsDelegate += SummarizeItems;

            cameraCaptureTask = new CameraCaptureTask();
            cameraCaptureTask.Completed += new System.EventHandler<PhotoResult>(cameraCaptureTask_Completed);
        }

        /// <summary>
        /// Builds the text shown for the category picker: the selected names joined by ", ", e.g.
        /// ["A", "B", "C"] gives "A, B, C" since the separator is skipped after the last item. It
        /// also sets the text colour, black for a selection and gray for the placeholder prompt
        /// returned when nothing (or null) is selected.
        /// </summary>
        private string SummarizeItems(IList items)
        {
            if (items != null && items.Count > 0)
            {
                var res = "";
                for (int x = 0; x < items.Count; x++)
                {
                    res += (string)items[x];

                    if (x != items.Count - 1)
                        res += ", ";
                }
                categoryList.Foreground = new SolidColorBrush(Colors.Black);
                return res;
            }

            categoryList.Foreground = new SolidColorBrush(Colors.Gray);
            return AppResources.AddCategoryText;
        }

        /// <summary>
        /// Runs on every arrival at the page, including returns from the Photos, RecordAudio and
        /// camera pages, so each branch must merge newly collected data with what the page instance
        /// already holds rather than start over.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // The "edit" query value must be present; only the exact value "no" means a new place,
            // any other value opens an existing entry.
            if (NavigationContext.QueryString["edit"] == "no")
            {
                editationMode = false;

                _latitude = Convert.ToDouble(NavigationContext.QueryString["latitude"]);
                _longitude = Convert.ToDouble(NavigationContext.QueryString["longitude"]);

                // Stored as "lat & lon"; the edit branch later splits this exact " & " layout back
                // into two numbers.
                coordinatesText.Text = String.Format("{0} & {1}", _latitude.ToString(), _longitude.ToString());
                coordinatesText.IsReadOnly = true;

                SelectedFlickrImages.DataContext = null;
                // Camera photos taken for a new place stay in CameraPhotosList across navigation,
                // so the binding is only cleared while there are none.
                if (CameraPhotosList.Count == 0)
                {
                    CameraImages.DataContext = null;
                }

                try
                {
                    AudioPlayer.AutoPlay = false;

                    // A recording made on the RecordAudio page is left in RecordAudio.soundNote.
                    // Once that field has been set to null below, this access throws and the empty
                    // catch leaves the sound list as it was.
                    if (RecordAudio.soundNote.FilePath == null && RecordAudio.soundNote.Title == null)
                    {
                        SoundNotes.DataContext = null;
                        SoundNotes.Visibility = System.Windows.Visibility.Collapsed;
                        AddSoundNote.Text = AppResources.AddSoundNoteText;
                    }
                    else
                    {
                        SoundNotes.DataContext = null;
                        var x = new SoundData();
                        x.Title = RecordAudio.soundNote.Title;
                        x.FilePath = RecordAudio.soundNote.FilePath;
                        // Appends the fresh recording to the new-place notes, then nulls the
                        // shared field so the same recording is not added again on the next visit.
                        soundNotes.Add(x);
                        RecordAudio.soundNote = null;
                        SoundNotes.DataContext = soundNotes;
                        SoundNotes.Visibility = System.Windows.Visibility.Visible;
                        AddSoundNote.Text = AppResources.AddAnotherSoundNote;
                    }
                }
                catch
                {
                }

                if (!editationMode)
                {
                    try
                    {
                        // Photos.flickrList holds the images chosen on the Photos page; if it is
                        // null the access throws and the empty catch leaves the Flickr area
                        // unchanged.
                        if (Photos.flickrList.Count > 0)
                        {
                            AddFlickrPhotos.Text = AppResources.ChangeFlickrPhotosText;
                            SelectedFlickrImages.Visibility = System.Windows.Visibility.Visible;
                            SetDataContext(Photos.flickrList);
                        }
                        else
                        {
                            AddFlickrPhotos.Text = AppResources.AddFlickrPhotosText;
                            SelectedFlickrImages.Visibility = System.Windows.Visibility.Collapsed;
                            SelectedFlickrImages.DataContext = null;
                        }
                    }
                    catch
                    {
                    }
                }

            }
            else
            {
                editationMode = true;
                // Index of the entry to edit; Convert.ToInt16 limits it to the Int16 range and
                // throws on non-numeric text.
                _index = Convert.ToInt16(NavigationContext.QueryString["id"]);

                var res = new List<FavouriteItem>();
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                try
                {
                    // The file is read with BinaryReader.ReadString, which expects the
                    // length-prefixed string that BinaryWriter.Write(string) produces in
                    // SaveFavouriteObject; both sides must change together.
                    using (IsolatedStorageFileStream _stream = isoStore.OpenFile("favouriteItems.json", FileMode.Open))
                    {
                        BinaryReader _reader = new BinaryReader(_stream);
                        var _content = _reader.ReadString();

                        res = JsonConvert.DeserializeObject<List<FavouriteItem>>(_content);

                    }
                }
                finally
                {
                    if (isoStore != null)
                        isoStore.Dispose();
                }

                // Throws if the id is outside the stored list; there is no catch around this step.
                item = res[_index];

                pageTitle.Text = "edit place";
                PlaceName.Text = item.Name;
                PlaceDescription.Text = item.Description;
                coordinatesText.Text = item.Coordinates;
                coordinatesText.IsReadOnly = true;
                // Splits the "lat & lon" text, e.g. "50.1 & 14.4": the part before " &" gives
                // "50.1", and the part starting two characters after "& " gives "14.4".
                _latitude = Convert.ToDouble(item.Coordinates.Substring(0, item.Coordinates.IndexOf(" &")));
                _longitude = Convert.ToDouble(item.Coordinates.Substring(item.Coordinates.IndexOf("& ") + 2));

                // On a back navigation the category list keeps the selection the user made before
                // leaving, so it is only reset to the stored categories on a fresh arrival.
                if (e.NavigationMode != NavigationMode.Back)
                {
                    categoryList.ItemsSource = Categories;
                    categoryList.SelectedItems = item.Categories;
                }

                try
                {
                    // The first visit copies the stored Flickr images; later visits take the
                    // Photos page's selection only when it holds any, otherwise tempList stays as
                    // it is.
                    if (!loadedFlickr)
                    {
                        tempList.Clear();
                        foreach (var x in item.FlickrImageList)
                        {
                            tempList.Add(x);
                        }

                        SelectedFlickrImages.DataContext = null;
                        SetDataContext(tempList);
                        loadedFlickr = true;
                    }
                    else
                    {
                        if (Photos.flickrList.Count > 0)
                        {
                            tempList.Clear();
                            foreach (var x in Photos.flickrList)
                            {
                                tempList.Add(x);
                            }

                            SelectedFlickrImages.DataContext = null;
                            SetDataContext(tempList);
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    if (!loadedPhotos)
                    {
                        // Decodes each stored camera photo file into a bitmap and records its name
                        // at the same index in tempNames, so CameraImage_Hold can delete the file
                        // and both list entries by one index. The load runs only while the temp
                        // list is empty and the entry has photos.
                        if (tempCameraPhotosList.Count == 0 && item.CameraPhotosList.Count > 0)
                        {
                            isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                            try
                            {
                                foreach (var x in item.CameraPhotosList)
                                {
                                    // Opens each photo by the stored file name; a missing file
                                    // throws, and the outer empty catch then skips the rest of the
                                    // photo loading.
                                    var isf = isoStore.OpenFile(x, FileMode.Open, FileAccess.Read);
                                    try
                                    {
                                        var bImg = new BitmapImage();
                                        bImg.SetSource(isf);
                                        tempCameraPhotosList.Add(bImg);
                                    }
                                    finally
                                    {
                                        if (isf != null)
                                            isf.Dispose();
                                    }

                                    tempNames.Add(x);
                                }
                            }
                            finally
                            {
                                if (isoStore != null)
                                    isoStore.Dispose();
                            }

                            CameraImages.DataContext = null;
                            CameraImages.Visibility = System.Windows.Visibility.Visible;
                            CameraImages.DataContext = tempCameraPhotosList;
                            AddCameraPhotos.Text = AppResources.AnotherCameraPhoto;

                            loadedPhotos = true;
                        }
                        else
                        {
                            // When nothing needs loading, the already collected photos (possibly
                            // none) are rebound.
                            CameraImages.DataContext = tempCameraPhotosList;
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    AudioPlayer.AutoPlay = false;
                    // The first visit copies the stored sound notes into new SoundData objects;
                    // later visits only add a recording just made on the RecordAudio page.
                    if (!loadedSounds)
                    {
                        isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                        try
                        {
                            foreach (var x in item.SoundNotesList)
                            {
                                var soundNote = new SoundData();
                                soundNote.Title = x.Title;
                                soundNote.FilePath = x.FilePath;

                                tempSoundNotes.Add(soundNote);
                            }
                        }
                        finally
                        {
                            if (isoStore != null)
                            {
                                isoStore.Dispose();
                            }
                        }

                        loadedSounds = true;

                        SoundNotes.DataContext = null;
                        // If the entry has no notes, the list stays unbound and keeps its current
                        // visibility and caption.
                        if (tempSoundNotes.Count > 0)
                        {
                            SoundNotes.DataContext = tempSoundNotes;
                            SoundNotes.Visibility = System.Windows.Visibility.Visible;
                            AddSoundNote.Text = AppResources.AddAnotherSoundNote;
                        }
                    }
                    else
                    {
                        // Requires both Title and FilePath; after a recording has been taken the
                        // field is null, so this access throws into the empty catch and the
                        // rebinding below is skipped.
                        if (RecordAudio.soundNote.Title != null && RecordAudio.soundNote.FilePath != null)
                        {
                            var soundNote = new SoundData();
                            soundNote.Title = RecordAudio.soundNote.Title;
                            soundNote.FilePath = RecordAudio.soundNote.FilePath;
                            tempSoundNotes.Add(soundNote);
                            RecordAudio.soundNote = null;
                        }

                        if (tempSoundNotes.Count > 0)
                        {
                            SoundNotes.DataContext = null;
                            SoundNotes.DataContext = tempSoundNotes;
                            SoundNotes.Visibility = System.Windows.Visibility.Visible;
                            AddSoundNote.Text = AppResources.AddAnotherSoundNote;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Decodes the image files for a Flickr list into bImgs and binds them to
        /// SelectedFlickrImages. The list is rebuilt when bImgs is empty or the given list has
        /// items; only when bImgs already holds images and the new list is empty are the existing
        /// bitmaps rebound unchanged.
        /// </summary>
        private void SetDataContext(List<FlickrImage> list)
        {
            if (bImgs.Count == 0 || list.Count != 0)
            {
                bImgs.Clear();
                // Each image's Image320 value is turned into a string, its first 20 characters are
                // removed, and the rest is used as a file path in isolated storage; images whose
                // file does not exist are skipped, so bImgs can hold fewer entries than the list.
                using (var myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    foreach (FlickrImage x in list)
                    {
                        if (myIsolatedStorage.FileExists(Convert.ToString(x.Image320).Remove(0, 20)))
                        {
                            var df = myIsolatedStorage.OpenFile(
                                Convert.ToString(x.Image320).Remove(0, 20), FileMode.Open, FileAccess.Read);
                            try
                            {
                                var bi = new BitmapImage();
                                bi.SetSource(df);
                                bImgs.Add(bi);
                            }
                            finally
                            {
                                if (df != null)
                                    df.Dispose();
                            }
                        }
                    }

                    SelectedFlickrImages.DataContext = bImgs;
                }
            }
            else
            {
                SelectedFlickrImages.DataContext = bImgs;
            }

            // The caption switches between the "add" and "change" texts depending on whether any
            // bitmap was decoded.
            if (bImgs.Count > 0)
            {
                AddFlickrPhotos.Text = AppResources.ChangeFlickrPhotosText;
                SelectedFlickrImages.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                AddFlickrPhotos.Text = AppResources.AddFlickrPhotosText;
                SelectedFlickrImages.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Reloads the stored list right before saving so the write includes every place in the
        /// file. For a new place a missing file is allowed and favouriteItems keeps its current
        /// contents; in edit mode the file must exist or OpenFile throws.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            using (var isolationContainer = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (editationMode == false)
                {
                    if (isolationContainer.FileExists("favouriteItems.json"))
                    {
                        using (IsolatedStorageFileStream _stream = isolationContainer.OpenFile("favouriteItems.json", FileMode.Open))
                        {
                            BinaryReader _reader = new BinaryReader(_stream);
                            var _content = _reader.ReadString();

                            favouriteItems = JsonConvert.DeserializeObject<List<FavouriteItem>>(_content);
                        }
                    }

                    SaveFavouriteObject();
                }
                else
                {
                    using (IsolatedStorageFileStream _stream = isolationContainer.OpenFile("favouriteItems.json", FileMode.Open))
                    {
                        BinaryReader _reader = new BinaryReader(_stream);
                        var _content = _reader.ReadString();

                        favouriteItems = JsonConvert.DeserializeObject<List<FavouriteItem>>(_content);
                    }

                    SaveFavouriteObject();
                }
            }
        }

        /// <summary>
        /// Validates, assembles and writes the place. Both name and description must be non-empty,
        /// otherwise only a prompt is shown. Empty media lists are replaced by null before the item
        /// is built, so the JSON holds null rather than an empty array for them.
        /// </summary>
        private void SaveFavouriteObject()
        {
            using (var isolationContainer = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (this.PlaceName.Text.Length > 0 && this.PlaceDescription.Text.Length > 0)
                {
                    try
                    {
                        // Appends the picker's selected strings; if SelectedItems is null the
                        // foreach throws and the catch stores null categories.
                        foreach (object x in categoryList.SelectedItems)
                        {
                            selectedCategories.Add((string)x);
                        }
                    }
                    catch (Exception)
                    {
                        selectedCategories = null;
                    }

                    try
                    {
                        // Each check sits in its own try because a list can already be null from
                        // an earlier save on this page instance, and reading Count would throw.
                        if (tempList.Count == 0)
                            tempList = null;
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (Photos.flickrList.Count == 0)
                            Photos.flickrList = null;
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (tempNames.Count == 0)
                            tempNames = null;
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (photoNames.Count == 0)
                            photoNames = null;
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (soundNotes.Count == 0)
                            soundNotes = null;
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (tempSoundNotes.Count == 0)
                            tempSoundNotes = null;
                    }
                    catch (Exception)
                    {
                    }

                    if (editationMode)
                    {
                        // The edited entry is removed from its old position and the rebuilt one is
                        // appended, so after saving it sits at the end of the list.
                        favouriteItems.RemoveAt(_index);

                        favouriteItems.Add(new FavouriteItem
                        {
                            Name = this.PlaceName.Text,
                            Description = this.PlaceDescription.Text,
                            Coordinates = coordinatesText.Text,
                            Categories = selectedCategories,
                            FlickrImageList = tempList,
                            CameraPhotosList = tempNames,
                            SoundNotesList = tempSoundNotes
                        });
                    }
                    else
                    {
                        // A new place uses the new-place lists and the static Photos.flickrList
                        // directly as its media.
                        favouriteItems.Add(new FavouriteItem
                        {
                            Name = this.PlaceName.Text,
                            Description = this.PlaceDescription.Text,
                            Coordinates = coordinatesText.Text,
                            Categories = selectedCategories,
                            FlickrImageList = Photos.flickrList,
                            CameraPhotosList = photoNames,
                            SoundNotesList = soundNotes
                        });
                    }

                    // FileMode.Create truncates the file, so the whole list is written back each
                    // time; the BinaryWriter writes the JSON as one length-prefixed string,
                    // matching the ReadString calls.
                    using (IsolatedStorageFileStream _stream = isolationContainer.OpenFile("favouriteItems.json", FileMode.Create))
                    {
                        var _writer = new BinaryWriter(_stream);
                        var _json = JsonConvert.SerializeObject(favouriteItems);
                        _writer.Write(_json);
                        _writer.Close();
                    }


                    MessageBox.Show(AppResources.FavouriteItemSavedText, AppResources.SettingsConfirmationTitle, MessageBoxButton.OK);

                    if (editationMode)
                    {
                        // The saved entry is now last, e.g. with five places and index 2 edited,
                        // it moves to index 4 and the detail page opens with index=4. The count is
                        // taken before favouriteItems is cleared below.
                        int item = favouriteItems.Count - 1;
                        try
                        {
                            // Clears shared and temp lists so a later visit or another page does
                            // not see this place's media; nulls from the save step are checked
                            // first.
                            if (Photos.flickrList != null)
                                Photos.flickrList.Clear();
                            favouriteItems.Clear();
                            if (tempList != null)
                                tempList.Clear();
                            if (tempNames != null)
                                tempNames.Clear();
                            if (tempSoundNotes != null)
                                tempSoundNotes.Clear();
                            // With the field set to null the following property writes throw and
                            // are swallowed by the inner catch.
                            RecordAudio.soundNote = null;
                            try
                            {
                                RecordAudio.soundNote.FilePath = null;
                                RecordAudio.soundNote.Title = null;
                            }
                            catch { }
                        }
                        catch(Exception)
                        {

                        }

                        // After an edit the app opens the detail page of the saved entry instead
                        // of going back.
                        string URL = string.Format("/FavouriteListDetail.xaml?index={0}&map=no", item);
                        NavigationService.Navigate(new Uri(URL, UriKind.Relative));
                    }
                    else
                    {
                        try
                        {
                            // Photos.flickrList or photoNames may already be null from the save
                            // step; the first null throws and the catch skips the remaining
                            // clears.
                            Photos.flickrList.Clear();
                            favouriteItems.Clear();
                            photoNames.Clear();
                            soundNotes.Clear();
                            RecordAudio.soundNote = null;
                        }
                        catch
                        {
                        }

                        try
                        {
                            RecordAudio.soundNote.FilePath = null;
                            RecordAudio.soundNote.Title = null;
                        }
                        catch { }

                        // After a new place is saved the user returns to the previous page if
                        // there is one.
                        if (NavigationService.CanGoBack)
                        {
                            NavigationService.GoBack();
                        }
                    }
                }
                else
                {
                    MessageBox.Show(AppResources.FavouriteItemFillText);
                }
            }
        }

        /// <summary>
        /// Removes one Flickr image after confirmation. The index is found from the tapped image's
        /// bitmap within the bound list and then used on the source list, so it relies on the
        /// bitmaps and source images having the same positions.
        /// </summary>
        private void Image_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var container = (sender as Image).DataContext;
            var item = SelectedFlickrImages.Items.IndexOf(container);

            MessageBoxResult res = MessageBox.Show(AppResources.DeleteFlickrPhotoText, AppResources.DeleteFlickrPhotoTitle, MessageBoxButton.OKCancel);
            if (res == MessageBoxResult.OK)
            {
                SelectedFlickrImages.DataContext = null;
                if (!editationMode)
                {
                    // In new-place mode the static Photos.flickrList is edited, so the Photos page
                    // sees the removal too.
                    Photos.flickrList.RemoveAt(item);
                    SetDataContext(Photos.flickrList);
                    SelectedFlickrImages.Visibility = System.Windows.Visibility.Visible;
                    if (Photos.flickrList.Count() == 0)
                    {
                        AddFlickrPhotos.Text = AppResources.AddFlickrPhotosText;
                        SelectedFlickrImages.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    tempList.RemoveAt(item);
                    SetDataContext(tempList);
                    SelectedFlickrImages.Visibility = System.Windows.Visibility.Visible;
                    if (tempList.Count() == 0)
                    {
                        AddFlickrPhotos.Text = AppResources.AddFlickrPhotosText;
                        SelectedFlickrImages.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the Photos page at the place's coordinates; favourite=yes is passed so that page
        /// knows it was opened from here.
        /// </summary>
        private void AddFlickrPhotos_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            string URL = string.Format("/Photos.xaml?latitude={0}&longitude={1}&favourite=yes", _latitude, _longitude);
            NavigationService.Navigate(new Uri(URL, UriKind.Relative));
        }

        /// <summary>
        /// The result arrives in cameraCaptureTask_Completed, hooked in the constructor.
        /// </summary>
        private void AddCameraPhotos_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            cameraCaptureTask.Show();
        }

        /// <summary>
        /// Only an OK result is handled; a cancelled capture changes nothing. The bitmap for the
        /// list is decoded first, then the same stream is saved to isolated storage, adding to the
        /// new-place or edit lists according to the mode.
        /// </summary>
        void cameraCaptureTask_Completed(object sender, Microsoft.Phone.Tasks.PhotoResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                if (!editationMode)
                {
                    AddCameraPhotos.Text = AppResources.AnotherCameraPhoto;
                    var bi1 = new BitmapImage();
                    bi1.SetSource(e.ChosenPhoto);
                    CameraPhotosList.Add(bi1);

                    CameraImages.DataContext = null;
                    CameraImages.Visibility = System.Windows.Visibility.Visible;
                    CameraImages.DataContext = CameraPhotosList;

                    SavePhoto(e.ChosenPhoto, e.OriginalFileName);
                }
                else
                {
                    AddCameraPhotos.Text = AppResources.AnotherCameraPhoto;
                    var bi1 = new BitmapImage();
                    bi1.SetSource(e.ChosenPhoto);
                    tempCameraPhotosList.Add(bi1);

                    CameraImages.DataContext = null;
                    CameraImages.Visibility = System.Windows.Visibility.Visible;
                    CameraImages.DataContext = tempCameraPhotosList;

                    SavePhoto(e.ChosenPhoto, e.OriginalFileName);
                }
            }
        }

        /// <summary>
        /// Saves the captured photo under a name built from the current time, e.g. day 5, month 3,
        /// 14:07:09 gives "5_3_&lt;year&gt;_14_7_9.jpg", since no field is zero-padded. The name is
        /// added to photoNames or tempNames, keeping it at the same index as the bitmap added just
        /// before.
        /// </summary>
        private void SavePhoto(Stream image, String filename)
        {
            DateTime photo = DateTime.Now;
            var name = String.Format("{0}_{1}_{2}_{3}_{4}_{5}.jpg", photo.Day, photo.Month, photo.Year, photo.Hour, photo.Minute, photo.Second);
            using (var iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var stream = iso.CreateFile(name))
                {
                    var bitmap = new BitmapImage();
                    // The stream was already read to decode the preview bitmap, so it is rewound
                    // before being decoded again.
                    image.Seek(0, SeekOrigin.Begin);
                    bitmap.SetSource(image);
                    WriteableBitmap wb = new WriteableBitmap(bitmap);
                    // Re-encodes the bitmap as JPEG at its full pixel size, with orientation 0 and
                    // quality 100.
                    wb.SaveJpeg(stream, wb.PixelWidth, wb.PixelHeight, 0, 100);
                    stream.Close();
                }
            }

            if (!editationMode)
            {
                photoNames.Add(name);
            }
            else
            {
                tempNames.Add(name);
            }
        }

        /// <summary>
        /// Deletes a camera photo after confirmation: the file is removed by the name at the tapped
        /// index, then the bitmap and the name are removed from their parallel lists at that same
        /// index. The confirmation reuses the Flickr delete texts.
        /// </summary>
        private void CameraImage_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var container = (sender as Image).DataContext;
            var item = CameraImages.Items.IndexOf(container);

            MessageBoxResult res = MessageBox.Show(AppResources.DeleteFlickrPhotoText, AppResources.DeleteFlickrPhotoTitle, MessageBoxButton.OKCancel);
            if (res == MessageBoxResult.OK)
            {
                CameraImages.DataContext = null;
                if (!editationMode)
                {
                    using (var myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        myIsolatedStorage.DeleteFile(photoNames[item]);
                    }

                    CameraPhotosList.RemoveAt(item);
                    photoNames.RemoveAt(item);
                    CameraImages.Visibility = System.Windows.Visibility.Visible;
                    CameraImages.DataContext = CameraPhotosList;

                    // When the last photo is gone the list is hidden and the caption returns to
                    // the "add" text.
                    if (CameraPhotosList.Count() == 0)
                    {
                        AddCameraPhotos.Text = AppResources.AddCameraPhotosText;
                        CameraImages.Visibility = System.Windows.Visibility.Collapsed;
                        CameraImages.DataContext = null;
                    }
                }
                else
                {
                    using (var myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        myIsolatedStorage.DeleteFile(tempNames[item]);
                    }

                    tempCameraPhotosList.RemoveAt(item);
                    tempNames.RemoveAt(item);
                    CameraImages.Visibility = System.Windows.Visibility.Visible;
                    CameraImages.DataContext = tempCameraPhotosList;

                    if (tempCameraPhotosList.Count() == 0)
                    {
                        AddCameraPhotos.Text = AppResources.AddCameraPhotosText;
                        CameraImages.Visibility = System.Windows.Visibility.Collapsed;
                        CameraImages.DataContext = null;
                    }
                }
            }
        }

        /// <summary>
        /// The recording comes back through RecordAudio.soundNote, which OnNavigatedTo picks up
        /// when the user returns.
        /// </summary>
        private void AddSoundNote_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/RecordAudio.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Tapping a note toggles playback: if the player is playing it stops, rebinds the list and
        /// shows the play icon, otherwise it opens the note's file, starts it and shows the stop
        /// icon. The selection is cleared afterwards so the same note can be tapped again.
        /// </summary>
        private void SoundNotes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AudioPlayer.AutoPlay = true;

            ListBox lb = sender as ListBox;
            // Clearing SelectedItem at the end raises this event again with no selection; the null
            // check ends that second call.
            if (lb == null) return;
            var selectedSound = lb.SelectedItem as SoundData;
            if (selectedSound == null) return;

            _indexImage = lb.SelectedIndex;
            lib = (ListBoxItem)SoundNotes.ItemContainerGenerator.ContainerFromIndex(_indexImage);
            // Finds the first Image inside the tapped item's container; that Image is the
            // play/stop icon swapped below and on MediaEnded.
            img = FindFirstElementInVisualTree<Image>(lib);

            if (AudioPlayer.CurrentState == System.Windows.Media.MediaElementState.Playing)
            {
                AudioPlayer.Stop();

                if (!editationMode)
                {
                    // Rebinding recreates the item templates, so any other note's icon shown as
                    // stop goes back to its template's initial state.
                    SoundNotes.DataContext = null;
                    SoundNotes.DataContext = soundNotes;
                }
                else
                {
                    SoundNotes.DataContext = null;
                    SoundNotes.DataContext = tempSoundNotes;
                }

                img.Source = (ImageSource)new ImageSourceConverter().ConvertFromString("/Assets/icons/appbar.playL.png");
            }
            else
            {
                using (var myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The previous note's stream is closed before a new one is opened, so only one
                    // sound file is held open at a time.
                    if (soundStream != null)
                        soundStream.Dispose();
                    // AutoPlay was set true above, so setting the source starts playback.
                    soundStream = myIsolatedStorage.OpenFile(selectedSound.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    AudioPlayer.SetSource(soundStream);
                }
                img.Source = (ImageSource)new ImageSourceConverter().ConvertFromString("/Assets/icons/appbar.stopL.png");
                lb.SelectedItem = null;
            }
        }

        /// <summary>
        /// Deletes a sound note after confirmation. The player source is cleared and the open
        /// stream disposed before the file is deleted, since the note being deleted may be the one
        /// that is open; then the note is removed from the list for the current mode.
        /// </summary>
        private void Play_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            try
            {
                var container = (sender as Image).DataContext;
                var item = SoundNotes.Items.IndexOf(container);
                MessageBoxResult res = MessageBox.Show(AppResources.DeleteSoundText, AppResources.DeleteSoundTitleText, MessageBoxButton.OKCancel);
                if (res == MessageBoxResult.OK)
                {
                    AudioPlayer.Source = null;
                    if (soundStream != null)
                        soundStream.Dispose();

                    SoundNotes.DataContext = null;
                    if (!editationMode)
                    {
                        using (var myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            myIsolatedStorage.DeleteFile(soundNotes[item].FilePath);
                        }

                        soundNotes.RemoveAt(item);

                        SoundNotes.Visibility = System.Windows.Visibility.Visible;
                        SoundNotes.DataContext = soundNotes;

                        // When no notes remain the list is hidden and the caption returns to the
                        // "add" text.
                        if (soundNotes.Count() == 0)
                        {
                            AddSoundNote.Text = AppResources.AddSoundNoteText;
                            SoundNotes.Visibility = System.Windows.Visibility.Collapsed;
                            SoundNotes.DataContext = null;
                        }
                    }
                    else
                    {
                        using (var myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            myIsolatedStorage.DeleteFile(tempSoundNotes[item].FilePath);
                        }

                        tempSoundNotes.RemoveAt(item);

                        SoundNotes.Visibility = System.Windows.Visibility.Visible;
                        SoundNotes.DataContext = tempSoundNotes;

                        if (tempSoundNotes.Count() == 0)
                        {
                            AddSoundNote.Text = AppResources.AddSoundNoteText;
                            SoundNotes.Visibility = System.Windows.Visibility.Collapsed;
                            SoundNotes.DataContext = null;
                        }
                    }
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Resets the icon of the note started last to the play icon; img is set in
        /// SoundNotes_SelectionChanged.
        /// </summary>
        private void AudioPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            img.Source = (ImageSource)new ImageSourceConverter().ConvertFromString("/Assets/icons/appbar.playL.png");
        }

        /// <summary>
        /// Leaving with the back key clears the collected media and the shared Photos and
        /// RecordAudio state so the next visit starts empty; each clear that can meet a null list
        /// or field has its own try.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);

            tempList.Clear();
            tempCameraPhotosList.Clear();
            CameraPhotosList.Clear();
            try
            {
                soundNotes.Clear();
            }
            catch { }
            try
            {
                tempSoundNotes.Clear();
            }
            catch { }
            try
            {
                Photos.flickrList.Clear();
            }
            catch { }
            try
            {
                RecordAudio.soundNote.FilePath = null;
                RecordAudio.soundNote.Title = null;
            }
            catch { }
        }

        /// <summary>
        /// Depth-first search of the visual tree: each child is checked for type T before its own
        /// children are searched, and the first match found is returned, or null when the subtree
        /// has no element of type T.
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

                // Searching the child's subtree before moving to the next sibling makes the result
                // the first match in document order.
                var result = FindFirstElementInVisualTree<T>(child);
                if (result != null)
                    return result;
            }
            return null;
        }
    }
}
