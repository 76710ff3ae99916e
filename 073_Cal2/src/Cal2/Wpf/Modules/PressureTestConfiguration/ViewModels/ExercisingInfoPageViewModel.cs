/*
 * Backs the exercising page of a test configuration. It holds display state for exercise set
 * points, the reference reading, the reference device's name, number and unit, and a cycle count.
 * Three flags choose which panel is shown: the auto-control parameter panel
 * (IsConfigAutoControlUI), the exercise panel with communication (IsExerciseUI) and the manual
 * exercise panel (IsManualExerciseUI). The configuration constructor resets them so only the
 * parameter panel shows. StartExercise then moves to the exercise panel, while SkipExercise moves
 * to the manual panel and turns auto control off.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;


namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    [ExportViewModel("Cal2_TestConfig_ExercisingInfoPage")]
    public class ExercisingInfoPageViewModel : TestConfigurationInfoPageBaseViewModel
    {
        public ExercisingInfoPageViewModel()
        {
        }

        public ExercisingInfoPageViewModel(TestProgramConfiguration config)
            : base(config)
        {
            // This overrides the field initializers, which start all three panel flags at true.
            this.InitializeCurrentPageData();
            this.StartExerciseCommand = new DelegateCommand(StartExercise);
            this.SkipExerciseCommand = new DelegateCommand(SkipExercise);
        }

        #region 命令
        public IDelegateCommand StartExerciseCommand { get; private set; }
        public IDelegateCommand SkipExerciseCommand { get; private set; }

        private bool _IsRunning = false;
        /// <summary>
        /// The parameterless constructor skips InitializeCurrentPageData, so with it all three
        /// panel flags stay true.
        /// </summary>
        private bool _IsConfigAutoControlUI = true;
        private bool _IsExerciseUI = true;
        private bool _IsManualExerciseUI = true;
        private bool _AutoControl = false;
        private bool _CanAutoControl = false;
        /// <summary>
        /// Cycles starts at 1, and the setter accepts any int value.
        /// </summary>
        private int _Cycles = 1;
        private Thread exerciseThread;


        /// <summary>
        /// 开始执行预热
        /// </summary>
        public void StartExercise()
        {
            // IsManualExerciseUI and both auto-control flags are left as they were.
            this.IsExerciseUI = true;
            this.IsConfigAutoControlUI = false;
        }

        /// <summary>
        /// 跳过预热
        /// </summary>
        public void SkipExercise()
        {
            this.IsManualExerciseUI = true;
            this.IsConfigAutoControlUI = false;//选项QT50参数控制
            this.IsExerciseUI = false;
            // In this chained assignment, CanAutoControl is set to false first and AutoControl
            // then gets the same value.
            this.AutoControl = this.CanAutoControl = false;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 获取或设置设定值集合
        /// </summary>
        /// <value>设定值集合</value>
        private List<ExerciseTargetPoint> _SetPoints;
        public List<ExerciseTargetPoint> SetPoints
        {
            get { return _SetPoints; }
            set { SetPropertyValue(ref _SetPoints, value, () => SetPoints); }
        }

        /// <summary>
        /// 获取或设置当前设定值
        /// </summary>
        /// <value>当前设定值</value>
        private ExerciseTargetPoint _SelectedSetPoint;
        public ExerciseTargetPoint SelectedSetPoint
        {
            get { return _SelectedSetPoint; }
            set { SetPropertyValue(ref _SelectedSetPoint, value, () => SelectedSetPoint); }
        }

        /// <summary>
        /// 获取或设置标准装置值
        /// </summary>
        /// <value>标准装置值</value>
        private double _RealPressure;
        public double RealPressure
        {
            get { return _RealPressure; }
            set { SetPropertyValue(ref _RealPressure, value, () => RealPressure); }
        }

        /// <summary>
        /// 获取或设置参考装置单位
        /// </summary>
        /// <value>参考装置单位.</value>
        private string _ReferenceUnit;
        public string ReferenceUnit
        {
            get { return _ReferenceUnit; }
            set { SetPropertyValue(ref _ReferenceUnit, value, () => ReferenceUnit); }
        }

        /// <summary>
        /// 获取或设置参考装置名称
        /// </summary>
        /// <value>参考装置名称</value>
        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        /// <summary>
        /// 获取或设置参考装置编号
        /// </summary>
        /// <value>参考装置编号</value>
        private string _DeviceSN;
        public string DeviceSN
        {
            get { return _DeviceSN; }
            set { SetPropertyValue(ref _DeviceSN, value, () => DeviceSN); }
        }

        /// <summary>
        /// 加载QT50参数界面
        /// </summary>
        public bool IsConfigAutoControlUI
        {
            get { return _IsConfigAutoControlUI; }
            set { SetPropertyValue(ref _IsConfigAutoControlUI, value, () => IsConfigAutoControlUI); }
        }

        /// <summary>
        /// 加载预热界面（支持数据端通讯的预热界面）
        /// </summary>
        public bool IsExerciseUI
        {
            get { return _IsExerciseUI; }
            set { SetPropertyValue(ref _IsExerciseUI, value, () => IsExerciseUI); }
        }

        /// <summary>
        /// 加载预热界面（数据端手动方式预热【无数据端通讯】）
        /// </summary>
        public bool IsManualExerciseUI
        {
            get { return _IsManualExerciseUI; }

            set { SetPropertyValue(ref _IsManualExerciseUI, value, () => IsManualExerciseUI); }
        }

        /// <summary>
        /// 获取或设置是否启用自动循环按钮
        /// </summary>
        public bool AutoControl
        {
            get { return _AutoControl; }
            set 
            { 
                SetPropertyValue(ref _AutoControl, value, () => AutoControl);

            }
            
        }

        /// <summary>
        /// 获取或设置是否自动预热开启
        /// </summary>
        public bool CanAutoControl
        {
            get { return _CanAutoControl; }
            set { SetPropertyValue(ref _CanAutoControl, value, () => CanAutoControl); }
        }

        /// <summary>
        /// 获取或设置预热次数
        /// </summary>
        public int Cycles
        {
            get { return _Cycles; }
            set { SetPropertyValue(ref _Cycles, value, () => Cycles); }
        }

        /// <summary>
        /// 获取类的名称
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EXERCISE");
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// This page has nothing to check, so it always reports valid.
        /// </summary>
        internal override bool IsValid()
        {
            return true;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化数据
        /// </summary>
        internal override void InitializeCurrentPageData()
        {
            // Puts the page in its starting state: parameter panel on, both exercise panels off,
            // and both auto-control flags false.
            this.IsManualExerciseUI = false;
            this.IsConfigAutoControlUI = true;//加载QT50参数配置界面
            this.IsExerciseUI = false;
            this.AutoControl = this.CanAutoControl = false;
        }

        public void ExerciseProcess()
        {
        }
        #endregion

    }
}
