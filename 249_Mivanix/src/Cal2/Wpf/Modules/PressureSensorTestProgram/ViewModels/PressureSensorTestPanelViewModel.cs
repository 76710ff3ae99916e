/*
 * Drives the test panel for a pressure sensor under test. It builds JJG860_2015_TestData from the
 * panel's UUTInfo, read as a PressureSensorInfo, and from the test program's calibration profile,
 * and it keeps only the calibration items whose ServiceCondition matches the sensor's.
 * UUTUnitString follows the sensor's OutputSignalUnit. Commands bound to text boxes switch a
 * calibration cell between a read-only display state and an editing state. When a round-trip set
 * point loses focus, its data is reassigned and recalculated on the dispatcher. EditUUTInfo stores
 * a copy of the info before editing, and IsIndictorInfoChange later compares the current info
 * against that copy.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess;
using Cal2.Windows;
using System.Windows.Controls;
using Cal2.Util;
using System.Windows.Media;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Wpf.Modules.PressureSensorTestProgram.ViewModels
{
    /// <summary>
    /// Most members here treat UUTInfo as a PressureSensorInfo and use its members without checking
    /// for null.
    /// </summary>
    public class PressureSensorTestPanelViewModel : UUTTestPanelViewModelBase
    {
        public IDelegateCommand EditMultimeterInfoCommand { get; private set; }

        public IDelegateCommand CalibrationDataLostFocusCommand { get; private set; }
        public IDelegateCommand CalibrationDataDoubleClickCommand { get; private set; }

        public IDelegateCommand CalibrationDataLostKeyBoardFocusCommand { get; private set; }

        public IDelegateCommand CalibrationDataMouseLeaveCommand { get; private set; }

        /// <summary>
        /// Multimeter that EditMultimeterInfo passes to the test program and that CloseDevice
        /// closes.
        /// </summary>
        ConfigurableDevice _WorkingMultimeter;

        bool _IsOpenChannelMenu;

        /// <summary>
        /// Serves as the can-execute check of EditMultimeterInfoCommand: false when there is no
        /// test program view model, and false while it is calibrating.
        /// </summary>
        public bool CanEditMultimeterInfo
        {
            get
            {
                if (TestProgramViewModel == null)
                    return false;
                return !TestProgramViewModel.IsCalibratingStatus();
            }
        }

        public ConfigurableDevice WorkingMultimeter
        {
            get { return _WorkingMultimeter; }
            set { SetPropertyValue(ref _WorkingMultimeter, value, "WorkingMultimeter"); }
        }

        /// <summary>
        /// The base value is stored first and the unit is set after it. A null value clears the
        /// unit to an empty string; any other value is read as a PressureSensorInfo.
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
                    var pressureSensorInfo = value as PressureSensorInfo;
                    UUTUnitString = pressureSensorInfo.OutputSignalUnit;
                }
            }
        }

        public bool IsOpenChannelMenu
        {
            get { return _IsOpenChannelMenu; }
            set { SetPropertyValue(ref _IsOpenChannelMenu, value, ()=>IsOpenChannelMenu); }
        }

        public PressureSensorTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel)
        {
            // The four calibration-data commands receive the event's parameter as an object, and
            // each handler checks its type before acting.
            EditMultimeterInfoCommand = new DelegateCommand(EditMultimeterInfo, () => CanEditMultimeterInfo);
            CalibrationDataLostFocusCommand = new DelegateCommand<Object>(CalibrationDataLostFocus);
            CalibrationDataDoubleClickCommand = new DelegateCommand<Object>(CalibrationDataDoubleClick);
            CalibrationDataLostKeyBoardFocusCommand = new DelegateCommand<Object>(CalibrationDataLostKeyBoardFocus);
            CalibrationDataMouseLeaveCommand = new DelegateCommand<Object>(CalibrationDataMouseLeave);
        }
        
        /// <summary>
        /// Keeps a box focusable only while it is editable, so a box in display state cannot take
        /// focus when the pointer leaves it.
        /// </summary>
        private void CalibrationDataMouseLeave(Object obj)
        {
            if (obj is TextBox)
            {
                var textBox = obj as TextBox;
                textBox.Focusable = !textBox.IsReadOnly;              
            }
        }
        /// <summary>
        /// Returns the cell to display state: the background is fully transparent (alpha 0), the
        /// text is centred, and the box becomes read-only and unfocusable.
        /// </summary>
        private void CalibrationDataLostKeyBoardFocus(Object obj)
        {
            if (obj is TextBox)
            {
                var textBox = obj as TextBox;
                textBox.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
                textBox.TextAlignment = System.Windows.TextAlignment.Center;
                textBox.IsReadOnly = true;
                textBox.Focusable = false;
            }
        }
        /// <summary>
        /// Enters editing state: opaque white background, left-aligned text, and all text selected
        /// so typing replaces it. Focusable is not changed here; CalibrationDataMouseLeave makes
        /// the box focusable once it is no longer read-only.
        /// </summary>
        private void CalibrationDataDoubleClick(Object obj)
        {
            if (obj is TextBox)
            {
                var textBox = obj as TextBox;
                textBox.IsReadOnly = false;
                textBox.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                textBox.TextAlignment = System.Windows.TextAlignment.Left;
                textBox.SelectAll();
            }
        }
        /// <summary>
        /// Reacts only when the parameter is a RoundTripPressureSensorSetPointData. AssignmentData
        /// runs before Calculate, so the calculation works on the newly assigned values.
        /// </summary>
        void CalibrationDataLostFocus(Object sender)
        {
            if (sender is RoundTripPressureSensorSetPointData)
            {
                DispatcherInvoke((Action)delegate
                {                  
                    (UUTTestData as JJG860_2015_TestData).AssignmentData();                   
                    (UUTTestData as JJG860_2015_TestData).Calculate();
                    (sender as RoundTripPressureSensorSetPointData).FinishTestDate = DateTime.Now;  
                });
            }
           
            
        }

        void EditMultimeterInfo()
        {
            TestProgramViewModel.EditLabDeviceInfo(WorkingMultimeter);
        }

        /// <summary>
        /// Builds nothing when there is no calibration profile. The accuracy value comes from the
        /// global pressure sensor parameters.
        /// </summary>
        public override void InitializeTestData()
        {
            if (TestProgramViewModel.CalibrationProfile != null)
            {
                var pGaugeInfo = UUTInfo as PressureSensorInfo;
                
                UUTTestData = new JJG860_2015_TestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile,
                    GlobalParam.Instance.PressureSensor.Accuracy);
                 UUTUnitString = ((PressureSensorInfo)UUTInfo).OutputSignalUnit;
            

                UUTTestData.InitialCalibrationItems(
                    new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.
                    Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
            }

        }

        /// <summary>
        /// Builds new data when there is no record, or when the record has neither as-left nor
        /// as-found data. Otherwise it reuses AsLeftData, or AsFoundData when AsLeftData is
        /// missing.
        /// </summary>
        public override void InitializeOtherItemTestData()
        {
            var pGaugeInfo = UUTInfo as PressureSensorInfo;
            if (CalRecord == null || (CalRecord.AsLeftData == null && CalRecord.AsFoundData == null))
            {
                OtherItemTestData = new JJG860_2015_TestData(pGaugeInfo, TestProgramViewModel.CalibrationProfile,
                    GlobalParam.Instance.PressureSensor.Accuracy);
            }
            else
            {
                if (CalRecord.AsLeftData != null)
                    OtherItemTestData = CalRecord.AsLeftData;
                else OtherItemTestData = CalRecord.AsFoundData;
            }

            // The UUT info and the filtered items are set again in every case, including on record
            // data that was reused.
            OtherItemTestData.UUTInfo = pGaugeInfo;
            OtherItemTestData.InitialCalibrationItems(
                              new ObservableCollection<CalibrationItem>(TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.
                              Where(t => t.ServiceCondition == pGaugeInfo.ServiceCondition)));


        }

        /// <summary>
        /// Copies the info by a BuildInfo and LoadUUTInfo round trip, so the dialog works on a copy
        /// and not on the live object.
        /// </summary>
        public override void EditUUTInfo(ref bool dialogResult)
        {
            var uutBaseInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as PressureSensorInfo;
            // The TDAP fields are captured before the dialog so they can be applied to the info
            // that is rebuilt from the edited UUT.
            bool isTDAP = uutBaseInfo.IsTDAPDevice;
            string DeviceAddress = uutBaseInfo.DeviceAddress;
            var tdapDCInfo = uutBaseInfo.TdapDCInfo;

            // Saved copy that IsIndictorInfoChange compares against after the edit.
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(uutBaseInfo.BuildInfo());
            
            var uut = (this._tempUUTBaseInfo as PressureSensorInfo).ConvertToUUT();
            // The existing profile data is carried over to the UUT shown in the dialog.
            if (this.UUTInfo.UUT != null)
                uut.CalProfileData = this.UUTInfo.UUT.CalProfileData;
            var vm = new EditUUTViewModel(uut, null, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"),
                IsShowOKBtn = true,
                IsEnableEditUUTType = false,
                IsTestProgramEntry = true,
                IsShowEditBatchButton = false,
            };

            var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, TestProgramViewModel.View,
                TestProgramViewModel.MyWindow);
            // dialogResult is set only when the dialog is confirmed; if it is cancelled, the value
            // passed in is left as it was.
            if (ret.HasValue && ret.Value)
            {
                dialogResult = true;
                uutBaseInfo = UUTBaseInfo.CreateInstance(uut) as PressureSensorInfo;
                // The base edit runs only when the edited UUT yields a PressureSensorInfo.
                if (uutBaseInfo != null)
                {
                    this.UUTInfo = uutBaseInfo;
                    if (isTDAP)
                    {
                        this.UUTInfo.IsTDAPDevice = isTDAP;
                        this.UUTInfo.DeviceAddress = DeviceAddress;
                        this.UUTInfo.TdapDCInfo = tdapDCInfo;
                    }
                    base.EditUUTInfo(ref dialogResult);
                }

            }
        }

        /// <summary>
        /// Compares seven fields of the copy saved by EditUUTInfo with a fresh round-trip copy of
        /// the current info, and returns true if any of them differ.
        /// </summary>
        public override bool IsIndictorInfoChange()
        {
            var beforeUUTBaseInfo = _tempUUTBaseInfo as PressureSensorInfo;
            var AfterUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as PressureSensorInfo;
            bool ischange = false;

            if (beforeUUTBaseInfo.SensorType != AfterUUTBaseInfo.SensorType)
                ischange = true;
            if (beforeUUTBaseInfo.Range != AfterUUTBaseInfo.Range)
                ischange = true;
            if (beforeUUTBaseInfo.Accuracy != AfterUUTBaseInfo.Accuracy)
                ischange = true;
            if (beforeUUTBaseInfo.Resolution != AfterUUTBaseInfo.Resolution)
                ischange = true;
            if (beforeUUTBaseInfo.OutputSignalUnit != AfterUUTBaseInfo.OutputSignalUnit)
                ischange = true;
            if (beforeUUTBaseInfo.SensorLinearType != AfterUUTBaseInfo.SensorLinearType)
                ischange = true;
            if (beforeUUTBaseInfo.SensorWorkLine != AfterUUTBaseInfo.SensorWorkLine)
                ischange = true;
            return ischange;
        }
        public override void SetUUTDataFormat()
        {
            var pSensorInfo = UUTInfo as PressureSensorInfo;
            // Rounding to 7 places matches the largest format in the table below, "0.0000000", at
            // index 7.
            double resolution = Math.Round(pSensorInfo.Resolution, 7);
            int point = DecimalDigitsRound.GetDataDigits(resolution);
            var pointFormates = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000" ,"0.0000000"};

            // The leading "0." is replaced by ".", so a resolution written as "0.01" gives the
            // interval ".01". If GetDataDigits returns 2, the format is "0.00".
            UUTDataInputInterval = DecimalDigitsRound.Round(resolution, point).Replace("0.", ".");
            UUTDataInputFormat = pointFormates[point];
        }

        public string RoundUUTValue(double d)
        {
            if (double.IsNaN(d))
                return "";

            var pSensorInfo = UUTInfo as PressureSensorInfo;
            int point = DecimalDigitsRound.GetDataDigits(pSensorInfo.Resolution);

            return DecimalDigitsRound.Round(d,point);
        }
        public override void CloseDevice()
        {
            // The device is closed only when both the multimeter and its communication instance
            // exist.
            if (WorkingMultimeter != null && WorkingMultimeter.CommInstance != null)
                (WorkingMultimeter.CommInstance as IDevice).Close();
        }
        /// <summary>
        /// Reapplies UUTUnitString from the current output signal unit.
        /// </summary>
        public void SelectedIndexChange()
        {
            var pressureSensorInfo = UUTInfo as PressureSensorInfo;
            UUTUnitString = pressureSensorInfo.OutputSignalUnit;

        }

        public override string GetOutputSignalType()
        {
            var pressureSensorInfo = UUTInfo as PressureSensorInfo;
            return pressureSensorInfo.OutputSignalUnit;
        }

        public override PhysicalQuantity GetPowerSupplyConfiguration()
        {
            var uut = UUTInfo as PressureSensorInfo;
            var ps=new PhysicalQuantity();
            // A missing supply value becomes 0 through GetValueOrDefault, and the unit is parsed
            // from its stored string.
            ps.Value = uut.PowerSupplyValue.GetValueOrDefault();
            ps.Unit = Selbera.Domain.Unit.Parse(uut.PowerSupplyUnit);
            return ps;
        }

        public override void ImportOtherItemTestData()
        {
            // Does nothing when there is no other-item data. Test data is created only when none
            // exists yet.
            if (OtherItemTestData != null)
            {
                if (UUTTestData == null)
                {
                    // The default profile is kept when the test program has no profile and the UUT
                    // has no profile data.
                    CalibrationProfileBase pCalprofile = new PressureCalibrationProfile();
                    if (TestProgramViewModel.CalibrationProfile != null)
                    {
                        pCalprofile = TestProgramViewModel.CalibrationProfile;
                    }
                    else
                    {
                        if (UUTInfo.UUT != null)
                        {
                            if (UUTInfo.UUT.CalProfileData != null)
                            {
                                pCalprofile = CalibrationProfileBase.GetUUTCalibrationProfile(UUTInfo.UUT.CalProfileData);
                                // Environment info, the current date and the logged-in user as
                                // verifier are filled in only when the loaded profile is a derived
                                // type and not exactly CalibrationProfileBase.
                                if (pCalprofile.GetType() != typeof (CalibrationProfileBase))
                                {
                                    GlobalDAO.GetEnvironmentInfo(pCalprofile);
                                    pCalprofile.CalibrationDate = System.DateTime.Now;
                                    pCalprofile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                                }
                            }
                        }
                    }

                    UUTTestData = new JJG860_2015_TestData(UUTInfo as PressureSensorInfo, pCalprofile, GlobalParam.Instance.PressureSensor.Accuracy);
                }

                UUTTestData.ImportOtherItemTestData(OtherItemTestData);
            }
        }

        /// <summary>
        /// Ignores a parameter that does not parse as an integer, and ignores the channel that is
        /// already selected. Otherwise it stores the new channel and then notifies the test program
        /// that the selection changed.
        /// </summary>
        private void SelectedChannel(object obj)
        {
            int channel;
            if (Int32.TryParse(obj.ToString(), out channel))
            {
                if (channel == ChannelNum) return;
                this.ChannelNum = channel;
                this.TestProgramViewModel.ChannelSelectionChanged(this);
            }
        } 
    }
}
