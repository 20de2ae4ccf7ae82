namespace FennoVan;

/// <summary>
/// Other names some files use for the selected app (App.FennoVanApp, an Apps value).
/// </summary>
public static class FennoVanApps
{
    public const Apps Logbook = Apps.Trucks;
}

public static class FennoVanProducts
{
    public const Apps CLT = Apps.Trucks;
}
