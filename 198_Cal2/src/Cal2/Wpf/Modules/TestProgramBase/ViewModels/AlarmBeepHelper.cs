/*
 * Plays a repeating four-tone beep on a background thread until the alarm is stopped, and exposes
 * the alarm state as a bindable property. StartAlarm sets IsAlarming and starts a thread that runs
 * Alarm, which keeps beeping while that flag stays true. StopAlarm clears the flag at once, and
 * AsyDelayStopAlarm clears it from another thread after a wait. The static locker is shared by
 * every instance, so only one helper's beep loop runs at a time and any other started loop blocks
 * until it is released.
 */
using System;
using System.Threading;
using Cal2.Windows.Mvvm;
using Cal2;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class AlarmBeepHelper : SimpleViewModel
    {
        private string _Info;
        public string Info
        {
            get { return _Info; }
            set { SetPropertyValue(ref _Info, value, "Info"); }
        }

        private bool _IsAlarming = false;
        public bool IsAlarming
        {
            get { return _IsAlarming; }
            private set { SetPropertyValue(ref _IsAlarming, value, "IsAlarming"); }
        }

        public AlarmBeepHelper(string info)
        {
            Info = info;
        }

        private static object locker = new object();

        /// <summary>
        /// 开启报警声
        /// </summary>
        public void StartAlarm()
        {
            try
            {
                // The flag is set before the thread starts, so the loop in Alarm sees true on
                // entry, and a second call while alarming starts no second thread.
                if (IsAlarming == false)
                {
                    IsAlarming = true;
                    Thread t = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            Alarm(this);
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }));
                    t.IsBackground = true;
                    t.SetApartmentState(ApartmentState.STA);
                    t.Start();
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private static void Alarm(AlarmBeepHelper helper)
        {
            try
            {
                // A helper whose thread waits on this lock while another helper beeps begins
                // beeping only after the other is stopped, provided its own flag is still true
                // then.
                lock (locker)
                {
                    // The flag is read once per cycle of four 250 ms tones, so after StopAlarm the
                    // current cycle of about one second finishes before the loop exits.
                    while (helper.IsAlarming)
                    {
                        Console.Beep(3000, 250);
                        Console.Beep(2000, 250);
                        Console.Beep(1000, 250);
                        Console.Beep(2000, 250);
                    }
                }
            }
            catch (Exception exception)
	        {
                Cal2Logger.Instance.Exception(exception);
	        }

        }

        public void StopAlarm()
        {
            IsAlarming = false;
        }

        public void AsyDelayStopAlarm( double second )
        {
            Thread t = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            // After the wait given by second, the flag is cleared and the running
                            // beep loop ends at the close of its current cycle.
                            DispatcherSleeper.Sleep( second );
                            StopAlarm();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }));
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();

        }
    }
}
