// Stand-in for the Flickr API, for running MyPlaces' Flickr search off the phone; it is not Flickr.
// It answers the one call the app makes, flickr.photos.search, from the small catalogue in
// photos.json, to requests for api.flickr.com that reach it as an HTTP proxy on 127.0.0.1:
//   dotnet run --project stubs/FlickrApi -- 8080      then      http_proxy=http://127.0.0.1:8080
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace FlickrApi
{
    public static class FlickrApiStandIn
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0])).WaitForShutdown();
        }

        // Starts listening on 127.0.0.1:port; the caller stops it with StopAsync
        public static WebApplication Start(int port)
        {
            var catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "photos.json")))["photos"].AsArray();

            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            app.Run(context => Answer(context, catalogue));
            app.Start();
            return app;
        }

        private static Task Answer(HttpContext context, JsonArray catalogue)
        {
            if (context.Request.Host.Host != "api.flickr.com" || context.Request.Path != "/services/rest/")
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return Task.CompletedTask;
            }

            var query = context.Request.Query;
            // Only flickr.photos.search is answered; every other method gets error 112 here, while
            // Flickr serves its other methods.
            if (query["method"] != "flickr.photos.search")
                return Fail(context, 112, "Method \"" + query["method"] + "\" not found");
            // Any non-empty key is accepted, whereas Flickr also rejects keys it does not know
            // with error 100.
            if (string.IsNullOrEmpty(query["api_key"]))
                return Fail(context, 100, "Invalid API Key (Key not found)");

            double latitude = Number(query["lat"]), longitude = Number(query["lon"]);
            double radius = string.IsNullOrEmpty(query["radius"]) ? 5 : Number(query["radius"]);
            string[] licenses = query["license"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
            string text = query["text"];

            // The text is matched against titles only, while Flickr also searches descriptions and
            // tags.
            var photos = new JsonArray(catalogue
                .Where(p => Distance(latitude, longitude, (double)p["latitude"], (double)p["longitude"]) <= radius)
                .Where(p => licenses.Length == 0 || licenses.Contains((string)p["license"]))
                .Where(p => string.IsNullOrEmpty(text) || ((string)p["title"]).Contains(text, StringComparison.OrdinalIgnoreCase))
                .Select(p => (JsonNode)new JsonObject
                {
                    ["id"] = (string)p["id"],
                    ["owner"] = (string)p["owner"],
                    ["secret"] = (string)p["secret"],
                    ["server"] = (string)p["server"],
                    ["farm"] = (int)p["farm"],
                    ["title"] = (string)p["title"],
                    ["ispublic"] = 1,
                    ["isfriend"] = 0,
                    ["isfamily"] = 0
                })
                .ToArray());

            // Every match comes back on page 1 of 1, whatever page or per_page asks for, unlike
            // Flickr, which splits results into pages.
            var answer = new JsonObject
            {
                ["photos"] = new JsonObject
                {
                    ["page"] = 1,
                    ["pages"] = 1,
                    ["perpage"] = photos.Count,
                    ["total"] = photos.Count.ToString(CultureInfo.InvariantCulture),
                    ["photo"] = photos
                },
                ["stat"] = "ok"
            };
            return Write(context, answer);
        }

        private static Task Fail(HttpContext context, int code, string message)
        {
            return Write(context, new JsonObject { ["stat"] = "fail", ["code"] = code, ["message"] = message });
        }

        private static Task Write(HttpContext context, JsonObject answer)
        {
            // Plain JSON is sent for every request, whereas Flickr answers in XML unless
            // format=json is given, and then wraps the JSON in jsonFlickrApi(...) unless
            // nojsoncallback=1.
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(answer.ToJsonString());
        }

        private static double Number(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : double.NaN;
        }

        // Great-circle distance in km
        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double h = Math.Pow(Math.Sin(dLat / 2), 2)
                + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(h));
        }
    }
}
