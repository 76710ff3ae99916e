/*
 * Holds the settings of a process-quantity calibration profile and turns them into calibration set
 * points. The input-signal bounds start as NaN, and IsEmpty, RangeType and the point-division
 * methods test them before doing anything else. AutoDivideSetPoints builds an ascending pass with
 * GetOneWayCalibrationPoints and adds a descending pass according to DivisionMethod. It then
 * numbers the points, stores the result in Points, and leaves the full run order in
 * TestProgramPoints. Choosing a cold-junction mode sets IsFixed, which reads true only when the
 * input signal type is a thermocouple type. RTDIndicatorCalibrationProfile divides its own
 * UpValue/DownValue bounds instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel.Calibration.Profiles.Process
{
    /// <summary>
    /// 过程量校准模板
    /// </summary>
    [Serializable]
    public class ProcessCalibrationProfile : CalibrationProfileBase
    {
        #region Constructors

        /// <summary>
        /// 初始化 <see cref="ProcessCalibrationProfile"/> 类的新实例。
        /// </summary>
        public ProcessCalibrationProfile()
            : base()
        {
            // Both point lists start empty so callers can read them before any division has run;
            // the division methods later replace them with new instances rather than clearing
            // these ones.
            Points = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Cycles = 1;
            TemperatureDigit = 1;    //过程量默认小数位数为1
        }

        #endregion Constructors

        #region Properties

        #region dispaly

        /// <summary>
        /// 输入信号类型
        /// </summary>
        private UUTType _InputSignalType;
        /// <summary>
        /// Changing the signal type changes IsTC and therefore what IsFixed reports, without
        /// touching the stored _IsFixed flag.
        /// </summary>
        public UUTType InputSignalType 
        {
            get { return _InputSignalType; }
            set
            {
                SetPropertyValue(ref _InputSignalType, value, () => InputSignalType);
            }
        }

        private bool _IsFixed = false;
        /// <summary>
        /// 热电偶补偿导线使用方式
        /// true   固定
        /// false  不固定
        /// </summary>
        public bool IsFixed
        {
            // The stored flag is masked by IsTC: with a non-thermocouple signal type this reads
            // false even after true was set, and reads true again once a thermocouple type is
            // chosen.
            get { return _IsFixed && IsTC; }
            set
            {
                SetPropertyValue(ref _IsFixed, value, () => IsFixed);
            }
        }

        /// <summary>
        /// 输入信号热电偶类型时值为true
        /// </summary>
        public bool IsTC
        {
            get
            {
                // Each read rebuilds the thermocouple type list through IsTCType, so the answer
                // always follows the current InputSignalType; nothing is cached.
                return IsTCType(InputSignalType);
            }
        }
        private int _TemperatureDigit;
        /// <summary>
        /// 温度小数位数
        /// </summary>
        public int TemperatureDigit 
        {
            get { return _TemperatureDigit; }
            set
            {
                SetPropertyValue(ref _TemperatureDigit, value, () => TemperatureDigit);
            }
        }

        #endregion

        #region Common Task Profile

        private int _NegativeSetPointNumber;
        /// <summary>
        /// 0  显示绝对值
        /// 1  显示有负号
        /// </summary>
        public int NegativeSetPointNumber 
        {
            get { return _NegativeSetPointNumber; }
            set
            {
                SetPropertyValue(ref _NegativeSetPointNumber, value, () => NegativeSetPointNumber);
            }
        }

        /// <summary>
        /// 压力档位类型
        /// </summary>
        public Pro_RangeType RangeType
        {
            get
            {
                // Either bound missing gives Null first; every comparison with NaN is false, so
                // without this check an unset range would fall through to PositiveNegativeRange.
                if (IsEmpty())
                    return Pro_RangeType.Null;

                // Zero satisfies both sign tests, so the order decides: LRV 0 and URV 0 match here
                // and give PositiveRange; LRV -10 and URV 0 give NegativeRange; LRV -10 and URV 50
                // reach the final return.
                if (this.InputSignalLRV >= 0.0d && this.InputSignalURV >= 0.0d)
                    return Pro_RangeType.PositiveRange;
                if (this.InputSignalLRV <= 0.0d && this.InputSignalURV <= 0.0d)
                    return Pro_RangeType.NegativeRange;

                return Pro_RangeType.PositiveNegativeRange;
            }
        }

        /// <summary>
        /// NaN marks the bound as not yet entered; IsEmpty, RangeType and InputSignalString all
        /// treat it that way.
        /// </summary>
        private double _InputSignalURV = double.NaN;

        /// <summary>
        /// 上限、实际值、高限
        /// </summary>
        public double InputSignalURV
        {
            get { return _InputSignalURV; }
            set
            {
                SetPropertyValue(ref _InputSignalURV, value, () => InputSignalURV);
            }
        }

        private double _InputSignalLRV = double.NaN;

        /// <summary>
        /// 下限、实际值、量程下限
        /// </summary>
        public double InputSignalLRV
        {
            get { return _InputSignalLRV; }
            set
            {
                SetPropertyValue(ref _InputSignalLRV, value, () => InputSignalLRV);
            }
        }

        private int _CollectionTimes = 4;
        /// <summary>
        /// 采点次数
        /// </summary>
        public int CollectionTimes
        {
            get { return _CollectionTimes; }
            set
            {
                SetPropertyValue(ref _CollectionTimes, value, () => CollectionTimes);
            }
        }

        private bool _IsShowCollectionTimes = true;
        /// <summary>
        /// 是否显示采点次数
        /// </summary>
        public virtual bool IsShowCollectionTimes
        {
            get { return _IsShowCollectionTimes; }
            set
            {
                SetPropertyValue(ref _IsShowCollectionTimes, value, () => IsShowCollectionTimes);
            }
        }

        private double _DelayCollectionTimes=0;
        /// <summary>
        /// 延识采样时间
        /// </summary>
        public double DelayCollectionTimes
        {
            get { return _DelayCollectionTimes; }
            set
            {
                SetPropertyValue(ref _DelayCollectionTimes, value, () => DelayCollectionTimes);
            }
        }

        private bool _IsShowDelayCollectionTimes = true;
        /// <summary>
        /// 是否显示延迟采样时间
        /// </summary>
        public virtual bool IsShowDelayCollectionTimes
        {
            get { return _IsShowDelayCollectionTimes; }
            set
            {
                SetPropertyValue(ref _IsShowDelayCollectionTimes, value, () => IsShowDelayCollectionTimes);
            }
        }

        private string _InputSignalUnit = string.Empty;

        /// <summary>
        /// 输入信号单位
        /// </summary>
        public string InputSignalUnit
        {
            get 
            {
                return _InputSignalUnit;
            }
            set
            {
                SetPropertyValue(ref _InputSignalUnit, value, () => InputSignalUnit);
            }
        }

        private string _InputSignalString;
        /// <summary>
        /// 输入信号显示字符串
        /// </summary>
        public string InputSignalString
        {
            get
            {
                // The getter overwrites the backing field whenever both bounds and a unit are
                // present, e.g. LRV 0, URV 100, unit °C gives (0～100)°C; otherwise it returns the
                // value last set or built. The numbers use current-culture formatting, and this
                // assignment bypasses SetPropertyValue.
                if (!double.IsNaN(InputSignalURV) && !double.IsNaN(InputSignalLRV) && !string.IsNullOrEmpty(InputSignalUnit))
                {
                    _InputSignalString = "(" + InputSignalLRV.ToString() + "～" + InputSignalURV.ToString() + ")" + InputSignalUnit;
                }
                return _InputSignalString;
            }
            set
            {
                SetPropertyValue(ref _InputSignalString, value, () => InputSignalString);
            }
        }

        private bool _IsConverselyCalibration;
        /// <summary>
        /// 反向校准
        /// </summary>
        public bool IsConverselyCalibration
        {
            get { return _IsConverselyCalibration; }
            set
            {
                // Uses the property-name string overload, so renaming the property requires
                // changing this string as well.
                SetPropertyValue(ref _IsConverselyCalibration, value, "IsConverselyCalibration");
            }
        }

        private bool _IsShowConverselyCal;
        /// <summary>
        /// 是否显示反向校准的复选框
        /// </summary>
        public bool IsShowConverselyCal
        {
            get { return _IsShowConverselyCal; }
            set
            {
                SetPropertyValue(ref _IsShowConverselyCal, value, () => IsShowConverselyCal);
            }
        }
        /// <summary>
        /// Offers two modes, internal and fixed; the setter assigns the list directly instead of
        /// going through SetPropertyValue.
        /// </summary>
        private List<CJCMode> _CJCModeList = new List<CJCMode>() { CJCMode.CJCMode_Inner, CJCMode.CJCMode_Fixed };
        /// <summary>
        /// 热电偶校准方式
        /// </summary>
        public List<CJCMode> CJCModeList
        {
            get
            {
                return _CJCModeList;
            }
            set
            {
                _CJCModeList = value;
            }
        }

        private CJCMode _CJCModeSelected = CJCMode.CJCMode_Inner;
        /// <summary>
        /// 热电偶校准方式
        /// </summary>
        public CJCMode CJCModeSelected
        {
            get
            {
                return _CJCModeSelected;
            }
            set
            {
                // Modes are compared by CJCModeType, not by reference, so any instance carrying
                // the fixed type switches IsFixed on. IsFixed is updated before the selection
                // itself is stored.
                if (value.CJCModeType == CJCMode.CJCMode_Fixed.CJCModeType)
                {
                    IsFixed = true;
                }
                else
                {
                    IsFixed = false;
                }
                SetPropertyValue(ref _CJCModeSelected, value, () => CJCModeSelected);
            }
        }

        private float _CJCValue = 0;
        /// <summary>
        /// 冷端补偿值
        /// </summary>
        public float CJCValue
        {
            get { return _CJCValue; }
            set
            {
                SetPropertyValue(ref _CJCValue, value, () => CJCValue);
            }
        }

        private double _CompensationWire = 0;
        /// <summary>
        /// 热电阻导线补偿
        /// </summary>
        public double CompenstationWire
        {
            get { return _CompensationWire; }
            set
            {
                SetPropertyValue(ref _CompensationWire, value, () => CompenstationWire);
            }
        }
        /// <summary>
        /// 补偿方式
        /// </summary>
        public string CJCStateDescription
        {
            get
            {
                // Internal mode gives the localized automatic label. Every other mode gives the
                // fixed label, a space, then CJCValue and the input unit; for example, CJCValue 20
                // with unit °C ends in 20°C.
                if (CJCModeSelected.CJCModeType == CJCMode.CJCMode_Inner.CJCModeType)
                    return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_AUTO");
                return string.Format("{0} {1}{2}", LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TEMP_CJC_MODE_FIXED"), CJCValue, InputSignalUnit);
            }
        }
        #endregion Common Task Profile

        #endregion Properties

        #region Methods
        /// <summary>
        /// 计算仪表盘输入信号的设置点
        /// </summary>
        /// <returns></returns>
        public virtual ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            // This version returns a new empty collection on every call.
            return new ObservableCollection<TestItemCalibrationPointSettings>();
        }

        /// <summary>
        /// 判断小类名称是否属于热电偶类型
        /// </summary>
        /// <param name="uutType"></param>
        /// <returns></returns>
        public virtual bool IsTCType(UUTType uutType)
        {
            bool result = false;
            // List.Contains matches with Equals, so the result depends on how UUTType defines
            // equality.
            if (GetTCUUTTypeList().Contains(uutType))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 获取所有的热电偶UUT类型
        /// </summary>
        /// <returns></returns>
        private List<UUTType> GetTCUUTTypeList()
        {
            List<UUTType> TCUUTTypesList = new List<UUTType>();
            // The sub-types of both parent temperature types fetched below are merged into one
            // flat list.
            int[] uutTypeIDArray = { 200000, 200100 };
            // All is used only to walk every element: each lambda returns true, so the walk never
            // stops early, and its bool result is discarded.
            uutTypeIDArray.All((uutTypeID) =>
            {
                UUTType config = UUTTypeHelper.GetTemperatureUUTType(uutTypeID);
                config.SubUUTTypeList.All((graduationType) =>
                {
                    TCUUTTypesList.Add(graduationType);
                    return true;
                });
                return true;
            });
            return TCUUTTypesList;
        }


        /// <summary>
        /// 自动分割设置点（默认方式全程一次上升方式）
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            // With either bound missing, this returns an empty collection and leaves Points and
            // TestProgramPoints as they were.
            if (IsEmpty())
            {
                return new ObservableCollection<CalibrationPointInfo>();
            }

            ObservableCollection<CalibrationPointInfo> Source = new ObservableCollection<CalibrationPointInfo>();
            // TestProgramPoints is replaced rather than cleared, so a collection obtained earlier
            // keeps its old contents.
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();

            #region 根据校准起始点、点数默认分割设定点
            // Example with LRV 0, URV 100 and SetPointNumber 3: the up pass is 0, 50, 100, and
            // both lists receive these same objects.
            if (this.DivisionMethod == CalibrationPointDivisionMethod.OneWay)  //一上全程
            {
                ObservableCollection<CalibrationPointInfo> up = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                foreach (CalibrationPointInfo item in up)
                {
                    Source.Add(item);
                    TestProgramPoints.Add(item);
                }
            }
            else if (this.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)    //全程对称
            {
                // Up and down come from separate calls, so they hold distinct objects. If the down
                // pass reused the up objects, numbering the reversed half of TestProgramPoints
                // would overwrite the SequenceNumber of the up points.
                ObservableCollection<CalibrationPointInfo> up = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                ObservableCollection<CalibrationPointInfo> down = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                foreach (CalibrationPointInfo item in up)
                {
                    Source.Add(item);
                    TestProgramPoints.Add(item);
                }

                // With the example values, Source stays 0, 50, 100 while TestProgramPoints becomes
                // 0, 50, 100, 100, 50, 0, repeating the top point.
                for (int i = down.Count - 1; i >= 0; i--)
                {
                    TestProgramPoints.Add(down[i]);
                }

            }
            else if (this.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)    //全程往返
            {
                ObservableCollection<CalibrationPointInfo> up = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                ObservableCollection<CalibrationPointInfo> down = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                foreach (CalibrationPointInfo item in up)
                {
                    Source.Add(item);
                    TestProgramPoints.Add(item);
                }

                // Starting at Count - 2 skips the top point so it isn't repeated: both lists
                // become 0, 50, 100, 50, 0. Any DivisionMethod value not handled here leaves both
                // lists empty.
                for (int i = down.Count - 2; i >= 0; i--)
                {
                    Source.Add(down[i]);
                    TestProgramPoints.Add(down[i]);
                }
            }
            #endregion

            #region 自动编号
            // TestProgramPoints is numbered first and Source second; where the two lists share
            // objects they sit at the same positions, so both loops assign the same numbers.
            for (int i = 0; i < TestProgramPoints.Count; i++)
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }
            for (int i = 0; i < Source.Count; i++)
            {
                Source[i].SequenceNumber = i + 1;
            }
            #endregion

            //对四舍五入后一样的点进行去重
            RoundSetPoint(Source);
           
            // Source becomes Points only after RoundSetPoint has run on it; TestProgramPoints is
            // not passed to RoundSetPoint.
            this.Points = Source;
            return Source;
        }

        /// <summary>
        /// 模块自动分割设置点
        /// </summary>
        /// <param name="config">校准配置</param>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            if (IsEmpty())
            {
                return new ObservableCollection<CalibrationPointInfo>();
            }

            // OneWay, RoundTrip, and Symmetric under a given non-JJG standard all go to the
            // parameterless overload. Only Symmetric with a null config or the JJG standard
            // continues below.
            if (this.DivisionMethod ==CalibrationPointDivisionMethod.OneWay || 
                this.DivisionMethod ==CalibrationPointDivisionMethod.RoundTrip ||
                (this.DivisionMethod ==CalibrationPointDivisionMethod.Symmetric && config!=null && config.StandardType!=IndustryStandardType.JJG))
            {
                return AutoDivideSetPoints();
            }

            ObservableCollection<CalibrationPointInfo> Source = new ObservableCollection<CalibrationPointInfo>();
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();

            #region 根据校准起始点、点数默认分割设定点

            #region 全程对称
            // Builds the same lists as the symmetric branch of the parameterless overload: Source
            // gets the up pass only, and TestProgramPoints gets up followed by the reversed down
            // pass. Any other DivisionMethod reaching this point leaves both lists empty.
            if (this.DivisionMethod ==CalibrationPointDivisionMethod.Symmetric)
            {
                ObservableCollection<CalibrationPointInfo> up = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                ObservableCollection<CalibrationPointInfo> down = GetOneWayCalibrationPoints(InputSignalLRV, InputSignalURV, InputSignalUnit, SetPointNumber);
                foreach (CalibrationPointInfo item in up)
                {
                    Source.Add(item);
                    TestProgramPoints.Add(item);
                }

                for (int i = down.Count - 1; i >= 0; i--)
                {
                    TestProgramPoints.Add(down[i]);
                }

            }
            #endregion

            #endregion

            #region 自动编号
            // The down objects are separate instances, so giving them numbers 4 to 6 (for three
            // points) does not renumber the up objects shared with Source.
            for (int i = 0; i < TestProgramPoints.Count; i++)
            {
                TestProgramPoints[i].SequenceNumber = i + 1;
            }
            for (int i = 0; i < Source.Count; i++)
            {
                Source[i].SequenceNumber = i + 1;
            }
            #endregion

            //对四舍五入后一样的点进行去重
            RoundSetPoint(Source);
           
            this.Points = Source;
            return Source;

        }



        /// <summary>
        /// 获取一上过程量校准点
        /// </summary>
        /// <param name="pressureMin"></param>
        /// <param name="pressureMax"></param>
        /// <returns></returns>
        public virtual ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            ObservableCollection<CalibrationPointInfo> points;

            //量程上下限均不大于零时交换上下限
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                // When both bounds are at or below zero they are swapped, so the points run from
                // the value nearest zero outward; e.g. -100 and 0 become min 0 and max -100. Equal
                // bounds stay as they are because min < max fails.
                var temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }
            points = new ObservableCollection<CalibrationPointInfo>();

            if (pointCount >= 2)
            {
                // The offset can be negative after the swap: 0 to -100 with five points gives -25
                // and the points 0, -25, -50, -75, -100.
                double offset = (pressureMax - pressureMin) / (pointCount - 1);

                points.Add(new CalibrationPointInfo(pressureMin, unit));

                for (int i = 1; i < pointCount - 1; ++i)
                {
                    // Only interior points are rounded to four decimals; the end points keep the
                    // exact bounds. Example: 0 to 10 with four points gives 0, 3.3333, 6.6667, 10.
                    double temp = Math.Round(pressureMin + offset * i, 4);
                    points.Add(new CalibrationPointInfo(temp, unit));
                }

                points.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            else
            {
                // A count below two, including zero or negative counts, still yields both bounds,
                // so the result always has at least two points; with equal bounds these two points
                // have the same value.
                points.Add(new CalibrationPointInfo(pressureMin, unit));
                points.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            return points;
        }

        /// <summary>
        /// 判断上下限是否有值
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Either bound missing counts as empty; the unit is not checked.
            if (double.IsNaN(InputSignalLRV) || double.IsNaN(InputSignalURV))
            {
                return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// RTD温度指示校准模板
    /// </summary>
    [Serializable]
    public class RTDIndicatorCalibrationProfile:ProcessCalibrationProfile
    {
        private double _SetPointCount = double.NaN;

        /// <summary>
        /// UpValue and DownValue start as NaN and are the bounds this class divides, in place of
        /// InputSignalURV and InputSignalLRV.
        /// </summary>
        private double _UpValue = double.NaN;
        /// <summary>
        /// 输入信号最大值
        /// </summary>
        public double UpValue
        {
            get { return _UpValue; }
            set
            {
                SetPropertyValue(ref _UpValue, value, "UpValue");
            }
        }

        private double _DownValue = double.NaN;
        /// <summary>
        /// 输入信号下的最小值
        /// </summary>
        public double DownValue
        {
            get { return _DownValue; }
            set
            {
                SetPropertyValue(ref _DownValue, value, "DownValue");
            }
        }

        private string _ValueUnit;
        /// <summary>
        /// 输入信号单位
        /// </summary>
        public string ValueUnit
        {
            get { return _ValueUnit; }
            set
            {
                SetPropertyValue(ref _ValueUnit, value, "ValueUnit");
            }
        }

        private string _Range;
        /// <summary>
        /// 校准的测量范围
        /// </summary>
        public string Range
        {
            get
            {
                // Built like InputSignalString: the getter overwrites the field when both bounds
                // and ValueUnit are present, e.g. DownValue 0, UpValue 150, unit Ω gives (0～150)Ω,
                // and otherwise returns the last stored value.
                if (!double.IsNaN(UpValue) && !double.IsNaN(DownValue) && !string.IsNullOrEmpty(ValueUnit))
                {
                    _Range = "(" + DownValue + "～" + UpValue + ")" + ValueUnit;
                }
                return _Range;
            }
            set { SetPropertyValue(ref _Range, value, "Range"); }
        }
        /// <summary>
        /// 自动分割设置点（默认方式全程一次上升方式）
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            // Points is reset on each call. The descending pass goes into Points as well,
            // giving 2 × count points with the top value repeated.
            this.Points = new ObservableCollection<CalibrationPointInfo>();

            // No IsEmpty test runs here, so NaN bounds pass straight through: all the comparisons
            // fail, no swap happens, and every point value is NaN. TestProgramPoints is left
            // untouched and RoundSetPoint is not called.
            ObservableCollection<CalibrationPointInfo> up = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            ObservableCollection<CalibrationPointInfo> down = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            foreach (CalibrationPointInfo item in up)
            {
                this.Points.Add(item);
            }

            // The down objects are distinct instances, so numbering positions 4 to 6 (for three
            // points) does not renumber the up objects.
            for (int i = down.Count - 1; i >= 0; i--)
            {
                this.Points.Add(down[i]);
            }

            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].SequenceNumber = i + 1;
            }
            return Points;
        }

        /// <summary>
        /// 模块自动分割设置点
        /// </summary>
        /// <param name="config">校准配置</param>
        /// <returns></returns>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            // The config argument is not read; Points is rebuilt from the ascending pass alone,
            // e.g. 0, 50, 100 numbered 1 to 3.
            this.Points = new ObservableCollection<CalibrationPointInfo>();

            ObservableCollection<CalibrationPointInfo> up = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            ObservableCollection<CalibrationPointInfo> down = GetOneWayCalibrationPoints(DownValue, UpValue, ValueUnit, SetPointNumber);
            foreach (CalibrationPointInfo item in up)
            {
                this.Points.Add(item);
            }

            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].SequenceNumber = i + 1;
            }
            return Points;
        }

        /// <summary>
        /// 获取一上过程量校准点
        /// </summary>
        /// <param name="pressureMin"></param>
        /// <param name="pressureMax"></param>
        /// <returns></returns>
        public virtual ObservableCollection<CalibrationPointInfo> GetOneWayCalibrationPoints(double pressureMin, double pressureMax, string unit, int pointCount)
        {
            // This declares a new virtual member that hides the base GetOneWayCalibrationPoints
            // rather than overriding it. Calls through a ProcessCalibrationProfile reference reach
            // the base version, calls made in this class reach this one, and both bodies compute
            // the same points.
            ObservableCollection<CalibrationPointInfo> points;

            //量程上下限均不大于零时交换上下限
            if (pressureMin <= 0 && pressureMax <= 0 && pressureMin < pressureMax)
            {
                var temp = pressureMin;
                pressureMin = pressureMax;
                pressureMax = temp;
            }
            points = new ObservableCollection<CalibrationPointInfo>();

            if (pointCount >= 2)
            {
                double offset = (pressureMax - pressureMin) / (pointCount - 1);

                points.Add(new CalibrationPointInfo(pressureMin, unit));

                for (int i = 1; i < pointCount - 1; ++i)
                {
                    double temp = Math.Round(pressureMin + offset * i, 4);
                    points.Add(new CalibrationPointInfo(temp, unit));
                }

                points.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            else
            {
                points.Add(new CalibrationPointInfo(pressureMin, unit));
                points.Add(new CalibrationPointInfo(pressureMax, unit));
            }
            return points;
        }

        /// <summary>
        /// 计算仪表盘输入信号的设置点
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            // Forwards to the base version, so the result is a new empty collection.
            return base.GetSetPointItemList();
        }
    }
}
