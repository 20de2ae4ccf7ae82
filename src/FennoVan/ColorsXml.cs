/*
 * Stores the app's day and night colour-name schemes and turns colour names into MAUI Colors for
 * the scheme in use. The constructor indexes every named colour in Microsoft.Maui.Graphics.Colors.
 * Initialize loads the ColorsData names through the base. SetDayNightColors then resolves one
 * scheme's names into the Current table, which every scheme colour property reads; until it has
 * run, they all return DefaultColor. UpdateColors and ResetColors change the flags or the stored
 * names and then call SetDayNightColors again, so the table follows the last change. A ColorsData
 * field feeds an AppColor only when its name after Day_ or Night_ is an AppColor member name.
 */
using System.Reflection;
using Microsoft.Maui.Graphics;
using MColors = Microsoft.Maui.Graphics.Colors;

namespace FennoVan
{
	/// <summary>
	/// The app's colour schemes (App.Colors): a day and a night colour name for each app colour,
	/// kept in Colors.xml in the app folder the same way as the settings. The colour members read
	/// the scheme that SetDayNightColors last chose. Colour names are MAUI's named colours.
	/// </summary>
	public class ColorsXml : SettingsBase
	{
		/// <summary>
		/// File name passed to the base by Initialize.
		/// </summary>
		public const string ColorsFileName = "Colors";

		/// <summary>
		/// Typed view of base.Data; the reflection code below reads and writes its fields.
		/// </summary>
		public new ColorsData Data { get { return (ColorsData)base.Data; } }

		/// <summary>
		/// The named colours offered by the colour pickers, in alphabetical order.
		/// </summary>
		public List<string> ColorNames = new List<string>();
		/// <summary>
		/// Case-insensitive, so "dodgerblue" and "DodgerBlue" find the same colour; filled once in
		/// the constructor.
		/// </summary>
		private readonly Dictionary<string, Color> NamedColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Filled only by SetDayNightColors; for a key missing here, its property returns
		/// DefaultColor.
		/// </summary>
		private readonly Dictionary<AppColor, Color> Current = new Dictionary<AppColor, Color>();

		/// <summary>
		/// Returned for empty or unknown names and for any AppColor not in Current; because it is
		/// transparent, such an element draws nothing.
		/// </summary>
		public Color DefaultColor = MColors.Transparent;

		// Fault lamps and notices, the same by day and night.
		public Color Stop = MColors.Red;
		public Color Warning = MColors.Orange;
		public Color Malfunction = MColors.Gold;
		public Color Protect = MColors.Purple;
		public Color Info = MColors.DodgerBlue;
		public Color NewVersion = MColors.Red;

		// Default gauge colours; a new gauge takes these names.
		public Color Day_GaugeBackground = MColors.White;
		public Color Day_GaugeRim = MColors.Gray;
		public Color Day_GaugeName = MColors.Black;
		public Color Day_GaugeValue = MColors.Black;
		public Color Day_GaugeBorders = MColors.Gray;
		public Color Day_GaugeScale = MColors.Black;
		public Color Day_GaugeLabel = MColors.Black;
		public Color Day_GaugeTick = MColors.Black;
		public Color Day_GaugeKnob = MColors.DimGray;
		public Color Day_GaugeNeedle = MColors.Red;
		public Color Day_GaugeGood = MColors.Green;
		public Color Day_GaugeWarning = MColors.Orange;
		public Color Day_GaugeValueWarning = MColors.Red;
		public Color Day_GaugeDanger = MColors.Red;
		public Color Night_GaugeBackground = MColors.Black;
		public Color Night_GaugeRim = MColors.DimGray;
		public Color Night_GaugeName = MColors.White;
		public Color Night_GaugeValue = MColors.White;
		public Color Night_GaugeBorders = MColors.DimGray;
		public Color Night_GaugeScale = MColors.White;
		public Color Night_GaugeLabel = MColors.White;
		public Color Night_GaugeTick = MColors.White;
		public Color Night_GaugeKnob = MColors.Gray;
		public Color Night_GaugeNeedle = MColors.Red;
		public Color Night_GaugeGood = MColors.LimeGreen;
		public Color Night_GaugeWarning = MColors.Orange;
		public Color Night_GaugeValueWarning = MColors.Red;
		public Color Night_GaugeDanger = MColors.Red;

