/*
 * Holds one reading of a humidity and temperature collection: reference temperature, humidity and
 * dew point, plus one temperature electrical quantity and one humidity electrical quantity. Each
 * value is paired with a string that the UI shows and edits. Setting a value rounds it into its
 * string, with DecimalDigits_T for temperatures, DecimalDigits_H for humidity and three places for
 * electrical values. Every string write stamps CollectionTime. AssignmentData works the other way,
 * parsing the strings back into the Value of the quantity objects already held. Digit counts apply
 * only at the moment a value is set, so changing them later does not reformat strings already
 * shown.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using Cal2.Util;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
    //湿度温度采集数据
    public class TestCollectionData : Windows.Mvvm.ViewModel
    {
        #region fie
        /// <summary>
        /// Two decimal places apply until the constructor or SetDecimalDigits replaces them.
        /// </summary>
        private int _DecimalDigits_H = 2;
        private int _DecimalDigits_T = 2;
        /// <summary>
        /// Quantities start from the library's Empty values, not null. The constructor writes units
        /// onto them, and AssignmentData writes values onto them.
        /// </summary>
        private PhysicalQuantity _TemperatureElectricalValue = PhysicalQuantity.Empty;
        private PhysicalQuantity _HumidityElectricalValue = PhysicalQuantity.Empty;
        private Temperature _DewPointTemperature = Temperature.Empty;
        private Temperature _TemperatureValue = Temperature.Empty;
        private Humidity _HumidityValue = Humidity.Empty;
        #endregion
        #region
        //是否正在采集
        private bool _IsCollecting;
        public bool IsCollecting
        {
            get { return _IsCollecting; }
            set
            {
                SetPropertyValue(ref _IsCollecting, value, () => IsCollecting);
            }
        }
        //采集的所有数据的编号
        private int _CollectionIndex;
        /// <summary>
        /// A 1-based position. The collection class places an item at list index CollectionIndex -
        /// 1 and drops items whose index exceeds its DataCount.
        /// </summary>
        public int CollectionIndex
        {
            get { return _CollectionIndex; }
            set
            {
                SetPropertyValue(ref _CollectionIndex, value, () => CollectionIndex);
            }
        }

        //采集时刻，备用
        private DateTime _CollectionTime;
        /// <summary>
        /// Every string setter sets this to DateTime.Now, including those fired when a value setter
        /// reformats its string, so it marks the last write to any displayed field.
        /// </summary>
        public DateTime CollectionTime
        {
            get { return _CollectionTime; }
            set
            {
                SetPropertyValue(ref _CollectionTime, value, () => CollectionTime);
            }
        }

        public int DecimalDigits_H
        {
            get { return _DecimalDigits_H; }
            set
            {
                SetPropertyValue(ref _DecimalDigits_H, value, () => DecimalDigits_H);
            }
        }

        public int DecimalDigits_T
        {
            get { return _DecimalDigits_T; }
            set
            {
                SetPropertyValue(ref _DecimalDigits_T, value, () => DecimalDigits_T);
            }
        }

        //温度参考电气量
        public PhysicalQuantity TemperatureElectricalValue
        {
            get { return _TemperatureElectricalValue; }
            set
            {
                // The string is rebuilt only when SetPropertyValue reports a change. Electrical
                // values always show three decimal places, whatever DecimalDigits_T or
                // DecimalDigits_H say.
                if (SetPropertyValue(ref _TemperatureElectricalValue, value, "TemperatureElectricalValue", true))
                {
                    this.TemperatureElectricalValueString = value != null ? DecimalDigitsRound.Round(value.Value, 3) : string.Empty;
                }
            }
        }
        private string _TemperatureElectricalValueString;
        public string TemperatureElectricalValueString
        {
            get { return _TemperatureElectricalValueString; }
            set
            {
                //在手动输入时设置值，避免一通道多参量引起的一个值同时改变的情况
                CollectionTime = DateTime.Now;
                // CollectionTime is stamped before the value is stored, even when the new string
                // equals the old one.
                SetPropertyValue(ref _TemperatureElectricalValueString, value, () => TemperatureElectricalValueString);
            }
        }

        //湿度参考电气量
        public PhysicalQuantity HumidityElectricalValue
        {
            get { return _HumidityElectricalValue; }
            set
            {
                // Works like the temperature electrical value: the string is rebuilt only on a
                // reported change, rounded to three places, and cleared to empty for null.
                if (SetPropertyValue(ref _HumidityElectricalValue, value, "HumidityElectricalValue", true))
                {
                    this.HumidityElectricalValueString = value != null ? DecimalDigitsRound.Round(value.Value, 3) : string.Empty;
                }
            }
        }
        private string _HumidityElectricalValueString;
        public string HumidityElectricalValueString
        {
            get { return _HumidityElectricalValueString; }
            set
            {
                //在手动输入时设置值，避免一通道多参量引起的一个值同时改变的情况
                CollectionTime = DateTime.Now;
                SetPropertyValue(ref _HumidityElectricalValueString, value, () => HumidityElectricalValueString);
            }
        }


        //露点温度参考值
        public Temperature DewPointTemperature
        {
            get { return _DewPointTemperature; }
            set
            {
                // The string is rebuilt here whether or not SetPropertyValue reported a change,
                // rounded with DecimalDigits_T. A null value clears it to empty.
                SetPropertyValue(ref _DewPointTemperature, value, () => DewPointTemperature);
                this.DewPointTemperatureString = value != null ? DecimalDigitsRound.Round(value.Value, DecimalDigits_T) : string.Empty;
            }
        }
        private string _DewPointTemperatureString;
        public string DewPointTemperatureString
        {
            get { return _DewPointTemperatureString; }
            set
            {
                //在手动输入时设置值，避免一通道多参量引起的一个值同时改变的情况
                CollectionTime = DateTime.Now;
                SetPropertyValue(ref _DewPointTemperatureString, value, () => DewPointTemperatureString);

            }
        }

        //温度参考值
        public Temperature TemperatureValue
        {
            get { return _TemperatureValue; }
            set
            {
                // Rounds with DecimalDigits_T at the time of the set, so a temperature set before
                // the digits are assigned keeps the default of two places.
                SetPropertyValue(ref _TemperatureValue, value, () => TemperatureValue);
                this.TemperatureValueString = value != null ? DecimalDigitsRound.Round(value.Value, DecimalDigits_T) : string.Empty;
            }
        }
        private string _TemperatureValueString;
        public string TemperatureValueString
        {
            get { return _TemperatureValueString; }
            set
            {
                //在手动输入时设置值，避免一通道多参量引起的一个值同时改变的情况
                CollectionTime = DateTime.Now;
                SetPropertyValue(ref _TemperatureValueString, value, () => TemperatureValueString);
            }
        }

        //湿度参考值
        public Humidity HumidityValue
        {
            get { return _HumidityValue; }
            set
            {
                // Humidity is the only reference value rounded with DecimalDigits_H.
                SetPropertyValue(ref _HumidityValue, value, () => HumidityValue);
                this.HumidityValueString = value != null ? DecimalDigitsRound.Round(value.Value, DecimalDigits_H) : string.Empty;
            }
        }
        private string _HumidityValueString;
        public string HumidityValueString
        {
            get { return _HumidityValueString; }
            set
            {
                //在手动输入时设置值，避免一通道多参量引起的一个值同时改变的情况
                CollectionTime = DateTime.Now;
                SetPropertyValue(ref _HumidityValueString, value, () => HumidityValueString);
            }
        }
        #endregion

        

        /// <summary>
        /// 从界面刷新到类属性
        /// </summary>
        public void AssignmentData()
        {
            // Each string goes through double.TryParse with the current culture. When parsing
            // fails, including the empty strings left by ClearCollectData, the old Value stays.
            // Values are written straight onto the held objects, so the property setters, their
            // string refresh and their change notifications do not run.
            double t = 0;
            if (double.TryParse(this.TemperatureValueString, out t)) TemperatureValue.Value = t;
            if (double.TryParse(this.DewPointTemperatureString, out t)) DewPointTemperature.Value = t;

            if (double.TryParse(this.HumidityValueString, out t)) HumidityValue.Value = t;

            if (double.TryParse(this.TemperatureElectricalValueString, out t)) TemperatureElectricalValue.Value = t;
            if (double.TryParse(this.HumidityElectricalValueString, out t)) HumidityElectricalValue.Value = t;
        }

        public TestCollectionData(int index ,int digits_T, int digits_H, Unit unit_T, Unit unit_H)
        {
            // Digit counts are assigned before any value, so later value setters round with them.
            this.CollectionIndex = index;
            this.DecimalDigits_T = digits_T;
            this.DecimalDigits_H = digits_H;

            this.TemperatureValue.Unit = unit_T;
            this.HumidityValue.Unit = unit_H;
            // Dew point takes the temperature unit. Electrical units are not set here but through
            // SetElectricalDisplay on the collection.
            this.DewPointTemperature.Unit = unit_T;
        }
    }
}
