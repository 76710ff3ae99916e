/*
 * Backs the set-point dialog for an electric contact pressure gauge profile. The main points are
 * handled as in the general profile dialog: the division method is forced for JJG or a missing
 * configuration, points are generated when empty, and the minimum count depends on switch or
 * non-switch. This dialog adds a separate contact point list, generated by
 * AutoDivideElectricContactSetPoints. On Save it parses the main points, then the contact points
 * up to ElectricContactSetPointNumber and, for three-adjustment gauges, the upper-limit points. A
 * failure at any of these steps stops the save before any confirmation is asked.
 */
using System;
using System.Linq;

using System.Text;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// 新建校准测量点  电接点压力表
    /// </summary>
    public class NewECalibrationProfileViewModel : ViewModel
    {
        private ElectricContactPressureGaugeCalibrationProfile _Profile;

        public ElectricContactPressureGaugeCalibrationProfile Profile
        {
            get { return _Profile; }
            set { SetPropertyValue("Profile", ref _Profile, value); }
        }

        private bool _IsNegRangeAndPosRangeExist;

        public bool IsNegRangeAndPosRangeExist
        {
            get { return _IsNegRangeAndPosRangeExist; }
            set { SetPropertyValue("IsNegRangeAndPosRangeExist", ref _IsNegRangeAndPosRangeExist, value); }
        }

        private ObservableCollection<CalibrationPointDivisionMethod > _PointDivisionMethodList;

        public ObservableCollection<CalibrationPointDivisionMethod > PointDivisionMethodList
        {
            get { return _PointDivisionMethodList; }
            set { SetPropertyValue("PointDivisionMethodList", ref _PointDivisionMethodList, value); }
        }

        private bool _IsShowDivisionMethodList;

        public bool IsShowDivisionMethodList
        {
            get { return _IsShowDivisionMethodList; }
            set { SetPropertyValue("IsShowDivisionMethodList", ref _IsShowDivisionMethodList, value); }
        }
        private UUTConfiguration Configuration { get; set; }

        private int _Minimum;
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue("Minimum", ref _Minimum, value); }
        }

        private int _CycleMinimum = 1;
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue("CycleMinimum", ref _CycleMinimum, value); }
        }


        private int _CycleMaximum = 3;
        public int CycleMaximum
        {
            get { return _CycleMaximum; }
            set { SetPropertyValue("CycleMaximum", ref _CycleMaximum, value); }
        }

        private bool _IsTapping;
        /// <summary>
        /// 是否改点击使用第三个圈圈代替
        /// </summary>
        public bool IsTapping
        {
            get { return _IsTapping; }
            set { SetPropertyValue("IsTapping", ref _IsTapping, value); }
        }       
        
        public IDelegateCommand SetPointNumberChangedCommand
        {
            get;
            private set;
        }



        /// <summary>
        /// Regenerates only the electric contact points. The main point list is left unchanged.
        /// </summary>
        public IDelegateCommand ElectricContactSetPointNumberChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SelectionChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SetPointModeSelectionChangedCommand
        {
            get;
            private set;
        }


        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }



        public NewECalibrationProfileViewModel(ElectricContactPressureGaugeCalibrationProfile profile, bool isCompoundRange, UUTConfiguration config)
            : this(profile, isCompoundRange, false, config)
        { 
            
        }

        /// <summary>
        /// Filled by MEF composition. Nothing in this class calls it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Compared with the general profile dialog, this one has no tapped or JJG-switch flags and
        /// no UUT-type overrides of Minimum. Only the sensor check of CycleMinimum is kept.
        /// </summary>
        public NewECalibrationProfileViewModel(ElectricContactPressureGaugeCalibrationProfile profile, bool isCompoundRange, bool isSwitch, UUTConfiguration config)
        {
            SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
            ElectricContactSetPointNumberChangedCommand = new DelegateCommand(OnElectricContactSetPointNumberChanged);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSetPointChanged);
            SetPointModeSelectionChangedCommand = new DelegateCommand(OnSetPointModeChanged);
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetData());
            Configuration = config;
            // Symmetric division must be set before Profile is assigned, because the point
            // generation just below depends on it.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                this.IsShowDivisionMethodList = false;
            }
            else
                this.IsShowDivisionMethodList = true;

            Profile = profile;
            // Existing points are kept. Only a null or empty list is generated, and it is then
            // rounded by RoundSetPoint at the end.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                OnSetPointModeChanged();
            IsNegRangeAndPosRangeExist = isCompoundRange;
            // The minimum point count is 1 for a switch range and 2 otherwise. No UUT type changes
            // it here.
            if (isSwitch)
                this.Minimum = 1;
            else
                this.Minimum = 2;
            
            if (Configuration != null)
            {

                // Sensor UUT types need at least 2 cycles. Every other type keeps the default
                // range of 1 to 3.
                if (Configuration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
                {
                    this.CycleMinimum = 2;
                }
              
            }

            // 截取数据有效位
            Profile.RoundSetPoint(Profile.Points);
        }

        /// <summary>
        /// 测试点个数改变执行的命令
        /// </summary>
        private void OnSetPointNumberChanged()
        {
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
            }
        }

        private void OnElectricContactSetPointNumberChanged()
        {
            if (Profile != null)
            {
                // This call returns nothing, unlike AutoDivideSetPoints, so the profile updates
                // its own contact lists.
                Profile.AutoDivideElectricContactSetPoints();
            }
        }


        /// <summary>
        /// 测试点改变执行的命令
        /// </summary>
        private void OnSetPointChanged(SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// comboBox调整项选择改变执行的命令
        /// </summary>
        private void OnSetPointModeChanged()
        {
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        private void Save()
        {

            string s;
            string t;

            // 检查每一个点必须为浮点数
            foreach (CalibrationPointInfo cp in Profile.Points)
            {
                double sp = double.NaN;

                // The main points are parsed first. A bad entry shows the set-point error and
                // leaves the dialog open, before any contact value is checked.
                if (!double.TryParse(cp.BindingSetPoint, out sp))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), cp.BindingSetPoint));
                    return;
                }

                cp.SetPoint = sp;
            }

            s = string.Empty;
            t = string.Empty;
            // Joins the main point texts with commas for the confirmation text.
            for (int i = 0; i < Profile.Points.Count; i++)
            {
                if (i == 0)
                    s = Profile.Points[i].BindingSetPoint.ToString();
                else
                    s = s + "," + Profile.Points[i].BindingSetPoint.ToString();

            }

            // Walks the configured contact count and not the list length, so the index test below
            // skips positions the list does not reach. For example, with a count of 3 and two
            // contact points, only j = 0 and 1 are read.
            for (int j = 0; j < Profile.ElectricContactSetPointNumber; j++)
            {
                if (Profile.ElectricContactSetPoints.Count - 1 >= j)
                {
                    if (j == 0)
                        s = Profile.ElectricContactSetPoints[j].BindingSetPoint.ToString();
                    else
                        s = s + "," + Profile.ElectricContactSetPoints[j].BindingSetPoint.ToString();

                    // Like the main points, contact values are checked before use. Text that
                    // does not parse shows the set-point error.
                    double contactPoint;
                    if (!double.TryParse(Profile.ElectricContactSetPoints[j].BindingSetPoint.ToString(), out contactPoint))
                    {
                        ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), Profile.ElectricContactSetPoints[j].BindingSetPoint));
                        return;
                    }
                    Profile.ElectricContactSetPoints[j].SetPoint = contactPoint;
                }

                // Upper-limit points are read only for three-adjustment gauges. Each one follows
                // its contact value in the confirmation text and is parsed the same way.
                if (Profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                {
                    // The same length guard as for the contact points. A shorter upper-limit list
                    // just skips the missing positions.
                    if (Profile.ElectricContactUpperLimitSetPoints.Count - 1 >= j)
                    {
                        s = s + "," + Profile.ElectricContactUpperLimitSetPoints[j].BindingSetPoint.ToString();
                        double upperPoint;
                        if (!double.TryParse(Profile.ElectricContactUpperLimitSetPoints[j].BindingSetPoint.ToString(), out upperPoint))
                        {
                            ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), Profile.ElectricContactUpperLimitSetPoints[j].BindingSetPoint));
                            return;
                        }
                        Profile.ElectricContactUpperLimitSetPoints[j].SetPoint = upperPoint;
                    }
                }
            }

            // The confirmation is shown only after every main, contact and upper-limit value has
            // parsed. Yes closes with true, and any other answer closes with false.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETOALTERCALPOINT") + s) == System.Windows.MessageBoxResult.Yes)
            {
                RaiseCloseRequest(true);
            }
            else
            {
                RaiseCloseRequest(false);
            }
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        private void Cancel()
        {
            // Closes with false. SetPoint values already parsed by an earlier failed Save stay on
            // the profile.
            RaiseCloseRequest(false);
        }




      
    }
}