		/// <summary>
		/// Colour names per scheme; the field name is Day_ or Night_ plus the AppColor name.
		/// </summary>
		public class ColorsData
		{
			/// <summary>
			/// These starting values are also the defaults that ResetColors restores, since it
			/// copies them from a fresh ColorsData.
			/// </summary>
			public string Day_PageForeground = "Black", Night_PageForeground = "White";
			public string Day_PageBackground = "White", Night_PageBackground = "Black";
			public string Day_PageButton = "DodgerBlue", Night_PageButton = "DodgerBlue";
			public string Day_ProgressBar = "DodgerBlue", Night_ProgressBar = "DodgerBlue";
			public string Day_LineSeparator = "Gray", Night_LineSeparator = "Gray";
			public string Day_RowHeader = "Navy", Night_RowHeader = "LightSkyBlue";
			public string Day_TextTitle = "Navy", Night_TextTitle = "LightSkyBlue";
			public string Day_TextData = "Black", Night_TextData = "White";
			public string Day_TextInfo = "DimGray", Night_TextInfo = "LightGray";
			public string Day_TextLink = "Blue", Night_TextLink = "DeepSkyBlue";
			public string Day_TextHint = "Gray", Night_TextHint = "Gray";
			public string Day_TextHilite = "LightYellow", Night_TextHilite = "DarkSlateGray";
			public string Day_EditForeground = "Black", Night_EditForeground = "White";
			public string Day_EditBackground = "WhiteSmoke", Night_EditBackground = "DimGray";
			public string Day_DataOk = "Green", Night_DataOk = "LimeGreen";
			public string Day_DataNA = "Gray", Night_DataNA = "Gray";
			public string Day_DataWarning = "Orange", Night_DataWarning = "Orange";
			public string Day_DataCritical = "Red", Night_DataCritical = "Red";
			public string Day_DropDownText = "Black", Night_DropDownText = "White";
			public string Day_DropDownBorder = "Gray", Night_DropDownBorder = "Gray";
			public string Day_DropDownBackground = "WhiteSmoke", Night_DropDownBackground = "DimGray";
			public string Day_ListItemBorder = "LightGray", Night_ListItemBorder = "DimGray";
			public string Day_ListItemSelected = "LightBlue", Night_ListItemSelected = "DarkBlue";
			public string Day_ListItemInDash = "LightGreen", Night_ListItemInDash = "DarkGreen";
			public string Day_ListItemReorder = "Khaki", Night_ListItemReorder = "Olive";
			public string Day_ListItemNotInDash = "White", Night_ListItemNotInDash = "Black";
			public string Day_ButtonBorder = "Gray", Night_ButtonBorder = "Gray";
			public string Day_RedButtonEnabledText = "White", Night_RedButtonEnabledText = "White";
			public string Day_RedButtonDisabledText = "LightGray", Night_RedButtonDisabledText = "Gray";
			public string Day_RedButtonEnabledBackground = "Red", Night_RedButtonEnabledBackground = "DarkRed";
			public string Day_RedButtonDisabledBackground = "LightPink", Night_RedButtonDisabledBackground = "Maroon";
			public string Day_BlueButtonEnabledText = "White", Night_BlueButtonEnabledText = "White";
			public string Day_BlueButtonDisabledText = "LightGray", Night_BlueButtonDisabledText = "Gray";
			public string Day_BlueButtonEnabledBackground = "DodgerBlue", Night_BlueButtonEnabledBackground = "RoyalBlue";
			public string Day_BlueButtonDisabledBackground = "LightSteelBlue", Night_BlueButtonDisabledBackground = "MidnightBlue";
			public string Day_GreenButtonEnabledText = "White", Night_GreenButtonEnabledText = "White";
			public string Day_GreenButtonDisabledText = "LightGray", Night_GreenButtonDisabledText = "Gray";
			public string Day_GreenButtonEnabledBackground = "Green", Night_GreenButtonEnabledBackground = "DarkGreen";
			public string Day_GreenButtonDisabledBackground = "LightGreen", Night_GreenButtonDisabledBackground = "DarkOliveGreen";
		}

		public ColorsXml()
		{
			// Reflects over the public static fields of Colors and takes only fields of type
			// Color; the ContainsKey check keeps the first of any names that differ only in case.
			foreach (FieldInfo Field in typeof(MColors).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (Field.FieldType == typeof(Color) && !NamedColors.ContainsKey(Field.Name))
					NamedColors.Add(Field.Name, (Color)Field.GetValue(null));
			}
			// Sorted with the default string comparer; GetColorName walks this list, so the order
			// decides which name is returned when two names share a value.
			ColorNames = NamedColors.Keys.OrderBy(Name => Name).ToList();
		}

		public async Task Initialize()
		{
			// Must complete before SetDayNightColors, which reads Data.
			await Initialize(typeof(ColorsData), ColorsFileName);
		}

