using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Accuracy;

using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.Profiles;

namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// Profile for pressure switches. It spreads set points evenly over Range, derives each point's
    /// tolerance from Accuracy, and derives change-rate windows and slow-approach slew rates for
    /// the single, high and low trip points.
    /// </summary>
    [Serializable]
    public class PressureSwitchCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// Helper object to calculate stroke info
        /// </summary>
        private PressureSwitchSignalStrokeHelper _StrokeHelper;
        public PressureSwitchSignalStrokeHelper StrokeHelper
        {
            get
            {
                // Created on first read, so StrokeHelper never returns null unless null is
                // assigned through the setter.
                if (this._StrokeHelper == null)
                {
                    this._StrokeHelper = new PressureSwitchSignalStrokeHelper();
                }
                return this._StrokeHelper;
            }
            set
            {
                this._StrokeHelper = value;
            }
        }

        /// <summary>
        /// Mark for threshold between slewrate control is [double threshold] / 2, unit is rate unit.
        /// </summary>
        private const double THRESHOLD_COEFFICIENT = 2.0;

        private bool _IsOneProcess;
        public bool IsOneProcess
        {
            get
            {
                return this._IsOneProcess;
            }
            set
            {
                SetPropertyValue(ref this._IsOneProcess, value, "IsOneProcess");
            }
        }

        private bool _IsCustomChangeRateRange = false;
        /// <summary>
        /// 设置是否自定义Change Rate Range的范围， 1.0.0.4版本中添加
        /// </summary>
        public bool IsCustomChangeRateRange
        {
            get
            {
                return this._IsCustomChangeRateRange;
            }
            set
            {
                SetPropertyValue(ref this._IsCustomChangeRateRange, value, "IsCustomChangeRateRange");
            }
        }

        private bool _IsCustomLowSlewrateValue = false;
        /// <summary>
        /// 设置是否自定义Low Slewrate Value的范围， 1.0.0.4版本中添加
        /// </summary>
        public bool IsCustomLowSlewrateValue
        {
            get
            {
                return this._IsCustomLowSlewrateValue;
            }
            set
            {
                SetPropertyValue(ref this._IsCustomLowSlewrateValue, value, () => this.IsCustomLowSlewrateValue);
            }
        }

        private bool _IsManual;
        public bool IsManual
        {
            get
            {
                return this._IsManual;
            }
            set
            {
                SetPropertyValue(ref this._IsManual, value, "IsManual");
            }
        }

        private bool _IsControllerAutoCalibration;
        public bool IsControllerAutoCalibration
        {
            get
            {
                return this._IsControllerAutoCalibration;
            }
            set
            {
                SetPropertyValue(ref this._IsControllerAutoCalibration, value, "IsControllerAutoCalibration");
                // Only raises the change notice for the derived flag. The stored false does not
                // persist, because the IsCalibrationModeConfigEnabled getter recomputes the field
                // on every read.
                SetPropertyValue(ref this._IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled", true);
            }
        }

        private bool _CanControllerAutoCalibration;
        public bool CanControllerAutoCalibration
        {
            get
            {
                return this._CanControllerAutoCalibration;
            }
            set
            {
                SetPropertyValue(ref this._CanControllerAutoCalibration, value, "CanControllerAutoCalibration");
                // Same as in IsControllerAutoCalibration: this notifies listeners that the derived
                // flag may have changed.
                SetPropertyValue(ref this._IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled", true);
            }
        }

        private bool _IsCalibrationModeConfigEnabled;
        public bool IsCalibrationModeConfigEnabled
        {
            get
            {
                // Recomputed on each read. Configuration is disabled only when the controller both
                // can and is set to calibrate automatically; every other combination enables it.
                this._IsCalibrationModeConfigEnabled = (!this.CanControllerAutoCalibration) || (!this.IsControllerAutoCalibration);
                return this._IsCalibrationModeConfigEnabled;
            }
        }

        /// <summary>
        /// Only for profile settings UI:  description is not same with IsCustomChangeRateRange
        /// </summary>
        private bool _IsShowOneProcess = true;
        public bool IsShowOneProcess
        {
            get
            {
                return this._IsShowOneProcess;
            }
            set
            {
                SetPropertyValue(ref this._IsShowOneProcess, value, () => this.IsShowOneProcess);
            }
        }

        private double _ControllerAutoCalibrationSwitchToleranceDivide = 5.0;
        /// <summary>
        /// 除以此值，是交换机自动校准时压力点的压力点偏差
        /// </summary>
        public double ControllerAutoCalibrationSwitchToleranceDivide
        {
            get
            {
                return this._ControllerAutoCalibrationSwitchToleranceDivide;
            }
            set
            {
                SetPropertyValue(ref this._ControllerAutoCalibrationSwitchToleranceDivide, value, "ControllerAutoCalibrationSwitchToleranceDivide");
            }
        }

        private PressureAccuracy _Accuracy;

        /// <summary>
        /// 在1.0.0.4中添加，用来根据UUT的精度提示范围
        /// </summary>
        public PressureAccuracy Accuracy
        {
            get
            {
                return this._Accuracy;
            }
            set
            {
                SetPropertyValue(ref this._Accuracy, value, () => this.Accuracy);
            }
        }

        /// <summary>
        /// Minimum set point number
        /// </summary>
        private int _MinimumSetPointNumber = 1;

        /// <summary>
        /// Minimum set point number
        /// </summary>
        public override int MinimumSetPointNumber
        {
            get
            {
                // A stored zero is treated as unset and becomes 1, so the minimum is never
                // reported as 0.
                if (this._MinimumSetPointNumber == 0)
                {
                    this._MinimumSetPointNumber = 1;
                }
                return this._MinimumSetPointNumber;
            }
            set
            {
                SetPropertyValue(ref this._MinimumSetPointNumber, value, () => this.MinimumSetPointNumber);
            }
        }

        #region Functions

        #region APIs to Auto Divide Calibration Points

        /// <summary>
        /// 均分设定点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            // An empty Range gives an empty collection and leaves Points and TestProgramPoints
            // untouched.
            if (Range.IsEmpty())
                return new ObservableCollection<CalibrationPointInfo>();

            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();

            // The span is cut into SetPointNumber + 1 equal steps so neither end of the range
            // becomes a set point. For example, Down 0, Up 10 and 4 points give a step of 2 and
            // the points 2, 4, 6 and 8.
            double range = (Range.Up.P - Range.Down.P) / (SetPointNumber + 1);

            for (int i = 1; i <= SetPointNumber; i++)
            {
                // Points built here are plain switch points with no tolerance or change-rate data.
                // Only the overload that takes a configuration fills those in.
                var singlePoint = new SwitchCalibrationPointInfo
                {
                    SetPoint = DecimalDigitsRound.RoundDouble45(Range.Down.P + range * i, 4),           // 保留小数点后面4位
                    SequenceNumber = i,
                    Unit = Range.Unit.Name,
                };
                points.Add(singlePoint);
            }

            // 设置Sequence
            SequencingService.SetCollectionSequence(points);

            // 生成程序点信息
            RoundSetPoint(points);
            // TestProgramPoints and Points get separate collection instances holding the same
            // point objects.
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>(points);

            // 设置校准点信息
            Points = new ObservableCollection<CalibrationPointInfo>(points);

            return points;
        }

        /// <summary>
        /// 均分设定点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            // An empty Range returns an empty collection and changes nothing.
            if (Range.IsEmpty())
                return new ObservableCollection<CalibrationPointInfo>();

            ObservableCollection<CalibrationPointInfo> points = new ObservableCollection<CalibrationPointInfo>();

            // 因为考虑负数区间情况，故判断数值的大小来确定范围
            var dbList = new List<double> { Range.Down.P, Range.Up.P };
            // Sorting by distance from zero makes dbDown the end nearest zero. For a range of -10
            // to 0, dbDown is 0 and dbUp is -10, so the step is negative and the points run toward
            // -10. With 4 points they are -2, -4, -6 and -8.
            dbList = dbList.OrderBy(b => Math.Abs(b - 0.0)).ToList();

            // 注意：这里先允许Down是负的，不需要在创建前确认范围的Down和Up值
            // 因为创建完后可让用户自己选择Down和Up值，软件只负责创建，保存时再调用软件的检查即可

            var dbDown = dbList[0];
            var dbUp = dbList[1];

            // As in the other overload, a span divided by N + 1 keeps both range ends out of the
            // set points.
            double dbSetPointStep = (dbUp - dbDown) / (SetPointNumber + 1);

            // 根据现有数据计算Tolerance
            double dbAveragePointTolerance = GetSetPointDeviationTolerance();

            for (int i = 1; i <= SetPointNumber; i++)
            {
                double dbSetPoint = dbDown + dbSetPointStep * i;
                SwitchCalibrationPointInfo pointInfo = null;

                // 生成校准点信息
                if (i <= this.Points.Count)
                {
                    // Existing points are reused by position, so their Type and other settings
                    // survive a re-divide. Only the values that CreateCalibrationPointInfo sets
                    // are overwritten. An existing point that is not a SwitchCalibrationPointInfo
                    // becomes null here.
                    pointInfo = this.Points[i - 1] as SwitchCalibrationPointInfo;
                }
                else
                {
                    pointInfo = new SwitchCalibrationPointInfo();
                    // Points added beyond the existing count default to a High trip point.
                    pointInfo.Type = PressureSwitchSetPointControlType.High;
                }

                // 根据已有的值创建设定点信息
                CreateCalibrationPointInfo(ref pointInfo, dbSetPoint);

                points.Add(pointInfo);
            }

            // While the loop ran, the change-rate calculations read TestProgramPoints, which still
            // held the previous list. The list is replaced only after all points are built.
            SequencingService.SetCollectionSequence(points);

            RoundSetPoint(points);
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>(points);

            this.Points = new ObservableCollection<CalibrationPointInfo>(points);

            return points;
        }


        /// <summary>
        /// Initialize the SwitchCalibrationPointInfo properties.
        /// </summary>
        /// <param name="pointInfo">The SwitchCalibrationPointInfo to be initialize.</param>
        /// <param name="setPoint">The value of the pressure.</param>
        public void InitializeCalibrationPointInfo(ref SwitchCalibrationPointInfo pointInfo, double setPoint)
        {
            // Uses the accuracy-based tolerance, which is NaN when Accuracy is missing or its FS
            // percent is 0.
            var tolerance = GetSetPointDeviationTolerance();
            InitializeCalibrationPointInfo(ref pointInfo, setPoint, tolerance);
        }

        /// <summary>
        /// Initialize the SwitchCalibrationPointInfo properties.
        /// </summary>
        /// <param name="pointInfo">The SwitchCalibrationPointInfo to be initialize.</param>
        /// <param name="setPoint">The value of the pressure.</param>
        /// <param name="tolerance">The value of the pressure tolerance.</param>
        public void InitializeCalibrationPointInfo(ref SwitchCalibrationPointInfo pointInfo, double setPoint, double tolerance)
        {
            Pressure pressureTemp = new Pressure(0.0, Range.Unit.Name);
            // 为了更容易地获得已经设置的点信息， 在此直接传入Points.
            var testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, pressureTemp.P, this.TestProgramPoints.Select(p => p.SetPoint));
            // 这里只处理一个TestStroke，复制一份，传入，如果需要两个方向的信息，则直接在UI中添加分别处理。
            pointInfo.Unit = Range.Unit.Name;
            // A NaN set point means unset. Any existing value, such as one being edited, is kept
            // and the setPoint argument is ignored.
            if (double.IsNaN(pointInfo.SetPoint))       // 如果设置点已经存在（例如编辑时，已经有了值），则不做初始化
            {
                pointInfo.SetPoint = setPoint;
            }
            // 设置HighLowSetPoint
            PressureSwitchHighLowCalibrationPointInfo tmpChecker = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            // A plain switch point is replaced by a high/low wrapper. Because pointInfo is passed
            // by ref, the caller's variable then refers to the new object.
            if (tmpChecker == null)
            {
                tmpChecker = new PressureSwitchHighLowCalibrationPointInfo(pointInfo);
                pointInfo = tmpChecker;
            }
            RoundSingleSetPoint(ref pointInfo);
            // 设置压力点偏差
            if (double.IsNaN(pointInfo.SetPointTolerance) || pointInfo.SetPointTolerance == 0.0)      // 改动1.0.0.8
            {
                // NaN and 0 both count as unset, so a tolerance set explicitly to 0 is replaced by
                // the computed one.
                pointInfo.SetPointTolerance = tolerance;
            }
            // 当是HighAndLow类型时，设置压力点偏差
            var typedPoint = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            if (typedPoint != null)
            {
                if (double.IsNaN(typedPoint.HighSetPointTolerance) || typedPoint.HighSetPointTolerance == 0.0)      // 改动1.0.0.8
                {
                    typedPoint.HighSetPointTolerance = tolerance;
                }
                if (double.IsNaN(typedPoint.LowSetPointTolerance) || typedPoint.LowSetPointTolerance == 0.0)      // 改动1.0.0.8
                {
                    typedPoint.LowSetPointTolerance = tolerance;
                }
            }

            // Only the two ChangeRate values are checked, on the assumption that the rising and
            // falling windows are always set together. The high/low windows are rebuilt in the
            // same call.
            if (double.IsNaN(pointInfo.ChangeRateLow) || double.IsNaN(pointInfo.ChangeRateHigh))               // 这里只根据ChangeRate去判断，因为假定下降沿和上升沿同时被设置。
            {
                // 初始化change rate range
                InitializeChangeRateRange(ref pointInfo);
            }
            // A slew rate of 0 counts as unset and is recomputed from the tolerance.
            if (double.IsNaN(pointInfo.LowControlSlewrateValue) || pointInfo.LowControlSlewrateValue == 0.0)    // 改动1.0.0.8
            {
                // 初始化low slewrate value
                InitializeLowSlewrateValue(ref pointInfo);
            }
        }

        /// <summary>
        /// Create Calibration Point Info for PressureSwitch
        /// </summary>
        /// <param name="pointInfo">Created Calibration point info</param>
        /// <param name="setPoint">Set point pressure value</param>
        public void CreateCalibrationPointInfo(ref SwitchCalibrationPointInfo pointInfo, double setPoint)
        {
            // 设定值
            pointInfo.Unit = Range.Unit.Name;
            pointInfo.SetPoint = setPoint;

            // The order matters here. The high/low points must exist before rounding so they are
            // rounded too. The tolerance must be set before the change-rate windows and slew
            // rates, because both are derived from it.
            InitializeHighLowSetPoint(ref pointInfo);

            RoundSingleSetPoint(ref pointInfo);

            // 压力点偏差
            InitializeSetPointTolerance(ref pointInfo);

            // Change Rate Range & Low Control Slewrate Value
            InitializeChangeRateRange(ref pointInfo);
            InitializeLowSlewrateValue(ref pointInfo);
        }

        /// <summary>
        /// May replace pointInfo with a high/low wrapper through ref.
        /// </summary>
        private void InitializeHighLowSetPoint(ref SwitchCalibrationPointInfo pointInfo)
        {
            PressureSwitchHighLowCalibrationPointInfo tmpChecker = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            if (tmpChecker == null)
            {
                tmpChecker = new PressureSwitchHighLowCalibrationPointInfo(pointInfo);
                pointInfo = tmpChecker;
            }

            var hPressure = Range.GetHigherPressure().P;
            var lPressure = Range.GetLowerPressure().P;
            var pressure = pointInfo.SetPoint;

            // Each trip point sits halfway between the set point and its range end. For a range of
            // 0 to 10 and a set point of 4, High is 7 and Low is 2.
            var hPressuteAve = (hPressure + pressure) / 2;
            var lPressuteAve = (lPressure + pressure) / 2;

            tmpChecker.HighSetPoint = hPressuteAve;
            tmpChecker.LowSetPoint = lPressuteAve;
        }

        private void InitializeSetPointTolerance(ref SwitchCalibrationPointInfo pointInfo)
        {
            var tolerance = GetSetPointDeviationTolerance();
            pointInfo.SetPointTolerance = tolerance;

            var typedInfo = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            if (typedInfo != null)
            {
                typedInfo.HighSetPointTolerance = tolerance;
                typedInfo.LowSetPointTolerance = tolerance;
            }
        }

        /// <summary>
        /// Builds the change-rate windows around the set point from the stroke through all current
        /// test program set points. The values read TestProgramPoints, not the point list being
        /// built.
        /// </summary>
        private void InitializeChangeRateRange(ref SwitchCalibrationPointInfo pointInfo)
        {
            Pressure tmpP = null;
            var pressure = new Pressure(0.0, Range.Unit.Name);
            var testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, pressure.P, this.TestProgramPoints.Select(p => p.SetPoint));
            var lPressure = Range.GetLowerPressure();
            var hPressure = Range.GetHigherPressure();
            var pressureRange = new Pressure(Range.GetSpan(), Range.Unit.Name);
            // The allowed change-rate span is the whole range, and the allowed tolerance span runs
            // from 0 to the range span.
            pointInfo.MaxValidChangeRateRange = new PressureRange(lPressure, hPressure);
            pointInfo.MaxValidSetPointToleranceRange = new PressureRange(pressure, pressureRange);
            // 计算ChangeRateLow
            testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, testStroke);           // 针对校准点而言，总是先测试stroke.up这个方向
            // The window half-width is the tolerance times THRESHOLD_COEFFICIENT. A tolerance of
            // 0.05 gives 0.1. ChangeRateLow comes from the Up stroke, because the Up direction is
            // always tested first.
            StrokeHelper.TryGetSlewRateLowNearPressure(out tmpP, testStroke, pointInfo.SetPoint, pointInfo.SetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            pointInfo.ChangeRateLow = tmpP.P;
            // 计算ChangeRateHigh
            testStroke = ~testStroke;
            // Reversing the stroke with ~ gives the opposite direction, which yields
            // ChangeRateHigh.
            StrokeHelper.TryGetSlewRateLowNearPressure(out tmpP, testStroke, pointInfo.SetPoint, pointInfo.SetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            pointInfo.ChangeRateHigh = tmpP.P;

            // 1.0.0.8, 在High，Low的校准点中，需要加上对应的HighLowChangeRateRange：
            var typedPoint = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            if (typedPoint != null)
            {
                Pressure slewRateLow = null;
                Pressure maxValidChangeRateRange = null;
                Pressure minValidChangeRateRange = null;

                testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, testStroke);           // Up方向
                // The high trip point uses its own tolerance. The Up stroke gives the lower bound
                // of its window and the reversed stroke gives the upper bound.
                StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, typedPoint.HighSetPoint, typedPoint.HighSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
                minValidChangeRateRange = slewRateLow;
                testStroke = ~testStroke;
                StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, typedPoint.HighSetPoint, typedPoint.HighSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
                maxValidChangeRateRange = slewRateLow;
                typedPoint.HighSetPointChangeRateRange = new PressureRange(minValidChangeRateRange, maxValidChangeRateRange);

                testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Down, testStroke);           // Down方向
                // The low trip point starts from the Down stroke. Its reverse gives the upper
                // bound of its window.
                StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, typedPoint.LowSetPoint, typedPoint.LowSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
                minValidChangeRateRange = slewRateLow;
                testStroke = ~testStroke;
                StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, typedPoint.LowSetPoint, typedPoint.LowSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
                maxValidChangeRateRange = slewRateLow;
                typedPoint.LowSetPointChangeRateRange = new PressureRange(minValidChangeRateRange, maxValidChangeRateRange);
            }
        }

        private void InitializeLowSlewrateValue(ref SwitchCalibrationPointInfo pointInfo)
        {
            // The slow-approach rate is one tenth of the tolerance, so 0.05 gives 0.005. A zero
            // tolerance gives 1e-8 so the rate is never 0. A NaN tolerance leaves the rate NaN.
            pointInfo.LowControlSlewrateValue = Math.Abs(pointInfo.SetPointTolerance) == 0.0 ? 0.00000001 : Math.Abs(pointInfo.SetPointTolerance) / 10;

            var typedPoint = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            if (typedPoint != null)
            {
                typedPoint.HighSetPointLowControlSlewrateValue = Math.Abs(typedPoint.HighSetPointTolerance) == 0.0 ? 0.00000001 : Math.Abs(typedPoint.HighSetPointTolerance) / 10;
                typedPoint.LowSetPointLowControlSlewrateValue = Math.Abs(typedPoint.LowSetPointTolerance) == 0.0 ? 0.00000001 : Math.Abs(typedPoint.LowSetPointTolerance) / 10;
            }
        }

        public void RoundSingleSetPoint(ref SwitchCalibrationPointInfo pointInfo)
        {
            // Four decimal places, matching AutoDivideSetPoints.
            RoundSingleSetPoint(ref pointInfo, 4);
        }

        public void RoundSingleSetPoint(ref SwitchCalibrationPointInfo pointInfo, int decimalLength)
        {
            // Uses RoundDouble, not the RoundDouble45 used when dividing points.
            pointInfo.SetPoint = DecimalDigitsRound.RoundDouble(pointInfo.SetPoint, decimalLength);

            var typedPoint = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            if (typedPoint != null)
            {
                typedPoint.HighSetPoint = DecimalDigitsRound.RoundDouble(typedPoint.HighSetPoint, decimalLength);
                typedPoint.LowSetPoint = DecimalDigitsRound.RoundDouble(typedPoint.LowSetPoint, decimalLength);
            }
        }

        public void UpdateSetPoint(ref SwitchCalibrationPointInfo pointInfo)
        {
            var typedPoint = pointInfo as PressureSwitchHighLowCalibrationPointInfo;
            if (typedPoint != null)
            {
                if (typedPoint.Type == PressureSwitchSetPointControlType.HighAndLow)
                {
                    // For HighAndLow, the set point is the midpoint of the two trip points. High
                    // and Low types instead copy the set point onto their own trip point. Points
                    // that are not high/low are left unchanged.
                    typedPoint.SetPoint = (typedPoint.HighSetPoint + typedPoint.LowSetPoint) / 2;
                }
                else if (pointInfo.Type == PressureSwitchSetPointControlType.High)
                {
                    typedPoint.HighSetPoint = typedPoint.SetPoint;
                }
                else if (pointInfo.Type == PressureSwitchSetPointControlType.Low)
                {
                    typedPoint.LowSetPoint = typedPoint.SetPoint;
                }
            }
        }

        public void RecalculateChangeRateRange(ref SwitchCalibrationPointInfo pointInfo)
        {
            Pressure tmpP = null;
            var pressure = new Pressure(0.0, Range.Unit.Name);
            var testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, pressure.P, this.TestProgramPoints.Select(p => p.SetPoint));
            // Low points are measured on the Down stroke and all others on the Up stroke. The
            // reversed stroke then gives ChangeRateHigh.
            if (pointInfo.Type == PressureSwitchSetPointControlType.Low)
            {
                testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Down, testStroke);
            }
            else
            {
                testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, testStroke);
            }
            StrokeHelper.TryGetSlewRateLowNearPressure(out tmpP, testStroke, pointInfo.SetPoint, pointInfo.SetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            pointInfo.ChangeRateLow = tmpP.P;
            // 计算ChangeRateHigh
            testStroke = ~testStroke;
            StrokeHelper.TryGetSlewRateLowNearPressure(out tmpP, testStroke, pointInfo.SetPoint, pointInfo.SetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            pointInfo.ChangeRateHigh = tmpP.P;
        }

        public void RecalculateLowSlewrateValue(ref SwitchCalibrationPointInfo pointInfo)
        {
            pointInfo.LowControlSlewrateValue = Math.Abs(pointInfo.SetPointTolerance) == 0.0 ? 0.00000001 : Math.Abs(pointInfo.SetPointTolerance) / 10;
        }

        /// <summary>
        /// Recomputes only the high trip point's window, using the Up stroke followed by its
        /// reverse.
        /// </summary>
        public void RecalculateHighChangeRateRange(ref PressureSwitchHighLowCalibrationPointInfo pointInfo)
        {
            // 在High，Low的校准点中，需要加上对应的HighLowChangeRateRange：
            Pressure tmpP = null;
            var pressure = new Pressure(0.0, Range.Unit.Name);
            var testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, pressure.P, this.TestProgramPoints.Select(p => p.SetPoint));
            Pressure slewRateLow = null;
            Pressure maxValidChangeRateRange = null;
            Pressure minValidChangeRateRange = null;

            testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, testStroke);           // Up方向
            StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, pointInfo.HighSetPoint, pointInfo.HighSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            minValidChangeRateRange = slewRateLow;
            testStroke = ~testStroke;
            StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, pointInfo.HighSetPoint, pointInfo.HighSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            maxValidChangeRateRange = slewRateLow;
            pointInfo.HighSetPointChangeRateRange = new PressureRange(minValidChangeRateRange, maxValidChangeRateRange);
        }

        public void RecalculateHighSetPointLowControlSlewrateValue(ref PressureSwitchHighLowCalibrationPointInfo pointInfo)
        {
            pointInfo.HighSetPointLowControlSlewrateValue = Math.Abs(pointInfo.HighSetPointTolerance) == 0.0 ? 0.00000001 : Math.Abs(pointInfo.HighSetPointTolerance) / 10;
        }

        /// <summary>
        /// Recomputes only the low trip point's window, using the Down stroke followed by its
        /// reverse.
        /// </summary>
        public void RecalculateLowChangeRateRange(ref PressureSwitchHighLowCalibrationPointInfo pointInfo)
        {
            Pressure tmpP = null;
            var pressure = new Pressure(0.0, Range.Unit.Name);
            var testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Up, pressure.P, this.TestProgramPoints.Select(p => p.SetPoint));
            Pressure slewRateLow = null;
            Pressure maxValidChangeRateRange = null;
            Pressure minValidChangeRateRange = null;

            testStroke = StrokeHelper.CalculateStrokeInfo(TestStroke.Down, testStroke);           // Down方向  
            StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, pointInfo.LowSetPoint, pointInfo.LowSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            minValidChangeRateRange = slewRateLow;
            testStroke = ~testStroke;
            StrokeHelper.TryGetSlewRateLowNearPressure(out slewRateLow, testStroke, pointInfo.LowSetPoint, pointInfo.LowSetPointTolerance * THRESHOLD_COEFFICIENT, Range);
            maxValidChangeRateRange = slewRateLow;
            pointInfo.LowSetPointChangeRateRange = new PressureRange(minValidChangeRateRange, maxValidChangeRateRange);
        }

        public void RecalculateLowSetPointLowControlSlewrateValue(ref PressureSwitchHighLowCalibrationPointInfo pointInfo)
        {
            pointInfo.LowSetPointLowControlSlewrateValue = Math.Abs(pointInfo.LowSetPointTolerance) == 0.0 ? 0.00000001 : Math.Abs(pointInfo.LowSetPointTolerance) / 10;
        }

        /// <summary>
        /// 获取压力点偏差
        /// </summary>
        /// <returns>压力点偏差。单位与Range的单位相同，Range的单位由Functional确定。</returns>
        public double GetSetPointDeviationTolerance()
        {
            double dbTolerance = double.NaN;
            var dbSpan = this.Range.GetSpan();

            // The tolerance is the span times the full-scale percent divided by 100. A span of 10
            // at 0.25 % gives 0.025. The result is NaN when Accuracy is null or its percent is 0.
            if (this.Accuracy != null && this.Accuracy.FSPercent != 0.0)
            {
                dbTolerance = (dbSpan * (this.Accuracy.FSPercent) / 100.0);
            }

            return dbTolerance;
        }

        #endregion

        #endregion

        #region 提示消息

        /// <summary>
        /// 返回该校准策略的相关调用信息，提示用户
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives an empty string unless there are points, a division method and a nonzero cycle
            // count.
            if ((Points != null && Points.Count > 0) && DivisionMethod != null && Cycles != 0)
            {
                string strSetPoints = string.Empty;

                for (int i = 0; i < Points.Count; i++)
                {
                    if (i == 0)
                        strSetPoints = Points[i].ToString();
                    else
                        strSetPoints += ", " + Points[i].ToString();
                }

                string output = string.Empty;
                output += string.Format("{0}:{1};   {2}:{3}",
                    LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"),
                    Cycles,
                    LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"),
                    strSetPoints);

                return output;
            }

            return string.Empty;
        }

        #endregion
    }
}
