/*
 * Wraps the Android ambient light sensor. NewSensor checks that a light sensor exists and builds
 * the nested listener. StartSensor and StopSensor register and unregister that listener, and each
 * high-accuracy reading it receives updates the shared App.LightSensor instance. Readings are
 * averaged over a queue whose length comes from settings, and each average is stored as AvgValue
 * before CheckSensor runs. IsNightTime compares that average against a configured threshold, and
 * the start, stop and ClearQueue methods use the listener that NewSensor creates.
 */
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FennoVan
{
    public class LightSensor : LightSensorBase
    {
        SensorManagerClass LightSensorManager;

        public override void NewSensor()
        {
            try
            {
                SensorManager sm = (SensorManager)App.DeviceHelper.Context.GetSystemService(Context.SensorService);
                IsAvailable = sm.GetSensorList(SensorType.Light).Any();
                // A non-empty sensor list is not enough: without a default sensor, Start would
                // have nothing to register, so no listener is created.
                if (sm.GetDefaultSensor(SensorType.Light) == null)
                {
                    IsAvailable = false;
                    return;
                }
                LightSensorManager = new(sm);
            }
            catch (Exception ex)
            {
                IsAvailable = false;
                EventLog.LogMessage("LightSensor NewSensor", ex, true, false, true, false, "");
            }
        }

        public override void StartSensor()
        {
            if (IsStarted) { return; }
            base.StartSensor();
            // IsStarted mirrors whether RegisterListener succeeded, so after a failed registration
            // a later call tries again.
            IsStarted = LightSensorManager.Start(SensorType.Light, SensorDelay.Ui);
        }

        public override void StopSensor()
        {
            if (!IsStarted) { return; }
            base.StopSensor();
            LightSensorManager.Stop();
            IsStarted = false;
        }

        public override void ClearQueue()
        {
            LightSensorManager.ClearQueue();
        }

        public override bool IsNightTime()
        {
            // A reading at or below the configured level counts as night; AvgValue only changes
            // once the queue has filled.
            return AvgValue <= App.Settings.Data.LightSensorLevel;
        }

        public class SensorManagerClass : Java.Lang.Object, ISensorEventListener
        {
            private readonly SensorManager SensorManager;
            private Queue<float> ValueQueue = new();

            public SensorManagerClass(SensorManager SensorManager)
            {
                this.SensorManager = SensorManager;
            }

            public bool Start(SensorType sensorType, SensorDelay Delay)
            {
                try
                {
                    Sensor s = SensorManager.GetDefaultSensor(sensorType);
                    return SensorManager.RegisterListener(this, s, Delay);
                }
                catch (Exception)
                {
                    // ignore 
                }
                return false;
            }

            public void Stop()
            {
                SensorManager.UnregisterListener(this);
            }

            public void ClearQueue()
            {
                // Emptying the queue restarts the fill period, so no new average is produced until
                // the queue is full again.
                ValueQueue.Clear();
            }

            public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
            {
            }

            /// <summary>
            /// Readings below AccuracyHigh are ignored, and any exception, including one from
            /// CheckSensor, is swallowed by the empty catch.
            /// </summary>
            public async void OnSensorChanged(SensorEvent e)
            {
                try
                {
                    if (e.Accuracy == SensorStatus.AccuracyHigh)
                    {
                        // The raw value is updated for every accepted reading, even while the
                        // queue is still filling.
                        App.LightSensor.Value = e.Values[0];

                        // Queue
                        int LightSensorQueueSize = App.Settings.Data.LightSensorQueueSize;
                        float Value;

                        // A queue size of zero turns off averaging, and each reading is used
                        // directly.
                        if (LightSensorQueueSize == 0)
                        {
                            Value = e.Values[0];
                        }
                        else
                        {
                            // This is a loop rather than a single dequeue so that a smaller size
                            // setting trims the queue. For example, with 5 entries and the size
                            // lowered to 3, three are removed and the new value makes 3.
                            while (ValueQueue.Count >= LightSensorQueueSize)
                            {
                                ValueQueue.Dequeue();
                            }
                            ValueQueue.Enqueue(e.Values[0]);

                            // Until the queue is full, no average is published.
                            if (ValueQueue.Count < LightSensorQueueSize)
                            {
                                return;
                            }

                            Value = 0.0F;
                            foreach (float v in ValueQueue)
                            {
                                Value += v;
                            }
                            // Here the count equals the size, so this is the mean; for example,
                            // readings of 10, 20 and 30 with size 3 give 20.
                            Value /= LightSensorQueueSize;
                        }

                        App.LightSensor.AvgValue = Value;
                        await App.LightSensor.CheckSensor();
                    }
                }
                catch { }
            }
        }
    }
}
