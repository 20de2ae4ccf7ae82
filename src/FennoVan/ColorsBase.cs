/*
 * Provides a base settings page for choosing day and night colors by name from a list of color
 * pickers. Clicking a picker stores its name and highlights it, and ColorPicker_SelectionChanged
 * copies that name onto a target control and flags a change. Leaving the page or switching between
 * day and night colors prompts the user to save or discard pending changes.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using System;
using System.Threading.Tasks;


#pragma warning disable CA1416

namespace FennoVan;

public class ColorsBase : SettingsPage
{
	public const double HeightFactor = 0.25;

	public DataColor PrevDataColor;
	public DataColor PrevPickerColor;
	public DataColor PickerColor;
	public AppColor SelectedColor;
	public AppColor SelectedPicker;
	public string SelectedColorName = "";
	public bool IsDayColors;
	public bool IsNightTime;
	public bool IsColorsChanged;

	public ColorsBase()
	{
		Controls.PrefixWidthPercent = 50;
	}

	public override async Task<bool> OnStart()
	{
		if (!await base.OnStart())
			return false;
		// Skipped on reload, so OnNavigate writes back the value from when the page opened.
		if (!App.IsReloadingPage)
			IsNightTime = App.IsNightTime;
		await App.DisablePage(null);
		return true;
	}

	public override async Task OnStartup(bool IgnoreAlerts = false)
	{
		// Always passes true, ignoring the caller's argument.
		await base.OnStartup(true);
	}

	public override async Task<bool> OnNavigate()
	{
		await base.OnNavigate();
		await CheckColorsChanged(true);
		if (!App.IsReloadingPage)
			App.IsNightTime = IsNightTime;
		App.PrevNightTime = App.IsNightTime;
		return true;
	}

	public async Task SetControls(DataColor ColorControl, string Prefix, string ColorName)
	{
		// An empty name falls back to the default color's name.
		if (ColorName == "")
			ColorName = App.Colors.GetColorName(App.Colors.DefaultColor);
		var AppColor = await App.Colors.GetColor(ColorName);
		ColorControl.SetProperties(Prefix, ColorName, AppColor);
	}

	/// <summary>
	/// Restores the previous control's background before remembering the new one; with no argument
	/// it only clears the highlight.
	/// </summary>
	public void ClearDataColor(DataColor ControlColor = null)
	{
		if (PrevDataColor != null)
			PrevDataColor.BackgroundColor = App.Colors.PageBackground;
		PrevDataColor = ControlColor;
	}


	public virtual async Task InitializePicker(int Index)
	{
		var ColorName = App.Colors.ColorNames[Index];
		var ClickColor = await App.Colors.GetColor(App.Colors.ColorNames[Index]);
		PickerColor = new DataColor() { ColorWidthPercent = 50 };
		PickerColor.Index = Index;
		PickerColor.Clicked += ColorPicker_Clicked;
		PickerColor.SetProperties(ColorName, ClickColor);
	}

	public virtual void ColorPicker_Clicked(object sender, EventArgs e)
	{
		DataColor ColorControl = (DataColor) sender;
		SelectedColorName = ColorControl.Prefix;
		ClearPickerLayout();
		PrevPickerColor = ColorControl;
		ColorControl.BackgroundColor = App.Colors.TextHilite;
	}

	public virtual void ColorPicker_SelectionChanged(DataColor ColorControl, ref string DayNight_ColorName)
	{
		ColorControl.Text = SelectedColorName;
		ColorControl.Color = App.Colors.GetColorEx(SelectedColorName, false);
		ColorControl.BackgroundColor = App.Colors.TextHilite;
		// Reselecting the same name leaves IsColorsChanged untouched.
		if (DayNight_ColorName != SelectedColorName)
		{
			DayNight_ColorName = SelectedColorName;
			IsColorsChanged = true;
		}
	}

	public void ClearPickerLayout()
	{
		if (PrevPickerColor != null)
			PrevPickerColor.BackgroundColor = App.Colors.PageBackground;
	}

	public virtual async Task SaveColors(bool ReloadPage = false)
	{
	}

	public async Task ChangeDayNight()
	{
		// Runs before the toggle so pending edits are settled for the side they were made on.
		await CheckColorsChanged();
		IsDayColors = !IsDayColors;
		await App.Colors.UpdateColors(true, true);
	}

 	/// <summary>
 	/// Returns false only when the user declines to save, which also discards the change flag.
 	/// </summary>
 	private async Task<bool> CheckColorsChanged(bool ReloadPage = false)
	{
		if (IsColorsChanged)
		{
			if (await Alert.ShowConfirmAlertYesNo(Language.Base.CustomColors_ColorsTitle, Language.Base.CustomColors_SaveChanges))
				await SaveColors(ReloadPage);
			else
			{
				IsColorsChanged = false;
				return false;
			}
		}
		return true;
	}

}
#pragma warning restore CA1416
