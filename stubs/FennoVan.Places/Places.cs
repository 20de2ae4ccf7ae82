// Stand-in for the place data behind Google's Places and Directions web services: the places the
// dealer search can find, read from a plain text file, and the straight-line distance between points.
//
// The file holds one place a line, its fields separated by '|':
//
//     name | address | latitude | longitude | phone | website
//
// latitude and longitude in decimal degrees with a '.' point; phone and website may be left empty.
// Blank lines and lines starting with '#' are skipped. For example:
//
//     Example Truck Dealer Vantaa | Example Street 1, 01510 Vantaa, Finland | 60.2934 | 24.9659 | +358 9 123 456 | http://dealer.example/
using System.Globalization;

namespace FennoVanPlaces;

public class Place
{
    public string Name;
    public string Address;
    public double Latitude;
    public double Longitude;
    public string Phone;
    public string Website;
}

public static class Places
{
    const double EarthRadiusMeters = 6371000;

    public static List<Place> Load(string path)
    {
        var places = new List<Place>();
        int number = 0;
        foreach (string line in File.ReadAllLines(path))
        {
            number++;
            if (line.Trim() == "" || line.TrimStart().StartsWith('#'))
                continue;
            string[] fields = line.Split('|').Select(f => f.Trim()).ToArray();
            if (fields.Length != 6)
                throw new FormatException($"{path}:{number}: a place has 6 fields separated by '|'");
            places.Add(new Place
            {
                Name = fields[0],
                Address = fields[1],
                Latitude = double.Parse(fields[2], CultureInfo.InvariantCulture),
                Longitude = double.Parse(fields[3], CultureInfo.InvariantCulture),
                Phone = fields[4],
                Website = fields[5],
            });
        }
        return places;
    }

    /// <summary>"lat,lng" in decimal degrees, or false when it isn't two numbers.</summary>
    public static bool TryParseLatLng(string text, out double latitude, out double longitude)
    {
        latitude = longitude = 0;
        string[] parts = (text ?? "").Split(',');
        return parts.Length == 2
            && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
            && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude);
    }

    /// <summary>Great-circle (haversine) distance in meters.</summary>
    public static double Distance(double latitude1, double longitude1, double latitude2, double longitude2)
    {
        double lat1 = latitude1 * Math.PI / 180, lat2 = latitude2 * Math.PI / 180;
        double dLat = lat2 - lat1, dLon = (longitude2 - longitude1) * Math.PI / 180;
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        return EarthRadiusMeters * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }
}
