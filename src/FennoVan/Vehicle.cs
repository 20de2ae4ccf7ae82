/*
 * Combines live readings from the J1939, J1708 and OBD2 buses into single vehicle values,
 * preferring J1939, then J1708, then OBD2, and converting to imperial units when the Metric
 * setting is off. Many getters are not pure: they refresh cached fields, advance time-based
 * distance estimates, or write last-known values into App.Settings.Data and raise
 * App.Settings.IsUpdated so readings are still there after a disconnect. The nested Identification
 * class holds one component's VIN, make, model, unit number, serial number and software id, and
 * falls back to saved settings or demo values. Two timer-driven loops poll for VINs and component
 * identity until the matching Check methods see the data. InitializeDemoData fills the bus data
 * with fixed values for demo mode.
 */
using Syncfusion.Maui.Gauges;
using System.Text.Json.Serialization;
using static FennoVan.VehicleData;
namespace FennoVan;

public class Vehicle
{
	#region Properties
	//ECM IDS
	private bool EngineVINExists = false;
	private bool CabBodyVINExists = false;

	/// <summary>
	/// Component identity flags, one per requested component; all eight flags in this group and the
	/// next must be true before CheckInfo stops the info timer.
	/// </summary>
	private bool EngineIdExists = false;
	private bool CabBodyIdExists = false;
	private bool BrakesIdExists = false;
	private bool TransIdExists = false;

	/// <summary>
	/// Software id counterparts, handled the same way in the same eight-step sequence.
	/// </summary>
	private bool EngineSoftwareIdExists = false;
	private bool CabBodySoftwareIdExists = false;
	private bool BrakesSoftwareIdExists = false;
	private bool TransSoftwareIdExists = false;

	/// <summary>
	/// Created on first start by StartVINRequest and StartInfoRequest and stopped through
	/// Helper.StopTimer; Dispose stops both.
	/// </summary>
	private System.Threading.Timer VINRequestTimer;
	private System.Threading.Timer InfoRequestTimer;

	/// <summary>
	/// True while the matching retrieval loop is running. The Stop methods return at once when it
	/// is false, so a second call does nothing. IsRetrievingVIN is also used by GetVehicleInfo and
	/// StopVehicleInfo.
	/// </summary>
	private bool IsRetrievingVIN = false;
	private bool IsRetrievingInfo = false;
	/// <summary>
	/// Set while GetVehicleInfo has an engine id request outstanding.
	/// </summary>
	private bool IsRetrievingEngineId = false;

	/// <summary>
	/// The VIN timer stops after four requests have been sent without both VINs being found; engine
	/// and cab body sends count against the same limit.
	/// </summary>
	private const int MaxVINRetrievalRetries = 4;
	private int VINRetrievalRetries = 0;
	/// <summary>
	/// VINRetrievalSequence alternates between 0 and 1 for the engine and cab body VIN requests;
	/// InfoRetrievalSequence steps from 0 to 7 through the component id and software id requests.
	/// </summary>
	private int VINRetrievalSequence = 0;
	private int InfoRetrievalSequence = 0;

	/// <summary>
	/// Periods given to Helper.StartTimer for the VIN and info timers, returned by
	/// VehicleVINInterval and InfoInterval; InfoInterval is also passed with each info request.
	/// </summary>
	private const int VINIntervalDefault = 2000;
	private const int InfoIntervalDefault = 3000;

	public const int OdometerWarning = 4000;
	public const int OdometerAlert = 10000;

	/// <summary>
	/// Updated by CheckKeyOnOff from bus connection state and forced On in demo mode. IsKeyChanged
	/// is raised on each transition and reset by InitializeKeyState and ClearDemoData.
	/// </summary>
	public KeyStates KeyState = KeyStates.NA;
	public bool IsKeyChanged = false;

	/// <summary>
	/// Tire layout limits: 6 axles × 4 tires per axle gives MaxTires = 24.
	/// </summary>
	public const int MaxAxles = 6;
	public const int MaxTiresPerAxle = 4;
	public const int MaxTires = 24;

	/// <summary>
	/// Axle and tire counts for tire pressure monitoring; InitializeDemoData builds one demo tire
	/// for each of the TPMSTires entries.
	/// </summary>
	public int TPMSAxles;
	public int TPMSTires;

	/// <summary>
	/// Per-axle layout record; InitializeDemoData reads the matching Tires count from
	/// App.Settings.Data.TPMSAxles when it assigns tires to axles.
	/// </summary>
	public struct TPMSAxleClass
	{
		public int Tires;
		public bool IsTrailer;
	}

	/// <summary>
	/// One component's identity. Each getter returns the live backing value when it is not "NA",
	/// otherwise the value saved in settings for this ComponentType (or a demo value, for VIN), so
	/// an identity can show before the bus reports it. Setters trim, ignore repeats and, when
	/// SaveVehicleData is true, write the new value back to the matching settings field.
	/// </summary>
	public class Identification
	{
		/// <summary>
		/// Set at construction and used by every getter and setter to pick the settings field; a
		/// component type not handled in a branch falls through to "NA", and nothing is saved for
		/// it.
		/// </summary>
		ComponentTypes ComponentType;
		/// <summary>
		/// Values are persisted only when the user enabled SaveVehicleData and the app is not in
		/// demo mode, so demo identities never overwrite saved ones.
		/// </summary>
		private bool SaveVehicleData { get { return App.Settings.Data.SaveVehicleData && !App.IsDemoMode; } }

		/// <summary>
		/// Public flags that callers read to decide whether this component has been identified;
		/// InitializeDemoData sets them directly.
		/// </summary>
		public bool VINExists = false;
		public bool IdExists = false;
		public bool SoftwareIdExists = false;

		/// <summary>
		/// Scratch buffers that UpdateComponent rebuilds for each delimited field of a component id
		/// message.
		/// </summary>
		private byte[] MakeBytes = [];
		private byte[] ModelBytes = [];
		private byte[] SerialNoBytes = [];
		private byte[] UnitNoBytes = [];

		/// <summary>
		/// "NA" marks an unknown value, and the getters treat it as the signal to fall back to
		/// settings.
		/// </summary>
		private string _VIN = "NA";
		private string _Make = "NA";
		private string _Model = "NA";
		private string _UnitNo = "NA";
		private string _SerialNo = "NA";
		private string _SoftwareId = "NA";

		public Identification(ComponentTypes ComponentType)
		{
			// ComponentType is assigned first because the getters read just below branch on it.
			this.ComponentType = ComponentType;

			// Each assignment runs the getter while the backing field is still "NA", so the fields
			// are seeded from saved settings or demo VINs, and the Exists flags then show whether
			// anything was saved. For example, a saved Engine_Make of "X" gives IdExists = true
			// before any bus traffic.
			_VIN = VIN;
			_Make = Make;
			_Model = Model;
			_UnitNo = UnitNo;
			_SerialNo = SerialNo;
			_SoftwareId = SoftwareId;

			VINExists = _VIN != "NA";
			IdExists = _Make != "NA";
			SoftwareIdExists = _SoftwareId != "NA";

			MakeBytes = [];
			ModelBytes = [];
			UnitNoBytes = [];
			SerialNoBytes = [];
		}

		public string VIN
		{
			// Only Engine and CabBody have a VIN fallback; other component types return "NA". In
			// demo mode the static Demo_ VIN replaces the saved one.
			get
			{
				if (_VIN != "NA")
				{
					return _VIN;
				}
				else if (ComponentType == ComponentTypes.Engine)
				{
					if (App.IsDemoMode)
					{
						return Vehicle.Demo_EngineVIN;
					}
					return App.Settings.Data.Engine_VIN;
				}
				else if (ComponentType == ComponentTypes.CabBody)
				{
					if (App.IsDemoMode)
					{
						return Vehicle.Demo_CabBodyVIN;
					}
					return App.Settings.Data.CabBody_VIN;
				}
				else
				{
					return "NA";
				}
			}
			set
			{
				// Trim throws on a null value. An empty or all-space value resets the live field
				// to "NA" without clearing VINExists or touching settings, so the getter falls
				// back to the saved VIN again.
				value = value.Trim();

				if (value == "")
				{
					_VIN = "NA";
					return;
				}

				// Skipping an unchanged value keeps App.Settings.IsUpdated from being raised on
				// every repeated bus message.
				if (_VIN == value)
				{
					return;
				}

				_VIN = value;

				// The setters only ever set this flag to true.
				VINExists = true;

				if (SaveVehicleData)
				{
					if (ComponentType == ComponentTypes.Engine)
					{
						App.Settings.Data.Engine_VIN = _VIN;
					}
					else if (ComponentType == ComponentTypes.CabBody)
					{
						App.Settings.Data.CabBody_VIN = _VIN;
					}

					App.Settings.IsUpdated = true;
				}
			}
		}

		public string Make
		{
			// Unlike VIN, all four component types have a saved make. Demo mode is not consulted
			// here, so demo makes reach this object only through the setter.
			get
			{
				if (_Make != "NA")
				{
					return _Make;
				}

				if (ComponentType == ComponentTypes.Engine)
				{
					return App.Settings.Data.Engine_Make;
				}
				else if (ComponentType == ComponentTypes.CabBody)
				{
					return App.Settings.Data.CabBody_Make;
				}
				else if (ComponentType == ComponentTypes.Brakes)
				{
					return App.Settings.Data.Brakes_Make;
				}
				else if (ComponentType == ComponentTypes.Transmission)
				{
					return App.Settings.Data.Transmission_Make;
				}
				else
				{
					return "NA";
				}
			}
			set
			{
				value = value.Trim();

				if (value == "")
				{
					_Make = "NA";
					return;
				}

				if (_Make == value)
				{
					return;
				}

				_Make = value;

				// Make is the field that sets IdExists, which the Vehicle-level Engine, CabBody,
				// Brakes and Transmission properties use to choose between the J1939 and J1708
				// copies.
				IdExists = true;

				if (SaveVehicleData)
				{
					if (ComponentType == ComponentTypes.Engine)
					{
						App.Settings.Data.Engine_Make = _Make;
					}
					else if (ComponentType == ComponentTypes.CabBody)
					{
						App.Settings.Data.CabBody_Make = _Make;
					}
					else if (ComponentType == ComponentTypes.Brakes)
					{
						App.Settings.Data.Brakes_Make = _Make;
					}
					else if (ComponentType == ComponentTypes.Transmission)
					{
						App.Settings.Data.Transmission_Make = _Make;
					}
					App.Settings.IsUpdated = true;
				}
			}
		}

		public string Model
		{
			// Same fallback-and-save pattern as Make, but setting a model does not change any
			// Exists flag.
			get
			{
				if (_Model != "NA")
				{
					return _Model;
				}

				if (ComponentType == ComponentTypes.Engine)
				{
					return App.Settings.Data.Engine_Model;
				}
				else if (ComponentType == ComponentTypes.CabBody)
				{
					return App.Settings.Data.CabBody_Model;
				}
				else if (ComponentType == ComponentTypes.Brakes)
				{
					return App.Settings.Data.Brakes_Model;
				}
				else if (ComponentType == ComponentTypes.Transmission)
				{
					return App.Settings.Data.Transmission_Model;
				}
				else
				{
					return "NA";
				}
			}
			set
			{
				value = value.Trim();

				if (value == "")
				{
					_Model = "NA";
					return;
				}

				if (_Model == value)
				{
					return;
				}

				_Model = value;

				if (SaveVehicleData)
				{
					if (ComponentType == ComponentTypes.Engine)
					{
						App.Settings.Data.Engine_Model = _Model;
					}
					else if (ComponentType == ComponentTypes.CabBody)
					{
						App.Settings.Data.CabBody_Model = _Model;
					}
					else if (ComponentType == ComponentTypes.Brakes)
					{
						App.Settings.Data.Brakes_Model = _Model;
					}
					else if (ComponentType == ComponentTypes.Transmission)
					{
						App.Settings.Data.Transmission_Model = _Model;
					}
					App.Settings.IsUpdated = true;
				}
			}
		}

		public string UnitNo
		{
			get
			{
				if (_UnitNo != "NA")
				{
					return _UnitNo;
				}

				if (ComponentType == ComponentTypes.Engine)
				{
					return App.Settings.Data.Engine_UnitNo;
				}
				else if (ComponentType == ComponentTypes.CabBody)
				{
					return App.Settings.Data.CabBody_UnitNo;
				}
				else if (ComponentType == ComponentTypes.Brakes)
				{
					return App.Settings.Data.Brakes_UnitNo;
				}
				else if (ComponentType == ComponentTypes.Transmission)
				{
					return App.Settings.Data.Transmission_UnitNo;
				}
				else
				{
					return "NA";
				}
			}
			set
			{
				// Unlike the other setters this one does not trim, so " 12 " is stored as given
				// and only the exact empty string resets to "NA".
				if (value == "")
				{
					_UnitNo = "NA";
					return;
				}

				if (_UnitNo == value)
				{
					return;
				}

				_UnitNo = value;

				if (SaveVehicleData)
				{
					if (ComponentType == ComponentTypes.Engine)
					{
						App.Settings.Data.Engine_UnitNo = _UnitNo;
					}
					else if (ComponentType == ComponentTypes.CabBody)
					{
						App.Settings.Data.CabBody_UnitNo = _UnitNo;
					}
					else if (ComponentType == ComponentTypes.Brakes)
					{
						App.Settings.Data.Brakes_UnitNo = _UnitNo;
					}
					else if (ComponentType == ComponentTypes.Transmission)
					{
						App.Settings.Data.Transmission_UnitNo = _UnitNo;
					}
					App.Settings.IsUpdated = true;
				}
			}
		}

		public string SerialNo
		{
			get
			{
				if (_SerialNo != "NA")
				{
					return _SerialNo;
				}

				if (ComponentType == ComponentTypes.Engine)
				{
					return App.Settings.Data.Engine_SerialNo;
				}
				else if (ComponentType == ComponentTypes.CabBody)
				{
					return App.Settings.Data.CabBody_SerialNo;
				}
				else if (ComponentType == ComponentTypes.Brakes)
				{
					return App.Settings.Data.Brakes_SerialNo;
				}
				else if (ComponentType == ComponentTypes.Transmission)
				{
					return App.Settings.Data.Transmission_SerialNo;
				}
				else
				{
					return "NA";
				}
			}
			set
			{
				value = value.Trim();
				if (value == "")
				{
					_SerialNo = "NA";
					return;
				}

				if (_SerialNo == value)
				{
					return;
				}

				_SerialNo = value;

				if (SaveVehicleData)
				{
					if (ComponentType == ComponentTypes.Engine)
					{
						// On top of the SaveVehicleData check, the engine serial number is written
						// only outside demo mode.
						if (!App.IsDemoMode)
						{
							App.Settings.Data.Engine_SerialNo = _SerialNo;
						}
					}
					else if (ComponentType == ComponentTypes.CabBody)
					{
						App.Settings.Data.CabBody_SerialNo = _SerialNo;
					}
					else if (ComponentType == ComponentTypes.Brakes)
					{
						App.Settings.Data.Brakes_SerialNo = _SerialNo;
					}
					else if (ComponentType == ComponentTypes.Transmission)
					{
						App.Settings.Data.Transmission_SerialNo = _SerialNo;
					}
					App.Settings.IsUpdated = true;
				}
			}
		}

		public string SoftwareId
		{
			get
			{
				if (_SoftwareId != "NA")
				{
					return _SoftwareId;
				}

				if (ComponentType == ComponentTypes.Engine)
				{
					return App.Settings.Data.Engine_SoftwareId;
				}
				else if (ComponentType == ComponentTypes.CabBody)
				{
					return App.Settings.Data.CabBody_SoftwareId;
				}
				else if (ComponentType == ComponentTypes.Brakes)
				{
					return App.Settings.Data.Brakes_SoftwareId;
				}
				else if (ComponentType == ComponentTypes.Transmission)
				{
					return App.Settings.Data.Transmission_SoftwareId;
				}
				else
				{
					return "NA";
				}
			}
			set
			{
				value = value.Trim();
				if (value == "")
				{
					_SoftwareId = "NA";
					return;
				}

				if (_SoftwareId == value)
				{
					return;
				}

				_SoftwareId = value;

				// SoftwareIdExists is the flag CheckInfo watches before it removes the software id
				// request for this component.
				SoftwareIdExists = true;

				if (SaveVehicleData)
				{
					if (ComponentType == ComponentTypes.Engine)
					{
						App.Settings.Data.Engine_SoftwareId = _SoftwareId;
					}
					else if (ComponentType == ComponentTypes.CabBody)
					{
						App.Settings.Data.CabBody_SoftwareId = _SoftwareId;
					}
					else if (ComponentType == ComponentTypes.Brakes)
					{
						App.Settings.Data.Brakes_SoftwareId = _SoftwareId;
					}
					else if (ComponentType == ComponentTypes.Transmission)
					{
						App.Settings.Data.Transmission_SoftwareId = _SoftwareId;
					}
					App.Settings.IsUpdated = true;
				}
			}
		}

		/// <summary>
		/// Splits a component id payload on 0x2A delimiter bytes into make, model, serial number
		/// and unit number, in that order. The first pass only sizes the arrays from the delimiter
		/// positions; the second copies the non-delimiter bytes into them in sequence. For example,
		/// the 8 bytes A,*,B,*,C,*,D,* (with * as 0x2A) have delimiters at 1, 3, 5 and 7 and give
		/// four 1-byte fields.
		/// </summary>
		public void UpdateComponent(byte[] ComponentId)
		{
			// Reset so that sizes from a previous message do not carry into this one; the sizing
			// pass relies on Length == 0 meaning the field is not sized yet.
			MakeBytes = [];
			ModelBytes = [];
			UnitNoBytes = [];
			SerialNoBytes = [];

			for (int index = 0; index < ComponentId.Length; index++)
			{
				// Each delimiter closes the next unsized field, whose length is the index minus
				// the bytes and delimiters already used. In the example, the delimiter at index 5
				// gives SerialNo a length of 5 − 1 − 1 − 2 = 1.
				if (ComponentId[index] == 0x2A)
				{
					if (MakeBytes.Length == 0)
					{
						MakeBytes = new byte[index];
					}
					else if (ModelBytes.Length == 0)
					{
						ModelBytes = new byte[index - MakeBytes.Length - 1];
					}
					else if (SerialNoBytes.Length == 0)
					{
						SerialNoBytes = new byte[(index - MakeBytes.Length - ModelBytes.Length - 2)];
					}
					else if (UnitNoBytes.Length == 0)
					{
						UnitNoBytes = new byte[(index - MakeBytes.Length - ModelBytes.Length - SerialNoBytes.Length - 3)];
					}
				}
			}

			// A final field with no trailing delimiter is sized here from the total length. Only
			// the first still-empty field in this chain gets the tail, and Math.Max keeps the size
			// from going negative on short payloads.
			if (ModelBytes.Length == 0)
			{
				ModelBytes = new byte[Math.Max(0, ComponentId.Length - MakeBytes.Length - 1)];
			}
			else if (SerialNoBytes.Length == 0)
			{
				SerialNoBytes = new byte[Math.Max(0, ComponentId.Length - MakeBytes.Length - ModelBytes.Length - 1)];
			}
			else if (UnitNoBytes.Length == 0)
			{
				UnitNoBytes = new byte[Math.Max(0, ComponentId.Length - MakeBytes.Length - ModelBytes.Length - 1 - SerialNoBytes.Length - 1)];
			}

			short MakePos = 0;
			short ModelPos = 0;
			short SerialNoPos = 0;
			short UnitNoPos = 0;

			// Non-delimiter bytes fill Make, then Model, then SerialNo, then UnitNo; bytes beyond
			// all four sizes are dropped.
			for (int index = 0; index < ComponentId.Length; index++)
			{
				if (ComponentId[index] != 0x2A)
				{
					if (MakePos < MakeBytes.Length)
					{
						MakeBytes[MakePos] = ComponentId[index];
						MakePos++;
					}
					else if (ModelPos < ModelBytes.Length)
					{
						ModelBytes[ModelPos] = ComponentId[index];
						ModelPos++;
					}
					else if (SerialNoPos < SerialNoBytes.Length)
					{
						SerialNoBytes[SerialNoPos] = ComponentId[index];
						SerialNoPos++;
					}
					else if (UnitNoPos < UnitNoBytes.Length)
					{
						UnitNoBytes[UnitNoPos] = ComponentId[index];
						UnitNoPos++;
					}
				}
			}

			// Assigning through the properties trims, skips repeats, sets IdExists and may
			// persist; a field that converts to an empty string resets that value to "NA".
			Make = Helper.CANToString(MakeBytes);
			Model = Helper.CANToString(ModelBytes);
			UnitNo = Helper.CANToString(UnitNoBytes);
			SerialNo = Helper.CANToString(SerialNoBytes);
		}

