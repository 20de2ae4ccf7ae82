// Stand-in for Google's Places and Directions XML web services (maps/api/place/textsearch/xml,
// maps/api/place/details/xml, maps/api/directions/xml) as the app's dealer search calls them: an
// HTTP server on 127.0.0.1 that answers from a file of places (format at the top of Places.cs).
// The app is pointed at it with FENNOVAN_PLACES=http://127.0.0.1:<port>/ (host option --places).
//
//     FennoVan.Places <places file> [port]        (port 5091 when not given; 0 takes a free port,
//                                                  which the first line printed names)
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using FennoVanPlaces;

if (args.Length < 1 || args.Length > 2)
{
    Console.Error.WriteLine("usage: FennoVan.Places <places file> [port]");
    return 2;
}
List<Place> places = Places.Load(args[0]);
int port = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 5091;
if (port == 0)
{
    var free = new TcpListener(IPAddress.Loopback, 0);
    free.Start();
    port = ((IPEndPoint)free.LocalEndpoint).Port;
    free.Stop();
}

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"FennoVan.Places: {places.Count} places from {args[0]}, listening on http://127.0.0.1:{port}/");

while (true)
{
    HttpListenerContext context = await listener.GetContextAsync();
    try
    {
        XElement answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString);
        Console.WriteLine(context.Request.Url.PathAndQuery);
        byte[] body = answer == null
            ? Encoding.UTF8.GetBytes("not found")
            : Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + answer);
        context.Response.StatusCode = answer == null ? 404 : 200;
        context.Response.ContentType = answer == null ? "text/plain" : "application/xml; charset=UTF-8";
        await context.Response.OutputStream.WriteAsync(body);
    }
    catch (Exception e)
    {
        Console.Error.WriteLine(e);
        context.Response.StatusCode = 500;
    }
    context.Response.Close();
}

XElement Answer(string path, System.Collections.Specialized.NameValueCollection query) => path.TrimEnd('/') switch
{
    "/place/textsearch/xml" => TextSearch(query["query"], query["location"], query["radius"]),
    "/place/details/xml" => Details(query["reference"]),
    "/directions/xml" => Directions(query["origin"], query["destination"]),
    _ => null,
};

// The places whose name holds every word of the query, within radius (meters) of location when both are given.
XElement TextSearch(string text, string location, string radius)
{
    string[] words = (text ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        return new XElement("PlaceSearchResponse", new XElement("status", "INVALID_REQUEST"));
    bool near = Places.TryParseLatLng(location, out double latitude, out double longitude)
        & double.TryParse(radius, NumberStyles.Float, CultureInfo.InvariantCulture, out double meters);
    var results = new List<XElement>();
    for (int i = 0; i < places.Count; i++)
    {
        Place place = places[i];
        if (!words.All(w => place.Name.Contains(w, StringComparison.OrdinalIgnoreCase)))
            continue;
        if (near && Places.Distance(latitude, longitude, place.Latitude, place.Longitude) > meters)
            continue;
        results.Add(new XElement("result",
            new XElement("name", place.Name),
            new XElement("formatted_address", place.Address),
            new XElement("geometry", new XElement("location",
                new XElement("lat", place.Latitude.ToString(CultureInfo.InvariantCulture)),
                new XElement("lng", place.Longitude.ToString(CultureInfo.InvariantCulture)))),
            new XElement("reference", Reference(i))));
    }
    return new XElement("PlaceSearchResponse",
        new XElement("status", results.Count > 0 ? "OK" : "ZERO_RESULTS"), results);
}

// A place's phone number and website, found by the reference a text search gave.
XElement Details(string reference)
{
    int i = Enumerable.Range(0, places.Count).FirstOrDefault(i => Reference(i) == reference, -1);
    if (i < 0)
        return new XElement("PlaceDetailsResponse", new XElement("status", reference == null ? "INVALID_REQUEST" : "NOT_FOUND"));
    Place place = places[i];
    return new XElement("PlaceDetailsResponse",
        new XElement("status", "OK"),
        new XElement("result",
            place.Phone == "" ? null : new XElement("formatted_phone_number", place.Phone),
            place.Website == "" ? null : new XElement("website", place.Website)));
}

// One route of one leg whose distance (meters) is the straight-line distance from origin to
// destination: a stand-in for road routing.
XElement Directions(string origin, string destination)
{
    if (!Places.TryParseLatLng(origin, out double latitude1, out double longitude1)
        || !Places.TryParseLatLng(destination, out double latitude2, out double longitude2))
        return new XElement("DirectionsResponse", new XElement("status", "INVALID_REQUEST"));
    double meters = Math.Round(Places.Distance(latitude1, longitude1, latitude2, longitude2));
    return new XElement("DirectionsResponse",
        new XElement("status", "OK"),
        new XElement("route", new XElement("leg",
            new XElement("distance", new XElement("value", meters.ToString(CultureInfo.InvariantCulture))))));
}

static string Reference(int index) => "place" + (index + 1).ToString(CultureInfo.InvariantCulture);
