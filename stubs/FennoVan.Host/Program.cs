// Host stand-in for the phone's OS and MAUI's platform layer: the start. Reads the options, loads the
// simulated adapter's scenario and runs the phone on the app's MauiProgram.CreateMauiApp.

namespace FennoVanHost;

static class Program
{
    static int Main(string[] args)
    {
        try { HostOptions.Parse(args); }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            Console.Error.WriteLine("options: --data <folder> --scenario <file> --lux <value> --deny-permissions --lat <degrees> --lon <degrees> --place <City,State,Country>");
            return 2;
        }
        // The vehicle the simulated adapter is plugged into, and the light the phone's sensor sees.
        if (HostOptions.Get("scenario") is string scenario)
            Simulated.SimulatedAdapter.LoadScenario(scenario);
        if (HostOptions.Get("lux") is string lux)
            Simulated.SimulatedAdapter.Lux = float.Parse(lux, System.Globalization.CultureInfo.InvariantCulture);
        return Phone.Run(FennoVan.MauiProgram.CreateMauiApp, typeof(FennoVan.MauiProgram).Assembly, Console.In);
    }
}
