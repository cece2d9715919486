/*
 * Plain data holder pairing two strings, Id and Header, with no validation; both stay null until
 * set.
 */
namespace MyPlaces.Model
{
    public class FlickrLicense
    {
        private string _id;
        private string _header;

        /// <summary>
        /// Setters store values exactly as given, without trimming or uniqueness checks.
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }
        public string Header
        {
            get
            {
                return _header;
            }

            set
            {
                _header = value;
            }
        }
    }
}
