using System.Collections.Generic;

namespace MyPlaces
{
    /// <summary>
    /// A saved place, stored as a JSON list in favouriteItems.json.
    /// </summary>
    public class FavouriteItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Coordinates { get; set; }
        public List<string> Categories { get; set; }
        public List<FlickrImage> FlickrImageList { get; set; }
        public List<string> CameraPhotosList { get; set; }
        public List<SoundData> SoundNotesList { get; set; }
    }
}
