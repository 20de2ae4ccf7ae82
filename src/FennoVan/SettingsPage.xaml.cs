/*
 * Page that sets its text size, calls the settings backup at startup, resets two settings flags on
 * each appearance, and navigates only when the settings save check passes.
 */
using Microsoft.Maui.Controls;
using System.Threading.Tasks;
using System;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace FennoVan;

public class SettingsPage : BasePage
{
    public SettingsPage()
    {
        Controls.PageTextSize = TextSizes.TextSettings;
    }

    public override async Task OnStartup(bool IgnoreAlerts = false)
    {
        // Always passes true, so base startup ignores alerts whatever the caller asked.
        await base.OnStartup(true);
        App.Settings.Backup();
    }

    public override async Task<bool> OnAppearingAsync(bool SetBackgroundColor = true)
    {
        await base.OnAppearingAsync(SetBackgroundColor);

        App.Settings.IsUpdatedDash = false;
        App.Settings.AllowRestore = true;

        return true;
    }

    public override async Task<bool> OnNavigate()
    {
        // On false, base navigation is skipped but true is still returned.
        if (!await App.Settings.CheckSaveSettings())
            return true;

        await base.OnNavigate();
        return true;
    }
}
