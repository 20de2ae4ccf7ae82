using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

namespace FennoVan.Tests;

/// <summary>
/// The dealer pages on the host, with the database stand-in (the dealer names of Data/database.txt)
/// and the places stand-in (stubs/FennoVan.Places with Data/places.txt) running, the truck in
/// Helsinki (60.17, 24.94). Two runs after the install, shared by the tests: the user sets Dealer
/// Search Order (Volvo, Scania, then Scania into the first slot); the next start opens the order
/// page again, then Faults' Find a Dealer, sorts by distance and opens the second row's dealer.
/// </summary>
[Collection("Host")]
public class DealerTests : IClassFixture<DealerTests.Runs>
{
    public sealed class Runs : IDisposable
    {
        readonly DatabaseTests.Server database = new();
        readonly Process places;
        public readonly string[] Order, Search;
        public readonly string SearchOutput;

        public Runs()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "FennoVan.Places.dll"),
                Path.Combine(AppContext.BaseDirectory, "Data", "places.txt"), "0" })
                start.ArgumentList.Add(arg);
            places = Process.Start(start);
            // "FennoVan.Places: <n> places from <file>, listening on http://127.0.0.1:<port>/"
            string url = places.StandardOutput.ReadLine().Split("listening on ")[1];
            _ = places.StandardOutput.ReadToEndAsync();

            string[] options = ["--database", database.ConnectionString, "--places", url, "--lat", "60.17", "--lon", "24.94"];
            string data = HostRun.Installed();
            // Leaving Settings asks to keep its changes (the order array sized to the dealers).
            Order = HostRun.Shown(HostRun.Run(data, options, "tap settings.png", "tap Dealer Search Order", "tap Yes",
                "tap None", "show", "tap Volvo", "tap None", "tap Scania", "tap Volvo", "tap Scania",
                "back", "tap Yes", "tap close.png", "wait 2"));
            SearchOutput = HostRun.Run(data, options, "tap settings.png", "tap Dealer Search Order", "show", "back", "tap Yes",
                "tap faults.png", "tap Find a Dealer", "wait 8", "show", "tap Sort by Distance", "show",
                "tap Dealer2Text", "wait 5", "show", "tap PhoneNoText", "tap WebsiteText", "tap ShowMapButton");
            Search = HostRun.Shown(SearchOutput);
        }

        public void Dispose()
        {
            places.Kill();
            places.Dispose();
            database.Dispose();
        }
    }

    readonly Runs runs;

    public DealerTests(Runs runs) { this.runs = runs; }

    // The texts of the labels shown, in order.
    static string[] Labels(string shown) => [.. Regex.Matches(shown, "label (?:#\\w+ )?\"(.*)\"").Select(m => m.Groups[1].Value)];

    // A row's or a dealer page's text: the app breaks its lines with CR LF (the host shows the LF as \n).
    static string Dealer(string name, string address, string distance) =>
        $"{name}\r\\n{address.Replace(", ", "\r\\n")}\r\\nFinland\r\\n{distance} road miles";

    [Fact]
    public void DealerSearchOrderListsTheDatabasesDealersAndKeepsAChangedOrderAcrossARestart()
    {
        Assert.Equal(["Select a Dealer", "None", "Truck Dealers", "Truck Repair", "Volvo", "Scania", "MAN", "DAF", "Iveco", "Sisu"],
            Labels(runs.Order[0]));
        Assert.Equal(["Scania", "Volvo", "None", "None", "None", "None", "None", "None"], Labels(runs.Search[0])[^8..]);
    }

    [Fact]
    public void FindADealerListsTheOrderedDealersNearTheTruckAndSortsThemNearestFirst()
    {
        string scania = Dealer("Scania Truck Dealer Helsinki", "Mäkelänkatu 50, 00510 Helsinki", "2.2");
        string vantaa = Dealer("Volvo Truck Dealer Vantaa", "Tikkurilantie 10, 01300 Vantaa", "9.2");
        string espoo = Dealer("Volvo Truck Dealer Espoo", "Kehä I 5, 02100 Espoo", "4.7");

        // In the dealer order, each brand's places in the file's order; Tampere is beyond the
        // 50 mile radius and the station is no dealer.
        Assert.Equal([scania, vantaa, espoo], Labels(runs.Search[1]).Where(l => l.Contains("Truck Dealer")));
        Assert.Equal([scania, espoo, vantaa], Labels(runs.Search[2]).Where(l => l.Contains("Truck Dealer")));
    }

    [Fact]
    public void TheTappedDealerShowsItsDetailsAndItsButtonsOpenTheDialerBrowserAndMap()
    {
        // The second row after sorting by distance is Espoo (the second search result is Vantaa).
        Assert.Contains("label \"" + Dealer("Volvo Truck Dealer Espoo", "Kehä I 5, 02100 Espoo", "4.7") + "\"", runs.Search[3]);
        Assert.Contains("label #PhoneNoText \"+358 9 555 0102\"", runs.Search[3]);
        Assert.Contains("label #WebsiteText \"http://espoo.dealer.example/\"", runs.Search[3]);
        Assert.Contains("[phone] dials +358 9 555 0102", runs.SearchOutput);
        Assert.Contains("[phone] browser opens http://espoo.dealer.example/", runs.SearchOutput);
        Assert.Contains("[phone] map opens 60.1756,24.8036", runs.SearchOutput);
    }
}
