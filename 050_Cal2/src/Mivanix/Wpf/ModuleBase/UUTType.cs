/*
 * A bindable description of one UUT type: its ID, owning class, display name, feature flags,
 * sub-types, calibration periods and solution interface strings. Every property setter goes
 * through SetPropertyValue, so bound views are told of each change. The display name is resolved
 * through LanguageHelper whenever a resource key is present. A set of predicates compares
 * UUTTypeID with UUTTypeConstant values to tell thermocouples, resistance sensors, thermometers
 * and lab equipment apart. They also decide which temperature test items and parameters apply to
 * the type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Collections.ObjectModel;
using IEnumerable = System.Collections.IEnumerable;

using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.Wpf.ModuleBase
  {
/// <summary>
/// Marked serializable so instances can go through binary serialization. The event's backing field
/// below is excluded from it.
/// </summary>
[Serializable]
public class UUTType : SimpleViewModel, ISequencedObject
{
    /// <summary>
    /// Type IDs the pressure profiles and infos compare with (the values of UUTTypeConstant).
    /// </summary>
    public const int PressureController = UUTTypeConstant.P_CONTROLLER;
    /// <summary>
    /// These aliases hold the same numbers as the UUTTypeConstant fields. For example,
    /// PressureRegulator is 100900, so it matches P_PRESSURE_REGULATOR everywhere, including its
    /// license index of 10.
    /// </summary>
    public const int PressureRegulator = UUTTypeConstant.P_PRESSURE_REGULATOR;
    public const int PressureSwitch = UUTTypeConstant.P_SWITCHES;
    /// <summary>
    /// Type IDs the pressure regulator profile names, for which the code base knows no ID
    /// (UUTTypeConstant and UUTType.xml have none): values no configured type has, so those
    /// branches wait for the real IDs.
    /// </summary>
    public const int AirBoosterPositioner = int.MinValue;
    public const int PegPositioner = int.MinValue + 1;
    /// <summary>
    /// Sub-type ID of the infrared thermometer the temperature preset data names; the code base
    /// knows no ID for it either (a value no configured sub-type has).
    /// </summary>
    public const int JNInfraredThermometer_NEC_EL6641EN = int.MinValue + 2;
    /// <summary>
    /// Type IDs the UUT import of the user plug-in (113) names, for which the code base knows no ID
    /// (UUTTypeConstant and UUTType.xml have none): values no configured type has, so those
    /// branches wait for the real IDs.
    /// </summary>
    public const int SlaveControllerPressure = int.MinValue + 3;
    public const int TankGauge = int.MinValue + 4;
    public const int Scientific_Printer = int.MinValue + 5;
    /// <summary>
    /// Sub-type IDs the UUT import of the user plug-in (113) names, for which the code base knows no
    /// ID (SubUUTTypeConstant has none): values no configured sub-type has.
    /// </summary>
    public const int StandardVacuumGauge = int.MinValue + 6;
    public const int NetworkPressureTransmitter = int.MinValue + 7;
    public const int DifferentialPressureTransmitter = int.MinValue + 8;
    public const int LowVoltageMicroPressureSwitch = int.MinValue + 9;
    public const int ElectronicPressureSwitch = int.MinValue + 10;
    public const int SlaveTableFunction = int.MinValue + 11;
    public const int PressureControlMeterFunction = int.MinValue + 12;
    public const int Sentronic = int.MinValue + 13;
    public const int SontayVislonic = int.MinValue + 14;
    public const int SatakeSims2000 = int.MinValue + 15;
    public const int Enraf = int.MinValue + 16;
    public const int HoneywellServo = int.MinValue + 17;
    /// <summary>
    /// The thermocouple type the calibration settings (169) show the compensating cable editor for; no
    /// file gives its ID, so no configured type has this value.
    /// </summary>
    public const int TempThermalCouple = int.MinValue + 100;
    /// <summary>
    /// The multimeter type and its DC and AC sub-types the PGC2 adapter (136) checks a multimeter
    /// request against; no file gives their IDs, so no configured type has these values.
    /// </summary>
    public const int DMM = int.MinValue + 140;
    public const int DMM_DC = int.MinValue + 141;
    public const int DMM_AC = int.MinValue + 142;
    /// <summary>
    /// Type IDs the P15EX task download (326) maps to its calibrator's instrument categories; no file
    /// gives their IDs, so no configured type has these values.
    /// </summary>
    public const int 压力 = int.MinValue + 150;
    public const int 恒压源 = int.MinValue + 151;
    public const int 过程仪表_电气转换器 = int.MinValue + 152;
    public const int 过程仪表_压力变送器 = int.MinValue + 153;
    public const int 温度校准仪 = int.MinValue + 154;
    public const int 温度表 = int.MinValue + 155;
    public const int 温度转换器 = int.MinValue + 156;
    public const int 温度变送器 = int.MinValue + 157;
    public const int 回路控制器 = int.MinValue + 158;
    public const int 回路电流表 = int.MinValue + 159;
    public const int 配电器 = int.MinValue + 160;
    public const int 回路继电器 = int.MinValue + 161;
    public const int 流量计_电学量 = int.MinValue + 162;
    public const int 流量计_流量显示 = int.MinValue + 163;
    public const int 流量计_脉冲 = int.MinValue + 164;
    public const int 流量计_流量开关 = int.MinValue + 165;

    /// <summary>
    /// This is the value that every Is... predicate below compares against UUTTypeConstant IDs.
    /// </summary>
    private int _UUTTypeID;
    private int _ClassID;
    private string _ResxName;
    private string _Name;
    private string _DefaultName;
    private bool _Enabled;
    private bool _SupportCalibration;
    private bool _SupportTestDataManagement;
    private bool _SupportTaskManagement;
    /// <summary>
    /// This is the only support flag that starts as true: a new instance offers UUT management
    /// until it is set otherwise.
    /// </summary>
    private bool _SupportUUTManagement = true;
    private bool _SupportCalTaskMgr;
    private bool _SupportCalDataTaskMgr;
    private bool _SupportHistoricalDataAnalysis;
    /// <summary>
    /// Null until a caller assigns a collection, because the constructor creates none.
    /// </summary>
    private ObservableCollection<UUTType> _SubUUTTypeList;
    private ObservableCollection<CalibratingPeriodType> _CalibratingPeriodTypeList;
    private bool _IsChecked;
    /// <summary>
    /// These three are kept as raw strings; this class neither splits nor validates them.
    /// </summary>
    private string _SolutionRequiredInterfaces;
    private string _SolutionAtLeastOneInterfaces;
    private string _SolutionOptionsInterfaces;

    private string _GroupResxName;
    private string _GroupName;

    private int _SequenceNumber;
    
    /// <summary>
    /// The field: target puts NonSerialized on the delegate field the compiler makes for the event.
    /// Subscribers are therefore left out when the object is serialized, and a handler on a
    /// non-serializable object cannot make serialization fail.
    /// </summary>
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The constructor leaves every collection null and every flag at its field initializer.
    /// </summary>
    public UUTType() {
    }

    #region public

    #region Properties

    public int UUTTypeID
    {
        get { return _UUTTypeID; }
        set
        {
            SetPropertyValue(ref _UUTTypeID, value, () => UUTTypeID);
        }
    }

    public int ClassID
    {
        get { return _ClassID; }
        set
        {
            SetPropertyValue(ref _ClassID, value, () => ClassID);
        }
    }

    public string ResxName
    {
        get { return _ResxName; }
        set { SetPropertyValue(ref _ResxName, value, () => ResxName); }
    }
        public string Name
        {
            get
            {
                // When ResxName is non-empty, the localized string for that key is returned and
                // the stored _Name is ignored. Only when ResxName is null or empty does the value
                // last set through the setter come back. For example, with ResxName "X" and Name
                // set to "Gauge", the getter still yields LanguageHelper's text for "X".
                return !string.IsNullOrEmpty(ResxName) ? LanguageHelper.Instance.GetString(ResxName) : _Name;
            }
            set
            {
                // The value is stored in _Name even while ResxName hides it, so it shows again
                // once ResxName is cleared.
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

    public string DefaultName
    {
        get { return _DefaultName; }
        set { SetPropertyValue(ref _DefaultName, value, () => DefaultName); }
    }

    public bool Enabled
    {
        get { return _Enabled; }
        set
        {
            SetPropertyValue(ref _Enabled, value, () => Enabled);
        }
    }

    public bool SupportCalibration
    {
        get { return _SupportCalibration; }
        set
        {
            SetPropertyValue(ref _SupportCalibration, value, () => SupportCalibration);
        }
    }

    public bool SupportTestDataManagement
    {
        get { return _SupportTestDataManagement; }
        set
        {
            SetPropertyValue(ref _SupportTestDataManagement, value, () => SupportTestDataManagement);
        }
    }

    public bool SupportTaskManagement
    {
        get { return _SupportTaskManagement; }
        set
        {
            SetPropertyValue(ref _SupportTaskManagement, value, () => SupportTaskManagement);
        }
    }
    public bool SupportCalTaskMgr
    {
        get { return _SupportCalTaskMgr; }
        set
        {
            SetPropertyValue(ref _SupportCalTaskMgr, value, () => SupportCalTaskMgr);
        }
    }
    public bool SupportCalDataTaskMgr
    {
        get { return _SupportCalDataTaskMgr; }
        set
        {
            SetPropertyValue(ref _SupportCalDataTaskMgr, value, () => SupportCalDataTaskMgr);
        }
    }
    
    public bool SupportUUTManagement
    {
        get { return _SupportUUTManagement; }
        set { SetPropertyValue(ref _SupportUUTManagement, value, () => SupportUUTManagement); }
    }

    public bool SupportHistoricalDataAnalysis
    {
        get { return _SupportHistoricalDataAnalysis; }
        set { SetPropertyValue(ref _SupportHistoricalDataAnalysis, value, () => SupportHistoricalDataAnalysis); }
    }

    public ObservableCollection<UUTType> SubUUTTypeList
    {
        get { return _SubUUTTypeList; }
        set
        {
            SetPropertyValue(ref _SubUUTTypeList, value, () => SubUUTTypeList);
        }
    }

    public ObservableCollection<CalibratingPeriodType> CalibratingPeriodTypeList
    {
        get { return _CalibratingPeriodTypeList; }
        set
        {
            SetPropertyValue(ref _CalibratingPeriodTypeList, value, () => CalibratingPeriodTypeList);
        }
    }

    public bool IsChecked
    {
        get { return _IsChecked; }
        set
        {
            SetPropertyValue(ref _IsChecked, value, () => IsChecked);
        }
    }

    public string SolutionRequiredInterfaces
    {
        get { return _SolutionRequiredInterfaces; }
        set
        {
            SetPropertyValue(ref _SolutionRequiredInterfaces, value, () => SolutionRequiredInterfaces);
        }
    }

    public string SolutionAtLeastOneInterfaces
    {
        get { return _SolutionAtLeastOneInterfaces; }
        set
        {
            SetPropertyValue(ref _SolutionAtLeastOneInterfaces, value, () => SolutionAtLeastOneInterfaces);
        }
    }

    public string SolutionOptionsInterfaces
    {
        get { return _SolutionOptionsInterfaces; }
        set
        {
            SetPropertyValue(ref _SolutionOptionsInterfaces, value, () => SolutionOptionsInterfaces);
        }
    }

    public string GroupResxName
    {
        get { return _GroupResxName; }
        set
        {
            SetPropertyValue(ref _GroupResxName, value, () => GroupResxName);
        }
    }

    public string GroupName
    {
        get { return _GroupName; }
        set
        {
            SetPropertyValue(ref _GroupName, value, () => GroupName);
        }
    }

    public int SequenceNumber
    {
        get { return _SequenceNumber; }
        set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
    }

    #endregion //Properties
    #endregion //public

    public override string ToString()
    {
      // Returns the resolved Name, so any control that falls back to ToString shows the localized
      // text. The result is null when ResxName is empty and no name was ever set.
      return Name;
    }

    /// <summary>
    /// True only for T_NOBLE_METAL_TC (200000), T_CHEAP_METAL_TC (200100) and T_NOBLE_METAL_STDS
    /// (200300). T_TC (200088) is not among them, so a type with that ID answers false.
    /// </summary>
    public bool IsTC()
    {
      if (this.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC ||
         this.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC ||
         this.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS)
      {
          return true;
      }
      return false;
    }

    /// <summary>
    /// True only for T_RTD, T_THERMISTOR and T_SPRT. These IDs do not overlap with IsTC's, so no
    /// type answers true to both.
    /// </summary>
    public bool IsRTD()
    {
      if (this.UUTTypeID == UUTTypeConstant.T_RTD ||
         this.UUTTypeID == UUTTypeConstant.T_THERMISTOR ||
         this.UUTTypeID == UUTTypeConstant.T_SPRT)
      {
          return true;
      }
      return false;
    }

    public bool IsOutputElectricalSignal()
    {
        // Gives exactly the same result as IsTemperatureSenser: both are IsRTD() || IsTC().
        return IsRTD() || IsTC();
    }

    // 增加温度测试类被测件判断
    public bool IsTemperatureSenser
    {
      // This is true for the six sensor IDs that IsRTD and IsTC accept, and false for thermometers
      // such as T_GLASS_LIQUID_THERMOMETER.
      get
      {
          return IsRTD() || IsTC();
      }
    }

    public bool IsThermometer
    {
        get
        {
            // It covers eight of the nine IDs from 210000 to 210080, leaving out
            // T_TRANSFORMER_WINDING_THERMOMETER (210060). The indicator, transmitter and switch
            // IDs (220000 to 220020) are not included either.
            if (this.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER ||
                this.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER ||
                this.UUTTypeID == UUTTypeConstant.T_BIMETAL_THERMOMETER ||
                this.UUTTypeID == UUTTypeConstant.T_SURFACE_THERMOMETER ||
                this.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER ||
                this.UUTTypeID == UUTTypeConstant.T_GLASS_BODY_THERMOMETER ||
                this.UUTTypeID == UUTTypeConstant.T_INFRARED_THERMOMETER ||
                this.UUTTypeID == UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER)
            {
                return true;
            }

            return false;
        }
    }

    public bool IsContainTemperatureSwitchTestItem()
    {
        // True for six IDs: the pressure-filled, bimetal, digital and transformer-winding
        // thermometers, plus T_INDICATOR and T_SWITCHES. For example, T_GLASS_LIQUID_THERMOMETER
        // (210000) answers false.
        if (this.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER ||
          this.UUTTypeID == UUTTypeConstant.T_BIMETAL_THERMOMETER ||
          this.UUTTypeID == UUTTypeConstant.T_INDICATOR ||
          this.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER ||
          this.UUTTypeID == UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER ||
          this.UUTTypeID == UUTTypeConstant.T_SWITCHES)
            return true;
        return false;
    }

    public bool IsContainTemperatureIndicatorTestItem()
    {
        // This works by exclusion: it is false only for the multiplex switch, the bath, the
        // furnace and the temperature switch, and true for every other ID, including pressure or
        // electrical types. T_SWITCHES (220020) is the one ID that gets false here while
        // IsContainTemperatureSwitchTestItem gives true; T_INDICATOR (220000) gets true from both.
        if (this.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH ||
          this.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH ||
          this.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE ||
          this.UUTTypeID == UUTTypeConstant.T_SWITCHES) return false;
        return true;
    }
    // 增加是否显示采集次数的温度标准器（恒温槽、检定炉和多路通道转换开关）
    public bool IsShowTemperatureCollectCountParameter()
    {
        // Checks the same three IDs as IsLabDeviceTemperatureUUTType, so the two methods answer
        // alike for every ID.
        if (this.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH ||
          this.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE ||
          this.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
            return true;
        else return false;
    }

    // 增加是否显示温度控制参数的温度标准器
    public bool IsShowTemperatureControlParameter()
    {
      // False only for the multiplex channel switch (290020). The bath, the furnace and any ID
      // outside the temperature range all get true.
      if (this.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
          return false;

      return true;
    }

    /// <summary>
    /// 是否是温度实验室现场测试设备
    /// </summary> 
    /// <returns></returns>
    public bool IsLabDeviceTemperatureUUTType()
    {
      // True only for the three lab-equipment IDs, 290000, 290010 and 290020.
      if (UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH || UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE || UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
        return true;

      return false;
    }
}
}
