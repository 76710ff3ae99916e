/*
 * Loads the calibration profile settings into this view model and writes them back. The sources
 * are a local dictionary table, global parameters, the test configuration and INI files.
 * InitCalProfile must run first, because it builds BusinessTypeList and
 * CustomizedBusinessConfigurationList, which the business-type logic and the custom-configuration
 * load and save loops use. The dialog methods pass current property values into a separate dialog
 * view model and copy them back only when the dialog returns true. SaveCalProfile then persists
 * the values to the INI keys InitCalProfile reads. The recognizer dialogs record their results in
 * fields so that SaveINTELRConfig can commit them later.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.PressureTestConfiguration.Controls;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels {
  #region PressureStationModeConfigBaseViewModel

  public partial class PressureStationModeConfigBaseViewModel : ViewModel {
    #region 方法
    /// <summary>
    /// Rebuilds the option lists and reloads every setting on each call. A key that is missing or
    /// unparsable leaves its property unchanged, except for the environment alarm limits, which
    /// fall back to fixed defaults when their value is empty.
    /// </summary>
    protected virtual void InitCalProfile() {
      //获取介质
      //根据校准/检定，获取业务类型
      WorkMediumList = WorkMediumHelper.GetAllGaugeData();
      // The list is assigned before the selection logic further down, which checks BusinessType
      // against it and falls back to its first entry.
      this.BusinessTypeList = BusinessType.GetAllTypes();
      // Creates one entry per business type, in list order, with default values. Any tapping or
      // skip settings already loaded are discarded here, so InitCustomBusinessConfigurations must
      // be called after this method.
      this.CustomizedBusinessConfigurationList = new ObservableCollection<CustomizedBusinessConfiguration>(BusinessTypeList.Select(p => new CustomizedBusinessConfiguration {
        BusinessType = p
      }));
      //从本地数据库读取地点
      //此功能是通过界面上维护地点后，存入本地数据库中，软件配置工具 不提供写入 本地数据库地点，保持软件不会出现界面上软件配置工具中的地点与界面上维护的地点不一致的问题
      string key = DictionaryCategory.CalPlace.TypeName;
      // The stored dictionary values take priority. The global multi-line string is used only when
      // this read yields null or an empty list.
      CalPlaceList = SystemDictionaryDAO.GetSystemDictionaryValues(key, null);
      // For example, "A\r\n B\nA" becomes "A\n B\nA" once the carriage returns are removed. It
      // splits into "A", " B" and "A", and trimming and Distinct leave "A" and "B". A blank line
      // survives as a single empty entry.
      if ((CalPlaceList == null || CalPlaceList.Count <= 0) && !string.IsNullOrEmpty(GlobalParam.Instance.CalPlaceListString)) {
        ObservableCollection<string> calplaces = new ObservableCollection<string>(GlobalParam.Instance.CalPlaceListString.Replace("\r", "").Split('\n'));
        if (calplaces != null && calplaces.Count > 0) {
          // The cleaned list is stored in the dictionary table, so later loads take the branch
          // above and never parse the global string again.
          this.CalPlaceList = new ObservableCollection<string>(calplaces.Select(t => t.Trim()).Distinct().ToList());
          //批量添加存库
          SystemDictionaryDAO.BatchAdd(CalPlaceList.ToList(), DictionaryCategory.CalPlace.TypeName, null);
        }
      }

      // The global display setting is copied once here; later changes to it do not reach this
      // property until the next load.
      IsShowCalPlace = GlobalParam.Instance.ProfileParameterDisplay.IsShowCalPlace;

      //根据不同行业设置配置
      if (TestConfiguration.Configuration.StandardType == IndustryStandardType.JJG) {
        // Under the JJG standard the selector is shown only when there is more than one business
        // type to choose from. If the list is null, the lifted comparison is false and the
        // selector is collapsed.
        this.BizTypeVisibility = this.BusinessTypeList?.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
      } else {
        this.BizTypeVisibility = Visibility.Collapsed;
      }

      // Most sections come from this file. CalPlace and IsEnviromentUsingRange come from
      // CalibrationConfig.ini under the calibration config path, and SaveCalProfile writes them to
      // the same two places.
      string absFile = CalibrationConfigFilePath;

      //校准过程参数
      string val = String.Empty;
      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "Exercise");
      // Only the exact text "1" gives true. Any other non-empty text, such as "true" or "yes",
      // gives false, and an empty value keeps the current setting.
      if (!string.IsNullOrEmpty(val)) EnableExercise = val == "1" ? true : false;

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "ExerciseCount");
      if (!string.IsNullOrEmpty(val)) {
        int v = 0;
        // A non-numeric value such as "abc" fails TryParse and leaves ExerciseCount at its
        // previous value.
        if (Int32.TryParse(val, out v)) ExerciseCount = v;
      }

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "OverPressure");
      if (!string.IsNullOrEmpty(val)) IsOverPressure = val == "1" ? true : false;

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "OverPressure2");
      if (!string.IsNullOrEmpty(val)) IsOverPressure2 = val == "1" ? true : false;


      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "IsSwitchMeasureMode");
      if (!string.IsNullOrEmpty(val)) IsSwitchMeasureMode = val == "1" ? true : false;

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "OverDuration");
      if (!string.IsNullOrEmpty(val)) {
        double d1 = double.NaN;
        // The property is assigned only when conversion succeeds, so the NaN start value never
        // reaches OverDuration. The same pattern repeats for every double below.
        if (DataConverter.ICStringToDouble(val, out d1)) OverDuration = d1;
      }

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "OverDuration2");
      if (!string.IsNullOrEmpty(val)) {
        double d2 = double.NaN;
        if (DataConverter.ICStringToDouble(val, out d2)) OverDuration2 = d2;
      }

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "OverPercent");
      if (!string.IsNullOrEmpty(val)) {
        double p1 = double.NaN;
        if (DataConverter.ICStringToDouble(val, out p1)) OverPercent = p1;
      }

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "OverPercent2");
      if (!string.IsNullOrEmpty(val)) {
        double p2 = double.NaN;
        if (DataConverter.ICStringToDouble(val, out p2)) OverPercent2 = p2;
      }

      val = INIFile.ReadINIValue(absFile, "CalibritionProcessParam", "IsDefaultDescEqualAsc");
      if (!string.IsNullOrEmpty(val)) IsDefaultDescEqualAsc = val == "1" ? true : false;

      //高程修正
      val = INIFile.ReadINIValue(absFile, "AltitudeCorrection", "IsEnableAltitudeCorrection");
      if (!string.IsNullOrEmpty(val)) IsEnableAltitudeCorrection = val == "1" ? true : false;

      val = INIFile.ReadINIValue(absFile, "AltitudeCorrection", "IsGasMediume");
      if (!string.IsNullOrEmpty(val)) IsGasMediume = val == "1" ? true : false;

      val = INIFile.ReadINIValue(absFile, "AltitudeCorrection", "DeltaH");
      if (!string.IsNullOrEmpty(val)) {
        double dH = double.NaN;
        if (DataConverter.ICStringToDouble(val, out dH)) DeltaH = dH;
      }
      val = INIFile.ReadINIValue(absFile, "AltitudeCorrection", "GravityAcceleration");
      if (!string.IsNullOrEmpty(val)) {
        double g = double.NaN;
        if (DataConverter.ICStringToDouble(val, out g)) GravityAcceleration = g;
      }
      val = INIFile.ReadINIValue(absFile, "AltitudeCorrection", "MediumDensity");
      if (!string.IsNullOrEmpty(val)) {
        double md = double.NaN;
        if (DataConverter.ICStringToDouble(val, out md)) MediumDensity = md;
      }
      val = INIFile.ReadINIValue(absFile, "AltitudeCorrection", "RelativeMolecularMass");
      if (!string.IsNullOrEmpty(val)) {
        int rm = 0;
        // Parsed as an integer, so a decimal value such as "28.9" fails and RelativeMolecularMass
        // keeps its current value.
        if (int.TryParse(val, out rm)) RelativeMolecularMass = rm;
      }

      //检定类型
      val = INIFile.ReadINIValue(absFile, "BusinessType", "Type");
      int id = 0;
      // The business type is chosen in this order: a non-zero Type in the INI file, then the
      // configuration's BusinessTypeID, then Verification. For example, Type=0 or Type=abc falls
      // through to the configuration value.
      if (!string.IsNullOrEmpty(val) && Int32.TryParse(val, out id) && id != 0)
        this.BusinessType = BusinessType.Parse(id);
      else {
        if (TestConfiguration.Configuration != null && TestConfiguration.Configuration.BusinessTypeID.HasValue) this.BusinessType = BusinessType.Parse(TestConfiguration.Configuration.BusinessTypeID.Value);
        else this.BusinessType = BusinessType.Verification;
      }
      // A selection that is not in the list is replaced by the first list entry, or by null if the
      // list is empty. A null list makes the comparison null rather than false, so the current
      // choice is kept.
      if (this.BusinessTypeList?.Contains(BusinessType) == false) {
        this.BusinessType = BusinessTypeList.FirstOrDefault();
      }

      //校准地点-检定地点
      if (string.IsNullOrEmpty(this.TestConfiguration.WorkMedium)) WorkMedium = WorkMediumList.FirstOrDefault();
      else WorkMedium = this.TestConfiguration.WorkMedium;

      // WorkMedium comes from the test configuration when it is set, otherwise from the first
      // available medium. CalPlace falls back to the login user's default laboratory only when the
      // read returns null; an empty string is kept as it is.
      CalPlace = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "CalPlace");
      if (this.CalPlace == null) {
        CalibrationLabInfo labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
        if(labInfo != null)
          this.CalPlace = labInfo.CalPlace;
      }
      // An empty value gives false. Any other value except "0" gives true, so "2" counts as
      // enabled.
      string str = INIFile.ReadINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange");
      if (string.IsNullOrEmpty(str)) this.IsEnviromentUsingRange = false;
      else this.IsEnviromentUsingRange = (str != "0");

      //标气超差提示   
      //是否启用
      val = INIFile.ReadINIValue(absFile, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm");
      // Same "1"-only rule as the process flags. An empty value leaves the alarm switch unchanged.
      if (!string.IsNullOrEmpty(val)) IsEnableEnvironmentInfoOverRangeAlarm = (val == "1" ? true : false);

      //大气压
      val = INIFile.ReadINIValue(absFile, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower");
      // Each alarm limit has two fallbacks. An empty value sets the fixed default shown in the
      // else branch, while a non-empty unparsable value keeps the current limit. For example, ""
      // gives 50.0 and "abc" keeps whatever was there.
      if (!string.IsNullOrEmpty(val)) {
        double l = double.NaN;
        if (DataConverter.ICStringToDouble(val, out l)) AtmosphereAlarmLower = l;
      } else {
        AtmosphereAlarmLower = 50.0; ;
      }
      val = INIFile.ReadINIValue(absFile, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper");
      if (!string.IsNullOrEmpty(val)) {
        double u = double.NaN;
        if (DataConverter.ICStringToDouble(val, out u)) AtmosphereAlarmUpper = u;
      } else {
        AtmosphereAlarmUpper = 110.0; ;
      }

      //湿度
      val = INIFile.ReadINIValue(absFile, "EnvironmentOverRangeAlarm", "HumidityAlarmLower");
      if (!string.IsNullOrEmpty(val)) {
        double hal = double.NaN;
        if (DataConverter.ICStringToDouble(val, out hal)) HumidityAlarmLower = hal;
      } else {
        HumidityAlarmLower = 0.0; ;
      }
      val = INIFile.ReadINIValue(absFile, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper");
      if (!string.IsNullOrEmpty(val)) {
        double hau = double.NaN;
        if (DataConverter.ICStringToDouble(val, out hau)) HumidityAlarmUpper = hau;
      } else {
        HumidityAlarmUpper = 85.0; ;
      }

      //温度
      val = INIFile.ReadINIValue(absFile, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower");
      if (!string.IsNullOrEmpty(val)) {
        double tal = double.NaN;
        if (DataConverter.ICStringToDouble(val, out tal)) TemperatureAlarmLower = tal;
      } else {
        TemperatureAlarmLower = 19.0; ;
      }
      val = INIFile.ReadINIValue(absFile, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper");
      if (!string.IsNullOrEmpty(val)) {
        double tau = double.NaN;
        if (DataConverter.ICStringToDouble(val, out tau)) TemperatureAlarmUpper = tau;
      } else {
        TemperatureAlarmUpper = 21.0;
      }

    }

    /// <summary>
    /// Opens the altitude correction dialog on a copy of the current values. The six properties are
    /// copied back only on an explicit true result, so closing or cancelling leaves them untouched.
    /// </summary>
    public virtual void NewAltitudeDifferenceCorrection() {
      AltitudeDifferenceCorrectionViewModel model = new AltitudeDifferenceCorrectionViewModel(
        IsEnableAltitudeCorrection, DeltaH, GravityAcceleration, MediumDensity, RelativeMolecularMass, IsGasMediume, true);
      // Unlike the alarm and stability dialogs, this call also passes MyViewWindow.
      bool? isOK = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", model, MyViewWindow);
      if (isOK != null && isOK.Value) {
        IsEnableAltitudeCorrection = model.IsEnableAltitudeCorrection;
        DeltaH = model.DeltaH;
        GravityAcceleration = model.GravityAcceleration;
        RelativeMolecularMass = model.RelativeMolecularMass;
        IsGasMediume = model.IsGasMediume;
        MediumDensity = model.MediumDensity;
      }
    }

    /// <summary>
    /// Same copy-in, copy-back-on-true pattern as the altitude dialog, covering the alarm switch
    /// and the three pairs of lower and upper limits that InitCalProfile loads and SaveCalProfile
    /// writes.
    /// </summary>
    public virtual void EnvironmentDeviceAlarmSetting() {
      EnvironmentDeviceAlarmSettingViewModel vm = new EnvironmentDeviceAlarmSettingViewModel(
        IsEnableEnvironmentInfoOverRangeAlarm, AtmosphereAlarmLower, AtmosphereAlarmUpper,
        HumidityAlarmLower, HumidityAlarmUpper, TemperatureAlarmLower, TemperatureAlarmUpper);

      bool? isOK = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_EnvironmentDeviceAlarmSettingView", vm);

      if (isOK != null && isOK.Value) {
        IsEnableEnvironmentInfoOverRangeAlarm = vm.IsEnableEnvironmentInfoOverRangeAlarm;
        AtmosphereAlarmLower = vm.AtmosphereAlarmLower;
        AtmosphereAlarmUpper = vm.AtmosphereAlarmUpper;
        HumidityAlarmLower = vm.HumidityAlarmLower;
        HumidityAlarmUpper = vm.HumidityAlarmUpper;
        TemperatureAlarmLower = vm.TemperatureAlarmLower;
        TemperatureAlarmUpper = vm.TemperatureAlarmUpper;
      }
    }


    /// <summary>
    /// 配置参考稳定判断判据
    /// </summary>
    private void ReferenceStableConfig() {
      // Edits the stability criteria that SaveCalProfile writes to the JudgeStable section. The
      // properties change only when the dialog returns true.
      StableConditionConfigViewModel vm = new StableConditionConfigViewModel(
        StabilityParameter, AllowDeviationParameter, IsEnableNegativeAllowDeviationParameter, NegativeAllowDeviationParameter, LimitDataSize, LimitCollectionTime);
      bool? result = _uiVisualizer.ShowDialog("Cal2UIPressureProfileStableConditionConfigView", vm);
      if (result != null && result == true) {
        StabilityParameter = vm.StabilityParameter;
        AllowDeviationParameter = vm.AllowDeviationParameter;
        LimitDataSize = vm.LimitDataSize;
        LimitCollectionTime = vm.LimitCollectionTime;
        IsEnableNegativeAllowDeviationParameter = vm.IsEnableNegativeAllowDeviationParameter;
        NegativeAllowDeviationParameter = vm.NegativeAllowDeviationParameter;
      }
    }

    /// <summary>
    /// Any parameter that is not a BusinessType, including null, is ignored and leaves the
    /// selection as it was.
    /// </summary>
    private void OnBusinessTypeChecked(object param) {
      if (param is BusinessType) {
        BusinessType type = (BusinessType)param;
        BusinessType = type;
      }
    }

    protected bool IsIntelligentReaderExist() {
      ConfigurableDevice device = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(IInstrumentRecognizer));
      // Short-circuit evaluation means CreateCommInstance runs only when a recognizer device is
      // configured. The method returns true only when that call succeeds and the resulting
      // instance implements IIntelligentReader. CreateCommInstance is invoked again on every call.
      return device != null && device.CreateCommInstance() && device.CommInstance is IIntelligentReader;
    }

    /// <summary>
    /// 初始化自定义业务配置
    /// </summary>
    /// <param name="iniFileFullPath">配置文件路径</param>
    /// <param name="isTapping">听诊开关；目前只有启标检可以设置该参数，其余为false</param>
    protected void InitCustomBusinessConfigurations(string iniFileFullPath, bool isTapping) {
      // Only Verification, Calibration and Test map to a section. Any other business type keeps
      // its defaults from InitCalProfile. The section names, including the spelling
      // VerificationCustomConfg, must stay identical to those in SaveCustomBusinessConfigurations,
      // or saved values will not reload.
      foreach (CustomizedBusinessConfiguration config in CustomizedBusinessConfigurationList) {
        string section = string.Empty;
        if (config.BusinessType == BusinessType.Verification) {
          section = "VerificationCustomConfg";
        } else if (config.BusinessType == BusinessType.Calibration) {
          section = "CalibrationCustomConfig";
        } else if (config.BusinessType == BusinessType.Test) {
          section = "TestCustomConfig";
        }

        if (!string.IsNullOrEmpty(section)) {
          // All business types share the BusinessType section of the given file; only the key
          // differs.
          string sec = INIFile.ReadINIValue(iniFileFullPath, "BusinessType", section);
          #region 局部方法
          // The local function copies the captured isTapping for each entry, so clearing it for one
          // business type does not affect later entries in the loop. Only a "0" in the first character
          // of the tapping code clears it; a code of exactly two characters is ignored and
          // keeps the caller's value.
          void setConfigValue(string configListStr, CustomizedBusinessConfiguration customConfig) {
            bool tapping = isTapping;
            if (!string.IsNullOrEmpty(configListStr)) {
              //STB0;POST2 → 听诊开关状态；跳过程度状态
              string[] vals = configListStr.Split(';');
              //听诊开关状态配置
              string tappingConfigStr = vals.FirstOrDefault();
              // For example, a saved value of "0;1" has a first field "0" of length 1, so tapping
              // becomes false, and a second field "1", so IsSkipStepDownTest becomes true.
              if (!string.IsNullOrEmpty(tappingConfigStr)) {
                //三位状态码：开关;测量;在位;
                //tappingConfigStr 长度<3 时，三位状态码不齐全；
                if (tappingConfigStr.Length >= 3 || tappingConfigStr.Length == 1) {
                  //听诊开关位配置状态
                  string tappingSwitchStr = tappingConfigStr.Substring(0, 1);
                  if (tappingSwitchStr == "0") tapping = false;
                }
              }
              //跳济程度状态配置
              string jumpLevelConfigStr = vals.Skip(1).FirstOrDefault();
              // The skip flag is only ever set to true here. Any other value, or a missing second
              // field, leaves it as InitCalProfile created it.
              if (!string.IsNullOrEmpty(jumpLevelConfigStr) && jumpLevelConfigStr == "1") customConfig.IsSkipStepDownTest = true;
              //更新听诊开关
              customConfig.IsTapping = tapping;
            }
          }
          #endregion
          // When the key is empty, the local function returns before doing anything, so IsTapping
          // keeps its existing value instead of receiving isTapping.
          setConfigValue(sec, config);
        }
      }
    }

    /// <summary>
    /// 保存自定义业务配置
    /// </summary>
    /// <param name="iniFileFullPath">配置文件路径</param>
    protected void SaveCustomBusinessConfigurations(string iniFileFullPath) {
      foreach (CustomizedBusinessConfiguration config in CustomizedBusinessConfigurationList) {
        // The saved format is "tapping;skip", for example "1;0". InitCustomBusinessConfigurations
        // reads the first character of a first field that is one or at least three characters long.
        // A saved "0" therefore clears IsTapping on reload.
        string value = (config.IsTapping ? "1" : "0") + ";" + (config.IsSkipStepDownTest ? "1" : "0");
        // Entries whose business type has no section are neither written nor read back.
        string section = string.Empty;
        if (config.BusinessType == BusinessType.Verification) {
          section = "VerificationCustomConfg";
        } else if (config.BusinessType == BusinessType.Calibration) {
          section = "CalibrationCustomConfig";
        } else if (config.BusinessType == BusinessType.Test) {
          section = "TestCustomConfig";
        }

        if (!string.IsNullOrEmpty(section)) {
          INIFile.WriteINIValue(iniFileFullPath, "BusinessType", section, value);
        }
      }
    }

    /// <summary>
    /// Writes every loaded setting and returns true only if no exception occurs. Any exception is
    /// reported through ExceptionHelper and the method returns false. Values already written before
    /// the failure stay in the files.
    /// </summary>
    protected virtual bool SaveCalProfile() {
      try {
        //-------环境信息-------
        //地点
        INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "CalPlace", CalPlace);
        // Unlike the load, CalPlace is written even when it came from the laboratory fallback, so
        // later loads read it from the file and skip the laboratory lookup.
        INIFile.WriteINIValue(Cal2FileSystem.Instance.CalibrationConfigPath + "CalibrationConfig.ini", "Environment", "IsEnviromentUsingRange", IsEnviromentUsingRange ? "1" : "0");
        string absFile = CalibrationConfigFilePath;
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "OverPressure", IsOverPressure ? "1" : "0");
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "OverPressure2", IsOverPressure2 ? "1" : "0");
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "IsSwitchMeasureMode", IsSwitchMeasureMode ? "1" : "0");
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "OverDuration", OverDuration.ToString());
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "OverDuration2", OverDuration2.ToString());
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "OverPercent", OverPercent.ToString());
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "OverPercent2", OverPercent2.ToString());
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "Exercise", EnableExercise ? "1" : "0");
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "ExerciseCount", ExerciseCount.ToString());
        INIFile.WriteINIValue(absFile, "CalibritionProcessParam", "IsDefaultDescEqualAsc", IsDefaultDescEqualAsc ? "1" : "0");
        // The flag is written under a different key depending on whether an intelligent reader is
        // present. IsIntelligentReaderExist creates a comm instance, so it runs only when
        // IsJudgeIntelligentReaderExist is set.
        if (IsJudgeIntelligentReaderExist && IsIntelligentReaderExist()) {
          INIFile.WriteINIValue(absFile, "JudgeStable", "IsRecognizerReferenceJudgeStable", IsReferenceJudgeStable ? "1" : "0");
        } else {
          INIFile.WriteINIValue(absFile, "JudgeStable", "IsReferenceJudgeStable", IsReferenceJudgeStable ? "1" : "0");
        }
        INIFile.WriteINIValue(absFile, "JudgeStable", "StabilityParameter", StabilityParameter.ToString());
        INIFile.WriteINIValue(absFile, "JudgeStable", "AllowDeviationParameter", AllowDeviationParameter.ToString());
        INIFile.WriteINIValue(absFile, "JudgeStable", "LimitDataSize", LimitDataSize.ToString());
        INIFile.WriteINIValue(absFile, "JudgeStable", "LimitCollectionTime", LimitCollectionTime.ToString());

        // Stores the numeric TypeID, which InitCalProfile parses back with BusinessType.Parse. A
        // value of 0 would be treated there as not set.
        INIFile.WriteINIValue(absFile, "BusinessType", "Type", BusinessType.TypeID.ToString());

        //高程修正
        INIFile.WriteINIValue(absFile, "AltitudeCorrection", "IsEnableAltitudeCorrection", IsEnableAltitudeCorrection ? "1" : "0");
        INIFile.WriteINIValue(absFile, "AltitudeCorrection", "IsGasMediume", IsGasMediume ? "1" : "0");
        INIFile.WriteINIValue(absFile, "AltitudeCorrection", "DeltaH", DeltaH.ToString());
        INIFile.WriteINIValue(absFile, "AltitudeCorrection", "GravityAcceleration", GravityAcceleration.ToString());
        INIFile.WriteINIValue(absFile, "AltitudeCorrection", "MediumDensity", MediumDensity.ToString());
        INIFile.WriteINIValue(absFile, "AltitudeCorrection", "RelativeMolecularMass", RelativeMolecularMass.ToString());

        //标气超差报警设置        
        //是否启用
        INIFile.WriteINIValue(absFile, "EnvironmentOverRangeAlarm", "IsEnableEnvironmentInfoOverRangeAlarm",
          IsEnableEnvironmentInfoOverRangeAlarm ? "1" : "0");
        //大气压
        INIFile.WriteINIValue(absFile, "EnvironmentOverRangeAlarm", "AtmosphereAlarmLower",
          AtmosphereAlarmLower.ToString());
        INIFile.WriteINIValue(absFile, "EnvironmentOverRangeAlarm", "AtmosphereAlarmUpper",
          AtmosphereAlarmUpper.ToString());
        //湿度
        INIFile.WriteINIValue(absFile, "EnvironmentOverRangeAlarm", "HumidityAlarmLower",
          HumidityAlarmLower.ToString());
        INIFile.WriteINIValue(absFile, "EnvironmentOverRangeAlarm", "HumidityAlarmUpper",
          HumidityAlarmUpper.ToString());
        //温度
        INIFile.WriteINIValue(absFile, "EnvironmentOverRangeAlarm", "TemperatureAlarmLower",
          TemperatureAlarmLower.ToString());
        INIFile.WriteINIValue(absFile, "EnvironmentOverRangeAlarm", "TemperatureAlarmUpper",
          TemperatureAlarmUpper.ToString());

        //保存自定义业务配置
        SaveCustomBusinessConfigurations(absFile);
        // The custom business configurations are saved last but still inside the try, so a failure
        // there also makes the method return false.
        return true;
      } catch (Exception ex) {
        ExceptionHelper.HandleException(ex);
        return false;
      }
    }

    /// <summary>
    /// Returns without doing anything when no recognizer device is configured. The view model is
    /// created once and reused, so edits made across several openings accumulate. Its save button
    /// is hidden, so the edits are committed later by SaveINTELRConfig.
    /// </summary>
    private void RecognizerCommConfig() {
      ConfigurableDevice device = GetAutoReaderDevice();
      if (device == null) return;

      if (customConfigViewModel == null) {
        customConfigViewModel = new P24ImageRecognizerCommConfigViewModel(device);
      }
      customConfigViewModel.IsShowSaveButton = false;
      _uiVisualizer.ShowDialog("Cal2UI_P24ImageRecognizerCommConfigView", customConfigViewModel);

      // Taken from the view model regardless of the dialog result, so a cancelled dialog can still
      // mark the configuration as changed.
      this.IsRecognizerChanged = customConfigViewModel.IsConfigChanged;
    }
    /// <summary>
    /// 获取智能读表仪或图像识别器设备
    /// </summary>
    /// <returns></returns>
    private ConfigurableDevice GetAutoReaderDevice() {
      // Caches the first recognizer device found. A null result is not cached, so the lookup runs
      // again on the next call.
      if (autoReaderDevice == null) autoReaderDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(IInstrumentRecognizer));
      return autoReaderDevice;
    }

    /// <summary>
    /// Stores the dialog result for SaveINTELRConfig. If ShowDialog throws, the exception is
    /// reported and the previous result is left unchanged.
    /// </summary>
    private void OpenINTELRConfigWindow() {
      try {
        if (_INTELRConfigViewModel == null) {
          _INTELRConfigViewModel = new IntelligentRecognizerConfigurationViewModel(false);
        }
        _INTELRConfigWindowResult = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_IntelligentRecognizerConfigurationView", _INTELRConfigViewModel);

      } catch (Exception err) {
        ExceptionHelper.HandleException(err);
      }
    }

    /// <summary>
    /// Commits the deferred changes from both recognizer dialogs: the comm settings only if marked
    /// changed, and the configuration only if its dialog last returned true.
    /// </summary>
    private void SaveINTELRConfig() {
      if (IsRecognizerChanged) {
        customConfigViewModel?.SaveConfig();
      }

      if (_INTELRConfigWindowResult != null && _INTELRConfigWindowResult.Value) {
        _INTELRConfigViewModel.Save();
      }
    }

    /// <summary>
    /// Wraps the single UUTConfiguration in a one-item collection for the DAO. The method returns
    /// the DAO's result, or false after reporting an exception.
    /// </summary>
    protected virtual bool SaveUUTConfiguration() {
      try {
        return GlobalParamDAO.SaveCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> {
          UUTConfiguration
        });
      } catch (Exception ex) {
        ExceptionHelper.HandleException(ex);
      }

      return false;
    }

    /// <summary>
    /// 加载快捷键设置
    /// </summary>
    protected void LoadShortcutKeySettings() {
      //启动校准快捷键是否启用
      GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = true;
      // Each shortcut starts enabled, and only the exact text "0" disables it. For example, "1",
      // "false" or any other text keeps it enabled.
      string enableStart = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys",
        "IsEnableStartCalibrationShortcutKey");
      if (enableStart.Equals("0"))
        GlobalParam.Instance.IsEnableStartCalibrationShortcutKey = false;

      //停止校准快捷键是否启用
      GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = true;
      string enableStop = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys",
        "IsEnableStopCalibrationShortcutKey");
      if (enableStop.Equals("0"))
        GlobalParam.Instance.IsEnableStopCalibrationShortcutKey = false;

      //暂停校准快捷键是否启用
      GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = true;
      string enablePause = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys",
        "IsEnablePauseCalibrationShortcutKey");
      if (enablePause.Equals("0"))
        GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey = false;

      //台位向右快捷键是否启用
      GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = true;
      string enableStationRight = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys",
        "IsEnableStationMoveRightShortcutKey");
      if (enableStationRight.Equals("0"))
        GlobalParam.Instance.IsEnableStationMoveRightShortcutKey = false;

      //台位向左快捷键是否启用
      GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = true;
      string enableStationLeft = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys",
        "IsEnableStationMoveLeftShortcutKey");
      if (enableStationLeft.Equals("0"))
        GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey = false;

      //台位向下快捷键是否启用
      GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = true;
      string enableStationDown = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys",
        "IsEnableStationMoveDownShortcutKey");
      if (enableStationDown.Equals("0"))
        GlobalParam.Instance.IsEnableStationMoveDownShortcutKey = false;

      //台位向上快捷键是否启用
      GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = true;
      string enableStationUp = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ShortcutKeys",
        "IsEnableStationMoveUpShortcutKey");
      if (enableStationUp.Equals("0"))
        GlobalParam.Instance.IsEnableStationMoveUpShortcutKey = false;

      // The properties are copied from GlobalParam only after all seven flags are settled, so the
      // global values and this view model always agree after loading.
      IsEnableStartCalibrationShortcutKey = GlobalParam.Instance.IsEnableStartCalibrationShortcutKey;
      IsEnableStopCalibrationShortcutKey = GlobalParam.Instance.IsEnableStopCalibrationShortcutKey;
      IsEnablePauseCalibrationShortcutKey = GlobalParam.Instance.IsEnablePauseCalibrationShortcutKey;
      IsEnableStationMoveRightShortcutKey = GlobalParam.Instance.IsEnableStationMoveRightShortcutKey;
      IsEnableStationMoveLeftShortcutKey = GlobalParam.Instance.IsEnableStationMoveLeftShortcutKey;
      IsEnableStationMoveDownShortcutKey = GlobalParam.Instance.IsEnableStationMoveDownShortcutKey;
      IsEnableStationMoveUpShortcutKey = GlobalParam.Instance.IsEnableStationMoveUpShortcutKey;
    }
    #endregion
  }

  #endregion


}
