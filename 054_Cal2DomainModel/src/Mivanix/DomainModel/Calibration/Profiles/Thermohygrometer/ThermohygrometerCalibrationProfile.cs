/*
 * Holds the settings for calibrating a thermohygrometer: the subscribed test solution, readings
 * per point, hold time and collection interval, and temperature and humidity control and
 * fluctuation limits. It also keeps the optional link to a temperature-control device, the
 * set-point units, the ranges and the list of calibration items. Every property goes through
 * SetPropertyValue for change notification. A new profile starts with two cycles and symmetric
 * point division. ToString flattens the items into a multi-line summary, one line per item, with a
 * type label and each point followed by a semicolon.
 */
using System;
using System.Collections.Generic;
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;

namespace Cal2.DomainModel.Calibration.Profiles.Thermohygrometer
{
    [Serializable]
    public class ThermohygrometerCalibrationProfile : CalibrationProfileBase
    {
        /// <summary>
        /// The id is serialized but the data view next to it is not. After deserialization only
        /// TestSolutionID survives, and SubscribedTestSolution reads null until it is assigned
        /// again.
        /// </summary>
        private string _TestSolutionID;
        [NonSerialized]
        private SubscribedTestSolutionDataView _SubscribedTestSolution;
        /// <summary>
        /// Defaults are two readings per point, a hold time of 10 and a collection interval of 120.
        /// </summary>
        private int _ReadingTimes = 2; //读取次数
        private int _HeatPreservationTime = 10;//保持时间，区别于CalibrationConfiguration.HeatingPreservation
        private int _CollectInterval = 120;  //采集间隔

        /// <summary>
        /// Control deviations and fluctuation values default to 2, and fluctuation times default to
        /// 1.
        /// </summary>
        private double _TemperatureControlDeviation = 2;  //温度控制偏差

        private double _HumidityControlDeviation = 2;    //湿度控制偏差

        private double _TemperatureFluctuation = 2;    //温度波动值
        private double _TemperatureFluctuationTime = 1;    //温度波动时间
        private double _HumidityFluctuation = 2;    //湿度波动值
        private double _HumidityFluctuationTime = 1;    //湿度波动时间


        /// <summary>
        /// The control-device link is off by default, and nothing in this class ties the set point
        /// of 20 to that flag.
        /// </summary>
        private bool _EnableTemperatureControl = false;   //是否与温控设备联机
        private double _ReferenceTemperatureSetpoint = 20;  //温控设备控制温度设定点

        /// <summary>
        /// Both units stay null until assigned, because no default unit is chosen here.
        /// </summary>
        private string _SetPointTemperatureUnit;  //温湿度实验控制 设定温度单位
        private string _SetPointHumidityUnit;     //温湿度实验控制 设定湿度单位

        /// <summary>
        /// Starts as an empty list, so ToString and callers can iterate it until something assigns
        /// null through the setter.
        /// </summary>
        private List<ThermohygrometerCalItem> _TestItems = new List<ThermohygrometerCalItem>();

        private TemperatureRange _TemperatureRange;
        private HumidityRange _HumidityRange;

        public string TestSolutionID
        {
            get { return _TestSolutionID; }
            set
            {
                SetPropertyValue(ref _TestSolutionID, value, "TestSolutionID");
            }
        }

        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            get { return _SubscribedTestSolution; }
            set
            {
                SetPropertyValue(ref _SubscribedTestSolution, value, "SubscribedTestSolution");
            }
        }

        /// <summary>
        /// 每点读数次数
        /// </summary>
        public int ReadingTimes
        {
            get { return _ReadingTimes; }
            set
            {
                SetPropertyValue(ref _ReadingTimes, value, "ReadingTimes");
            }
        }
        /// <summary>
        /// 保持时间
        /// </summary>
        public int HeatPreservationTime
        {
            get { return _HeatPreservationTime; }
            set
            {
                SetPropertyValue(ref _HeatPreservationTime, value, "HeatPreservationTime");
            }
        }
        /// <summary>
        /// 采集间隔
        /// </summary>
        public int CollectInterval
        {
            get { return _CollectInterval; }
            set
            {
                SetPropertyValue(ref _CollectInterval, value, "CollectInterval");
            }
        }

        /// <summary>
        /// 温度控制偏差
        /// </summary>
        public double TemperatureControlDeviation
        {
            get { return _TemperatureControlDeviation; }
            set
            {
                SetPropertyValue(ref _TemperatureControlDeviation, value, "TemperatureControlDeviation");
            }
        }
        /// <summary>
        /// 湿度控制偏差
        /// </summary>
        public double HumidityControlDeviation
        {
            get { return _HumidityControlDeviation; }
            set
            {
                SetPropertyValue(ref _HumidityControlDeviation, value, "HumidityControlDeviation");
            }
        }
        /// <summary>
        /// 温度波动值
        /// </summary>
        public double TemperatureFluctuation
        {
            get { return _TemperatureFluctuation; }
            set
            {
                SetPropertyValue(ref _TemperatureFluctuation, value, "TemperatureFluctuation");
            }
        }

