/*
 * Drives one pressure-transmitter panel inside a test program. It keeps the HART process choices,
 * the output-signal flag and the unit string in step with the current UUTInfo, builds the ISO17025
 * test data from the program's calibration profile, and handles UUT editing, value formatting,
 * charting and device shutdown. The constructor and EditUUTInfo both derive IsHARTDevice from the
 * transmitter type and default a missing HART process item to LOOP. Text-box commands switch a
 * data cell between a read-only display look and an editable look, and losing focus on a set-point
 * row recomputes that row on the dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Metro.Controls;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    /// <summary>
    /// Panel view model for one transmitter under test; the owning PressureTestProgramBaseViewModel
    /// is reached through TestProgramViewModel, and several methods also look at the program's
    /// other panels.
    /// </summary>
    public class ISO17025_PressureTransmitterTestPanelViewModel : UUTTestPanelViewModelBase

    {

        /// <summary>
        /// Starts true and is only changed through IsHARTProcessEnable.
        /// </summary>
        private bool _IsHARTProcessEnable = true;
        /// <summary>
        /// Starts as Unknow; only the A11 value changes behaviour, in CloseDevice and
        /// CloseUUTTestPanel.
        /// </summary>
        private PressureTransmitterCommType _TransmitterCommType = PressureTransmitterCommType.Unknow;
        public byte[] Address64 = new byte[8];
        /// <summary>
        /// Re-entry guard for GotUUTDataInputFocus; it is true only while that handler is updating
        /// the program's focus state.
        /// </summary>
        private bool handleNumericUpDownGetFocus = false;
        #region Properties

        /// <summary>
        /// Filled from HART.GetHARTProcessTypeItems only for HART devices, in the constructor and
        /// in EditUUTInfo; for other transmitters it stays null.
        /// </summary>
        private ObservableCollection<HART> _HARTProcessItemList;
        /// <summary>
        /// HART process items' list
        /// </summary>
        public ObservableCollection<HART> HARTProcessItemList
        {
            get { return _HARTProcessItemList; }
            set { SetPropertyValue(ref _HARTProcessItemList, value, () => HARTProcessItemList); }
        }

        private bool _IsHARTDevice;
        /// <summary>
        /// Whether is Hart device
        /// </summary>
        public bool IsHARTDevice
        {
            get { return _IsHARTDevice; }
            set { SetPropertyValue(ref _IsHARTDevice, value, () => IsHARTDevice); }
        }

        public bool IsHARTProcessEnable
        {
            get { return _IsHARTProcessEnable; }
            set { SetPropertyValue(ref _IsHARTProcessEnable, value, () => IsHARTProcessEnable); }
        }

        public PressureTransmitterCommType TransmitterCommType
        {
            get { return _TransmitterCommType; }
            // Unlike the other properties, this setter raises no change notification.
            set { _TransmitterCommType = value; }
        }

        public Selbera.Comm.HartProtocal.HartIdentifier HartIdentifier { get; set; }

        /// <summary>
        /// Communication address of device
        /// </summary>
        public string CommAddress { get; set; }
        /// <summary>
        /// Edit multimeter Comm Info Command
        /// </summary>
        public IDelegateCommand EditMultimeterInfoCommand { get; private set; }

        /// <summary>
        /// Calibration data lost focus Command
        /// </summary>
        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        /// <summary>
        /// Calibration data double click Command
        /// </summary>
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        /// <summary>
        /// Calibration data lost keyboard focus Command
        /// </summary>
        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }


        /// <summary>
        /// Bound to a data text box leaving the pointer; see CalibrationDataMouseLeave.
        /// </summary>
        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// Gets to see if multimeter is allow to edit.
        /// </summary>
        public bool CanEditMultimeterInfo
        {
            // Used as the CanExecute of EditMultimeterInfoCommand, so editing is blocked with no
            // test program or while the program reports a calibration in progress.
            get
            {
                if (this.TestProgramViewModel == null)
                    return false;
                return !this.TestProgramViewModel.IsCalibratingStatus();
            }
        }        
        /// <summary>
        /// working multimeter.
        /// if it's not null, when closing the test panel, the multimeter should be closed.
        /// </summary>
        public ConfigurableDevice WorkingMultimeter
        {
            get { return _WorkingMultimeter; }
            set { SetPropertyValue(ref _WorkingMultimeter, value, () => WorkingMultimeter); }
        }

        private ConfigurableDevice _WorkingMultimeter;
        public bool IsElectricSignalData
        {
            get { return _IsElectricSignalData; }
            set { SetPropertyValue(ref _IsElectricSignalData, value, () => IsElectricSignalData); }
        }

        private bool _IsElectricSignalData;
        /// <summary>
        /// UUT Info, change to PressureTransmitterInfo.
        /// </summary>
        public override UUTBaseInfo UUTInfo
        {
            get { return base.UUTInfo; }
            // The base value is stored first. A null value sets IsElectricSignalData to true and
            // clears the unit string; otherwise both flags and the unit are read from the value as
            // PressureTransmitterInfo. HARTProcessItemList is not refreshed here.
            set
            {
                base.UUTInfo = value;
                if (value == null)
                {
                    this.IsElectricSignalData = true;
                    this.UUTUnitString = "";
                    return;
                }
                PressureTransmitterInfo ptInfo = value as PressureTransmitterInfo;
                this.IsElectricSignalData = ptInfo.IsElectricSignalData;
                // The same fixed transmitter type ID marks a HART device in the constructor and in
                // EditUUTInfo.
                this.IsHARTDevice = ptInfo.TransmitterType.UUTTypeID == 10030020;
                this.UUTUnitString = ptInfo.GetOutputSignalUnit();
            }
        }


       
        public bool IsOpenChannelMenu
        {
            get { return _IsOpenChannelMenu; }
            set { SetPropertyValue(ref _IsOpenChannelMenu, value, () => IsOpenChannelMenu); }
        }
         private bool _IsOpenChannelMenu;
        #endregion
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uutInfo">UUT info</param>
        /// <param name="testConfig">Test Program Configuration</param>
        /// <param name="ptpViewModel">Pressure Test Program Base ViewModel</param>
        public ISO17025_PressureTransmitterTestPanelViewModel(UUTBaseInfo  uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base( uutInfo, testConfig, ptpViewModel)
        {
            // uutInfo must be a PressureTransmitterInfo for these casts. A missing HART process
            // item is written back into the passed-in info object as LOOP, so later comparisons
            // and saves see a value.
            this.IsHARTDevice = ((PressureTransmitterInfo)uutInfo).TransmitterType.UUTTypeID == 10030020;
            if (this.IsHARTDevice == true)
            {
                this.HARTProcessItemList = HART.GetHARTProcessTypeItems();
                HART currentHARTProcessItem = ((PressureTransmitterInfo)uutInfo).HARTProcessItem;
                if (currentHARTProcessItem == null)
                    ((PressureTransmitterInfo)uutInfo).HARTProcessItem = HART.LOOP;
            }

            // CanExecute reads CanEditMultimeterInfo each time the command is queried.
            this.EditMultimeterInfoCommand = new DelegateCommand(EditMultimeterInfo, () => this.CanEditMultimeterInfo);
            this.CalibrationDataLostFocusCommand = new DelegateCommand<object>(CalibrationDataLostFocus);
            this.CalibrationDataDoubleClickCommand = new DelegateCommand<object>(CalibrationDataDoubleClick);
            this.CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<object>(CalibrationDataLostKeyBoardFocus);
            this.CalibrationDataMouseLeaveCommand = new DelegateCommand<object>(CalibrationDataMouseLeave);
        }

        /// <summary>
        /// Keeps a box focusable only while it is editable, so a read-only cell cannot take focus,
        /// while one unlocked by a double-click stays focusable after the pointer leaves.
        /// </summary>
        private void CalibrationDataMouseLeave(object obj)
        {
            if (obj is TextBox)
            {
                var txtCalibratorInput = obj as TextBox;
                txtCalibratorInput.Focusable = !txtCalibratorInput.IsReadOnly;
            }
        }

        /// <summary>
        /// Returns a cell to its display look: fully transparent background (alpha 0), centred
        /// text, read-only and not focusable. Together with CalibrationDataDoubleClick this forms
        /// the edit cycle of double-click to edit, then lose keyboard focus to lock again.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(object obj)
        {
            if (obj is TextBox)
            {
                var txtCalibratorInput = obj as TextBox;
                txtCalibratorInput.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                txtCalibratorInput.TextAlignment = TextAlignment.Center;
                txtCalibratorInput.IsReadOnly = true;
                txtCalibratorInput.Focusable = false;
            }
        }

        /// <summary>
        /// Unlocks a cell for typing with an opaque white background and left alignment; selecting
        /// all text lets the first keystroke replace the old value.
        /// </summary>
        private void CalibrationDataDoubleClick(object obj)
        {
            if (obj is TextBox)
            {
                var txtCalibratorInput = obj as TextBox;
                txtCalibratorInput.IsReadOnly = false;
                txtCalibratorInput.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                txtCalibratorInput.TextAlignment = TextAlignment.Left;
                txtCalibratorInput.SelectAll();
            }
        }

        /// <summary>
        /// Only a RoundTripPressureTransmitterSetPointData parameter triggers work. On the
        /// dispatcher the test data first runs AssignmentData and only then is the row
        /// recalculated, so Calculate sees the assigned values.
        /// </summary>
        private void CalibrationDataLostFocus(object sender)
        {
            if (sender is RoundTripPressureTransmitterSetPointData)
            {
                DispatcherInvoke(() =>
                {
                    (this.UUTTestData as ISO17025_PressureTransmitter_TestData).AssignmentData();
                    (sender as RoundTripPressureTransmitterSetPointData).Calculate();
                });
            }
        }
        /// <summary>
        /// Edit the multimeter Comm Info
        /// </summary>
        private void EditMultimeterInfo()
        {
            // The current WorkingMultimeter, which may be null, is passed on to the program's
            // editor.
            this.TestProgramViewModel.EditLabDeviceInfo(this.WorkingMultimeter);
        }

        /// <summary>
        /// Initialzie TestData based on TestProgramViewModel.CalibrationProfile and UUTInfo.
        /// </summary>
        public override void InitializeTestData()
        {
            // Without a calibration profile nothing happens and UUTTestData keeps its previous
            // value.
            if (this.TestProgramViewModel.CalibrationProfile != null )
            {
                var ptInfo = UUTInfo as PressureTransmitterInfo;
                // Test data is built from the current info, the profile and the global transmitter
                // accuracy setting.
                this.UUTTestData = new ISO17025_PressureTransmitter_TestData(UUTInfo as PressureTransmitterInfo,
                    this.TestProgramViewModel.CalibrationProfile,
                    GlobalParam.Instance.PressureTransmitter.Accuracy);
                // Configured calibration items are applied only when the configuration holds at
                // least one.
                if(this.TestConfiguration?.Configuration?.CalibrationItemList?.Count > 0)
                {
                    this.UUTTestData?.InitialCalibrationItems(this.TestConfiguration.Configuration.CalibrationItemList);
                }
                this.IsElectricSignalData = ((PressureTransmitterInfo)UUTInfo).IsElectricSignalData;
                this.UUTUnitString = ((PressureTransmitterInfo)UUTInfo).GetOutputSignalUnit();
                // The profile rounds the calibration point of every entry in PressureData after
                // the flags and unit are refreshed.
                this.TestProgramViewModel.CalibrationProfile.RoundSetPoint(
                (((ISO17025_PressureTransmitter_TestData)this.UUTTestData).PressureData).Select(t => t.CalibrationPoint));
            }
        }

        /// <summary>
        /// Edit the UUTInfo
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            // UUTInfo is passed through BuildInfo and LoadUUTInfo twice to get separate copies.
            // _tempUUTBaseInfo keeps the pre-edit state for IsIndictorInfoChange, and the dialog
            // edits a UUT converted from that copy, not the live info.
            PressureTransmitterInfo info = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureTransmitterInfo;
            this._tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(info.BuildInfo());
            Cal2.DomainModel.UUT uut = (_tempUUTBaseInfo as PressureTransmitterInfo).ConvertToUUT();
            // Carries the current calibration profile data over to the edited UUT when a live UUT
            // exists.
            if(UUTInfo.UUT != null)
                uut.CalProfileData = UUTInfo.UUT.CalProfileData;
            // The dialog locks the UUT type and hides batch editing, so the transmitter type can
            // only change through other fields.
            EditUUTViewModel editUUTViewModel = new EditUUTViewModel(uut, null, this.TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, this.TestProgramViewModel.View, this.TestProgramViewModel.MyWindow);
            // On cancel, dialogResult and UUTInfo stay unchanged. On OK, dialogResult becomes true
            // even if the rebuilt info is not a PressureTransmitterInfo, in which case nothing
            // else is updated.
            if (result.HasValue && result.Value == true)
            {
                dialogResult = true;
                info = UUTBaseInfo.CreateInstance(uut) as PressureTransmitterInfo;
                if(info != null)
                {
                    // Going through the overridden UUTInfo setter refreshes the signal flag and
                    // unit before the HART settings are recomputed below.
                    UUTInfo = info;
                    this.IsHARTDevice = info.TransmitterType.UUTTypeID == 10030020;
                    if (this.IsHARTDevice == true)
                    {
                        this.HARTProcessItemList = HART.GetHARTProcessTypeItems();
                        HART currentHARTProcessItem = ((PressureTransmitterInfo)UUTInfo).HARTProcessItem;
                        if (currentHARTProcessItem == null)
                            ((PressureTransmitterInfo)UUTInfo).HARTProcessItem = HART.LOOP;
                    }
                    // When edit UUT info, need reset current calibration point.
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// whether unit, type , outsignal, transformation mode or HARTProccess is changed.
        /// </summary>
        /// <returns></returns>
        public override bool IsIndictorInfoChange()
        {
            // Compares the snapshot that EditUUTInfo stored in _tempUUTBaseInfo with a fresh copy
            // of the current info. Every field is checked with no early exit, and any difference
            // returns true; HART process item and transfer function are compared by ID only.
            PressureTransmitterInfo oldInfo = _tempUUTBaseInfo as PressureTransmitterInfo;
            PressureTransmitterInfo newInfo = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureTransmitterInfo;
            bool isChanged = false;
            if (oldInfo.SensorType != newInfo.SensorType) isChanged = true;
            if (oldInfo.Range != newInfo.Range) isChanged = true;
            if (oldInfo.Accuracy != newInfo.Accuracy) isChanged = true;
            if (oldInfo.Resolution != newInfo.Resolution) isChanged = true;
            if (oldInfo.OutputSignal != newInfo.OutputSignal) isChanged = true;
            if (oldInfo.TransmitterType.UUTTypeID != newInfo.TransmitterType.UUTTypeID)
                isChanged = true;
            if (oldInfo.HARTProcessItem.ID != newInfo.HARTProcessItem.ID) isChanged = true;
            if (oldInfo.TransferFunction.ID != newInfo.TransferFunction.ID) isChanged = true;

            return isChanged;
        }

        /// <summary>
        /// UUT Data Input format
        /// </summary>
        public override void SetUUTDataFormat()
        {
            PressureTransmitterInfo pt = UUTInfo as PressureTransmitterInfo;
            // The resolution is rounded to 7 decimals, the length of the longest pattern in the
            // table below, and its digit count indexes that table. For example, if GetDataDigits
            // gives 2 for 0.01, the format is "0.00" and the interval string "0.01" becomes ".01".
            double resolution = Math.Round(pt.Resolution, 7);
            int resoltionIndex = DecimalDigitsRound.GetDataDigits(resolution);
            var UUTValueFormats = new[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };
            this.UUTDataInputInterval = DecimalDigitsRound.Round(resolution, resoltionIndex).Replace("0.", ".");
            this.UUTDataInputFormat = UUTValueFormats[resoltionIndex];
        }

        /// <summary>
        /// Round UUt value by resolution
        /// </summary>
        /// <param name="d">value to be round</param>
        /// <returns>Rounded numbers</returns>
        public string RoundUUTValue(double d)
        {
            // NaN gives an empty string. Here the unrounded resolution sets the digit count,
            // unlike SetUUTDataFormat.
            if (double.IsNaN(d))
                return "";
            PressureTransmitterInfo pt = UUTInfo as PressureTransmitterInfo;
            int resoltionIndex = DecimalDigitsRound.GetDataDigits(pt.Resolution);
            return DecimalDigitsRound.Round(d, resoltionIndex);
        }
        
        public override void CloseDevice()
        {
            // Non-A11 panels close their own multimeter when it is online. A11 panels leave it
            // open here; CloseUUTTestPanel decides for them based on port sharing.
            if (TransmitterCommType != PressureTransmitterCommType.A11) {
                if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null && WorkingMultimeter.CommInstance.Online)
                    WorkingMultimeter.CommInstance.Close();
            }
        }

        #endregion
        /// <summary>
        /// the UUT type or the UnitString Has Changed With the index Changed
        /// </summary>
        public void SelectedIndexChange()
        {
            var uut = this.UUTInfo as PressureTransmitterInfo;
            // Reassigning the item to itself runs the property setter again. The unit then comes
            // straight from OutputSignal.Unit rather than from GetOutputSignalUnit.
            uut.HARTProcessItem = uut.HARTProcessItem;
            this.UUTUnitString = uut.OutputSignal.Unit;
            this.IsElectricSignalData = uut.IsElectricSignalData;
        }
        #region ChartRegion
        /// <summary>
        /// Initial data in chart.
        /// Set the ordinate range and abscissa range according to the UUT range.
        /// Set the ChartTitle string according to the UUT type.
        /// Set chart horizontal Title according to the unit of UUT.
        /// Set chart Vertical Title according to the UUT information.
        /// </summary>
        public override void InitialGraph()
        {
            // Points and horizontal range are cleared first, so a missing or invalid range leaves
            // an empty chart instead of stale data.
            this.ChartPoint = null;
            this.HorizontalRange = null;

            var info = UUTInfo as PressureTransmitterInfo;
            if (info?.Range == null || !info.Range.IsValidRange())
                return;
            SetHorizontalByPressureGaugeRange(info);
            SetVerticalRangeByAccuracy(info);
            // The titles are built from localized format strings using the UUT type's resource
            // name, the range unit and the output signal unit.
            this.ChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE"),
                LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(info.UUTType.UUTTypeID).ResxName));
            this.ChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"),
                info.Range.Unit.ToString());
            this.ChartVerTitle = CombineVerticalHeader(info.OutputSignal.Unit.ToString());
            this.IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
        }

        /// <summary>
        /// refresh data in chart.
        /// </summary>
        public override void RefreshGraph()
        {
            // The points are replaced only when pressure data exists; otherwise the previous
            // ChartPoint stays.
            var testData = this.UUTTestData as ISO17025_PressureTransmitter_TestData;
            if (testData != null && testData.PressureData != null && testData.PressureData.Count > 0)
            {
                this.ChartPoint = ISO17025_PressureTransmitter_TestData.GetChartPointList(testData);
            }
        }
        #endregion


        /// <summary>
        /// The event is always marked handled. Only a NumericUpDown source outside a running call
        /// makes this panel the program's focused panel and refreshes input backgrounds; the flag
        /// makes any nested focus event during that refresh a no-op.
        /// </summary>
        protected override void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            NumericUpDown numeric = e.Source as NumericUpDown;
            if (numeric == null || handleNumericUpDownGetFocus)
            {
                e.Handled = true;
            }
            else
            {
                handleNumericUpDownGetFocus = true;
                this.TestProgramViewModel.CurrentFocusUUTPanel = this;
                this.TestProgramViewModel.SetDataInputBackground();
                e.Handled = true;
                handleNumericUpDownGetFocus = false;
            }
        }
        /// <summary>
        /// Returns the output signal unit for electrical-signal transmitters and an empty string
        /// otherwise.
        /// </summary>
        public override string GetOutputSignalType()
        {
            PressureTransmitterInfo info = UUTInfo as PressureTransmitterInfo;
            if (info.IsElectricSignalData)
                return info.OutputSignal.Unit;
            return "";
        }

        public override PhysicalQuantity GetPowerSupplyConfiguration()
        {
            // This panel asks for no power supply output.
            return PhysicalQuantity.Empty;
        }

        public override void CloseUUTTestPanel()
        {
            // For A11 panels, the program's panels of this type are counted when they are A11 and
            // their multimeter uses the same serial port. The port closes only if the count is
            // below two. For example, two A11 panels on one port give 2 and leave it open; one
            // listed panel gives 1 and it closes. The base close always runs afterwards.
            if (TransmitterCommType == PressureTransmitterCommType.A11)
            {
                if (WorkingMultimeter.CommInstance.Online == true)
                {
                    int multiMeterCount = 0;
                    foreach (ISO17025_PressureTransmitterTestPanelViewModel itemPanel in this.TestProgramViewModel.UUTTestPanels.OfType<ISO17025_PressureTransmitterTestPanelViewModel>())
                    {
                        if (itemPanel.TransmitterCommType == PressureTransmitterCommType.A11)
                        {
                            if (itemPanel.WorkingMultimeter.CurrentCommunicationConfig.SerialPort.Equals(this.WorkingMultimeter.CurrentCommunicationConfig.SerialPort))
                                multiMeterCount++;
                        }
                    }
                    if (multiMeterCount < 2)
                    {
                        if (WorkingMultimeter.CommInstance != null)
                            WorkingMultimeter.CommInstance.Close();
                    }
                }
            }
            base.CloseUUTTestPanel();
        }


        public void AutoReadValue(ObservableCollection<CalibrationPointInfo> currentCalPoints)
        {
            // Waits 200 ms before reading. Gen2 programs use the reader assigned to this panel in
            // AutoReaderVmList; otherwise the shared ScanedCamera instance is used.
            Thread.Sleep(200);
            Cal2.Device.Interfaces.Pressure.IInstrumentRecognizer recognizer = null;
            if (TestProgramViewModel.IsGen2Recognizer == true)
            {
                var reader = TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t => t.UUTPanel == this);
                if (reader != null)
                    recognizer = reader.Reader;
            }
            else
            {
                recognizer = ScanedCamera.CameraInstance;
            }
            if (recognizer != null && recognizer.IsStartReading == true)
            {
                CalibrationPointInfo lastLowerCalPoint =
                      currentCalPoints.LastOrDefault(t => t.SetPoint < this.TestProgramViewModel.CurrentSetPoint.SetPoint);
                CalibrationPointInfo firstHigherCalPoint =
                    currentCalPoints.FirstOrDefault(t => t.SetPoint > this.TestProgramViewModel.CurrentSetPoint.SetPoint);

                // The tolerance is the smaller of the distances to the neighbouring calibration
                // points. With ascending points 0, 10 and 20 at set point 10, both distances are
                // 10, so readings from 0 to 20 are accepted. At the first or last point one
                // distance is 0, so only an exact match passes.
                var distanceOfLower = lastLowerCalPoint == null
                    ? 0
                    : this.TestProgramViewModel.CurrentSetPoint.SetPoint - lastLowerCalPoint.SetPoint;
                var distanceOfHigher = firstHigherCalPoint == null
                    ? 0
                    : firstHigherCalPoint.SetPoint - this.TestProgramViewModel.CurrentSetPoint.SetPoint;
                var tolerance = distanceOfLower > distanceOfHigher ? distanceOfHigher : distanceOfLower;

                // At most three reads are taken. If none passes, the last read is still used as
                // UUTValue.
                int retryCount = 0;
                double recoginzeValue = double.NaN;
                string recognizeValueString = string.Empty;
                int digits = DataConverter.GetPointPlaces((UUTInfo as PressureGaugeInfo).Resolution.ToString());
                // 若识别对应的表针值在误差范围之内且其小数点位数也符合分辨率要求，则认为识别值有效，否则重试
                while (retryCount < 3)
                {
                    recoginzeValue = AutoReaderValueOptimizer.GetRecognizeValue(recognizer, UUTInfo, Device.Base.AutoCamera.MeterType.DialPressureGauge,
                    true, Device.Base.InstrumentRecognizer.ReadingModeOfIntelligentRecognizer.Analysis, base.TestConfiguration.IntegratedTapperProfile.CollectCount,
                    this.TestProgramViewModel.CurrentSetPoint.SetPoint);
                    recognizeValueString = DataConverter.DoubleToICString(recoginzeValue);

                    if ((DataConverter.GetPointPlaces(recognizeValueString) == digits) &&
                        recoginzeValue >= this.TestProgramViewModel.CurrentSetPoint.SetPoint - tolerance &&
                        recoginzeValue <= this.TestProgramViewModel.CurrentSetPoint.SetPoint + tolerance)
                    {
                        break;
                    }
                    retryCount++;
                }
                this.UUTValue = recoginzeValue;
                this.NotTappedUUTValueImageFileID = SaveCameraImage(recognizer);
            }
            else
            {
                // With no active recognizer, the value comes from the stored pressure entry
                // matching the current set point and the previous cycle (CycleIndex - 1), and that
                // entry's SetPoint becomes UUTValue.
                double currentSetPoint = this.UUTTestData.Profile.Points[this.TestProgramViewModel.PointIndex].SetPoint;
                RoundTripPressureTransmitterSetPointData setPointData = (this.UUTTestData as JJG882_2019_TestData).PressureData
                    .Where(t => t.SetPoint == currentSetPoint && t.CycleIndex == this.TestProgramViewModel.CycleIndex - 1)
                    .FirstOrDefault();

                this.UUTValue = setPointData.SetPoint;
            }
            // Both paths end by marking the value confirmed and stopping data collection.
            this.IsConfirmUUTValue = true;
            this.IsCollectingData = false;
        }

        public override bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            // Returns true when either value is NaN, so such values are never rejected here.
            bool returnValue = true; ;
            if (!double.IsNaN(value) && !double.IsNaN(setPoint))
            {
                PressureTransmitterInfo info = this.UUTInfo as PressureTransmitterInfo;
                if (info != null)
                {
                    // The tolerance comes from the transmitter info at this set point and is
                    // scaled by toleranceMultiple inside IsWithinTolerance; value itself is not
                    // changed on this path. Other info types fall back to the base check.
                    double tolerance = info.GetTolerance(setPoint, double.NaN);
                    returnValue = IsWithinTolerance(value, setPoint, tolerance, toleranceMultiple);
                }
                else
                {
                    returnValue = base.IsRecognizerValueWithinTolerance(ref value, setPoint, toleranceMultiple);
                }
            }
            return returnValue;
        }
    }
}
