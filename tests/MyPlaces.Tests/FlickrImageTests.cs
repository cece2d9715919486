/*
 * Tests GetFlickrImages by starting FlickrApiStandIn on a free local port and routing HttpClient
 * through it as a proxy. They cover the radius and licence filters, a distance written with a
 * decimal comma, an empty API key, and a server that does not answer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using FlickrApi;
using Xunit;

namespace MyPlaces.Tests
{
    // The Flickr search that the Photos page runs, against the Flickr stand-in (stubs/FlickrApi).
    public class FlickrImageTests
    {
        /// <summary>
        /// The search centre used by every test here.
        /// </summary>
        private const double Latitude = 50.086506, Longitude = 14.411292;

        /// <summary>
        /// Port 0 asks the system for an unused port; the listener is stopped so the local server
        /// can bind that port.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void UseProxy(int port)
        {
            // DefaultProxy is static, so this reaches the requests GetFlickrImages makes without
            // changing its code.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        // Searches as the Photos page does, with the stand-in listening on a free port
        private static async Task<List<FlickrImage>> SearchThroughTheStandIn(string apiKey, string searchDistance = "3")
        {
            int port = FreePort();
            // Stopped in finally, so a throwing search still frees the port.
            var flickr = FlickrApiStandIn.Start(port);
            try
            {
                UseProxy(port);
                // The licence string matches the default that Settings writes.
                return await FlickrImage.GetFlickrImages(apiKey, "", searchDistance, "4%2C5%2C6%2C7", Latitude, Longitude);
            }
            finally
            {
                await flickr.StopAsync();
            }
        }

        [Fact]
        public async Task GetFlickrImages_GivesThePhotosWithinTheRadiusUnderTheAllowedLicences()
        {
            var images = await SearchThroughTheStandIn("key");

            // Not the Vltava embankment (licence 0), nor Troja (3.3 km away) or Brno
            var expected = new[]
            {
                "http://farm8.staticflickr.com/7301/8100000001_a1b2c3d4e5",
                "http://farm8.staticflickr.com/7302/8100000002_f6e5d4c3b2",
                "http://farm6.staticflickr.com/5511/8100000003_0a9b8c7d6e",
                "http://farm4.staticflickr.com/3821/8100000005_9e8d7c6b5a",
                "http://farm8.staticflickr.com/7304/8100000006_5a4b3c2d1e"
            };
            // Assert.Equal on sequences checks order too; each photo has one base URL with
            // "_n.jpg" for Image320 and "_b.jpg" for Image1024.
            Assert.Equal(expected.Select(url => url + "_n.jpg"), images.Select(image => image.Image320.ToString()));
            Assert.Equal(expected.Select(url => url + "_b.jpg"), images.Select(image => image.Image1024.ToString()));
        }

        [Fact]
        public async Task GetFlickrImages_WithAFractionalDistanceSavedUnderADecimalComma_SearchesThatRadius()
        {
            // A clone of the invariant culture with a comma as decimal separator; the previous
            // culture is restored in finally so other tests are unaffected.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo savedCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = culture;
            try
            {
                // What the settings page saves for 2.5 km on such a phone: "2,5"
                var images = await SearchThroughTheStandIn("key", Math.Round(2.5, 1).ToString());

                // Vysehrad lies 2.49 km away, Troja 3.3 km
                var ids = images.Select(image => image.Image320.Segments.Last().Split('_')[0]);
                // Keeping Vysehrad (2.49 km) but not Troja (3.3 km) shows the radius was read as
                // 2.5, not 25.
                Assert.Equal(new[] { "8100000001", "8100000002", "8100000003", "8100000005", "8100000006" }, ids);
            }
            finally
            {
                CultureInfo.CurrentCulture = savedCulture;
            }
        }

        [Fact]
        public async Task GetFlickrImages_WithoutAnApiKey_GivesAnEmptyList()
        {
            // An empty list, not null, so the page reports no photos found rather than an error.
            Assert.Empty(await SearchThroughTheStandIn(""));
        }

        [Fact]
        public async Task GetFlickrImages_WithNothingListening_GivesNull()
        {
            // No server is started, so the proxy port refuses the connection and GetFlickrImages
            // gives null, the case the page reports as an error.
            UseProxy(FreePort());

            Assert.Null(await FlickrImage.GetFlickrImages("key", "", "3", "4%2C5%2C6%2C7", Latitude, Longitude));
        }
    }
}
