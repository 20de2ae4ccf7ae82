// Stands in for the maker's database server: the start. Listens on 127.0.0.1 on the port given (0:
// any free port; the first line printed names the port) and serves each connection in its own task.
//   dotnet run --project stubs/FennoVan.Database -- --port 1433 --store <folder> --data <file>
using System.Net;
using System.Net.Sockets;

namespace FennoVanDatabase;

static class Program
{
    static int Main(string[] args)
    {
        int port = 1433;
        string store = "FennoVanDatabase", data = null;
        try
        {
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException(args[i] + " needs a value");
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--store": store = value; break;
                    case "--data": data = value; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
        }
        catch (Exception ex) when (ex is ArgumentException or FormatException)
        {
            Console.Error.WriteLine(ex.Message);
            Console.Error.WriteLine("options: --port <number> --store <folder> --data <file>");
            return 2;
        }
        var procedures = new Procedures(Path.GetFullPath(store), StaffData.Load(data));
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"FennoVan database on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}, store {Path.GetFullPath(store)}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() =>
            {
                using (client)
                {
                    try { new TdsConnection(client.GetStream(), procedures.Run).Serve(); }
                    catch (Exception ex) { Console.Error.WriteLine(ex); }
                }
            });
        }
    }
}
