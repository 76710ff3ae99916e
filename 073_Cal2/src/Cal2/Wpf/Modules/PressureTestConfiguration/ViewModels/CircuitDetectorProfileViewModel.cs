/*
 * Builds and maintains the calibration profile for a circuit detector test. The constructor
 * creates a default Pro_CircuitDetectorCalibrationProfile only when Profile is still null after
 * the base constructor runs. InitializeCurrentViewModelData then aligns that profile with the
 * first object under test: it picks the set point count, copies the input signal range,
 * regenerates and rounds the points, and sets the visibility of the fixed CJC value field.
 * OnCJCModeChanged is reached through CJCModeSelectionChangedCommand when the user switches mode,
 * and it recomputes the same visibility, so both paths must apply the same rule.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Windows;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class CircuitDetectorProfileViewModel : Pro_ProfileInfoBaseViewModel
    {
        /// <summary>
        /// Backing field for IsTCMode; it is written only through the property setter, which raises
        /// change notification through the expression-based SetPropertyValue overload.
        /// </summary>
        private Visibility _IsTCMode;

        /// <summary>
        /// 校准模式选择模式切换命令:收到请求调用OnCJCModeChanged
        /// </summary>
        public IDelegateCommand CJCModeSelectionChangedCommand { get; set; }

        /// <summary>
        /// CJC模式选择:检测仪表端子补偿方式/点温模式:
        /// </summary>
        private Visibility _IsCJCVlaueVisible = Visibility.Collapsed;

        /// <summary>
        /// 初五始化冷端温度界面
        /// </summary>
        /// <param name="testConfiguration"></param>
        public CircuitDetectorProfileViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            CJCModeSelectionChangedCommand = new DelegateCommand(OnCJCModeChanged);
            // Only a missing profile gets these defaults: symmetric division, the
            // ZeroPointOneAccuracySetPointNumber count from global settings, one cycle and six
            // collections per point.
            if (Profile == null)
            {
                var p = new Pro_CircuitDetectorCalibrationProfile();
                p.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                p.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                p.Cycles = 1;
                p.CollectionTimes = 6;
                // Environment fields come from the data layer; the verifier is the logged-in
                // user's full name and the date is the moment of creation.
                DataAccess.GlobalDAO.GetEnvironmentInfo(p);
                p.CalibrationDate = System.DateTime.Now;
                p.Verifier = GlobalParam.Instance.LoginUser.FullName;
                Profile = p;
            }
            else
            {

            }
        }

        /// <summary>
        /// 是否为点温模式
        /// </summary>
        public Visibility IsCJCVlaueVisible { get { return _IsCJCVlaueVisible; } set { SetPropertyValue(ref _IsCJCVlaueVisible, value, "IsCJCVlaueVisible"); } }


        public Visibility IsTCMode
        {
            get { return _IsTCMode; }
            set { SetPropertyValue(ref _IsTCMode, value, () => IsTCMode); }
        }

        internal override void InitializeCurrentViewModelData()
        {
            // Under the JJG standard, symmetric division is forced and the set point mode choice
            // is hidden.
            if (TestConfiguration.Configuration.StandardType == MetrologyBase.IndustryStandardType.JJG)
            {
                IsSetPointModeVisible = false;
                Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            }
            if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0)
            {
                // Only the first object under test is used; the method returns early when it is
                // not a Pro_CircuitDetectorInfo or when the profile is not a circuit detector
                // profile.
                var UUT = TestConfiguration.UUTObjects[0] as Pro_CircuitDetectorInfo;
                if (UUT == null)
                    return;
                var TMViewModel = Profile as Pro_CircuitDetectorCalibrationProfile;
                if (TMViewModel == null)
                    return;
                // This chooses among three cases. When calibration records exist, the
                // configuration's own profile is used if it has the right type. When the first
                // object under test carries saved profile data, only BusinessType is resolved.
                // Otherwise the set point count follows the accuracy of the object under test.
                if (TestConfiguration.CalibrationRecords != null)
                    TMViewModel = TestConfiguration.Profile as Pro_CircuitDetectorCalibrationProfile ?? TMViewModel;
                else if (TestConfiguration.UUTObjects != null && TestConfiguration.UUTObjects.Count > 0 && TestConfiguration.UUTObjects[0].UUT.CalProfileData != null)
                {
                    var businessTypeStr = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "Pro_TemperatureCircuitdetectorCalibrationConfig.ini", "BusinessType", "Type");
                    var businessTypeInt = 0;
                    // BusinessType priority: a nonzero integer from the INI file, then the
                    // configuration's BusinessTypeID, then Calibration. A missing, non-numeric or
                    // zero INI value falls through to the next source.
                    if (!String.IsNullOrEmpty(businessTypeStr) && int.TryParse(businessTypeStr, out businessTypeInt) && businessTypeInt != 0)
                        BusinessType = BusinessType.Parse(businessTypeInt);
                    else if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue)
                        BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
                    else
                        BusinessType = BusinessType.Calibration;
                }
                else
                {
                    // An accuracy of 0.2 or larger, e.g. 0.5, takes the ZeroPointTwo count;
                    // smaller values such as 0.1 take the ZeroPointOne count.
                    if (UUT.FullScaleAccuracy >= 0.2)
                    {
                        TMViewModel.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointTwoAccuracySetPointNumber;
                    }
                    else
                    {
                        TMViewModel.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                    }
                }
                // The range is copied and the points regenerated only when the profile has no
                // input signal text or its text differs from the UUT's; points already divided for
                // the same range are kept.
                if (String.IsNullOrEmpty(TMViewModel.InputSignalString) || TMViewModel.InputSignalString != UUT.InputSignalString)
                {
                    TMViewModel.InputSignalLRV = UUT.InputSignalLRV;
                    TMViewModel.InputSignalURV = UUT.InputSignalURV;
                    TMViewModel.InputSignalUnit = UUT.InputSignalUnit.Display;
                    TMViewModel.Points = TMViewModel.AutoDivideSetPoints(TestConfiguration.Configuration);
                }
                // The signal type is copied every time, even when the range already matches.
                TMViewModel.InputSignalType = UUT.InputSignalType;
                // This is the same rule as OnCJCModeChanged: only the fixed CJC mode shows the
                // value field.
                if (TMViewModel.CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
                {
                    IsCJCVlaueVisible = Visibility.Visible;
                }
                else
                {
                    IsCJCVlaueVisible = Visibility.Collapsed;
                }
                // RoundSetPoint is called on Profile but rounds the points of TMViewModel, which
                // may be the configuration's profile rather than Profile.
                Profile.RoundSetPoint(TMViewModel.Points);
            }
        }

        public void OnCJCModeChanged()
        {
            // The cast expects the profile to implement ITC_Compensate.
            if ((Profile as ITC_Compensate).CJCModeSelected.Equals(CJCMode.CJCMode_Fixed))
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
