/*
 * Wraps one configurable recognizer device for display, polling it with two System.Timers.Timer
 * instances. When the device's communication instance implements IInstrumentRecognizer, it
 * supplies the current frame. The 200 ms video timer turns that frame's bytes into BitmapImage.
 * The 3000 ms timer refreshes IsOnline, which sets a localized connected or disconnected status
 * text. The constructor does not start either timer, and Dispose stops both and then closes and
 * disposes the device's communication instance.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;
using System.Timers;
using System.Windows.Media.Imaging;
using Cal2.Device.Interfaces.Pressure;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class RecognizerInfo : SimpleViewModel
    {
        private bool EnableUpdateOnLineState = true;
        private ConfigurableDevice _Recognizer;
        public ConfigurableDevice Recognizer
        {
            get { return _Recognizer; }
            set {
                SetPropertyValue(ref _Recognizer, value, () => Recognizer);
            }
        }

        public IInstrumentRecognizer InstrumentRecognizer
        {
            get
            {
                // Null when there is no device, no communication instance, or an instance that
                // does not implement IInstrumentRecognizer.
                if (Recognizer != null && Recognizer.CommInstance != null)
                    return Recognizer.CommInstance as IInstrumentRecognizer;
                else
                    return null;
            }
        }

        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                SetPropertyValue(ref _DeviceName, value, () => DeviceName);
            }
        }

        private string _DeviceSN;
        public string DeviceSN
        {
            get { return _DeviceSN; }
            set
            {
                SetPropertyValue(ref _DeviceSN, value, () => DeviceSN);
            }
        }

        private string _DUTName;
        public string DUTName
        {
            get { return _DUTName; }
            set
            {
                SetPropertyValue(ref _DUTName, value, () => DUTName);
            }
        }

        public Timer UpdateOnLineStateTimer { get; set; }
        private BitmapImage _BitmapImage;

        private bool EnableUpdateVideo = true;
        public Timer VideoUpdateTimer { get; set; }

        public BitmapImage BitmapImage
        {
            get { return _BitmapImage; }
            set
            {
                SetPropertyValue(ref _BitmapImage, value, () => BitmapImage);
            }
        }

        private bool _IsOnline;
        public bool IsOnline
        {
            get { return _IsOnline; }
            set
            {
                SetPropertyValue(ref _IsOnline, value, () => IsOnline);
                // The status text is reassigned on every set, even when IsOnline keeps its value.
                if (value)
                    RecognizerStatus = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONCONNECTED");
                else
                    RecognizerStatus = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_COMMUNICATIONDISCONNECTED");
            }
        }

        private string _RecognizerStatus;
        public string RecognizerStatus
        {
            get { return _RecognizerStatus; }
            set
            {
                SetPropertyValue(ref _RecognizerStatus, value, () => RecognizerStatus);
            }
        }

        public RecognizerInfo(ConfigurableDevice recognizer)
        {
            Recognizer = recognizer;
            // Elapsed is raised on a thread-pool thread, so both handlers below run off the UI
            // thread.
            VideoUpdateTimer = new Timer()
            {
                Interval = 200
            };
            VideoUpdateTimer.Elapsed += UpdateVideoPreviewSource;

            UpdateOnLineStateTimer = new Timer()
            {
                Interval = 3000
            };
            UpdateOnLineStateTimer.Elapsed += RecognizerOnLineState;
        }



        private BitmapImage _bitmapImage;

        /// <summary>
        /// EnableUpdateVideo skips a tick that arrives while an earlier conversion is still
        /// running. The finally block resets the flag, even after the early return when no
        /// recognizer is available.
        /// </summary>
        private void UpdateVideoPreviewSource(object sender, ElapsedEventArgs e)
        {
            if (EnableUpdateVideo)
            {
                try
                {
                    EnableUpdateVideo = false;
                    if (InstrumentRecognizer == null)
                        return;
                    // A null conversion result leaves the previous frame on display instead of
                    // blanking it. Exceptions from reading or converting the frame are swallowed,
                    // so the timer keeps ticking.
                    _bitmapImage = BitmapImageHelper.Bytes2BitmapImage(InstrumentRecognizer.ShowingMapData);
                    if (_bitmapImage != null)
                    {
                        BitmapImage = _bitmapImage;
                    }
                }
                catch (Exception) { }
                finally
                {
                    EnableUpdateVideo = true;
                }
            }
        }

        private void RecognizerOnLineState(object sender, ElapsedEventArgs e)
        {
            if (EnableUpdateOnLineState)
            {
                try
                {
                    if (InstrumentRecognizer == null)
                        return;
                    // If the existence check throws, IsOnline keeps its last value.
                    IsOnline = Recognizer.CommInstance.IsExist();
                }
                catch (Exception) { }
                finally
                {
                    EnableUpdateOnLineState = true;
                }
            }
        }

        /// <summary>
        /// Timers are stopped and disposed before the communication instance is closed and
        /// disposed, so no new ticks are scheduled against a closed device.
        /// </summary>
        public void Dispose()
        {
            if (VideoUpdateTimer != null)
            {
                VideoUpdateTimer.Stop();
                VideoUpdateTimer.Dispose();
            }
            if (UpdateOnLineStateTimer != null)
            {
                UpdateOnLineStateTimer.Stop();
                UpdateOnLineStateTimer.Dispose();
            }
            if (Recognizer != null && Recognizer.CommInstance != null)
            {
                Recognizer.CommInstance.Close();
                Recognizer.CommInstance.Dispose();
            }
        }
    }
}
