namespace FennoVan;

/// <summary>
/// One fault as the buses report it: a J1939 DTC (SPN, FMI, occurrence count, lamp), a J1708
/// diagnostic code (PID or SID with FMI) or an OBD2 trouble code (P/C/B/U).
/// </summary>
public class FaultItems
{
    public int Source;
    public int SPN;
    public int FMI;
    public int Occurrence;
    public LampTypes LampType = LampTypes.NA;
    public int SourceIndex;
    public bool IsDemoData;
    public bool IsJ1708;
    public bool IsSID;
    public bool IsExpanded;
    public bool IsOBD2;
    public string OBD2Code = "";
    public OBD2Locations OBD2Location = OBD2Locations.NA;

    public string Code
    {
        get
        {
            if (IsOBD2) return OBD2Code;
            return GetCode(SPN, FMI);
        }
    }

    /// <summary>
    /// The code as shown in lists, e.g. SPN 97 with FMI 3 gives "97-3".
    /// </summary>
    public FaultItems Copy()
    {
        return (FaultItems)MemberwiseClone();
    }

    public static string GetCode(int SPN, int FMI)
    {
        return SPN.ToString() + "-" + FMI.ToString();
    }

    /// <summary>
    /// What failed: the OBD2 code, J1708 SID or the SPN/PID text.
    /// </summary>
    public override string ToString()
    {
        if (IsOBD2) return FaultDescriptions.GetOBD2(OBD2Code);
        if (IsJ1708 && IsSID) return FaultDescriptions.GetSID(Source, SPN);
        if (IsJ1708) return FaultDescriptions.GetPID(SPN);
        return FaultDescriptions.GetSPN(SPN);
    }

    /// <summary>
    /// How it failed: the FMI text, or the OBD2 code's system.
    /// </summary>
    public string Description
    {
        get
        {
            if (IsOBD2) return Helper.FormatEnum(OBD2Location);
            return FaultDescriptions.GetFMI(FMI);
        }
    }

    public string SourceDescription
    {
        get
        {
            if (IsOBD2) return ((OBD2.Sources)Source).ToString();
            return FaultCodes.GetSourceDescription(Source, IsJ1708);
        }
    }
}

/// <summary>
/// The active or inactive faults of one bus, from any number of sources.
/// </summary>
public class FaultCodes
{
    public List<FaultItems> Items = new List<FaultItems>();
    public int StopCount;
    public int WarningCount;
    public int NonInfoCount;

    /// <summary>
    /// True until a fault message has been decoded, so "no faults" is told apart from "not known".
    /// </summary>
    public bool NotAvailable = true;

    public int Count
    {
        get { lock (Items) { return Items.Count; } }
    }

    /// <summary>
    /// J1939 DM1/DM2: two lamp status bytes, then 4-byte DTCs. The message lists every fault of the
    /// source, so the source's earlier faults are replaced. SPN 0 (no fault) and all-ones padding
    /// are skipped.
    /// </summary>
    public void Update(byte Source, byte[] Data)
    {
        LampTypes LampType = LampTypes.Info;
        if (Data.Length >= 2)
        {
            // Two bits per lamp in byte 0: MIL 7-8, red stop 5-6, amber warning 3-4, protect 1-2;
            // the most severe lamp that is on marks the source's faults.
            if (((Data[0] >> 4) & 0x03) == 1) LampType = LampTypes.RedStop;
            else if (((Data[0] >> 2) & 0x03) == 1) LampType = LampTypes.AmberWarn;
            else if (((Data[0] >> 6) & 0x03) == 1) LampType = LampTypes.Malfunction;
            else if ((Data[0] & 0x03) == 1) LampType = LampTypes.Protect;
        }

        lock (Items)
        {
            Items.RemoveAll(Item => Item.Source == Source && !Item.IsJ1708 && !Item.IsOBD2);
            for (int Ptr = 2; Ptr + 3 < Data.Length; Ptr += 4)
            {
                int SPN = Data[Ptr] + (Data[Ptr + 1] << 8) + ((Data[Ptr + 2] & 0xE0) << 11);
                if (SPN == 0 || SPN == 0x7FFFF) continue;
                FaultItems Item = new FaultItems();
                Item.Source = Source;
                Item.SPN = SPN;
                Item.FMI = Data[Ptr + 2] & 0x1F;
                Item.Occurrence = Data[Ptr + 3] & 0x7F;
                Item.LampType = LampType;
                Item.SourceIndex = Source * 100 + Items.Count + 1;
                Items.Add(Item);
            }
            NotAvailable = false;
        }
        GetCounts();
    }

    /// <summary>
    /// One J1708 diagnostic code (PID 194). A known code only has its count refreshed.
    /// </summary>
    public void Update(int Source, int SPN, byte FMI, byte Occurrence, bool IsSID, bool IsExpanded)
    {
        lock (Items)
        {
            FaultItems Item = Items.Find(I => I.IsJ1708 && I.Source == Source && I.SPN == SPN && I.FMI == FMI && I.IsSID == IsSID);
            if (Item == null)
            {
                Item = new FaultItems() { IsJ1708 = true, Source = Source, SPN = SPN, FMI = FMI, IsSID = IsSID, IsExpanded = IsExpanded };
                Item.SourceIndex = (byte)Source * 100 + Items.Count + 1;
                Items.Add(Item);
            }
            Item.Occurrence = Occurrence;
            NotAvailable = false;
        }
        GetCounts();
    }