        /// <summary>
        /// 温度波动时间
        /// </summary>
        public double TemperatureFluctuationTime
        {
            get { return _TemperatureFluctuationTime; }
            set
            {
                SetPropertyValue(ref _TemperatureFluctuationTime, value, "TemperatureFluctuationTime");
            }
        }
        /// <summary>
        /// 湿度波动值
        /// </summary>
        public double HumidityFluctuation
        {
            get { return _HumidityFluctuation; }
            set
            {
                SetPropertyValue(ref _HumidityFluctuation, value, "HumidityFluctuation");
            }
        }
        /// <summary>
        /// 湿度波动时间
        /// </summary>
        public double HumidityFluctuationTime
        {
            get { return _HumidityFluctuationTime; }
            set
            {
                SetPropertyValue(ref _HumidityFluctuationTime, value, "HumidityFluctuationTime");
            }
        }

        /// <summary>
        /// 是否启用温控
        /// </summary>
        public bool EnableTemperatureControl
        {
            get { return _EnableTemperatureControl; }
            set
            {
                SetPropertyValue(ref _EnableTemperatureControl, value, "EnableTemperatureControl");
            }
        }

        /// <summary>
        /// 温控设备控制温度
        /// </summary>
        public double ReferenceTemperatureSetpoint
        {
            get { return _ReferenceTemperatureSetpoint; }
            set
            {
                SetPropertyValue(ref _ReferenceTemperatureSetpoint, value, "ReferenceTemperatureSetpoint");
            }
        }

        public string SetPointTemperatureUnit
        {
            get { return _SetPointTemperatureUnit; }
            set
            {
                SetPropertyValue(ref _SetPointTemperatureUnit, value, "SetPointTemperatureUnit");
            }
        }

        public string SetPointHumidityUnit
        {
            get { return _SetPointHumidityUnit; }
            set
            {
                SetPropertyValue(ref _SetPointHumidityUnit, value, "SetPointHumidityUnit");
            }
        }

        /// <summary>
        /// 温湿度校准项
        /// </summary>
        public List<ThermohygrometerCalItem> TestItems
        {
            get { return _TestItems; }
            set
            {
                // Notification fires only when the list itself is replaced. Adding or removing
                // items in the existing List<T> raises nothing, since List<T> has no change
                // events.
                SetPropertyValue(ref _TestItems, value, () => TestItems);
            }
        }

        public TemperatureRange TemperatureRange
        {
            get { return _TemperatureRange; }
            set
            {
                SetPropertyValue(ref _TemperatureRange, value, "TemperatureRange");
            }
        }

        /// <summary>
        /// 湿度范围
        /// </summary>
        public HumidityRange HumidityRange
        {
            get { return _HumidityRange; }
            set
            {
                SetPropertyValue(ref _HumidityRange, value, "HumidityRange");
            }
        }

        public ThermohygrometerCalibrationProfile()
        {
            // New thermohygrometer profiles start with two cycles and symmetric point division.
            this.Cycles = 2;
            this.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
        }

        public override string ToString()
        {
            // A null or empty item list gives an empty string.
            if (TestItems == null || TestItems.Count == 0)
            {
                return string.Empty;
            }
            else
            {
                string msg = string.Empty;
                #region
                foreach (ThermohygrometerCalItem item in TestItems)
                {
                    // Only the three known item types get a label, and only when they have points.
                    // An item with no points still adds an empty line.
                    if (item.Type == ThermohygrometerCalItemType.Indicator && item.Points.Count != 0)
                    {
                        msg += "示值 ";
                    }
                    else if (item.Type == ThermohygrometerCalItemType.Hysterisis && item.Points.Count != 0)
                    {
                        msg += "回程 ";
                    }
                    else if (item.Type == ThermohygrometerCalItemType.Repeatability && item.Points.Count != 0)
                    {
                        msg += "重复性 ";
                    }
                    // Each point is followed by ";", including the last one on the line.
                    foreach (ThermohygroGeneralCalibrationPoint p in item.Points)
                    {
                        msg += p.ToString() + ";";
                    }
                    msg += "\n";
                }
                #endregion
                // Every item appends "\n", so the text always ends with a newline here, and Remove
                // drops only that final character. E.g. an Indicator item with points P1 and P2
                // followed by an empty item gives "<label> P1;P2;\n\n", returned as "<label>
                // P1;P2;\n".
                if (msg != string.Empty)
                {
                    msg = msg.Remove(msg.Length - 1, 1);
                }
                return msg;
            }
        }
    }
}
