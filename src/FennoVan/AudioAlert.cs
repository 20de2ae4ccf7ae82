/*
 * Holds the alert settings for a gauge. AudioAlert gathers flags that mark which alert, audio and
 * text-to-speech settings should be updated, plus one Range. Range stores a threshold value, a
 * warm-up time, display flags and an Audio.Alert, and uses App.ID.NotSet to mark an absent
 * threshold. Copy and Reset transfer or restore all of these fields together.
 */
using Microsoft.Maui.Controls;

namespace FennoVan;

/// <summary> Handles alerts </summary>
public class AudioAlert
{
    #region Constructor

    public AudioAlert()
    {
    }
    #endregion

    #region Variables

    public bool IsAlertIconGauge = false;
    public bool IsAlertIconTPMSGauge = false;

    // Actions
    public bool UpdateAlertShow = false;
    public bool UpdateAlertWarmUp = false;
    public bool UpdateAlertCount = false;
    public bool UpdateAlertTimeout = false;
    public bool UpdateAudioFile = false;
    public bool UpdateAudioVolume = false;
    public bool UpdateTTSText = false;
    public bool UpdateTTSPitch = false;
    public bool UpdateTTSVolume = false;

    // Text to speech
    public string TTSGaugeName = Language.Base.AudioAlert_CurrentGauge;

    // Alert
    public string AlertShowText = "";

    public Range Range = new Range();
    #endregion
}

public class Range
{
    #region Constructor

    public Range()
    {
    }
    #endregion

    #region Variables

    // Alert
    public bool Show = false;
    public bool Shown = false;
    public bool HasRange
    {
        // True once Value holds anything other than App.ID.NotSet.
        get { return (Value != App.ID.NotSet) ? true : false; }
    }
    public double GaugeRange(BfVehicleDash.GaugeTypes TypeId)
    {
        if (TypeId == BfVehicleDash.GaugeTypes.Gauge1)
        {
            // Gauge1 values are scaled down by 100, so a stored 250 yields 2.5; every other gauge
            // type gets Value unchanged.
            return (Value / 100);
        }
        else
        {
            return Value;
        }
    }

    public double Value = App.ID.NotSet;
    public int WarmUpTime = 0;
    public bool IsShowAlert = false;

    public Audio.Alert Alert = new Audio.Alert();
    #endregion

    #region Copy

    public void Copy(Range FromRange)
    {
        this.Show = FromRange.Show;
        this.Shown = FromRange.Shown;

        this.Value = FromRange.Value;
        this.WarmUpTime = FromRange.WarmUpTime;
        this.IsShowAlert = FromRange.IsShowAlert;

        this.Alert = FromRange.Alert;
    }
    #endregion

    #region Reset

    public void Reset()
    {
        this.Show = false;
        this.Shown = false;

        this.Value = App.ID.NotSet;
        this.WarmUpTime = 0;
        this.IsShowAlert = false;

        // A new Audio.Alert replaces the old one, matching the field's initial value.
        this.Alert = new Audio.Alert();
    }
    #endregion
}
