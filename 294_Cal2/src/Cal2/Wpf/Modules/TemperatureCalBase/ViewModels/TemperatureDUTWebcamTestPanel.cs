/*
 * A DUT test panel that reads the unit's displayed temperature from camera frames through an
 * image-recognition device. InitializeRecognizer attaches a RecognizerInfo, turns on automatic DUT
 * reading and starts a repeating timer. Each tick recognizes a number in the recognizer's current
 * frame bytes and wraps it in the DUT output unit. The result is posted to the UI thread as
 * MeasuringValue, which also builds the display string. ClearRecognizer undoes these steps,
 * Dispose releases the timer before the base class cleans up, and the configuration command opens
 * the test program's multichannel setting through the dispatcher.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestSolutions.ViewModels;
using System;
using System.Threading;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class TemperatureDUTWebcamTestPanel : TemperatureDUTTestPanel
    {
        #region Commands

        public IDelegateCommand OpenRecognizerConfigCommand { get; protected set; }
        #endregion

        #region Bindings

        private bool _EnableInstrumentRecognizer;
        public bool EnableInstrumentRecognizer
        {
            get { return _EnableInstrumentRecognizer; }
            set
            {
                SetPropertyValue(ref _EnableInstrumentRecognizer, value, () => EnableInstrumentRecognizer);
            }
        }

        private RecognizerInfo _WorkingInstrumentRecognizer;
        public RecognizerInfo WorkingInstrumentRecognizer
        {
            get { return _WorkingInstrumentRecognizer; }
            set
            {
                SetPropertyValue(ref _WorkingInstrumentRecognizer, value, () => WorkingInstrumentRecognizer);
            }
        }

        /// <summary>
        /// Null when the recognizer's communication instance does not implement IImageRecognition.
        /// </summary>
        private IImageRecognition ImageRecognition
        {
            get
            {
                return WorkingInstrumentRecognizer.Recognizer.CommInstance as IImageRecognition;
            }
        }

        private PhysicalQuantity _MeasuringValue;
        public PhysicalQuantity MeasuringValue
        {
            get { return _MeasuringValue; }
            set
            {
                SetPropertyValue(ref _MeasuringValue, value, () => MeasuringValue);
                // Null or empty shows "---". Otherwise the value is rounded to the test data's UUT
                // temperature digits and followed by the unit's display text, e.g. 23.4567 with 2
                // digits gives "23.46" and the unit.
                if (value == null || value.IsEmpty())
                    MeasuringValueString = "---";
                else
                    MeasuringValueString = string.Format("{0} {1}", DecimalDigitsRound.Round(value.Value, TestData.UUTDecimalDigits_T),
                        value.Unit.Display);
            }
        }

        private string _MeasuringValueString;
        public string MeasuringValueString
        {
            get { return _MeasuringValueString; }
            set
            {
                SetPropertyValue(ref _MeasuringValueString, value, () => MeasuringValueString);
            }
        }

        /// <summary>
        /// 请根据当前页面的显示情况设置是否更新视频
        /// </summary>
        private bool _IsUpdateVideoPreview;
        public bool IsUpdateVideoPreview
        {
            get { return _IsUpdateVideoPreview; }
            set
            {
                SetPropertyValue(ref _IsUpdateVideoPreview, value, () => IsUpdateVideoPreview);
            }
        }

        private bool _IsPanelEnter;
        public bool IsPanelEnter
        {
            get { return _IsPanelEnter; }
            set
            {
                SetPropertyValue(ref _IsPanelEnter, value, () => IsPanelEnter);
            }
        }
        private int _TemperatureUpdateIntervalMilliseconds = 500;
        public int TemperatureUpdateIntervalMilliseconds
        {
            get
            {
                return _TemperatureUpdateIntervalMilliseconds;
            }
            set
            {
                // The running timer's period changes together with the stored value; the
                // constructor creates the timer, so it is never null here.
                TemperatureUpdateTimer.Interval = value;
                SetPropertyValue(ref _TemperatureUpdateIntervalMilliseconds, value, () => TemperatureUpdateIntervalMilliseconds);
            }
        }

        private System.Timers.Timer TemperatureUpdateTimer;

        private bool ShouldUpdateTemperature = true;
        private FrameInfo _LastFrameInfo;
        private object _lock = new object();

        /// <summary>
        /// Writes are serialized through _lock; reads return the field directly.
        /// </summary>
        public FrameInfo LastFrameInfo
        {
            get
            {
                return _LastFrameInfo;
            }
            set
            {
                lock (_lock)
                {
                    _LastFrameInfo = value;
                }
            }
        }
        #endregion

        public TemperatureDUTWebcamTestPanel(TemperatureUUTInfo uut, TemperatureTestProgramViewModelBase tpViewModel,
            TestDataType tdType, Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfo channelInfo = null)
            : base(uut, tpViewModel, tdType,channelInfo)
        {
            OpenRecognizerConfigCommand = new DelegateCommand(OpenRecognizerConfig);

            // The timer is created stopped, with a 500 ms default period and AutoReset on, so it
            // ticks repeatedly once InitializeRecognizer enables it.
            TemperatureUpdateTimer = new System.Timers.Timer();
            TemperatureUpdateTimer.Elapsed += UpdateTemperatureMeasuringValue;
            TemperatureUpdateTimer.Interval = TemperatureUpdateIntervalMilliseconds;
            TemperatureUpdateTimer.AutoReset = true;
        }

        public void InitializeRecognizer(RecognizerInfo recognizer)
        {
            // A null recognizer leaves the panel unchanged, including any recognizer already
            // attached.
            if (recognizer == null)
                return;
            WorkingInstrumentRecognizer = recognizer;
            // The timer starts only after WorkingInstrumentRecognizer is set, so the first tick
            // already finds a recognizer.
            TemperatureUpdateTimer.Enabled = true;
            this.SupportAutoReadingDutData = true;
            EnableInstrumentRecognizer = true;
        }

        public void ClearRecognizer()
        {
            WorkingInstrumentRecognizer = null;
            this.SupportAutoReadingDutData = false;
            EnableInstrumentRecognizer = false;
            // The recognizer is cleared before the timer stops, so a tick that starts after the
            // clear finds none and does nothing.
            TemperatureUpdateTimer.Enabled = false;
        }

        protected override void Dispose(bool isDisposing)
        {
            TemperatureUpdateTimer.Dispose();
            base.Dispose(isDisposing);
        }

        private void OpenRecognizerConfig()
        {
            // The worker thread only hands the work back through DispatcherInvoke. IsPanelEnter is
            // true for exactly the span of the MuiltiChannelSetting call, and is not set at all
            // when there is no test program.
            new Thread(() =>
                {

                    this.DispatcherInvoke(() =>
                        {
                            if (TestProgramVM == null)
                                return;
                            IsPanelEnter = true;
                            TestProgramVM.MuiltiChannelSetting();
                            IsPanelEnter = false;
                        });


                }).Start();
        }

        /// <summary>
        /// 更新温度值（因为识别器识别温度值比较耗时，因此开线程进行更新）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateTemperatureMeasuringValue(object sender, System.Timers.ElapsedEventArgs e)
        {
            // ShouldUpdateTemperature drops ticks that overlap a recognition still in progress,
            // because recognition can outlast the period. The finally block re-arms the flag even
            // when recognition fails.
            if (ShouldUpdateTemperature)
            {
                ShouldUpdateTemperature = false;
                try
                {
                    if (WorkingInstrumentRecognizer != null && WorkingInstrumentRecognizer.InstrumentRecognizer != null)
                    {
                        // Recognition runs on the timer thread; only the property updates are
                        // posted to the dispatcher.
                        var measuringValue = RecognizeMeasuringValue(WorkingInstrumentRecognizer.InstrumentRecognizer.ShowingMapData);
                        DispatcherInvoke(() =>
                        {
                            MeasuringValue = measuringValue;
                            IsUpdateVideoPreview = false;
                        });
                    }
                }
                catch (Exception ) //捕获识别错误
                {
                    // An exception outside recognition itself blanks the value, which the setter
                    // shows as "---".
                    MeasuringValue = PhysicalQuantity.Empty;
                }
                finally
                {
                    ShouldUpdateTemperature = true;
                }
            }
        }

        private PhysicalQuantity RecognizeMeasuringValue(byte[] bitmapData)
        {
            double value;
            try
            {
                // Any exception during recognition, including a null ImageRecognition, gives NaN,
                // so a quantity is still built and returned.
                value = ImageRecognition.Recognize<byte[], double>(bitmapData);
            }
            catch
            {
                value = double.NaN;
            }
            // The unit comes from the test data's DUT output signal unit, not from the recognized
            // image.
            var unit = TestData.DUTOutputSingalUnit;
            return PhysicalQuantity.CreateRightInstance(value, unit);
        }
    }
}
