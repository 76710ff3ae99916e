/*
 * Holds the shared editing state for pressure gauge UUTs: bound option lists, commands, default
 * values, resolution calculation, validation and calibration profile refresh. The constructor
 * builds the commands and the lists. Which accuracy types and service conditions appear depends on
 * IsShowUseCondition and on whether the UUT is a locomotive barometer. Initialize fills the
 * defaults for new UUTs. A range edit goes through IsNeedUpdateCalibrationProfile, which can
 * itself create a profile, and then rebuilds the profile with UUTCalProfileHelper. Derived view
 * models override the resolution, range change, subtype change and profile check methods to add
 * their own behaviour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Device;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard;
using Cal2.Wpf.Modules.UUT.Views.UUTWizard;
using Cal2.Windows.Interfaces;
using System.Windows;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT.Constants;


namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    public class PressureGaugeFeatureViewModelData : FeatureDataViewModelBase
    {

        private List<Unit> _PressureUnitList = null;
        private List<PressureSensorType> _PressureSensorTypeList;
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;

        private ObservableCollection<double> _AccuracyGradeCN;
        private List<double> _ResolutionList;

        
        public IDelegateCommand CustomAccuracyCommand { get; private set; }
        public IDelegateCommand GetUUTResolutionCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand SubUUTTypeChangedCommand { get; private set; }


        public List<Unit> PressureUnitList
        {
            get { return _PressureUnitList; }
            set { SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList"); }
        }



        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList"); }
        }


        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }



        public ObservableCollection<double> AccuracyGradeCN
        {
            get { return _AccuracyGradeCN; }
            set { SetPropertyValue(ref _AccuracyGradeCN, value, "AccuracyGradeCN"); }
        }

        public List<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, "ResolutionList"); }
        }


        public PressureGaugeFeatureViewModelData(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The can-execute check sets IsEnableEditCustomAccuracy to true and returns it. The
            // command is therefore always executable, and the flag is set every time the command
            // state is queried.
            CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod,
            () =>
            {
                UUT.IsEnableEditCustomAccuracy = true;
                return UUT.IsEnableEditCustomAccuracy;
            });

            // Runs InitialLoaded, which computes a resolution only when none is set or it is 0.
            GetUUTResolutionCommand = new DelegateCommand(InitialLoaded);

            RangeTextChangedCommand = new DelegateCommand<RoutedEventArgs>(OnRangeTextChanged);

            SubUUTTypeChangedCommand = new DelegateCommand<Object>(SubUUTTypeChanged);
            
            PressureUnitList = Unit.GetPressureUnits();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // When use conditions are shown, every accuracy type is offered. Otherwise the shorter
            // list from GetTelveriaAccuracyType is used.
            if (IsShowUseCondition)
                AccuracyTypeList = AccuracyType.GetAllAccuracyType();
            else
                AccuracyTypeList = AccuracyType.GetTelveriaAccuracyType();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            // Decade steps from 1 down to 0.00001. The first entry, 1, is the fallback when the
            // computed resolution is missing or NaN.
            ResolutionList = new List<Double>
                        {
                         
                         1,
                         0.1,
                         0.01,
                         0.001,
                         0.0001,
                         0.00001
               
                         };
            // Locomotive barometer UUTs get their own service condition list. A null UUT falls
            // through to the general list.
            if (UUT!=null && UUT.UUTTypeID == (int)UUTConfigurationItemKind.LocomotiveBarometerUUTType)
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType_Locomotive();
            }

            else
            {
                ServiceConditionTypeList = ServiceConditionType.GetServiceConditionType();
            }
        }

        public override void Initialize()
        {
            // Defaults are filled only for new UUTs that did not come from a plugin. An unknown
            // sensor type becomes G, and an unknown tolerance type becomes the first entry of
            // AccuracyTypeList.
            if (UUT.IsNew && !UUT.IsUserPluinUUT)
            {
                if (UUT.PressureSensorType == PressureSensorType.Unknow)
                    UUT.PressureSensorType = PressureSensorType.G;

                if (UUT.SelectedToleranceType == AccuracyType.Unknow) UUT.SelectedToleranceType = AccuracyTypeList.FirstOrDefault();

                // A level of 0 is treated as unset. If 0 is not in the list, the first grade is
                // used: for the list {1.0, 1.6, 2.5}, the level becomes 1.0. If 0 is in the list,
                // it is kept.
                if (UUT.ToleranceLevelSelectedItem == 0
                    && AccuracyGradeCN != null)
                {
                    if (!AccuracyGradeCN.Contains(UUT.ToleranceLevelSelectedItem))
                        UUT.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault();
                    else
                        UUT.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault(t => t == UUT.ToleranceLevelSelectedItem);
                }
                // An ASME grade not found in the list is replaced by the first grade. A grade that
                // is found is replaced by the list entry with the same TypeID, so the selection
                // refers to the bound list item.
                if (AccuracyGradeList != null)
                {
                    if (!AccuracyGradeList.Contains(UUT.ASMEGrade))
                        UUT.ASMEGrade = AccuracyGradeList.FirstOrDefault();
                    else
                        UUT.ASMEGrade = AccuracyGradeList.FirstOrDefault(t => t.TypeID == UUT.ASMEGrade.TypeID);
                }

                // A resolution the user has already set is never overwritten here.
                if (!UUT.Resolution.HasValue)
                    GetUUTResulation();
            }


            // Runs for every UUT, new or not. Barometers get the global default pressure unit on
            // their output signal, and all other types get it on their input signal, but only when
            // that unit is still null.
            if (UUT.CurrentUUTType.UUTTypeID == (int)UUTConfigurationItemKind.BarometerUUTType)
            {
                if (UUT.OutputSignalUnitObject == null)
                {
                    UUT.OutputSignalUnitObject = GlobalParam.Instance.DefaultPressureUnit;
                }
            }
            else
            {
                //设置默认的输入信号单位
                if (UUT.InputSignalUnitObject == null)
                {
                    UUT.InputSignalUnitObject = GlobalParam.Instance.DefaultPressureUnit;
                }
            }
        }
        #region Control Change Methods

        /// <summary>
        /// IsNeedUpdateCalibrationProfile can create a profile when none exists, so calling it has
        /// side effects even when it returns false.
        /// </summary>
        public virtual void OnRangeTextChanged(RoutedEventArgs e)
        {
            //如果量程变化，加压方式也改变
            if (UUT.IsValialRange() && IsNeedUpdateCalibrationProfile())
            {

                IndustryStandardType industryStandardType = IndustryStandardType.JJG;
                if (UUT.SelectedToleranceType.TypeID != AccuracyType.VerificationLevel.TypeID)
                {
                    industryStandardType = IndustryStandardType.ISO17025;
                }

                // The old profile and its stored data are cleared before the helper runs, so the
                // new profile is built from the UUT's current range.
                DUTWindowVM.UUTProfile = null;
                UUT.CalProfileData = null;

                UUTCalProfileHelper helper = new UUTCalProfileHelper(UUT, null, false,true);
                DUTWindowVM.UUTProfile = helper.Profile;
            }
        }

        /// <summary>
        /// 子类选择父类时，改变默认值
        /// </summary>
        /// <param name="obj">object,Type of uut</param>
        public virtual void SubUUTTypeChanged(Object obj)
        {

        }

        public void NewCustomAccuracyMethod()
        {
            string strTitle = string.Empty;
            // The title key depends only on whether the UUT is new.
            if (UUT.IsNew)
                strTitle = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                strTitle = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");

            // The stored segments span from the smallest RangeMin to the largest RangeMax, and the
            // unit is taken from the first item. Segments 0–1 and 1–2.5 MPa give 0–2.5 MPa.
            // Against a current range of 0–1.6 MPa they no longer match, so SegmentAccuracy is
            // cleared and the dialog starts empty.
            if (UUT.SegmentAccuracy != null && UUT.SegmentAccuracy.AccuracyItems != null && UUT.SegmentAccuracy.AccuracyItems.Count > 0)
            {
                UUT.CustomAccuracyRangeMin = UUT.SegmentAccuracy.AccuracyItems.Min(t => t.RangeMin);
                UUT.CustomAccuracyRangeMax = UUT.SegmentAccuracy.AccuracyItems.Max(t => t.RangeMax);
                
                UUT.CustomAccuracyRangeUnit = UUT.SegmentAccuracy.AccuracyItems.FirstOrDefault().Unit;

                //量程、单位如果发生变化，则需要重新创建客户精度
                if ((UUT.CustomAccuracyRangeMin != UUT.InputSignalLRV.Value
                    || UUT.CustomAccuracyRangeMax != UUT.InputSignalURV.Value)
                    || UUT.CustomAccuracyRangeUnit != UUT.InputSignalUnit)
                {
                    UUT.SegmentAccuracy = null;
                }

            }

            NewCustomAccuracyViewModel vmNewCustomAccuracy = new NewCustomAccuracyViewModel(UUT) { Title = strTitle, };

            // The dialog is looked up by this key and works on the same UUT through
            // vmNewCustomAccuracy.
            bool? showResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomAccuracyView", vmNewCustomAccuracy);
        }

        #endregion


        #region 数据验证
        /// <summary>
        /// Each check is ANDed into bRet and appends its own message, so every failing field is
        /// reported, not just the first one.
        /// </summary>
        public override bool IsValidData()
        {
            #region 检验数据合法性
            bool bRet = true;
            bool bData;
            bData = UUT.IsValialRange();
            bRet &= bData;
            if (!bData)
            {
                AppendInvalidFieldMessageToValidDataMessage("LANG_UUT_RANGE");
            }



            bData = UUT.IsValialAccuracy();
            bRet &= bData;
            if (!bData)
            {
                AppendInvalidFieldMessageToValidDataMessage("LANG_UUT_ACCURACY");
            }


            //manage the input singal string
            if (bRet)
            {
                // Built only when range and accuracy are valid, before the resolution and sensor
                // checks. LRV 0 and URV 1.6 give "(0~1.6)" followed by the unit text.
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value,
                                                                                                        UUT.InputSignalURV.Value, UUT.InputSignalUnit);

            }


            // A missing, zero or negative resolution is rejected.
            bData = UUT.Resolution.HasValue && UUT.Resolution.Value > 0D;
            bRet &= bData;
            if (!bData)
            {
                AppendInvalidFieldMessageToValidDataMessage("LANG_MODULE_DATACENTER_RESOULATIONORDIVISION");
            }

            bData = !UUT.PressureSensorType.IsUnknown();
            bRet &= bData;
            if (!bData)
            {
                AppendInvalidFieldMessageToValidDataMessage("LANG_UUT_PRESSURETYPE");
            }


            if (IsShowUseCondition)
            {
                ServiceConditionTypeList.Where(t => t.ID == UUT.ServiceConditionID).FirstOrDefault();
                bData = true;
                bRet &= bData;
                if (!bData)
                {
                    AppendInvalidFieldMessageToValidDataMessage("LANG_MODULE_DATACENTER_USECONDITION");
                }
            }

            #endregion


            return bRet;
        }
        #endregion

        public virtual void InitialLoaded()
        {
            // Null and 0 are both treated as a missing resolution.
            if (!UUT.Resolution.HasValue || UUT.Resolution.Value == 0) GetUUTResulation();

        }

        /// <summary>
        /// 获取UUT解析度的计算方法
        /// </summary>
        public virtual void GetUUTResulation()
        {
            // Nothing is computed until initialization is complete, so range edits made while the
            // view is still loading do not set a resolution.
            if (!IsCompletedInit) return;
            if (UUT.IsValialRange()){
                // The larger absolute bound is passed to DataLengthRound.GetDigits with 5, and the
                // resolution is 1/10^precision. If GetDigits returns 3, the resolution is 0.001. A
                // NaN result falls back to the first entry of ResolutionList.
                int precision = DataLengthRound.GetDigits(Math.Abs(UUT.InputSignalLRV.Value) < Math.Abs(UUT.InputSignalURV.Value) ? Math.Abs(UUT.InputSignalURV.Value) : Math.Abs(UUT.InputSignalLRV.Value), 5);
                UUT.UUTResolution = (double)(1 / (Math.Pow(10, precision)));
                if (!UUT.UUTResolution.HasValue || double.IsNaN(UUT.UUTResolution.Value))
                    UUT.UUTResolution = ResolutionList.FirstOrDefault();
            }
        }

      

        public override bool IsNeedUpdateCalibrationProfile()
        {
            var returnValue = false;
            // If no pressure profile exists and both bounds are set, one is built from the UUT and
            // stored on DUTWindowVM. If either bound is null, the method returns false and nothing
            // is created.
            var profile = DUTWindowVM.UUTProfile as PressureCalibrationProfile;
            if (profile == null)
            {
                if (UUT.InputSignalLRV == null || UUT.InputSignalURV == null)
                {
                    return false;
                }
                
                UUTCalProfileHelper helper = new UUTCalProfileHelper(UUT, null, false, true);
                DUTWindowVM.UUTProfile = helper.Profile;
                profile= DUTWindowVM.UUTProfile as PressureCalibrationProfile;
            }
            // An update is needed only when the profile has a range and it differs from
            // UUT.PressureRange. A profile with no range never triggers one.
            if (profile != null)
            {
                if (profile.Range != null && profile.Range != UUT.PressureRange)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }
    }
}
