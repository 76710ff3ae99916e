/*
 * Builds the measurement grid for a pressure sensor calibration, reads the typed-in readings as
 * numbers, and derives the sensor's error figures from them. Initialize sizes everything from the
 * profile: one result per profile point, each holding one round-trip entry per cycle, plus a flat
 * list grouped by cycle for display. AssignmentData turns each entry's text fields into numbers,
 * and Calculate then checks the data, asks each point for its averages, fits the endpoint and
 * least-squares lines, and derives repeatability, hysteresis, linearity and base error as
 * percentages of yFS. DataMapping and the two-index indexer tie the entries back to this object.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase; 

namespace Cal2.DomainModel.Calibration.TestData
{ 
    /// <summary>
    /// Each public setter goes through SetPropertyValue with the property's name, so bound views
    /// are told of changes; the double properties below are written by Calculate.
    /// </summary>
    public class PressureSensor_TestData : TestDataBase
    {
        #region Property
	    private double _MaxReadingError;
        private string _MaxReadingErrorString;
        /// <summary>
        /// Ya＝Max｜Ascdiff, DescAvg diff｜ 
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            // Setting the number also refreshes the display string, so both always change
            // together; NaN gives an empty string instead of "NaN" plus a unit.
            set
            {
                var info = this.UUTInfo as PressureSensorInfo;
                // The text is the value rounded to UUTDecimalDigits with the UUT range unit
                // appended, so it follows the resolution that Initialize derived.
                if (double.IsNaN(value)) MaxReadingErrorString = ""; else MaxReadingErrorString = Util.DecimalDigitsRound.Round(value, UUTDecimalDigits) + info.Range.Unit;
                _MaxReadingError = value;
            }
        }
        public string MaxReadingErrorString
        {
            get { return _MaxReadingErrorString; }
            set { SetPropertyValue<string>(ref _MaxReadingErrorString, value, "MaxReadingErrorString"); }
        }

        private double _MaxHysteresisError;
        private string _MaxHysteresisErrorString;
        /// <summary>
        /// Yh＝Max｜Ascdiff, DescAvg diff Max｜ 
        /// </summary>
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                var info = this.UUTInfo as PressureSensorInfo;
                if (double.IsNaN(value)) MaxHysteresisErrorString = ""; else MaxHysteresisErrorString = Util.DecimalDigitsRound.Round(value, UUTDecimalDigits) + info.Range.Unit;
                _MaxHysteresisError = value;
            }
        }
        public string MaxHysteresisErrorString
        {
            get { return _MaxHysteresisErrorString; }
            set { SetPropertyValue<string>(ref _MaxHysteresisErrorString, value, "MaxHysteresisErrorString"); }
        }
        /// <summary>
        /// 顯示單一的Test Data，用在畫圖表
        /// </summary>
        private ObservableCollection<PressureSensorSetPointData> _BindingSetPointData;
        public ObservableCollection<PressureSensorSetPointData> BindingSetPointData
        {
            get { return _BindingSetPointData; }
            set { SetPropertyValue<ObservableCollection<PressureSensorSetPointData>>(ref _BindingSetPointData, value, "BindingSetPointData"); }
        }

        private ObservableCollection<PressureSensorSetPointFinalResult> _SetPointResult;
        /// <summary>
        /// 顯示每一量測點的量測平均結果
        /// </summary>
        public ObservableCollection<PressureSensorSetPointFinalResult> SetPointResult
        {
            get { return _SetPointResult; }
            set { SetPropertyValue<ObservableCollection<PressureSensorSetPointFinalResult>>(ref _SetPointResult, value, "SetPointResult"); }
        }

        /// <summary>
        /// The attribute keeps this view out of serialization; Initialize rebuilds it from
        /// BindingSetPointData.
        /// </summary>
        [NonSerialized]
        private System.Windows.Data.ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// 使用在顯示量測要試的使用
        /// </summary>
        public System.Windows.Data.ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue<System.Windows.Data.ListCollectionView>(ref _GroupedTestDataList, value, "GroupedTestDataList"); }
        }
        /// <summary>
        /// LINQ Max and Min throw on an empty point list, and every line equation below divides by
        /// MaxSetPoint - MinSetPoint.
        /// </summary>
        public double MaxSetPoint { get { return Profile.Points.Max(t => t.SetPoint); } }
        public double MinSetPoint { get { return Profile.Points.Min(t => t.SetPoint); } }
        public double MaxSetPointAverageValue
        {
            get
            {
                // The match uses exact double equality between a result's SetPoint and the profile
                // extreme; if no result matches, NaN is returned and flows through every later
                // figure.
                var sp = SetPointResult.FirstOrDefault(t => t.SetPoint == MaxSetPoint);
                if (sp == null) return double.NaN;
                return sp.AverageValueOfAscDescAverage;

            }
        }
        public double MinSetPointAverageValue
        {
            get
            {
                var sp = SetPointResult.FirstOrDefault(t => t.SetPoint == MinSetPoint);
                if (sp == null) return double.NaN;
                return sp.AverageValueOfAscDescAverage;

            }
        }
        /// <summary>
        /// 端點轉換截距
        /// </summary>
        private double _aEndPointTransationLine;
        public double aEndPointTransationLine
        {
            get { return _aEndPointTransationLine; }
            set { SetPropertyValue<double>(ref _aEndPointTransationLine, value, "aEndPointTransationLine"); }
        }
        /// <summary>
        /// 端點轉換斜率
        /// </summary>
        private double _bEndPointTransationLine;
        /// <summary>
        /// SWP值
        /// </summary>
        public double bEndPointTransationLine
        {
            get { return _bEndPointTransationLine; }
            set { SetPropertyValue<double>(ref _bEndPointTransationLine, value, "bEndPointTransationLine"); }
        }
        /// <summary>
        /// 最小平方線截距
        /// </summary>
        private double _aLeastSquareLine;
        public double aLeastSquareLine
        {
            get { return _aLeastSquareLine; }
            set { SetPropertyValue<double>(ref _aLeastSquareLine, value, "aLeastSquareLine"); }
        }
        /// <summary>
        /// 最小平方線斜率
        /// </summary>
        private double _bLeastSquareLine;
        public double bLeastSquareLine
        {
            get { return _bLeastSquareLine; }
            set { SetPropertyValue<double>(ref _bLeastSquareLine, value, "bLeastSquareLine"); }
        }
        /// <summary>
        /// Yfs，Pmax-Pmin壓力量程對應的線性輸出
        /// </summary>
        private double _yFS;
        public double yFS
        {
            get { return _yFS; }
            set { SetPropertyValue<double>(ref _yFS, value, "yFS"); }
        }
        /// <summary>
        /// 標準差
        /// </summary>
        private double _StandardDeviation;
        public double StandardDeviation
        {
            get { return _StandardDeviation; }
            set { SetPropertyValue<double>(ref _StandardDeviation, value, "StandardDeviation"); }
        }
        /// <summary>
        /// 重複性誤差的百分比[Fr]
        /// </summary>
        private double _RepeatabilityErrorPercent;
        public double RepeatabilityErrorPercent
        {
            get { return _RepeatabilityErrorPercent; }
            set { SetPropertyValue<double>(ref _RepeatabilityErrorPercent, value, "RepeatabilityErrorPercent"); }
        }
        /// <summary>
        /// 遲滯性誤差百分比
        /// </summary>
        private double _HysteresisErrorPercent;
        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set { SetPropertyValue<double>(ref _HysteresisErrorPercent, value, "HysteresisErrorPercent"); }
        }
        /// <summary>
        /// 線性誤差百分比
        /// </summary>
        private double _LinearityErrorPercent;
        public double LinearityErrorPercent
        {
            get { return _LinearityErrorPercent; }
            set { SetPropertyValue<double>(ref _LinearityErrorPercent, value, "LinearityErrorPercent"); }
        }
        /// <summary>
        /// 基底誤差百分比
        /// </summary>
        private double _BaseErrorPercent;
        public double BaseErrorPercent
        {
            get { return _BaseErrorPercent; }
            set { SetPropertyValue<double>(ref _BaseErrorPercent, value, "BaseErrorPercent"); }
        }

        #endregion
        /// <summary>
        /// SetPointResult has to exist before Initialize runs, because Initialize clears it rather
        /// than creating it.
        /// </summary>
        public PressureSensor_TestData(PressureSensorInfo pGaugeInfo, PressureCalibrationProfile profile, AccuracyGradesSetting accuracy)
            : base(pGaugeInfo, profile, accuracy)
        {
            //先呼叫Initialize給DataList BindingDataList SetPointResult指定為ObservableCollection格式的空白資料
            SetPointResult = new ObservableCollection<PressureSensorSetPointFinalResult>();

            //初始化相關資料
            this.Initialize();
        }

        public override void Initialize()
        {
            PressureSensorInfo Info = this.UUTInfo as PressureSensorInfo;

            //找出資料所需要顯示的位數
            UUTDecimalDigits = Util.DecimalDigitsRound.GetDataDigits(Info.Resolution);
            //Referece 的小數位數
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            SetPointResult.Clear();
            // The display list is replaced rather than cleared, so views bound to the old
            // collection must pick up the new instance through the property change.
            BindingSetPointData = new ObservableCollection<PressureSensorSetPointData>();
            //將設定的校正點初始化，用來顯示設定的資訊，Profile.CalibrationPoints在初始化過程以存在，只是為了下效應的解決方案
            if (Profile != null && Profile.Points != null && Profile.TestProgramPoints!=null)
            {
                // Point-major layout: for 5 profile points and 3 cycles this makes 5 results with
                // 3 round-trip entries each. CycleIndex and SequenceNumber are 1-based, while the
                // indexer below uses 0-based positions.
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    PressureSensorSetPointFinalResult SetPointFinalData = new PressureSensorSetPointFinalResult(this);
                    //設定點除了填入wps _fullsp, wps _num_of_digits資訊，目的是為了後來資料 DataGrid的binding能夠顯示資料
                    //因此測試List裡面會產生 WPSCycleNumber次的WPSSetPointData  
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        RoundTripPressureSensorSetPointData SetPointData = new RoundTripPressureSensorSetPointData();
                        SetPointData.TestData = this;
                        SetPointData.CycleIndex = j + 1;
                        //首次校正資料為1
                        SetPointData.SequenceNumber = i + 1;
                        SetPointData.SetPoint = Profile.Points[i].SetPoint;

                        SetPointFinalData.SetPointDataList.Add(SetPointData);
                    }
                    SetPointFinalData.SequenceNumber = i + 1;
                    SetPointFinalData.CalibrationPoint = Profile.Points[i];
                    SetPointResult.Add(SetPointFinalData);
                }
                // Cycle-major layout, the reverse of the loop above: with 3 cycles and 4 test
                // program points the flat list holds 12 entries, cycle 1 first. It is sized from
                // TestProgramPoints, not Points, so its count can differ from the result grid.
                for (int i = 0; i < Profile.Cycles; i++)
                {
                    for (int j = 0; j < Profile.TestProgramPoints.Count; j++)
                    {
                        //其資料會與 DataGrid的ItemSource一致
                        PressureSensorSetPointData SetPointData = new PressureSensorSetPointData(this, Profile.TestProgramPoints[j]);
                        SetPointData.CycleIndex = i + 1;
                        SetPointData.SequenceNumber = j + 1;
                        SetPointData.CalibrationPoint = Profile.TestProgramPoints[j];
                        BindingSetPointData.Add(SetPointData);
                    }
                }
            }
            // The grouping runs even when the profile checks fail, in which case it groups an
            // empty list.
            GroupedTestDataList = CreateGroupedTestDataList(BindingSetPointData, "CycleIndex");
        }

        public override void Clear()
        {
            // Only each point's readings are cleared; the grid shape from Initialize stays, so
            // Initialize is needed only if the profile changes.
            foreach (PressureSensorSetPointFinalResult item in SetPointResult)
                item.ClearTestData();
        }

        public override bool IsValidData()
        {
            bool result = true;
            // A missing or empty grid is invalid outright. Past that check the loop keeps going
            // after a bad entry, so ValidData is called on every entry.
            if (SetPointResult == null || SetPointResult.Count == 0) return false;

            foreach (PressureSensorSetPointFinalResult SetPointResultItem in SetPointResult)
            {
                //必須要有數量=Program的Cycle數量的所有wps_setpoint的bindingduataList
                if (SetPointResultItem.SetPointDataList == null || SetPointResultItem.SetPointDataList.Count == 0) return false;
                foreach (RoundTripPressureSensorSetPointData sp in SetPointResultItem.SetPointDataList)
                    if (!sp.ValidData()) { result = false;  }
            }
            return result;
        }

        public override void AssignmentData()
        {
            if (SetPointResult == null) return;
            foreach (PressureSensorSetPointFinalResult item in SetPointResult)
            {
                foreach (RoundTripPressureSensorSetPointData RoundTripSetPointData in item.SetPointDataList)
                {
                    // All four numbers are reset to NaN first, so a blank or unparsable string
                    // leaves NaN rather than a value from an earlier run. TryParse uses the
                    // current culture's number format.
                    RoundTripSetPointData.AscRefValue = RoundTripSetPointData.DescRefValue = RoundTripSetPointData.AscUUTValue = RoundTripSetPointData.DescUUTValue = double.NaN;
                    double sw;
                    if (double.TryParse(RoundTripSetPointData.AscRefValueString, out sw)) RoundTripSetPointData.AscRefValue = sw;
                    if (double.TryParse(RoundTripSetPointData.DescRefValueString, out sw)) RoundTripSetPointData.DescRefValue = sw;

                    if (double.TryParse(RoundTripSetPointData.AscUUTValueString, out sw)) RoundTripSetPointData.AscUUTValue = sw;
                    if (double.TryParse(RoundTripSetPointData.DescUUTValueString, out sw)) RoundTripSetPointData.DescUUTValue = sw;
                } 
            }
        }

        public override bool Calculate()
        {
            bool result = true;
            PressureSensorInfo Info = this.UUTInfo as PressureSensorInfo;
            // Nothing is computed unless every entry is valid. A failed point Calculate further
            // down only clears the result flag, and the remaining steps still run.
            if (!IsValidData())
                return false;

            double temp = 0;
            foreach (PressureSensorSetPointFinalResult SetPointFinalData in SetPointResult)
            {
                if (!SetPointFinalData.Calculate())
                    result = false;
                // This sums the squared ascending and descending sample deviations over all
                // points, for the pooled standard deviation below.
                temp += Math.Pow(SetPointFinalData.AscSampleStandardDiff, 2) + Math.Pow(SetPointFinalData.DescSampleStandardDiff, 2);
            }

            //yi=壓力量測最小刻度值+壓力量測量程(Max-Min)
            foreach (PressureSensorSetPointFinalResult t in SetPointResult)
            {
                //(P-Pmin)/(Pmax-Pmin)所來求取壓力設定點所對應的比壓力量測最小刻度值多出的壓力值
                t.yEP = (MinSetPointAverageValue) + (MaxSetPointAverageValue - MinSetPointAverageValue) * (t.SetPoint - MinSetPoint) / (MaxSetPoint - MinSetPoint);

                //Δ i,1s=yi,1s-yi
                t.Delta_EPLy_LHI = t.AscAverageValue - t.yEP;
                //Δ i,1s=yi,1s-yi
                t.Delta_EPLy_LHD = t.DescAverageValue - t.yEP;
            }
            //求出標準差
            StandardDeviation = Math.Sqrt((temp / 2) / Profile.Points.Count);
            //FSO,p−min=Yfs.p

            //max ( Δi,1i ) ; max( Δi,2d)：
            double ascL = SetPointResult.Min(t => t.Delta_EPLy_LHI);
            // Each is the extreme deviation of the ascending or descending averages from the yEP
            // line across all points.
            double ascH = SetPointResult.Max(t => t.Delta_EPLy_LHI);
            double descL = SetPointResult.Min(t => t.Delta_EPLy_LHD);
            double descH = SetPointResult.Max(t => t.Delta_EPLy_LHD);

            //min ( Δi,1i) ; min( Δi,2d)
            double L = Math.Abs(Math.Max(ascH, descH));
            // L is the size of the largest deviation and H the size of the smallest, both taken as
            // absolute values.
            double H = Math.Abs(Math.Min(ascL, descL));
            // The intercept is moved halfway between the two extremes. With a largest deviation of
            // 0.04 and a smallest of -0.02, L = 0.04 and H = 0.02, so the intercept is
            // MinSetPointAverageValue + 0.01.
            aEndPointTransationLine = MinSetPointAverageValue + 0.5 * (L - H);

            //wps:SOp−min yfs = RWPS-reading (pmax) − RWPS-reading (pmin)  (55)  
            //yfs是Max,min 注入到Uut的線性關係大小
            //yfs = SO = SOp−min
            bEndPointTransationLine = (MaxSetPointAverageValue - MinSetPointAverageValue) / (MaxSetPoint - MinSetPoint);
            //ESi,p =a+ [p-pmin]*(pmax-pmin/(yi-min))
            //ESi,p =Error span (yi,max and yi,min respectively)
            foreach (PressureSensorSetPointFinalResult t in SetPointResult)
            {
                // yES is measured from MinSetPoint, so at the lowest point it equals the
                // intercept.
                t.yES = aEndPointTransationLine + bEndPointTransationLine * (t.SetPoint - MinSetPoint);
            }
            //最小平方線
            //yLS=a+b*p 
            //a 預估數截距
            //b 預估數斜率
            // EQmax,EQmin:SC值 ,求取量測誤差 
            // EQmax是所有設定點量測誤差的最大值 
            // EQmin是所有設定點量測誤差的最小值

            double SumP = 0, SumP2 = 0, SumyEP = 0, SumP_yEP = 0;
            // The sums use the mean of the ascending and descending averages as y. N in the
            // formulas below comes from Profile.Points.Count, which matches the number of results
            // that Initialize builds.
            foreach (PressureSensorSetPointFinalResult t in SetPointResult)
            {
                SumP += t.SetPoint;
                SumP2 += Math.Pow(t.SetPoint, 2);

                SumyEP += t.AverageValueOfAscDescAverage;
                SumP_yEP += t.SetPoint * t.AverageValueOfAscDescAverage;

            }
            //NΣ𝑝𝑖^2 −(Σ𝑝𝑖)^2
            double dFenMu = (Profile.Points.Count * SumP2) - Math.Pow(SumP, 2);
            //ΣyEPi ×ΣPi2 −ΣPi ×ΣPi ×yEPi 
            aLeastSquareLine = (SumP2 * SumyEP - SumP * SumP_yEP) / dFenMu;
            //NΣPi ×yEPi −ΣPi ×ΣyEPi
            bLeastSquareLine = (Profile.Points.Count * SumP_yEP - SumP * SumyEP) / dFenMu;
            foreach (PressureSensorSetPointFinalResult t in SetPointResult)
            {
                //yLSi:最小平方直線
                t.yLS = aLeastSquareLine + bLeastSquareLine * t.SetPoint;
                //max ( Δi,1i ) ; max( Δi,2d)：
                t.Delta_LQLy_LHI = t.AscAverageValue - t.yLS;
                //min ( Δi,1i) ; min( Δi,2d)
                t.Delta_LQLy_LHD = t.DescAverageValue - t.yLS;
            }
            // Choosing the work line decides which fitted line every later difference is measured
            // against. yFS is reassigned on each pass but depends only on the slope and the
            // pressure span, so it ends the same; for slope 2 over a span of 10 it is 20.
            foreach (PressureSensorSetPointFinalResult t in SetPointResult)
            {
                //workline有兩種線性，一種為端點轉換線，另外一種為最小平方線
                if (Info.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                {
                    //yi=SO X Pmax : 端點轉換線工作線性yi=WPS READING, 
                    t.WorkLineValue = t.yES;
                    //端點轉換線工作線性yi=WPS ASC READING(i,ASC) ;端點轉換線工作線性yi=WPS DES READING(i,DES)
                    t.AscAverageWorkLineDiffValue = t.AscAverageValue - t.yES;
                    //端點轉換線工作線性yi=WPS ASC READING(i,ASC) ;端點轉換線工作線性yi=WPS DES READING(i,DES)
                    t.DescAverageWorkLineDiffValue = t.DescAverageValue - t.yES;
                    //平均工作線之間的差異值
                    t.AverageWorkLineDiffValue = t.AverageValueOfAscDescAverage - t.yES;
                    //Yfs.p−min=yi,max−yi,min
                    yFS = Math.Abs(
                        bEndPointTransationLine * (MaxSetPoint - MinSetPoint));
                }
                else
                {
                    //yi=WPS READING: 最小平方線工作線yi=WPS READING,yi=aLS+bLS*p
                    t.WorkLineValue = t.yLS;
                    //最小平方線工作線yi=WPS ASC READING(i,ASC)
                    t.AscAverageWorkLineDiffValue = t.AscAverageValue - t.yLS;
                    //最小平方線工作線yi=WPS DES READING(i,DES)
                    t.DescAverageWorkLineDiffValue = t.DescAverageValue - t.yLS;
                    //平均工作線之間的差異值
                    t.AverageWorkLineDiffValue = t.AverageValueOfAscDescAverage - t.yLS;
                    //Yfs.p−min=yi,max−yi,min
                    yFS = Math.Abs(
                        bLeastSquareLine * (MaxSetPoint - MinSetPoint));
                }
            }
            //重複性誤差的百分比
            RepeatabilityErrorPercent= 3 * StandardDeviation /yFS * 100;
            //遲滯性誤差百分比
            HysteresisErrorPercent = SetPointResult.Max(t => t.AscDescAverageDiffValue) /yFS * 100;

            // Linearity is only computed for linear sensors; for other types the property keeps
            // whatever value it had before.
            if (Info.SensorLinearType == SensorLinearType.Linear)
            {
                //Yft= Max(Abs(max(yEPi,asc – yWi) , Abs(min(yEPi,asc – yWi))
                double L1 = Math.Max(Math.Abs(SetPointResult.Max(t => t.AverageWorkLineDiffValue)), Math.Abs(SetPointResult.Min(t => t.AverageWorkLineDiffValue)));
                //Pp-f=maxt(yEPt-yWt)/yfs.P*100(%)
                LinearityErrorPercent = L1 / yFS * 100;
            }
            if (Info.SensorLinearType == SensorLinearType.Linear)
            {
                if (Info.SensorWorkLine == SensorWorkLine.EndpointTranslationLine)
                {
                    // Half the spread between the extreme endpoint deviations, plus repeatability.
                    // With L = 0.04, H = 0.02 and yFS = 20 this is 0.03 / 20 * 100 = 0.15, plus
                    // 1.5, giving 1.65.
                    BaseErrorPercent = ((0.5 * (L + H)) / yFS * 100) + RepeatabilityErrorPercent;
                }
                else
                {
                    //Ylt= Max(Abs(max(yLSi,DESC),Abs(min(yLSi,DESC))
                    double a2 = Math.Max(Math.Abs(SetPointResult.Max(t => t.Delta_LQLy_LHI)), Math.Abs(SetPointResult.Min(t => t.Delta_LQLy_LHI)));
                    //Ylt= Max(Abs(max(yLSi,DESC),Abs(min(yLSi,DESC))
                    double a3 = Math.Max(Math.Abs(SetPointResult.Max(t => t.Delta_LQLy_LHD)), Math.Abs(SetPointResult.Min(t => t.Delta_LQLy_LHD)));
                    // The worst absolute ascending or descending deviation from the least-squares
                    // line, as a percentage of yFS, plus repeatability.
                    BaseErrorPercent = Math.Max(a2, a3) / yFS * 100 + RepeatabilityErrorPercent;
                }
            }
            else if (Info.SensorLinearType == SensorLinearType.FixedPointNonlinear)
            {
                //基底誤差[Fb ], 100P psia及大於 100P psia或(980bar以上的……)
                BaseErrorPercent = RepeatabilityErrorPercent + HysteresisErrorPercent / 2;
            }
            return result;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            return CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return "";
        }

        public override void DataMapping()
        {
            if (SetPointResult != null)
            {
                // This points every result and each of its round-trip entries back at this
                // instance, so the back-references match the object that owns them.
                foreach (PressureSensorSetPointFinalResult t in SetPointResult)
                {
                    t.TestData = this;
                    foreach (RoundTripPressureSensorSetPointData t2 in t.SetPointDataList)
                        t2.TestData = this; 
                }
            }
        }

        /// <summary>
        /// Binding test item by WPS_Cycle and Point
        /// </summary>
        public RoundTripPressureSensorSetPointData this[int cycleIndex, int pointIndex]
        {
            get
            {
                // Both indices are 0-based: cycleIndex is checked against Profile.Cycles, which
                // Initialize used as each list's length, and pointIndex against the number of
                // results. An index past either end returns null.
                if (cycleIndex < Profile.Cycles && pointIndex < SetPointResult.Count)
                    return SetPointResult[pointIndex].SetPointDataList[cycleIndex];
                else
                    return null;
            }
            set
            {
                // A write past either end is dropped without notice.
                if (cycleIndex < Profile.Cycles && pointIndex < SetPointResult.Count)
                    SetPointResult[pointIndex].SetPointDataList[cycleIndex] = value;
            }
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true; 
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
             
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return 0;
        }
    }
}