    /// <summary>
    /// One OBD2 mode 3 trouble code: the top two bits pick P, C, B or U, the rest are four digits,
    /// e.g. 0x01 0x33 gives P0133. 0x0000 is padding.
    /// </summary>
    public void Update(byte Byte1, byte Byte2)
    {
        if (Byte1 == 0 && Byte2 == 0) return;
        OBD2Locations Location = (OBD2Locations)(Byte1 >> 6);
        string Code = "PCBU"[Byte1 >> 6].ToString() + ((Byte1 >> 4) & 0x03).ToString() + (Byte1 & 0x0F).ToString("X") + Byte2.ToString("X2");
        lock (Items)
        {
            NotAvailable = false;
            if (Items.Exists(I => I.OBD2Code == Code)) return;
            FaultItems Item = new FaultItems() { IsOBD2 = true, OBD2Code = Code, OBD2Location = Location, SPN = (Byte1 << 8) + Byte2 };
            Item.Source = (int)OBD2.Sources.Engine;
            Item.LampType = LampTypes.Malfunction;
            Item.SourceIndex = (byte)Item.Source * 100 + Items.Count + 1;
            Items.Add(Item);
        }
        GetCounts();
    }

    public void GetCounts()
    {
        lock (Items)
        {
            StopCount = Items.Count(I => I.LampType == LampTypes.RedStop);
            WarningCount = Items.Count(I => I.LampType == LampTypes.AmberWarn);
            NonInfoCount = Items.Count(I => I.LampType != LampTypes.Info);
        }
    }

    public void Clear()
    {
        lock (Items)
        {
            Items.Clear();
        }
        GetCounts();
    }

    /// <summary>
    /// A snapshot whose items can be changed (e.g. SourceIndex) without touching the live list.
    /// </summary>
    public FaultCodes Copy()
    {
        FaultCodes Faults = new FaultCodes();
        lock (Items)
        {
            foreach (FaultItems Item in Items)
                Faults.Items.Add(Item.Copy());
            Faults.NotAvailable = NotAvailable;
        }
        Faults.GetCounts();
        return Faults;
    }

    public static string LampDescription(LampTypes LampType)
    {
        return Helper.FormatEnum(LampType);
    }

    /// <summary>
    /// The name of a J1939 source address or a J1708 MID, or else the number as Helper formats it
    /// (the not-available marker -999 gives the not-available text).
    /// </summary>
    public static string GetSourceDescription(int Source, bool IsJ1708 = false)
    {
        if (IsJ1708)
        {
            if (Enum.IsDefined(typeof(J1708.MIDs), Source)) return Helper.FormatEnum((J1708.MIDs)Source);
        }
        else if (Source >= 0 && Source <= 255 && Enum.IsDefined(typeof(J1939.Sources), (byte)Source))
        {
            return Helper.FormatEnum((J1939.Sources)Source);
        }
        return Helper.FormatNumber(Source, false);
    }
}

/// <summary>
/// One J1939 DM4 freeze frame: the readings taken when a fault was set.
/// </summary>
public class FFItems
{
    public int Source;
    public int SPN;
    public int FMI;
    public short RPM;
    public short PctLoad;
    public TorqueModes TorqueMode = TorqueModes.NA;
    public short Speed;
    public double CoolantTemp;
    public short IntakePressure;
}

public class FreezeFrames
{
    public List<FFItems> Items = new List<FFItems>();

    public int Count
    {
        get { lock (Items) { return Items.Count; } }
    }

    /// <summary>
    /// DM4: each frame is a length byte and that many bytes: the 4-byte DTC, torque mode, boost
    /// (2 kPa/bit), engine speed (0.125 rpm/bit), load (1 %/bit), coolant (1 C/bit, -40) and
    /// vehicle speed (1/256 km/h per bit). The source's earlier frames are replaced.
    /// </summary>
    public void Update(byte Source, byte[] Data)
    {
        lock (Items)
        {
            Items.RemoveAll(Item => Item.Source == Source);
            int Ptr = 0;
            while (Ptr < Data.Length)
            {
                int Length = Data[Ptr];
                if (Length < 12 || Ptr + 1 + Length > Data.Length) break;
                int Index = Ptr + 1;
                FFItems Item = new FFItems();
                Item.Source = Source;
                Item.SPN = Data[Index] + (Data[Index + 1] << 8) + ((Data[Index + 2] & 0xE0) << 11);
                Item.FMI = Data[Index + 2] & 0x1F;
                Item.TorqueMode = (Data[Index + 4] & 0x0F) == 0x0F ? TorqueModes.NA : (TorqueModes)(Data[Index + 4] & 0x0F);
                Item.IntakePressure = (short)(Data[Index + 5] * 2);
                Item.RPM = (short)((Data[Index + 6] + (Data[Index + 7] << 8)) * 0.125);
                Item.PctLoad = Data[Index + 8];
                Item.CoolantTemp = Data[Index + 9] - 40;
                Item.Speed = (short)((Data[Index + 10] + (Data[Index + 11] << 8)) / 256);
                Items.Add(Item);
                Ptr += 1 + Length;
            }
        }
    }
}
