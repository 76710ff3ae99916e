/*
 * Holds the result of a thermal-simulation calibration point. It owns one child set-point object
 * per current point and rolls their outcomes up into a single verdict. The constructor builds the
 * children from the calibration point's current points, and the reference, decimal-digit,
 * validation, assignment, import and clear calls are forwarded to each child. Calculate copies
 * this object's reference settings onto each child's 9-minute and 45-minute sub set points and
 * runs every child. Only if all children succeed does it take the child with the largest absolute
 * error and the child with the smallest absolute temperature-rise ratio as the point's results,
 * and Passed is true only when both of their verdicts are true.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    ///  热模拟校准项点数据
    /// </summary>
    [Serializable]
    public class TemperatureThermalSimulationSetPointDataBase : TemperatureDUTSetPointDataBase
    {
        #region Members

        /// <summary>
        /// Child results, one per current point of the calibration point; the list is empty when
        /// the point carries no current points.
        /// </summary>
        private ObservableCollection<TemperatureThermalSimulationCurrentSetPointDataBase> _CurrentSetPointData;
        /// <summary>
        /// NaN marks that no error has been calculated yet; ClearResultData puts it back to NaN.
        /// </summary>
        private double _MaxThermalSimulationError = Double.NaN;
        /// <summary>
        /// Null means not yet judged; Calculate copies the verdict from the child with the largest
        /// absolute error.
        /// </summary>
        private bool? _IsThermalSimulationErrorPassed = null;
        private string _MaxThermalSimulationErrorString;
        private ToleranceValue _ToleranceOfMaxThermalSimulationError = new ToleranceValue();

        private bool? _IsTimeConstantPassed = null;
        private double _MinAdditionalTemperatureRiseRatio;
        private string _MinAdditionalTemperatureRiseRatioString;
        /// <summary>
        /// The field initializer sets only the number; the constructor assigns it again through the
        /// property so that the percent display string is filled as well.
        /// </summary>
        private double _ToleranceOfAdditionalTemperatureRiseRatio = 0.632; //默认为0.6320
        private string _ToleranceOfAdditionalTemperatureRiseRatioString;
        /// <summary>
        /// Not serialized, so after deserialization it stays null until a successful Calculate
        /// rebuilds it.
        /// </summary>
        [NonSerialized]
        private string _SummaryInfoStr;
        #endregion

        #region Properties

        /// <summary>
        /// 温度模拟功能测试对应的换挡点数据
        /// </summary>
        public ObservableCollection<TemperatureThermalSimulationCurrentSetPointDataBase> CurrentSetPointData
        {
            get
            {
                return this._CurrentSetPointData;
            }
            set
            {
               SetPropertyValue(ref _CurrentSetPointData, value, () => CurrentSetPointData);
            }
        }

        /// <summary>
        /// 热模拟功能测量误差是否合格
        /// </summary>
        public bool? IsThermalSimulationErrorPassed
        {
            get
            {
                return _IsThermalSimulationErrorPassed;
            }
            set
            {
                SetPropertyValue(ref _IsThermalSimulationErrorPassed, value, () => IsThermalSimulationErrorPassed);
            }
        }

        /// <summary>
        /// 热模拟功能测量误差
        /// </summary>
        public double MaxThermalSimulationError
        {
            get
            {
                return _MaxThermalSimulationError;
            }
            set
            {
                // The display string is set before the number: NaN, as written by ClearResultData,
                // gives an empty string, and any other value is rounded to the UUT decimal digits
                // held by TestData.
                if (double.IsNaN(value))
                {
                    MaxThermalSimulationErrorString = "";
                }
                else
                {
                    MaxThermalSimulationErrorString =
                        DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }

                SetPropertyValue(ref _MaxThermalSimulationError, value, () => MaxThermalSimulationError);
            }
        }

        /// <summary>
        /// 用于UI上显示，转化成校准时设置的小数位显示
        /// </summary>
        public string MaxThermalSimulationErrorString
        {
            get
            {
                return this._MaxThermalSimulationErrorString;
            }
            set
            {
                SetPropertyValue(ref _MaxThermalSimulationErrorString, value, () => MaxThermalSimulationErrorString);
            }
        }

        /// <summary>
        /// 热模拟功能测量误差的公差.
        /// </summary>
        public ToleranceValue ToleranceOfMaxThermalSimulationError
        {
            get
            {
                return _ToleranceOfMaxThermalSimulationError;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfMaxThermalSimulationError, value, () => ToleranceOfMaxThermalSimulationError);     
            }
        }

        /// <summary>
        /// 时间常数值是否合格
        /// </summary>
        public bool? IsTimeConstantPassed
        {
            get
            {
                return _IsTimeConstantPassed;
            }
            set
            {
                SetPropertyValue(ref _IsTimeConstantPassed, value, () => IsTimeConstantPassed);    
            }
        }

        /// <summary>
        /// 加入热模拟温度值后附加温升要大于的比值
        /// </summary>
        public double MinAdditionalTemperatureRiseRatio
        {
            get { return _MinAdditionalTemperatureRiseRatio; }
            set
            {
                // Keeps the display string in step with the number, rounded to the UUT decimal
                // digits taken from TestData.
                MinAdditionalTemperatureRiseRatioString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _MinAdditionalTemperatureRiseRatio, value, () => MinAdditionalTemperatureRiseRatio); 
            }
        }

        /// <summary>
        /// 用于UI上显示，转化成校准时设置的小数位显示
        /// </summary>
        public string MinAdditionalTemperatureRiseRatioString
        {
            get
            {
                return this._MinAdditionalTemperatureRiseRatioString;
            }
            set
            {
                SetPropertyValue(ref _MinAdditionalTemperatureRiseRatioString, value, () => MinAdditionalTemperatureRiseRatioString); 

            }
        }

        /// <summary>
        /// 加入热模拟温度值后附加温升要大于对应的值
        /// </summary>
        public double ToleranceOfAdditionalTemperatureRiseRatio
        {
            get
            {
                return _ToleranceOfAdditionalTemperatureRiseRatio;
            }
            set
            {
                // Formats as a percentage with one decimal, so 0.632 is shown as about 63.2 % with
                // the symbol and spacing of the current culture; the string's backing field is
                // written directly rather than through its property.
                _ToleranceOfAdditionalTemperatureRiseRatioString = String.Format("{0:P1}", value);
                SetPropertyValue(ref _ToleranceOfAdditionalTemperatureRiseRatio, value, () => ToleranceOfAdditionalTemperatureRiseRatio); 
            }
        }

        /// <summary>
        /// 用于UI上显示
        /// </summary>
        public string ToleranceOfAdditionalTemperatureRiseRatioString
        {
            get
            {
                return _ToleranceOfAdditionalTemperatureRiseRatioString;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfAdditionalTemperatureRiseRatioString, value, () => ToleranceOfAdditionalTemperatureRiseRatioString);
            }
        }

        /// <summary>
        /// 用于显示在GroupBox的Header中，显示标准器信息
        /// </summary>
        public string SummaryInfoStr
        {
            get { return _SummaryInfoStr; }
            set { SetPropertyValue(ref _SummaryInfoStr, value, "SummaryInfoStr"); }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// The empty child collection is created first, so the other methods can iterate it even
        /// when the point has no current points.
        /// </summary>
        public TemperatureThermalSimulationSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData) : base(point, testData)
        {
            CurrentSetPointData = new ObservableCollection<TemperatureThermalSimulationCurrentSetPointDataBase>();
            ToleranceOfAdditionalTemperatureRiseRatio = 0.632; //默认为0.6320

            // Children are created only when the calibration point is a
            // ThermalSimulationCalPointInfo with a current-point list; any other point leaves the
            // collection empty, and Calculate then returns false.
            ThermalSimulationCalPointInfo thermalSimulationCalPointInfo = this.CalibrationPoint as ThermalSimulationCalPointInfo;
            if (thermalSimulationCalPointInfo == null || thermalSimulationCalPointInfo.CurrentPoints == null)
                return;
            foreach (ThermalSimulationCurrentPointInfo thermalSimulationCurrentPointInfo in thermalSimulationCalPointInfo.CurrentPoints)
            {
                // Each child gets the same parent point and test data plus its own current point,
                // whose InnerID is later used to pair children in ImportCommonData.
                CurrentSetPointData.Add(new TemperatureThermalSimulationCurrentSetPointDataBase(point, thermalSimulationCurrentPointInfo, testData));
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// The reference is set on this object first, then the same device is passed to every
        /// child.
        /// </summary>
        public override void SetReference_T(LabDevice device)
        {
            base.SetReference_T(device);
            if(CurrentSetPointData!=null && CurrentSetPointData.Count>0)
            {
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase curSetPointData in CurrentSetPointData)
                {
                    curSetPointData.SetReference_T(device);
                }
            }
        }

        /// <summary>
        /// Only the children are updated here; no base call is made.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            if (CurrentSetPointData != null && CurrentSetPointData.Count > 0)
            {
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase curSetPointData in CurrentSetPointData)
                {
                    curSetPointData.SetDataDecimalDigits();
                }
            }
        }

        public override bool ValidData()
        {
            if (!base.ValidData())
                return false;

            if (TestData == null)
                return false;

            Boolean result = true;
            if (CurrentSetPointData != null && CurrentSetPointData.Count > 0)
            {
                // Every child is checked even after one fails, so each child's ValidData runs; one
                // invalid child makes the whole point invalid, while an empty collection leaves
                // the result true.
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase curSetPointData in CurrentSetPointData)
                {
                    if (!curSetPointData.ValidData())
                        result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Forwards to the children only; this object assigns nothing of its own.
        /// </summary>
        public override void AssignmentData()
        {
            if (CurrentSetPointData != null && CurrentSetPointData.Count > 0)
            {
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase curSetPointData in CurrentSetPointData)
                {
                    curSetPointData.AssignmentData();
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base mapping.
        /// </summary>
        public override void DataMapping(TestDataBase testData)
        {
            base.DataMapping(testData);
        }

        /// <summary>
        /// 数据重用
        /// </summary>
        /// <param name="spData"></param>
        public override void ImportCommonData(TemperatureSetPointDataBase spData)
        {
            // Common data is imported into this object before its children.
            base.ImportCommonData(spData);

            if (CurrentSetPointData != null && CurrentSetPointData.Count > 0)
            {
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase data in CurrentSetPointData)
                {
                    // The source is read as a thermal-simulation point, and each child is matched
                    // by the InnerID of its current point; a child with no match in the source
                    // keeps its own data.
                    var tSpData =
                        spData as TemperatureThermalSimulationSetPointDataBase;
                    var data1 =
                        tSpData.CurrentSetPointData.FirstOrDefault(
                            t => t.CurrentPointInfo.InnerID == data.CurrentPointInfo.InnerID);
                    if (data1 != null)
                        data.ImportCommonData(data1);
                }
            }
        }

        /// <summary>
        /// Base test data is cleared first, then each child's.
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();

            if (CurrentSetPointData != null && CurrentSetPointData.Count > 0)
            {
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase curSetPointData in CurrentSetPointData)
                {
                    curSetPointData.ClearTestData();
                }
            }
        }

        public override void ClearResultData()
        {
            if (CurrentSetPointData != null && CurrentSetPointData.Count > 0)
            {
                foreach (TemperatureThermalSimulationCurrentSetPointDataBase curSetPointData in CurrentSetPointData)
                {
                    curSetPointData.ClearResultData();
                }

            }

            // After the children are cleared, the rolled-up values return to their not-calculated
            // state: NaN for the numbers, so the error string becomes empty, and null for the
            // verdicts, including the inherited Passed and IsValidData.
            MaxThermalSimulationError = double.NaN;
            MinAdditionalTemperatureRiseRatio = double.NaN;
            IsTimeConstantPassed = null;
            IsThermalSimulationErrorPassed = null;
            Passed = null;
            IsValidData = null;
        }

        public override bool Calculate()
        {
            // ValidData also checks every child; with no children there is nothing to aggregate,
            // so the method stops with false.
            if (!ValidData() || CurrentSetPointData == null || CurrentSetPointData.Count==0)
            { return false; }

            //根据作业时的配置，设置每个子项点的标准器，此处必须设置
            Boolean result = true;
            // Each child's two sub set points, 9-minute and 45-minute, receive this point's
            // reference, reference type and both decimal-digit settings before the child
            // calculates.
            foreach (TemperatureThermalSimulationCurrentSetPointDataBase curSetPointData in CurrentSetPointData)
            {
                curSetPointData.SubSetPointData9Mins.Reference = Reference;
                curSetPointData.SubSetPointData45Mins.Reference = Reference;
                curSetPointData.SubSetPointData9Mins.ReferenceType = curSetPointData.SubSetPointData45Mins.ReferenceType =
                                                                     ReferenceType;
                curSetPointData.SubSetPointData9Mins.ReferenceDecimalDigits = curSetPointData.SubSetPointData45Mins.ReferenceDecimalDigits =
                                                                     this.ReferenceDecimalDigits;
                curSetPointData.SubSetPointData9Mins.ReferenceDecimalDigits_T = curSetPointData.SubSetPointData45Mins.ReferenceDecimalDigits_T =
                                                                     this.ReferenceDecimalDigits_T;

                // All children are calculated even after one of them fails.
                if (!curSetPointData.Calculate())
                { result = false; }
            }

            // On any child failure nothing below runs, so the rolled-up error, ratio, verdicts and
            // summary keep their earlier values.
            if (!result)
            {
                return false;
            }

            // The tolerance is read from the UUT at this point's set temperature, which is built
            // from the point's value and its unit parsed from text.
            UUTBaseInfo currentUut = TestData.UUTInfo;
            var uut = currentUut as TemperatureUUTInfo;
            var setPoint = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            //获取该校准项点温度下的精度公差
            TemperatureRange curTolerance = uut.GetTolerance(setPoint);
            //由于TemperatureRange的One值会带入单位信息，导致ToString不对，所以这里传值
            ToleranceOfMaxThermalSimulationError.SetToleranceValue(curTolerance, TestData.UUTDecimalDigits);

            //增量误差计算取绝对值最大，然后按最大绝对值定性
            TemperatureThermalSimulationCurrentSetPointDataBase maxerror =
                CurrentSetPointData.OrderByDescending(t => Math.Abs(t.ThermalSimulationError))
                                   .FirstOrDefault();

            // The signed error is stored: with child errors -0.8 and 0.5 the child with -0.8 is
            // chosen and -0.8 is reported, together with that child's own verdict; the sort is
            // stable, so on equal magnitudes the earlier child wins.
            MaxThermalSimulationError = maxerror.ThermalSimulationError;
            IsThermalSimulationErrorPassed = maxerror.IsThermalSimulationErrorPassed;

            //附加温升比值和时间常数
            TemperatureThermalSimulationCurrentSetPointDataBase minAdditionalratio =
                CurrentSetPointData.OrderBy(t => Math.Abs(t.AdditionalTemperatureRiseRatio))
                                   .FirstOrDefault();
            // The child with the smallest absolute rise ratio decides the time-constant result:
            // with ratios 0.70 and 0.65 the 0.65 child is chosen, and its signed ratio and its
            // verdict are copied.
            MinAdditionalTemperatureRiseRatio = minAdditionalratio.AdditionalTemperatureRiseRatio;
            IsTimeConstantPassed = minAdditionalratio.IsTimeConstantPassed;

            // A null verdict counts as false here, so Passed is true only when both copied
            // verdicts are true.
            Passed = (IsThermalSimulationErrorPassed.GetValueOrDefault() && IsTimeConstantPassed.GetValueOrDefault());

            // The summary is rebuilt only after a successful calculation.
            SummaryInfoStr = GetSetPointSummaryInfoStr();
            return true;
        }

        /// <summary>
        /// Does nothing for this point; all aggregation happens in Calculate.
        /// </summary>
        public override void CalculateAverage()
        {

        }

        /// <summary>
        /// Each item is added with AppendLine as a localized label, a full-width colon and the
        /// value; with no Reference the result is an empty string.
        /// </summary>
        public override string GetSetPointSummaryInfoStr()
        {
            var setPointSummaryInfoStr = new StringBuilder();
            if (Reference == null)
                return setPointSummaryInfoStr.ToString();

            // Thermocouple and other-sensor references list number, graduation, grade and
            // electrical unit; a temperature gauge lists number, grade and the test data's
            // set-point unit; any other reference type adds no reference lines.
            if (ReferenceType == TSetPointReferenceType.TC
                || ReferenceType == TSetPointReferenceType.OtherTemperatureSensor)
            {
                setPointSummaryInfoStr.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") +
                                     String.Format("：{0}", this.Reference.DeviceNo));
                setPointSummaryInfoStr.AppendLine(
                    LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE", "LANG_UUT_GRADUATION") +
                    String.Format("：{0}", Reference.TempSensorGraduation));
                setPointSummaryInfoStr.AppendLine(
                    LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE",
                                                      "LANG_TEMPERATURE_TYPE_LEVEL") +
                    String.Format("：{0}", this.Reference.TempGrade));
                setPointSummaryInfoStr.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_UNIT") +
                                     String.Format("：{0}", this.Reference.ElectricUnitString));
            }
            else if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
            {
                setPointSummaryInfoStr.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_NUMBER") +
                                     String.Format("：{0}", Reference.DeviceNo));
                setPointSummaryInfoStr.AppendLine(
                    LanguageHelper.Instance.GetString("LANG_PROFILE_PRESSUREREFERENCE",
                                                      "LANG_TEMPERATURE_TYPE_LEVEL") +
                    String.Format("：{0}", this.Reference.TempGrade));
                setPointSummaryInfoStr.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCE_UNIT") +
                                     String.Format("：{0}",
                                                   (TestData as TemperatureTestData).SetPointUnitString));
            }


            // The electrical device number is added for any reference type whenever an electrical
            // reference is set, but only when Reference is set too, because the method has already
            // returned otherwise.
            if(EReference!=null)
            {
                setPointSummaryInfoStr.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_DEVICE_NUMBER") + String.Format("：{0}", this.EReference.DeviceNo));
            }
            return setPointSummaryInfoStr.ToString();
        }
        #endregion
    }
}
