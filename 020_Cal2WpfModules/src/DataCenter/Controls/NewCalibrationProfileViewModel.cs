/*
 * Backs the dialog that edits a calibration profile's set points for one device configuration. The
 * constructor fixes the division method (Symmetric for JJG or when there is no configuration). It
 * generates points through AutoDivideSetPoints when the profile has none, and sets the limits the
 * view binds to: Minimum, CycleMinimum/CycleMaximum, IsShowTapped and IsJJGSwitch. These come from
 * the standard type, the UUT type and whether the range is a switch. Changing the point count or
 * the mode generates the points again. Save parses every point's text into SetPoint and asks for
 * confirmation before it closes.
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
    public class NewCalibrationProfileViewModel : ViewModel
    {
        private CalibrationProfileBase _Profile;

        public CalibrationProfileBase Profile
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

        private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

        public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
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
        /// <summary>
        /// Can be null. The constructor treats null like a JJG configuration, and
        /// AutoDivideSetPoints receives it as given.
        /// </summary>
        private UUTConfiguration Configuration { get; set; }

        private int _Minimum;
        public int Minimum
        {
            get { return _Minimum; }
            set { SetPropertyValue("Minimum", ref _Minimum, value); }
        }

        /// <summary>
        /// CycleMinimum and CycleMaximum start at 1 and 3. Only sensor UUT types raise the lower
        /// bound, to 2.
        /// </summary>
        private int _CycleMinimum=1;
        public int CycleMinimum
        {
            get { return _CycleMinimum; }
            set { SetPropertyValue("CycleMinimum", ref _CycleMinimum, value); }
        }


        private int _CycleMaximum =3;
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

        private bool _IsJJGSwitch;
        /// <summary>
        /// 开关量是否使用JJG
        /// </summary>
        public bool IsJJGSwitch
        {
            get { return _IsJJGSwitch; }
            set { SetPropertyValue("IsJJGSwitch", ref _IsJJGSwitch, value); }
        }


        /// <summary>
        /// Plain property with no change notification. It is set once, near the end of the
        /// constructor.
        /// </summary>
        public bool IsSwitch { get; set; }


        private bool _IsShowTapped;
        /// <summary>
        /// 是否显示点击框
        /// </summary>
        public bool IsShowTapped
        {
            get { return _IsShowTapped; }
            set { SetPropertyValue("IsShowTapped", ref _IsShowTapped, value); }
        }
        
        public IDelegateCommand SetPointNumberChangedCommand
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

        public NewCalibrationProfileViewModel(CalibrationProfileBase profile,bool isCompoundRange, UUTConfiguration config)
            : this(profile, isCompoundRange, false, config)
        { 
            
        }

        /// <summary>
        /// Filled by MEF composition. Nothing in this class calls it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public NewCalibrationProfileViewModel(CalibrationProfileBase profile, bool isCompoundRange,bool isSwitch, UUTConfiguration config)
        {
            SetPointNumberChangedCommand = new DelegateCommand(OnSetPointNumberChanged);
            SelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSetPointChanged);
            SetPointModeSelectionChangedCommand = new DelegateCommand(OnSetPointModeChanged);
            OKCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetData());
            Configuration = config;
            // The method must be forced to Symmetric before Profile is assigned and points are
            // generated, so that JJG or configuration-less profiles are always divided
            // symmetrically and the method picker is hidden.
            if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
            {
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                this.IsShowDivisionMethodList = false;
            }
            else
                this.IsShowDivisionMethodList = true;

            Profile = profile;
            // Points that already exist are kept as they are. Only a null or empty list is
            // generated, using the division method chosen above.
            if (Profile.Points == null || Profile.Points.Count <= 0)
                OnSetPointModeChanged();
            IsNegRangeAndPosRangeExist = isCompoundRange;
            // The default minimum point count is 1 for a switch range and 2 otherwise. The UUT
            // type checks below can override it.
            if (isSwitch)
                this.Minimum = 1;
            else
                this.Minimum = 2;

            //判断是否显示ISO和EURAMET的快速校准按键
            if (Configuration != null && config.StandardType != IndustryStandardType.JJG)
            {
                // The negated and-chain is true when the UUT type is one of the three dial
                // pressure gauge types. The locomotive gauge is added by the second test. The
                // tapped option shows only for those four types under a configuration that is not
                // JJG. In every other case it stays false.
                if (!(config.UUTTypeID != UUTTypeConstant.P_DIAL_PRESSURE_GAUGE && config.UUTTypeID != UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE && config.UUTTypeID != UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE) || config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                    IsShowTapped = true;
                else
                    IsShowTapped = false;
            }
            this.IsSwitch = isSwitch;


            // IsJJGSwitch becomes true only for a switch range under ISO17025. JJG and every other
            // standard give false.
            if (Configuration != null && config.StandardType == IndustryStandardType.ISO17025 && isSwitch)
            {
                this.IsJJGSwitch = true;
            }
            else
            {
                this.IsJJGSwitch = false;
            }

            if (Configuration != null)
            {

                // This checks CurrentUUTType.UUTTypeID, while the checks below use
                // config.UUTTypeID directly.
                if (Configuration.CurrentUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
                {
                    this.CycleMinimum = 2;
                }
                // These overrides take effect whatever isSwitch chose. For example, a locomotive
                // gauge gets Minimum 5 even for a switch range, and a pressure regulator gets 3.
                if (config.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                {
                    this.Minimum = 5;
                }
                if (config.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                {
                    this.Minimum = 3;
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
            // Regenerates the whole point list from the profile's current settings, replacing any
            // values the user typed.
            if (Profile != null)
            {
                Profile.Points = Profile.AutoDivideSetPoints(Configuration);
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
            // No null check here, unlike OnSetPointNumberChanged. The constructor calls this only
            // after Profile has been set.
            Profile.Points = Profile.AutoDivideSetPoints(Configuration);
        }

        /// <summary>
        /// 保存事件
        /// </summary>
        private void Save()
        {
            string s;

            // 检查每一个点必须为浮点数
            foreach (CalibrationPointInfo cp in Profile.Points)
            {
                double sp = double.NaN;

                // Each point's text must parse as a double. At the first failure an error naming
                // that text is shown, and Save returns with the dialog still open. Points before
                // it have already had SetPoint updated.
                if (!double.TryParse(cp.BindingSetPoint, out sp))
                {
                    ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), cp.BindingSetPoint));                    
                    return;
                }

                cp.SetPoint = sp;
            }

            s = string.Empty;

            // Joins the point texts with commas, for example "0,10,20", to show in the
            // confirmation question.
            for (int i = 0; i < Profile.Points.Count; i++)
            {
                if (i == 0)
                    s = Profile.Points[i].BindingSetPoint.ToString();
                else
                    s = s + "," + Profile.Points[i].BindingSetPoint.ToString();
            }

            // Yes closes with true. Any other answer still closes the dialog, with false, as
            // Cancel does.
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
            RaiseCloseRequest(false);
        }
    }
}
