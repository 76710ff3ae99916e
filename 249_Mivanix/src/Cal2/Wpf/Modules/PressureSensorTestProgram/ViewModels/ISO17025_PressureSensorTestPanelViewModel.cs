/*
 * Backs the ISO 17025 pressure-sensor test panel. It builds and recalculates the sensor's test
 * data from the calibration profile, and keeps the panel's unit string, input format and chart
 * axes in step with the current sensor info. It also drives the editing of the unit's info through
 * a dialog and reports whether the editing changed any fields that matter for measurement. Grid
 * text boxes switch between read-only and edit states through the mouse and focus commands.
 * Editing a set-point value ends with a recalculation of the results and a new finish date stamped
 * on that set point.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Cal2Chart.Helper;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Base;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.PressureSensorTestProgram.ViewModels
{
    public class ISO17025_PressureSensorTestPanelViewModel : UUTTestPanelViewModelBase
    {
        public ISO17025_PressureSensorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig,
                                                         PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The multimeter command can only execute while CanEditMultimeterInfo holds; the four
            // calibration-data commands have no such condition.
            EditMultimeterInfoCommand = new DelegateCommand(EditMultimeterInfo, () => CanEditMultimeterInfo);
            CalibrationDataLostFocusCommand = new DelegateCommand<Object>(CalibrationDataLostFocus);
            CalibrationDataDoubleClickCommand = new DelegateCommand<Object>(CalibrationDataDoubleClick);
            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<Object>(CalibrationDataLostKeyBoardFocus);
            CalibrationDataMouseLeaveCommand = new DelegateCommand<Object>(CalibrationDataMouseLeave);
        }

        #region Command

        public IDelegateCommand EditMultimeterInfoCommand { get; private set; }

        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }

        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        public bool CanEditMultimeterInfo
        {
            get
            {
                // With no test program view model there is no calibration state to check, so
                // editing stays disabled.
                if (TestProgramViewModel == null) return false;

                return !TestProgramViewModel.IsCalibratingStatus();
            }
        }

        /// <summary>
        /// A box that is not in edit mode stays unfocusable, so it cannot take focus and leave the
        /// read-only state except through a double click.
        /// </summary>
        private void CalibrationDataMouseLeave(Object obj)
        {
            if (obj is TextBox)
            {
                var txt = obj as TextBox;
                txt.Focusable = txt.IsReadOnly ? false : true;
            }
        }
        /// <summary>
        /// Ends the edit started by a double click: alpha 0 makes the background fully transparent,
        /// the text is centred again, and the box becomes read-only and unfocusable.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(Object obj)
        {
            if (obj is TextBox)
            {
                var txt = obj as TextBox;
                txt.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                txt.TextAlignment = System.Windows.TextAlignment.Center;
                txt.IsReadOnly = true;
                txt.Focusable = false;
            }
        }
        /// <summary>
        /// Starts an edit: the box becomes writable, gets an opaque white background, aligns left
        /// and selects all its text so typing replaces the value.
        /// </summary>
        private void CalibrationDataDoubleClick(Object obj)
        {
            if (obj is TextBox)
            {
                var txt = obj as TextBox;
                txt.IsReadOnly = false;
                txt.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                txt.TextAlignment = System.Windows.TextAlignment.Left;
                txt.SelectAll();
            }
        }
        private void CalibrationDataLostFocus(Object sender)
        {
            // Only a round-trip set point triggers the work; AssignmentData runs before Calculate,
            // and the set point's finish date is then stamped with the current time.
            if (sender is RoundTripPressureSensorSetPointData)
            {
                DispatcherInvoke(
                    () =>
                    {
                        (UUTTestData as ISO17025_PressureSensor_TestData).AssignmentData();
                        (UUTTestData as ISO17025_PressureSensor_TestData).Calculate();
                        (sender as RoundTripPressureSensorSetPointData).FinishTestDate = DateTime.Now;

                    });
            }
        }

        private void EditMultimeterInfo()
        {
            TestProgramViewModel.EditLabDeviceInfo(WorkingMultimeter);
        }

        #endregion

        #region Property

        private ConfigurableDevice _WorkingMultimeter;
        public ConfigurableDevice WorkingMultimeter
        {
            get
            {
                return _WorkingMultimeter;
            }
            set
            {
                SetPropertyValue(ref _WorkingMultimeter, value, "WorkingMultimeter");
            }
        }

        /// <summary>
        /// The base is updated first, then the unit string is derived from it; setting null clears
        /// the unit string to empty.
        /// </summary>
        public override UUTBaseInfo UUTInfo
        {
            get
            {
                return base.UUTInfo;
            }
            set
            {
                base.UUTInfo = value;
                if (value == null)
                {
                    UUTUnitString = "";
                }
                else
                {
                    PressureSensorInfo pgInfo = value as PressureSensorInfo;
                    UUTUnitString = pgInfo.OutputSignalUnit;
                }

            }
        }

        private bool _IsOpenChannelMenu;
        public bool IsOpenChannelMenu
        {
            get
            {
                return _IsOpenChannelMenu;
            }
            set
            {
                SetPropertyValue(ref _IsOpenChannelMenu, value, () => IsOpenChannelMenu);
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Without a calibration profile nothing is built and the current test data stays as it is.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                var uutInfo = base.UUTInfo as PressureSensorInfo;

                UUTTestData = new ISO17025_PressureSensor_TestData(uutInfo, TestProgramViewModel.CalibrationProfile, GlobalParam.Instance.PressureSensor.Accuracy);

                UUTUnitString = (UUTInfo as PressureSensorInfo).OutputSignalUnit;

                // The null-conditional chain yields null when any link is missing, so the
                // comparison is false and calibration items are applied only when the list exists
                // and is not empty.
                if (TestConfiguration?.Configuration?.CalibrationItemList?.Count > 0)
                {
                    UUTTestData?.InitialCalibrationItems(TestConfiguration.Configuration.CalibrationItemList);
                }
            }
        }

        public override void EditUUTInfo(ref bool dialogResult)
        {
            // The current info is rebuilt from its BuildInfo output, so the dialog works on a
            // separate object and not on the live UUTInfo.
            var uut = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureSensorInfo;

            // The TDAP flag, address and DC info are captured before the dialog, because the new
            // info is created from the edited UUT type and they are copied back onto it only for
            // TDAP devices.
            bool isTDAPDevice = uut.IsTDAPDevice;
            string address = uut.DeviceAddress;
            TdapDCInfo tdapDcInfo = uut.TdapDCInfo;
            // This snapshot is what IsIndictorInfoChange later compares against.
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uut.BuildInfo());

            var uutType = (_tempUUTBaseInfo as PressureSensorInfo).ConvertToUUT();

            // The calibration profile data is carried over so that the edited type keeps the
            // profile of the current unit.
            if (UUTInfo.UUT != null)
                uutType.CalProfileData = UUTInfo.UUT.CalProfileData;

            var uutvm = new EditUUTViewModel(uutType, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),

                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false
            };

            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", uutvm, TestProgramViewModel.View, TestProgramViewModel.MyWindow);

            // A cancelled or closed dialog leaves dialogResult and UUTInfo unchanged; the base
            // edit runs only when the edited type yields a PressureSensorInfo.
            if (result.HasValue && result.Value)
            {
                dialogResult = true;

                uut = UUTBaseInfo.CreateInstance(uutType) as PressureSensorInfo;

                if (uut != null)
                {
                    UUTInfo = uut;
                    if (isTDAPDevice)
                    {
                        UUTInfo.IsTDAPDevice = isTDAPDevice;
                        UUTInfo.DeviceAddress = address;
                        UUTInfo.TdapDCInfo = tdapDcInfo;
                    }

                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// Compares the snapshot taken by EditUUTInfo with the current info, so EditUUTInfo must
        /// have run first. The result is true if any of the seven measurement fields differs.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            var tempInfo = _tempUUTBaseInfo as PressureSensorInfo;
            var tempInfo2 = UUTBaseInfo.LoadUUTInfo(UUTInfo.BuildInfo()) as PressureSensorInfo;

            bool isChagne = false;

            if (tempInfo.SensorType != tempInfo2.SensorType) isChagne = true;
            if (tempInfo.Range != tempInfo2.Range) isChagne = true;
            if (tempInfo.Accuracy != tempInfo2.Accuracy) isChagne = true;
            if (tempInfo.Resolution != tempInfo2.Resolution) isChagne = true;
            if (tempInfo.OutputSignalUnit != tempInfo2.OutputSignalUnit) isChagne = true;
            if (tempInfo.SensorLinearType != tempInfo2.SensorLinearType) isChagne = true;
            if (tempInfo.SensorWorkLine != tempInfo2.SensorWorkLine) isChagne = true;

            return isChagne;
        }

        /// <summary>
        /// The resolution is rounded to seven decimals and turned into a digit count that indexes
        /// the eight format strings, so the count must be between 0 and 7. Example: three digits
        /// select "0.000", and a rounded resolution of "0.001" gives an input interval of ".001".
        /// </summary>
        public override void SetUUTDataFormat()
        {
            var info = this.UUTInfo as PressureSensorInfo;

            double resolution = Math.Round(info.Resolution, 7);
            int digits = DecimalDigitsRound.GetDataDigits(resolution);
            string[] format = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };

            UUTDataInputInterval = DecimalDigitsRound.Round(resolution, digits).Replace("0.", ".");
            UUTDataInputFormat = format[digits];
        }

        /// <summary>
        /// A NaN value shows as an empty string. Other values are rounded to the decimal count of
        /// the unrounded resolution.
        /// </summary>
        public String RoundUUTValue(double d)
        {
            if (double.IsNaN(d)) return "";

            var info = this.UUTInfo as PressureSensorInfo;

            int digits = DecimalDigitsRound.GetDataDigits(info.Resolution);

            return DecimalDigitsRound.Round(d, digits);
        }

        public override void CloseDevice()
        {
            // The communication channel is closed only when a multimeter and its comm instance
            // both exist.
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                WorkingMultimeter.CommInstance.Close();
        } 

        /// <summary>
        /// Re-reads the output signal unit so the unit string matches the current sensor info.
        /// </summary>
        public void SelectedIndexChange()
        {
            var info = this.UUTInfo as PressureSensorInfo;

            UUTUnitString = info.OutputSignalUnit;
        }

        public override void InitialGraph()
        {
            // Clearing the points and the horizontal range before the axes are set keeps the old
            // chart from showing against the new ranges.
            ChartPoint = null;
            HorizontalRange = null;

            var info = this.UUTInfo as PressureSensorInfo;

            SetHorizontalByPressureGaugeRange(info);

            SetVerticalRangeByAccuracy(info);

            ChartTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_TITLE"), LanguageHelper.Instance.GetString(Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(info.UUTType.UUTTypeID).ResxName));
            // The horizontal axis is labelled with the unit of the pressure range, and the
            // vertical axis with the sensor's output signal unit.
            ChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), info.Range.Unit.ToString());
            ChartVerTitle = CombineVerticalHeader(info.OutputSignalUnit);

            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
        }

        public override void RefreshGraph()
        {
            var data = UUTTestData as ISO17025_PressureSensor_TestData;

            // With no data or no set-point results, the chart points are left as they are.
            if (data == null || data.SetPointResult == null || data.SetPointResult.Count == 0) return;

            ChartPoint = ISO17025_PressureSensor_TestData.GetChartPointList(data);
        }

        public override string GetOutputSignalType()
        {
            var uutInfo = UUTInfo as PressureSensorInfo;

            return uutInfo.OutputSignalUnit;
        }

        public override PhysicalQuantity GetPowerSupplyConfiguration()
        {
            var uutInfo = UUTInfo as PressureSensorInfo;

            PhysicalQuantity pq = new PhysicalQuantity();
            // A missing supply value becomes the default of its type, and the unit text is parsed
            // into a Unit.
            pq.Value = uutInfo.PowerSupplyValue.GetValueOrDefault();
            pq.Unit = Unit.Parse(uutInfo.PowerSupplyUnit);

            return pq;
        }

        private void SelectedChannel(Object obj)
        {
            int channelNumer;
            // Input that does not parse as an integer is ignored. Choosing the channel that is
            // already current returns before the test program is notified, so only a real change
            // raises ChannelSelectionChanged.
            if (int.TryParse(obj.ToString(), out channelNumer))
            {
                if (channelNumer == ChannelNum)
                    return;
                ChannelNum = channelNumer;
                this.TestProgramViewModel.ChannelSelectionChanged(this);
            }
        }

        #endregion


    }
}
