/*
 * Overrides the base comm class members that switch on the Android Bluetooth radio, and can first
 * cycle it off when asked. EnableBluetooth runs the base check and the adapter check, then
 * TurnBluetoothOff and TurnBluetoothOn. Those two poll the adapter through IsBluetoothOff and
 * IsBluetoothOn until a changing state settles. Failures move the comm state to NoBluetooth or
 * BluetoothNotOn. BluetoothIsOn and BluetoothIsOff read the same adapter state at once, without
 * waiting.
 */
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using static Android.Bluetooth.BluetoothAdapter;
using static Android.Bluetooth.BluetoothGattDescriptor;
using static Android.Bluetooth.BluetoothGattCharacteristic;
using static Android.Bluetooth.LE.ScanCallbackType;
using static Android.Bluetooth.LE.ScanMode;
using static Android.Bluetooth.ProfileState;
using static Android.Bluetooth.State;
using Application = Android.App.Application;
using Android.Bluetooth.LE;
using Java.Util;
using Android.App;

namespace FennoVan
{
	public class Bluetooth : CommBase
	{
    public BluetoothManager BTManager;
    public BluetoothAdapter BTAdapter;

    public Bluetooth()
    {
      // The adapter is read once here; EnableBluetooth treats a null adapter as a device with no
      // Bluetooth.
      BTManager = (BluetoothManager)Android.App.Application.Context.GetSystemService("bluetooth");

      BTAdapter = BTManager.Adapter;
    }

    public async override Task<bool> EnableBluetooth(bool ForceCycleBluetooth = false)
    {
      try
      {
        Boolean Enabled = await base.EnableBluetooth(ForceCycleBluetooth);

        if (Enabled == false) return false;

        if (BTAdapter == null)
        {
          EventLog.LogMessage("Bluetooth EnableBluetooth - Bluetooth is not available.", false);

          await SetState(CommStates.NoBluetooth);
					return false;
				}

        // A failed power-off is only logged inside TurnBluetoothOff, which still reports true, so
        // a forced cycle always goes on to the power-on step.
        if (ForceCycleBluetooth)
        {
					if (await TurnBluetoothOff() == false) return false;
        }

        if (await TurnBluetoothOn() == false) return false;

        IsEnabled = true;
        return true;
      }
      catch (Exception ex)
      {
        await App.RaiseSystemError("Bluetooth EnableBluetooth", ex, Helper.GetMethodTrace());
				return false;
			}
    }

    /// <summary>
    /// Counts TurningOn as on without waiting; if reading the state throws, the property reports
    /// on.
    /// </summary>
    public override bool BluetoothIsOn
    {
      get
      {
        try
        {
          return BTAdapter.State == Android.Bluetooth.State.TurningOn || BTAdapter.State == Android.Bluetooth.State.On;
        }
        catch (Exception Ex)
        {
          FennoVan.EventLog.LogMessage("Bluetooth BluetoothIsOn, Assuming On.", Ex, true, true, true, false, "");
          return true;
        }
      }
    }

    /// <summary>
    /// Counts TurningOff as off; if reading the state throws it reports not off, which matches
    /// BluetoothIsOn assuming the radio is on.
    /// </summary>
    public override bool BluetoothIsOff
    {
      get
      {
        try
        {
          return BTAdapter.State == Android.Bluetooth.State.TurningOff || BTAdapter.State == Android.Bluetooth.State.Off;
        }
        catch (Exception Ex)
        {
          FennoVan.EventLog.LogMessage("Bluetooth BluetoothIsOff, Assuming On.", Ex, true, true, true, false, "");
          return false;
        }
      }
    }

    /// <summary>
    /// A TurningOn adapter is polled every 100 ms until it leaves that state, then the new state is
    /// judged again by a recursive call. The connection states and On count as on; Off, TurningOff
    /// and anything else count as off.
    /// </summary>
    public override async Task<bool> IsBluetoothOn()
    {
      switch (BTAdapter.State)
      {
        case Android.Bluetooth.State.TurningOn:

          while (BTAdapter.State == Android.Bluetooth.State.TurningOn) await Helper.SleepAsync(100);

          return await IsBluetoothOn();

        case Android.Bluetooth.State.Disconnected:
        case Android.Bluetooth.State.Connecting:
        case Android.Bluetooth.State.Connected:
        case Android.Bluetooth.State.Disconnecting:
        case Android.Bluetooth.State.On:

          return true;

        default:

          return false;
      }
    }