		public void UpdateSoftwareId(byte[] PGNBytes)
		{
			// The whole payload becomes the software id; it is not split, so any delimiter bytes
			// stay in the string.
			SoftwareId = Helper.CANToString(PGNBytes);
		}
	}

	/// <summary>
	/// The unit choice is read from settings on each access, so the getters below convert at read
	/// time.
	/// </summary>
	public bool IsMetric { get { return App.Settings.Data.Metric; } }
	public bool IsKeyOn { get { return KeyState == KeyStates.On; } }
	public bool IsKeyOff { get { return KeyState == KeyStates.Off; } }

	#endregion

	#region Simulator
	public const string InfoNA = "NA";

	#region Demo_Data
	/// <summary>
	/// Demo values. The consts are fixed; the static fields are filled by InitializeDemoData, and
	/// the temperatures among them are computed from the _Imperial consts with
	/// Helper.FarenheitToCelcius.
	/// </summary>
	public const bool Demo_IsKeyOn = true;

	/// <summary>
	/// Static, and reassigned by InitializeDemoData; in demo mode the Identification VIN getter
	/// reads the two demo VINs.
	/// </summary>
	public static string Demo_EngineVIN = "NA";
	public static string Demo_EngineMake = "NA";
	public static string Demo_EngineModel = "NA";
	public static string Demo_EngineUnitNo = "NA";
	public static string Demo_EngineSerialNo = "NA";
	public static string Demo_EngineSoftwareId = "NA";

	public static string Demo_CabBodyVIN = "NA";
	public static string Demo_CabBodyMake = "NA";
	public static string Demo_CabBodyModel = "NA";
	public static string Demo_CabBodyUnitNo = "NA";
	public static string Demo_CabBodySerialNo = "NA";
	public static string Demo_CabBodySoftwareId = "NA";

	/// <summary>
	/// Brakes and transmission demo identity is fixed; InitializeDemoData copies it into the J1939
	/// Brakes and Transmission objects.
	/// </summary>
	public const string Demo_BrakesMake = "MERWB";
	public const string Demo_BrakesModel = "ABS 4008651630";
	public const string Demo_BrakesUnitNo = "NA";
	public const string Demo_BrakesSerialNo = "694407";
	public const string Demo_BrakesSoftwareId = "NA";

	public const string Demo_TransMake = "EATON";
	public const string Demo_TransModel = "FO-xxE318B-MXP";
	public const string Demo_TransUnitNo = "NA";
	public const string Demo_TransSerialNo = "318295";
	public const string Demo_TransSoftwareId = "NA";

	public const short Demo_RPM = 1730;
	public static short Demo_Speed;
	public static short Demo_CruiseSpeed;
	public static short Demo_MaxSpeed;
	public const short Demo_Speed_Imperial = 60;
	public const short Demo_MaxSpeed_Imperial = 70;
	public const short Demo_CruiseSpeed_Imperial = 60;
	public static double Demo_Distance;
	public static double Demo_Odometer;
	public const double Demo_Distance_Imperial = 139047;
	public const double Demo_Odometer_Imperial = 135046;
	public static short Demo_MaxTorque;
	public const short Demo_MaxTorque_Imperial = 1000;

	public const double Demo_MilesCounter = 2700.92;
	public const double Demo_HoursCounter = 1458.32;
	public const double Demo_TripMeterDistance = 134308;
	public const double Demo_TripMeterFuelUsed = 20973.5;
	public const double Demo_TripMeterFuelEconomy = 6.4036999070255325;

	public const double Demo_IdleFuelUsed_Imperial = 1407.3;
	public const double Demo_NormalFuelUsed_Imperial = 21093.5;
	public const double Demo_GaseousFuelUsed_Imperial = 21093.5;
	public static double Demo_IdleFuelUsed;
	public static double Demo_NormalFuelUsed;
	public static double Demo_GaseousFuelUsed;
	public static double Demo_DefTotalUsed;
	public const short Demo_PrimaryFuelCapacity = 100;
	public const short Demo_SecondaryFuelCapacity = 50;
	/// <summary>
	/// The total demo capacity is 100 + 50 = 150; PrimaryFuelCapacity and SecondaryFuelCapacity
	/// fall back to these parts in demo mode when they are not set.
	/// </summary>
	public const short Demo_FuelCapacity = Demo_PrimaryFuelCapacity + Demo_SecondaryFuelCapacity;
	public const short Demo_PrimaryFuelLevel = 80;
	public const short Demo_SecondaryFuelLevel = 100;
	public const short Demo_FuelLevel = 0;
	public const double Demo_FuelRate_Imperial = 8.6;
	public static double Demo_FuelRate;
	public const double Demo_InstFuelEcon_Imperial = 4.16;
	public static double Demo_InstFuelEcon;
	public const double Demo_InternalAvgFuelEcon_Imperial = 5.73;
	public static double Demo_InternalAvgFuelEcon;
	public const double Demo_FuelRemaining = 0;
	public const double Demo_DistanceRemaining = 0;
	public const double Demo_TotalHours = 72916;
	public const double Demo_IdleHours = 9372;
	public const double Demo_HoursRemaining = 63;

	public const double Demo_OilTemp_Imperial = 150;
	public const double Demo_TransTemp_Imperial = 200;
	public const double Demo_IntakeTemp_Imperial = 120;
	public const double Demo_CoolantTemp_Imperial = 180;
	public const double Demo_ExhaustTemp_Imperial = 1100;
	public const double Demo_RetarderTemp_Imperial = 150;
	public const double Demo_AmbientTemp_Imperial = 72;
	public static double Demo_OilTemp;
	public static double Demo_DefTemp;
	public static double Demo_TireTemp;
	public static double Demo_IntakeTemp;
	public static double Demo_TransTemp;
	public static double Demo_CoolantTemp;
	public static double Demo_ExhaustTemp;
	public static double Demo_AmbientTemp;
	public static double Demo_RetarderTemp;

	public static double Demo_BarPressure;
	public static double Demo_OilPressure;
	public static double Demo_FuelPressure;
	public static double Demo_TirePressure;
	public static double Demo_DPFIntakePressure;
	public static double Demo_IntakePressure;
	public static double Demo_CoolantPressure;
	public static double Demo_CrankcasePressure;
	public const double Demo_BarPressure_Imperial = 29.92;
	public const double Demo_OilPressure_Imperial = 53.7;
	public const double Demo_FuelPressure_Imperial = 75.5;
	public const double Demo_IntakePressure_Imperial = 28.61;
	public const double Demo_CoolantPressure_Imperial = 15;
	public const double Demo_CrankcasePressure_Imperial = 2.5;
	public static double Demo_BrakeAppPressure;
	public static double Demo_BrakePrimaryPressure;
	public static double Demo_BrakeSecondaryPressure;
	public const short Demo_ExhaustBrake = 20;
	public const short Demo_RetarderPercent = 30;
	public const double Demo_BrakeAppPressure_Imperial = 43.7;
	public const double Demo_BrakePrimaryPressure_Imperial = 121;
	public const double Demo_BrakeSecondaryPressure_Imperial = 123;

	public const short Demo_EngineLoad = 54;
	public const short Demo_EngineTorque = 45;
	public const short Demo_DriverTorque = 41;
	public const TorqueModes Demo_TorqueMode = TorqueModes.AccelPedal;
	public const short Demo_FanSpeed = 65;
	public const FanStates Demo_FanState = FanStates.Engine;

	public const short Demo_TransCurrentGear = 6;
	public const short Demo_TransSelectedGear = 5;
	public const string Demo_TransCurrentGearText = "D6";
	public const string Demo_TransSelectedGearText = "D5";
	public const short Demo_TransInShaftSpeed = 2530;
	public const short Demo_TransOutShaftSpeed = 1730;
	public const SwitchStates Demo_TransTorqueLockup = SwitchStates.Off;
	public const short Demo_TransControllingSource = 3;
	public const SwitchStates Demo_TransShiftInProcess = SwitchStates.Off;

	public const short Demo_CoolantLevel = 100;
	public const short Demo_ThrottlePos = 10;
	public const short Demo_AccPedalPos = 10;
	public const double Demo_BatteryPotential = 14.5;
	public const SwitchStates Demo_BrakeSwitch = SwitchStates.Off;
	public const SwitchStates Demo_ClutchSwitch = SwitchStates.Off;
	public const SwitchStates Demo_ParkBrakeSwitch = SwitchStates.Off;

	public const SwitchStates Demo_CruiseActive = SwitchStates.Off;
	public const SwitchStates Demo_CruiseSwitch = SwitchStates.On;
	public const SwitchStates Demo_CruiseSet = SwitchStates.On;
	public const SwitchStates Demo_CruiseCoast = SwitchStates.Off;
	public const SwitchStates Demo_CruiseResume = SwitchStates.Off;
	public const SwitchStates Demo_CruiseAccel = SwitchStates.On;
	public const CruiseStates Demo_CruiseState = CruiseStates.Ready;

	public const double Demo_DefConcentration = 32.5;
	public const double Demo_DefTemp_Imperial = 78;
	public const short Demo_DefLevel = 75;
	public const short Demo_DefCapacity = 10;
	public const double Demo_DefEconomy_Imperial = 285;
	public static double Demo_DefEconomy;
	public const double Demo_DefRemaining = 7;
	public const double Demo_DefDistToEmpty = 1995;

	public const short Demo_DPFAshPercent = 10;
	public const short Demo_DPFSootPercent = 20;
	public const double Demo_DPFIntakeTemp_Imperial = 600;
	public const double Demo_DPFExhaustTemp_Imperial = 900;
	public const double Demo_DPFIntakePressure_Imperial = 1.30;
	public static double Demo_DPFIntakeTemp;
	public static double Demo_DPFExhaustTemp;

	public const double Demo_DefTotalUsed_Imperial = 536;
	public const int Demo_DPFRegenTime = 1080 * 36;
	public const double Demo_DPFRegenDistance = 620;

	public const double Demo_TireTemp_Imperial = 120;
	public const double Demo_TirePressure_Imperial = 115;
	public const RegenStates Demo_RegenState = RegenStates.Active;
	public const SwitchStates Demo_RegenForceSwitch = SwitchStates.Off;
	public const SwitchStates Demo_RegenInhibitSwitch = SwitchStates.Off;

	public const int Demo_InputBuffer = 25;

	public const string Demo_FaultNotes = "Needs shop work";

	#endregion

	#endregion

	#region Fields

	/// <summary>
	/// Tracks whether CheckEngineStarted has already stamped EngineStartTime for the current run.
	/// </summary>
	private bool IsEngineStarted;

	#endregion

	#region DataFields

	/// <summary>
	/// Resets the request tracking, reinitialises the three bus layers and zeroes the time-based
	/// distance estimates. With TimeDistance and TimeOdometer at 0, CheckTimeDistance and
	/// CheckTimeOdometer do nothing until LoResDistance or LoResOdometer sees a new ECM value.
	/// </summary>
	internal void Initialize()
	{
		EngineVINExists = false;
		CabBodyVINExists = false;

		EngineIdExists = false;
		CabBodyIdExists = false;
		TransIdExists = false;
		BrakesIdExists = false;

		EngineSoftwareIdExists = false;
		CabBodySoftwareIdExists = false;
		TransSoftwareIdExists = false;
		BrakesSoftwareIdExists = false;

		J1939.Initialize();
		J1708.Initialize();
		OBD2.Initialize();

		TimeDistance = 0;
		DistancePrevTime = 0;
		TimeOdometer = 0;
		OdometerPrevTime = 0;
	}

	#region DemoMode

