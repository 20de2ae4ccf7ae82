using System;
using System.Threading.Tasks;
using Microsoft.Maui.Devices.Sensors;

namespace FennoVan;

public class Compass
{
    public bool IsAvailable;
    /// <summary>
    /// -999 marks "no reading yet"; the Heading getter uses it to decide whether to return the
    /// simulated value instead.
    /// </summary>
    public int _Heading = App.ID.NotSet;
    private int SimTimerInterval = 1000;
    private System.Threading.Timer? SimTimer;
    private int _SimHeading = 0;

    public int Heading
    {
        get
        {
            // If demo mode is on and the compass isn't available, simulate the heading
            if ((App.IsDemoMode == true) && (_Heading == App.ID.NotSet))
            {
                return _SimHeading;
            }

            return _Heading;
        }
    }

    private int SimHeading
    {
        get
        {
            // Each read advances the simulation by 5 degrees, so reading this property has a side
            // effect; with the 1000 ms timer that is 5 degrees per second, wrapping 355 -> 0.
            _SimHeading += 5;
            if (_SimHeading >= 360)
            {
                _SimHeading = 0;
            }

            return _SimHeading;
        }
    }


    public void Start(bool IsChecking = false)
    {
        try
        {
            _Heading = App.ID.NotSet; // set an invalid default value
            IsAvailable = false;

            // If demo mode is on and not just checking, simulate the heading
            if ((App.IsDemoMode == true) && (IsChecking == false))
            {
                StartSimTimer();
                return;
            }

            if (Microsoft.Maui.Devices.Sensors.Compass.IsMonitoring) 
            {
                Microsoft.Maui.Devices.Sensors.Compass.Stop();    
            }

            if (IsChecking == false)
            {
                // Subscribing only when not checking keeps a capability probe from attaching a
                // handler; Stop always detaches one, so a check after a real start leaves no
                // handler.
                Microsoft.Maui.Devices.Sensors.Compass.ReadingChanged += new EventHandler<CompassChangedEventArgs>(Compass_ReadingChanged);
            }

            bool Filter = true;

            // If the speed isn't specified, Microsoft defaults to SensorSpeed.Default
            Microsoft.Maui.Devices.Sensors.Compass.Start(SensorSpeed.UI, Filter);
            // Reached only if the platform Start call did not throw, so IsAvailable means the
            // sensor could be started.
            IsAvailable = true;

            if (IsChecking == true)
            {
                Stop();
            }
        }
        catch (Exception ex)
        {
            EventLog.LogMessage("Compass Start - Compass is not available.", writeToVSOutput: false);
        }
    }

    public void Stop()
    {
        try
        {
            // If demo mode is on, stop simulating the heading
            if (App.IsDemoMode == true)
            {
                StopSimTimer();
                return;
            }

            if (Microsoft.Maui.Devices.Sensors.Compass.IsMonitoring == false)
            {
                return;
            }

            Microsoft.Maui.Devices.Sensors.Compass.Stop();
            Microsoft.Maui.Devices.Sensors.Compass.ReadingChanged -= new EventHandler<CompassChangedEventArgs>(Compass_ReadingChanged);
        }
        catch (Exception ex)
        {
            // Ignore any problems because maybe monitoring wasn't started
        }
    }

    public void Restart()
    {
        Stop();
        Start();
    }

    private async void Compass_ReadingChanged(object sender, CompassChangedEventArgs e)
    {
        try
        {
            var data = e.Reading;
            int NewHeading = (int)Math.Round(data.HeadingMagneticNorth); // data.HeadingMagneticNorth is a double
            await UpdateHeading(NewHeading);
        }
        catch (Exception ex)
        {
            EventLog.LogMessage("Compass Compass_ReadingChanged", ex, Helper.GetMethodTrace());
        }
    }

    private async Task UpdateHeading(int NewHeading)
    {
        // Simulated headings bypass orientation and offset corrections and are reported as they
        // are.
        if (App.IsDemoMode == false)
        {
            // If the app isn't upright, adjust the heading to reflect the actual heading
            // For LandscapeLeft, the top of the phone is pointing to WEST = 270 degrees and must to be 360 = NORTH
            if (App.DeviceOrientation == DeviceOrientations.LandscapeLeft)
            {
                NewHeading += 90;
            }
            else if (App.DeviceOrientation == DeviceOrientations.LandscapeRight)
            {
                NewHeading -= 90;
            }
            else if (App.DeviceOrientation == DeviceOrientations.PortraitUpsideDown)
            {
                NewHeading -= 180;
            }

            // Only one correction is needed because the input is 0..360 and the shift is at most
            // 180; for example 300 + 90 = 390 becomes 30. A result of exactly 360 is kept, not
            // turned into 0.
            if (NewHeading < 0)
            {
                NewHeading += 360;
            }
            else if (NewHeading > 360)
            {
                NewHeading -= 360;
            }

            // When reporting, the user can adjust the heading by and offset amount to compensate for local magnetic anomolies
            if (App.Settings.Data.HeadingOffset != 0)
            {
                // The offset is wrapped only once, so an offset outside -360..360 can leave the
                // heading out of range.
                NewHeading += App.Settings.Data.HeadingOffset;
                if (NewHeading < 0)
                {
                    NewHeading += 360;
                }
                else if (NewHeading > 360)
                {
                    NewHeading -= 360;
                }
            }
        }

        // Unchanged headings skip the GUI refresh, so it only runs when the rounded value moves by
        // at least one degree.
        if (NewHeading != _Heading)
        {
            _Heading = NewHeading;
            await App.UpdateGUI();
        }
    }

    private void StartSimTimer()
    {
        // Restarting always resets the simulation to north; the existing timer is reused rather
        // than replaced.
        _SimHeading = 0;
        if (SimTimer == null)
        {
            SimTimer = new System.Threading.Timer(SimTimerUpdate, null, SimTimerInterval, SimTimerInterval);
        }
        else
        {
            SimTimer.Change(SimTimerInterval, SimTimerInterval);
        }
    }

    private void StopSimTimer()
    {
        if (SimTimer != null)
        {
            // -1 for both due time and period disables the timer without disposing it, so
            // StartSimTimer can reuse it.
            SimTimer.Change(-1, -1);
        }
    }

    private async void SimTimerUpdate(object? sender)
    {
        await UpdateHeading(SimHeading);
    }
}