    /// <summary>
    /// Mirror of IsBluetoothOn: TurningOff is waited out in 100 ms steps and then judged again, and
    /// only Off counts as off.
    /// </summary>
    private async Task<bool> IsBluetoothOff()
    {
      switch (BTAdapter.State)
      {
        case Android.Bluetooth.State.TurningOff:

          while (BTAdapter.State == Android.Bluetooth.State.TurningOff) await Helper.SleepAsync(100);

          return await IsBluetoothOff();

        case Android.Bluetooth.State.Off:

          return true;

        default:

          return false;
      }
    }

    private async Task<bool> TurnBluetoothOn()
    {
      try
      {
        if (await IsBluetoothOn()) return true;

        // Before Android 13 the adapter is switched on directly; from 13 the user is alerted and
        // the device helper is asked to enable Bluetooth instead.
        if (App.DeviceHelper.IsVersion13Plus == false)
        {
          BTAdapter.Enable();
        }
        else
        {
          await App.Alert.ShowAlert(Language.Base.Startup_CheckingBluetooth, Language.Base.Alert_BluetoothNotOnAndroid);
          await App.DeviceHelper.EnableBluetooth();
				}

        // IsBluetoothOn waits out TurningOn, so the check below fails only if the adapter has
        // reached neither TurningOn nor On after this pause.
        await Helper.SleepAsync(100);

        if (await IsBluetoothOn() == false)
        {
          EventLog.LogMessage("Bluetooth TurnBluetoothOn - Bluetooth did not turn on. Bluetooth State=" + BTAdapter.State.ToString(), false);

          await SetState(CommStates.BluetoothNotOn);

          return false;
        }

        return true;
      }
      catch (Exception ex)
      {
        await SetState(CommStates.BluetoothNotOn);

        FennoVan.EventLog.LogMessage("Bluetooth TurnBluetoothOn", ex, true, true, true, false, "");

        return false;
      }
    }

    private async Task<bool> TurnBluetoothOff()
    {
      try
      {
        if (await IsBluetoothOff()) return true;

        // From Android 13 the radio is not switched off here, so a forced cycle leaves it as it is
        // and reports success.
        if (App.DeviceHelper.IsVersion13Plus) return true;

        BTAdapter.Disable();

        // BTRecycleTime is the budget in milliseconds; polling in 100 ms steps, a budget of N ms
        // gives at most N/100 checks before the loop gives up.
        Int32 WaitTime = BTRecycleTime;

        while (await IsBluetoothOff() == false)
        {
          await Helper.SleepAsync(100);

          WaitTime -= 100;

          if (WaitTime <= 0) break;
        }

        await Helper.SleepAsync(100);

        if (await IsBluetoothOff() != false) return true;

				EventLog.LogMessage("Bluetooth TurnBluetoothOff - Bluetooth did not turn off. Bluetooth State=" + BTAdapter.State.ToString(), false);

				return true; // Disabling may not return the off state, even if it worked.
			}
      catch (Exception ex)
      {
        FennoVan.EventLog.LogMessage("Bluetooth TurnBluetoothOff", ex, true, true, true, false, "");
        return true; // Disabling may not return the off state, even if it worked.
      }
    }

    /// <summary>
    /// Makes the same power-on request as TurnBluetoothOn, without waiting for the adapter or
    /// checking the result.
    /// </summary>
    private async Task EnableBT()
    {
      if (App.DeviceHelper.IsVersion13Plus == false)
      {
        BTAdapter.Enable();
      }
      else
      {
        await App.Alert.ShowAlert(Language.Base.Alert_BluetoothNotOnAndroid); // Cannot force turn on bluetooth without deprecated code.
        await App.DeviceHelper.EnableBluetooth();
      }
    }
  }
}
