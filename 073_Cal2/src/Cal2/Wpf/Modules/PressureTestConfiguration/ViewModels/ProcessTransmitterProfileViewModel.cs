/*
 * Backs the settings screen for a transmitter calibration profile inside a test program
 * configuration. When Profile is null, the constructor builds a default profile, and it decides
 * from the configuration's ID whether the cycle setting can be edited.
 * InitializeCurrentViewModelData reads the configuration's UUT objects. It builds one HART row per
 * temperature transmitter gauge, flags whether any gauge is HART or thermocouple, and fills the
 * profile from the first gauge. Both that method and the CJC mode command show the cold-junction
 * coefficient box only when the profile's mode is fixed compensation.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Windows.Controls;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class ProcessTransmitterProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        #region Field

        /// <summary>
        /// Backing field for IsLinearChecked, which the constructor always sets to true.
        /// </summary>
        private bool _IsLinearChecked;

        #endregion Field

        #region Propertys

        /// <summary>
        /// 补偿冷端命令
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// 线性
        /// </summary>
        public bool IsLinearChecked
        {
            get { return _IsLinearChecked; }
            set { SetPropertyValue(ref _IsLinearChecked, value, () => IsLinearChecked); }
        }

        /// <summary>
        /// Refilled from HART.GetHARTProcessTypeItems on each initialization.
        /// </summary>
        private ObservableCollection<HART> _HARTList;
        public ObservableCollection<HART> HARTList
        {
            get { return _HARTList; }
            set { SetPropertyValue(ref _HARTList, value, () => HARTList); }
        }

        /// <summary>
        /// Holds one row per UUT object that is a Pro_TemperatureTransmitterGaugeInfo. It is
        /// replaced on each initialization, so rows never pile up.
        /// </summary>
        private ObservableCollection<HARTProcessItem> _DUTHARTList = new ObservableCollection<HARTProcessItem>();
        public ObservableCollection<HARTProcessItem> DUTHARTList
        {
            get { return _DUTHARTList; }
            set { SetPropertyValue(ref _DUTHARTList, value, () => DUTHARTList); }
        }

        /// <summary>
        /// Reset to false at the start of each initialization. It becomes true once any listed DUT
        /// is of the HART transmitter type.
        /// </summary>
        private bool _IsHaveHART = false;
        public bool IsHaveHART
        {
            get { return _IsHaveHART; }
            set { SetPropertyValue(ref _IsHaveHART, value, () => IsHaveHART); }
        }

        /// <summary>
        /// 是否显示冷端系数值
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;
        public Visibility IsCJCVlaueVisible
        {
            get { return _IsCJCVlaueVisible; }
            set { SetPropertyValue(ref _IsCJCVlaueVisible, value, () => IsCJCVlaueVisible); }
        }

        /// <summary>
        /// Initialization only ever sets this to Visible, when some gauge reports IsTCType; nothing
        /// shown here collapses it again.
        /// </summary>
        private Visibility _IsTCMode = Visibility.Collapsed;
        public Visibility IsTCMode
        {
            get { return _IsTCMode; }
            set { SetPropertyValue(ref _IsTCMode, value, () => IsTCMode); }
        }

        //校准周期可编辑
        private bool _IsShowCycleConfig;
       public bool IsShowCycleConfig
        {
            get { return _IsShowCycleConfig; }
            set { SetPropertyValue(ref _IsShowCycleConfig, value, () => IsShowCycleConfig); }
        }

        #endregion Propertys

        public ProcessTransmitterProfileViewModel(TestProgramConfiguration testConfiguration) : base(testConfiguration)
        {
            // Runs OnCJCModeChanged so that the coefficient box follows the selected cold-junction
            // mode.
            this.CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);

            #region 初始化Profile
            if (this.Profile == null)
            {
                // The defaults are symmetric point division, the set point count for 0.1 accuracy,
                // one cycle, six collections and a delay of ten.
                var p = new Pro_TransmittersCalibrationProfile();
                p.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                p.Cycles = 1;
                p.CollectionTimes = 6;
                p.DelayCollectionTimes = 10;

                // A configuration with this exact ID gets four collections instead of six; the
                // delay stays at ten.
                if (TestConfiguration?.Configuration != null && TestConfiguration.Configuration.ID == "261A1A8BD4374AFC86E6728217FD4E82")
                {
                    p.CollectionTimes = 4;
                    p.DelayCollectionTimes = 10;
                }
                
                // Environment info is filled in first, then the date and the logged-in user's full
                // name are stamped.
                GlobalDAO.GetEnvironmentInfo(p);

                p.CalibrationDate = DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;

                this.Profile = p;
            }
            #endregion

            // The cycle setting is editable for every configuration except the one with this ID.
            // When Configuration is null, IsShowCycleConfig keeps its default of false.
            if (TestConfiguration?.Configuration != null)
            {
                //此配置不允许修改调校周期
                this.IsShowCycleConfig = TestConfiguration.Configuration.ID != "261A1A8BD4374AFC86E6728217FD4E82";
            }


            this.IsLinearChecked = true;
        }

        /// <summary>
        /// 初始化当前ViewModel数据
        /// </summary>
        internal override void InitializeCurrentViewModelData()
        {
            //如果为JJG类型，隐藏设定点方式。
            if (this.TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG)
            {
                // For JJG standards the set point mode choice is hidden and division is forced to
                // symmetric, which overrides any saved method.
                this.IsSetPointModeVisible = false;
                this.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            }
            //填充HART下拉菜单列表
            HARTList = HART.GetHARTProcessTypeItems();

            IsHaveHART = false;

            DUTHARTList = new ObservableCollection<HARTProcessItem>();


            #region 绑定DUT，给Profile赋值

            if (this.TestConfiguration.UUTObjects != null && this.TestConfiguration.UUTObjects.Count > 0)
            {
                for (int i = 0; i < this.TestConfiguration.UUTObjects.Count; i++)
                {
                    var gauge = TestConfiguration.UUTObjects[i] as Pro_TemperatureTransmitterGaugeInfo;
                    if (gauge == null) continue;
                    HARTProcessItem hart = new HARTProcessItem();
                    // The suffix uses the UUT's position in UUTObjects, not the row count. For
                    // example, if UUT 1 is not a gauge, the first row is named with suffix 2.
                    hart.DUTName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1);
                    // A DUT counts as HART only when its transmitter's UUT type ID equals
                    // PROCESS_TRANSMITTER_HART.
                    hart.IsHART = gauge.TransMittersType.UUTTypeID == SubUUTTypeConstant.PROCESS_TRANSMITTER_HART;
                    hart.SelectedItem = (TestConfiguration.UUTObjects[i] as Pro_TemperatureTransmitterGaugeInfo).HARTProcessItem;
                    DUTHARTList.Add(hart);
                    if (hart.IsHART)
                        IsHaveHART = true;
                    if (gauge.IsTCType)
                        IsTCMode = Visibility.Visible;
                }

                // Profile values come from the first UUT only. If that UUT is not a gauge, the
                // method returns after the HART rows are built.
                var pressureGaugeInfo = TestConfiguration.UUTObjects[0] as Pro_TemperatureTransmitterGaugeInfo;

                if (pressureGaugeInfo == null) return;

                var p = this.Profile as Pro_TransmittersCalibrationProfile;

                if (p == null) return;

                // There are three cases. With existing calibration records, the configuration's
                // own profile is used. If the first UUT carries saved profile data, only
                // BusinessType is resolved. Otherwise the set point count is chosen from the gauge
                // accuracy.
                if (TestConfiguration.CalibrationRecords != null)
                    p = TestConfiguration.Profile as Pro_TransmittersCalibrationProfile;
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                {
                    var type = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_TemperatureTransmitterCalibrationConfig.ini", "BusinessType", "Type");
                    int calType = 0;
                    // An INI value such as "3" gives Parse(3). An empty, non-numeric or "0" value
                    // falls back to the configuration's BusinessTypeID, and then to Calibration.
                    if (!string.IsNullOrEmpty(type) && int.TryParse(type, out calType) && calType != 0)
                        BusinessType = DomainModel.TestConfiguration.BusinessType.Parse(calType);
                    else
                        if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        BusinessType = DomainModel.TestConfiguration.BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = DomainModel.TestConfiguration.BusinessType.Calibration;
                }
                else
                {
                    // Any accuracy of 0.2 or more uses the 0.2 setting. For example, 0.25 takes
                    // ZeroPointTwoAccuracySetPointNumber, while 0.1 takes the 0.1 setting.
                    if (pressureGaugeInfo.FullScaleAccuracy >= 0.2)
                    {
                        p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                    }
                    else
                    {
                        p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                    }
                }
                // Points are regenerated only when the profile has no input signal string or it
                // differs from the gauge's. A matching signal keeps the saved points.
                if (string.IsNullOrEmpty(p.InputSignalString) || p.InputSignalString != pressureGaugeInfo.InputSignalString)
                {
                    p.InputSignalLRV = pressureGaugeInfo.InputSignalLRV;
                    p.InputSignalURV = pressureGaugeInfo.InputSignalURV;
                    p.InputSignalUnit = pressureGaugeInfo.InputSignalUnit.Display;
                    // The points are divided after LRV, URV and unit are copied, so the new range
                    // drives the division.
                    p.Points = Profile.AutoDivideSetPoints(TestConfiguration.Configuration);

                }
                // The input signal type is copied every time, even when the points are kept.
                p.InputSignalType = pressureGaugeInfo.InputSignalType;
                //如果选中固定补偿模式，则显示冷端系数文本框。
                if (p.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
                {
                    IsCJCVlaueVisible = Visibility.Visible;
                }
                else
                {
                    IsCJCVlaueVisible = Visibility.Collapsed;
                }

                // The profile's points are rounded through Profile.RoundSetPoint as the last step,
                // after any regeneration.
                Profile.RoundSetPoint(p.Points);
            }
            #endregion
        }

        /// <summary>
        /// 当冷端补偿选项发生改变时是否显示CJC系数文本框
        /// </summary>
        public void OnCJCModeChanged()
        {
            // Profile must implement ITC_Compensate for this cast. The visibility rule is the same
            // as in initialization: Visible only for CJCMode_Fixed.
            if ((this.Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
            {
                IsCJCVlaueVisible = Visibility.Visible;
            }
            else
            {
                IsCJCVlaueVisible = Visibility.Collapsed;
            }
        }
    }
}
