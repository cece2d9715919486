/*
 * Builds the list of license choices a view can bind to: GetLicenses appends nine entries to an
 * observable collection, each pairing a string id with a localized header from AppResources.
 */
using System.Collections.ObjectModel;
using MyPlaces.Model;
using System.IO.IsolatedStorage;
using MyPlaces.Resources;

namespace MyPlaces.ViewModel
{
    class FlickrLicenseViewModel
    {
        /// <summary>
        /// Starts empty, so FlickrLicenses is never null unless a caller assigns null through the
        /// setter.
        /// </summary>
        private ObservableCollection<FlickrLicense> _licenses = new  ObservableCollection<FlickrLicense>();
        public ObservableCollection<FlickrLicense> FlickrLicenses
        {
            get
            {
                return _licenses;
            }
            set
            {
                _licenses = value;
            }
        }

        /// <summary>
        /// Appends without clearing, so each call adds another nine entries; calling it twice
        /// leaves eighteen, with ids repeating.
        /// </summary>
        public void GetLicenses()
        {
            // Ids run from "0" to "8" in insertion order, so an entry's id matches its index only
            // while the collection holds a single, unmodified set.
            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "0",
                Header = AppResources.License1Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "1",
                Header = AppResources.License2Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "2",
                Header = AppResources.License3Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "3",
                Header = AppResources.License4Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "4",
                Header = AppResources.License5Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "5",
                Header = AppResources.License6Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "6",
                Header = AppResources.License7Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "7",
                Header = AppResources.License8Text
            });

            FlickrLicenses.Add(new FlickrLicense
            {   
                Id = "8",
                Header = AppResources.License9Text
            });
        }
    }
}
