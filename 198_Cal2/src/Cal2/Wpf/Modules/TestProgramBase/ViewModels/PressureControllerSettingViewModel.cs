/*
 * Backs the pressure controller settings dialog by loading settings for one UUT type from an INI
 * file and writing them back on save. The base constructor builds the file path and reads each
 * key. When a key does not parse, it falls back to a constant or to a GlobalParam value. The
 * step-controller constructor chains to it so the path exists before it reads one more key. Save
 * writes every value to the same section and then asks the view to close with true. Cancel closes
 * with false and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class PressureControllerSettingViewModel : ViewModel
    {
        /// <summary>
        /// Built once in the base constructor and reused by the step-controller constructor and by
        /// Save, so reads and writes always hit the same file.
        /// </summary>
        string path;
        /// <summary>
        /// Fallback seconds-or-units value used only when the INI key does not parse and the UUT
        /// type is not a pressure transmitter.
        /// </summary>
        private const int DEFAULT_DELAY_AFTER_STABLITY = 5;
        #region Private Fields

        private bool _IsStepControllerAndSwitch = false;
        private string _title;
        private int _DelayAfterStablity;
        private int _ExerciseDelayAfterStablity;
        /// <summary>
        /// These two flags start true, so a missing or empty INI value keeps them enabled.
        /// </summary>
        private bool _IsAddManualControlPressureDiff = true;
        private bool _IsAutoBackToPressureControlValuePanel = true;
        private List<string> _WorkModeList;
        private int _WorkModeSelectedIndex;
        private bool _Is836ControllerAndNotSwitch;
        private double _StepControllerMaxStepValue;
        private double _StepControllerMinStepValue;
        private double _StepControllerStepValue;
        #endregion

        #region Public Properties

        /// <summary>
        /// Unlike the other properties, Title bypasses SetPropertyValue and raises the change
        /// notification by name itself.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public int DelayAfterStablity
        {
            get { return _DelayAfterStablity; }
            set { SetPropertyValue(ref _DelayAfterStablity, value, () => DelayAfterStablity); }
        }

        public int ExerciseDelayAfterStablity
        {
            get { return _ExerciseDelayAfterStablity; }
            set
            {
                SetPropertyValue(ref _ExerciseDelayAfterStablity, value, () => ExerciseDelayAfterStablity);
            }
        }
       /// <summary>
        /// 工作模式列表
        /// </summary>
        public List<string> WorkModeList
        {
            get { return _WorkModeList; }
            set
            {
                SetPropertyValue(ref _WorkModeList, value, () => WorkModeList); ;
            }
        }
        /// <summary>
        /// 工作模式的选择索引
        /// </summary>
        public int WorkModeSelectedIndex
        {
            get { return _WorkModeSelectedIndex; }
            set
            {
                SetPropertyValue(ref _WorkModeSelectedIndex, value, () => WorkModeSelectedIndex); ;
            }
        }

        /// <summary>
        /// 是不是用切换阀切换开关标志，如果不是可以手动调节压力点(
        /// </summary>
        public bool Is836ControllerAndNotSwitch
        {
            get { return _Is836ControllerAndNotSwitch; }
            set
            {
                SetPropertyValue(ref _Is836ControllerAndNotSwitch, value, () => Is836ControllerAndNotSwitch);
            }
        }

        /// <summary>
        /// 是不是步进压力控制器并且能进行切换开关
        /// </summary>
        public bool IsStepControllerAndSwitch
        {
            get
            {
                return _IsStepControllerAndSwitch;
            }
            set
            {
                SetPropertyValue(ref _IsStepControllerAndSwitch, value, () => IsStepControllerAndSwitch);
            }
        }
        public double StepControllerMaxStepValue
        {
            get { return _StepControllerMaxStepValue; }
            set
            {
                SetPropertyValue(ref _StepControllerMaxStepValue, value, () => StepControllerMaxStepValue);
            }
        }

        public double StepControllerMinStepValue
        {
            get { return _StepControllerMinStepValue; }
            set
            {
                SetPropertyValue(ref _StepControllerMinStepValue, value, () => StepControllerMinStepValue);
            }
        }
        
        public double StepControllerStepValue
        {
            get { return _StepControllerStepValue; }
            set
            {
                SetPropertyValue(ref _StepControllerStepValue, value, () => StepControllerStepValue);
            }
        }


        /// <summary>
        /// 调压时是不是添加额外过压值（压力点与目标压力点差值）到单向阀一侧，默认添加
        /// </summary>
        public bool IsAddManualControlPressureDiff
        {
            get { return _IsAddManualControlPressureDiff; }
            set
            {
                SetPropertyValue(ref _IsAddManualControlPressureDiff, value, () => IsAddManualControlPressureDiff);
            }
        }

        public bool IsAutoBackToPressureControlValuePanel
        {
            get { return _IsAutoBackToPressureControlValuePanel; }
            set
            {
                SetPropertyValue(ref _IsAutoBackToPressureControlValuePanel, value, () => IsAutoBackToPressureControlValuePanel);
            }
        }
        #endregion

        #region Public Command

        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand PrinterCommand { get; private set; }
        #endregion


        [Import]
        IUIVisualizer _uiVisualizer=null;

        /// <summary>
        /// Title and the commands are set up before any file access. The INI reads follow, and the
        /// fallback rules apply to each key independently, so one bad key does not affect the
        /// others.
        /// </summary>
        public PressureControllerSettingViewModel(bool is836ControllerAndNotSwitch, UUTType uutType)
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PRESSURECONTROLLERSETTINGS_TITLE");
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            Is836ControllerAndNotSwitch = is836ControllerAndNotSwitch;
            // The path is plain string concatenation: the config directory, then the UUT type's
            // DefaultName, then the fixed suffix. The file name is therefore unique per UUT type
            // only as far as DefaultName is.
            path = Cal2FileSystem.Instance.CalibrationConfigPath + uutType.DefaultName + "CalibrationConfig.ini";
            var delayAfterStablity = INIFile.ReadINIValue(path, "PressureControllerSetting", "DelayAfterStablity");
            var exerciseDelayAfterStablity = INIFile.ReadINIValue(path, "PressureControllerSetting", "ExerciseDelayAfterStablity");
            var isAddManualControlPressureDiff = INIFile.ReadINIValue(path, "PressureControllerSetting", "IsAddManualControlPressureDiff");
            var isAutoBackToPressureControlValuePanel= INIFile.ReadINIValue(path, "PressureControllerSetting", "IsAutoBackToPressureControlValuePanel");
            var workModeSelectedIndex = INIFile.ReadINIValue(path, "PressureControllerSetting", "WorkModeSelectedIndex");
            int dayt;
            // For example, an empty or non-numeric value fails to parse. A P_TRANSMITTER type then
            // takes GlobalParam.Instance.DelayAfterStablity, and any other type gets 5.
            if(int.TryParse(delayAfterStablity, out dayt))
            {
                DelayAfterStablity = dayt;
            }
            else
            {
                if(uutType.UUTTypeID==UUTTypeConstant.P_TRANSMITTER)
                {
                    DelayAfterStablity = GlobalParam.Instance.DelayAfterStablity;
                }
                else
                {
                    DelayAfterStablity = DEFAULT_DELAY_AFTER_STABLITY;
                }
            }
            int edayt;
            // Unlike DelayAfterStablity, this fallback does not depend on UUT type: it always
            // comes from GlobalParam.
            if (int.TryParse(exerciseDelayAfterStablity, out edayt))
            {
                ExerciseDelayAfterStablity = edayt;
            }
            else
            {
                ExerciseDelayAfterStablity = GlobalParam.Instance.ExerciseDelayAfterStablity;
            }
            // Only an empty string leaves the default true. Any other value is compared with
            // bool.TrueString exactly, so "True" enables the option, while "true", "1" or "False"
            // all disable it.
            if (isAddManualControlPressureDiff!=string.Empty)
            {
                IsAddManualControlPressureDiff = isAddManualControlPressureDiff == bool.TrueString ? true : false;
            }
            if (isAutoBackToPressureControlValuePanel != string.Empty)
            {
                IsAutoBackToPressureControlValuePanel = isAutoBackToPressureControlValuePanel == bool.TrueString ? true : false;
            }
            int isSelectedIndex;
            // A parsed index is taken as is, with no check against the two-entry WorkModeList
            // built below.
            if (int.TryParse(workModeSelectedIndex, out isSelectedIndex))
            {
                WorkModeSelectedIndex = isSelectedIndex;
            }
            else
            {
                // With no stored index, a global WorkMode of 1 selects the second entry and any
                // other value selects the first.
                WorkModeSelectedIndex = GlobalParam.Instance.WorkMode == 1 ? 1 : 0;
            }
            // Entry order matters: index 0 is the FAST string and index 1 the other mode, matching
            // the indexes stored in the INI file.
            WorkModeList = new List<string> { LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_WORKMODE_FAST"),  LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_WORKMODE_HSTABLE") };
        }
        /// <summary>
        /// 设置面板构造函数，步进压力控制器并可进行切换开关
        /// </summary>
        /// <param name="is836ControllerAndNotSwitch"></param>
        /// <param name="uutType"></param>
        /// <param name="isStepControllerAndSwitch"></param>
        /// <param name="stepController"></param>
        public PressureControllerSettingViewModel(bool is836ControllerAndNotSwitch, UUTType uutType, bool isStepControllerAndSwitch, IStepPressureController stepController)
            : this(is836ControllerAndNotSwitch, uutType)
        {
            // This runs after the chained constructor, so path is already set and the other
            // settings are already loaded when the step value is read below.
            this.IsStepControllerAndSwitch = isStepControllerAndSwitch;
            // The limits are copied once from the controller. stepController is dereferenced
            // directly, so this constructor needs a non-null instance.
            StepControllerMaxStepValue = stepController.MaxStepValue;
            StepControllerMinStepValue = stepController.MinStepValue;
            var stepControllerStepValue = INIFile.ReadINIValue(path, "PressureControllerSetting", "StepControllerStepValue");
            double stepValueTemp;
            // A stored 0 counts as missing, the same as unparsable text. For example, "0" falls
            // back to GlobalParam.Instance.StepControllerStepValue, while "2.5" is used as is.
            if (double.TryParse(stepControllerStepValue, out stepValueTemp) && stepValueTemp != 0)
            {
                StepControllerStepValue = stepValueTemp;
            }
            else
            {
                StepControllerStepValue = GlobalParam.Instance.StepControllerStepValue;
            }
        }
        #region Methods

        /// <summary>
        /// The six keys are written one by one. If one write throws, the keys written before it
        /// stay saved, the exception goes to ExceptionHelper, and the dialog stays open because the
        /// close request is never reached.
        /// </summary>
        private void Save()
        {
            try
            {
                INIFile.WriteINIValue(path, "PressureControllerSetting", "DelayAfterStablity", DelayAfterStablity.ToString());
                INIFile.WriteINIValue(path, "PressureControllerSetting", "ExerciseDelayAfterStablity", ExerciseDelayAfterStablity.ToString());
                INIFile.WriteINIValue(path, "PressureControllerSetting", "IsAddManualControlPressureDiff", IsAddManualControlPressureDiff.ToString());
                INIFile.WriteINIValue(path, "PressureControllerSetting", "IsAutoBackToPressureControlValuePanel", IsAutoBackToPressureControlValuePanel.ToString());
                INIFile.WriteINIValue(path, "PressureControllerSetting", "WorkModeSelectedIndex", WorkModeSelectedIndex.ToString());
                // Written in every case, including after the first constructor, where the step
                // value was never loaded and keeps its field default.
                INIFile.WriteINIValue(path, "PressureControllerSetting", "StepControllerStepValue", StepControllerStepValue.ToString());
                // true tells the view that the settings were accepted. Cancel sends false for the
                // same close request.
                RaiseCloseRequest(true);
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }

        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion

    }
}
