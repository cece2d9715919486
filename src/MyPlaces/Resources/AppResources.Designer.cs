namespace MyPlaces.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MyPlaces.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AboutItemText {
            get {
                return ResourceManager.GetString("AboutItemText", resourceCulture);
            }
        }
        
        public static string aboutPart1Text {
            get {
                return ResourceManager.GetString("aboutPart1Text", resourceCulture);
            }
        }
        
        public static string aboutPart2Text {
            get {
                return ResourceManager.GetString("aboutPart2Text", resourceCulture);
            }
        }
        
        public static string aboutPart3Text {
            get {
                return ResourceManager.GetString("aboutPart3Text", resourceCulture);
            }
        }
        
        public static string aboutPart4Text {
            get {
                return ResourceManager.GetString("aboutPart4Text", resourceCulture);
            }
        }
        
        public static string AddAnotherSoundNote {
            get {
                return ResourceManager.GetString("AddAnotherSoundNote", resourceCulture);
            }
        }
        
        public static string AddCameraPhotosText {
            get {
                return ResourceManager.GetString("AddCameraPhotosText", resourceCulture);
            }
        }
        
        public static string AddCategoryText {
            get {
                return ResourceManager.GetString("AddCategoryText", resourceCulture);
            }
        }
        
        public static string AddDescriptionText {
            get {
                return ResourceManager.GetString("AddDescriptionText", resourceCulture);
            }
        }
        
        public static string AddFlickrPhotosText {
            get {
                return ResourceManager.GetString("AddFlickrPhotosText", resourceCulture);
            }
        }
        
        public static string AddNameText {
            get {
                return ResourceManager.GetString("AddNameText", resourceCulture);
            }
        }
        
        public static string AddSoundNoteText {
            get {
                return ResourceManager.GetString("AddSoundNoteText", resourceCulture);
            }
        }
        
        public static string AnotherCameraPhoto {
            get {
                return ResourceManager.GetString("AnotherCameraPhoto", resourceCulture);
            }
        }
        
        public static string AppBarButtonText {
            get {
                return ResourceManager.GetString("AppBarButtonText", resourceCulture);
            }
        }
        
        public static string AppBarMenuItemText {
            get {
                return ResourceManager.GetString("AppBarMenuItemText", resourceCulture);
            }
        }
        
        public static string ApplicationTitle {
            get {
                return ResourceManager.GetString("ApplicationTitle", resourceCulture);
            }
        }
        
        public static string Category1 {
            get {
                return ResourceManager.GetString("Category1", resourceCulture);
            }
        }
        
        public static string Category10 {
            get {
                return ResourceManager.GetString("Category10", resourceCulture);
            }
        }
        
        public static string Category11 {
            get {
                return ResourceManager.GetString("Category11", resourceCulture);
            }
        }
        
        public static string Category12 {
            get {
                return ResourceManager.GetString("Category12", resourceCulture);
            }
        }
        
        public static string Category13 {
            get {
                return ResourceManager.GetString("Category13", resourceCulture);
            }
        }
        
        public static string Category2 {
            get {
                return ResourceManager.GetString("Category2", resourceCulture);
            }
        }
        
        public static string Category3 {
            get {
                return ResourceManager.GetString("Category3", resourceCulture);
            }
        }
        
        public static string Category4 {
            get {
                return ResourceManager.GetString("Category4", resourceCulture);
            }
        }
        
        public static string Category5 {
            get {
                return ResourceManager.GetString("Category5", resourceCulture);
            }
        }
        
        public static string Category6 {
            get {
                return ResourceManager.GetString("Category6", resourceCulture);
            }
        }
        
        public static string Category7 {
            get {
                return ResourceManager.GetString("Category7", resourceCulture);
            }
        }
        
        public static string Category8 {
            get {
                return ResourceManager.GetString("Category8", resourceCulture);
            }
        }
        
        public static string Category9 {
            get {
                return ResourceManager.GetString("Category9", resourceCulture);
            }
        }
        
        public static string ChangeFlickrPhotosText {
            get {
                return ResourceManager.GetString("ChangeFlickrPhotosText", resourceCulture);
            }
        }
        
        public static string ChooseCategoryText {
            get {
                return ResourceManager.GetString("ChooseCategoryText", resourceCulture);
            }
        }
        
        public static string DeleteButtonText {
            get {
                return ResourceManager.GetString("DeleteButtonText", resourceCulture);
            }
        }
        
        public static string DeleteFavouriteItemText {
            get {
                return ResourceManager.GetString("DeleteFavouriteItemText", resourceCulture);
            }
        }
        
        public static string DeleteFlickrPhotoText {
            get {
                return ResourceManager.GetString("DeleteFlickrPhotoText", resourceCulture);
            }
        }
        
        public static string DeleteFlickrPhotoTitle {
            get {
                return ResourceManager.GetString("DeleteFlickrPhotoTitle", resourceCulture);
            }
        }
        
        public static string DeleteSoundText {
            get {
                return ResourceManager.GetString("DeleteSoundText", resourceCulture);
            }
        }
        
        public static string DeleteSoundTitleText {
            get {
                return ResourceManager.GetString("DeleteSoundTitleText", resourceCulture);
            }
        }
        
        public static string DynamicTrackingDistanceText {
            get {
                return ResourceManager.GetString("DynamicTrackingDistanceText", resourceCulture);
            }
        }
        
        public static string DynamicTrackingText {
            get {
                return ResourceManager.GetString("DynamicTrackingText", resourceCulture);
            }
        }
        
        public static string EditButtonText {
            get {
                return ResourceManager.GetString("EditButtonText", resourceCulture);
            }
        }
        
        public static string FavouriteCategoryText {
            get {
                return ResourceManager.GetString("FavouriteCategoryText", resourceCulture);
            }
        }
        
        public static string FavouriteCoordinatesText {
            get {
                return ResourceManager.GetString("FavouriteCoordinatesText", resourceCulture);
            }
        }
        
        public static string FavouriteDescriptionText {
            get {
                return ResourceManager.GetString("FavouriteDescriptionText", resourceCulture);
            }
        }
        
        public static string FavouriteDetailCameraPhotos {
            get {
                return ResourceManager.GetString("FavouriteDetailCameraPhotos", resourceCulture);
            }
        }
        
        public static string FavouriteDetailCategory {
            get {
                return ResourceManager.GetString("FavouriteDetailCategory", resourceCulture);
            }
        }
        
        public static string FavouriteDetailCoordinates {
            get {
                return ResourceManager.GetString("FavouriteDetailCoordinates", resourceCulture);
            }
        }
        
        public static string FavouriteDetailDescription {
            get {
                return ResourceManager.GetString("FavouriteDetailDescription", resourceCulture);
            }
        }
        
        public static string FavouriteDetailFlickrPhotos {
            get {
                return ResourceManager.GetString("FavouriteDetailFlickrPhotos", resourceCulture);
            }
        }
        
        public static string FavouriteItemDeletedText {
            get {
                return ResourceManager.GetString("FavouriteItemDeletedText", resourceCulture);
            }
        }
        
        public static string FavouriteItemFillText {
            get {
                return ResourceManager.GetString("FavouriteItemFillText", resourceCulture);
            }
        }
        
        public static string FavouriteItemSavedText {
            get {
                return ResourceManager.GetString("FavouriteItemSavedText", resourceCulture);
            }
        }
        
        public static string FavouriteNameText {
            get {
                return ResourceManager.GetString("FavouriteNameText", resourceCulture);
            }
        }
        
        public static string FavouritesListTitleText {
            get {
                return ResourceManager.GetString("FavouritesListTitleText", resourceCulture);
            }
        }
        
        public static string FileNameMessageText {
            get {
                return ResourceManager.GetString("FileNameMessageText", resourceCulture);
            }
        }
        
        public static string FileNameTitleText {
            get {
                return ResourceManager.GetString("FileNameTitleText", resourceCulture);
            }
        }
        
        public static string FlickrErrorText {
            get {
                return ResourceManager.GetString("FlickrErrorText", resourceCulture);
            }
        }
        
        public static string FlickrErrorTitle {
            get {
                return ResourceManager.GetString("FlickrErrorTitle", resourceCulture);
            }
        }
        
        public static string FlickrLicensesText {
            get {
                return ResourceManager.GetString("FlickrLicensesText", resourceCulture);
            }
        }
        
        public static string GPSCoordinatesAcquiredText {
            get {
                return ResourceManager.GetString("GPSCoordinatesAcquiredText", resourceCulture);
            }
        }
        
        public static string GpsErrorMessageText {
            get {
                return ResourceManager.GetString("GpsErrorMessageText", resourceCulture);
            }
        }
        
        public static string GpsErrorMessageTitle {
            get {
                return ResourceManager.GetString("GpsErrorMessageTitle", resourceCulture);
            }
        }
        
        public static string GpsOffText {
            get {
                return ResourceManager.GetString("GpsOffText", resourceCulture);
            }
        }
        
        public static string GpsOffTitle {
            get {
                return ResourceManager.GetString("GpsOffTitle", resourceCulture);
            }
        }
        
        public static string HelpAboutAppText {
            get {
                return ResourceManager.GetString("HelpAboutAppText", resourceCulture);
            }
        }
        
        public static string HelpAboutAppTitle {
            get {
                return ResourceManager.GetString("HelpAboutAppTitle", resourceCulture);
            }
        }
        
        public static string HelpFlickrPhotosText {
            get {
                return ResourceManager.GetString("HelpFlickrPhotosText", resourceCulture);
            }
        }
        
        public static string HelpFlickrPhotosTitle {
            get {
                return ResourceManager.GetString("HelpFlickrPhotosTitle", resourceCulture);
            }
        }
        
        public static string HelpItemText {
            get {
                return ResourceManager.GetString("HelpItemText", resourceCulture);
            }
        }
        
        public static string HelpPageTitle {
            get {
                return ResourceManager.GetString("HelpPageTitle", resourceCulture);
            }
        }
        
        public static string HelpSavingPlacesText {
            get {
                return ResourceManager.GetString("HelpSavingPlacesText", resourceCulture);
            }
        }
        
        public static string HelpSavingPlacesTitle {
            get {
                return ResourceManager.GetString("HelpSavingPlacesTitle", resourceCulture);
            }
        }
        
        public static string HelpSettingsAppText {
            get {
                return ResourceManager.GetString("HelpSettingsAppText", resourceCulture);
            }
        }
        
        public static string HelpSettingsAppTitle {
            get {
                return ResourceManager.GetString("HelpSettingsAppTitle", resourceCulture);
            }
        }
        
        public static string HelpUsingMapText {
            get {
                return ResourceManager.GetString("HelpUsingMapText", resourceCulture);
            }
        }
        
        public static string HelpUsingMapTitle {
            get {
                return ResourceManager.GetString("HelpUsingMapTitle", resourceCulture);
            }
        }
        
        public static string ImageButtonText {
            get {
                return ResourceManager.GetString("ImageButtonText", resourceCulture);
            }
        }
        
        public static string ImageFailedText {
            get {
                return ResourceManager.GetString("ImageFailedText", resourceCulture);
            }
        }
        
        public static string License1Text {
            get {
                return ResourceManager.GetString("License1Text", resourceCulture);
            }
        }
        
        public static string License2Text {
            get {
                return ResourceManager.GetString("License2Text", resourceCulture);
            }
        }
        
        public static string License3Text {
            get {
                return ResourceManager.GetString("License3Text", resourceCulture);
            }
        }
        
        public static string License4Text {
            get {
                return ResourceManager.GetString("License4Text", resourceCulture);
            }
        }
        
        public static string License5Text {
            get {
                return ResourceManager.GetString("License5Text", resourceCulture);
            }
        }
        
        public static string License6Text {
            get {
                return ResourceManager.GetString("License6Text", resourceCulture);
            }
        }
        
        public static string License7Text {
            get {
                return ResourceManager.GetString("License7Text", resourceCulture);
            }
        }
        
        public static string License8Text {
            get {
                return ResourceManager.GetString("License8Text", resourceCulture);
            }
        }
        
        public static string License9Text {
            get {
                return ResourceManager.GetString("License9Text", resourceCulture);
            }
        }
        
        public static string ListButtonText {
            get {
                return ResourceManager.GetString("ListButtonText", resourceCulture);
            }
        }
        
        public static string LoadingFavouritesText {
            get {
                return ResourceManager.GetString("LoadingFavouritesText", resourceCulture);
            }
        }
        
        public static string LoadingGpsText {
            get {
                return ResourceManager.GetString("LoadingGpsText", resourceCulture);
            }
        }
        
        public static string LoadingText {
            get {
                return ResourceManager.GetString("LoadingText", resourceCulture);
            }
        }
        
        public static string MainPageName {
            get {
                return ResourceManager.GetString("MainPageName", resourceCulture);
            }
        }
        
        public static string MapButtonText {
            get {
                return ResourceManager.GetString("MapButtonText", resourceCulture);
            }
        }
        
        public static string MapMenuHeader1 {
            get {
                return ResourceManager.GetString("MapMenuHeader1", resourceCulture);
            }
        }
        
        public static string MapMenuHeader2 {
            get {
                return ResourceManager.GetString("MapMenuHeader2", resourceCulture);
            }
        }
        
        public static string MapType1 {
            get {
                return ResourceManager.GetString("MapType1", resourceCulture);
            }
        }
        
        public static string MapType2 {
            get {
                return ResourceManager.GetString("MapType2", resourceCulture);
            }
        }
        
        public static string MapType3 {
            get {
                return ResourceManager.GetString("MapType3", resourceCulture);
            }
        }
        
        public static string MapType4 {
            get {
                return ResourceManager.GetString("MapType4", resourceCulture);
            }
        }
        
        public static string NoFavouritesPlaceText {
            get {
                return ResourceManager.GetString("NoFavouritesPlaceText", resourceCulture);
            }
        }
        
        public static string NoInternetText {
            get {
                return ResourceManager.GetString("NoInternetText", resourceCulture);
            }
        }
        
        public static string NoPhotosFoundText {
            get {
                return ResourceManager.GetString("NoPhotosFoundText", resourceCulture);
            }
        }
        
        public static string NoSelectedImagesText {
            get {
                return ResourceManager.GetString("NoSelectedImagesText", resourceCulture);
            }
        }
        
        public static string PhotosPageName {
            get {
                return ResourceManager.GetString("PhotosPageName", resourceCulture);
            }
        }
        
        public static string playButtonText {
            get {
                return ResourceManager.GetString("playButtonText", resourceCulture);
            }
        }
        
        public static string QuitApplicationText {
            get {
                return ResourceManager.GetString("QuitApplicationText", resourceCulture);
            }
        }
        
        public static string QuitApplicationTitle {
            get {
                return ResourceManager.GetString("QuitApplicationTitle", resourceCulture);
            }
        }
        
        public static string RecordAudioPageTitle {
            get {
                return ResourceManager.GetString("RecordAudioPageTitle", resourceCulture);
            }
        }
        
        public static string recordButtonText {
            get {
                return ResourceManager.GetString("recordButtonText", resourceCulture);
            }
        }
        
        public static string RecordingText {
            get {
                return ResourceManager.GetString("RecordingText", resourceCulture);
            }
        }
        
        public static string ResourceFlowDirection {
            get {
                return ResourceManager.GetString("ResourceFlowDirection", resourceCulture);
            }
        }
        
        public static string ResourceLanguage {
            get {
                return ResourceManager.GetString("ResourceLanguage", resourceCulture);
            }
        }
        
        public static string SaveFlickrImagesText {
            get {
                return ResourceManager.GetString("SaveFlickrImagesText", resourceCulture);
            }
        }
        
        public static string SavePlaceButtonText {
            get {
                return ResourceManager.GetString("SavePlaceButtonText", resourceCulture);
            }
        }
        
        public static string saveSoundButtonText {
            get {
                return ResourceManager.GetString("saveSoundButtonText", resourceCulture);
            }
        }
        
        public static string SaveToFavouritesText {
            get {
                return ResourceManager.GetString("SaveToFavouritesText", resourceCulture);
            }
        }
        
        public static string SavingImagesText {
            get {
                return ResourceManager.GetString("SavingImagesText", resourceCulture);
            }
        }
        
        public static string SearchBoxText {
            get {
                return ResourceManager.GetString("SearchBoxText", resourceCulture);
            }
        }
        
        public static string SearchDistanceText {
            get {
                return ResourceManager.GetString("SearchDistanceText", resourceCulture);
            }
        }
        
        public static string SelectButtonText {
            get {
                return ResourceManager.GetString("SelectButtonText", resourceCulture);
            }
        }
        
        public static string SettingsConfirmationText {
            get {
                return ResourceManager.GetString("SettingsConfirmationText", resourceCulture);
            }
        }
        
        public static string SettingsConfirmationTitle {
            get {
                return ResourceManager.GetString("SettingsConfirmationTitle", resourceCulture);
            }
        }
        
        public static string SettingsFailedText {
            get {
                return ResourceManager.GetString("SettingsFailedText", resourceCulture);
            }
        }
        
        public static string SettingsFailedTitle {
            get {
                return ResourceManager.GetString("SettingsFailedTitle", resourceCulture);
            }
        }
        
        public static string SettingsItemText {
            get {
                return ResourceManager.GetString("SettingsItemText", resourceCulture);
            }
        }
        
        public static string SettingsPageName {
            get {
                return ResourceManager.GetString("SettingsPageName", resourceCulture);
            }
        }
        
        public static string SettingsSaveText {
            get {
                return ResourceManager.GetString("SettingsSaveText", resourceCulture);
            }
        }
        
        public static string SoundNotesText {
            get {
                return ResourceManager.GetString("SoundNotesText", resourceCulture);
            }
        }
        
        public static string StopPlayingText {
            get {
                return ResourceManager.GetString("StopPlayingText", resourceCulture);
            }
        }
        
        public static string WallpaperButtonText {
            get {
                return ResourceManager.GetString("WallpaperButtonText", resourceCulture);
            }
        }
        
        public static string WallpaperSetText {
            get {
                return ResourceManager.GetString("WallpaperSetText", resourceCulture);
            }
        }
        
        public static string WallpaperSetTitle {
            get {
                return ResourceManager.GetString("WallpaperSetTitle", resourceCulture);
            }
        }
    }
}
