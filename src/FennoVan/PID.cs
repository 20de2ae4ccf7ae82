namespace FennoVan;

/// <summary>
/// The value a reading holds while no bus has reported it (the same as App.ID.NotSet).
/// </summary>
public static class PID
{
    public const short NA = App.ID.NotSet;
}

/// <summary>
/// The app's module numbers for J1708 MIDs (J1708.GetSource): the J1939 source address of the
/// same module, so faults and readings from both buses name their module alike.
/// </summary>
public enum BFMIDs
{
    Engine = (int)J1939.Sources.Engine,
    Transmission = (int)J1939.Sources.Transmission,
    Brakes = (int)J1939.Sources.Brakes,
    Instruments = (int)J1939.Sources.Instruments,
    ClimateControl = (int)J1939.Sources.ClimateControl,
    Body = (int)J1939.Sources.Body,
    VehicleManagement = (int)J1939.Sources.Cab,
}
