/*
 * Drives the test panel for a pressure controller under test, building its JJG1107_2015_TestData
 * from the unit's PressureControllerInfo, the program's calibration profile and the global
 * pressure controller accuracy. Only calibration items whose ServiceCondition matches the unit's
 * are loaded. EditUUTInfo stores a detached copy of the unit info in _tempUUTBaseInfo, and
 * IsIndictorInfoChange compares the current info against that copy. SetCalRecordData merges
 * freshly measured data with data from an imported record, item by item. ImportOtherItemTestData
 * copies the non-measurement items into the test data, creating that data first if needed.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureControllerTestProgram.ViewModels {
    public class PressureControllerTestPanelViewModel : UUTTestPanelViewModelBase {
        #region 变量

        /// <summary>
        /// Device used to talk to the unit under test; CanAutoCommunication and CloseDevice both
        /// read its CommInstance.
        /// </summary>
        private ConfigurableDevice _DUTPressureController;
        /// <summary>
        /// Selected set point rows, one per measured item; each setter raises change notification
        /// through SetPropertyValue.
        /// </summary>
        private PCControlStabilitySetPointFinalResult _SelectedControlStabilitySetPointData;
        private RoundTripPCOverUnderShootSetPointData _SelectedOverUnderShootSetPointData;
        private PCStableDurationTimeSetPointData _SelectedStableDurationTimeSetPointData;
        private PCControlResponseTimeSetPointData _SelectedControlResponseTimeSetPointData;

        #endregion

        #region 实体属性定义

        public ConfigurableDevice DUTPressureController {
            get { return this._DUTPressureController; }
            set { base.SetPropertyValue(ref _DUTPressureController, value, "DUTPressureController"); }
        }

        public PCControlStabilitySetPointFinalResult SelectedControlStabilitySetPointData {
            get { return this._SelectedControlStabilitySetPointData; }
            set { base.SetPropertyValue(ref _SelectedControlStabilitySetPointData, value, "SelectedControlStabilitySetPointData"); }
        }

        public RoundTripPCOverUnderShootSetPointData SelectedOverUnderShootSetPointData {
            get { return this._SelectedOverUnderShootSetPointData; }
            set { base.SetPropertyValue(ref _SelectedOverUnderShootSetPointData, value, "SelectedOverUnderShootSetPointData"); }
        }

        public PCStableDurationTimeSetPointData SelectedStableDurationTimeSetPointData {
            get { return this._SelectedStableDurationTimeSetPointData; }
            set { base.SetPropertyValue(ref _SelectedStableDurationTimeSetPointData, value, "SelectedStableDurationTimeSetPointData"); }
        }

        public PCControlResponseTimeSetPointData SelectedControlResponseTimeSetPointData {
            get { return this._SelectedControlResponseTimeSetPointData; }
            set { base.SetPropertyValue(ref _SelectedControlResponseTimeSetPointData, value, "SelectedControlResponseTimeSetPointData"); }
        }
        /// <summary>
        /// Plain auto-property, so assigning it raises no change notification.
        /// </summary>
        public Cal2.Wpf.Modules.TestProgramBase.UcChart UcChart { get; set; }
        /// <summary>
        /// Computed rather than stored: true only when the device exists and has a comm instance
        /// that is not virtual. Changing the device raises no notification for this property by
        /// itself.
        /// </summary>
        public bool CanAutoCommunication {
            get {
                if (this.DUTPressureController == null || this.DUTPressureController.CommInstance == null || this.DUTPressureController.CommInstance.IsVirtualed)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Callers invoke this after changing DUTPressureController or its comm instance, so
        /// bindings re-read CanAutoCommunication.
        /// </summary>
        public void RaiseCanAutoCommunicationProperty() {
            base.RaisePropertyChanged("CanAutoCommunication");
        }

        #endregion

        #region 构造函数

        public PressureControllerTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, PressureTestProgramBaseViewModel ptpViewModel)
            : base(uutInfo, testConfig, ptpViewModel) {

        }

        #endregion

        #region 方法
        /// <summary>
        /// 初始化被检设备测试数据
        /// </summary>
        public override void InitializeTestData() {
            // Without a calibration profile nothing is built, and UUTTestData keeps its previous
            // value.
            if (base.TestProgramViewModel.CalibrationProfile != null) {
                // Assumes UUTInfo is a PressureControllerInfo; the filter lambda and the
                // resolution lookup both dereference it.
                var pGaugeInfo = this.UUTInfo as PressureControllerInfo;
                base.UUTTestData = new JJG1107_2015_TestData(this.UUTInfo as PressureControllerInfo, base.TestProgramViewModel.CalibrationProfile as PressureControllerCalibrationProfile, GlobalParam.Instance.PressureController.Accuracy);
                // The filtered items are gathered into a new ObservableCollection, so the
                // configuration's own list is not handed over.
                base.UUTTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(base.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where((t) => t.ServiceCondition == pGaugeInfo.ServiceCondition)));

                // Only a GeneralTestProgramViewModel receives the decimal count derived from the
                // unit's resolution.
                if (base.TestProgramViewModel is GeneralTestProgramViewModel)
                    (base.TestProgramViewModel as GeneralTestProgramViewModel).DUTPressureControllerDigitDecimals = DecimalDigitsRound.GetDataDigits(pGaugeInfo.Resolution);
            }
        }

        /// <summary>
        /// 初始化被检设备检定条目数据
        /// </summary>
        public override void InitializeOtherItemTestData() {
            var pGaugeInfo = this.UUTInfo as PressureControllerInfo;

            // A fresh data set is built when there is no record, or when the record holds neither
            // as-left nor as-found data.
            if (base.CalRecord == null || (base.CalRecord.AsLeftData == null && base.CalRecord.AsFoundData == null))
                base.OtherItemTestData = new JJG1107_2015_TestData(this.UUTInfo as PressureControllerInfo, base.TestProgramViewModel.CalibrationProfile as PressureControllerCalibrationProfile, GlobalParam.Instance.PressureController.Accuracy);
            else {
                // As-left data is preferred over as-found. The record's own object is used, not a
                // copy, so the two lines below also change the record's data.
                if (base.CalRecord.AsLeftData != null)
                    base.OtherItemTestData = base.CalRecord.AsLeftData;
                else
                    base.OtherItemTestData = base.CalRecord.AsFoundData;
            }

            // Refreshes the unit info on reused record data so it matches the current info.
            base.OtherItemTestData.UUTInfo = pGaugeInfo;
            base.OtherItemTestData.InitialCalibrationItems(new ObservableCollection<CalibrationItem>(base.TestProgramViewModel.TestConfiguration.Configuration.CalibrationItemList.Where((t) => t.ServiceCondition == pGaugeInfo.ServiceCondition)));
        }

        /// <summary>
        /// 编辑被检器具信息界面
        /// </summary>
        /// <param name="dialogResult"></param>
        public override void EditUUTInfo(ref bool dialogResult) {
            // Round-tripping through BuildInfo and LoadUUTInfo gives copies detached from
            // this.UUTInfo. Doing it twice means the snapshot in _tempUUTBaseInfo is a separate
            // object from the one converted for editing.
            var streamUutPGaugeInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as PressureControllerInfo;
            _tempUUTBaseInfo = UUTBaseInfo.LoadUUTInfo(streamUutPGaugeInfo.BuildInfo());
            var uutWin = (_tempUUTBaseInfo as PressureControllerInfo).ConvertToUUT();

            // Carries the current UUT's stored calibration profile data into the object being
            // edited, when there is one.
            if (this.UUTInfo.UUT != null)
                uutWin.CalProfileData = this.UUTInfo.UUT.CalProfileData;

            // The edit dialog is opened from the test program, with the UUT type locked and the
            // batch button hidden.
            var dataContext = new EditUUTViewModel(uutWin, null, base.TestConfiguration.Configuration, false) { Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"), IsShowOKBtn = true, IsEnableEditUUTType = false, IsTestProgramEntry = true, IsShowEditBatchButton = false };
            var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", dataContext, base.TestProgramViewModel.View, base.TestProgramViewModel.MyWindow);
            // Only an explicit OK (true) applies changes; a cancel or null result leaves UUTInfo
            // and dialogResult untouched.
            if (ret.HasValue && ret.Value) {
                dialogResult = true;
                // Rebuilds the info from the edited UUT. If it does not come back as a
                // PressureControllerInfo, dialogResult is still true but the info is not replaced
                // and the base is not called.
                streamUutPGaugeInfo = UUTBaseInfo.CreateInstance(uutWin) as PressureControllerInfo;
                if (streamUutPGaugeInfo != null) {
                    this.UUTInfo = streamUutPGaugeInfo;
                    // The base step runs only after this.UUTInfo has been replaced, so it sees the
                    // edited info.
                    base.EditUUTInfo(ref dialogResult);
                }
            }
        }

        /// <summary>
        /// 检查指示部分是否信息改变
        /// </summary>
        /// <returns></returns>
        public override bool IsIndictorInfoChange() {
            // Compares the snapshot taken in EditUUTInfo with a fresh copy of the current info. A
            // difference in any of sensor type, range, accuracy or resolution returns true.
            var tempUutPGaugeInfo = _tempUUTBaseInfo as PressureControllerInfo;
            var currentUutPGaugeInfo = UUTBaseInfo.LoadUUTInfo(this.UUTInfo.BuildInfo()) as PressureControllerInfo;
            bool isChanged = false;
            if (tempUutPGaugeInfo.SensorType != currentUutPGaugeInfo.SensorType) isChanged = true;
            if (tempUutPGaugeInfo.Range != currentUutPGaugeInfo.Range) isChanged = true;
            if (tempUutPGaugeInfo.Accuracy != currentUutPGaugeInfo.Accuracy) isChanged = true;
            if (tempUutPGaugeInfo.Resolution != currentUutPGaugeInfo.Resolution) isChanged = true;
            return isChanged;
        }

        #region Utils
        /// <summary>
        /// 设置被检设备数据的显示格式
        /// </summary>
        public override void SetUUTDataFormat() {
            var pGaugeInfo = this.UUTInfo as PressureControllerInfo;
            // Rounds to seven places to match the eight-entry format table below, whose indexes
            // run from 0 to 7.
            double resolution = Math.Round(pGaugeInfo.Resolution, 7);
            int digits = DecimalDigitsRound.GetDataDigits(resolution);
            string[] _strFormat = new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000", "0.000000", "0.0000000" };

            // Example: if digits is 3 and the rounded resolution string is "0.005", the input
            // interval becomes ".005" and the format is "0.000".
            base.UUTDataInputInterval = DecimalDigitsRound.Round(resolution, digits).Replace("0.", ".");
            base.UUTDataInputFormat = _strFormat[digits];
        }

        /// <summary>
        /// Formats a reading at the unit's resolution digits; NaN, meaning no value, becomes an
        /// empty string.
        /// </summary>
        public string RoundUUTValue(double d) {
            if (double.IsNaN(d))
                return "";
            else {
                var pGaugeInfo = this.UUTInfo as PressureControllerInfo;
                int digits = DecimalDigitsRound.GetDataDigits(pGaugeInfo.Resolution);
                return DecimalDigitsRound.Round(d, digits);
            }
        }
        #endregion
        public override void CloseDevice() {
            // Closes the channel whenever one exists, whether or not it is virtual.
            if (this.DUTPressureController != null && this.DUTPressureController.CommInstance != null)
                this.DUTPressureController.CommInstance.Close();
        }

        public override void SetCalRecordData(TestDataType dataType) {
            CalibrationRecord record = null;
            var datas = new System.Collections.Generic.List<JJG1107_2015_TestData>();
            //1.导入检定记录
            if (base.CalRecord.SourceCalData != null) {
                record = CalibrationDataDAO.CreateCalibrationRecord(base.CalRecord.SourceCalData);
            }
            // For each requested data type: if the imported record lacks that type, the current
            // UUTTestData object is stored directly and no merge happens.
            if (dataType == TestDataType.AsFound) {
                if (record == null || record.AsFoundData == null) {
                    base.CalRecord.AsFoundData = base.UUTTestData;
                    return;
                }
                // The stamped DataType is what the loop at the end uses to decide which slot of
                // CalRecord receives the merged result.
                record.AsFoundData.DataType = TestDataType.AsFound;
                datas.Add(record.AsFoundData as JJG1107_2015_TestData);
            }
            else if (dataType == TestDataType.AsLeft) {
                if (record == null || record.AsLeftData == null) {
                    base.CalRecord.AsLeftData = base.UUTTestData;
                    return;
                }
                record.AsLeftData.DataType = TestDataType.AsLeft;
                datas.Add(record.AsLeftData as JJG1107_2015_TestData);
            }
            else {
                // Any other data type covers both slots. With nothing imported, both slots point
                // to the same UUTTestData object.
                if (record == null || (record.AsFoundData == null && record.AsLeftData == null)) {
                    base.CalRecord.AsFoundData = base.UUTTestData;
                    base.CalRecord.AsLeftData = base.UUTTestData;
                    return;
                }

                if (record.AsFoundData != null) {
                    record.AsFoundData.DataType = TestDataType.AsFound;
                    datas.Add(record.AsFoundData as JJG1107_2015_TestData);
                }
                else {
                    base.CalRecord.AsFoundData = base.UUTTestData;
                }

                if (record.AsLeftData != null) {
                    record.AsLeftData.DataType = TestDataType.AsLeft;
                    datas.Add(record.AsLeftData as JJG1107_2015_TestData);
                }
                else {
                    base.CalRecord.AsLeftData = base.UUTTestData;
                }
            }

            // For each imported data set, a clone of the current data is mapped and then patched.
            // Each of the six measured items that the current profile hides (IsShowTestItem false)
            // takes its settings from a clone of the imported profile, and its results from the
            // imported data. Example: if only indicator error is shown now, stability, control
            // stability, over/under shoot, stable duration and response time all come from the
            // import.
            foreach (var item in datas) {
                var c1 = base.UUTTestData.Clone() as JJG1107_2015_TestData;
                c1.DataMapping();
                var p1 = item.Profile.Clone() as PressureControllerCalibrationProfile;
                var p2 = c1.Profile as PressureControllerCalibrationProfile;

                if (!p2.TestItemOfStability.IsShowTestItem) {
                    p2.TestItemOfStability = p1.TestItemOfStability;
                    c1.StabilitySetPointDataList = item.StabilitySetPointDataList;
                }
                if (!p2.TestItemOfIndicatorError.IsShowTestItem) {
                    p2.TestItemOfIndicatorError = p1.TestItemOfIndicatorError;
                    c1.SetPointResult = item.SetPointResult;
                }
                if (!p2.TestItemOfControlStability.IsShowTestItem) {
                    p2.TestItemOfControlStability = p1.TestItemOfControlStability;
                    c1.ControlStabilitySetPointResult = item.ControlStabilitySetPointResult;
                }
                if (!p2.TestItemOfOverUnderShoot.IsShowTestItem) {
                    p2.TestItemOfOverUnderShoot = p1.TestItemOfOverUnderShoot;
                    c1.OverUnderShootSetPointDataList = item.OverUnderShootSetPointDataList;
                }
                if (!p2.TestItemOfStableDurationTime.IsShowTestItem) {
                    p2.TestItemOfStableDurationTime = p1.TestItemOfStableDurationTime;
                    c1.StableDurationTimeSetPointDataList = item.StableDurationTimeSetPointDataList;
                }
                if (!p2.TestItemOfControlResponseTime.IsShowTestItem) {
                    p2.TestItemOfControlResponseTime = p1.TestItemOfControlResponseTime;
                    c1.ControlResponseTimeSetPointDataList = item.ControlResponseTimeSetPointDataList;
                }

                // Non-measurement items, such as tightness, appearance and insulation, come from
                // OtherItemTestData when it exists, and otherwise from the imported data set.
                JJG1107_2015_TestData tempTestData = (base.OtherItemTestData != null) ? base.OtherItemTestData as JJG1107_2015_TestData : item;
                c1.TestItemOfTightness = tempTestData.TestItemOfTightness;
                c1.TestItemOfTightnessWithCode = tempTestData.TestItemOfTightnessWithCode;
                c1.TestItemOfAppearanceCheck = tempTestData.TestItemOfAppearanceCheck;
                c1.TestItemOfAppearanceCheckWithCode = tempTestData.TestItemOfAppearanceCheckWithCode;
                c1.TestItemOfInsulationResistance = tempTestData.TestItemOfInsulationResistance;
                c1.IsPassInsulationResistanceItem = tempTestData.IsPassInsulationResistanceItem;
                c1.InsulationResistanceValue = tempTestData.InsulationResistanceValue;
                c1.InsulationResistanceValueString = tempTestData.InsulationResistanceValueString;
                c1.TestItemOfInsulationResistanceWithCode = tempTestData.TestItemOfInsulationResistanceWithCode;
                c1.TestItemOfInsulationStrength = tempTestData.TestItemOfInsulationStrength;
                c1.TestItemOfInsulationStrengthWithCode = tempTestData.TestItemOfInsulationStrengthWithCode;

                // Recalculates after merging, so the results reflect the mix of current and
                // imported values.
                c1.Calculate();

                if (item.DataType == TestDataType.AsFound)
                    base.CalRecord.AsFoundData = c1;
                else if (item.DataType == TestDataType.AsLeft)
                    base.CalRecord.AsLeftData = c1;
            }
        }

        /// <summary>
        /// Does nothing unless there are other-item data to import.
        /// </summary>
        public override void ImportOtherItemTestData() {
            if (base.OtherItemTestData != null) {
                if (base.UUTTestData == null) {
                    // Profile priority: the test program's profile, then the profile stored with
                    // the UUT, and otherwise an empty PressureControllerCalibrationProfile.
                    CalibrationProfileBase pcp = new PressureControllerCalibrationProfile();
                    if (this.TestProgramViewModel.CalibrationProfile != null) {
                        pcp = this.TestProgramViewModel.CalibrationProfile;
                    }
                    else {
                        if (this.UUTInfo.UUT != null && this.UUTInfo.UUT.CalProfileData != null) {
                            pcp = CalibrationProfileBase.GetUUTCalibrationProfile(this.UUTInfo.UUT.CalProfileData);
                            // Only a profile loaded as a derived type is stamped with environment
                            // info, the current time and the logged-in user as verifier; a plain
                            // base profile is used as returned.
                            if (pcp.GetType() != typeof(CalibrationProfileBase)) {
                                GlobalDAO.GetEnvironmentInfo(pcp);
                                pcp.CalibrationDate = DateTime.Now;
                                pcp.Verifier = GlobalParam.Instance.LoginUser.FullName;
                            }
                        }
                    }
                    base.UUTTestData = new JJG1107_2015_TestData(this.UUTInfo as PressureControllerInfo, pcp, GlobalParam.Instance.PressureController.Accuracy);
                }

                // Runs whether the test data already existed or was just created above.
                base.UUTTestData.ImportOtherItemTestData(base.OtherItemTestData);
            }
        }
        #endregion
    }
}
