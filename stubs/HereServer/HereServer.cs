// Stand-in for the HERE geocoding and routing REST service: a small loopback server that answers the
// geocode, revgeocode and routes requests of RaldaNo.HereMap.DataProvider from the made-up addresses in
// addresses.csv. Start it with the listening prefix, e.g. `mono HereServer.exe http://127.0.0.1:18642/`.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HereServer
{
    public class HereServer : IDisposable
    {
        private static readonly string[] m_PartNames = { "housenumber", "street", "suburb", "state", "postcode", "country" };
        private static readonly Dictionary<string, double> m_Speeds = new Dictionary<string, double>
        {
            ["car"] = 13.9, ["truck"] = 11.1, ["pedestrian"] = 1.4
        };

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly List<Place> m_Places;

        private HereServer(string prefix)
        {
            var csv = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "addresses.csv");
            m_Places = File.ReadAllLines(csv).Skip(1).Where(line => line.Trim().Length > 0).Select(line => new Place(line.Split(','))).ToList();
            m_Listener.Prefixes.Add(prefix);
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Starts a server listening on the prefix, e.g. "http://127.0.0.1:18642/"
        /// </summary>
        public static HereServer Start(string prefix)
        {
            return new HereServer(prefix);
        }

        public static void Main(string[] args)
        {
            using (Start(args[0]))
            {
                Console.WriteLine("HERE stand-in listening on " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        private void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            int status = 200;
            object body;
            try
            {
                if (string.IsNullOrEmpty(query["apiKey"]))
                {
                    status = 401;
                    body = new { error = "apiKey missing" };
                }
                else
                {
                    switch (context.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last())
                    {
                        case "geocode":
                            body = Geocode(query);
                            break;
                        case "revgeocode":
                            body = ReverseGeocode(query);
                            break;
                        case "routes":
                            body = Route(JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()));
                            break;
                        default:
                            status = 404;
                            body = new { error = "unknown path" };
                            break;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                status = 400;
                body = new { error = ex.Message };
            }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object Geocode(NameValueCollection query)
        {
            var text = query["q"];
            var given = Enumerable.Range(0, m_PartNames.Length).Where(i => !string.IsNullOrEmpty(query[m_PartNames[i]])).ToList();
            if (string.IsNullOrWhiteSpace(text) && given.Count == 0)
            {
                throw new ArgumentException("nothing to look for");
            }
            var places = m_Places;
            if (text == null && !given.Contains(0) && !given.Contains(1))
            {
                // Without house number and street: one place per suburb, at the mean position of its addresses.
                places = m_Places.GroupBy(place => place.Parts[2].ToLowerInvariant())
                                 .Select(suburb => new Place(suburb.First(), suburb.Average(p => p.Lat), suburb.Average(p => p.Lng)))
                                 .ToList();
            }
            Func<Place, double> score;
            // Matching here is by text: the score is the share of query words found in the place's
            // label, or the share of given parts equal to the place's, unlike HERE, which matches
            // against its own map data. E.g. "12 smith street" against a label holding all three
            // words scores 1.
            if (text != null)
            {
                var words = Words(text);
                score = place => words.Count(Words(place.Label).Contains) / (double) Math.Max(1, words.Length);
            }
            else
            {
                score = place => given.Count(i => string.Equals(place.Parts[i], query[m_PartNames[i]], StringComparison.OrdinalIgnoreCase)) / (double) given.Count;
            }
            // Here "at" only orders places of equal score, nearest first.
            var at = query["at"] == null ? null : ParsePoint(query["at"]);
            var found = places.Select(place => new { place, score = score(place) })
                              .Where(match => match.score > 0)
                              .OrderByDescending(match => match.score)
                              .ThenBy(match => at == null ? 0 : Distance(at[0], at[1], match.place.Lat, match.place.Lng));
            return Items(found.Take(Limit(query)).Select(match => match.place.ToItem(match.score)));
        }

        private object ReverseGeocode(NameValueCollection query)
        {
            var at = ParsePoint(query["at"] ?? throw new ArgumentException("at missing"));
            // Without a radius every place qualifies, ordered nearest first.
            var radius = query["radius"] == null ? double.MaxValue : double.Parse(query["radius"], CultureInfo.InvariantCulture);
            var found = m_Places.Select(place => new { place, distance = Distance(at[0], at[1], place.Lat, place.Lng) })
                                .Where(match => match.distance <= radius)
                                .OrderBy(match => match.distance);
            return Items(found.Take(Limit(query)).Select(match => match.place.ToItem(1)));
        }

        private static object Route(JObject request)
        {
            var points = ((JArray) request["waypoints"] ?? new JArray()).Select(p => new[] { (double) p["lat"], (double) p["lng"] }).ToList();
            var mode = (string) request["transportMode"] ?? "car";
            if (points.Count < 2 || !m_Speeds.ContainsKey(mode))
            {
                throw new ArgumentException("a route needs two waypoints or more and a known transport mode");
            }
            // The route length is the sum of great-circle legs between consecutive waypoints, not
            // a road route as HERE computes. The duration is that length divided by a fixed speed
            // for each transport mode.
            var distance = points.Skip(1).Select((p, i) => Distance(points[i][0], points[i][1], p[0], p[1])).Sum();
            return new { routes = new[] { new { distance, duration = Math.Round(distance / m_Speeds[mode]) } } };
        }

        private static object Items(IEnumerable<object> items)
        {
            return new { items = items.ToList() };
        }

        private static int Limit(NameValueCollection query)
        {
            return query["limit"] == null ? 10 : int.Parse(query["limit"], CultureInfo.InvariantCulture);
        }

        private static string[] Words(string text)
        {
            return text.ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static double[] ParsePoint(string text)
        {
            var values = text.Split(',');
            if (values.Length != 2)
            {
                throw new ArgumentException("a point is lat,lng");
            }
            return values.Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Great-circle distance in metres
        /// </summary>
        private static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double Rad(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) +
                    Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lng2 - lng1) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
        }

        /// <summary>
        /// An address of the data, or a suburb without street
        /// </summary>
        private class Place
        {
            public Place(string[] fields)
            {
                this.Parts = fields.Take(6).ToArray();
                var numbers = fields.Skip(6).Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray();
                this.Lat = numbers[0];
                this.Lng = numbers[1];
                this.Access = new { lat = numbers[2], lng = numbers[3] };
            }

            public Place(Place inSuburb, double lat, double lng)
            {
                this.Parts = new string[2].Concat(inSuburb.Parts.Skip(2)).ToArray();
                this.Lat = lat;
                this.Lng = lng;
            }

            public string[] Parts { get; }

            public double Lat { get; }

            public double Lng { get; }

            public object Access { get; }

            public string Label => string.Join(", ", new[] { Join(0, 2), Join(2, 3), this.Parts[5] }.Where(part => part != ""));

            private string Join(int from, int count)
            {
                return string.Join(" ", this.Parts.Skip(from).Take(count).Where(part => !string.IsNullOrEmpty(part)));
            }

            public object ToItem(double score)
            {
                var address = new JObject();
                for (var i = 0; i < m_PartNames.Length; i++)
                {
                    if (this.Parts[i] != null)
                    {
                        address[m_PartNames[i]] = this.Parts[i];
                    }
                }
                return new { address, position = new { lat = this.Lat, lng = this.Lng }, access = this.Access, score };
            }
        }
    }
}
