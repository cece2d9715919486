/*
 * Checks that FlickrLicenseViewModel.GetLicenses fills FlickrLicenses with nine entries whose ids
 * and headers come from the app's resources.
 */
using System.Linq;
using MyPlaces.Resources;
using MyPlaces.ViewModel;
using Xunit;

namespace MyPlaces.Tests
{
    // The Flickr licence list that the settings page shows.
    public class FlickrLicenseViewModelTests
    {
        [Fact]
        public void GetLicenses_GivesTheNineFlickrLicencesWithTheirNames()
        {
            var vm = new FlickrLicenseViewModel();

            vm.GetLicenses();

            // Ids run "0" to "8" in list order.
            Assert.Equal(Enumerable.Range(0, 9).Select(i => i.ToString()), vm.FlickrLicenses.Select(l => l.Id));
            for (int i = 0; i < 9; i++)
            {
                // Resource names are numbered from one, so licence id i takes License(i+1)Text.
                string expected = AppResources.ResourceManager.GetString("License" + (i + 1) + "Text");
                // Stops a missing resource from passing by matching an empty header.
                Assert.False(string.IsNullOrEmpty(expected));
                Assert.Equal(expected, vm.FlickrLicenses[i].Header);
            }
        }
    }
}
