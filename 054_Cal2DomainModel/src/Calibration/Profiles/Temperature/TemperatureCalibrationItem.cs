/*
 * Holds the settings for one kind of temperature calibration test item: its type, its calibration
 * points, an enable flag, the cycle count and interval, the up- and down-trip group counts and the
 * set-point combination rules. Each setter goes through SetPropertyValue from SimpleViewModel.
 * NewPoint, SinglePointCalibrationProcessMethod and ImportCalParameter are virtual and return
 * null, return an empty string or do nothing here, so derived items supply the real behaviour.
 * Both constructors are protected, so only derived classes can create an item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    [Serializable]
    public class TemperatureCalibrationItem : SimpleViewModel
    {
        TemperatureCalibrationItemType _Type;
        ObservableCollection<GeneralTemperatureTaskCalPointInfo> _Points;
        bool _IsEnable;
        int _Cycles;
        int _Interval;
        /// <summary>
        /// Starts as an empty dictionary, so SetPointConfigDicts is never null unless a caller
        /// assigns null.
        /// </summary>
        Dictionary<string, List<string>> _SetPointConfigDicts = new Dictionary<string, List<string>>();
        /// <summary>
        /// Both group counts default to 1, while Cycles and Interval start at 0.
        /// </summary>
        int _Groups = 1;
        int _DownTripGroups = 1;

        /// <summary>
        /// Leaves Points null, so code that iterates Points, such as ResetCalibrationStatus, needs
        /// Points assigned first.
        /// </summary>
        protected TemperatureCalibrationItem()
        {

        }

        /// <summary>
        /// Gives the item its type and an empty point collection.
        /// </summary>
        protected TemperatureCalibrationItem(TemperatureCalibrationItemType type)
        {
            Type = type;
            Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
        }

        public TemperatureCalibrationItemType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type, value, () => Type); }
        }

        /// <summary>
        /// Maps Type to a localized label; any type not listed here, such as
        /// TeletransmissionSignal, gives an empty string.
        /// </summary>
        public string Name
        {
            get
            {
                string name = "";
                if (Type == TemperatureCalibrationItemType.Indicator)
                {
                    name = LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_INDICATOR");
                }
                else if (Type == TemperatureCalibrationItemType.ElectricContact)
                {
                    name = LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_ELECTRICCONTACT");
                }
                else if (Type == TemperatureCalibrationItemType.Switch)
                {
                    name = LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_SWITCHS");
                }
                else if (Type == TemperatureCalibrationItemType.ThermalSimulation)
                {
                    name = LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_THERMALSIMULATION");
                }
                return name;
            }
        }

        /// <summary>
        /// Always an empty string in this class; derived items override it.
        /// </summary>
        public virtual string SinglePointCalibrationProcessMethod
        {
            get
            {
                return "";
            }
        }

        public ObservableCollection<GeneralTemperatureTaskCalPointInfo> Points
        {
            get { return _Points; }
            set { SetPropertyValue(ref _Points, value, () => Points); }
        }

        /// <summary>
        /// 設點組合規則
        /// </summary>
        public Dictionary<string, List<string>> SetPointConfigDicts
        {
            get { return _SetPointConfigDicts; }
            set { SetPropertyValue(ref _SetPointConfigDicts, value, "SetPointConfigDicts"); }
        }

        /// <summary>
        /// 是否啟用
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, "IsEnable"); }
        }

        /// <summary>
        /// 循環次數
        /// </summary>
        public int Cycles
        {
            get { return _Cycles; }
            set { SetPropertyValue(ref _Cycles, value, () => Cycles); }
        }

        /// <summary>
        /// 組數(升行程)
        /// </summary>
        public int Groups
        {
            get { return _Groups; }
            set { SetPropertyValue(ref _Groups, value, () => Groups); }
        }

        /// <summary>
        /// 組數(降行程)
        /// </summary>
        public int DownTripGroups
        {
            get { return _DownTripGroups; }
            set { SetPropertyValue(ref _DownTripGroups, value, () => DownTripGroups); }
        }

        /// <summary>
        /// 循環時間間隔
        /// </summary>
        public int Interval
        {
            get { return _Interval; }
            set { SetPropertyValue(ref _Interval, value, () => Interval); }
        }

        /// <summary>
        /// 產生新的校正點
        /// </summary>
        public virtual GeneralTemperatureTaskCalPointInfo NewPoint(double setPoint, string unit)
        {
            // The base version creates no point and returns null, so callers must handle null
            // unless a derived item overrides it.
            return null;
        }

        /// <summary>
        /// 重置校正點
        /// </summary>
        public virtual void ResetCalibrationStatus()
        {
            // Enumerable.All is used only to visit each point; the lambdas always return true, so
            // iteration never stops early. Points must not be null or All throws. Points whose
            // TestGroupProgress is null are skipped, and every progress entry gets both EnabledAsc
            // and EnabledDesc set to true.
            Points.All((cpInfo) =>
            {
                if (cpInfo.TestGroupProgress != null)
                    cpInfo.TestGroupProgress.All((t) => { t.EnabledAsc = t.EnabledDesc = true; return true; });
                return true;
            });
        }

        /// <summary>
        /// 是否為開關檢查項目(動作點及開關動作點)
        /// </summary>
        public bool IsSwitchCalibrationItem()
        {
            // ElectricContact and Switch count as switch items; Indicator, ThermalSimulation and
            // every other type do not.
            return Type == TemperatureCalibrationItemType.ElectricContact || Type == TemperatureCalibrationItemType.Switch;
        }

        /// <summary>
        /// 匯入舊的校正參數設定
        /// </summary>
        public virtual void ImportCalParameter(TemperatureCalibrationSettings settings)
        {
        }

        /// <summary>
        /// Differs from Name: Switch uses the CONTACTACTION key instead of SWITCHS, and
        /// ElectricContact falls through to an empty string here, while Name gives it a label.
        /// </summary>
        public override string ToString()
        {
            if (this.Type == TemperatureCalibrationItemType.Indicator)
                return LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_INDICATOR");
            else if (this.Type == TemperatureCalibrationItemType.Switch)
                return LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_CONTACTACTION");
            else if (this.Type == TemperatureCalibrationItemType.ThermalSimulation)
                return LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_THERMALSIMULATION");
            else
                return "";
        }
    }
}