	/// <summary>
	/// Fills the J1939 data with fixed demo readings, identities, tires and faults, then turns the
	/// key on. The connection flags are cleared first.
	/// </summary>
	public void InitializeDemoData()
	{
		App.HasBeenConnected = false;
		App.WasAuthenticated = false;

		if (App.Settings.Data.IgnoreVehicleData)
		{
			Demo_CabBodyVIN = "NA";
			Demo_CabBodyMake = "NA";
			Demo_CabBodyModel = "NA";
			Demo_CabBodyUnitNo = "NA";
			Demo_CabBodySerialNo = "NA";
			Demo_CabBodySoftwareId = "NA";

			Demo_EngineVIN = "NA";
			Demo_EngineMake = "NA";
			Demo_EngineModel = "NA";
			Demo_EngineUnitNo = "NA";
			Demo_EngineSerialNo = "NA";
			Demo_EngineSoftwareId = "NA";
		}

		// The app variant chooses the demo cab body identity; the engine identity is the same in
		// both branches.
		if (App.FennoVanApp == Apps.Trucks)
		{
			Demo_CabBodyVIN = "1FUJBBCK37PX18496";
			Demo_CabBodyMake = "Freightliner";
			Demo_CabBodyModel = "Columbia";
			Demo_CabBodyUnitNo = "T-768";
			Demo_CabBodySerialNo = "AB8197";
			Demo_CabBodySoftwareId = "16838060*14702937";

			Demo_EngineVIN = "472901S0003450";
			Demo_EngineMake = "Detroit Diesel";
			Demo_EngineModel = "D472901";
			Demo_EngineUnitNo = "NA";
			Demo_EngineSerialNo = "472901S0003450";
			Demo_EngineSoftwareId = "03882010*00056952*2126*06610928";
		}
		else
		{
			Demo_CabBodyVIN = "5VBBA37A8GA116483";
			Demo_CabBodyMake = "Tiffin";
			Demo_CabBodyModel = "Allegro Bus";
			Demo_CabBodyUnitNo = "NA";
			Demo_CabBodySerialNo = "AB8197";
			Demo_CabBodySoftwareId = "16838060*14702937";

			Demo_EngineVIN = "472901S0003450";
			Demo_EngineMake = "Detroit Diesel";
			Demo_EngineModel = "D472901";
			Demo_EngineUnitNo = "NA";
			Demo_EngineSerialNo = "472901S0003450";
			Demo_EngineSoftwareId = "03882010*00056952*2126*06610928";
		}

		// Metric demo values stored in the bus layer; the getters convert them for imperial
		// display in the same way as live data.
		Demo_Speed = 96;
		Demo_CruiseSpeed = 96;
		Demo_MaxSpeed = 112;
		Demo_Distance = 223774.45516800001;
		Demo_Odometer = 217335.46982400003;
		Demo_MaxTorque = 1355;
		Demo_IdleFuelUsed = 5327.2100036232;
		Demo_NormalFuelUsed = 79847.583465804;
		Demo_GaseousFuelUsed = 79847.583465804;
		Demo_DefTotalUsed = 2028.980716224;
		Demo_FuelRate = 32.5545415144;
		Demo_InstFuelEcon = 1.76859781696;
		Demo_InternalAvgFuelEcon = 2.4360734353800004;
		// Temperatures are held in Celsius, so the Fahrenheit _Imperial values are converted here.
		Demo_OilTemp = Helper.FarenheitToCelcius(150);
		Demo_DefTemp = Helper.FarenheitToCelcius(Demo_DefTemp_Imperial);
		Demo_TireTemp = Helper.FarenheitToCelcius(120);
		Demo_IntakeTemp = Helper.FarenheitToCelcius(120);
		Demo_TransTemp = Helper.FarenheitToCelcius(Demo_TransTemp_Imperial);
		Demo_CoolantTemp = Helper.FarenheitToCelcius(Demo_CoolantTemp_Imperial);
		Demo_ExhaustTemp = Helper.FarenheitToCelcius(Demo_ExhaustTemp_Imperial);
		Demo_AmbientTemp = Helper.FarenheitToCelcius(Demo_AmbientTemp_Imperial);
		Demo_RetarderTemp = Helper.FarenheitToCelcius(150);
		Demo_DPFIntakeTemp = Helper.FarenheitToCelcius(Demo_DPFIntakeTemp_Imperial);
		Demo_DPFExhaustTemp = Helper.FarenheitToCelcius(Demo_DPFExhaustTemp_Imperial);
		Demo_BarPressure = 101.3207888;
		Demo_OilPressure = 370.248612;
		Demo_FuelPressure = 520.55438;
		Demo_TirePressure = 792.8974;
		Demo_DPFIntakePressure = 8.963188;
		Demo_IntakePressure = 197.2590836;
		Demo_CoolantPressure = 103.42139999999999;
		Demo_CrankcasePressure = 17.2369;
		Demo_BrakeAppPressure = 301.301012;
		Demo_BrakePrimaryPressure = 834.26596;
		Demo_BrakeSecondaryPressure = 848.05548;
		// Worked example: 223774.455 / 2028.981 ≈ 110.3 units of distance per unit of DEF.
		Demo_DefEconomy = Demo_Distance / Demo_DefTotalUsed;

		// Only J1939 is filled, so every Vehicle getter that prefers J1939 reads these values.
		J1939.Data.RPM = Demo_RPM;
		J1939.Data.Speed = Demo_Speed;
		J1939.Data.LoResMaxSpeed = Demo_MaxSpeed;
		J1939.Data.LoResDistance = Demo_Distance;
		J1939.Data.LoResOdometer = Demo_Odometer;
		J1939.Data.EngineLoad = Demo_EngineLoad;
		J1939.Data.EngineTorque = Demo_EngineTorque;
		J1939.Data.DriverTorque = Demo_DriverTorque;
		J1939.Data.MaxTorque = Demo_MaxTorque;
		J1939.Data.TorqueMode = Demo_TorqueMode;
		J1939.Data.FanSpeed = Demo_FanSpeed;
		J1939.Data.FanState = Demo_FanState;
		J1939.Data.CruiseSpeed = Demo_CruiseSpeed;
		J1939.Data.CruiseActive = Demo_CruiseActive;
		J1939.Data.CruiseSwitch = Demo_CruiseSwitch;
		J1939.Data.CruiseSet = Demo_CruiseSet;
		J1939.Data.CruiseCoast = Demo_CruiseCoast;
		J1939.Data.CruiseResume = Demo_CruiseResume;
		J1939.Data.CruiseAccel = Demo_CruiseAccel;
		J1939.Data.CruiseState = Demo_CruiseState;
		J1939.Data.IdleFuelUsed = Demo_IdleFuelUsed;
		J1939.Data.LoResFuelUsed = Demo_NormalFuelUsed;
		J1939.Data.GaseousFuelUsed = Demo_GaseousFuelUsed;
		J1939.Data.PrimaryFuelLevel = Demo_PrimaryFuelLevel;
		J1939.Data.SecondaryFuelLevel = Demo_SecondaryFuelLevel;
		J1939.Data.FuelRate = Demo_FuelRate;
		J1939.Data.InstFuelEcon = Demo_InstFuelEcon;
		J1939.Data.AvgFuelEcon = Demo_InternalAvgFuelEcon;
		J1939.Data.TotalHours = Demo_TotalHours;
		J1939.Data.IdleHours = Demo_IdleHours;
		J1939.Data.OilTemp = Demo_OilTemp;
		J1939.Data.TransTemp = Demo_TransTemp;
		J1939.Data.IntakeTemp = Demo_IntakeTemp;
		J1939.Data.CoolantTemp = Demo_CoolantTemp;
		J1939.Data.ExhaustTemp = Demo_ExhaustTemp;
		J1939.Data.RetarderTemp = Demo_RetarderTemp;
		J1939.Data.AmbientTemp = Demo_AmbientTemp;
		J1939.Data.OilPressure = Demo_OilPressure;
		J1939.Data.FuelPressure = Demo_FuelPressure;
		J1939.Data.IntakePressure = Demo_IntakePressure;
		J1939.Data.CoolantPressure = Demo_CoolantPressure;
		J1939.Data.CrankcasePressure = Demo_CrankcasePressure;
		J1939.Data.BarPressure = Demo_BarPressure;
		J1939.Data.ExhaustBrake = Demo_ExhaustBrake;
		J1939.Data.RetarderPercent = Demo_RetarderPercent;
		J1939.Data.BrakeAppPressure = Demo_BrakeAppPressure;
		J1939.Data.BrakePrimaryPressure = Demo_BrakePrimaryPressure;
		J1939.Data.BrakeSecondaryPressure = Demo_BrakeSecondaryPressure;
		J1939.Data.TransCurrentGear = Demo_TransCurrentGear;
		J1939.Data.TransSelectedGear = Demo_TransSelectedGear;
		J1939.Data.TransCurrentGearText = Demo_TransCurrentGearText;
		J1939.Data.TransSelectedGearText = Demo_TransSelectedGearText;
		J1939.Data.TransInShaftSpeed = Demo_TransInShaftSpeed;
		J1939.Data.TransOutShaftSpeed = Demo_TransOutShaftSpeed;
		J1939.Data.TransTorqueLockup = Demo_TransTorqueLockup;
		J1939.Data.TransControllingSource = Demo_TransControllingSource;
		J1939.Data.TransShiftInProcess = Demo_TransShiftInProcess;
		J1939.Data.CoolantLevel = Demo_CoolantLevel;
		J1939.Data.ThrottlePos = Demo_ThrottlePos;
		J1939.Data.AccPedalPos = Demo_AccPedalPos;
		J1939.Data.BatteryPotential = Demo_BatteryPotential;
		J1939.Data.BrakeSwitch = Demo_BrakeSwitch;
		J1939.Data.ClutchSwitch = Demo_ClutchSwitch;
		J1939.Data.ParkBrakeSwitch = Demo_ParkBrakeSwitch;
		J1939.Data.DefTemp = Demo_DefTemp;
		J1939.Data.DefLevel = Demo_DefLevel;
		J1939.Data.DefUsed = Demo_DefTotalUsed;
		J1939.Data.DefConcentration = Demo_DefConcentration;
		J1939.Data.DefFluidTemp = Demo_DefTemp;
		J1939.Data.DPFIntakePressureHiRes = Demo_DPFIntakePressure;
		J1939.Data.DPFIntakeTemp = Demo_DPFIntakeTemp;
		J1939.Data.DPFExhaustTemp = Demo_DPFExhaustTemp;
		J1939.Data.DPFAshPercent = Demo_DPFAshPercent;
		J1939.Data.DPFSootPercent = Demo_DPFSootPercent;
		J1939.Data.RegenState = Demo_RegenState;
		J1939.Data.RegenTime = Demo_DPFRegenTime;
		J1939.Data.RegenDistance = Demo_DPFRegenDistance;
		J1939.Data.RegenForceSwitch = Demo_RegenForceSwitch;
		J1939.Data.RegenInhibitSwitch = Demo_RegenInhibitSwitch;

		if (App.FennoVanApp == Apps.Trucks)
		{
			// The truck variant raises the counters by fixed amounts after they are copied, so
			// only J1939.Data holds the larger values; the Demo_ statics keep the base numbers.
			J1939.Data.LoResDistance += 1000000;
			J1939.Data.LoResOdometer += 1000000;
			J1939.Data.IdleFuelUsed += 1000;
			J1939.Data.LoResFuelUsed += 10000;
			J1939.Data.TotalHours += 100000;
			J1939.Data.IdleHours += 10000;
		}

		// The Exists flags are set before the values, so the Vehicle-level Engine and CabBody
		// properties pick the J1939 objects even when a demo value is "NA".
		J1939.Data.CabBody.IdExists = true;
		J1939.Data.CabBody.VINExists = true;
		J1939.Data.CabBody.SoftwareIdExists = true;
		J1939.Data.CabBody.VIN = Demo_CabBodyVIN;
		J1939.Data.CabBody.Make = Demo_CabBodyMake;
		J1939.Data.CabBody.Model = Demo_CabBodyModel;
		J1939.Data.CabBody.UnitNo = Demo_CabBodyUnitNo;
		J1939.Data.CabBody.SerialNo = Demo_CabBodySerialNo;
		J1939.Data.CabBody.SoftwareId = Demo_CabBodySoftwareId;

		J1939.Data.Engine.IdExists = true;
		J1939.Data.Engine.VINExists = true;
		J1939.Data.Engine.SoftwareIdExists = true;
		J1939.Data.Engine.VIN = Demo_EngineVIN;
		J1939.Data.Engine.Make = Demo_EngineMake;
		J1939.Data.Engine.Model = Demo_EngineModel;
		J1939.Data.Engine.UnitNo = Demo_EngineUnitNo;
		J1939.Data.Engine.SerialNo = Demo_EngineSerialNo;
		J1939.Data.Engine.SoftwareId = Demo_EngineSoftwareId;

		// Brakes and transmission have no VIN, so only IdExists and SoftwareIdExists are forced.
		J1939.Data.Brakes.IdExists = true;
		J1939.Data.Brakes.SoftwareIdExists = true;
		J1939.Data.Brakes.Make = Demo_BrakesMake;
		J1939.Data.Brakes.Model = Demo_BrakesModel;
		J1939.Data.Brakes.UnitNo = Demo_BrakesUnitNo;
		J1939.Data.Brakes.SerialNo = Demo_BrakesSerialNo;
		J1939.Data.Brakes.SoftwareId = Demo_BrakesSoftwareId;

		J1939.Data.Transmission.IdExists = true;
		J1939.Data.Transmission.SoftwareIdExists = true;
		J1939.Data.Transmission.Make = Demo_TransMake;
		J1939.Data.Transmission.Model = Demo_TransModel;
		J1939.Data.Transmission.UnitNo = Demo_TransUnitNo;
		J1939.Data.Transmission.SerialNo = Demo_TransSerialNo;
		J1939.Data.Transmission.SoftwareId = Demo_TransSoftwareId;

		// Builds TPMSTires demo tires by walking the per-axle counts in
		// App.Settings.Data.TPMSAxles; that list must have an entry for every axle the tire count
		// reaches.
		if (TPMSTires > 0)
		{
			int TireNo = 0;
			int TireInAxleNo = 0;

			J1939.Data.Tires = new VehicleData.TireClass[TPMSTires];

			for (int index = 0; index < J1939.Data.Tires.Length; index++)
			{
				J1939.Data.Tires[index] = new VehicleData.TireClass();
				// TireNo is the axle index and TireInAxleNo the position on that axle; Axle and
				// Number are recorded before either one advances.
				J1939.Data.Tires[index].Axle = TireNo;
				J1939.Data.Tires[index].Number = TireInAxleNo;

				if (App.Settings.Data.TPMSAxles[TireNo].Tires == 2 && TireInAxleNo == 4)
				{
					//skip last number.
					J1939.Data.Tires[index].Number = 2;
				}

				// Moves to the next axle after the last position on this one. For axles of 2 and 4
				// tires, indices 0–1 get axle 0 positions 0–1, and indices 2–5 get axle 1
				// positions 0–3.
				if (TireInAxleNo == App.Settings.Data.TPMSAxles[TireNo].Tires - 1)
				{
					TireNo++; TireInAxleNo = 0;
				}
				else
				{
					TireInAxleNo++;
				}

				J1939.Data.Tires[index].Pressure = Demo_TirePressure;
				J1939.Data.Tires[index].Temperature = Demo_TireTemp;
				J1939.Data.Tires[index].LeakageRate = 0;
				J1939.Data.Tires[index].Status = TireStatuses.OK;
				J1939.Data.Tires[index].SensorStatus = TireSensorStatuses.On;
				J1939.Data.Tires[index].TemperatureStatus = TireTemperatureStatuses.OK;
				J1939.Data.Tires[index].ElectricalFault = TireElectricalFaults.OK;
				J1939.Data.Tires[index].PressureLevel = TirePressureLevels.OK;
			}

			// Tire index 1 becomes the leaking, under-pressure tire, so with the demo data
			// TireAlertIndex returns 1 and TireAlertDanger(2) returns true.
			J1939.Data.Tires[1].Pressure = 551.5808;
			J1939.Data.Tires[1].LeakageRate = 373.4661666666667;
			J1939.Data.Tires[1].Status = TireStatuses.Leaking;
			J1939.Data.Tires[1].PressureLevel = TirePressureLevels.Under;

			// The block below writes index 2 when there are at least 3 tires, and index 3 only
			// when there are at least 4.
			if (TPMSTires > 2)
			{
				J1939.Data.Tires[2].Temperature = Helper.FarenheitToCelcius(Demo_CoolantTemp_Imperial);
				J1939.Data.Tires[2].Status = TireStatuses.OK;
				J1939.Data.Tires[2].TemperatureStatus = TireTemperatureStatuses.Over;
				if (TPMSTires > 3)
				{
					J1939.Data.Tires[3].Status = TireStatuses.Error;
					J1939.Data.Tires[3].SensorStatus = TireSensorStatuses.Off;
				}

				if (TPMSTires > 4)
				{
					J1939.Data.Tires[4].ElectricalFault = TireElectricalFaults.Faulted;
				}
			}
		}

		// The demo faults are added by the J1939 data layer; ClearDemoFaults clears only its
		// active list.
		J1939.Data.AddDemoFaults();

		// RPM now reads the demo 1730 from J1939, so CheckEngineStarted records an engine start
		// time.
		KeyState = KeyStates.On;
		IsKeyChanged = true;
		CheckEngineStarted(RPM);
	}

	public void ClearDemoData()
	{
		// Reinitialises the buses and the key state, then reruns CheckEngineStarted with whatever
		// RPM is left; a non-positive RPM resets EngineStartTime.
		Initialize();
		KeyState = KeyStates.NA;
		IsKeyChanged = false;
		CheckEngineStarted(RPM);
	}

	public void ClearDemoFaults()
	{
		J1939.Data.ActiveFaults.Clear();
	}

	#endregion

	public void InitializeKeyState()
	{
		// Demo mode starts with the key on; otherwise the key is unknown until CheckKeyOnOff sees
		// a bus connection state.
		if (App.IsDemoMode)
		{
			KeyState = KeyStates.On;
		}
		else
		{
			KeyState = KeyStates.NA;
		}
		IsKeyChanged = false;
	}

	public async Task InitializeKeyOff()
	{
		// Ends the running trip first, if there is one, then lets each bus that is not ignored
		// reset its key-off state, and finally refreshes the GUI.
		if (App.Trip.IsStarted)
		{
			await App.Trip.InitializeKeyOff();
		}

		if (!J1939.IgnoreBus) { J1939.Data.InitializeKeyOff(); }
		if (!J1708.IgnoreBus) { J1708.Data.InitializeKeyOff(); }
		if (!OBD2.IgnoreBus) { OBD2.Data.InitializeKeyOff(); }
		await App.UpdateGUI(false);
	}

	public async Task CheckKeyOnOff(bool IgnoreKeyState = false)
	{
		// A connected CAN or J1708 bus counts as key on, and both disconnected count as key off.
		// Each transition raises IsKeyChanged and may show a message; IgnoreKeyState forces the
		// transition even when the state already matches.
		if (Adapter.CANBus == BusStates.Connected || Adapter.J1708Bus == BusStates.Connected)
		{
			if (KeyState == KeyStates.NA || KeyState == KeyStates.Off || IgnoreKeyState == true)
			{
				KeyState = KeyStates.On;
				IsKeyChanged = true;

				if (App.Settings.Data.ShowKeyOnOff)
				{
					App.Alert.ShowQuickInfoMessage(GetKeyOnOffText(Language.Base.Alert_KeyIsOn));
				}
				// Returning here keeps a connected bus from reaching the key-off check below.
				return;
			}
		}

		// Key off needs both buses disconnected and either a previous On state or a forced check,
		// so an NA state stays NA when nothing has connected.
		if (Adapter.CANBus != BusStates.Connected && Adapter.J1708Bus != BusStates.Connected && (KeyState == KeyStates.On || IgnoreKeyState == true))
		{
			KeyState = KeyStates.Off;
			IsKeyChanged = true;

			if (App.Settings.Data.ShowKeyOnOff)
			{
				App.Alert.ShowQuickInfoMessage(GetKeyOnOffText(Language.Base.Alert_KeyIsOff));
			}

			// Awaited after the state change, so InitializeKeyOff runs with KeyState already Off.
			await InitializeKeyOff();
		}
	}

	/// <summary>
	/// Engine Start Time in Ticks set only one time when engine is started.
	/// </summary>
	public long EngineStartTime = long.MaxValue;
	public bool CheckEngineStarted(int RPM)
	{
		// An RPM of zero or less resets the start time to long.MaxValue; only the first positive
		// reading after that stamps UtcNow ticks. For example, the readings 0, 800 and 900 give
		// MaxValue, then a timestamp at 800 that is kept at 900.
		if (RPM <= 0)
		{
			EngineStartTime = long.MaxValue;
			IsEngineStarted = false;
		}
		else if (!IsEngineStarted)
		{
			IsEngineStarted = true;
			EngineStartTime = DateTime.UtcNow.Ticks;
		}
		return IsEngineStarted;
	}

	#region Data

	#region Vehicle

	private string GetKeyOnOffText(string KeyOnOffText)
	{
		string KeyOnOff = KeyOnOffText;
		// In demo mode a prefix is added to key on and key off messages.
		if (App.IsDemoMode) { KeyOnOff = Language.Base.Demo_Prefix + KeyOnOff; }
		return KeyOnOff;
	}
	#endregion

	#region ECM

	/// <summary>
	/// Each component uses the J1939 identity once it has a make (IdExists), otherwise the J1708
	/// one; OBD2 is not consulted for identity.
	/// </summary>
	public Identification Engine { get { return J1939.Data.Engine.IdExists ? J1939.Data.Engine : J1708.Data.Engine; } }
	public Identification CabBody { get { return J1939.Data.CabBody.IdExists ? J1939.Data.CabBody : J1708.Data.CabBody; } }
	public Identification Brakes { get { return J1939.Data.Brakes.IdExists ? J1939.Data.Brakes : J1708.Data.Brakes; } }
	public Identification Transmission { get { return J1939.Data.Transmission.IdExists ? J1939.Data.Transmission : J1708.Data.Transmission; } }

	public string VIN
	{
		get
		{
			// The user's choice of engine or cab body VIN wins even when that VIN is "NA";
			// otherwise the first component with VINExists is used, engine first.
			if (App.Settings.Data.ShowEngineVIN)
			{
				return Engine.VIN;
			}
			else if (App.Settings.Data.ShowCabBodyVIN)
			{
				return CabBody.VIN;
			}
			else if (Engine.VINExists)
			{
				return Engine.VIN;
			}
			else if (CabBody.VINExists)
			{
				return CabBody.VIN;
			}
			else
			{
				return "NA";
			}
		}
	}

	public bool VINExists { get { return Engine.VINExists || CabBody.VINExists; } }

