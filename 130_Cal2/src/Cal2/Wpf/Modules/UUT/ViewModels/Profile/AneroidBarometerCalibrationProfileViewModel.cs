/*
 * Backs the editor for an aneroid barometer calibration profile. The constructor either builds a
 * new profile from the UUT info and its default configuration through
 * InitNewCalibrationProfileViewModel, or edits a clone of the given profile with a fresh default
 * configuration attached. Both paths build the per-test-item set point list and select its first
 * entry. Selecting an entry re-raises three flags that tell the view whether the temperature
 * coefficient, barometric error or supplementary correction item is chosen. A change in the set
 * point count runs the base handling and then refreshes the point text.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// 大气压计标定项目ViewModel
    /// </summary>
    public class AneroidBarometerCalibrationProfileViewModel : PressureCalibrationProfileViewModel
    {
        #region Properties

        /// <summary>
        /// 测试项目设定点Profile列表
        /// </summary>
        private ObservableCollection<TestItemCalibrationPointSettings> _TestItemPointProfileList;

        /// <summary>
        /// Rebuilt by GetSetPointItemList in both constructor paths, and the first entry becomes
        /// SelectedTestItem.
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> TestItemPointProfileList
        {
            get { return _TestItemPointProfileList; }
            set { SetPropertyValue<ObservableCollection<TestItemCalibrationPointSettings>>(ref _TestItemPointProfileList, value, () => TestItemPointProfileList); }
        }

        /// <summary>
        /// 当前选中的项目数据(不需要绑定修改)
        /// </summary>
        private TestItemCalibrationPointSettings _SelectedTestItem;

        public TestItemCalibrationPointSettings SelectedTestItem
        {
            get { return _SelectedTestItem; }
            set
            {
                // The three flags have no backing fields and are computed from SelectedTestItem,
                // so the view re-reads them only because of these notifications. They are sent
                // only when SetPropertyValue returns true and the new item is non-null.
                if (SetPropertyValue<TestItemCalibrationPointSettings>(ref _SelectedTestItem, value, () => SelectedTestItem))
                {
                    if (value != null)
                    {
                        RaisePropertyChanged(() => IsSelectTestItemOfTemperatureCoefficient);
                        RaisePropertyChanged(() => IsSelectTestItemOfBarometricError);
                        RaisePropertyChanged(() => IsSelectTestItemOfSupplementaryCorrectionValue);
                    }
                }
            }
        }

        /// <summary>
        /// 数据配置文件
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        /// <summary>
        /// 是否显示高低温度循环的开关
        /// </summary>
        public bool IsTapping
        {
            // Always true, so the temperature cycle switch is always shown.
            get { return true; }
        }

        /// <summary>
        /// 高低温度循环
        /// </summary>
        private bool _IsLowTemperatureFirst = true;

        /// <summary>
        /// Starts as true, so low temperature comes first unless the view changes it.
        /// </summary>
        public bool IsLowTemperatureFirst
        {
            get { return _IsLowTemperatureFirst; }
            set { SetPropertyValue<bool>(ref _IsLowTemperatureFirst, value, () => IsLowTemperatureFirst); }
        }

        /// <summary>
        /// 是否选中温度系数
        /// </summary>
        public bool IsSelectTestItemOfTemperatureCoefficient
        {
            get
            {
                var profile = Profile as AneroidBarometerCalibrationProfile;
                // True only when the profile has a temperature coefficient item, that item is
                // enabled, and its TestItemID equals the selected item's. For example, if the IDs
                // match but Enabled is false, the result is false.
                var result = profile.TestItemOfTemperatureCoefficient != null
                    && profile.TestItemOfTemperatureCoefficient.Enabled
                    && SelectedTestItem != null
                    && SelectedTestItem.TestItemID == profile.TestItemOfTemperatureCoefficient.TestItemID;
                return result;
            }
        }

        /// <summary>
        /// 是否选中气压表误差
        /// </summary>
        public bool IsSelectTestItemOfBarometricError
        {
            get
            {
                var profile = Profile as AneroidBarometerCalibrationProfile;
                // Same check as the temperature coefficient flag, applied to the barometric error
                // item.
                var result = profile.TestItemOfBarometricError != null
                    && profile.TestItemOfBarometricError.Enabled
                    && SelectedTestItem != null
                    && SelectedTestItem.TestItemID == profile.TestItemOfBarometricError.TestItemID;
                return result;
            }
        }

        /// <summary>
        /// 是否选中附加修正值
        /// </summary>
        public bool IsSelectTestItemOfSupplementaryCorrectionValue
        {
            get
            {
                var profile = Profile as AneroidBarometerCalibrationProfile;
                // Same check again, applied to the supplementary correction item.
                var result = profile.TestItemOfSupplementaryCorrectionValue != null
                    && profile.TestItemOfSupplementaryCorrectionValue.Enabled
                    && SelectedTestItem != null
                    && SelectedTestItem.TestItemID == profile.TestItemOfSupplementaryCorrectionValue.TestItemID;
                return result;
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// 建立新的标定单ViewModel 任意地方使用
        /// </summary>
        /// <param name="UUT">UUT</param>
        /// <param name="profile">Profile</param>
        /// <param name="isCanSave">Is Can Save</param>
        public AneroidBarometerCalibrationProfileViewModel(Cal2.DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
            : base(UUT, profile, isCanSave)
        {
            ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.AneroidBarometerCalibrationProfileView";
            IsEnableSave = isCanSave;

            // The cast gives null when no profile is passed or it is another profile type, and
            // either case takes the new-profile branch below.
            var profileAneroidBarometerCalibrationProfile = profile as AneroidBarometerCalibrationProfile;

            var info = UUTBaseInfo.CreateInstance(UUT) as AneroidBarometerInfo; ;

            // Looked up on every construction for the UUT's current type. The edit branch uses it
            // to replace the configuration stored in the clone.
            UUTConfiguration UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(UUT.CurrentUUTType);

            if (profileAneroidBarometerCalibrationProfile == null)
            {
                profileAneroidBarometerCalibrationProfile = new AneroidBarometerCalibrationProfile();
                // The item profile is initialized here, and InitNewCalibrationProfileViewModel
                // initializes it again after copying range, resolution and type from the UUT info.
                profileAneroidBarometerCalibrationProfile.InitializeTestItemProfile(UUTConfiguration, info);
                InitNewCalibrationProfileViewModel(profileAneroidBarometerCalibrationProfile, info);
            }
            else
            {
                // The view model edits a Clone of the passed profile rather than the passed
                // instance. The existing points are kept and only the configuration is replaced.
                profileAneroidBarometerCalibrationProfile = profileAneroidBarometerCalibrationProfile.Clone() as AneroidBarometerCalibrationProfile;
                profileAneroidBarometerCalibrationProfile.UUTConfiguration = UUTConfiguration;

                this.Profile = profileAneroidBarometerCalibrationProfile;
                // The list is built from the clone and the current info. Selecting its first entry
                // raises the three selection flags.
                TestItemPointProfileList = profileAneroidBarometerCalibrationProfile.GetSetPointItemList(info, profileAneroidBarometerCalibrationProfile.UUTConfiguration);
                if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
                    SelectedTestItem = TestItemPointProfileList[0];
            }
        }

        /// <summary>
        /// 初始化新的标定单ViewModel
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="uutInfo"></param>
        public void InitNewCalibrationProfileViewModel(AneroidBarometerCalibrationProfile profile, AneroidBarometerInfo uutInfo)
        {
            // The profile's own configuration is stored and used for both initialization and the
            // automatic point division below.
            Configuration = profile.UUTConfiguration;

            this.Profile = profile;

            profile.Range = uutInfo.Range;
            profile.Resolution = uutInfo.Resolution;
            // The unit is the range's lower-bound unit followed by "/" and the default temperature
            // unit. For example, a lower-bound unit of "hPa" gives "hPa/" plus
            // DefaultTemperatureUnitString.
            profile.TemperatureCoefficientUnitString = string.Format("{0}/{1}", uutInfo.Range.Down.SUnit, AneroidBarometerInfo.DefaultTemperatureUnitString);
            profile.AneroidBarometerType = uutInfo.AneroidBarometerType;
            //重新计算设定点
            profile.InitializeTestItemProfile(Configuration, uutInfo);
            profile.Points = profile.AutoDivideSetPoints(Configuration);
            //计算文本显示位置
            profile.RefreshTestItemPointsText();

            TestItemPointProfileList = profile.GetSetPointItemList(uutInfo, profile.UUTConfiguration);

            if (TestItemPointProfileList != null && TestItemPointProfileList.Count > 0)
                SelectedTestItem = TestItemPointProfileList[0];

        }

        /// <summary>
        /// 当设定点数发生改变后执行
        /// </summary>
        public override void OnSetPointNumberChanged()
        {
            // The base handling runs first, so the text is refreshed against the new points.
            base.OnSetPointNumberChanged();
            var profile = Profile as AneroidBarometerCalibrationProfile;
            profile.RefreshTestItemPointsText();
        }

        #endregion
    }
}