		// The current scheme's colours.
		public Color PageForeground { get { return CurrentColor(AppColor.PageForeground); } }
		public Color PageBackground { get { return CurrentColor(AppColor.PageBackground); } }
		public Color PageButton { get { return CurrentColor(AppColor.PageButton); } }
		public Color ProgressBar { get { return CurrentColor(AppColor.ProgressBar); } }
		public Color LineSeparator { get { return CurrentColor(AppColor.LineSeparator); } }
		public Color RowHeader { get { return CurrentColor(AppColor.RowHeader); } }
		public Color TextTitle { get { return CurrentColor(AppColor.TextTitle); } }
		public Color TextData { get { return CurrentColor(AppColor.TextData); } }
		public Color TextInfo { get { return CurrentColor(AppColor.TextInfo); } }
		public Color TextLink { get { return CurrentColor(AppColor.TextLink); } }
		public Color TextHint { get { return CurrentColor(AppColor.TextHint); } }
		public Color TextHilite { get { return CurrentColor(AppColor.TextHilite); } }
		public Color EditForeground { get { return CurrentColor(AppColor.EditForeground); } }
		public Color EditBackground { get { return CurrentColor(AppColor.EditBackground); } }
		public Color DataOk { get { return CurrentColor(AppColor.DataOk); } }
		public Color DataNA { get { return CurrentColor(AppColor.DataNA); } }
		public Color DataWarning { get { return CurrentColor(AppColor.DataWarning); } }
		public Color DataCritical { get { return CurrentColor(AppColor.DataCritical); } }
		public Color DropDownText { get { return CurrentColor(AppColor.DropDownText); } }
		public Color DropDownBorder { get { return CurrentColor(AppColor.DropDownBorder); } }
		public Color DropDownBackground { get { return CurrentColor(AppColor.DropDownBackground); } }
		public Color ListItemBorder { get { return CurrentColor(AppColor.ListItemBorder); } }
		public Color ListItemSelected { get { return CurrentColor(AppColor.ListItemSelected); } }
		public Color ListItemInDash { get { return CurrentColor(AppColor.ListItemInDash); } }
		public Color ListItemReorder { get { return CurrentColor(AppColor.ListItemReorder); } }
		public Color ListItemNotInDash { get { return CurrentColor(AppColor.ListItemNotInDash); } }
		public Color ButtonBorder { get { return CurrentColor(AppColor.ButtonBorder); } }
		public Color RedButtonEnabledText { get { return CurrentColor(AppColor.RedButtonEnabledText); } }
		public Color RedButtonDisabledText { get { return CurrentColor(AppColor.RedButtonDisabledText); } }
		public Color RedButtonEnabledBackground { get { return CurrentColor(AppColor.RedButtonEnabledBackground); } }
		public Color RedButtonDisabledBackground { get { return CurrentColor(AppColor.RedButtonDisabledBackground); } }
		public Color BlueButtonEnabledText { get { return CurrentColor(AppColor.BlueButtonEnabledText); } }
		public Color BlueButtonDisabledText { get { return CurrentColor(AppColor.BlueButtonDisabledText); } }
		public Color BlueButtonEnabledBackground { get { return CurrentColor(AppColor.BlueButtonEnabledBackground); } }
		public Color BlueButtonDisabledBackground { get { return CurrentColor(AppColor.BlueButtonDisabledBackground); } }
		public Color GreenButtonEnabledText { get { return CurrentColor(AppColor.GreenButtonEnabledText); } }
		public Color GreenButtonDisabledText { get { return CurrentColor(AppColor.GreenButtonDisabledText); } }
		public Color GreenButtonEnabledBackground { get { return CurrentColor(AppColor.GreenButtonEnabledBackground); } }
		public Color GreenButtonDisabledBackground { get { return CurrentColor(AppColor.GreenButtonDisabledBackground); } }
		/// <summary>
		/// Default buttons follow the blue button colours of the current scheme.
		/// </summary>
		public Color DefaultButtonTextColor { get { return BlueButtonEnabledText; } }
		public Color DefaultButtonBackColor { get { return BlueButtonEnabledBackground; } }

		/// <summary>
		/// A dictionary lookup that falls back to DefaultColor when SetDayNightColors has not
		/// stored that colour.
		/// </summary>
		private Color CurrentColor(AppColor Name)
		{
			if (Current.TryGetValue(Name, out Color Value)) return Value;
			return DefaultColor;
		}

