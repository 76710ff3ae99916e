/*
 * A calibration profile for a process transmitter. It stores the measured range as lower and upper
 * values with a unit, along with the chosen input signal type, the CJC settings and a compensation
 * wire resistance. AutoDivideSetPoints splits that range into evenly spaced set points through
 * GetOneWayCalibrationPoints and replaces Points with them. The overload without arguments builds
 * a rising and falling cycle, while the one taking a configuration builds a single rising pass.
 * The Range text is derived from the bounds and unit whenever all three are set.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    /// <summary>
    /// 过程变送器校验计划
    /// </summary>
    [Serializable]
    public class ProcessTransmittersCalibrationProfile: ProcessCalibrationProfile, ITC_Compensate
    {

        /// <summary>
        /// Both bounds start as NaN. Until both are assigned, Range stays unformatted and any
        /// generated set points are NaN.
        /// </summary>
        private double _UpValue= double.NaN;

        /// <summary>
        /// 上限
        /// </summary>
        public double UpValue
        {
            get { return _UpValue; }
            set
            {
                SetPropertyValue(ref this._UpValue, value, () => this.UpValue);
            }
        }

        private double _DownValue=double.NaN;

        /// <summary>
        /// 下限
        /// </summary> 
        public double DownValue
        {
            get { return _DownValue; }
            set
            {
                SetPropertyValue(ref this._DownValue, value, () => this.DownValue);
            }
        }


        private string _ValueUnit;

        /// <summary>
        /// 单位
        /// </summary>
        public string ValueUnit
        {
            get { return _ValueUnit; }
            set
            {
                SetPropertyValue(ref this._ValueUnit, value, () => this.ValueUnit);
            }
        }

        private string _Range;

        /// <summary>
        /// 被测表量程
        /// </summary>
        public string Range
        {
            get 
            {
                // When both bounds are numbers and the unit is non-empty, the text is rebuilt and
                // stored straight into the field without notification, so down 0, up 100 and unit
                // kPa give "(0～100)kPa". Otherwise the last assigned text is returned. A value set
                // while the bounds are present is replaced on the next read.
                if (!Double.IsNaN(this.UpValue) && !Double.IsNaN(this.DownValue) && !String.IsNullOrEmpty(this.ValueUnit))
                    this._Range = "(" + this.DownValue.ToString() + "～" + this.UpValue.ToString() + ")" + this.ValueUnit;

                return _Range; 
            }
            set
            {
                SetPropertyValue(ref this._Range, value, () => this.Range);
            }
        }

        private UUTType _SignalTypeSeleted;

        /// <summary>
        /// 所选输入信号类型
        /// </summary>
        public UUTType SignalTypeSeleted
        {
            get { return _SignalTypeSeleted; }
            set
            {
                SetPropertyValue(ref this._SignalTypeSeleted, value, () => this.SignalTypeSeleted);
            }
        }


        /// <summary>
        /// 输入信号类型
        /// </summary>
        public long? InputSignalTypeID { get; set; }

        /// <summary>
        /// 是否检查显示值，TC用
        /// </summary>
        private bool _IsCheckDisplayValue;
        /// <summary>
        /// 是否检查显示值，TC用
        /// </summary>
        public bool IsCheckDisplayValue
        {
            get { return _IsCheckDisplayValue; }
            set
            {
                this.SetPropertyValue(ref this._IsCheckDisplayValue, value, () => this.IsCheckDisplayValue);
            }
        }

        /// <summary>
        /// 自动划分设定值
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            // Builds a full up-and-down cycle and replaces Points with it. The ascending
            // pass comes first, then the same values in reverse. Example: range 0 to 100 with 3
            // points gives 0, 50, 100, 100, 50, 0, numbered 1 to 6.
            this.Points = new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> pressuresG1 = this.GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            // The second call builds separate point objects, so the falling half shares no
            // instances with the rising half. If the same objects were added twice, the numbering
            // loop would leave each one with its later sequence number.
            ObservableCollection<CalibrationPointInfo> pressuresG2 = this.GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);

            foreach (var tempData in pressuresG1)
            {
                this.Points.Add(tempData);
            }

            // Walks the second list backwards to add the falling half, repeating the top value, so
            // n points give 2n entries.
            for (int i = pressuresG2.Count - 1; i >= 0; i--)
            {
                this.Points.Add(pressuresG2[i]);
            }

            // Sequence numbers start at 1 and run over everything in Points.
            for (int i = 0; i < this.Points.Count; i++)
            {
                this.Points[i].SequenceNumber = i + 1;
            }

            return this.Points;
        }

        /// <summary>
        /// 设定值从表和实物校准点保持一致
        /// </summary>
        /// <param name="config"></param>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {           
            #region 只加载往程
            Points = new ObservableCollection<CalibrationPointInfo>(); //当参数有变动时，清空

            ObservableCollection<CalibrationPointInfo> pressuresG1 = this.GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);
            ObservableCollection<CalibrationPointInfo> pressuresG2 = this.GetOneWayCalibrationPoints(this.DownValue, this.UpValue, this.ValueUnit, this.SetPointNumber);

            // Only the rising pass is added, so 3 points over 0 to 100 give 0, 50 and 100,
            // numbered 1 to 3.
            foreach (var tempData in pressuresG1)
            {
                this.Points.Add(tempData);
            }

            for (int i = 0; i < this.Points.Count; i++)
            {
                this.Points[i].SequenceNumber = i + 1;
            }

            return this.Points;
           # endregion
        }

        /// <summary>
        /// 获取一个循环的设定点
        /// </summary>
        /// <param name="pressureMin"></param>
        /// <param name="pressureMax"></param>
        /// <param name="unit"></param>
        /// <param name="pointCount"></param>
        /// <returns></returns>
        public virtual ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            ObservableCollection<CalibrationPointInfo> pressures;

            // When both bounds are zero or below, they are swapped so the points run from the one
            // nearer zero outward. Min -100 and max 0 with 3 points become 0, -50, -100, using a
            // negative step.
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                double temP = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temP;
            }

            pressures = new ObservableCollection<CalibrationPointInfo>();

            if (pointCount >= 2)    //大于两点的情况下，添加中间点,处理两点的情况下，不走中间点处理
            {
                // The step divides the span into pointCount - 1 equal gaps. 0 to 100 with 5 points
                // gives a step of 25, so the points are 0, 25, 50, 75 and 100.
                double rightMargin = (pressureMax - pressureMin) / (pointCount - 1);

                pressures.Add(new CalibrationPointInfo(pressureMin, unit));

                for (int i = 1; i < pointCount - 1; i++)
                {
                    // Only interior points are rounded, to 4 decimals; the end points stay exact.
                    // 0 to 1 with 4 points gives 0, 0.3333, 0.6667 and 1.
                    double newPoint = Math.Round(pressureMin + rightMargin * i, 4);  //4个小数点已经足够了
                    pressures.Add(new CalibrationPointInfo(newPoint, unit));
                }

                pressures.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            else
            {
                // A count of 1, 0 or below still yields both end points, so the list never has
                // fewer than two entries.
                pressures.Add(new CalibrationPointInfo(pressureMin, unit));
                pressures.Add(new CalibrationPointInfo(pressureMax, unit));
            }

            return pressures;
        }



        public override ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {            
            return base.GetSetPointItemList();
        }


        /// <summary>
        /// Both modes are offered by default, and the setter replaces the list without a change
        /// notification.
        /// </summary>
        private List<CJCMode> _CJCModeList = new List<CJCMode> { CJCMode.CJCMode_Inner, CJCMode.CJCMode_Fixed };

        /// <summary>
        /// CJC模式
        /// </summary>
        public List<CJCMode> CJCModeList
        {
            get { return _CJCModeList; }
            set { _CJCModeList = value; }
        }

        /// <summary>
        /// 所选CJC模式
        /// </summary>
        private CJCMode _CJCMode = CJCMode.CJCMode_Inner;

        /// <summary>
        /// 所选CJC模式
        /// </summary>
        public CJCMode CJCModeSelected
        {
            get { return _CJCMode; }
            set
            {
                SetPropertyValue(ref this._CJCMode, value, () => this.CJCModeSelected);
            }
        }

        /// <summary>
        /// CJC数值
        /// </summary>
        private float _CJCValue = 0;


        /// <summary>
        /// CJC数值
        /// </summary>
        public float CJCValue
        {
            get { return _CJCValue; }
            set
            {
                SetPropertyValue(ref this._CJCValue, value, () => this.CJCValue);
            }
        }

        /// <summary>
        /// The compensation wire resistance, starting at 0. It is exposed through
        /// CompenstationWire, which raises notifications under that name.
        /// </summary>
        private double _CompensationWire = 0;
        /// <summary>
        /// 补偿线阻值
        /// </summary>
        public double CompenstationWire
        {
            get { return _CompensationWire; }
            set { SetPropertyValue(ref this._CompensationWire, value, () => this.CompenstationWire); }
        }
    }
}
