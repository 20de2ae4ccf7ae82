/*
 * Plain data holder pairing a dash utility with one gauge's id, name, type and kind flags.
 */
namespace FennoVan;

public class DashUtilitiesParms
	{
	public const string Key = "DashUtilities";
	public DashUtility DashUtility;
	public long GaugeId;
	/// <summary>
	/// Starts as an empty string rather than null.
	/// </summary>
	public string GaugeName = "";
	public BfVehicleDash.GaugeTypes GaugeType;
	public bool IsTextGauge, IsButtonGauge, IsGraphicGauge;
	}