		/// <summary>
		/// Loads the night scheme while it is night time (App.IsNightTime or the dash's night
		/// flag), else the day scheme.
		/// </summary>
		public async Task SetDayNightColors()
		{
			// Either flag is enough for night, so while App.IsDashNightTime is set the night
			// scheme stays in use whatever App.IsNightTime says.
			bool IsNight = App.IsNightTime || App.IsDashNightTime;
			string Prefix = IsNight ? "Night_" : "Day_";
			// Only entries of the chosen scheme are written, and Current keeps one entry per
			// AppColor, so each call replaces the colours of the previous scheme.
			foreach (FieldInfo Field in typeof(ColorsData).GetFields())
			{
				if (!Field.Name.StartsWith(Prefix)) continue;
				// Example: Night_TextLink gives the suffix TextLink, which parses to
				// AppColor.TextLink and resolves "DeepSkyBlue". Enum.TryParse is case-sensitive
				// here, and a suffix that names no AppColor is skipped. A name that fails to
				// resolve becomes DefaultColor with no log entry, because LogError is false.
				if (Enum.TryParse(Field.Name.Substring(Prefix.Length), out AppColor Name))
					Current[Name] = GetColorEx((string)Field.GetValue(Data), false);
			}
		}

		/// <summary>
		/// Sets only the page background; the other page colours are left alone.
		/// </summary>
		public async Task SetBackgroundColors(ContentPage Page)
		{
			Page.BackgroundColor = PageBackground;
		}

		/// <summary>
		/// Applies the schemes again; ToggleDayNight previews the other scheme (the colour pages
		/// put the app's night flag back when they are left), ReloadPage redraws the page.
		/// </summary>
		public async Task UpdateColors(bool ReloadPage, bool ToggleDayNight)
		{
			// Flips the app flag itself; as SetDayNightColors reads the flags, the flip shows no
			// change while the dash night flag is set.
			if (ToggleDayNight)
				App.IsNightTime = !App.IsNightTime;
			// Applied before any reload, so the reloaded page reads the new scheme.
			await SetDayNightColors();
			if (ReloadPage)
				await App.ReloadPage(false, Language.Base.Alert_ReloadingPage);
		}

		/// <summary>
		/// Puts the day or the night scheme back to its defaults and saves.
		/// </summary>
		public async Task ResetColors(bool IsDayColors)
		{
			// A fresh ColorsData carries the built-in names, which serve as the defaults.
			var Defaults = new ColorsData();
			string Prefix = IsDayColors ? "Day_" : "Night_";
			foreach (FieldInfo Field in typeof(ColorsData).GetFields())
			{
				// Only fields of the chosen scheme are copied; the other scheme keeps its saved
				// names.
				if (Field.Name.StartsWith(Prefix))
					Field.SetValue(Data, Field.GetValue(Defaults));
			}
			// Saved first, then applied again; if the reset scheme is not the one in use, the
			// colours on screen stay the same.
			await Save(false);
			await SetDayNightColors();
		}

		/// <summary>
		/// Reverse lookup for the pickers: it returns the first name, in alphabetical order, whose
		/// colour Equals the value, or else the value as #AARRGGBB hex text with alpha.
		/// </summary>
		public string GetColorName(Color Value)
		{
			foreach (string Name in ColorNames)
			{
				if (NamedColors[Name].Equals(Value)) return Name;
			}
			return Value.ToArgbHex(true);
		}

		/// <summary>
		/// Same as GetColorEx with logging on; it runs synchronously even though it returns a Task.
		/// </summary>
		public async Task<Color> GetColor(string ColorName)
		{
			return GetColorEx(ColorName, true);
		}

		/// <summary>
		/// The colour for a name (a named colour or #hex); an unknown or empty name gives
		/// DefaultColor, logged when LogError is set.
		/// </summary>
		public Color GetColorEx(string ColorName, bool LogError)
		{
			// Checked in order: empty name, then named colour, then Color.TryParse for other forms
			// such as #hex text, then DefaultColor.
			if (string.IsNullOrEmpty(ColorName)) return DefaultColor;
			if (NamedColors.TryGetValue(ColorName, out Color Value)) return Value;
			if (Color.TryParse(ColorName, out Value)) return Value;
			if (LogError) EventLog.LogMessage("ColorsXml GetColor - Unknown Color '" + ColorName + "'", false);
			return DefaultColor;
		}

		/// <summary>
		/// A gauge colour by name; a gauge with no name stored takes the day default.
		/// </summary>
		public async Task<Color> GetDayColor(string ColorName)
		{
			// An empty name returns the day gauge background whatever colour the caller asked for;
			// any other name resolves as in GetColorEx, with logging.
			if (string.IsNullOrEmpty(ColorName)) return Day_GaugeBackground;
			return GetColorEx(ColorName, true);
		}

		public async Task<Color> GetNightColor(string ColorName)
		{
			// Same as GetDayColor, but an empty name gives the night gauge background.
			if (string.IsNullOrEmpty(ColorName)) return Night_GaugeBackground;
			return GetColorEx(ColorName, true);
		}
	}
}
