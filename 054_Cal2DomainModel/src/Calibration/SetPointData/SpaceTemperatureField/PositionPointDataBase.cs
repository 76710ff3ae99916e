/*
 * Holds the readings of one measuring position in a temperature or humidity field for one
 * calibration point: its coordinates and tag, one value per profile cycle, and the Average, Max
 * and Min derived from those values. A constructor sizes Datas to the profile's cycle count.
 * InitializeDecimalDigits then pushes DataDigits into every value, AssignmentData parses each
 * value's BindingString into Value, and Caculate turns the parsed values into statistics. Each
 * numeric result has a string twin that its setter rewrites at the moment of assignment, so each
 * string reflects DataDigits as it stood then. Clear resets values and results to NaN, which marks
 * missing data throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Mvvm;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField
{
    [Serializable]
    public abstract class PositionPointDataBase : SimpleViewModel
    {
        private double? _X;
        private double? _Y;
        private double? _Z;
        private string _Tag;
        private string _PositionPointID;
        /// <summary>
        /// Excluded from serialization, so a deserialized instance has a null TestData until
        /// DataMapping or the setter supplies one.
        /// </summary>
        [NonSerialized]
        private TestDataBase _TestData;
        /// <summary>
        /// NaN marks a result not yet computed; ClearResult restores this state for Average, Max
        /// and Min.
        /// </summary>
        private double _Average = double.NaN;
        private double _Max = double.NaN;
        private double _Min = double.NaN;
        private string _AverageString;
        private string _MaxString;
        private string _MinString;
        /// <summary>
        /// Starts at 0; Caculate reassigns it to itself, which only rewrites CorrectionValueString.
        /// </summary>
        private double _CorrectionValue = 0;

        private string _CorrectionValueString;
        private int _CollectionIndex;
        /// <summary>
        /// Decimal places used for formatting; stays 1 until
        /// SpaceTemperatureFieldSetPointFinalResultBase.InitializeDecimalDigits sets it from the
        /// test data's UUT digits.
        /// </summary>
        private int _DataDigits = 1;
        /// <summary>
        /// One entry per profile cycle, in cycle order; InitialCollectionTimes in the result class
        /// indexes it by cycle position.
        /// </summary>
        private ObservableCollection<PositionPointDataValue> _Datas;
        private TempFieldCalibrationPointInfo _CalibrationPoint;
        private LabDevice _Sensor;

        public double? X
        {
            get { return _X; }
            set { SetPropertyValue(ref _X, value, () => X); }
        }

        public double? Y
        {
            get { return _Y; }
            set { SetPropertyValue(ref _Y, value, () => Y); }
        }

        public double? Z
        {
            get { return _Z; }
            set { SetPropertyValue(ref _Z, value, () => Z); }
        }

        public string Tag
        {
            get { return _Tag; }
            set { SetPropertyValue(ref _Tag, value, () => Tag); }
        }

        public string PositionPointID
        {
            get { return _PositionPointID; }
            set { SetPropertyValue(ref _PositionPointID, value, () => PositionPointID); }
        }

        public TestDataBase TestData
        {
            get { return _TestData; }
            set { SetPropertyValue(ref _TestData, value, () => TestData); }
        }

        public double Average
        {
            get { return _Average; }
            set 
            { 

                // The string is produced here with the current DataDigits, so a later change of
                // DataDigits leaves AverageString formatted as before until Average is assigned
                // again; NaN gives an empty string.
                SetPropertyValue(ref _Average, value, "Average");
                if (double.IsNaN(value))
                    this.AverageString = "";
                else
                    this.AverageString = DecimalDigitsRound.Round(value, DataDigits);
            }
        }

        public double Max
        {
            get { return _Max; }
            set
            {
                // Same pattern as Average: NaN blanks MaxString, and any other value is rounded to
                // DataDigits.
                SetPropertyValue(ref _Max, value, "Max");
                if (double.IsNaN(value))
                    this.MaxString = "";
                else
                    this.MaxString = DecimalDigitsRound.Round(value, DataDigits);
            }
        }

        public double Min
        {
            get { return _Min; }
            set
            {
                SetPropertyValue(ref _Min, value, "Min");
                if (double.IsNaN(value))
                    this.MinString = "";
                else
                    this.MinString = DecimalDigitsRound.Round(value, DataDigits);
            }
        }

        public string AverageString
        {
            get { return _AverageString; }
            set { SetPropertyValue(ref _AverageString, value, "AverageString"); }
        }

        public string MaxString
        {
            get { return _MaxString; }
            set { SetPropertyValue(ref _MaxString, value, "MaxString"); }
        }

        public string MinString
        {
            get { return _MinString; }
            set { SetPropertyValue(ref _MinString, value, "MinString"); }
        }

        public double CorrectionValue
        {
            get { return _CorrectionValue; }
            set
            {
                // The string is rewritten even when the value is unchanged, which is what lets
                // Caculate refresh it by assigning the property to itself.
                SetPropertyValue(ref _CorrectionValue, value, "CorrectionValue");
                if (double.IsNaN(value))
                    this.CorrectionValueString = "";
                else
                    this.CorrectionValueString = DecimalDigitsRound.Round(value, DataDigits);
            }
        }

        public string CorrectionValueString
        {
            get { return _CorrectionValueString; }
            set { SetPropertyValue(ref _CorrectionValueString, value, () => CorrectionValueString);  }
        }

        public int DataDigits
        {
            get { return _DataDigits; }
            set { SetPropertyValue(ref _DataDigits, value, () => DataDigits); }
        }

        public int CollectionIndex
        {
            get { return _CollectionIndex; }
            set { SetPropertyValue(ref _CollectionIndex, value, () => CollectionIndex); }
        }

        public ObservableCollection<PositionPointDataValue> Datas
        {
            get { return _Datas; }
            set { SetPropertyValue(ref _Datas, value, () => Datas); }
        }

        public TempFieldCalibrationPointInfo CalibrationPoint
        {
            get { return _CalibrationPoint; }
            set { SetPropertyValue(ref _CalibrationPoint, value, () => this.CalibrationPoint); }
        }

        public LabDevice Sensor
        {
            get { return _Sensor; }
            set { SetPropertyValue(ref _Sensor, value, () => Sensor); }
        }

        public PositionPointDataBase(SpaceTemperatureFieldCalibrationPoint point, TestDataBase testData)
        {
            // Datas is created before the loop so that the cycle count from testData.Profile fixes
            // its size; testData and its Profile must be non-null.
            this.Datas = new ObservableCollection<PositionPointDataValue>(); 
            this.TestData = testData;
            for (int i = 0; i < testData.Profile.Cycles; i++)
            {               
                this.Datas.Add(new PositionPointDataValue());
            }
            // Runs after the entries exist so that each one receives DataDigits.
            this.InitializeDecimalDigits();
        }

        public PositionPointDataBase(TempFieldCalibrationPointInfo point, ConceptualFieldModelTestPointInfo positionPoint, TestDataBase testData)
        {
            this.Datas = new ObservableCollection<PositionPointDataValue>(); 
            this.TestData = testData;
            this.CalibrationPoint = point;
            // 基本设置
            this.PositionPointID = positionPoint.Id;
            // Grid axes map as X from Column, Y from Layer and Z from Row.
            this.X = positionPoint.Column;
            this.Y = positionPoint.Layer;
            this.Z = positionPoint.Row;
            this.Tag = positionPoint.Sign;
            var profile = testData.Profile as TempFieldCalibrationProfile;
            for (int i = 0; i < testData.Profile.Cycles; i++)
            {
                // CollectionIndexing is 1-based: with 3 cycles the entries are numbered 1, 2 and
                // 3.
                this.Datas.Add(new PositionPointDataValue { CollectionIndexing = i + 1 });
            }
            this.InitializeDecimalDigits();
        }

        /// <summary>
        /// 初始化数值数据保留小数位数
        /// </summary>
        public virtual void InitializeDecimalDigits()
        {
            // Copies DataDigits onto every value; a null or empty Datas does nothing.
            if (Datas != null && Datas.Count > 0)
            {
                foreach (PositionPointDataValue value in Datas)
                {
                    value.DecimalDigits = DataDigits;
                }
            }
        }

        /// <summary>
        /// 根据测试数据进行数据映射，默认只更新与测试数据有关的相关数据（数据集合）
        /// </summary>
        /// <param name="testData">测试数据</param>
        public virtual void DataMapping(TestDataBase testData)
        {
            // A null argument keeps the current TestData; this base version replaces nothing else.
            if (testData != null)
                this.TestData = testData;
        }

        /// <summary>
        /// 数据集合绑定的 String 属性向原始数据绑定属性赋值
        /// </summary>
        public virtual void AssignmentData()
        {
            // Parsing uses double.TryParse with the current culture, so "12.5" yields 12.5, while
            // an empty, null or unparsable BindingString yields NaN, which later stops Caculate
            // from computing.
            double doubleValue = double.NaN;
            if (Datas != null)
            {
                foreach (PositionPointDataValue value in Datas)
                {
                    if (double.TryParse(value.BindingString, out doubleValue))
                        value.Value = doubleValue;
                    else
                        value.Value = double.NaN;
                }
            }
        }

        public virtual void Clear()
        {
            // Values and collection times are cleared first, then the derived results, leaving the
            // point as if no reading had been taken.
            PositionPointDataValue.ClearSetPointDataValue(Datas);
            ClearResult();
        }

        public virtual void ClearResult()
        {
            // Average, Max, Min and their strings are all reset here.
            this.Average = double.NaN;
            this.Max = double.NaN;
            this.Min = double.NaN;
        }

        /// <summary>
        /// 计算Average, Max, Min
        /// </summary>
        public virtual void Caculate()
        {
            // 以补偿值校正并计算统计数字
            this.CorrectionValue = this.CorrectionValue;
            // Statistics are computed only when every cycle has a reading; a single NaN leaves
            // Average, Max and Min at their previous values. An empty Datas passes this check and
            // makes Average throw, so Datas must hold at least one entry.
            if (this.Datas.All(t => !double.IsNaN(t.Value)))
            {
                List<double> list = this.Datas.Select(t => t.Value ).ToList();
                // Example: readings 20.1, 20.3 and 20.2 give Average 20.2, Max 20.3 and Min 20.1,
                // and each is also formatted into its string.
                this.Average = list.Average();
                this.Max = list.Max();
                this.Min = list.Min();
            }
        }

        /// <summary>
        /// Empty hook in this class; Caculate does not call it.
        /// </summary>
        public virtual void CaculateResult()
        { }
    }
}
