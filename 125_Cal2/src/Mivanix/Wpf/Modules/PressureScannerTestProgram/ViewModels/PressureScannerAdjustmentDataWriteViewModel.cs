/*
 * Builds new per-channel slope and offset adjustments for a pressure scanner from calibration test
 * results, and writes the rows the user keeps checked back to the device. The constructor starts a
 * background thread that collects each channel's ascending UUT/reference pairs from the first
 * cycle of every set point. It maps each UUT reading back to its raw value with the device's
 * current coefficients, asks the device interface to fit new ones, and publishes one row per
 * channel with the old values and a test uncertainty ratio. Save and SaveToMemory both run
 * SaveMethod on another thread. IsLoading and IsSaving are set through the dispatcher around each
 * background pass.
 */
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.ViewModels {
    public class PressureScannerAdjustmentDataWriteViewModel : ViewModel {
        /// <summary>
        /// Obtained with an `as` cast, so it is null for any other test data type; Initialize then
        /// publishes an empty coefficient list.
        /// </summary>
        private readonly JJF329_2022_TestData _ScannerTestData;
        /// <summary>
        /// Its CommInstance must implement IPressureScannerCalibration before coefficients can be
        /// read, fitted or saved; otherwise Initialize leaves ChannelAdjustmentCoefficients
        /// unassigned and SaveMethod writes nothing.
        /// </summary>
        private readonly ConfigurableDevice _WorkingPressureScanner;
        private ObservableCollection<PressureScannerCalCoefficients> _ChannelAdjustmentCoefficients;
        private bool _IsLoading;
        private bool _IsSaving;

        public ObservableCollection<PressureScannerCalCoefficients> ChannelAdjustmentCoefficients {
            get { return _ChannelAdjustmentCoefficients; }
            set { SetPropertyValue(ref _ChannelAdjustmentCoefficients, value, () => ChannelAdjustmentCoefficients); }
        }

        public bool IsLoading {
            get { return _IsLoading; }
            set { SetPropertyValue(ref _IsLoading, value, () => IsLoading); }
        }

        public bool IsSaving {
            get { return _IsSaving; }
            set { SetPropertyValue(ref _IsSaving, value, () => IsSaving); }
        }

        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand SaveToMemoryCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Loading begins here, so the rows fill in asynchronously after the view model is
        /// returned.
        /// </summary>
        public PressureScannerAdjustmentDataWriteViewModel(TestDataBase testData, ConfigurableDevice workingPressureScanner) {
            _ScannerTestData = testData as JJF329_2022_TestData;
            _WorkingPressureScanner = workingPressureScanner;
            this.SaveCommand = new DelegateCommand(Save);
            this.SaveToMemoryCommand = new DelegateCommand(SaveToMemory);
            this.CancelCommand = new DelegateCommand(Cancel);
            Initialize();
        }

        public void Initialize() {
            Thread thread = new Thread(() => {
                try {
                    this.DispatcherInvoke(new Action(() => {
                        IsLoading = true;
                    }));
                    // With no test data the list is still assigned, so the view binds to an empty
                    // collection; the return still passes through finally, which clears IsLoading.
                    if (_ScannerTestData?.TestDataGroup == null) {
                        ChannelAdjustmentCoefficients = new ObservableCollection<PressureScannerCalCoefficients>();
                        return;
                    }
                    var channelList = new ObservableCollection<PressureScannerChannelAdjustmentData>();
                    foreach (var testData in _ScannerTestData.TestDataGroup) {
                        if (testData?.ChannelsTestData == null) continue;
                        foreach (var channelTest in testData.ChannelsTestData) {
                            if (channelTest == null) continue;
                            var adjustPointList = new ObservableCollection<PressureScannerChannelAdjustmentPoint>();
                            // Only CycleData1 ascending values are used, and a point is skipped if
                            // either value is NaN.
                            foreach (var setPointResult in channelTest.PressureDataFinalResult) {
                                if (setPointResult?.CycleData1 == null) continue;
                                double uutValue = setPointResult.CycleData1.AscUUTValue;
                                double refValue = setPointResult.CycleData1.AscRefValue;
                                if (double.IsNaN(uutValue) || double.IsNaN(refValue)) continue;
                                adjustPointList.Add(new PressureScannerChannelAdjustmentPoint(uutValue, refValue));
                            }
                            // A channel is kept only with two or more points, the fewest that fix
                            // both a slope and an offset.
                            if (adjustPointList.Count <= 1) continue;
                            channelList.Add(new PressureScannerChannelAdjustmentData(channelTest.ChannelNumber, adjustPointList));
                        }
                    }
                    if (channelList.Count > 0 && _WorkingPressureScanner.CommInstance is IPressureScannerCalibration calInterface) {
                        List<PressureScannerCalCoefficients> calCoefficients = new List<PressureScannerCalCoefficients>();
                        foreach (var ch in channelList) {
                            // A channel whose current coefficients cannot be read is dropped,
                            // since both the back-mapping and the history columns need them.
                            var oldCalCoe = calInterface.GetCalCoefficient(ch.ChannelNumber);
                            if (oldCalCoe == null) continue;
                            bool usableData = true;
                            foreach (var record in ch.AdjustmentPoints) {
                                // SampleValue is overwritten in place with the reading mapped back
                                // through the current slope and offset, so the fit uses raw
                                // readings rather than already adjusted ones. A NaN result drops
                                // the whole channel, even though earlier points were already
                                // rewritten.
                                double originalData = calInterface.GetChannelOriginalValue(oldCalCoe.Slope, oldCalCoe.Offset, record.SampleValue);
                                if (!double.IsNaN(originalData)) {
                                    record.SampleValue = originalData;
                                } else {
                                    usableData = false;
                                    break;
                                }
                            }
                            if (!usableData) continue;
                            var newCalCoe = calInterface.CalculateCalCoefficient(ch);
                            if (newCalCoe == null) continue;
                            //计算最大读数误差、扫描计测量不确定度系数
                            var channelTestData = _ScannerTestData.TestDataGroup.Where(g => g?.ChannelsTestData != null).SelectMany(g => g.ChannelsTestData)
                                .FirstOrDefault(c => c != null && c.ChannelNumber == ch.ChannelNumber);
                            double? maxReadingError = channelTestData?.MaxReadingError;
                            double? toleranceOfReading = null;
                            string toleranceOfReadingStr = null;
                            if (channelTestData?.TestData is JJF329_2022_Inner_TestData innerTestData) {
                                toleranceOfReading = innerTestData.ToleranceOfReading;
                                toleranceOfReadingStr = innerTestData.ToleranceOfReadingStr;
                            }
                            // TestUncertaintyRatio is round(|maxReadingError /
                            // toleranceOfReading|, 2), and NaN when either value is missing. For
                            // example, -0.03 / 0.1 gives 0.3, which shows as "<1/3". A zero
                            // tolerance gives infinity, which shows as ">1".
                            PressureScannerCalCoefficients cal = new PressureScannerCalCoefficients {
                                ChannelNumber = ch.ChannelNumber,
                                HistorySlope = oldCalCoe.Slope,
                                HistoryOffset = oldCalCoe.Offset,
                                Offset = newCalCoe.Offset,
                                Slope = newCalCoe.Slope,
                                IsChecked = true,
                                MaxReadingErrorStr = channelTestData?.MaxReadingErrorStr,
                                ToleranceOfReadingStr = toleranceOfReadingStr,
                                TestUncertaintyRatio = (maxReadingError.HasValue && toleranceOfReading.HasValue) ? Math.Round(Math.Abs(maxReadingError.Value / toleranceOfReading.Value), 2) : double.NaN
                            };
                            calCoefficients.Add(cal);
                        }
                        // The collection is replaced as a whole, and only when at least one
                        // channel survived and the device interface is available.
                        ChannelAdjustmentCoefficients = new ObservableCollection<PressureScannerCalCoefficients>(calCoefficients);
                    }
                } catch (Exception) {
                } finally {
                    // Runs on every exit path, including the early return and any swallowed
                    // exception, so the loading indicator always clears.
                    this.DispatcherInvoke(new Action(() => {
                        IsLoading = false;
                    }));
                }
            });
            // A background thread does not keep the process alive. Its culture is set through
            // LanguageHelper before Start so localized lookups on it follow the UI language.
            thread.IsBackground = true;
            Localization.LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        private void Save() {
            SaveMethod(false);
        }

        private void SaveToMemory() {
            SaveMethod(true);
        }

        private void SaveMethod(bool saveToMenory) {
            Thread thread = new Thread(() => {
                try {
                    this.DispatcherInvoke(new Action(() => {
                        IsSaving = true;
                    }));
                    // Returns without a message when nothing is checked; finally still resets
                    // IsSaving.
                    if (ChannelAdjustmentCoefficients == null || ChannelAdjustmentCoefficients.All(ch => !ch.IsChecked)) return;
                    if (ChannelAdjustmentCoefficients?.Count > 0 && _WorkingPressureScanner.CommInstance is IPressureScannerCalibration calInterface) {
                        foreach (var ch in ChannelAdjustmentCoefficients) {
                            if (!ch.IsChecked) continue;
                            PressureScannerChannelAdjustmentCoefficients newCal = new PressureScannerChannelAdjustmentCoefficients {
                                ChannelNumber = ch.ChannelNumber,
                                Offset = ch.Offset,
                                Slope = ch.Slope
                            };
                            try {
                                // A thrown exception counts as a failed write for that channel
                                // only, so the loop goes on to the remaining channels.
                                ch.IsFinished = calInterface.SaveCalCoefficient(newCal);
                            } catch (Exception) {
                                ch.IsFinished = false;
                            }
                            // A row stays checked only if its write failed, so saving again
                            // retries just those channels. For example, if channels 1 and 2 are
                            // checked and only 2 fails, then 1 becomes unchecked and 2 stays
                            // checked.
                            ch.IsChecked = !(ch.IsFinished.Value);
                        }
                        // One completion message is shown after the loop whatever the per-channel
                        // results are; each row's IsFinished carries its own outcome.
                        this.DispatcherInvoke(new Action(() => {
                            ACalMessageBox.ShowInfo(Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENT_FINISH"));
                        }));
                    }
                } catch (Exception) {
                } finally {
                    this.DispatcherInvoke(new Action(() => {
                        IsSaving = false;
                    }));
                }
            });
            thread.IsBackground = true;
            Localization.LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// Closes with false, and nothing is written to the device.
        /// </summary>
        private void Cancel() {
            RaiseCloseRequest(false);
        }
    }

    /// <summary>
    /// One table row: the channel's old and newly fitted coefficients, error and tolerance text,
    /// the ratio band, and the selection and write status.
    /// </summary>
    public class PressureScannerCalCoefficients : SimpleViewModel {
        private int _ChannelNumber;
        private double _HistorySlope;
        private double _HistoryOffset;
        private double _Slope;
        private double _Offset;
        private string _MaxReadingErrorStr;
        private string _ToleranceOfReadingStr;
        private double _TestUncertaintyRatio;
        /// <summary>
        /// Starts as "/", the same text the NaN band gives, so a row whose ratio was never set
        /// reads as "no value".
        /// </summary>
        private string _TestUncertaintyRatioBinding = "/";
        private bool _IsChecked = false;
        /// <summary>
        /// null means no write was attempted; true or false is the result of the last
        /// SaveCalCoefficient call.
        /// </summary>
        private bool? _IsFinished = null;

        public int ChannelNumber {
            get { return _ChannelNumber; }
            set { SetPropertyValue(ref _ChannelNumber, value, () => ChannelNumber); }
        }

        /// <summary>
        /// Inserts the channel number into a localized template, so the text follows the current
        /// language.
        /// </summary>
        public string ChannelDisplayName {
            get { return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRCHANNELNAME"), ChannelNumber); }
        }

        public double HistorySlope {
            get { return _HistorySlope; }
            set { SetPropertyValue(ref _HistorySlope, value, () => HistorySlope); }
        }

        public double HistoryOffset {
            get { return _HistoryOffset; }
            set { SetPropertyValue(ref _HistoryOffset, value, () => HistoryOffset); }
        }

        public double Slope {
            get { return _Slope; }
            set { SetPropertyValue(ref _Slope, value, () => Slope); }
        }

        public double Offset {
            get { return _Offset; }
            set { SetPropertyValue(ref _Offset, value, () => Offset); }
        }

        public string MaxReadingErrorStr {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr); }
        }

        public string ToleranceOfReadingStr {
            get { return _ToleranceOfReadingStr; }
            set { SetPropertyValue(ref _ToleranceOfReadingStr, value, () => ToleranceOfReadingStr); }
        }

        /// <summary>
        /// The setter picks the display band before storing the value: NaN gives "/", values of 1
        /// or more give "&gt;1", and otherwise the first bound the value fits among 0.25, 0.33, 0.5
        /// and 0.75 is used, with "&lt;1" above 0.75. For example, 0.34 gives "&lt;1/2". The band
        /// is updated even when the value is unchanged.
        /// </summary>
        public double TestUncertaintyRatio {
            get { return _TestUncertaintyRatio; }
            set {
                if (double.IsNaN(value)) {
                    TestUncertaintyRatioBinding = "/";
                } else if (value >= 1) {
                    TestUncertaintyRatioBinding = ">1";
                } else if (value <= 0.25) {
                    TestUncertaintyRatioBinding = "<1/4";
                } else if (value <= 0.33) {
                    TestUncertaintyRatioBinding = "<1/3";
                } else if (value <= 0.5) {
                    TestUncertaintyRatioBinding = "<1/2";
                } else if (value <= 0.75) {
                    TestUncertaintyRatioBinding = "<3/4";
                } else {
                    TestUncertaintyRatioBinding = "<1";
                }
                SetPropertyValue(ref _TestUncertaintyRatio, value, () => TestUncertaintyRatio);
            }
        }

        public string TestUncertaintyRatioBinding {
            get { return _TestUncertaintyRatioBinding; }
            set { SetPropertyValue(ref _TestUncertaintyRatioBinding, value, () => TestUncertaintyRatioBinding); }
        }

        public bool IsChecked {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, () => IsChecked); }
        }

        public bool? IsFinished {
            get { return _IsFinished; }
            set { SetPropertyValue(ref _IsFinished, value, () => IsFinished); }
        }
    }
}
