/*
 * Keeps the calibration record of a pressure sensor whose readings are an output signal.
 * Initialize and InitilizeProfile build one result per profile set point, each holding one record
 * per cycle, and fix UUTDecimalDigits and ReferenceDecimalDigits, which every later rounding step
 * uses. Calculate runs CalculateTolerance before CalculateSensorError, because the error checks
 * compare against ToleranceOfBase. The checks convert reference values with PressureToEMF and set
 * the per-item statuses and the overall result. The TestItemOf* statuses are shared state that
 * decide whether the descending half of each record is checked, and the same results feed charts,
 * repeatability groups and uncertainty assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Uncertainty;

using Cal2.Util;
using Cal2.Core.Services;
using System.Collections.Generic;
using Cal2Chart.Helper;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.Device.Interfaces;
using Cal2.Wpf.ModuleBase.Views;
using NPOI.SS.Formula.Functions;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 返回实体类（以ISO17025标准）
    /// </summary>
    [Serializable]
    public class ISO17025_PressureSensor_TestData : TestDataBase
    {
        #region Constructor

        /// <summary>
        /// Parameterless constructor. Initialize returns at once while UUTInfo is null, so in that
        /// case SetPointResult stays unset until Initialize or InitilizeProfile runs again with a
        /// sensor attached.
        /// </summary>
        public ISO17025_PressureSensor_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor stores the sensor, profile and accuracy, and Initialize then builds
        /// the set points with ReferenceDecimalDigits equal to UUTDecimalDigits plus one. The
        /// range-based override comes afterwards on purpose: Initialize assigns
        /// ReferenceDecimalDigits itself, so calling it later would undo the value taken from
        /// Range.GetRoundDigits(6). The cast assumes the sensor info is a PressureSensorInfo.
        /// </summary>
        public ISO17025_PressureSensor_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
            var realUUTInfo = uutInfo as PressureSensorInfo;
            if (realUUTInfo.Range.IsValidRange())
            {
                ReferenceDecimalDigits = realUUTInfo.Range.GetRoundDigits(6);
            }
        }

        #endregion

        /// <summary>
        /// Builds a new list on every read, in the fixed order base, hysteresis, repeatability,
        /// linearity. IsValidData and IsPass evaluate it, and changing the returned list does not
        /// change the properties.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfBaseError,
                    TestItemOfHysteresisError,
                    TestItemOfRepeatabilityError,
                    TestItemOfLinearityError
                };
            }
        }

        /// <summary>
        /// 初始化校准项
        /// </summary>
        public void InitialCalibrationItems()
        {
            // Parameterless form used by InitilizeProfile. It applies only the profile defaults
            // and reads no per-record calibration item settings.
            InitialCalibrationItemsByProfile();
        }

        /// <summary>
        /// Initial CalibrationItems By Profile
        /// </summary>
        public void InitialCalibrationItemsByProfile()
        {
            // Resets the four items to their profile defaults. Base error is switched on, and
            // because its new status is InCalibration its setter does not cascade NotCalibration
            // to the other items. Repeatability gets its check flag set but its status stays
            // NotCalibration, and linearity stays NotCalibration, so neither takes part in this
            // class's calculations.
            IsCheckBaseError = true;
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            // A OneWay profile takes readings in one direction only, so there is no descending
            // reading to compare and hysteresis is disabled. A null profile falls through to the
            // else branch and leaves hysteresis enabled.
            if (Profile != null && Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                IsCheckHysteresisError = false;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                IsCheckHysteresisError = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            }

            IsCheckRepeatabilityError = true;
            TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.NotCalibration;
            TestItemOfLinearityError = CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Applies the profile defaults first and then the user's item settings, of which only the
        /// entry with Code "HysteresisError" is read. Base error is forced back on regardless of
        /// the settings.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItemsByProfile();

            CalibrationRecordTestItemStatus status = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem calItem = null;
            PressureSensorInfo realUUTInfo = this.UUTInfo as PressureSensorInfo;
            //1.Base Error
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckBaseError = true;


            //2.Hysteresis Error
            calItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // Both conditions are needed: the setting must exist, and the profile step above must
            // not have disabled hysteresis. A OneWay profile therefore ends NotCalibration even if
            // the setting asks for calibration.
            if (calItem != null && IsCheckHysteresisError)
            {
                // Statuses are compared by StatusID, not by instance, because the selected status
                // object comes from the settings collection.
                if (calItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    // A Pass or UnPass already held is left as it is. Any other status becomes
                    // InCalibration, so the item is calculated on the next run.
                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    // Any other selected status switches the check off and copies that status,
                    // looked up from its ID, onto the hysteresis item.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calItem.SelectedStatus.StatusID);
                }
            }
            else
            {
                // Reached when the setting is missing or a OneWay profile has already turned the
                // check off.
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
        }

        /// <summary>
        /// Calculates the tolerance.
        /// </summary>
        public bool CalculateTolerance()
        {
            //U.U.T量程转换EMF单位为FS
            PressureSensorInfo realUUTInfo = this.UUTInfo as PressureSensorInfo;
            // Returns false when the sensor info is not a PressureSensorInfo. Calculate stops on
            // that result before any error is computed.
            if (realUUTInfo == null)
                return false;
            // The tolerance is a percent of full scale. For example, FSPercent 0.25 gives
            // ToleranceOfBase 0.25 and the text "±0.25%" after rounding to three decimals.
            ToleranceOfBase = realUUTInfo.Accuracy.FSPercent;
            ToleranceOfBaseStr = string.Format("±{0}%", DecimalDigitsRound.Round(ToleranceOfBase, 3));

            // Converts the same percent into output-signal units over the whole span. With an
            // output range of 4 to 20 and 0.25 %, the result is 16 × 0.25 × 0.01 = 0.04.
            ToleranceOfBasePressure = GetSingleSetPointTolerance(null);

            //Linearity, Repeatability and Hysteresis(Cancellation)
            ToleranceOfLinearity = ToleranceOfRepeatability = ToleranceOfHysteresis
                = ToleranceOfBase;
            // Hysteresis, linearity and repeatability reuse the base percent. Their texts carry no
            // "±" sign, unlike ToleranceOfBaseStr.
            ToleranceOfHysteresisStr = ToleranceOfLinearityStr = ToleranceOfRepeatabilityStr
                = string.Format("{0}%", DecimalDigitsRound.Round(ToleranceOfHysteresis, 3));
            ToleranceOfHysteresisPressure = ToleranceOfBasePressure;

            return true;
        }

        /// <summary>
        /// Backing value for the full-scale tolerance in output-signal units, written by
        /// CalculateTolerance.
        /// </summary>
        private double _ToleranceOfBasePressure;
        /// <summary>
        /// Gets or sets the tolerance of base pressure.
        /// </summary>
        /// <value>The tolerance of base pressure.</value>
        public double ToleranceOfBasePressure
        {
            get { return _ToleranceOfBasePressure; }
            // The number is stored and announced first, then the display text is rebuilt. NaN
            // shows as "/". Any other value is formatted to UUTDecimalDigits with a leading "±"
            // and the sensor's OutputSignalUnit, which needs UUTInfo to be a PressureSensorInfo.
            set
            {
                SetPropertyValue(ref _ToleranceOfBasePressure, value, () => ToleranceOfBasePressure);
                if (double.IsNaN(value))
                {
                    ToleranceOfBasePressureStr = "/";
                }
                else
                {
                    PressureSensorInfo realUUTInfo = this.UUTInfo as PressureSensorInfo;
                    ToleranceOfBasePressureStr = string.Format("±{0}{1}",
                                                            DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits),
                                                            realUUTInfo.OutputSignalUnit);
                }
            }
        }

        /// <summary>
        /// Display text written only by the ToleranceOfBasePressure setter, not meant to be set on
        /// its own.
        /// </summary>
        private string _ToleranceOfBasePressureStr;
        /// <summary>
        /// Gets or sets the tolerance of base pressure string.
        /// </summary>
        /// <value>The tolerance of base pressure string.</value>
        public string ToleranceOfBasePressureStr
        {
            get { return _ToleranceOfBasePressureStr; }
            set { SetPropertyValue(ref _ToleranceOfBasePressureStr, value, "ToleranceOfBasePressureStr"); }
        }

        /// <summary>
        /// Base.
        /// </summary>
        public double ToleranceOfBase { get; set; }

        /// <summary>
        /// Text form of ToleranceOfBase, such as "±0.25%". CalculateSensorError inserts it into the
        /// failure message for base error.
        /// </summary>
        private string _ToleranceOfBaseStr;
        /// <summary>
        /// Base.
        /// </summary>
        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { SetPropertyValue(ref _ToleranceOfBaseStr, value, "ToleranceOfBaseStr"); }
        }

        /// <summary>
        /// Gets or sets the linearity.
        /// </summary>
        /// <value>the linearity.</value>
        public double ToleranceOfLinearity { get; set; }

        /// <summary>
        /// Written together with the hysteresis and repeatability texts in CalculateTolerance, as
        /// the base percent without a sign.
        /// </summary>
        private string _ToleranceOfLinearityStr;
        /// <summary>
        /// Gets or sets the linearity string.
        /// </summary>
        /// <value>The linearity string.</value>
        public string ToleranceOfLinearityStr
        {
            get { return _ToleranceOfLinearityStr; }
            set { SetPropertyValue(ref _ToleranceOfLinearityStr, value, "ToleranceOfLinearityStr"); }
        }

        /// <summary>
        /// Gets or sets the hysteresis.
        /// </summary>
        /// <value>The error hysteresis.</value>
        public double ToleranceOfHysteresis { get; set; }

        /// <summary>
        /// Inserted into the hysteresis failure message by CalculateSensorError.
        /// </summary>
        private string _ToleranceOfHysteresisStr;
        /// <summary>
        /// Gets or sets the hysteresis string.
        /// </summary>
        /// <value>The hysteresis string.</value>
        public string ToleranceOfHysteresisStr
        {
            get { return _ToleranceOfHysteresisStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisStr, value, "ToleranceOfHysteresisStr"); }
        }

        /// <summary>
        /// Backing value for the hysteresis tolerance in output units, set equal to the base
        /// pressure tolerance by CalculateTolerance.
        /// </summary>
        private double _ToleranceOfHysteresisPressure;
        /// <summary>
        /// Gets or sets the HysteresisPressure.
        /// </summary>
        /// <value>The Hysteresis Pressure.</value>
        public double ToleranceOfHysteresisPressure
        {
            get { return _ToleranceOfHysteresisPressure; }
            // Works like ToleranceOfBasePressure (NaN shows as "/", otherwise the value is
            // formatted to UUTDecimalDigits plus the output unit) but writes no "±", because
            // hysteresis is an absolute difference.
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisPressure, value, () => ToleranceOfHysteresisPressure);
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisPressureStr = "/";
                }
                else
                {
                    PressureSensorInfo realUUTInfo = this.UUTInfo as PressureSensorInfo;
                    ToleranceOfHysteresisPressureStr = string.Format("{0}{1}",
                                                            DecimalDigitsRound.TailComplementZeroToCertainDigits(value, UUTDecimalDigits),
                                                            realUUTInfo.OutputSignalUnit);
                }
            }
        }

        private string _ToleranceOfHysteresisPressureStr;
        public string ToleranceOfHysteresisPressureStr
        {
            get { return _ToleranceOfHysteresisPressureStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisPressureStr, value, () => ToleranceOfHysteresisPressureStr); }
        }

        public double ToleranceOfRepeatability { get; set; }

        private string _ToleranceOfRepeatabilityStr;
        /// <summary>
        /// Gets or sets the repeatabliity.
        /// </summary>
        /// <value>The error repeatabliity.</value>
        public string ToleranceOfRepeatabilityStr
        {
            get { return _ToleranceOfRepeatabilityStr; }
            set { SetPropertyValue(ref _ToleranceOfRepeatabilityStr, value, "ToleranceOfRepeatabilityStr"); }
        }

        /// <summary>
        /// 表头体温体湿基础误差选择,判定需要对应项目的公差
        /// </summary>
        private bool _IsCheckBaseError = false;
        /// <summary>
        /// Selection flag for the base error item. The profile defaults and InitialCalibrationItems
        /// set it to true, and change notification goes through SetPropertyValue.
        /// </summary>
        public bool IsCheckBaseError
        {
            get { return _IsCheckBaseError; }
            set
            {
                SetPropertyValue(ref _IsCheckBaseError, value, "IsCheckBaseError");
            }
        }

        /// <summary>
        /// 表头体温体湿迟滞选择
        /// </summary>
        private bool _IsCheckHysteresisError = false;
        /// <summary>
        /// Gate read by InitialCalibrationItems(settings): once the profile step sets it to false
        /// for OneWay profiles, the user's hysteresis setting cannot turn the item back on.
        /// </summary>
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set
            {
                SetPropertyValue(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }

        /// <summary>
        /// Lets views hide the hysteresis columns. InitilizeProfile sets it to false for OneWay
        /// profiles, and it keeps its last value when there is no profile.
        /// </summary>
        private bool _IsShowHysteresis = true;
        public bool IsShowHysteresis
        {
            get { return _IsShowHysteresis; }
            set
            {
                SetPropertyValue(ref _IsShowHysteresis, value, "IsShowHysteresis");
            }
        }

        /// <summary>
        /// 表头体温体湿重复性选择
        /// </summary>
        private bool _IsCheckRepeatabilityError = false;
        public bool IsCheckRepeatabilityError
        {
            get { return _IsCheckRepeatabilityError; }
            set
            {
                SetPropertyValue(ref _IsCheckRepeatabilityError, value, "IsCheckRepeatabilityError");
            }
        }

        /// <summary>
        /// 表头体湿基础误差选择
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            // The bool returned by SetPropertyValue is used as the changed flag, so assigning the
            // same status again does not cascade.
            set
            {
                bool valueIsChanged = SetPropertyValue(ref _TestItemOfBaseError, value, "TestItemOfBaseError", true);
                if (valueIsChanged)
                {
                    // The other three items depend on the base readings, so switching base error
                    // off forces all of them to NotCalibration as well. Other base statuses leave
                    // them untouched.
                    if (_TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        TestItemOfHysteresisError = TestItemOfRepeatabilityError = TestItemOfLinearityError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }

        /// <summary>
        /// 表头体湿迟滞
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Besides its own result, this status decides whether descending readings are required and
        /// used in IsValidSensorData, CalculateSensorError, ValidSingleSetPoint and
        /// CalculateSingleSetPoint.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);// 项目状态由"校准"变为其它状态，但选择项目未清除发布属性改变时"校准误差"项目免受影响warn,因此排除
            }
        }

        /// <summary>
        /// 表头体湿重复性
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfRepeatabilityError = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// In this class the status is only ever set to NotCalibration, so it counts as neutral in
        /// IsPass.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfRepeatabilityError
        {
            get { return _TestItemOfRepeatabilityError; }
            set
            {
                SetPropertyValue(ref _TestItemOfRepeatabilityError, value, "TestItemOfRepeatabilityError", true);// 项目状态由"校准"变为其它状态，但选择项目未清除发布属性改变时"校准误差"项目免受影响warn,因此排除
            }
        }

        /// <summary>
        /// 表头体湿线性误差
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfLinearityError = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// As with repeatability, this class only assigns NotCalibration here, through the profile
        /// defaults and the base error cascade.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfLinearityError
        {
            get { return _TestItemOfLinearityError; }
            set
            {
                SetPropertyValue(ref _TestItemOfLinearityError, value, "TestItemOfLinearityError", true);// 项目状态由"校准"变为其它状态，但选择项目未清除发布属性改变时"校准误差"项目免受影响warn,因此排除
            }
        }

        /// <summary>
        /// 设定点中最大值
        /// </summary>
        public double MaxSetPoint
        {
            // Returns NaN when no profile or point list exists. For a non-empty list it is the
            // largest SetPoint, used by CalculateB and MaxSetPointAverageValue.
            get
            {
                if (Profile == null || Profile.Points == null)
                    return double.NaN;
                return Profile.Points.Max(t => t.SetPoint);
            }
        }

        /// <summary>
        /// 设定点中最小值
        /// </summary>
        public double MinSetPoint
        {
            // Counterpart of MaxSetPoint. p1 and CalculateB use it as the start of the range.
            get
            {
                if (Profile == null || Profile.Points == null)
                    return double.NaN;
                return Profile.Points.Min(t => t.SetPoint);
            }
        }

        public double MaxSetPointAverageValue
        {
            get
            {
                // Matches by exact double equality. This works because each result's
                // CalibrationPoint is the same object taken from Profile.Points in
                // InitilizeProfile. MaxSetPoint is evaluated again for each element. NaN is
                // returned when no result matches.
                var setPointData = SetPointResult.FirstOrDefault(t => t.CalibrationPoint.SetPoint == MaxSetPoint);
                if (setPointData == null)
                    return double.NaN;
                // Reports the set point's mean of its ascending and descending averages, which
                // serves as the y value at the top end of the end-point line.
                return setPointData.AverageValueOfAscDescAverage;
            }
        }

        /// <summary>
        /// Reports the average at the lowest set point, which CalculateB uses as the start of the
        /// end-point line and in its slope.
        /// </summary>
        public double MinSetPointAverageValue
        {
            get
            {
                // Compares CalibrationPoint.SetPoint, as the maximum above does.
                var setPointData = SetPointResult.FirstOrDefault(t => t.CalibrationPoint.SetPoint == MinSetPoint);
                if (setPointData == null)
                    return double.NaN;
                return setPointData.AverageValueOfAscDescAverage;
            }
        }

        /// <summary>
        /// One PressureSensorSetPointFinalResult per profile point, in profile order. Each holds
        /// Profile.Cycles round-trip records. InitilizeProfile replaces the whole collection, so
        /// existing references to the old one go stale.
        /// </summary>
        private ObservableCollection<PressureSensorSetPointFinalResult> _SetPointResult;
        public ObservableCollection<PressureSensorSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set { SetPropertyValue(ref _SetPointResult, value, "SetPointResult"); }
        }

        /// <summary>
        /// Not serialized, so after a round trip through serialization it is null until
        /// InitilizeGroupedTestDataList rebuilds it from SetPointResult.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// A view over every round-trip record, grouped by CycleIndex, so all readings of cycle 1
        /// appear together, then cycle 2, and so on.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }


        #region 公式展示数据
        /// <summary>
        /// Intercept of the end-point line, written by CalculateB.
        /// </summary>
        private double _aEndPointTransationLine;
        public double aEndPointTransationLine
        {
            get { return _aEndPointTransationLine; }
            // The display text is rebuilt before the number is stored, so the text is already
            // current when the value's change is announced. The same order holds for the other
            // formula values below.
            set
            {
                aEndPointTransationLineString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits);
                SetPropertyValue(ref _aEndPointTransationLine, value, "aEndPointTransationLine");
            }
        }

        private string _aEndPointTransationLineString;
        public string aEndPointTransationLineString
        {
            get { return _aEndPointTransationLineString; }
            set { SetPropertyValue(ref _aEndPointTransationLineString, value, "aEndPointTransationLineString"); }
        }

        /// <summary>
        /// Slope of the end-point line in output units per set point unit, written by CalculateB.
        /// </summary>
        private double _bEndPointTransationLine;
        public double bEndPointTransationLine
        {
            get { return _bEndPointTransationLine; }
            set
            {
                bEndPointTransationLineString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits);
                SetPropertyValue(ref _bEndPointTransationLine, value, "bEndPointTransationLine");
            }
        }

        private string _bEndPointTransationLineString;
        public string bEndPointTransationLineString
        {
            get { return _bEndPointTransationLineString; }
            set { SetPropertyValue(ref _bEndPointTransationLineString, value, "bEndPointTransationLineString"); }
        }

        /// <summary>
        /// Intercept of the least-squares line through the set points, written by CalculateB.
        /// </summary>
        private double _aLeastSquareLine;
        public double aLeastSquareLine
        {
            get { return _aLeastSquareLine; }
            set
            {
                aLeastSquareLineString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits);
                SetPropertyValue(ref _aLeastSquareLine, value, "aLeastSquareLine");
            }
        }

        private string _aLeastSquareLineString;
        public string aLeastSquareLineString
        {
            get { return _aLeastSquareLineString; }
            set { SetPropertyValue(ref _aLeastSquareLineString, value, "aLeastSquareLineString"); }
        }

        /// <summary>
        /// Slope of the least-squares line, written by CalculateB.
        /// </summary>
        private double _bLeastSquareLine;
        public double bLeastSquareLine
        {
            get { return _bLeastSquareLine; }
            set
            {
                bLeastSquareLineString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits);
                SetPropertyValue(ref _bLeastSquareLine, value, "bLeastSquareLine");
            }
        }

        private string _bLeastSquareLineString;
        public string bLeastSquareLineString
        {
            get { return _bLeastSquareLineString; }
            set { SetPropertyValue(ref _bLeastSquareLineString, value, "bLeastSquareLineString"); }
        }

        /// <summary>
        /// Display text that CalculateSensorError sets to "/" together with the percent texts when
        /// the readings are incomplete.
        /// </summary>
        private string _b;
        public string b
        {
            get { return _b; }
            set { SetPropertyValue(ref _b, value, "b"); }
        }

        /// <summary>
        /// 满量程点1
        /// </summary>
        public string p1
        {
            // The lowest set point as text rounded to UUTDecimalDigits. When there is no profile
            // this is the rounding of NaN.
            get { return DecimalDigitsRound.Round(MinSetPoint, UUTDecimalDigits); }
        }
        private string _LinearEquation;
        public string LinearEquation
        {
            get { return _LinearEquation; }
            set { SetPropertyValue(ref _LinearEquation, value, "LinearEquation"); }
        }

        /// <summary>
        /// Takes its unit from the sensor when UUTInfo is a PressureSensorInfo and uses an empty
        /// unit otherwise, so the setter works without a sensor.
        /// </summary>
        private double _yFS;
        public double yFS
        {
            get { return _yFS; }
            set
            {
                string outputSignalUnit = "";
                var realUUTInfo = this.UUTInfo as PressureSensorInfo;
                if (realUUTInfo != null)
                    outputSignalUnit = realUUTInfo.OutputSignalUnit;
                yFSString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, outputSignalUnit);
                SetPropertyValue(ref _yFS, value, "yFS");
            }
        }
        private string _yFSString;
        public string yFSString
        {
            get { return _yFSString; }
            set { SetPropertyValue(ref _yFSString, value, "yFSString"); }
        }

        private double _StandardDeviation;
        public double StandardDeviation
        {
            get { return _StandardDeviation; }
            // A NaN value is stored but leaves StandardDeviationString holding its previous text,
            // not "/".
            set
            {
                SetPropertyValue(ref _StandardDeviation, value, "StandardDeviation");
                if (!double.IsNaN(value))
                    StandardDeviationString = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }
        private string _StandardDeviationString;
        public string StandardDeviationString
        {
            get { return _StandardDeviationString; }
            set { SetPropertyValue(ref _StandardDeviationString, value, "StandardDeviationString"); }
        }

        private double _RepeatabilityErrorPercent;
        public double RepeatabilityErrorPercent
        {
            get { return _RepeatabilityErrorPercent; }
            // As with StandardDeviation, NaN leaves the earlier text in place, and other values
            // are rounded to UUTDecimalDigits.
            set
            {
                SetPropertyValue(ref _RepeatabilityErrorPercent, value, "RepeatabilityErrorPercent");
                if (!double.IsNaN(value))
                    RepeatabilityErrorPercentString = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }
        private string _RepeatabilityErrorPercentString;
        public string RepeatabilityErrorPercentString
        {
            get { return _RepeatabilityErrorPercentString; }
            set { SetPropertyValue(ref _RepeatabilityErrorPercentString, value, "RepeatabilityErrorPercentString"); }
        }

        private double _HysteresisError;
        public double HysteresisError
        {
            get { return _HysteresisError; }
            // Written by CalculateSensorError as the largest per-set-point hysteresis. NaN shows
            // as "/". The non-NaN branch reads OutputSignalUnit without a type check, so UUTInfo
            // must be a PressureSensorInfo.
            set
            {
                SetPropertyValue(ref _HysteresisError, value, "HysteresisError");
                if (double.IsNaN(value))
                {
                    HysteresisErrorString = "/";
                }
                else
                {
                    var realUUTInfo = this.UUTInfo as PressureSensorInfo;
                    HysteresisErrorString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, realUUTInfo.OutputSignalUnit);
                }
            }
        }
        private string _HysteresisErrorString;
        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value, "HysteresisErrorString"); }
        }

        /// <summary>
        /// Percent of span, with no formatting of its own. CalculateSensorError writes
        /// HysteresisErrorPercentString separately with two decimals and "%".
        /// </summary>
        private double _HysteresisErrorPercent;
        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set { SetPropertyValue(ref _HysteresisErrorPercent, value, "HysteresisErrorPercent"); }
        }
        private string _HysteresisErrorPercentString;
        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set { SetPropertyValue(ref _HysteresisErrorPercentString, value, "HysteresisErrorPercentString"); }
        }

        private double _LinearityError;
        public double LinearityError
        {
            get { return _LinearityError; }
            // Always formats the text, NaN included, and falls back to an empty unit when the
            // sensor info is not a PressureSensorInfo.
            set
            {
                string outputSignalUnit = "";
                var realUUTInfo = this.UUTInfo as PressureSensorInfo;
                if (realUUTInfo != null)
                    outputSignalUnit = realUUTInfo.OutputSignalUnit;
                LinearityErrorString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, outputSignalUnit);
                SetPropertyValue(ref _LinearityError, value, "LinearityError");
            }
        }
        private string _LinearityErrorString;
        public string LinearityErrorString
        {
            get { return _LinearityErrorString; }
            set { SetPropertyValue(ref _LinearityErrorString, value, "LinearityErrorString"); }
        }

        private double _LinearityErrorPercent;
        public double LinearityErrorPercent
        {
            get { return _LinearityErrorPercent; }
            set { SetPropertyValue(ref _LinearityErrorPercent, value, "LinearityErrorPercent"); }
        }
        private string _LinearityErrorPercentString;
        public string LinearityErrorPercentString
        {
            get { return _LinearityErrorPercentString; }
            set { SetPropertyValue(ref _LinearityErrorPercentString, value, "LinearityErrorPercentString"); }
        }

        private double _SystemError;
        public double SystemError
        {
            get { return _SystemError; }
            // The display text always gets a "%" suffix here, not the sensor's output unit.
            set
            {
                string outputSignalUnit = "";
                var realUUTInfo = this.UUTInfo as PressureSensorInfo;
                if (realUUTInfo != null)
                    outputSignalUnit = realUUTInfo.OutputSignalUnit;
                SystemErrorString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, "%");
                SetPropertyValue(ref _SystemError, value, "SystemError");
            }
        }
        private string _SystemErrorString;
        public string SystemErrorString
        {
            get { return _SystemErrorString; }
            set { SetPropertyValue(ref _SystemErrorString, value, "SystemErrorString"); }
        }

        private double _SystemErrorPercent;
        public double SystemErrorPercent
        {
            get { return _SystemErrorPercent; }
            set { SetPropertyValue(ref _SystemErrorPercent, value, "SystemErrorPercent"); }
        }
        private string _SystemErrorPercentString;
        public string SystemErrorPercentString
        {
            get { return _SystemErrorPercentString; }
            set { SetPropertyValue(ref _SystemErrorPercentString, value, "SystemErrorPercentString"); }
        }

        private double _BaseError;
        public double BaseError
        {
            get { return _BaseError; }
            // NaN clears the text to an empty string rather than the "/" used by the hysteresis
            // error. Other values are formatted with an explicit sign by
            // GetBindingValueWithPlusSign, with the output unit, so a positive error reads as
            // "+0.010" followed by the unit.
            set
            {
                SetPropertyValue(ref _BaseError, value, "BaseError");
                if (double.IsNaN(value))
                    BaseErrorString = "";
                else
                {
                    var realUUTInfo = this.UUTInfo as PressureSensorInfo;
                    BaseErrorString = GetBindingValueWithPlusSign(value, UUTDecimalDigits, realUUTInfo.OutputSignalUnit);
                }
            }
        }
        private string _BaseErrorString;
        public string BaseErrorString
        {
            get { return _BaseErrorString; }
            set { SetPropertyValue(ref _BaseErrorString, value, "BaseErrorString"); }
        }

        /// <summary>
        /// Largest reading error as a percent of span, written by CalculateSensorError. Its text is
        /// written there with two decimals and "%".
        /// </summary>
        private double _BaseErrorPercent;
        public double BaseErrorPercent
        {
            get { return _BaseErrorPercent; }
            set { SetPropertyValue(ref _BaseErrorPercent, value, "BaseErrorPercent"); }
        }
        private string _BaseErrorPercentString;
        public string BaseErrorPercentString
        {
            get { return _BaseErrorPercentString; }
            set { SetPropertyValue(ref _BaseErrorPercentString, value, "BaseErrorPercentString"); }
        }

        /// <summary>
        /// Nullable so that "no value entered" can be told apart from zero.
        /// AssignmentCycleStabilityData fills it from b0Str.
        /// </summary>
        private double? _b0;
        public double? b0
        {
            get { return _b0; }
            set { SetPropertyValue(ref _b0, value, "b0"); }
        }

        private string _b0Str;
        public string b0Str
        {
            get { return _b0Str; }
            set { SetPropertyValue(ref _b0Str, value, "b0Str"); }
        }


        private double _MaxDeltaYc;
        public double MaxDeltaYc
        {
            get { return _MaxDeltaYc; }
            // Always formats the text with UUTDecimalDigits and the output unit, empty when the
            // sensor info is of another type.
            set
            {
                string outputSignalUnit = "";
                var realUUTInfo = this.UUTInfo as PressureSensorInfo;
                if (realUUTInfo != null)
                    outputSignalUnit = realUUTInfo.OutputSignalUnit;
                MaxDeltaYcString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, outputSignalUnit);
                SetPropertyValue(ref _MaxDeltaYc, value, "MaxDeltaYcString");
            }
        }

        private string _MaxDeltaYcString;
        public string MaxDeltaYcString
        {
            get { return _MaxDeltaYcString; }
            set { SetPropertyValue(ref _MaxDeltaYcString, value, "MaxDeltaYcString"); }
        }

        private double _NoFixNoLinearitySystemError;
        public double NoFixNoLinearitySystemError
        {
            get { return _NoFixNoLinearitySystemError; }
            // Like SystemError, the text is suffixed with "%".
            set
            {
                string outputSignalUnit = "";
                var realUUTInfo = this.UUTInfo as PressureSensorInfo;
                if (realUUTInfo != null)
                    outputSignalUnit = realUUTInfo.OutputSignalUnit;
                NoFixNoLinearitySystemErrorString = DecimalDigitsRound.GetBindingValue(value, UUTDecimalDigits, "%");
                SetPropertyValue(ref _NoFixNoLinearitySystemError, value, "NoFixNoLinearitySystemError");
            }
        }

        private string _NoFixNoLinearitySystemErrorString;
        public string NoFixNoLinearitySystemErrorString
        {
            get { return _NoFixNoLinearitySystemErrorString; }
            set { SetPropertyValue(ref _NoFixNoLinearitySystemErrorString, value, "NoFixNoLinearitySystemErrorString"); }
        }

        #endregion 公式展示数据

        /// <summary>
        /// Computes the record-wide base and hysteresis results. It first lets every set point run
        /// its own Calculate, then derives each record's errors, takes maxima per set point and
        /// then over all set points, and sets the statuses. Failure messages are appended to the
        /// caller's builder, which Calculate turns into NoPassContent.
        /// </summary>
        public void CalculateSensorError(StringBuilder NoPassContentStringBuilder)
        {
            // With any set point missing or any required reading NaN, only the percent texts and b
            // are set to "/". The statuses and numeric results keep their previous values.
            if (!IsValidSensorData())
            {
                LinearityErrorPercentString = BaseErrorPercentString = HysteresisErrorPercentString
                    = RepeatabilityErrorPercentString = b
                    = "/";
                return;
            }

            var realUUTInfo = this.UUTInfo as PressureSensorInfo;

            //每个设定点遍历往返数据
            foreach (var setPointData in SetPointResult)
            {
                setPointData.Calculate();
            }

            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Span of the output signal. Its absolute value is the divisor for every percent
                // below, so with LRV 4 and URV 20 an error of 0.010 becomes 0.010 / 16 × 100 =
                // 0.0625 %.
                var pressureRange = realUUTInfo.OutputSignalURV - realUUTInfo.OutputSignalLRV;

                foreach (var setPointData in SetPointResult)
                {
                    foreach (var roundTripData in setPointData.SetPointDataList)
                    {
                        // Ascending error is the sensor reading minus the expected output. The
                        // expected output comes from the reference value, rounded to
                        // ReferenceDecimalDigits and converted with PressureToEMF, and the
                        // difference is rounded to UUTDecimalDigits. For example, a reading of
                        // 12.010 against an expected 12.000 gives 0.010.
                        roundTripData.AscReadingError = DecimalDigitsRound.RoundDouble(roundTripData.AscUUTValue - realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTripData.AscRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
                        roundTripData.AscReadingErrorPercent = roundTripData.AscReadingError / Math.Abs(pressureRange) * 100;
                        roundTripData.DescReadingError = DecimalDigitsRound.RoundDouble(roundTripData.DescUUTValue - realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTripData.DescRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
                        roundTripData.DescReadingErrorPercent = roundTripData.DescReadingError / Math.Abs(pressureRange) * 100;
                        // Each record's reading error combines its ascending and descending errors
                        // through GetAbsMaxValue. The pass test below then compares its absolute
                        // percent with ToleranceOfBase.
                        roundTripData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { roundTripData.AscReadingError, roundTripData.DescReadingError });
                        roundTripData.ReadingErrorPercent = roundTripData.ReadingError / Math.Abs(pressureRange) * 100;
                        if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            // Hysteresis is the difference between the ascending and descending
                            // readings after removing the difference of their expected outputs, so
                            // a reference that moved between strokes is not counted. Readings of
                            // 12.010 and 12.004 at equal references give 0.006.
                            roundTripData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(roundTripData.AscUUTValue - roundTripData.DescUUTValue - (realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTripData.AscRefValue, this.ReferenceDecimalDigits)) - realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(roundTripData.DescRefValue, this.ReferenceDecimalDigits)))), UUTDecimalDigits);
                            roundTripData.HysteresisErrorPercent = roundTripData.HysteresisError / Math.Abs(pressureRange) * 100;
                        }
                        roundTripData.ToleranceOfReading = roundTripData.GetTolerance();

                        //判断校准点的标准不确定
                        CalcReferenceAccuracy(roundTripData, realUUTInfo.Range.Unit, roundTripData.AscRefValue, roundTripData.ToleranceOfReading);

                        // Passing is judged in percent of span against ToleranceOfBase. For
                        // example, 0.0625 % passes a 0.25 % tolerance. When hysteresis is being
                        // calculated, the record must pass that check as well.
                        roundTripData.Passed = Math.Abs(roundTripData.ReadingErrorPercent) <= ToleranceOfBase;
                        if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                        {
                            roundTripData.Passed = roundTripData.Passed.Value && Math.Abs(roundTripData.HysteresisErrorPercent) <= ToleranceOfBase;
                        }
                    }
                    // Per set point, the largest error over all cycles decides the result. The
                    // display text is rounded by RoundDeviation45 to UUTDecimalDigits.
                    setPointData.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(setPointData.SetPointDataList.Select(t => t.ReadingError).ToList());
                    setPointData.MaxReadingErrorPercent = PressureDataCalculator.GetAbsMaxValue(setPointData.SetPointDataList.Select(t => t.ReadingErrorPercent).ToList());
                    setPointData.MaxReadingErrorString = DecimalDigitsRound.RoundDeviation45(setPointData.MaxReadingError, UUTDecimalDigits);
                    setPointData.IsReadingErrorPass = (Math.Abs(setPointData.MaxReadingErrorPercent) <= ToleranceOfBase);
                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // Only computed when hysteresis is enabled. Otherwise the set point's
                        // hysteresis fields keep whatever they held before.
                        setPointData.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(setPointData.SetPointDataList.Select(t => t.HysteresisError).ToList());
                        setPointData.MaxHysteresisErrorPercent = PressureDataCalculator.GetAbsMaxValue(setPointData.SetPointDataList.Select(t => t.HysteresisErrorPercent).ToList());
                        setPointData.MaxHysteresisErrorString = DecimalDigitsRound.RoundDeviation45(setPointData.MaxHysteresisError, UUTDecimalDigits);
                        setPointData.IsHysteresisErrorPass = (Math.Abs(setPointData.MaxHysteresisErrorPercent) <= ToleranceOfBase);
                    }
                }

                // The overall base error is the largest of the per-set-point maxima. Its percent
                // text always uses two decimals, regardless of UUTDecimalDigits.
                BaseError = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(t => t.MaxReadingError).ToList());
                BaseErrorPercent = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(t => t.MaxReadingErrorPercent).ToList());
                BaseErrorPercentString = DecimalDigitsRound.GetBindingValue(BaseErrorPercent, 2, "%");

                // Every set point must pass. Setting IsBaseErrorPass also recomputes
                // IsCalibrationDataPass through its setter, and the status change is what IsPass
                // later reads.
                bool isBaseErrorPass = SetPointResult.All(spData => spData.IsReadingErrorPass);
                if (isBaseErrorPass)
                {
                    IsBaseErrorPass = true;
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    IsBaseErrorPass = false;
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                    // The localized template receives the tolerance text, the measured percent
                    // text and "%" in that order.
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"),
                                                                          ToleranceOfBaseStr, BaseErrorPercentString, "%"));
                }

                // Mirrors the base error summary for hysteresis: largest value over all set
                // points, a two-decimal percent text, and a Pass or UnPass status with a message
                // on failure.
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    HysteresisError = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(t => t.MaxHysteresisError).ToList());
                    HysteresisErrorPercent = PressureDataCalculator.GetAbsMaxValue(SetPointResult.Select(t => t.MaxHysteresisErrorPercent).ToList());
                    HysteresisErrorPercentString = DecimalDigitsRound.GetBindingValue(HysteresisErrorPercent, 2, "%");

                    bool isHysteresisPointPass = SetPointResult.All(spData => spData.IsHysteresisErrorPass);
                    if (isHysteresisPointPass)
                    {
                        IsHysteresisErrorPass = true;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    }
                    else
                    {
                        IsHysteresisErrorPass = false;
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT"),
                                                                            ToleranceOfHysteresisStr, HysteresisErrorPercentString, "%"));
                    }
                }
                else
                {
                    // With hysteresis off, only the percent text is set to "/" and the other
                    // hysteresis results keep their old values.
                    HysteresisErrorPercentString = "/";
                }
            }
        }

        private void ClearSensorTestResult()
        {
            yFS = StandardDeviation
                = bLeastSquareLine = aLeastSquareLine = bEndPointTransationLine = aEndPointTransationLine
                = RepeatabilityErrorPercent = HysteresisErrorPercent = LinearityErrorPercent = BaseErrorPercent
                = double.NaN;
        }

        /// <summary>
        /// Returns false when there are no set points or any set point has no records. Otherwise it
        /// gathers the ascending reference and sensor values of every record, plus the descending
        /// pair when hysteresis is enabled, and reports whether none of them is NaN. This is why a
        /// OneWay profile, whose descending values are seeded as NaN, can still be valid: its
        /// hysteresis item is NotCalibration.
        /// </summary>
        public bool IsValidSensorData()
        {
            if (SetPointResult == null || SetPointResult.Count == 0)
                return false;

            List<double> spValue = new List<double>();
            //每个设定点遍历往返数据
            foreach (var setPointData in SetPointResult)
            {
                if (setPointData.SetPointDataList == null || setPointData.SetPointDataList.Count == 0)
                    return false;
                foreach (var roundTripData in setPointData.SetPointDataList)
                {
                    spValue.Add(roundTripData.AscRefValue);
                    spValue.Add(roundTripData.AscUUTValue);
                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        spValue.Add(roundTripData.DescRefValue);
                        spValue.Add(roundTripData.DescUUTValue);
                    }
                }
            }

            return !PressureDataCalculator.ContainNaN(spValue);
        }

        #region override

        /// <summary>
        /// Does nothing without sensor info. Clear runs on the old SetPointResult before
        /// InitilizeProfile replaces it. UUTDecimalDigits comes from the sensor resolution and the
        /// reference gets one more digit, so if GetDataDigits yields 3 the reference rounding uses
        /// 4.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null)
                return;

            Clear();

            //nominal values 's decimal digits
            var realUUTInfo = this.UUTInfo as PressureSensorInfo;
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(realUUTInfo.Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            InitilizeProfile();
        }

        /// <summary>
        /// Rebuilds everything from the profile. Item statuses are reset and TestResult goes back
        /// to InCalibration. For each point i, Profile.Cycles records are created with CycleIndex j
        /// + 1 and SequenceNumber i + 1. For example, 3 points and 2 cycles give 3 results of 2
        /// records each and a flat list of 6 grouped into cycles 1 and 2. Without a profile,
        /// SetPointResult is empty and IsShowHysteresis keeps its old value.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue = true)
        {
            InitialCalibrationItems();
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            SetPointResult = new ObservableCollection<PressureSensorSetPointFinalResult>();
            ObservableCollection<RoundTripPressureSensorSetPointData> allSetPointDataList = new ObservableCollection<RoundTripPressureSensorSetPointData>();
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    PressureSensorSetPointFinalResult setPointFinalResult = new PressureSensorSetPointFinalResult(this);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        RoundTripPressureSensorSetPointData setPointData = new RoundTripPressureSensorSetPointData();
                        // Expected output at this set point. It is the same for every cycle of the
                        // point and seeds both reference signal fields and NominalValue.
                        double ofSensorEMF = (this.UUTInfo as PressureSensorInfo).PressureToEMF(Profile.Points[i].SetPoint);
                        // Each record keeps a back-reference to this instance, which DataMapping
                        // restores on existing records.
                        setPointData.TestData = this;
                        setPointData.CycleIndex = j + 1;
                        setPointData.SequenceNumber = i + 1;
                        setPointData.SetPoint = Profile.Points[i].SetPoint;
                        setPointData.CalibrationPoint = Profile.Points[i];
                        // With isInitilizeRefValue false, the reference fields keep the defaults
                        // of a new record instead of being seeded with the set point.
                        if (isInitilizeRefValue)
                        {
                            setPointData.AscRefEMF = ofSensorEMF;
                            setPointData.AscRefValue = Profile.Points[i].SetPoint;

                            // OneWay profiles have no descending stroke, so the descending
                            // references are NaN. The validity checks skip them because hysteresis
                            // is NotCalibration for such profiles.
                            if (Profile != null && Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                            {
                                setPointData.DescRefEMF = double.NaN;
                                setPointData.DescRefValue = double.NaN;
                            }
                            else
                            {
                                setPointData.DescRefEMF = ofSensorEMF;
                                setPointData.DescRefValue = Profile.Points[i].SetPoint;
                            }
                        }

                        setPointData.NominalValue = (this.UUTInfo as PressureSensorInfo).PressureToEMF(Profile.Points[i].SetPoint);

                        setPointFinalResult.SetPointDataList.Add(setPointData);
                        allSetPointDataList.Add(setPointData);
                    }
                    setPointFinalResult.SetPoint = Profile.Points[i].SetPoint;
                    setPointFinalResult.CalibrationPoint = Profile.Points[i];
                    SetPointResult.Add(setPointFinalResult);
                }
                // Rounding is applied to the calibration points after every result holds them, so
                // results and records see the rounded set points through the shared
                // CalibrationPoint objects.
                Profile.RoundSetPoint(SetPointResult.Select(t => t.CalibrationPoint), this);

                // SequencingService assigns the order of the new results.
                SequencingService.SetCollectionSequence(SetPointResult);
                IsShowHysteresis = Profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay;
            }
            // Built from the flat record list in creation order and grouped by CycleIndex. It is
            // rebuilt even when no profile exists, giving an empty view.
            GroupedTestDataList = CreateGroupedTestDataList(allSetPointDataList, "CycleIndex");
        }

        /// <summary>
        /// Rebuilds the grouped view from the records already in SetPointResult without recreating
        /// them, for example when GroupedTestDataList is null because it is not serialized. With no
        /// results the old view is left as it is.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (SetPointResult == null || SetPointResult.Count == 0)
                return;
            List<RoundTripPressureSensorSetPointData> allSetPointDataList = SetPointResult.SelectMany(t => t.SetPointDataList).ToList();

            GroupedTestDataList = CreateGroupedTestDataList(allSetPointDataList, "CycleIndex");
        }

        /// <summary>
        /// Resets the overall outcome and asks each set point to clear its readings. It does not
        /// touch the TestItemOf* statuses, the tolerances or the set point structure.
        /// </summary>
        public override void Clear()
        {
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;


            if (SetPointResult != null)
            {
                foreach (var spData in SetPointResult)
                    spData.ClearTestData();
            }
        }

        /// <summary>
        /// Invalid when every item is NotCalibration. Since repeatability and linearity are always
        /// NotCalibration in this class, that happens once base error is switched off, which
        /// cascades to hysteresis. With base error on, every required reading must also be present.
        /// </summary>
        public override bool IsValidData()
        {
            var notCalibCount = TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);
            if (TestItemStatusList.Count == notCalibCount)
                return false;

            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!IsValidSensorData())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Order matters: tolerance first, because the error checks compare against it. A false
        /// return from CalculateTolerance leaves TestResult and NoPassContent unchanged. The return
        /// value is true only when IsPass yields Pass.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder NoPassContentStringBuilder = new StringBuilder();

            if (!CalculateTolerance()) return false;

            //Calibration Items is not Included SensorCheck, ModuleCheck, ChannelVerification
            {
                if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    CalculateSensorError(NoPassContentStringBuilder);
                }

                NoPassContent = NoPassContentStringBuilder.ToString();
                // With base error off, CalculateSensorError is skipped and the result depends only
                // on the statuses already held.
                TestResult = IsPass();
                if (TestResult != CalibrationRecordTestItemStatus.Pass)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// More lenient than IsPass: InCalibration also counts as acceptable, so this is true
        /// before any result exists and turns false once an item reaches UnPass or any other status
        /// outside those three.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            bool IsPass = new List<CalibrationRecordTestItemStatus>()
            {
                TestItemOfBaseError,
                TestItemOfHysteresisError,
                TestItemOfRepeatabilityError,
                TestItemOfLinearityError
            }.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);
            return IsPass;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Every item must be Pass or NotCalibration. An item still InCalibration makes the
            // whole result UnPass. For example, base Pass, hysteresis NotCalibration on a OneWay
            // profile, and the two always-off items give Pass.
            return TestItemStatusList.All(b => (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration)) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// Lets each record convert its entered text into values, then normalises each set point's
        /// CBTZZValueString. A parsable string is rewritten rounded to UUTDecimalDigits and its
        /// number stored. Unparsable text leaves both the string and the number as they were. The
        /// cycle value b0 is handled last.
        /// </summary>
        public override void AssignmentData()
        {
            if (SetPointResult == null)
                return;
            foreach (var spData in SetPointResult)
            {
                foreach (var roundData in spData.SetPointDataList)
                {
                    roundData.AssignmentData();
                }
                var valueD = double.NaN;
                if (double.TryParse(spData.CBTZZValueString, out valueD))
                {
                    spData.CBTZZValueString = DecimalDigitsRound.Round(spData.CBTZZValueString, this.UUTDecimalDigits);
                    spData.CBTZZValue = valueD;
                }
            }

            AssignmentCycleStabilityData();
        }

        /// <summary>
        /// b0 is cleared first, so empty or non-numeric b0Str text leaves it null. A parsable value
        /// is stored and b0Str is rewritten rounded to UUTDecimalDigits.
        /// </summary>
        public void AssignmentCycleStabilityData()
        {
            b0 = null;
            var value = double.NaN;
            if (double.TryParse(b0Str, out value))
            {
                b0 = value;
                b0Str = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        public override string GetNoPassItem()
        {
            // Text built by the most recent Calculate, one localized line per failed item, or
            // empty after Clear.
            return NoPassContent;
        }

        /// <summary>
        /// Points every set point and record back at this instance, as InitilizeProfile does for
        /// newly created ones, so records that came from elsewhere refer to this test data.
        /// </summary>
        public override void DataMapping()
        {
            if (SetPointResult != null)
            {
                foreach (var spData in SetPointResult)
                {
                    spData.TestData = this;
                    foreach (var roundData in spData.SetPointDataList)
                        roundData.TestData = this;
                }
            }
        }

        /// <summary>
        /// The argument is ignored: every set point gets the same full-scale tolerance. The
        /// absolute span keeps it positive even when URV is below LRV. With span 16 and 0.25 %, the
        /// result is 0.04, and rounding to 8 places removes floating-point noise such as
        /// 0.04000000000000001.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            var realUUTInfo = this.UUTInfo as PressureSensorInfo;

            var pressureRange = Math.Abs(realUUTInfo.OutputSignalURV - realUUTInfo.OutputSignalLRV);
            var accuracy = realUUTInfo.Accuracy.FSPercent;
            var tolerance = pressureRange * accuracy * 0.01;
            return Math.Round(tolerance, 8);
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Returns a record to its unmeasured state: validity and pass flags null, readings,
            // references, tolerance and errors NaN, tolerance text empty. The cast assumes a
            // round-trip pressure record.
            var setPointData = spData as RoundTripPressureSensorSetPointData;
            setPointData.IsValidData = setPointData.Passed = null;
            setPointData.AscRefEMF = setPointData.DescRefEMF = setPointData.AscRefValue = setPointData.DescRefValue = setPointData.AscUUTValue = setPointData.DescUUTValue = setPointData.ToleranceOfReading = setPointData.ReadingError = setPointData.HysteresisError = double.NaN;
            setPointData.ToleranceOfReadingString = string.Empty;
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // With base error off nothing is checked, and the record's validity flags are left
            // untouched.
            if (TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            var setPointData = spData as RoundTripPressureSensorSetPointData;

            // Runs first so that IsAscValidData is current before it is combined with the
            // descending check below.
            ValidSingleSetPoint_Asc(spData);

            List<double> spValue = new List<double>();

            // The descending pair is required only when hysteresis is calculated, so OneWay
            // records with NaN descending values can still be valid.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                spValue.Add(setPointData.DescRefValue);
                spValue.Add(setPointData.DescUUTValue);
            }

            var descDataValid = !PressureDataCalculator.ContainNaN(spValue);

            // The combined result is stored in IsValidData as well as returned.
            setPointData.IsValidData = (setPointData.IsAscValidData.HasValue && setPointData.IsAscValidData.Value) && descDataValid;
            return setPointData.IsValidData.Value;
        }


        /// <summary>
        /// A record's ascending half is usable when the set point, the ascending reference and the
        /// ascending reading are all non-NaN. The result is stored in IsAscValidData and also
        /// returned.
        /// </summary>
        public bool ValidSingleSetPoint_Asc(SetPointDataBase spData)
        {
            var setPointData = spData as RoundTripPressureSensorSetPointData;

            List<double> spValue = new List<double>();
            spValue.Add(setPointData.CalibrationPoint.SetPoint);
            spValue.Add(setPointData.AscRefValue);
            spValue.Add(setPointData.AscUUTValue);

            setPointData.IsAscValidData = !PressureDataCalculator.ContainNaN(spValue);
            return setPointData.IsAscValidData.Value;
        }

        /// <summary>
        /// Recalculates one record while readings are being entered. It reruns CalculateTolerance,
        /// computes the errors as CalculateSensorError does, then validates. Unlike the batch run,
        /// the pass checks compare absolute errors in output units with the record's
        /// ToleranceOfReading rather than percents with ToleranceOfBase.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                return true;

            var setPointData = spData as RoundTripPressureSensorSetPointData;

            CalculateTolerance();
            setPointData.ToleranceOfReading = spData.GetTolerance();
            // Text is the raw double with a leading "±", not rounded to any digit count.
            setPointData.ToleranceOfReadingString = "±" + setPointData.ToleranceOfReading.ToString();

            var realUUTInfo = this.UUTInfo as PressureSensorInfo;

            var pressureRange = realUUTInfo.OutputSignalURV - realUUTInfo.OutputSignalLRV;
            var accuracy = realUUTInfo.Accuracy.FSPercent;

            setPointData.NominalValue = realUUTInfo.PressureToEMF(setPointData.CalibrationPoint.SetPoint);

            List<bool> pointPassList = new List<bool>();
            //净误差：送测值-和数器计算值
            setPointData.AscReadingError = DecimalDigitsRound.RoundDouble(setPointData.AscUUTValue - realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(setPointData.AscRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
            setPointData.AscReadingErrorPercent = setPointData.AscReadingError / Math.Abs(pressureRange) * 100;
            setPointData.DescReadingError = DecimalDigitsRound.RoundDouble(setPointData.DescUUTValue - realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(setPointData.DescRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
            setPointData.DescReadingErrorPercent = setPointData.DescReadingError / Math.Abs(pressureRange) * 100;
            setPointData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { setPointData.AscReadingError, setPointData.DescReadingError });
            setPointData.ReadingErrorPercent = setPointData.ReadingError / Math.Abs(pressureRange) * 100;
            // Errors are computed before validation. A missing reading makes them NaN, which then
            // fails this comparison.
            pointPassList.Add((Math.Abs(setPointData.ReadingError) <= setPointData.ToleranceOfReading));
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //回差=𝒚_A1−𝒚_A2 
                setPointData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(setPointData.AscUUTValue - setPointData.DescUUTValue - (realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(setPointData.AscRefValue, this.ReferenceDecimalDigits)) - realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(setPointData.DescRefValue, this.ReferenceDecimalDigits)))), UUTDecimalDigits);
                setPointData.HysteresisErrorPercent = setPointData.HysteresisError / Math.Abs(pressureRange) * 100;
                // HysteresisError is already an absolute value, so no Math.Abs is applied before
                // the comparison.
                pointPassList.Add((setPointData.HysteresisError <= setPointData.ToleranceOfReading));
            }

            CalcReferenceAccuracy(spData, realUUTInfo.Range.Unit, setPointData.AscRefValue, setPointData.ToleranceOfReading);
            // An incomplete record returns false without setting Passed or CalibrationState. If
            // its ascending half is complete, the ascending error is recomputed so that part can
            // still be shown.
            if (!ValidSingleSetPoint(spData))
            {
                if (ValidSingleSetPoint_Asc(spData))
                {
                    CalculateSingleSetPointAscData(spData);
                }
                return false;
            }

            // All collected checks must hold: the reading error, and also the hysteresis when it
            // is enabled. The localized pass or fail text is stored for display.
            setPointData.Passed = pointPassList.All(b => b);
            setPointData.CalibrationState = setPointData.Passed.Value ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");
            return setPointData.Passed.Value;

        }

        /// <summary>
        /// Computes only the ascending error and its percent. It returns early when the ascending
        /// data is incomplete or the types do not match, and it sets no pass flag.
        /// </summary>
        public void CalculateSingleSetPointAscData(SetPointDataBase spData)
        {
            if (!ValidSingleSetPoint_Asc(spData)) return;
            var setPointData = spData as RoundTripPressureSensorSetPointData;

            var realUUTInfo = this.UUTInfo as PressureSensorInfo;
            if (realUUTInfo != null && setPointData != null)
            {
                var pressureRange = realUUTInfo.OutputSignalURV - realUUTInfo.OutputSignalLRV;

                setPointData.NominalValue = realUUTInfo.PressureToEMF(setPointData.CalibrationPoint.SetPoint);

                List<bool> pointPassList = new List<bool>();
                //净误差：送测值-和数器计算值
                setPointData.AscReadingError = DecimalDigitsRound.RoundDouble(setPointData.AscUUTValue - realUUTInfo.PressureToEMF(DecimalDigitsRound.RoundDouble(setPointData.AscRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
                setPointData.AscReadingErrorPercent = setPointData.AscReadingError / Math.Abs(pressureRange) * 100;
            }

        }
        #endregion override

        #region 判定体温体湿系统

        #region 体湿系统

        /// <summary>
        /// 体湿系统合格属性
        /// </summary>
        private bool _IsBaseErrorPass = true;
        /// <summary>
        /// Each of the four pass flags recomputes the combined result right after its own change is
        /// announced, so IsCalibrationDataPass always follows the latest flag.
        /// </summary>
        public bool IsBaseErrorPass
        {
            get { return _IsBaseErrorPass; }
            set
            {
                SetPropertyValue(ref _IsBaseErrorPass, value, "IsBaseErrorPass"); SetIsCalibrationDataPass();
            }
        }

        /// <summary>
        /// 体湿温度线性误差合格属性
        /// </summary>
        private bool _IsLinearityErrorPass = true;
        /// <summary>
        /// Defaults to true and is not assigned elsewhere in this class, so it does not lower the
        /// combined result here.
        /// </summary>
        public bool IsLinearityErrorPass
        {
            get { return _IsLinearityErrorPass; }
            set
            {
                SetPropertyValue(ref _IsLinearityErrorPass, value, "IsLinearityErrorPass"); SetIsCalibrationDataPass();
            }
        }

        /// <summary>
        /// 体湿系统合格属性
        /// </summary>
        private bool _IsHysteresisErrorPass = true;
        /// <summary>
        /// Set only when CalculateSensorError evaluates hysteresis, so with hysteresis off it keeps
        /// its earlier value in the combined result.
        /// </summary>
        public bool IsHysteresisErrorPass
        {
            get { return _IsHysteresisErrorPass; }
            set
            {
                SetPropertyValue(ref _IsHysteresisErrorPass, value, "IsHysteresisErrorPass"); SetIsCalibrationDataPass();
            }
        }

        /// <summary>
        /// 体湿系统重复性合格属性
        /// </summary>
        private bool _IsRepeatabilityErrorPass = true;
        /// <summary>
        /// Defaults to true. Its notification name matches the property name as spelled,
        /// "IsRepeatabilityErrorPas".
        /// </summary>
        public bool IsRepeatabilityErrorPas
        {
            get { return _IsRepeatabilityErrorPass; }
            set
            {
                SetPropertyValue(ref _IsRepeatabilityErrorPass, value, "IsRepeatabilityErrorPas"); SetIsCalibrationDataPass();
            }
        }

        #endregion
        /// <summary>
        /// Combined pass flag, recomputed by SetIsCalibrationDataPass from the four individual
        /// flags.
        /// </summary>
        private bool _isCalibrationDataPass = true;
        public bool IsCalibrationDataPass
        {
            get { return _isCalibrationDataPass; }
            set { SetPropertyValue(ref _isCalibrationDataPass, value, "IsCalibrationDataPass"); }
        }

        /// <summary>
        /// Starts as Unknown and is reset to Unknown by Clear until a pass flag is set again.
        /// </summary>
        private CalibrationRecordTestItemStatus _isCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
        public CalibrationRecordTestItemStatus IsCalibrationDataPassStatus
        {
            get { return _isCalibrationDataPassStatus; }
            set { SetPropertyValue(ref _isCalibrationDataPassStatus, value, "IsCalibrationDataPassStatus", true); }
        }

        public void SetIsCalibrationDataPass()
        {
            // All four flags must be true. With base error failing, for example, the status
            // becomes UnPass whatever the other flags hold.
            IsCalibrationDataPass = IsHysteresisErrorPass
                && IsBaseErrorPass
                 && IsLinearityErrorPass
                && IsRepeatabilityErrorPas;

            if (IsCalibrationDataPass)
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Pass;
            else
                IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.UnPass;
        }
        #endregion

        /// <summary>
        /// Builds the error chart. First comes one point per set point in list order, taken from
        /// the ascending errors across cycles. For Symmetric and RoundTrip profiles, descending
        /// points follow in reverse order. Set points 0, 50, 100 on a RoundTrip profile thus yield
        /// 0, 50, 100 going up, then 100, 50, 0 going down. A null argument returns an empty
        /// collection. Profile is read without a null check.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(ISO17025_PressureSensor_TestData testData)
        {
            ObservableCollection<ChartPoint> lineValueList = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.SetPointResult != null)
            {
                for (int i = 0; i < testData.SetPointResult.Count; i++)
                {
                    PressureSensorSetPointFinalResult calResult = testData.SetPointResult[i];
                    if (calResult != null)
                    {
                        ChartPoint detail = new ChartPoint();
                        detail.SetPoint = calResult.CalibrationPoint.SetPoint;
                        detail.Error = PressureDataCalculator.GetAbsMaxValue(calResult.SetPointDataList.Select(pData => pData.AscReadingError).ToList());
                        detail.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(calResult.SetPointDataList.Select(pData => pData.AscReadingErrorPercent).ToList());
                        detail.Tolerance = testData.ToleranceOfBase;
                        detail.DecimalDigits = testData.UUTDecimalDigits;
                        // On the first pass only negative set points of a Symmetric profile are
                        // marked Down. All other points are marked Up.
                        detail.Stroke = (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric && detail.SetPoint < 0) ? Stroke.Down : Stroke.Up;
                        lineValueList.Add(detail);
                    }
                }

                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric
                    || testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                {
                    for (int i = testData.SetPointResult.Count; i > 0; i--)
                    {
                        PressureSensorSetPointFinalResult calResult = testData.SetPointResult[i - 1];
                        // Descending points are added only for set points whose IsValidData is
                        // true. Here the stroke is Down for set points at or above zero and Up
                        // below zero.
                        if (calResult != null && calResult.IsValidData.HasValue && calResult.IsValidData.Value)
                        {
                            ChartPoint detail = new ChartPoint();
                            detail.SetPoint = calResult.CalibrationPoint.SetPoint;
                            detail.Error = PressureDataCalculator.GetAbsMaxValue(calResult.SetPointDataList.Select(pData => pData.DescReadingError).ToList());
                            detail.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(calResult.SetPointDataList.Select(pData => pData.DescReadingErrorPercent).ToList());
                            detail.Tolerance = testData.ToleranceOfBase;
                            detail.DecimalDigits = testData.UUTDecimalDigits;
                            detail.Stroke = (detail.SetPoint >= 0) ? Stroke.Down : Stroke.Up;
                            lineValueList.Add(detail);
                        }
                    }
                }
            }

            return lineValueList;
        }


        /// <summary>
        /// Collects the repeatability sample for one set point. It looks for an exact set point
        /// match and falls back to the first set point's data when none matches, while the group
        /// keeps the requested setpoint as its label. The expected count is Profile.Cycles, doubled
        /// for Symmetric profiles, so 3 cycles give 6.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            //重复性定义数据
            ObservableCollection<SingleGroupRepeatabiletyData> singleGroupRepeatabiletyDatas = new ObservableCollection<SingleGroupRepeatabiletyData>();

            //检索，如果该点不存在，则选择第一个设定点的数据
            var setResult = this.SetPointResult.Where(t => t.CalibrationPoint.SetPoint == setpoint).FirstOrDefault();

            if (setResult == null)
                setResult = this.SetPointResult.FirstOrDefault();

            int datCount = Profile.Cycles;

            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                datCount *= 2;
            }

            //重复性定义数据
            SingleGroupRepeatabiletyData grpData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, datCount, UUTDecimalDigits);
            grpData.Datas = new ObservableCollection<Calibration.SetPointData.Temperatures.SetPointDataValue>();

            //类A不确定度数据源
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            //重复性数据，往返数据
            foreach (RoundTripPressureSensorSetPointData roundTripPressureSensorSetPointData in setResult.SetPointDataList)
            {
                // FromData uses the sensor readings at UUTDecimalDigits, and FromRefData uses the
                // references at ReferenceDecimalDigits. Each record adds its ascending and
                // descending value. Any other source adds nothing, leaving the group empty.
                if (dataSource == TypeAComponentDataSource.FromData)
                {
                    grpData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = roundTripPressureSensorSetPointData.AscUUTValue
                    });

                    grpData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = UUTDecimalDigits,
                        Value = roundTripPressureSensorSetPointData.DescUUTValue
                    });
                }
                else if (dataSource == TypeAComponentDataSource.FromRefData)
                {
                    grpData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = roundTripPressureSensorSetPointData.AscRefValue
                    });

                    grpData.Datas.Add(new Calibration.SetPointData.Temperatures.SetPointDataValue()
                    {
                        DecimalDigits = ReferenceDecimalDigits,
                        Value = roundTripPressureSensorSetPointData.DescRefValue
                    });
                }
            }

            singleGroupRepeatabiletyDatas.Add(grpData);

            return singleGroupRepeatabiletyDatas;
        }

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Arguments are ignored: the first set point's model ID stands for the whole record.
            // The result is null when there are no results.
            return this.SetPointResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        /// <summary>
        /// Copies evaluated uncertainties onto matching set points. Nothing happens unless
        /// UUTRangeStr parses as a pressure range. Set points are matched by exact SetPoint
        /// equality. Pressure units are converted to the range unit, and any other unit is kept
        /// unchanged.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            MetrologyBase.PressureRange range;
            if (!MetrologyBase.PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out range))
                return;

            var setPointResult = this.SetPointResult;

            if (uRecord != null)
            {
                foreach (PressureSensorSetPointFinalResult setPoint in setPointResult)
                {
                    SetPointEvaluationData sReuslt = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == setPoint.CalibrationPoint.SetPoint);

                    if (sReuslt != null)
                    {
                        // Unit.Empty from the parse means the uncertainty is not expressed in a
                        // pressure unit, so no conversion is attempted.
                        if (MetrologyBase.PressureUnit.Parse(sReuslt.UncertaintyUnit) != Unit.Empty)
                        {
                            //转换为设定点单位
                            Pressure up = new Pressure(sReuslt.ExpandedUncertainty, sReuslt.UncertaintyUnit);

                            setPoint.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(up, range.Unit), sReuslt.InclusionFactor);
                        }
                        else
                        {
                            //非压力的不确定度不需要单位转换
                            PhysicalQuantity up = new PhysicalQuantity(sReuslt.ExpandedUncertainty, sReuslt.UncertaintyUnit);
                            setPoint.Uncertainty = new SetPointUncertainty(up, sReuslt.InclusionFactor);
                        }


                        setPoint.UncertaintyModelID = sReuslt.EvaluationModel.ID;
                    }
                }

                //仪器上报示值小数位数
                var maxU = setPointResult.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                if (maxU != null)
                {
                    this.UUTInfo.Uncertainty = maxU.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxU.EUncertaintyString;
                }
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Exposes the final results for uncertainty evaluation. The result is null when
            // SetPointResult is null.
            return this.SetPointResult?.Select(t => (SetPointDataBase)t)?.ToList();
        }

        /// <summary>
        /// Assigns precomputed uncertainties. Keys that are not PressureSensorSetPointFinalResult
        /// instances are skipped. A null or empty dictionary changes nothing, and the sensor info
        /// then keeps its previous uncertainty text.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (SetPointDataBase sp in udics.Keys)
                {
                    PressureSensorSetPointFinalResult sPointData = sp as PressureSensorSetPointFinalResult;

                    if (sPointData != null)
                    {
                        sPointData.Uncertainty = udics[sp];
                    }
                }

                // As in the other overload, the largest uncertainty by Value is copied to the
                // sensor info's display strings.
                var maxU = this.SetPointResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                if (maxU != null)
                {
                    this.UUTInfo.Uncertainty = maxU.UncertaintyString;
                    this.UUTInfo.EUncertainty = maxU.EUncertaintyString;
                }
            }
        }

        /// <summary>
        /// Fits two lines through the per-set-point averages. The end-point line starts at the
        /// average at the lowest set point, shifted by half the difference between the largest
        /// positive and largest negative end-point deviation. Its slope runs from the lowest to the
        /// highest point. The least-squares line is the usual regression of average output on set
        /// point, and the residuals of the ascending and descending averages are stored against it.
        /// </summary>
        public void CalculateB()
        {
            var n_ascmaxEndMinLine = SetPointResult.Select(t => t.Delta_EPLy_LHI);
            var n_descmaxEndMinLine = SetPointResult.Select(t => t.Delta_EPLy_LHD);
            List<double> allmaxEndMinLine = new List<double>();
            allmaxEndMinLine.AddRange(n_ascmaxEndMinLine);
            allmaxEndMinLine.AddRange(n_descmaxEndMinLine);

            var n_ascmaxMinEndLine = SetPointResult.Min(t => t.Delta_EPLy_LHI);
            var p_ascmaxMinEndLine = SetPointResult.Max(t => t.Delta_EPLy_LHI);
            var n_descmaxMinEndLine = SetPointResult.Min(t => t.Delta_EPLy_LHD);
            var p_decmaxMinEndLine = SetPointResult.Max(t => t.Delta_EPLy_LHD);
            // Clamping with zero keeps the positive extreme at least 0 and the negative extreme at
            // most 0, so deviations all on one side shift the line by only half of that side.
            var p_maxEndMinLine = Math.Max(allmaxEndMinLine.Max(), 0);
            var n_maxEndMinLine = Math.Min(allmaxEndMinLine.Min(), 0);

            // Example: average 4.0 at the lowest point, deviations from −0.01 to 0.02, giving 4.0
            // + 0.5 × (0.02 − 0.01) = 4.005. With averages 4 and 20 over set points 0 and 100 the
            // slope is 0.16.
            aEndPointTransationLine = MinSetPointAverageValue + 0.5 * (Math.Abs(p_maxEndMinLine) - Math.Abs(n_maxEndMinLine));
            bEndPointTransationLine = (MaxSetPointAverageValue - MinSetPointAverageValue) / (MaxSetPoint - MinSetPoint);

            foreach (PressureSensorSetPointFinalResult sPointData in SetPointResult)
            {
                // Each point's end-point value is measured from the lowest set point, not from
                // zero.
                sPointData.yES = aEndPointTransationLine + bEndPointTransationLine * (sPointData.SetPoint - MinSetPoint);
            }
            double sumx = 0;
            double sumx2 = 0;
            double sumy = 0;
            double sumxy = 0;
            foreach (PressureSensorSetPointFinalResult sPointData in SetPointResult)
            {
                sumx += sPointData.SetPoint;
                sumx2 += Math.Pow(sPointData.SetPoint, 2);
                sumy += sPointData.AverageValueOfAscDescAverage;
                sumxy += sPointData.SetPoint * sPointData.AverageValueOfAscDescAverage;
            }

            // n is taken from Profile.Points while the sums run over SetPointResult;
            // InitilizeProfile makes them equal. Example: x = 0, 50, 100 and y = 4, 12, 20 give Σx
            // 150, Σx² 12500, Σy 36, Σxy 2600, p = 15000, a = 4 and b = 0.16. With one point, or
            // all set points equal, p is 0 and the double division yields NaN or infinity.
            double p = Profile.Points.Count * sumx2 - Math.Pow(sumx, 2);
            aLeastSquareLine = (sumx2 * sumy - sumx * sumxy) / p;
            bLeastSquareLine = (Profile.Points.Count * sumxy - sumx * sumy) / p;

            foreach (PressureSensorSetPointFinalResult sPointData in SetPointResult)
            {
                // The residuals use the separate ascending and descending averages, so they show
                // how each stroke departs from the common fitted line.
                sPointData.yLS = aLeastSquareLine + bLeastSquareLine * sPointData.SetPoint;
                sPointData.Delta_LQLy_LHI = sPointData.AscAverageValue - sPointData.yLS;
                sPointData.Delta_LQLy_LHD = sPointData.DescAverageValue - sPointData.yLS;
            }
        }

        public override Dictionary<HistoricalError.TestItemType, List<HistoricalError.HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            // Historical error extraction is done by the base helper over this record's set point
            // results.
            return GetHistoricalErrorDataInternal(record, SetPointResult);
        }

        protected override List<HistoricalError.TestItemType> GetTestItemType()
        {
            // Adds IndicationError and Hysteresis to the base list only for items that
            // IsCalibration accepts, so disabled items add no history series.
            List<HistoricalError.TestItemType> testItemTypeList = base.GetTestItemType();
            if (IsCalibration(TestItemOfBaseError))
                testItemTypeList.Add(HistoricalError.TestItemType.IndicationError);
            if (IsCalibration(TestItemOfHysteresisError))
                testItemTypeList.Add(HistoricalError.TestItemType.Hysteresis);
            return testItemTypeList;
        }

        protected override ErrorResult GetSetPointIndicatorError(SetPointDataBase dataBase)
        {
            // Keeps the base value and percentage and only attaches the sensor's output unit, or
            // an empty unit when the sensor info is of another type.
            var base_error = base.GetSetPointIndicatorError(dataBase);
            var unit = (this.UUTInfo as PressureSensorInfo)?.OutputSignalUnit ?? "";
            return new ErrorResult(base_error.Value, base_error.Percentage, unit);
        }

        protected override ErrorResult GetSetPointHysteresisError(SetPointDataBase dataBase)
        {
            // Same unit handling as the indication error, applied to the base hysteresis result.
            var base_error = base.GetSetPointHysteresisError(dataBase);
            var unit = (this.UUTInfo as PressureSensorInfo)?.OutputSignalUnit ?? "";
            return new ErrorResult(base_error.Value, base_error.Percentage, unit);
        }
    }
}
