namespace MyPlaces
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net.Http;
    using System.Runtime;
    using System.Threading.Tasks;

    /// <summary>
    /// Class encapsulating a Flickr image.
    /// </summary>
    public class FlickrImage
    {
        public Uri Image320 { get; set; }
        public Uri Image1024 { get; set; }
        /// <summary>
        /// Initiates a request to the Flickr API to get images from an area.
        /// </summary>
        /// <param name="keyword">the keyword to be passed to the flick photo search</param>
        /// <param name="_searchDistance">the distance around the coordinated from which to search for photos</param>
        /// <param name="latitude">the latitude from which to pull flickr images</param>
        /// <param name="longitude">the longitude from which to pull flickr images</param>
        /// <returns>Collection of flickr images</returns>
        public async static Task<List<FlickrImage>> GetFlickrImages(string flickrApiKey, string keyword, string _searchDistance, string license,
            double latitude = Double.NaN, double longitude = Double.NaN)
        {
            // Any failure here, whether from the request, the JSON or a malformed URL, returns
            // null instead of throwing. Callers treat null as an error and an empty list as "no
            // photos found".
            try
            {
                HttpClient httpClient = new HttpClient();

                string baseUrl = getBaseUrl(flickrApiKey, keyword, _searchDistance, license, latitude, longitude);
                // get the Flickr data from the completed webrequest string
                string jsonString = await httpClient.GetStringAsync(baseUrl);

                // A stat other than "ok" gives an empty list, not null. If stat is "ok" but photos
                // is missing, the loop throws and the catch returns null.
                FlickrData flickrData = JsonConvert.DeserializeObject<FlickrData>(jsonString);
                List<FlickrImage> flickrImages = new List<FlickrImage>();

                // http://farm{farm-id}.staticflickr.com/{server-id}/{id}_{secret}.jpg
                if (flickrData.stat == "ok")
                {
                    foreach (var image in flickrData.photos.photo)
                    {
                        FlickrImage flickrImage = new FlickrImage();
                        var baseFlickrUrl = "http://farm{0}.staticflickr.com/{1}/{2}_{3}";
                        // Farm 5, server "1234", id "987" and secret "abc" give host farm5 and
                        // path "/1234/987_abc". The size suffix is appended to this prefix.
                        var part1 = string.Format(baseFlickrUrl, 
                                                    image.farm, 
                                                    image.server, 
                                                    image.id, 
                                                    image.secret);

                        // Both sizes share the same prefix: "_n" feeds Image320 and "_b" feeds
                        // Image1024.
                        flickrImage.Image320 = new Uri(part1 + "_n.jpg");
                        flickrImage.Image1024 = new Uri(part1 + "_b.jpg");

                        flickrImages.Add(flickrImage);
                    }

                }

                return flickrImages;

            }
            catch (Exception)
            {
                return null;
            }


        }
        /// <summary>
        /// Format to get the flickr api setup
        /// based on either the gps co-ordinates or a keyword
        /// </summary>
        private static string getBaseUrl(string flickrApiKey, string keyword, string searchDistance,
            string license, double latitude = Double.NaN, double longitude = Double.NaN)
        {
            // Rounded to five decimals, so 50.0865064 becomes 50.08651. NaN is left as is and
            // written as "NaN".
            if (!double.IsNaN(latitude))
                latitude = Math.Round(latitude, 5);
            if (!double.IsNaN(longitude))
                longitude = Math.Round(longitude, 5);

            // A fresh NumberFormatInfo with "." as the separator keeps the query numbers the same
            // whatever the phone culture, including cultures that write decimals with a comma.
            var format = new NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            // The keyword is inserted as given, so Photos escapes it before calling.
            var baseUrl = @"http://api.flickr.com/services/rest/?method=flickr.photos.search&api_key={0}&lat={1}&lon={2}&radius={3}&format=json&nojsoncallback=1&license={4}&text={5}";

            return string.Format(baseUrl, flickrApiKey, 
                latitude.ToString(format), 
                longitude.ToString(format), 
                Convert.ToDouble(searchDistance).ToString(format), 
                license, keyword);
        }
    }


    /// <summary>
    /// Property names mirror the fields of the photo search JSON so Newtonsoft can bind them by
    /// name.
    /// </summary>
    class FlickrPhoto
    {
        public string id { get; set; }
        public string owner { get; set; }
        public string secret { get; set; }
        public string server { get; set; }
        public int farm { get; set; }
        public string title { get; set; }
        public int ispublic { get; set; }
        public int isfriend { get; set; }
        public int isfamily { get; set; }

    }
    class FlickrPhotos
    {
        public int page { get; set; }
        public int pages { get; set; }
        public int perpage { get; set; }
        public string total { get; set; }

        public List<FlickrPhoto> photo { get; set; }
    }
    class FlickrData
    {
        public FlickrPhotos photos { get; set; }
        public string stat { get; set; }
    }

}