	public short RPM
	{
		get
		{
			// The usual priority read: the first source not equal to PID.NA, J1939 then J1708 then
			// OBD2. Most short and double readings below follow this pattern and return PID.NA
			// when all three are unknown.
			if (J1939.Data.RPM != PID.NA)
			{
				return J1939.Data.RPM;
			}
			else if (J1708.Data.RPM != PID.NA)
			{
				return J1708.Data.RPM;
			}
			else if (OBD2.Data.RPM != PID.NA)
			{
				return OBD2.Data.RPM;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	/// <summary>
	/// Shared with the time-based distance estimates: GPSSpeed and ECMSpeed store the raw source
	/// speed here before conversion, and CheckTimeDistance and CheckTimeOdometer read it.
	/// </summary>
	private double _Speed = PID.NA;
	public double Speed
	{
		get
		{
			// The setting picks the speed source, and the other source is not consulted.
			if (App.Settings.Data.UseGPSSpeed)
			{
				return GPSSpeed;
			}
			else
			{
				return ECMSpeed;
			}
		}
	}

	public double GPSSpeed
	{
		get
		{
			_Speed = App.GPS.GetSpeed();
			return GetSpeed(_Speed);
		}
	}

	public double ECMSpeed
	{
		get
		{
			if (J1939.Data.Speed != PID.NA)
			{
				_Speed = J1939.Data.Speed;
			}
			else if (J1708.Data.Speed != PID.NA)
			{
				_Speed = J1708.Data.Speed;
			}
			else if (OBD2.Data.Speed != PID.NA)
			{
				_Speed = OBD2.Data.Speed;
			}
			else
			{
				_Speed = PID.NA;
			}

			return GetSpeed(_Speed);
		}
	}

	/// <summary>
	/// The parameter hides the _Speed field, so the ratio, rounding and unit changes below affect
	/// only the returned value, while the field keeps the raw speed for the distance estimates.
	/// Reading Speed also advances those estimates, so they move only while something polls the
	/// speed.
	/// </summary>
	private double GetSpeed(double _Speed)
	{
		if (_Speed == PID.NA)
		{
			return _Speed;
		}

		// The estimates advance before any conversion; a PID.NA speed returns above without
		// advancing them.
		CheckTimeDistance();
		CheckTimeOdometer();

		// Yacht speeds in knots skip the speedometer ratio and rounding; for example, 20 becomes
		// 20 × KphToKnt.
		if (App.FennoVanApp == Apps.Yachts)
		{
			if (App.Settings.Data.ShowSpeedInKnots)
			{
				return _Speed * Const.KphToKnt; //m/s
			}
		}
		else
		{
			//when metric, kept double for knots.
			_Speed = Math.Round(_Speed * App.Settings.Data.SpeedometerRatio); //must be a whole number to use in gauge.
		}

		// Worked example: a raw 100 with a SpeedometerRatio of 1.05 has already become
		// Math.Round(105) = 105; imperial display then rounds 105 × KphToMph again.
		if (IsMetric)
		{
			return _Speed;
		}
		else
		{
			return Math.Round(_Speed * Const.KphToMph);
		}
	}

	private short _LoResMaxSpeed = PID.NA;
	private short _HiResMaxSpeed = PID.NA;

	public short MaxSpeed
	{
		// HiRes wins whenever it is positive, not only when it is larger, and both values are
		// already in display units. Zero is returned when at least one source is known but neither
		// is positive.
		get
		{
			short HiRes = HiResMaxSpeed;
			short LoRes = LoResMaxSpeed;

			if ((HiRes == PID.NA && LoRes == PID.NA))
			{
				return PID.NA;
			}
			else
			{
				if (HiRes > 0)
				{
					return HiRes;
				}
				else if (LoRes > 0)
				{
					return LoRes;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	public short LoResMaxSpeed
	{
		get
		{
			// Each read refreshes the cached _LoResMaxSpeed from the first known source; when no
			// source is known the cache is not used.
			if (J1939.Data.LoResMaxSpeed != PID.NA)
			{
				_LoResMaxSpeed = J1939.Data.LoResMaxSpeed;
			}
			else if (J1708.Data.LoResMaxSpeed != PID.NA)
			{
				_LoResMaxSpeed = J1708.Data.LoResMaxSpeed;
			}
			else if (OBD2.Data.LoResMaxSpeed != PID.NA)
			{
				_LoResMaxSpeed = OBD2.Data.LoResMaxSpeed;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _LoResMaxSpeed;
			}
			else
			{
				return (short)Math.Round(_LoResMaxSpeed * Const.KphToMph);
			}
		}
	}

	public short HiResMaxSpeed
	{
		get
		{
			// High-resolution values come only from J1939.
			_HiResMaxSpeed = J1939.Data.HiResMaxSpeed;
			if (_HiResMaxSpeed == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _HiResMaxSpeed;
			}
			else
			{
				return (short)Math.Round(_HiResMaxSpeed * Const.KphToMph);
			}
		}
	}

	public double Distance
	{
		// Takes the larger of the high- and low-resolution distances when both are positive; for
		// 1200.4 and 1200 it returns 1200.4. Zero is reported when either source is exactly 0 and
		// neither is positive, PID.NA otherwise. Each comparison re-reads the properties, so
		// LoResDistance runs its update logic several times per call.
		get
		{
			if (HiResDistance > 0 && LoResDistance > 0)
			{
				if (HiResDistance > LoResDistance)
				{
					return HiResDistance;
				}
				else
				{
					return LoResDistance;
				}
			}
			else if (HiResDistance > 0)
			{
				return HiResDistance;
			}
			else if (LoResDistance > 0)
			{
				return LoResDistance;
			}
			else if (HiResDistance == 0 || LoResDistance == 0)
			{
				return 0;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	private double PrevLoResDistance = PID.NA;
	private double _LoResDistance = PID.NA;
	public double LoResDistance
	{
		get
		{
			// Only positive values count as known here, unlike the != PID.NA tests used by most
			// other readings.
			if (J1939.Data.LoResDistance > 0)
			{
				_LoResDistance = J1939.Data.LoResDistance;
			}
			else if (J1708.Data.LoResDistance > 0)
			{
				_LoResDistance = J1708.Data.LoResDistance;
			}
			else if (OBD2.Data.LoResDistance > 0)
			{
				_LoResDistance = OBD2.Data.LoResDistance;
			}
			else
			{
				return PID.NA;
			}

			// A new ECM value re-seeds the time estimate and its timestamp, so the estimate always
			// restarts from the latest ECM distance. PrevLoResDistance starts at PID.NA, so the
			// first positive reading always seeds it.
			if (_LoResDistance != PrevLoResDistance)
			{
				//update distance.
				PrevLoResDistance = _LoResDistance;
				TimeDistance = _LoResDistance;
				DistancePrevTime = DateTime.UtcNow.Ticks;
			}
			else if (_LoResDistance < TimeDistance)
			{
				//use time distance since it's greater than the ECM distance.
				_LoResDistance = TimeDistance;
			}

			if (IsMetric)
			{
				return _LoResDistance;
			}
			else
			{
				return _LoResDistance * Const.KmToMiles;
			}
		}
	}

	private double _HiResDistance = PID.NA;
	public double HiResDistance
	{
		get
		{
			// The J1939 value is divided by 1000 for metric display and scaled by MetersToMiles
			// otherwise, so it is held in metres.
			_HiResDistance = J1939.Data.HiResDistance;
			if (_HiResDistance == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _HiResDistance / 1000;
			}
			else
			{
				return _HiResDistance * Const.MetersToMiles;
			}
		}
	}

	public double OdometerDistance
	{
		get
		{
			// Chooses Odometer, then Distance, then the saved LastOdometer, and adds the user's
			// OdometerOffset last. A live value is saved after unit conversion but before the
			// offset, so the saved figure is in the unit in use when it was saved.
			double _Odometer = PID.NA;

			double _Odometer1 = Odometer;
			if (_Odometer1 > 0)
			{
				_Odometer = _Odometer1;
			}
			else
			{
				double _Distance = Distance;
				if (_Distance > 0)
				{
					_Odometer = _Distance;
				}
			}

			if (_Odometer == PID.NA)
			{
				//use last saved Odometer value.
				_Odometer = App.Settings.Data.LastOdometer;
			}
			else if (!App.IsDemoMode)
			{
				//save odometer value even if inactive engine status so that it can be used when emulation is stopped.
				App.Settings.Data.LastOdometer = _Odometer;
				App.Settings.IsUpdated = true;
			}

			if (_Odometer == PID.NA)
			{
				return PID.NA;
			}
			else
			{
				return _Odometer + App.Settings.Data.OdometerOffset;
			}
		}
	}

	public double Odometer
	{
		get
		{
			// Same larger-of-two selection as Distance, applied to the odometer sources.
			if (HiResOdometer > 0 && LoResOdometer > 0)
			{
				if (HiResOdometer > LoResOdometer)
				{
					return HiResOdometer;
				}
				else
				{
					return LoResOdometer;
				}
			}
			else if (HiResOdometer > 0)
			{
				return HiResOdometer;
			}
			else if (LoResOdometer > 0)
			{
				return LoResOdometer;
			}
			else if (HiResOdometer == 0 || LoResOdometer == 0)
			{
				return 0;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	private double PrevLoResOdometer = PID.NA;
	private double _LoResOdometer = PID.NA;
	public double LoResOdometer
	{
		get
		{
			// Mirrors LoResDistance with its own previous value, estimate and timestamp, so
			// distance and odometer are estimated independently.
			if (J1939.Data.LoResOdometer > 0)
			{
				_LoResOdometer = J1939.Data.LoResOdometer;
			}
			else if (J1708.Data.LoResOdometer > 0)
			{
				_LoResOdometer = J1708.Data.LoResOdometer;
			}
			else if (OBD2.Data.LoResOdometer > 0)
			{
				_LoResOdometer = OBD2.Data.LoResOdometer;
			}
			else
			{
				return PID.NA;
			}

			if (_LoResOdometer != PrevLoResOdometer)
			{
				//update distance.
				PrevLoResOdometer = _LoResOdometer;
				TimeOdometer = _LoResOdometer;
				OdometerPrevTime = DateTime.UtcNow.Ticks;
			}
			else if (_LoResOdometer < TimeOdometer)
			{
				//use time distance since it's greater than the ECM distance.
				_LoResOdometer = TimeOdometer;
			}

			if (IsMetric)
			{
				return _LoResOdometer;
			}
			else
			{
				return _LoResOdometer * Const.KmToMiles;
			}
		}
	}

	private double _HiResOdometer = PID.NA;
	public double HiResOdometer
	{
		get
		{
			_HiResOdometer = J1939.Data.HiResOdometer;
			if (_HiResOdometer == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _HiResOdometer / 1000;
			}
			else
			{
				return _HiResOdometer * Const.MetersToMiles;
			}
		}
	}

	#region SpeedCalcs
	/*
		Timers stopped on Key off and only started when >0, so:
		TimeDistance=0 when Distance=0 or Key = Off, stops timer, resets distance. */
	private double TimeDistance = 0;
	/// <summary>
	/// UtcNow ticks of the last update to TimeDistance, passed to Helper.TimeDiff to get the
	/// elapsed milliseconds.
	/// </summary>
	private long DistancePrevTime = 0;

	/// <summary>
	/// Adds speed × elapsed ms / MillisecondsPerHour to the estimate; with MillisecondsPerHour at
	/// 3,600,000, a speed of 90 over 2000 ms adds 0.05. The timestamp moves even when the speed is
	/// zero, so stopped time is not counted later.
	/// </summary>
	private void CheckTimeDistance()
	{
		// Zero means the estimate is not seeded yet or was reset by Initialize, so nothing is
		// added.
		if (TimeDistance == 0)
		{
			return;
		}

		long Milliseconds = Helper.TimeDiff(DistancePrevTime);
		DistancePrevTime = DateTime.UtcNow.Ticks;

		if (_Speed > 0)
		{
			double Kilometers = (_Speed * Milliseconds) / Const.MillisecondsPerHour;
			TimeDistance += Kilometers;
		}
	}

	private double TimeOdometer = 0;
	private long OdometerPrevTime = 0;

	/// <summary>
	/// Same integration for the odometer estimate, with its own timestamp, so both advance from one
	/// speed read.
	/// </summary>
	private void CheckTimeOdometer()
	{
		if (TimeOdometer == 0)
		{
			return;
		}

		long Milliseconds = Helper.TimeDiff(OdometerPrevTime);
		OdometerPrevTime = DateTime.UtcNow.Ticks;

		if (_Speed > 0)
		{
			double Kilometers = (_Speed * Milliseconds) / Const.MillisecondsPerHour;
			TimeOdometer += Kilometers;
		}
	}
	#endregion

	public short EngineLoad
	{
		get
		{
			if (J1939.Data.EngineLoad != PID.NA)
			{
				return J1939.Data.EngineLoad;
			}
			else if (J1708.Data.EngineLoad != PID.NA)
			{
				return J1708.Data.EngineLoad;
			}
			else if (OBD2.Data.EngineLoad != PID.NA)
			{
				return OBD2.Data.EngineLoad;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public short EngineTorque
	{
		get
		{
			if (J1939.Data.EngineTorque != PID.NA)
			{
				return J1939.Data.EngineTorque;
			}
			else if (J1708.Data.EngineTorque != PID.NA)
			{
				return J1708.Data.EngineTorque;
			}
			else if (OBD2.Data.EngineTorque != PID.NA)
			{
				return OBD2.Data.EngineTorque;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	/// <summary>
	/// Driver torque, torque mode and several other readings below come from J1939 only.
	/// </summary>
	public short DriverTorque
	{
		get
		{
			return J1939.Data.DriverTorque;
		}
	}

	public short MaxTorque
	{
		get
		{
			short _MaxTorque;
			// In demo mode a zero setting takes the ECM value and any other setting is used as
			// given; both are then converted for imperial. Outside demo mode a non-zero setting is
			// returned at once without conversion, so it is taken to be in display units already,
			// while the ECM value (or 0) is converted below.
			if (App.IsDemoMode)
			{
				if (App.Settings.Data.MaxTorque == 0 && J1939.Data.MaxTorque != PID.NA)
				{
					//use max torque from ECM.
					_MaxTorque = J1939.Data.MaxTorque;
				}
				else
				{
					//max torque from settings.
					_MaxTorque = (short)App.Settings.Data.MaxTorque;
				}
			}
			else
			{
				if (App.Settings.Data.MaxTorque == 0)
				{
					if (J1939.Data.MaxTorque != PID.NA)
					{
						//use max torque from ECM.
						_MaxTorque = J1939.Data.MaxTorque;
					}
					else
					{
						//no MaxTorque data.
						_MaxTorque = 0;
					}
				}
				else
				{
					//max torque from settings.
					_MaxTorque = (short)App.Settings.Data.MaxTorque;
					return _MaxTorque;
				}
			}

			if (IsMetric)
			{
				return _MaxTorque;
			}
			else
			{
				return (short)Helper.Round(_MaxTorque * Const.NmToFtLb, 0);
			}
		}
	}

	public double GetActualTorque(double TorquePercent)
	{
		// A percent of MaxTorque: 45 with a MaxTorque of 1000 gives 450. A MaxTorque of 0 means no
		// torque data and returns PID.NA.
		if (MaxTorque == 0)
		{
			return PID.NA;
		}

		return (TorquePercent / 100) * MaxTorque;
	}

	public TorqueModes TorqueMode
	{
		get
		{
			return J1939.Data.TorqueMode;
		}
	}

	public double Horsepower
	{
		get
		{
			// A MaxTorque of 0 would make GetActualTorque return PID.NA, so that case is ruled out
			// here together with an unknown RPM.
			if (MaxTorque == 0 || RPM == PID.NA)
			{
				return PID.NA;
			}
			else
			{
				// hp = torque(lb·ft) × rpm / 5252. For example, 450 × 1730 / 5252 ≈ 148. Metric
				// torque in N·m is converted to lb·ft first.
				double Torque = GetActualTorque(EngineTorque);
				if (IsMetric) { Torque *= Const.NmToFtLb; }
				return (Torque * RPM) / 5252;
			}
		}
	}

	private short _CruiseSpeed = PID.NA;
	public short CruiseSpeed
	{
		get
		{
			// J1939 counts as known for any value of 0 or more, so a cruise speed of 0 there is
			// used instead of falling through to J1708.
			if (J1939.Data.CruiseSpeed >= 0)
			{
				_CruiseSpeed = J1939.Data.CruiseSpeed;
			}
			else if (J1708.Data.CruiseSpeed != PID.NA)
			{
				_CruiseSpeed = J1708.Data.CruiseSpeed;
			}
			else if (OBD2.Data.CruiseSpeed != PID.NA)
			{
				_CruiseSpeed = OBD2.Data.CruiseSpeed;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _CruiseSpeed;
			}
			else
			{
				return (short)Math.Round(_CruiseSpeed * Const.KphToMph);
			}
		}
	}

	public SwitchStates CruiseActive
	{
		get
		{
			// Switch states use only J1939 and J1708, and the J1708 value is returned even when it
			// is also NA.
			if (J1939.Data.CruiseActive != SwitchStates.NA)
			{
				return J1939.Data.CruiseActive;
			}
			else
			{
				return J1708.Data.CruiseActive;
			}
		}
	}

	public SwitchStates CruiseSwitch
	{
		get
		{
			if (J1939.Data.CruiseSwitch != SwitchStates.NA)
			{
				return J1939.Data.CruiseSwitch;
			}
			else
			{
				return J1708.Data.CruiseSwitch;
			}
		}
	}

	public SwitchStates CruiseSet
	{
		get
		{
			if (J1939.Data.CruiseSet != SwitchStates.NA)
			{
				return J1939.Data.CruiseSet;
			}
			else
			{
				return J1708.Data.CruiseSet;
			}
		}
	}

	public SwitchStates CruiseCoast
	{
		get
		{
			if (J1939.Data.CruiseCoast != SwitchStates.NA)
			{
				return J1939.Data.CruiseCoast;
			}
			else
			{
				return J1708.Data.CruiseCoast;
			}
		}
	}

	public SwitchStates CruiseResume
	{
		get
		{
			if (J1939.Data.CruiseResume != SwitchStates.NA)
			{
				return J1939.Data.CruiseResume;
			}
			else
			{
				return J1708.Data.CruiseResume;
			}
		}
	}

	public SwitchStates CruiseAccel
	{
		get
		{
			if (J1939.Data.CruiseAccel != SwitchStates.NA)
			{
				return J1939.Data.CruiseAccel;
			}
			else
			{
				return J1708.Data.CruiseAccel;
			}
		}
	}

	//Automatic, CruiseActive = MaxSetSpeed.
	//Manual, Set = MaxSetSpeed when Switch = On, Resume = RoadSpeed at deactivation when Switch = On, Coast = RoadSpeed at deactivation when Switch = On.
	public CruiseStates CruiseState
	{
		get
		{
			if (J1939.Data.CruiseState != CruiseStates.NA)
			{
				return J1939.Data.CruiseState;
			}
			else
			{
				return J1708.Data.CruiseState;
			}
		}
	}

	public double TotalFuelUsed
	{
		get
		{
			// Takes the first positive value of high-resolution, low-resolution and gaseous fuel
			// used. Outside demo mode an unknown total falls back to the saved LastTotalFuelUsed,
			// and a known total is saved.
			double TotalFuelUsed = PID.NA;

			double HiRes = HiResFuelUsed;
			if (HiRes > 0)
			{
				TotalFuelUsed = HiRes;
			}
			else
			{
				double LoRes = LoResFuelUsed;
				if (LoRes > 0)
				{
					TotalFuelUsed = LoRes;
				}
				else
				{
					double Gaseous = GaseousFuelUsed;
					if (Gaseous > 0)
					{
						TotalFuelUsed = Gaseous;
					}
					else
					{
						if (LoRes < 0 && Gaseous < 0)
						{
							TotalFuelUsed = PID.NA;
						}
					}
				}
			}

			if (!App.IsDemoMode)
			{
				if (TotalFuelUsed == PID.NA)
				{
					//use last saved data.
					TotalFuelUsed = App.Settings.Data.LastTotalFuelUsed;
				}
				else
				{
					App.Settings.Data.LastTotalFuelUsed = TotalFuelUsed;
					App.Settings.IsUpdated = true;

					// A fill recorded by FuelTankFilled while no total was available is completed
					// here: the first known total becomes the new tank baseline LastTankFuelUsed,
					// and the pending flag is cleared.
					if (App.Settings.Data.CalculateFuelLevel && App.Settings.Data.FuelTankFilled)
					{
						//save the last total fuel used to calculate remaining level.
						App.Settings.Data.FuelTankFilled = false;
						App.Settings.Data.LastTankFuelUsed = TotalFuelUsed;
						App.Settings.IsUpdated = true;
					}
				}
			}

			// The fixed offset is applied before the percentage, so the percentage also scales the
			// offset: 1000 + 20 = 1020, then 2% adds 20.4, giving 1040.4. Saved totals are kept
			// without offsets.
			if (TotalFuelUsed != PID.NA)
			{
				TotalFuelUsed += App.Settings.Data.FuelUsedOffset;
				TotalFuelUsed += TotalFuelUsed * (App.Settings.Data.FuelUsedOffsetPct / 100);
			}

			return TotalFuelUsed;
		}
	}

	private double _IdleFuelUsed = PID.NA;
	public double IdleFuelUsed
	{
		get
		{
			// Volumes are converted with LitersToGal when imperial, and only positive source
			// values count as known.
			if (J1939.Data.IdleFuelUsed > 0)
			{
				_IdleFuelUsed = J1939.Data.IdleFuelUsed;
			}
			else if (J1708.Data.IdleFuelUsed > 0)
			{
				_IdleFuelUsed = J1708.Data.IdleFuelUsed;
			}
			else if (OBD2.Data.IdleFuelUsed > 0)
			{
				_IdleFuelUsed = OBD2.Data.IdleFuelUsed;
			}
			else
			{
				return PID.NA;
			}

			if (!IsMetric)
			{
				_IdleFuelUsed = _IdleFuelUsed * Const.LitersToGal;
			}

			return _IdleFuelUsed;
		}
	}

	private double _LoResFuelUsed = PID.NA;
	public double LoResFuelUsed
	{
		get
		{
			if (J1939.Data.LoResFuelUsed > 0)
			{
				_LoResFuelUsed = J1939.Data.LoResFuelUsed;
			}
			else if (J1708.Data.LoResFuelUsed > 0)
			{
				_LoResFuelUsed = J1708.Data.LoResFuelUsed;
			}
			else if (OBD2.Data.LoResFuelUsed > 0)
			{
				_LoResFuelUsed = OBD2.Data.LoResFuelUsed;
			}
			else
			{
				return PID.NA;
			}

			if (!IsMetric)
			{
				_LoResFuelUsed = _LoResFuelUsed * Const.LitersToGal;
			}

			return _LoResFuelUsed;
		}
	}

	private double _HiResFuelUsed = PID.NA;
	public double HiResFuelUsed
	{
		get
		{
			_HiResFuelUsed = J1939.Data.HiResFuelUsed;
			if (_HiResFuelUsed == PID.NA)
			{
				return PID.NA;
			}
			else if (!IsMetric)
			{
				_HiResFuelUsed = _HiResFuelUsed * Const.LitersToGal;
			}

			return _HiResFuelUsed;
		}
	}

	private double _GaseousFuelUsed = PID.NA;
	public double GaseousFuelUsed
	{
		get
		{
			// Gaseous fuel comes only from J1939 and is converted by mass with KgToLbs rather than
			// by volume.
			_GaseousFuelUsed = J1939.Data.GaseousFuelUsed;
			if (_GaseousFuelUsed == PID.NA)
			{
				return PID.NA;
			}
			else if (!IsMetric)
			{
				_GaseousFuelUsed = _GaseousFuelUsed * Const.KgToLbs;
			}

			return _GaseousFuelUsed;
		}
	}

	public double FuelLevel
	{
		get
		{
			// A capacity-weighted average of the two tank percentages. With the demo 80% of 100
			// and 100% of 50 it gives (8000 + 5000) / 150 ≈ 86.7%. Without a secondary reading,
			// the primary percent is returned alone.
			if (FuelCapacity == PID.NA)
			{
				return PID.NA;
			}

			if (PrimaryFuelLevel == PID.NA)
			{
				return PID.NA;
			}

			if (SecondaryFuelLevel == PID.NA)
			{
				return PrimaryFuelLevel;
			}

			return ((PrimaryFuelLevel * PrimaryFuelCapacity) + (SecondaryFuelLevel * SecondaryFuelCapacity)) / FuelCapacity;
		}
	}

	public double PrimaryFuelLevel
	{
		get
		{
			// In calculated mode the level is derived from the fuel burned since the last fill, as
			// a percent of this tank; otherwise it is read from the buses, with the saved value as
			// fallback.
			if (App.Settings.Data.CalculateFuelLevel)
			{
				if (PrimaryFuelCapacity == 0 || PrimaryFuelCapacity == PID.NA)
				{
					return PID.NA;
				}
				else
				{
					double CalcFuelLevel = CalculatedFuelLevel(PrimaryFuelCapacity);
					if (CalcFuelLevel == PID.NA)
					{
						return PID.NA;
					}
					// For example, 70 left in a tank with a capacity of 100 gives 70%.
					return CalcFuelLevel / PrimaryFuelCapacity * 100;
				}
			}
			else
			{
				double _PrimaryFuelLevel = PID.NA;
				if (J1939.Data.PrimaryFuelLevel != PID.NA)
				{
					_PrimaryFuelLevel = J1939.Data.PrimaryFuelLevel;
				}
				else if (J1708.Data.PrimaryFuelLevel != PID.NA)
				{
					_PrimaryFuelLevel = J1708.Data.PrimaryFuelLevel;
				}
				else if (OBD2.Data.PrimaryFuelLevel != PID.NA)
				{
					_PrimaryFuelLevel = OBD2.Data.PrimaryFuelLevel;
				}

				if (_PrimaryFuelLevel == PID.NA)
				{
					//use last saved data.
					return App.Settings.Data.LastPrimaryFuelLevel;
				}

				if (!App.IsDemoMode)
				{
					App.Settings.Data.LastPrimaryFuelLevel = _PrimaryFuelLevel;
					App.Settings.IsUpdated = true;
				}
				return _PrimaryFuelLevel;
			}
		}
	}

	public double SecondaryFuelLevel
	{
		get
		{
			if (App.Settings.Data.CalculateFuelLevel)
			{
				if (SecondaryFuelCapacity == 0 || SecondaryFuelCapacity == PID.NA)
				{
					return PID.NA;
				}
				else
				{
					double CalcFuelLevel = CalculatedFuelLevel(SecondaryFuelCapacity);
					if (CalcFuelLevel == PID.NA)
					{
						return PID.NA;
					}
					return CalcFuelLevel / SecondaryFuelCapacity * 100;
				}
			}
			else
			{
				// The secondary tank level is read only from J1939.
				double _SecondaryFuelLevel = J1939.Data.SecondaryFuelLevel;
				if (_SecondaryFuelLevel == PID.NA)
				{
					//use last saved data.
					return App.Settings.Data.LastSecondaryFuelLevel;
				}

				if (!App.IsDemoMode)
				{
					App.Settings.Data.LastSecondaryFuelLevel = _SecondaryFuelLevel;
					App.Settings.IsUpdated = true;
				}
				return _SecondaryFuelLevel;
			}
		}
	}

	/// <summary>
	/// Returns litres in the tank: capacity minus fuel burned since the fill baseline, with partial
	/// fills and non-engine usage applied, and clamped at 0. For example, 400 − (1250 − (1000 + 20
	/// − 0)) = 170. This is called once per tank with that tank's capacity, and each tank subtracts
	/// its capacity share of the total usage.
	/// </summary>
	private double CalculatedFuelLevel(double FuelCapacity)
	{
		if (FuelCapacity == 0)
		{
			return 0;
		}

		// The tank's share of total capacity: 100 out of 150 is about 0.667, so this tank is
		// charged two thirds of the fuel burned.
		double Share = FuelCapacity / this.FuelCapacity;

		// While a fill is pending, meaning no fuel total was available at fill time, the tank is
		// shown full, adjusted by the partial fill and non-engine use.
		if (App.Settings.Data.FuelTankFilled)
		{
			return FuelCapacity + (App.Settings.Data.PartialFuelTankFilled - App.Settings.Data.NonEngineFuelUsed) * Share;
		}

		double FuelUsed = TotalFuelUsed;
		if (FuelUsed <= 0)
		{
			//error or no data, no calculation.
			return PID.NA;
		}

		double LastFuelUsed = App.Settings.Data.LastTankFuelUsed;
		// In demo mode the baseline equals the current total, so only the partial fill and
		// non-engine adjustments move the level.
		if (App.IsDemoMode)
		{
			LastFuelUsed = FuelUsed;
		}
		if (LastFuelUsed == PID.NA)
		{
			return PID.NA;
		}

		double _FuelLevel = FuelCapacity - (FuelUsed - (LastFuelUsed + App.Settings.Data.PartialFuelTankFilled - App.Settings.Data.NonEngineFuelUsed)) * Share;

		// Only negative results are clamped, to 0.
		if (_FuelLevel < 0)
		{
			return 0;
		}
		else
		{
			return _FuelLevel;
		}
	}

	public double FuelRemaining
	{
		get
		{
			if (FuelCapacity == PID.NA)
			{
				return PID.NA;
			}

			double _FuelLevel = FuelLevel;

			if (_FuelLevel == PID.NA)
			{
				return PID.NA;
			}

			// Converts the blended percent back to a volume: 150 × 86.7 / 100 ≈ 130.
			double Remaining = FuelCapacity * _FuelLevel / 100;
			if (Remaining == PID.NA)
			{
				return 0;
			}
			else
			{
				return Remaining;
			}
		}
	}

	public double AvgFuelEcon
	{
		get
		{
			double AvgFuelEcon = PID.NA;

			// With CalculateFuelEconomy off, a positive ECM value is used; with it on, the result
			// is odometer distance over total fuel used, for example 2000 / 500 = 4. An unknown
			// result returns the saved LastAvgFuelEcon, and known results are saved outside demo
			// mode.
			double ECM = ECMAvgFuelEcon;
			if (ECM > 0 && App.Settings.Data.CalculateFuelEconomy == false)
			{
				AvgFuelEcon = ECM;
			}
			else if (App.Settings.Data.CalculateFuelEconomy == true)
			{
				double Distance = OdometerDistance;
				double Fuel = TotalFuelUsed;
				if (Distance > 0 && Fuel > 0)
				{
					AvgFuelEcon = Distance / Fuel;
				}
				else
				{
					AvgFuelEcon = PID.NA;
				}
			}

			if (AvgFuelEcon == PID.NA)
			{
				//use last saved data.
				return App.Settings.Data.LastAvgFuelEcon;
			}

			if (!App.IsDemoMode)
			{
				App.Settings.Data.LastAvgFuelEcon = AvgFuelEcon;
				App.Settings.IsUpdated = true;
			}

			return AvgFuelEcon;
		}
	}

	private double _ECMAvgFuelEcon = PID.NA;
	public double ECMAvgFuelEcon
	{
		get
		{
			//LoRes first.
			if (J1939.Data.AvgFuelEcon > 0)
			{
				_ECMAvgFuelEcon = J1939.Data.AvgFuelEcon;
			}
			else if (J1708.Data.AvgFuelEcon > 0)
			{
				_ECMAvgFuelEcon = J1708.Data.AvgFuelEcon;
			}
			else if (OBD2.Data.AvgFuelEcon > 0)
			{
				_ECMAvgFuelEcon = OBD2.Data.AvgFuelEcon;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _ECMAvgFuelEcon;
			}
			else
			{
				return _ECMAvgFuelEcon * Const.KplToMpg;
			}
		}
	}

	public double InstFuelEcon
	{
		get
		{
			double InstFuelEcon = PID.NA;

			// Same choice as AvgFuelEcon, but calculated from the current Speed over FuelRate, for
			// example 96 / 32 = 3. There is no saved fallback, so an unknown result returns
			// PID.NA, and reading Speed here also advances the time-based distance estimates.
			double ECM = ECMInstFuelEcon;
			if (ECM > 0 && App.Settings.Data.CalculateInstantFuelEconomy == false)
			{
				InstFuelEcon = ECM;
			}
			else if (App.Settings.Data.CalculateInstantFuelEconomy == true)
			{
				double Distance = Speed;
				double Fuel = FuelRate;
				if (Distance > 0 && Fuel > 0)
				{
					InstFuelEcon = Distance / Fuel;
				}
				else
				{
					InstFuelEcon = PID.NA;
				}
			}

			return InstFuelEcon;
		}
	}

	private double _ECMInstFuelEcon = PID.NA;
	public double ECMInstFuelEcon
	{
		get
		{
			//LoRes first.
			if (J1939.Data.InstFuelEcon > 0)
			{
				_ECMInstFuelEcon = J1939.Data.InstFuelEcon;
			}
			else if (J1708.Data.InstFuelEcon > 0)
			{
				_ECMInstFuelEcon = J1708.Data.InstFuelEcon;
			}
			else if (OBD2.Data.InstFuelEcon > 0)
			{
				_ECMInstFuelEcon = OBD2.Data.InstFuelEcon;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _ECMInstFuelEcon;
			}
			else
			{
				return _ECMInstFuelEcon * Const.KplToMpg;
			}
		}
	}

	private double _FuelRate = PID.NA;
	public double FuelRate
	{
		get
		{
			// J1939 and J1708 rates of 0 are accepted as known, while OBD2 needs a positive rate.
			if (J1939.Data.FuelRate >= 0)
			{
				_FuelRate = J1939.Data.FuelRate;
			}
			else if (J1708.Data.FuelRate >= 0)
			{
				_FuelRate = J1708.Data.FuelRate;
			}
			else if (OBD2.Data.FuelRate > 0)
			{
				_FuelRate = OBD2.Data.FuelRate;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _FuelRate;
			}
			else
			{
				return _FuelRate * Const.LphToGph;
			}
		}
	}

	public double FuelCapacity
	{
		get
		{
			// A total of 0 is reported as PID.NA, which makes FuelLevel, FuelRemaining,
			// DistanceRemaining and HoursRemaining return PID.NA.
			double _FuelCapacity = PrimaryFuelCapacity + SecondaryFuelCapacity;
			if (_FuelCapacity == 0)
			{
				return PID.NA;
			}
			return _FuelCapacity;
		}
	}

	public double PrimaryFuelCapacity
	{
		get
		{
			// Demo mode substitutes Demo_PrimaryFuelCapacity (100) when the setting is 0 or
			// PID.NA; outside demo mode the setting is returned as it is.
			if (App.IsDemoMode)
			{
				if (App.Settings.Data.PrimaryFuelCapacity == 0 || App.Settings.Data.PrimaryFuelCapacity == PID.NA)
				{
					return Demo_PrimaryFuelCapacity;
				}
			}

			return App.Settings.Data.PrimaryFuelCapacity;
		}
	}

	public double SecondaryFuelCapacity
	{
		get
		{
			// The demo secondary capacity of 50 applies only when the tank type is not Single; a
			// single-tank demo keeps the setting.
			if (App.IsDemoMode && App.Settings.Data.FuelTankType != FuelTankTypes.Single)
			{
				if (App.Settings.Data.SecondaryFuelCapacity == 0 || App.Settings.Data.SecondaryFuelCapacity == PID.NA)
				{
					return Demo_SecondaryFuelCapacity;
				}
			}

			return App.Settings.Data.SecondaryFuelCapacity;
		}
	}

	public double DefCapacity
	{
		get
		{
			// The demo DEF default of 10 is skipped when IgnoreDEF is set, and a setting of 0 is
			// reported as PID.NA in every mode.
			if (App.IsDemoMode && App.IgnoreDEF == false)
			{
				if (App.Settings.Data.DefCapacity == 0 || App.Settings.Data.DefCapacity == PID.NA)
				{
					return Demo_DefCapacity;
				}
			}

			if (App.Settings.Data.DefCapacity == 0)
			{
				return PID.NA;
			}

			return App.Settings.Data.DefCapacity;
		}
	}

	public void FuelTankFilled()
	{
		// Records a full tank. When a fuel total is known it becomes the baseline at once; when it
		// is not, FuelTankFilled is left pending for TotalFuelUsed to complete. Partial fill and
		// non-engine use restart from 0 in every case, and that is all demo mode does.
		if (App.IsDemoMode)
		{
			App.Settings.Data.NonEngineFuelUsed = 0;
			App.Settings.Data.PartialFuelTankFilled = 0;
			return;
		}

		double FuelUsed = TotalFuelUsed;

		if (FuelUsed == PID.NA)
		{
			App.Settings.Data.FuelTankFilled = true;
		}
		else
		{
			App.Settings.Data.FuelTankFilled = false;
			App.Settings.Data.LastTankFuelUsed = FuelUsed;
		}

		App.Settings.Data.NonEngineFuelUsed = 0;
		App.Settings.Data.PartialFuelTankFilled = 0;
		App.Settings.IsUpdated = true;
	}

	public async Task CheckFuelTankCapacity()
	{
		// Shows the fuel tank notice only while no capacity is set and the notice has not been
		// confirmed; once the user confirms, the flag stops further prompts.
		if (App.Vehicle.FuelCapacity == PID.NA && App.Settings.Data.FuelTankNotice == false)
		{
			if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Settings_FuelTanks, Language.Base.Alert_FuelTankNotice.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks)))
			{
				App.Settings.Data.FuelTankNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}

	public double DistanceRemaining
	{
		get
		{
			return GetDistDefRemaining(FuelCapacity, FuelRemaining, AvgFuelEcon);
		}
	}

	public double DefDistRemaining
	{
		get
		{
			return GetDistDefRemaining(DefCapacity, DefRemaining, DefEconomy);
		}
	}

	public double GetDistDefRemaining(double FuelCapacity, double FuelRemaining, double FuelEconomy)
	{
		// The remaining amount times the economy gives the distance: 130 × 4 = 520. A known but
		// zero or negative economy gives 0, while an unknown capacity, remaining amount or economy
		// gives PID.NA.
		if (FuelCapacity == PID.NA)
		{
			return PID.NA;
		}

		if (FuelRemaining == PID.NA)
		{
			return PID.NA;
		}

		if (FuelEconomy > 0)
		{
			return FuelRemaining * FuelEconomy;
		}
		else if (FuelEconomy == PID.NA)
		{
			return PID.NA;
		}
		else
		{
			return 0;
		}
	}

	private double _TotalHours = PID.NA;
	public double TotalHours
	{
		get
		{
			if (J1939.Data.TotalHours != PID.NA)
			{
				_TotalHours = J1939.Data.TotalHours;
			}
			else if (J1708.Data.TotalHours != PID.NA)
			{
				_TotalHours = J1708.Data.TotalHours;
			}
			else if (OBD2.Data.TotalHours != PID.NA)
			{
				_TotalHours = OBD2.Data.TotalHours;
			}
			else
			{
				return PID.NA;
			}

			// The user's offset is added to the engine hours; the idle hours below get no offset.
			return _TotalHours + App.Settings.Data.TotalHoursOffset;
		}
	}

	private double _IdleHours = PID.NA;
	public double IdleHours
	{
		get
		{
			if (J1939.Data.IdleHours != PID.NA)
			{
				_IdleHours = J1939.Data.IdleHours;
			}
			else if (J1708.Data.IdleHours != PID.NA)
			{
				_IdleHours = J1708.Data.IdleHours;
			}
			else if (OBD2.Data.IdleHours != PID.NA)
			{
				_IdleHours = OBD2.Data.IdleHours;
			}
			else
			{
				return PID.NA;
			}

			return _IdleHours;
		}
	}

	public double HoursRemaining
	{
		get
		{
			// Remaining fuel divided by the burn rate, for example 130 / 32.5 = 4; a zero or
			// unknown rate returns PID.NA instead of dividing.
			if (FuelCapacity == PID.NA)
			{
				return PID.NA;
			}

			double _FuelRemaining = FuelRemaining;

			if (_FuelRemaining == PID.NA)
			{
				return PID.NA;
			}

			double _FuelRate = FuelRate;
			if (_FuelRate == PID.NA || _FuelRate <= 0)
			{
				return PID.NA;
			}

			return _FuelRemaining / _FuelRate;
		}
	}

	private double _OilTemp = PID.NA;
	public double OilTemp
	{
		get
		{
			// Temperatures are held in Celsius and converted with Helper.CelciusToFarenheit for
			// imperial display.
			if (J1939.Data.OilTemp != PID.NA)
			{
				_OilTemp = J1939.Data.OilTemp;
			}
			else if (J1708.Data.OilTemp != PID.NA)
			{
				_OilTemp = J1708.Data.OilTemp;
			}
			else if (OBD2.Data.OilTemp != PID.NA)
			{
				_OilTemp = OBD2.Data.OilTemp;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _OilTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_OilTemp);
			}
		}
	}

	private double _CoolantTemp = PID.NA;
	public double CoolantTemp
	{
		get
		{
			if (J1939.Data.CoolantTemp != PID.NA)
			{
				_CoolantTemp = J1939.Data.CoolantTemp;
			}
			else if (J1708.Data.CoolantTemp != PID.NA)
			{
				_CoolantTemp = J1708.Data.CoolantTemp;
			}
			else if (OBD2.Data.CoolantTemp != PID.NA)
			{
				_CoolantTemp = OBD2.Data.CoolantTemp;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _CoolantTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_CoolantTemp);
			}
		}
	}

	private double _TransTemp = PID.NA;
	public double TransTemp
	{
		get
		{
			if (J1939.Data.TransTemp != PID.NA)
			{
				_TransTemp = J1939.Data.TransTemp;
			}
			else if (J1708.Data.TransTemp != PID.NA)
			{
				_TransTemp = J1708.Data.TransTemp;
			}
			else if (OBD2.Data.TransTemp != PID.NA)
			{
				_TransTemp = OBD2.Data.TransTemp;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _TransTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_TransTemp);
			}
		}
	}

	private double _RetarderTemp = PID.NA;
	public double RetarderTemp
	{
		get
		{
			if (J1939.Data.RetarderTemp != PID.NA)
			{
				_RetarderTemp = J1939.Data.RetarderTemp;
			}
			else if (J1708.Data.RetarderTemp != PID.NA)
			{
				_RetarderTemp = J1708.Data.RetarderTemp;
			}
			else if (OBD2.Data.RetarderTemp != PID.NA)
			{
				_RetarderTemp = OBD2.Data.RetarderTemp;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _RetarderTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_RetarderTemp);
			}
		}
	}

	private double _ExhaustTemp = PID.NA;
	public double ExhaustTemp
	{
		get
		{
			// Exhaust temperature has no OBD2 source.
			if (J1939.Data.ExhaustTemp != PID.NA)
			{
				_ExhaustTemp = J1939.Data.ExhaustTemp;
			}
			else if (J1708.Data.ExhaustTemp != PID.NA)
			{
				_ExhaustTemp = J1708.Data.ExhaustTemp;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _ExhaustTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_ExhaustTemp);
			}
		}
	}

	private double _IntakeTemp = PID.NA;
	public double IntakeTemp
	{
		get
		{
			if (J1939.Data.IntakeTemp != PID.NA)
			{
				_IntakeTemp = J1939.Data.IntakeTemp;
			}
			else if (J1708.Data.IntakeTemp != PID.NA)
			{
				_IntakeTemp = J1708.Data.IntakeTemp;
			}
			else if (J1708.Data.AirInputTemp != PID.NA)
			{
				_IntakeTemp = J1708.Data.AirInputTemp;
			}
			else if (OBD2.Data.IntakeTemp != PID.NA)
			{
				_IntakeTemp = OBD2.Data.IntakeTemp;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _IntakeTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_IntakeTemp);
			}
		}
	}

	private double _AmbientTemp = PID.NA;
	public double AmbientTemp
	{
		get
		{
			if (J1939.Data.AmbientTemp != PID.NA)
			{
				_AmbientTemp = J1939.Data.AmbientTemp;
			}
			else if (J1708.Data.AmbientTemp != PID.NA)
			{
				_AmbientTemp = J1708.Data.AmbientTemp;
			}
			else if (J1708.Data.AirInputTemp != PID.NA)
			{
				_AmbientTemp = J1708.Data.AirInputTemp;
			}
			else if (OBD2.Data.AmbientTemp != PID.NA)
			{
				_AmbientTemp = OBD2.Data.AmbientTemp;
			}
			else
			{
				return PID.NA;
			}

			if (!IsMetric)
			{
				_AmbientTemp = Helper.CelciusToFarenheit(_AmbientTemp);
			}

			// The outside temperature offset is added after conversion, so it is in the unit being
			// displayed; J1708 AirInputTemp also serves as a fallback here.
			return _AmbientTemp + App.Settings.Data.OutsideTempOffset;
		}
	}

	private double _OilPressure = PID.NA;
	public double OilPressure
	{
		get
		{
			// Pressures are converted with KpaToPsi for imperial display.
			if (J1939.Data.OilPressure != PID.NA)
			{
				_OilPressure = J1939.Data.OilPressure;
			}
			else if (J1708.Data.OilPressure != PID.NA)
			{
				_OilPressure = J1708.Data.OilPressure;
			}
			else if (OBD2.Data.OilPressure != PID.NA)
			{
				_OilPressure = OBD2.Data.OilPressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _OilPressure;
			}
			else
			{
				return _OilPressure * Const.KpaToPsi;
			}
		}
	}

	private double _FuelPressure = PID.NA;
	public double FuelPressure
	{
		get
		{
			if (J1939.Data.FuelPressure != PID.NA)
			{
				_FuelPressure = J1939.Data.FuelPressure;
			}
			else if (J1708.Data.FuelPressure != PID.NA)
			{
				_FuelPressure = J1708.Data.FuelPressure;
			}
			else if (OBD2.Data.FuelPressure != PID.NA)
			{
				_FuelPressure = OBD2.Data.FuelPressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _FuelPressure;
			}
			else
			{
				return _FuelPressure * Const.KpaToPsi;
			}
		}
	}

	private double _CoolantPressure = PID.NA;
	public double CoolantPressure
	{
		get
		{
			if (J1939.Data.CoolantPressure != PID.NA)
			{
				_CoolantPressure = J1939.Data.CoolantPressure;
			}
			else if (J1708.Data.CoolantPressure != PID.NA)
			{
				_CoolantPressure = J1708.Data.CoolantPressure;
			}
			else if (OBD2.Data.CoolantPressure != PID.NA)
			{
				_CoolantPressure = OBD2.Data.CoolantPressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _CoolantPressure;
			}
			else
			{
				return _CoolantPressure * Const.KpaToPsi;
			}
		}
	}

	private double _CrankcasePressure = PID.NA;
	public double CrankcasePressure
	{
		get
		{
			if (J1939.Data.CrankcasePressure != PID.NA)
			{
				_CrankcasePressure = J1939.Data.CrankcasePressure;
			}
			else if (J1708.Data.CrankcasePressure != PID.NA)
			{
				_CrankcasePressure = J1708.Data.CrankcasePressure;
			}
			else if (OBD2.Data.CrankcasePressure != PID.NA)
			{
				_CrankcasePressure = OBD2.Data.CrankcasePressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _CrankcasePressure;
			}
			else
			{
				return _CrankcasePressure * Const.KpaToPsi;
			}
		}
	}

	private double _IntakePressure = PID.NA;
	public double IntakePressure
	{
		get
		{
			if (J1939.Data.IntakePressure != PID.NA)
			{
				_IntakePressure = J1939.Data.IntakePressure;
			}
			else if (J1708.Data.IntakePressure != PID.NA)
			{
				_IntakePressure = J1708.Data.IntakePressure;
			}
			else if (OBD2.Data.IntakePressure != PID.NA)
			{
				_IntakePressure = OBD2.Data.IntakePressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _IntakePressure;
			}
			else
			{
				return _IntakePressure * Const.KpaToPsi;
			}
		}
	}

	public double BoostPressure
	{
		get
		{
			// Boost is reported as the intake pressure, with the same units and fallbacks.
			return IntakePressure;
		}
	}

	private double _BarPressure = PID.NA;
	public double BarPressure
	{
		get
		{
			if (J1939.Data.BarPressure != PID.NA)
			{
				_BarPressure = J1939.Data.BarPressure;
			}
			else if (J1708.Data.BarPressure != PID.NA)
			{
				_BarPressure = J1708.Data.BarPressure;
			}
			else if (OBD2.Data.BarPressure != PID.NA)
			{
				_BarPressure = OBD2.Data.BarPressure;
			}
			else
			{
				return PID.NA;
			}

			// Barometric pressure uses hPa in metric and inHg in imperial rather than kPa and psi.
			if (IsMetric)
			{
				return _BarPressure * Const.KpaToHpa;
			}
			else
			{
				return _BarPressure * Const.KpaToInHg;
			}
		}
	}

	public VehicleData.TireClass[] Tires
	{
		get
		{
			// Chooses the first bus whose first tire has a non-negative Axle, so each bus's Tires
			// array must hold at least one element; J1939's array is returned when none qualify.
			if (J1939.Data.Tires[0].Axle >= 0)
			{
				return J1939.Data.Tires;
			}
			else if (J1708.Data.Tires[0].Axle >= 0)
			{
				return J1708.Data.Tires;
			}
			else if (OBD2.Data.Tires[0].Axle >= 0)
			{
				return OBD2.Data.Tires;
			}
			else
			{
				return J1939.Data.Tires;
			}
		}
	}

	public bool HasTireData(int TireNo)
	{
		// TireNo is 1-based, with 0 treated like 1: 3 checks index 2, and both 0 and 1 check index
		// 0.
		if (TireNo > 0) { TireNo--; }
		return (Tires[TireNo].Axle >= 0 && Tires[TireNo].Number >= 0);
	}

	public bool HasTrailerTires
	{
		get
		{
			return App.Settings.Data.TrailerFirstAxle >= 0;
		}
	}

	public bool TireAlertDanger(int TireNo)
	{
		// A positive TireNo checks that one tire (1-based); 0 checks whether any tire is in
		// danger.
		if (TireNo > 0)
		{
			return IsTireAlertDanger(TireNo - 1);
		}
		else
		{
			for (int index = 0; index < Tires.Length; index++)
			{
				if (IsTireAlertDanger(index)) { return true; }
			}
			return false;
		}
	}

	private bool IsTireAlertDanger(int TireNo)
	{
		// Danger covers leaks, over-temperature and extreme pressure; the milder conditions are in
		// IsTireAlertWarning.
		if (Tires[TireNo].LeakageRate > 0)
		{
			return true;
		}
		else if (Tires[TireNo].TemperatureStatus == TireTemperatureStatuses.Over)
		{
			return true;
		}
		else if (Tires[TireNo].Status == TireStatuses.Leaking)
		{
			return true;
		}
		else if (Tires[TireNo].PressureLevel == TirePressureLevels.ExtremeOver || Tires[TireNo].PressureLevel == TirePressureLevels.ExtremeUnder)
		{
			return true;
		}

		return false;
	}

	public bool TireAlertWarning(int TireNo)
	{
		if (TireNo > 0)
		{
			return IsTireAlertWarning(TireNo - 1);
		}
		else
		{
			for (int index = 0; index < Tires.Length; index++)
			{
				if (IsTireAlertWarning(index)) { return true; }
			}
			return false;
		}
	}

	private bool IsTireAlertWarning(int Index)
	{
		// Warning covers error states, a sensor that is off, electrical faults and ordinary over,
		// under, across-axle or error pressure levels.
		if (Tires[Index].Status == TireStatuses.Error)
		{
			return true;
		}
		else if (Tires[Index].SensorStatus == TireSensorStatuses.Off)
		{
			return true;
		}
		else if (Tires[Index].TemperatureStatus == TireTemperatureStatuses.Error)
		{
			return true;
		}
		else if (Tires[Index].PressureLevel == TirePressureLevels.Over || Tires[Index].PressureLevel == TirePressureLevels.Under || Tires[Index].PressureLevel == TirePressureLevels.AcrossAxle || Tires[Index].PressureLevel == TirePressureLevels.Error)
		{
			return true;
		}
		else if (Tires[Index].ElectricalFault == TireElectricalFaults.Faulted || Tires[Index].ElectricalFault == TireElectricalFaults.Error)
		{
			return true;
		}

		return false;
	}

	public int TireAlertIndex
	{
		get
		{
			// Returns the 0-based index of the first tire with a leak, a Leaking or Error status,
			// an Over or Error temperature status, an abnormal pressure level or an electrical
			// fault, or -1 when there is none. With the demo tires this is 1, the leaking tire.
			for (int Index = 0; Index < Tires.Length; Index++)
			{
				if (Tires[Index].LeakageRate > 0)
				{
					return Index;
				}
				else if (Tires[Index].Status == TireStatuses.Leaking || Tires[Index].Status == TireStatuses.Error)
				{
					return Index;
				}
				else if (Tires[Index].TemperatureStatus == TireTemperatureStatuses.Over || Tires[Index].TemperatureStatus == TireTemperatureStatuses.Error)
				{
					return Index;
				}
				else if (Tires[Index].PressureLevel == TirePressureLevels.Over || Tires[Index].PressureLevel == TirePressureLevels.Under || Tires[Index].PressureLevel == TirePressureLevels.ExtremeOver || Tires[Index].PressureLevel == TirePressureLevels.ExtremeUnder || Tires[Index].PressureLevel == TirePressureLevels.AcrossAxle || Tires[Index].PressureLevel == TirePressureLevels.Error)
				{
					return Index;
				}
				else if (Tires[Index].ElectricalFault == TireElectricalFaults.Faulted || Tires[Index].ElectricalFault == TireElectricalFaults.Error)
				{
					return Index;
				}
			}

			return -1;
		}
	}

	private double _BrakeAppPressure = PID.NA;
	public double BrakeAppPressure
	{
		get
		{
			// Brake pressures follow the same priority and kPa-to-psi conversion as the engine
			// pressures.
			if (J1939.Data.BrakeAppPressure != PID.NA)
			{
				_BrakeAppPressure = J1939.Data.BrakeAppPressure;
			}
			else if (J1708.Data.BrakeAppPressure != PID.NA)
			{
				_BrakeAppPressure = J1708.Data.BrakeAppPressure;
			}
			else if (OBD2.Data.BrakeAppPressure != PID.NA)
			{
				_BrakeAppPressure = OBD2.Data.BrakeAppPressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _BrakeAppPressure;
			}
			else
			{
				return _BrakeAppPressure * Const.KpaToPsi;
			}
		}
	}

	private double _BrakePrimaryPressure = PID.NA;
	public double BrakePrimaryPressure
	{
		get
		{
			if (J1939.Data.BrakePrimaryPressure != PID.NA)
			{
				_BrakePrimaryPressure = J1939.Data.BrakePrimaryPressure;
			}
			else if (J1708.Data.BrakePrimaryPressure != PID.NA)
			{
				_BrakePrimaryPressure = J1708.Data.BrakePrimaryPressure;
			}
			else if (OBD2.Data.BrakePrimaryPressure != PID.NA)
			{
				_BrakePrimaryPressure = OBD2.Data.BrakePrimaryPressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _BrakePrimaryPressure;
			}
			else
			{
				return _BrakePrimaryPressure * Const.KpaToPsi;
			}
		}
	}

	private double _BrakeSecondaryPressure = PID.NA;
	public double BrakeSecondaryPressure
	{
		get
		{
			if (J1939.Data.BrakeSecondaryPressure != PID.NA)
			{
				_BrakeSecondaryPressure = J1939.Data.BrakeSecondaryPressure;
			}
			else if (J1708.Data.BrakeSecondaryPressure != PID.NA)
			{
				_BrakeSecondaryPressure = J1708.Data.BrakeSecondaryPressure;
			}
			else if (OBD2.Data.BrakeSecondaryPressure != PID.NA)
			{
				_BrakeSecondaryPressure = OBD2.Data.BrakeSecondaryPressure;
			}
			else
			{
				return PID.NA;
			}

			if (IsMetric)
			{
				return _BrakeSecondaryPressure;
			}
			else
			{
				return _BrakeSecondaryPressure * Const.KpaToPsi;
			}
		}
	}

	public short ExhaustBrake
	{
		get
		{
			if (J1939.Data.ExhaustBrake != PID.NA)
			{
				return J1939.Data.ExhaustBrake;
			}
			else if (J1708.Data.ExhaustBrake != PID.NA)
			{
				return J1708.Data.ExhaustBrake;
			}
			else if (OBD2.Data.ExhaustBrake != PID.NA)
			{
				return OBD2.Data.ExhaustBrake;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public short RetarderPercent
	{
		get
		{
			if (J1939.Data.RetarderPercent != PID.NA)
			{
				return J1939.Data.RetarderPercent;
			}
			else if (J1708.Data.RetarderPercent != PID.NA)
			{
				return J1708.Data.RetarderPercent;
			}
			else if (OBD2.Data.RetarderPercent != PID.NA)
			{
				return OBD2.Data.RetarderPercent;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public RetarderStates RetarderState
	{
		get
		{
			// Any known, non-zero percent counts as engaged.
			if (RetarderPercent == PID.NA)
			{
				return RetarderStates.NA;
			}
			else if (RetarderPercent == 0)
			{
				return RetarderStates.Disengaged;
			}
			else
			{
				return RetarderStates.Engaged;
			}
		}
	}

	public bool IsRetarderEngaged { get { return RetarderState == RetarderStates.Engaged; } }
	public bool IsRetarderDisengaged { get { return RetarderState == RetarderStates.Disengaged; } }

	public SwitchStates TransShiftInProcess
	{
		get
		{
			return J1939.Data.TransShiftInProcess;
		}
	}

	public string TransCurrentGear
	{
		get
		{
			// The text form is preferred, and the numeric gear is only a fallback; see
			// GetTransGear.
			return GetTransGear(TransCurrentGearValue, TransCurrentGearText);
		}
	}

	public short TransCurrentGearValue
	{
		get
		{
			if (J1939.Data.TransCurrentGear != PID.NA)
			{
				return J1939.Data.TransCurrentGear;
			}
			else if (J1708.Data.TransCurrentGear != PID.NA)
			{
				return J1708.Data.TransCurrentGear;
			}
			else if (OBD2.Data.TransCurrentGear != PID.NA)
			{
				return OBD2.Data.TransCurrentGear;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public string TransCurrentGearText
	{
		get
		{
			// Text sources are compared with the NotAvailable setting string, not with PID.NA.
			if (J1939.Data.TransCurrentGearText != App.Settings.Data.NotAvailable)
			{
				return J1939.Data.TransCurrentGearText;
			}
			else if (J1708.Data.TransCurrentGearText != App.Settings.Data.NotAvailable)
			{
				return J1708.Data.TransCurrentGearText;
			}
			else if (OBD2.Data.TransCurrentGearText != App.Settings.Data.NotAvailable)
			{
				return OBD2.Data.TransCurrentGearText;
			}
			else
			{
				return App.Settings.Data.NotAvailable;
			}
		}
	}

	public string TransSelectedGear
	{
		get
		{
			return GetTransGear(TransSelectedGearValue, TransSelectedGearText);
		}
	}

	public short TransSelectedGearValue
	{
		get
		{
			if (J1939.Data.TransSelectedGear != PID.NA)
			{
				return J1939.Data.TransSelectedGear;
			}
			else if (J1708.Data.TransSelectedGear != PID.NA)
			{
				return J1708.Data.TransSelectedGear;
			}
			else if (OBD2.Data.TransSelectedGear != PID.NA)
			{
				return OBD2.Data.TransSelectedGear;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public string TransSelectedGearText
	{
		get
		{
			if (J1939.Data.TransSelectedGearText != App.Settings.Data.NotAvailable)
			{
				return J1939.Data.TransSelectedGearText;
			}
			else if (J1708.Data.TransSelectedGearText != App.Settings.Data.NotAvailable)
			{
				return J1708.Data.TransSelectedGearText;
			}
			else if (OBD2.Data.TransSelectedGearText != App.Settings.Data.NotAvailable)
			{
				return OBD2.Data.TransSelectedGearText;
			}
			else
			{
				return App.Settings.Data.NotAvailable;
			}
		}
	}

	public short TransInShaftSpeed
	{
		get
		{
			return J1939.Data.TransInShaftSpeed;
		}
	}

	public short TransOutShaftSpeed
	{
		get
		{
			return J1939.Data.TransOutShaftSpeed;
		}
	}

	public SwitchStates TransTorqueLockup
	{
		get
		{
			return J1939.Data.TransTorqueLockup;
		}
	}

	public short TransControllingSource
	{
		get
		{
			return J1939.Data.TransControllingSource;
		}
	}

	private string GetTransGear(int Gear, string GearText)
	{
		// Non-empty text is returned trimmed. Only exactly empty text falls back to the number: 0
		// gives "N", 6 gives "6" and −2 gives "R2". A non-empty NotAvailable text is returned as
		// text.
		if (GearText != "")
		{
			return GearText.Trim();
		}
		else
		{
			if (Gear == PID.NA)
			{
				return App.Settings.Data.NotAvailable;
			}
			else
			{
				if (Gear == 0)
				{
					return "N";
				}
				else if (Gear > 0)
				{
					return Gear.ToString();
				}
				else
				{
					return "R" + (0 - Gear).ToString();
				}
			}
		}
	}

	public SwitchStates BrakeSwitch
	{
		get
		{
			if (J1939.Data.BrakeSwitch != SwitchStates.NA)
			{
				return J1939.Data.BrakeSwitch;
			}
			else
			{
				return J1708.Data.BrakeSwitch;
			}
		}
	}

	public SwitchStates ClutchSwitch
	{
		get
		{
			if (J1939.Data.ClutchSwitch != SwitchStates.NA)
			{
				return J1939.Data.ClutchSwitch;
			}
			else
			{
				return J1708.Data.ClutchSwitch;
			}
		}
	}

	public SwitchStates ParkBrakeSwitch
	{
		get
		{
			if (J1939.Data.ParkBrakeSwitch != SwitchStates.NA)
			{
				return J1939.Data.ParkBrakeSwitch;
			}
			else
			{
				return J1708.Data.ParkBrakeSwitch;
			}
		}
	}

	public double CoolantLevel
	{
		get
		{
			if (J1939.Data.CoolantLevel != PID.NA)
			{
				return J1939.Data.CoolantLevel;
			}
			else if (J1708.Data.CoolantLevel != PID.NA)
			{
				return J1708.Data.CoolantLevel;
			}
			else if (OBD2.Data.CoolantLevel != PID.NA)
			{
				return OBD2.Data.CoolantLevel;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public short ThrottlePos
	{
		get
		{
			if (J1939.Data.ThrottlePos != PID.NA)
			{
				return J1939.Data.ThrottlePos;
			}
			else if (J1708.Data.ThrottlePos != PID.NA)
			{
				return J1708.Data.ThrottlePos;
			}
			else if (OBD2.Data.ThrottlePos != PID.NA)
			{
				return OBD2.Data.ThrottlePos;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public short AccPedPos
	{
		get
		{
			if (J1939.Data.AccPedalPos != PID.NA)
			{
				return J1939.Data.AccPedalPos;
			}
			else if (J1708.Data.AccPedalPos != PID.NA)
			{
				return J1708.Data.AccPedalPos;
			}
			else if (OBD2.Data.AccPedalPos != PID.NA)
			{
				return OBD2.Data.AccPedalPos;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public double BatteryPotential
	{
		get
		{
			if (J1939.Data.BatteryPotential != PID.NA)
			{
				return J1939.Data.BatteryPotential;
			}
			else if (J1708.Data.BatteryPotential != PID.NA)
			{
				return J1708.Data.BatteryPotential;
			}
			else if (OBD2.Data.BatteryPotential != PID.NA)
			{
				return OBD2.Data.BatteryPotential;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	public FanStates FanState
	{
		get
		{
			return J1939.Data.FanState;
		}
	}

	public short FanSpeed
	{
		get
		{
			if (J1939.Data.FanSpeed != PID.NA)
			{
				return J1939.Data.FanSpeed;
			}
			else if (J1708.Data.FanSpeed != PID.NA)
			{
				return J1708.Data.FanSpeed;
			}
			else if (OBD2.Data.FanSpeed != PID.NA)
			{
				return OBD2.Data.FanSpeed;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	private double _DefUsed = PID.NA;
	public double DefUsed
	{
		get
		{
			// Outside demo mode the CalculateDefUsed setting replaces the J1939 DEF used value
			// with one built up from falls in the level. Either result is converted with
			// LitersToGal when imperial.
			if (!App.IsDemoMode && App.Settings.Data.CalculateDefUsed)
			{
				_DefUsed = CalculateDefUsed();
			}
			else
			{
				_DefUsed = J1939.Data.DefUsed;
			}

			if (_DefUsed == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _DefUsed;
			}
			else
			{
				return _DefUsed * Const.LitersToGal;
			}
		}
	}

	private double CalculateDefUsed()
	{
		// Builds up DEF used from falls in the tank percentage and keeps the total in
		// App.Settings.Data.CalcDefUsed. DefLevel is read first because it also seeds PrevDefLevel
		// on first use, which the comparisons below need.
		double Level = DefLevel;
		if (Level == PID.NA)
		{
			return PID.NA;
		}

		// The first calculated use records the odometer as the starting point for
		// CalculateDefEconomy.
		if (App.Settings.Data.PrevDefOdometer == PID.NA)
		{
			App.Settings.Data.PrevDefOdometer = OdometerDistance;
		}

		double Used;
		// A level that is equal or higher adds nothing; a higher level only raises the reference,
		// so later falls count from the refilled level.
		if (Level >= App.Settings.Data.PrevDefLevel)
		{
			Used = App.Settings.Data.CalcDefUsed;

			if (Level > App.Settings.Data.PrevDefLevel)
			{
				App.Settings.Data.PrevDefLevel = Level;
			}
		}
		else
		{
			// A fall from 80 to 75 in a tank of 10 adds (5 / 100) × 10 = 0.5 to the running total.
			Used = ((App.Settings.Data.PrevDefLevel - Level) / 100) * DefCapacity;
			Used += App.Settings.Data.CalcDefUsed;

			App.Settings.Data.PrevDefLevel = Level;
		}

		App.Settings.Data.CalcDefUsed = Used;
		if (IsMetric)
		{
			return App.Settings.Data.CalcDefUsed;
		}
		else
		{
			return App.Settings.Data.CalcDefUsed * 3.785411784;
		}
	}

	private double _DefTemp = PID.NA;
	public double DefTemp
	{
		get
		{
			_DefTemp = J1939.Data.DefTemp;
			if (_DefTemp == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _DefTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_DefTemp);
			}
		}
	}

	public double DefLevel
	{
		get
		{
			// Requires a DEF capacity. An unknown reading returns the saved LastDefLevel; a known
			// one is saved outside demo mode and seeds PrevDefLevel the first time.
			if (DefCapacity == PID.NA)
			{
				return PID.NA;
			}

			double LastLevel = J1939.Data.DefLevel;
			if (LastLevel == PID.NA)
			{
				return App.Settings.Data.LastDefLevel;
			}

			if (!App.IsDemoMode)
			{
				App.Settings.Data.LastDefLevel = LastLevel;
				if (App.Settings.Data.PrevDefLevel == PID.NA)
				{
					App.Settings.Data.PrevDefLevel = LastLevel;
				}
				App.Settings.IsUpdated = true;
			}

			return LastLevel;
		}
	}

	public double DefRemaining
	{
		get
		{
			if (DefCapacity == PID.NA)
			{
				return PID.NA;
			}

			double _DefLevel = DefLevel;

			if (_DefLevel == PID.NA)
			{
				return PID.NA;
			}

			// Capacity times percent: 10 × 75 / 100 = 7.5.
			double Remaining = DefCapacity * _DefLevel / 100;
			if (Remaining == PID.NA)
			{
				return 0;
			}
			else
			{
				return Remaining;
			}
		}
	}

	public double DefEconomy
	{
		get
		{
			double DefEconomy;
			double Distance = OdometerDistance;
			double DefUsedTotal = DefUsed;

			// Needs both a positive odometer distance and a positive DEF used; otherwise the saved
			// LastDefEconomy is returned. Known results are saved outside demo mode.
			if (Distance > 0 && DefUsedTotal > 0)
			{
				if (App.Settings.Data.CalculateDefUsed)
				{
					DefEconomy = CalculateDefEconomy();
				}
				else
				{
					DefEconomy = Distance / DefUsedTotal;
				}
			}
			else
			{
				//use last saved value if hasn't moved.
				return App.Settings.Data.LastDefEconomy;
			}

			if (!App.IsDemoMode)
			{
				App.Settings.Data.LastDefEconomy = DefEconomy;
				App.Settings.IsUpdated = true;
			}

			return DefEconomy;
		}
	}

	private double CalculateDefEconomy()
	{
		// Distance since the recorded start divided by the accumulated DEF: (10500 − 10000) / 2 =
		// 250. An unset start or a use of zero returns PID.NA.
		if (App.Settings.Data.PrevDefOdometer == PID.NA || App.Settings.Data.CalcDefUsed == 0)
		{
			return PID.NA;
		}

		App.Settings.Data.CalcDefEconomy = (OdometerDistance - App.Settings.Data.PrevDefOdometer) / App.Settings.Data.CalcDefUsed;
		return App.Settings.Data.CalcDefEconomy;
	}

	private double _DefFluidTemp = PID.NA;
	public double DefFluidTemp
	{
		get
		{
			_DefFluidTemp = J1939.Data.DefFluidTemp;
			if (_DefFluidTemp == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _DefFluidTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_DefFluidTemp);
			}
		}
	}

	public double DefConcentration
	{
		get
		{
			return J1939.Data.DefConcentration;
		}
	}

	public async Task CheckDefTankCapacity()
	{
		// Same one-time notice as CheckFuelTankCapacity, for the DEF tank.
		if (App.Vehicle.DefCapacity == PID.NA && App.Settings.Data.DefTankNotice == false)
		{
			if (await App.Alert.ShowConfirmAlertGotIt(Language.Base.Settings_FuelTanks, Language.Base.Alert_DefTankNotice.Replace("#FuelTanks#", Language.Base.Settings_FuelTanks)))
			{
				App.Settings.Data.DefTankNotice = true;
				App.Settings.IsUpdated = true;
			}
		}
	}

	public short DPFAshPercent
	{
		get
		{
			return J1939.Data.DPFAshPercent;
		}
	}

	public short DPFSootPercent
	{
		get
		{
			return J1939.Data.DPFSootPercent;
		}
	}

	public double DPFIntakePressure
	{
		get
		{
			// Same larger-of-two selection as Distance, for the two DPF intake pressure
			// resolutions.
			if (DPFIntakePressureHiRes > 0 && DPFIntakePressureLoRes > 0)
			{
				if (DPFIntakePressureHiRes > DPFIntakePressureLoRes)
				{
					return DPFIntakePressureHiRes;
				}
				else
				{
					return DPFIntakePressureLoRes;
				}
			}
			else if (DPFIntakePressureHiRes > 0)
			{
				return DPFIntakePressureHiRes;
			}
			else if (DPFIntakePressureLoRes > 0)
			{
				return DPFIntakePressureLoRes;
			}
			else if (DPFIntakePressureHiRes == 0 || DPFIntakePressureLoRes == 0)
			{
				return 0;
			}
			else
			{
				return PID.NA;
			}
		}
	}

	private double _DPFIntakePressureLoRes = PID.NA;
	public double DPFIntakePressureLoRes
	{
		get
		{
			// Both resolutions come only from J1939.
			_DPFIntakePressureLoRes = J1939.Data.DPFIntakePressureLoRes;
			if (_DPFIntakePressureLoRes == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _DPFIntakePressureLoRes;
			}
			else
			{
				return _DPFIntakePressureLoRes * Const.KpaToPsi;
			}
		}
	}

	private double _DPFIntakePressureHiRes = PID.NA;
	public double DPFIntakePressureHiRes
	{
		get
		{
			_DPFIntakePressureHiRes = J1939.Data.DPFIntakePressureHiRes;
			if (_DPFIntakePressureHiRes == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _DPFIntakePressureHiRes;
			}
			else
			{
				return _DPFIntakePressureHiRes * Const.KpaToPsi;
			}
		}
	}

	private double _DPFIntakeTemp = PID.NA;
	public double DPFIntakeTemp
	{
		get
		{
			_DPFIntakeTemp = J1939.Data.DPFIntakeTemp;
			if (_DPFIntakeTemp == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _DPFIntakeTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_DPFIntakeTemp);
			}
		}
	}

	private double _DPFExhaustTemp = PID.NA;
	public double DPFExhaustTemp
	{
		get
		{
			_DPFExhaustTemp = J1939.Data.DPFExhaustTemp;
			if (_DPFExhaustTemp == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _DPFExhaustTemp;
			}
			else
			{
				return Helper.CelciusToFarenheit(_DPFExhaustTemp);
			}
		}
	}

	public RegenStates RegenState
	{
		get
		{
			return J1939.Data.RegenState;
		}
	}

	public bool IsRegenActive { get { return RegenState == RegenStates.Active; } }
	public bool IsRegenInActive { get { return RegenState == RegenStates.InActive; } }

	public int RegenDuration
	{
		get
		{
			// The regen duration is passed through without unit conversion.
			return J1939.Data.RegenTime;
		}
	}

	public double _RegenDistance = PID.NA;
	public double RegenDistance
	{
		get
		{
			// The regen distance is converted with KmToMiles for imperial.
			_RegenDistance = J1939.Data.RegenDistance;
			if (_RegenDistance == PID.NA)
			{
				return PID.NA;
			}
			else if (IsMetric)
			{
				return _RegenDistance;
			}
			else
			{
				return _RegenDistance * Const.KmToMiles;
			}
		}
	}

	public SwitchStates RegenForceSwitch
	{
		get
		{
			return J1939.Data.RegenForceSwitch;
		}
	}

	public SwitchStates RegenInhibitSwitch
	{
		get
		{
			return J1939.Data.RegenInhibitSwitch;
		}
	}

	#endregion

	#region Faults

	public void ClearFaults()
	{
		// Clears active and inactive faults for J1939 and J1708, but only active faults for OBD2.
		J1939.Data.ActiveFaults.Clear();
		J1939.Data.InActiveFaults.Clear();

		J1708.Data.ActiveFaults.Clear();
		J1708.Data.InActiveFaults.Clear();

		OBD2.Data.ActiveFaults.Clear();
	}

	public bool IsFaultsNotAvailable
	{
		get
		{
			// True only when all three buses report their active fault lists as not available.
			return J1939.Data.ActiveFaults.NotAvailable && J1708.Data.ActiveFaults.NotAvailable && OBD2.Data.ActiveFaults.NotAvailable;
		}
	}

	public bool HasActiveFaults
	{
		get
		{
			// With informational faults shown, any active fault counts; otherwise only
			// non-informational ones do.
			return (ActiveFaultsCount > 0 && App.Settings.Data.ShowInfoFaults) || (ActiveFaultsNonInfoCount > 0 && !App.Settings.Data.ShowInfoFaults);
		}
	}

	public int ActiveFaultsCount
	{
		get
		{
			return J1939.Data.ActiveFaults.Count + J1708.Data.ActiveFaults.Count + OBD2.Data.ActiveFaults.Count;
		}
	}

	public int ActiveFaultsStopCount
	{
		get
		{
			// Counts are summed across the three buses.
			return J1939.Data.ActiveFaults.StopCount + J1708.Data.ActiveFaults.StopCount + OBD2.Data.ActiveFaults.StopCount;
		}
	}

	public int ActiveFaultsWarningCount
	{
		get
		{
			return J1939.Data.ActiveFaults.WarningCount + J1708.Data.ActiveFaults.WarningCount + OBD2.Data.ActiveFaults.WarningCount;
		}
	}

	public int ActiveFaultsNonInfoCount
	{
		get
		{
			return J1939.Data.ActiveFaults.NonInfoCount + J1708.Data.ActiveFaults.NonInfoCount + OBD2.Data.ActiveFaults.Count;
		}
	}

	public int InActiveFaultsCount
	{
		get
		{
			// Inactive counts cover J1939 and J1708 only.
			return J1939.Data.InActiveFaults.Count + J1708.Data.InActiveFaults.Count;
		}
	}

	public int InActiveFaultsNonInfoCount
	{
		get
		{
			return J1939.Data.InActiveFaults.NonInfoCount + J1708.Data.InActiveFaults.NonInfoCount;
		}
	}
	#endregion

	#region ActiveMonitoring

	#region GetVIN

	internal int VehicleVINInterval
	{
		get
		{
			return VINIntervalDefault;
		}
	}

	public async Task GetVIN(bool AddBAMRTS = false)
	{
		// Starts or restarts the timer-driven VIN search. When a VIN is already known it
		// re-requests the VIN PID, then stops if both VINs are known or the one the user has
		// chosen to show is known. Otherwise it starts the timer once and resets the retry count
		// and sequence.
		if (!App.IsConnected) { return; }

		if (AddBAMRTS)
		{
			// When asked, AddBAMRTS is called on App.CommData first, with fixed arguments.
			await App.CommData.AddBAMRTS(false, true);
		}

		if (EngineVINExists || CabBodyVINExists)
		{
			//if VIN previously found, but them paired again, initiate a new VIN request
			App.CommData.AddRequestedVINPID();

			if (EngineVINExists && CabBodyVINExists)
			{
				return;
			}

			if (EngineVINExists && App.Settings.Data.ShowEngineVIN)
			{
				return;
			}

			if (CabBodyVINExists && App.Settings.Data.ShowCabBodyVIN)
			{
				return;
			}
		}

		// The timer is created only when the field is null, but the counters are reset on every
		// call, so a call during a running search gives it a fresh retry budget.
		if (VINRequestTimer == null)
		{
			StartVINRequest();
		}
		VINRetrievalRetries = 0;
		VINRetrievalSequence = 0;
		IsRetrievingVIN = true;
	}

	private async void GetVIN(Object nullobj)
	{
		// Timer callback that sends one VIN request per tick, alternating engine and cab body, and
		// stops the search after four sends. With both missing, the ticks send engine, cab body,
		// engine, cab body, and the fifth tick stops; once the engine VIN is known, step 0 falls
		// through and each tick requests only the cab body.
		if (App.IsEnding || !App.IsConnected)
		{
			// Stops when the app is ending or the connection is gone, so no request goes out
			// without a connection.
			await StopVINRequest();
			return;
		}

		if (VINRetrievalRetries == MaxVINRetrievalRetries)
		{
			//Failed VIN Retries
			await StopVINRequest();
			return;
		}

		if (VINRetrievalSequence == 0)
		{
			VINRetrievalSequence++;
			if (EngineVINExists == false)
			{
				EngineVINExists = false;
				await App.CommData.SendPid(BFPIDs.EngineVIN);
				VINRetrievalRetries++;
				return;
			}
		}

		if (VINRetrievalSequence == 1)
		{
			VINRetrievalSequence = 0;
			if (CabBodyVINExists == false)
			{
				CabBodyVINExists = false;
				await App.CommData.SendPid(BFPIDs.CabBodyVIN);
				VINRetrievalRetries++;
			}
		}
	}

	public async Task CheckVIN()
	{
		// Compares each Identification's VINExists with the local flags. A newly seen VIN removes
		// its periodic request, and the search stops once both VINs are seen.
		if (IsRetrievingVIN)
		{
			if (Engine.VINExists && EngineVINExists == false)
			{
				EngineVINExists = true;
				await App.CommData.RemovePid(BFPIDs.EngineVIN);
			}
			if (CabBody.VINExists && CabBodyVINExists == false)
			{
				CabBodyVINExists = true;
				await App.CommData.RemovePid(BFPIDs.CabBodyVIN);
			}
			if (EngineVINExists && CabBodyVINExists)
			{
				await StopVINRequest();
			}
		}
	}

	private void StartVINRequest()
	{
		// Creates the timer with the GetVIN(object) callback; Helper.StartTimer is given 0 and the
		// VIN interval.
		VINRequestTimer = new System.Threading.Timer(GetVIN);
		Helper.StartTimer(ref VINRequestTimer, 0, VehicleVINInterval);
	}

	public async Task StopVINRequest()
	{
		// Removes the periodic request for any VIN not found; when at least one VIN was found and
		// the info search is idle, it also removes the MS PID request.
		if (!IsRetrievingVIN)
		{
			return;
		}

		// The flag is cleared before the awaits, so a second StopVINRequest started in the
		// meantime returns at once.
		IsRetrievingVIN = false;
		Helper.StopTimer(ref VINRequestTimer);

		// Without a connection the timer is still stopped, but no removal requests are sent.
		if (!App.IsConnected)
		{
			return;
		}

		if (!EngineVINExists)
		{
			await App.CommData.RemovePid(BFPIDs.EngineVIN);
		}

		if (!CabBodyVINExists)
		{
			await App.CommData.RemovePid(BFPIDs.CabBodyVIN);
		}

		if (EngineVINExists || CabBodyVINExists)
		{
			if (!IsRetrievingInfo)
			{
				App.CommData.RemoveRequestedMSPID();
			}
		}
	}
	#endregion

	#region GetInfo

	internal int InfoInterval
	{
		get
		{
			return InfoIntervalDefault;
		}
	}

	public void GetInfo()
	{
		// Starts the info search only when connected, when IgnoreOBD2 is set and when at least one
		// of the eight items is still missing according to the local flags.
		if (!App.IsConnected)
		{
			return;
		}

		//if connected, Info is already available.
		if (!App.Settings.Data.IgnoreOBD2)
		{
			return;
		}

		if (EngineIdExists && CabBodyIdExists && BrakesIdExists && TransIdExists && EngineSoftwareIdExists && CabBodySoftwareIdExists && BrakesSoftwareIdExists && TransSoftwareIdExists)
		{
			return;
		}

		if (InfoRequestTimer == null)
		{
			StartInfoRequest();
		}
		InfoRetrievalSequence = 0;
		IsRetrievingInfo = true;
	}

	private async void GetInfo(Object nullobj)
	{
		// Each tick moves through steps 0–7 (engine, cab body, brakes and transmission ids, then
		// their software ids), sends only the first missing item from the current step and returns
		// after that send. If the engine and cab body ids are present, a tick at step 0 passes
		// steps 0 and 1, sends the brakes id and leaves the step at 3.
		if (App.IsEnding || !App.IsConnected)
		{
			await StopInfoRequest();
			return;
		}

		if (InfoRetrievalSequence == 0)
		{
			//EngineId
			InfoRetrievalSequence++;
			// The Identification flags decide whether to send; the local flag is only cleared here
			// and is set to true by CheckInfo.
			if (Engine.IdExists == false)
			{
				EngineIdExists = false;
				await App.CommData.SendPid(BFPIDs.EngineId, InfoInterval);
				return;
			}
		}
		if (InfoRetrievalSequence == 1)
		{
			//CabBodyId
			InfoRetrievalSequence++;
			if (CabBody.IdExists == false)
			{
				CabBodyIdExists = false;
				await App.CommData.SendPid(BFPIDs.VehicleId, InfoInterval);
				return;
			}
		}
		if (InfoRetrievalSequence == 2)
		{
			//BrakesId
			InfoRetrievalSequence++;
			if (Brakes.IdExists == false)
			{
				BrakesIdExists = false;
				await App.CommData.SendPid(BFPIDs.BrakesId, InfoInterval);
				return;
			}
		}
		if (InfoRetrievalSequence == 3)
		{
			//TransId
			InfoRetrievalSequence++;
			if (Transmission.IdExists == false)
			{
				TransIdExists = false;
				await App.CommData.SendPid(BFPIDs.TransId, InfoInterval);
				return;
			}
		}
		if (InfoRetrievalSequence == 4)
		{
			//EngineSoftwareId
			InfoRetrievalSequence++;
			if (Engine.SoftwareIdExists == false)
			{
				EngineSoftwareIdExists = false;
				await App.CommData.SendPid(BFPIDs.EngineSoftwareId, InfoInterval);
				return;
			}
		}
		if (InfoRetrievalSequence == 5)
		{
			//CabBodySoftwareId
			InfoRetrievalSequence++;
			if (CabBody.SoftwareIdExists == false)
			{
				CabBodySoftwareIdExists = false;
				await App.CommData.SendPid(BFPIDs.VehicleSoftwareId, InfoInterval);
				return;
			}
		}
		if (InfoRetrievalSequence == 6)
		{
			//BrakesSoftwareId
			InfoRetrievalSequence++;
			if (Brakes.SoftwareIdExists == false)
			{
				BrakesSoftwareIdExists = false;
				await App.CommData.SendPid(BFPIDs.BrakesSoftwareId, InfoInterval);
				return;
			}
		}
		if (InfoRetrievalSequence == 7)
		{
			//TransSoftwareId
			InfoRetrievalSequence = 0;
			// The last step wraps back to 0, so a tick that ends here without a send leaves the
			// next tick to start again at the engine id.
			if (Transmission.SoftwareIdExists == false)
			{
				TransSoftwareIdExists = false;
				await App.CommData.SendPid(BFPIDs.TransSoftwareId, InfoInterval);
			}
		}
	}

	public async Task CheckInfo()
	{
		//Info can only be retrieved when IgnoreOBD2 = true which will really only happen for demo.
		if (IsRetrievingInfo)
		{
			// Info counterpart of CheckVIN across the eight identity and software id items; the
			// search stops only when all eight local flags are true.
			if (Engine.IdExists && EngineIdExists == false)
			{
				EngineIdExists = true;
				await App.CommData.RemovePid(BFPIDs.EngineId);
			}
			if (CabBody.IdExists && CabBodyIdExists == false)
			{
				CabBodyIdExists = true;
				await App.CommData.RemovePid(BFPIDs.VehicleId);
			}
			if (Brakes.IdExists && BrakesIdExists == false)
			{
				BrakesIdExists = true;
				await App.CommData.RemovePid(BFPIDs.BrakesId);
			}
			if (Transmission.IdExists && TransIdExists == false)
			{
				TransIdExists = true;
				await App.CommData.RemovePid(BFPIDs.TransId);
			}
			if (Engine.SoftwareIdExists && EngineSoftwareIdExists == false)
			{
				EngineSoftwareIdExists = true;
				await App.CommData.RemovePid(BFPIDs.EngineSoftwareId);
			}
			if (CabBody.SoftwareIdExists && CabBodySoftwareIdExists == false)
			{
				CabBodySoftwareIdExists = true;
				await App.CommData.RemovePid(BFPIDs.VehicleSoftwareId);
			}
			if (Brakes.SoftwareIdExists && BrakesSoftwareIdExists == false)
			{
				BrakesSoftwareIdExists = true;
				await App.CommData.RemovePid(BFPIDs.BrakesSoftwareId);
			}
			if (Transmission.SoftwareIdExists && TransSoftwareIdExists == false)
			{
				TransSoftwareIdExists = true;
				await App.CommData.RemovePid(BFPIDs.TransSoftwareId);
			}

			if (EngineIdExists && CabBodyIdExists && BrakesIdExists && TransIdExists && EngineSoftwareIdExists && CabBodySoftwareIdExists && BrakesSoftwareIdExists && TransSoftwareIdExists)
			{
				await StopInfoRequest();
			}
		}
	}

	private void StartInfoRequest()
	{
		// Same timer setup as StartVINRequest, with the info interval.
		InfoRequestTimer = new System.Threading.Timer(GetInfo);
		Helper.StartTimer(ref InfoRequestTimer, 0, InfoInterval);
	}

	public async Task StopInfoRequest()
	{
		// Removes the periodic request for every item still missing; CheckInfo has already removed
		// the found ones.
		if (!IsRetrievingInfo)
		{
			return;
		}

		IsRetrievingInfo = false;
		Helper.StopTimer(ref InfoRequestTimer);

		if (!App.IsConnected)
		{
			return;
		}

		if (!EngineIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.EngineId);
		}

		if (!CabBodyIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.VehicleId);
		}

		if (!BrakesIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.BrakesId);
		}

		if (!TransIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.TransId);
		}

		if (!EngineSoftwareIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.EngineSoftwareId);
		}

		if (!CabBodySoftwareIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.VehicleSoftwareId);
		}

		if (!BrakesSoftwareIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.BrakesSoftwareId);
		}

		if (!TransSoftwareIdExists)
		{
			await App.CommData.RemovePid(BFPIDs.TransSoftwareId);
		}
	}
	#endregion

	#region GetVehicleInfo
	//Used by Multi-Info view for quick info requests, when BFActive or AutoExecuteActive.
	public async Task GetVehicleInfo(bool MonitorFaults = false)
	{
		// Returns at once when both the VIN and the engine id are known. Otherwise each missing
		// item gets one request, and a later call removes it once the value appears, so the method
		// must be called repeatedly to finish.
		if (VINExists && Engine.IdExists)
		{
			return;
		}

		// IsRetrievingVIN is the same flag the timer-based search uses, so a running timer search
		// suppresses this request, and this request makes StopVINRequest act.
		if (!VINExists && !IsRetrievingVIN)
		{
			IsRetrievingVIN = true;
			await App.CommData.SendPid(BFPIDs.VIN, InfoInterval);
		}
		if (!Engine.IdExists && !IsRetrievingEngineId)
		{
			IsRetrievingEngineId = true;
			await App.CommData.SendPid(BFPIDs.EngineId, InfoInterval);
		}
		if (IsRetrievingVIN && VINExists)
		{
			IsRetrievingVIN = false;
			await App.CommData.RemovePid(BFPIDs.VIN);
		}
		if (IsRetrievingEngineId && Engine.IdExists)
		{
			IsRetrievingEngineId = false;
			await App.CommData.RemovePid(BFPIDs.EngineId);
		}
	}

	public async Task StopVehicleInfo()
	{
		// Removes whichever of the two requests GetVehicleInfo left outstanding.
		if (IsRetrievingVIN)
		{
			IsRetrievingVIN = false;
			await App.CommData.RemovePid(BFPIDs.VIN);
		}

		if (IsRetrievingEngineId)
		{
			IsRetrievingEngineId = false;
			await App.CommData.RemovePid(BFPIDs.EngineId);
		}
	}
	#endregion

	#endregion

	#region ResetSavedInfo

	/// <summary>
	/// Reset Engine and all ECM info in VehicleSettings.
	/// </summary>
	public void ResetSavedInfo()
	{
		// Only the saved settings are reset; live Identification fields that are not "NA" still
		// win in their getters.
		App.Settings.Data.Engine_VIN = "NA";
		App.Settings.Data.Engine_Make = "NA";
		App.Settings.Data.Engine_Model = "NA";
		App.Settings.Data.Engine_UnitNo = "NA";
		App.Settings.Data.Engine_SerialNo = "NA";
		App.Settings.Data.Engine_SoftwareId = "NA";

		App.Settings.Data.CabBody_VIN = "NA";
		App.Settings.Data.CabBody_Make = "NA";
		App.Settings.Data.CabBody_Model = "NA";
		App.Settings.Data.CabBody_UnitNo = "NA";
		App.Settings.Data.CabBody_SerialNo = "NA";
		App.Settings.Data.CabBody_SoftwareId = "NA";

		App.Settings.Data.Brakes_Make = "NA";
		App.Settings.Data.Brakes_Model = "NA";
		App.Settings.Data.Brakes_UnitNo = "NA";
		App.Settings.Data.Brakes_SerialNo = "NA";
		App.Settings.Data.Brakes_SoftwareId = "NA";

		App.Settings.Data.Transmission_Make = "NA";
		App.Settings.Data.Transmission_Model = "NA";
		App.Settings.Data.Transmission_UnitNo = "NA";
		App.Settings.Data.Transmission_SerialNo = "NA";
		App.Settings.Data.Transmission_SoftwareId = "NA";
	}

	public bool IsLastFuelData
	{
		get
		{
			// True when any persistent fuel state exists: a pending fill, a non-zero real
			// adjustment, or any saved last value that differs from PID.NA.
			if (App.Settings.Data.FuelTankFilled)
			{
				return true;
			}

			if (App.Settings.Data.NonEngineFuelUsedReal != 0 || App.Settings.Data.PartialFuelTankFilledReal != 0)
			{
				return true;
			}

			if (App.Settings.Data.LastOdometer != PID.NA || App.Settings.Data.LastTankFuelUsed != PID.NA || App.Settings.Data.LastTankFuelUsed != PID.NA || App.Settings.Data.LastTotalFuelUsed != PID.NA || App.Settings.Data.LastPrimaryFuelLevel != PID.NA || App.Settings.Data.LastSecondaryFuelLevel != PID.NA || App.Settings.Data.LastAvgFuelEcon != PID.NA)
			{
				return true;
			}

			return false;
		}
	}

	public async Task<bool> CheckClearLastFuelData()
	{
		// Returns true without asking when there is nothing to clear; otherwise returns the user's
		// OK or Cancel choice.
		if (!IsLastFuelData)
		{
			return true;
		}

		return await App.Alert.ShowConfirmAlertOkCancel(Language.Base.Settings_GeneralTitle, Language.Base.Settings_PersistentDataFuelCleared);
	}

	/// <summary>
	/// Reset Fuel and all non Saved Fuel settings.
	/// </summary>
	public async Task ClearLastFuelData(bool ShowCalculatedFuel = false)
	{
		// Clears the pending fill, the adjustments and every saved last fuel value, then tells the
		// user; nothing happens when there is no such data.
		if (IsLastFuelData)
		{
			App.Settings.Data.FuelTankFilled = false;
			App.Settings.Data.NonEngineFuelUsed = 0;
			App.Settings.Data.PartialFuelTankFilled = 0;

			App.Settings.Data.LastOdometer = PID.NA;
			App.Settings.Data.LastTankFuelUsed = PID.NA;
			App.Settings.Data.LastTotalFuelUsed = PID.NA;

			App.Settings.Data.LastPrimaryFuelLevel = PID.NA;
			App.Settings.Data.LastSecondaryFuelLevel = PID.NA;

			App.Settings.Data.LastAvgFuelEcon = PID.NA;

			App.Settings.IsUpdated = true;
			string AlertText = Language.Base.Settings_PersistentDataCleared;

			// The connect hint is added only when disconnected and the caller asked for calculated
			// fuel to be shown.
			if (!App.IsConnected & ShowCalculatedFuel)
			{
				AlertText = AlertText + Language.Base.Settings_PersistentDataConnect;
			}

			await App.Alert.ShowAlert(Language.Base.Settings_GeneralTitle, AlertText);
		}
	}

	public bool IsLastDefFuelData
	{
		get
		{
			// DEF counterpart: a non-zero accumulated use, or any saved DEF level, baseline or
			// economy value.
			if (App.Settings.Data.CalcDefUsed != 0)
			{
				return true;
			}

			if (App.Settings.Data.LastDefLevel != PID.NA || App.Settings.Data.PrevDefLevel != PID.NA || App.Settings.Data.PrevDefOdometer != PID.NA || App.Settings.Data.LastDefEconomy != PID.NA || App.Settings.Data.CalcDefEconomy != PID.NA)
			{
				return true;
			}

			return false;
		}
	}

	public async Task<bool> CheckClearLastDefFuelData()
	{
		if (!IsLastDefFuelData)
		{
			return true;
		}

		return await App.Alert.ShowConfirmAlertOkCancel(Language.Base.Settings_GeneralTitle, Language.Base.Settings_PersistentDataDefCleared);
	}

	public async Task ClearLastDefFuelData()
	{
		if (IsLastDefFuelData)
		{
			// Resetting CalcDefUsed, PrevDefLevel and PrevDefOdometer restarts the DEF
			// calculation; DefLevel and CalculateDefUsed seed them again on the next reads.
			App.Settings.Data.CalcDefUsed = 0;

			App.Settings.Data.LastDefLevel = PID.NA;
			App.Settings.Data.PrevDefLevel = PID.NA;
			App.Settings.Data.PrevDefOdometer = PID.NA;

			App.Settings.Data.LastDefEconomy = PID.NA;
			App.Settings.Data.CalcDefEconomy = PID.NA;

			App.Settings.IsUpdated = true;

			await App.Alert.ShowAlert(Language.Base.Settings_FuelDefTitle, Language.Base.Settings_ResetDefFuelData);
		}
	}

	#endregion

	#endregion

	#endregion

	public void Dispose()
	{
		// Stops both request timers, passing true to Helper.StopTimer.
		Helper.StopTimer(ref VINRequestTimer, true);
		Helper.StopTimer(ref InfoRequestTimer, true);
	}

	#region Designer
	/// <summary>
	/// No setup is done here; Initialize resets the tracking and bus state when it is called.
	/// </summary>
	public Vehicle()
	{
	}
	#endregion
}
