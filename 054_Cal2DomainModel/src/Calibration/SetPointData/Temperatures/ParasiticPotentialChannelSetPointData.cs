/*
 * Holds the repeated parasitic potential readings of a single channel and reduces them to a
 * maximum and a pass verdict against the tolerance. The constructor creates one empty reading slot
 * per test cycle. AssignmentData turns the text entered in each slot into a number, using NaN for
 * anything that does not parse. ValidData and Calculate both treat a NaN reading as incomplete
 * data, and Calculate stores the largest reading, which the box level then compares across
 * channels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class ParasiticPotentialChannelSetPointData : SetPointDataBase
    {
        public ParasiticPotentialChannelSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, string name, ParasiticPotentialCalibrationItem calItem)
        {
            // Without a point or test data, the channel keeps an empty reading list and no name.
            if (point == null || testData == null)
                return;
            this.CalibrationPoint = point;
            this.TestData = testData;
            this.ChannelName = name;
            this.ToleranceValue = calItem.ElectricalTolerance;
            this.ParasiticPotentialDatas = new ObservableCollection<SetPointDataValue>();
            // One slot per cycle: a Cycles of 3 gives three readings to fill, and zero or a
            // negative count gives none.
            for (int i = 0; i < calItem.Cycles; i++)
            {
                ParasiticPotentialDatas.Add(new SetPointDataValue());
            }
        }

        #region Properties
        private string _ChannelName;
        /// <summary>
        /// 通道名
        /// </summary>
        public string ChannelName
        {
            get { return _ChannelName; }
            set { SetPropertyValue(ref _ChannelName, value, () => ChannelName); }
        }

        /// <summary>
        /// 寄生电位万用表数据
        /// </summary>
        private ObservableCollection<SetPointDataValue> _ParasiticPotentialDatas = new ObservableCollection<SetPointDataValue>();
        public ObservableCollection<SetPointDataValue> ParasiticPotentialDatas
        {
            get { return _ParasiticPotentialDatas; }
            set { SetPropertyValue(ref _ParasiticPotentialDatas, value, () => ParasiticPotentialDatas); }
        }

        /// <summary>
        /// 寄生电位万用表数据
        /// </summary>
        private double _ParasiticPotentialDataMax;
        public double ParasiticPotentialDataMax
        {
            get { return _ParasiticPotentialDataMax; }
            set
            {
                if (double.IsNaN(value))
                    this.ParasiticPotentialDataMaxString = "";
                else
                    this.ParasiticPotentialDataMaxString = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _ParasiticPotentialDataMax, value, () => this.ParasiticPotentialDataMax);
            }
        }

        /// <summary>
        /// 寄生电位万用表数据
        /// </summary>
        private string _ParasiticPotentialDataMaxString;
        public string ParasiticPotentialDataMaxString
        {
            get { return _ParasiticPotentialDataMaxString; }
            set { SetPropertyValue(ref _ParasiticPotentialDataMaxString, value, () => this.ParasiticPotentialDataMaxString); }
        }


        private PhysicalQuantity _ToleranceValue = new PhysicalQuantity();
        /// <summary>
        /// 误差允许值
        /// </summary>
        public PhysicalQuantity ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                if (double.IsNaN(value.Value))
                    this.ToleranceValueStr = "";
                else
                    this.ToleranceValueStr = value.ToString();
                SetPropertyValue(ref _ToleranceValue, value, () => this.ToleranceValue);
            }
        }

        private string _ToleranceValueStr;
        public string ToleranceValueStr
        {
            get { return _ToleranceValueStr; }
            set { SetPropertyValue(ref _ToleranceValueStr, value, () => this.ToleranceValueStr); }
        }

        /// <summary>
        /// Starts as true, so a channel that has never been calculated reads as passed.
        /// </summary>
        private bool _IsParasiticPotentialPassed = true;
        /// <summary>
        /// 确认数据是否合格
        /// </summary>
        public bool IsParasiticPotentialPassed
        {
            get { return _IsParasiticPotentialPassed; }
            set { SetPropertyValue(ref _IsParasiticPotentialPassed, value, "IsParasiticPotentialPassed"); }
        }

        private int _DecimalDigits = 4;
        /// <summary>
        /// 数据保留小数位
        /// </summary>
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => this.DecimalDigits); }
        }

        private bool _IsTesting = false;
        /// <summary>
        /// 正在测试数据
        /// </summary>
        public bool IsTesting
        {
            get { return _IsTesting; }
            set { SetPropertyValue(ref _IsTesting, value, () => this.IsTesting); }
        }

        #endregion

        #region Public Method
        public override bool ValidData()
        {
            // Copies the numeric values into a plain list for the NaN check, so any NaN slot makes
            // the channel invalid.
            List<double> values = new List<double>();
            foreach (SetPointDataValue data in ParasiticPotentialDatas)
            {
                values.Add(data.Value);
            }
            return !PressureDataCalculator.ContainNaN(values);
        }

        public override void AssignmentData()
        {
            double doubleValue = double.NaN;
            if (ParasiticPotentialDatas != null)
            {
                foreach (SetPointDataValue data in ParasiticPotentialDatas)
                {
                    // double.TryParse uses the current culture, so the decimal separator must
                    // match it; empty or malformed text becomes NaN instead of keeping an old
                    // value.
                    if (double.TryParse(data.BindingString, out doubleValue))
                        data.Value = doubleValue;
                    else
                        data.Value = double.NaN;
                }
            }
        }

        public override void ClearTestData()
        {
            this.Passed = this.IsValidData = null;
            // Readings are cleared before the result, which sets the maximum to NaN and its text
            // to empty.
            SetPointDataValue.ClearSetPointDataValue(ParasiticPotentialDatas);
            ClearResultData();
        }

        /// <summary>
        /// 清除计算结果
        /// </summary>
        public void ClearResultData()
        {
            this.ParasiticPotentialDataMax = double.NaN;
        }

        /// <summary>
        /// 设置数据小数位
        /// </summary>
        /// <param name="decimalDigits"></param>
        public void SetDataDecimalDigits(int decimalDigits)
        {
            // Both the channel and each reading slot receive the count, so entries and the next
            // maximum use the same precision.
            this.DecimalDigits = decimalDigits;
            if (ParasiticPotentialDatas != null && ParasiticPotentialDatas.Count > 0)
            {
                foreach (SetPointDataValue data in ParasiticPotentialDatas)
                {
                    data.DecimalDigits = decimalDigits;
                }
            }
        }

        #endregion

        #region 计算算法

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Any NaN reading stops the calculation before the previous maximum or verdict is
            // touched.
            if (ParasiticPotentialDatas == null || ParasiticPotentialDatas.Any(t => double.IsNaN(t.Value)))
                return false;
            // Sorting in descending order and taking the first yields the largest reading: 0.05,
            // 0.12 and 0.08 give 0.12, which fails a tolerance of 0.10.
            SetPointDataValue data = ParasiticPotentialDatas.OrderByDescending(t => t.Value).FirstOrDefault();
            // An empty reading list gives null here, so the method still returns true but leaves
            // the maximum unchanged.
            if (data != null)
            {
                this.ParasiticPotentialDataMax = data.Value;
                this.IsParasiticPotentialPassed = this.ParasiticPotentialDataMax <= this.ToleranceValue.Value;
            }
            return true;
        }
        #endregion
    }
}
