namespace FennoVan;

/// <summary>
/// Fault text per code, loaded from the embedded FaultDescriptions.csv. Each line is
/// "Type,Code,Text" with Type SPN (J1939), PID (J1708, expanded codes at 256 and up), SID (J1708,
/// keyed MID * 1000 + SID), FMI or OBD2; lines starting with # are comments.
/// </summary>
public static class FaultDescriptions
{
    public const string FileName = "FaultDescriptions.csv";

    public static Dictionary<int, string> SPNs = new Dictionary<int, string>();
    public static Dictionary<int, string> PIDs = new Dictionary<int, string>();
    public static Dictionary<uint, string> SIDs = new Dictionary<uint, string>();
    public static Dictionary<int, string> FMIs = new Dictionary<int, string>();
    public static Dictionary<string, string> OBD2Codes = new Dictionary<string, string>();

    public static void GetDescriptions()
    {
        SPNs.Clear();
        PIDs.Clear();
        SIDs.Clear();
        FMIs.Clear();
        OBD2Codes.Clear();
        foreach (string Line in Helper.GetAppFileData(FileName))
        {
            if (Line.Trim() == "" || Line.StartsWith("#")) continue;
            string[] Fields = Line.Split(',', 3);
            if (Fields.Length < 3) continue;
            string Code = Fields[1].Trim();
            string Text = Fields[2].Trim();
            switch (Fields[0].Trim())
            {
                case "SPN": SPNs[int.Parse(Code)] = Text; break;
                case "PID": PIDs[int.Parse(Code)] = Text; break;
                case "SID": SIDs[uint.Parse(Code)] = Text; break;
                case "FMI": FMIs[int.Parse(Code)] = Text; break;
                case "OBD2": OBD2Codes[Code.ToUpper()] = Text; break;
            }
        }
    }

    public static string GetSPN(int SPN)
    {
        // J1939 SPNs below 512 are the J1587 PIDs, so the PID text serves for them too.
        if (SPNs.TryGetValue(SPN, out string Text)) return Text;
        if (PIDs.TryGetValue(SPN, out Text)) return Text;
        return Unknown;
    }

    public static string GetPID(int PID)
    {
        return PIDs.TryGetValue(PID, out string Text) ? Text : Unknown;
    }

    public static string GetSID(int MID, int SID)
    {
        return SIDs.TryGetValue((uint)(MID * 1000 + SID), out string Text) ? Text : Unknown;
    }

    public static string GetFMI(int FMI)
    {
        return FMIs.TryGetValue(FMI, out string Text) ? Text : Unknown;
    }

    public static string GetOBD2(string Code)
    {
        return OBD2Codes.TryGetValue(Code, out string Text) ? Text : Unknown;
    }

    private static string Unknown
    {
        get { return App.Settings == null ? "NA" : App.Settings.Data.NotAvailable; }
    }
}
