/*
 * Mutable holder of two alert flags, a page title, a gauge id and an AudioAlert.
 */
using System;

namespace FennoVan
{
    public class AudioAlertsParms
    {
        public const string Key = "AudioAlerts";

        public bool IsAppAlerts;
        public bool IsDashAlerts;
        public string PageTitle = "";
        /// <summary>
        /// Stays -1 until a caller assigns an id.
        /// </summary>
        public Int64 GaugeId = -1;

        public AudioAlert AudioAlert = new AudioAlert();
    }
}
