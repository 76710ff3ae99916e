/*
 * Backs a dialog that edits a pressure-controller calibration profile's set points through a list
 * of test-item settings. The constructor forces Symmetric division, asks the profile for the
 * settings list given the controller info and configuration, selects the first entry and rounds
 * the profile's Points. The count command re-divides through the selected entry. Switching the
 * selection first calls RefreshData on the entry being left. Save requires RefreshData to succeed
 * for every entry before asking the user to confirm the resulting Points.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.Controls {
    public class NewPressureControllerCalibrationProfileViewModel : ViewModel {
        #region 属性

        private PressureControllerCalibrationProfile _Profile;
        /// <summary>
        /// 校准表
        /// </summary>
        public PressureControllerCalibrationProfile Profile {
            get { return _Profile; }
            set { SetPropertyValue(ref _Profile, value, () => Profile); }
        }

        private bool _IsNegRangeAndPosRangeExist;
        /// <summary>
        /// 是否存在双向量程
        /// </summary>
        public bool IsNegRangeAndPosRangeExist {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, () => IsNegRangeAndPosRangeExist); }
        }

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;
        /// <summary>
        /// 设定点划分方式集合
        /// </summary>
        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue(ref _PointDivisionMethodList, value, () => PointDivisionMethodList); }
        }

        /// <summary>
        /// 表单配置规程
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        private ObservableCollection<TestItemCalibrationPointSettings> _TestItemPointProfileList;
        /// <summary>
        /// 测试项目校准点设置集合
        /// </summary>
        public ObservableCollection<TestItemCalibrationPointSettings> TestItemPointProfileList {
            get { return _TestItemPointProfileList; }
            set { SetPropertyValue(ref _TestItemPointProfileList, value, () => TestItemPointProfileList); }
        }


        private TestItemCalibrationPointSettings _SelectedTestItem;
        /// <summary>
        /// 选中的测试项目
        /// </summary>
        public TestItemCalibrationPointSettings SelectedTestItem {
            // Before the selection moves, the entry being left is refreshed, even when the same
            // entry is assigned again; its boolean result is ignored here, unlike in Save.
            get { return _SelectedTestItem; }
            set {
                if (_SelectedTestItem != null)
                    _SelectedTestItem.RefreshData();
                SetPropertyValue(ref _SelectedTestItem, value, () => SelectedTestItem);
            }
        }

        /// <summary>
        /// 设定点个数修改命令
        /// </summary>
        public IDelegateCommand SetPointNumberChangedCommand {
            get;
            private set;
        }

        /// <summary>
        /// 确定
        /// </summary>
        public IDelegateCommand OKCommand {
            get;
            private set;
        }

        /// <summary>
        /// 取消
        /// </summary>
        public IDelegateCommand CancelCommand {
            get;
            private set;
        }

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        #region 构造函数

        /// <summary>
        /// uutInfo is cast to PressureControllerInfo; any other type gives null, which is passed on
        /// as is to GetDataCenterSetPointItemList.
        /// </summary>
        public NewPressureControllerCalibrationProfileViewModel(CalibrationProfileBase profile, bool isCompoundRange, UUTBaseInfo uutInfo, UUTConfiguration config) {
            SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetData());
            Configuration = config;
            // Unlike the regulator dialog, Symmetric is written unconditionally, whatever config
            // holds.
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            this.Profile = profile as PressureControllerCalibrationProfile;
            PressureControllerInfo tempInfo = uutInfo as PressureControllerInfo;
            this.TestItemPointProfileList = this.Profile.GetDataCenterSetPointItemList(tempInfo, config);
            // With a null or empty list nothing is selected, so the count command does nothing
            // until a selection exists.
            if (this.TestItemPointProfileList != null && this.TestItemPointProfileList.Count > 0)
                this.SelectedTestItem = this.TestItemPointProfileList[0];

            IsNegRangeAndPosRangeExist = isCompoundRange;

            // Rounding comes last, after the settings list has been built from the profile.
            this.Profile.RoundSetPoint(Profile.Points);
        }

        #endregion

        #region 命令处理

        /// <summary>
        /// 设定点个数修改
        /// </summary>
        private void OnSetPointNumberChanged() {
            if (SelectedTestItem != null) {
                // The call's return value is discarded here, whereas the regulator dialog assigns
                // the result of its division to Points.
                Profile.AutoDivideSetPoints(SelectedTestItem);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save() {
            if (this.TestItemPointProfileList != null) {
                // Stops at the first entry whose RefreshData returns false, without a close
                // request, leaving earlier entries already refreshed; with a null list this check
                // is skipped.
                foreach (TestItemCalibrationPointSettings settingItem in this.TestItemPointProfileList) {
                    if (!settingItem.RefreshData()) {
                        return;
                    }
                }
            }

            // The summary joins the text set points with commas; for example, entries "0", "10"
            // and "20" give "0,10,20".
            string ps = string.Empty;
            for (int j = 0; j < this.Profile.Points.Count; j++) {
                if (j == 0)
                    ps = this.Profile.Points[j].BindingSetPoint.ToString();
                else
                    ps = ps + "," + this.Profile.Points[j].BindingSetPoint.ToString() + "";
            }

            // Yes closes the dialog with true; any other answer closes it with false.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETOALTERCALPOINT") + ps) == MessageBoxResult.Yes) {
                this.RaiseCloseRequest(true);
            }
            else {
                this.RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel() {
            this.RaiseCloseRequest(false);
        }

        #endregion
    }
}
