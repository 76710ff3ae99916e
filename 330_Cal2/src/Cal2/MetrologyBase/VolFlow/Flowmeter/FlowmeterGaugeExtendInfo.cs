/*
 * Describes one flowmeter's identity, accuracy, resolution, transfer medium and measuring range.
 * The range is a nullable lower and upper value plus a Unit, and every property is set through
 * SetPropertyValue. IsValialData checks that the range is complete and increasing, GetRangeString
 * formats it, GetFlowRange turns it into a VolFlowRange, and IsEqualRange compares its bounds with
 * another range. These range methods read the bound fields, and all but IsEqualRange also read the
 * unit. Set the bounds and unit first, because the methods treat missing values differently.
 */
using Selbera.Domain;
using System;

namespace Cal2.MetrologyBase.VolFlow.Flowmeter
{
    using Unit = Selbera.Domain.Unit;

    [Serializable]
    public class FlowmeterGaugeExtendInfo : Windows.Mvvm.SimpleViewModel
    {
        private string _SN;
        private string _Model;
        private string _Manufacturer;
        private double? _InputSignalL;
        private double? _InputSignalU;
        private AccuracyType _SelectedToleranceType;
        private double _ToleranceLevelSelectedItem;
        /// <summary>
        /// The range unit. It is null until it is set, and the methods below that read Display allow
        /// for that.
        /// </summary>
        Unit _InputSignalUnitObject;
        private double _Resolution;
        private FlowTransferMediumDensity _Density;

        /// <summary>
        /// 设备编号
        /// </summary>
        public string SN
        {
            get { return this._SN; }
            set { this.SetPropertyValue(ref this._SN, value, () => this.SN); }
        }
        
        /// <summary>
        /// 设备型号
        /// </summary>
        public string Model
        {
            get { return this._Model; }
            set { this.SetPropertyValue(ref this._Model, value, () => this.Model); }
        }
        
        /// <summary>
        /// 厂商
        /// </summary>
        public string Manufacturer
        {
            get { return this._Manufacturer; }
            set { this.SetPropertyValue(ref this._Manufacturer, value, () => this.Manufacturer); }
        }
        
        /// <summary>
        /// 量程下限
        /// </summary>
        public double? InputSignalL
        {
            get { return this._InputSignalL; }
            set { this.SetPropertyValue(ref this._InputSignalL, value, () => this.InputSignalL); }
        }

        /// <summary>
        /// 量程上限
        /// </summary>
        public double? InputSignalU
        {
            get { return this._InputSignalU; }
            set { this.SetPropertyValue(ref this._InputSignalU, value, () => this.InputSignalU); }
        }

        /// <summary>
        /// 准确度
        /// </summary>
        public AccuracyType SelectedToleranceType
        {
            get { return this._SelectedToleranceType; }
            set { this.SetPropertyValue(ref this._SelectedToleranceType, value, () => this.SelectedToleranceType); }
        }
        
        /// <summary>
        /// 准确度等级
        /// </summary>
        public double ToleranceLevelSelectedItem
        {
            get { return this._ToleranceLevelSelectedItem; }
            set { this.SetPropertyValue(ref this._ToleranceLevelSelectedItem, value, () => this.ToleranceLevelSelectedItem); }
        }

        /// <summary>
        /// 量程下限,量程上限的单位
        /// </summary>
        public Unit InputSignalUnitObject
        {
            get { return _InputSignalUnitObject; }
            set { this.SetPropertyValue(ref _InputSignalUnitObject, value, () => this.InputSignalUnitObject); }
        }
        
        /// <summary>
        /// 分辨力类型
        /// </summary>
        public double Resolution
        {
            get { return this._Resolution; }
            set { this.SetPropertyValue(ref this._Resolution, value, () => this.Resolution); }
        }
        
        /// <summary>
        /// 传输介质
        /// </summary>
        public FlowTransferMediumDensity Density
        {
            get { return this._Density; }
            set { this.SetPropertyValue(ref this._Density, value, () => this.Density); }
        }

        /// <summary>
        /// 数据是否可利用
        /// </summary>
        /// <returns></returns>
        public bool IsValialData()
        {
            // Returns false if either bound is null or NaN, or if the unit is null or has an empty
            // Display. Otherwise the upper bound must be strictly greater than the lower. For
            // example, 0 and 10 with a unit give true, while 5 and 5, or 10 and 0, give false.
            if (!InputSignalL.HasValue || double.IsNaN(InputSignalL.Value)
                || !InputSignalU.HasValue || double.IsNaN(InputSignalU.Value)
                || InputSignalUnitObject == null || string.IsNullOrEmpty(InputSignalUnitObject.Display))
            {
                return false;
            }

            return InputSignalU.Value > InputSignalL.Value;
        }

        /// <summary>
        /// 获取量程的文字表达, (0～10)Pa
        /// </summary>
        public string GetRangeString()
        {
            // Missing bounds print as 0, so an unset range with no unit still renders as "(0～0)".
            // The numbers are formatted with the current culture, so 0.5 may appear as "0,5" on
            // some systems.
            double lv = _InputSignalL ?? 0.0;
            double uv = _InputSignalU ?? 0.0;
            return string.Format("({0}～{1}){2}", lv, uv, InputSignalUnitObject == null ? string.Empty : InputSignalUnitObject.Display);
        }

        /// <summary>
        /// 获取量程对象
        /// </summary>
        public VolFlowRange GetFlowRange()
        {
            // Only null bounds are checked here, not NaN or the unit. Both cases return the one
            // shared VolFlowRange.Empty instance. Any other unit goes to VolFlow's constructor,
            // which replaces a unit outside the volume flow collection with Unit.unknown.
            if (!_InputSignalL.HasValue || !_InputSignalU.HasValue)
            {
                return VolFlowRange.Empty;
            }
            return new VolFlowRange(_InputSignalL.Value, _InputSignalU.Value, _InputSignalUnitObject);
        }

        /// <summary>
        /// 是否与指定的量程相等
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public bool IsEqualRange(VolFlowRange range)
        {
            // When either bound is unset this returns false before touching range. If both bounds
            // are set, a null range throws a NullReferenceException.
            if (!InputSignalL.HasValue || !InputSignalU.HasValue)
                return false;

            // Compares the raw numbers exactly and ignores units. A range of 0 to 10 matches
            // another range of 0 to 10 whatever its unit, while NaN bounds in range never match.
            return InputSignalL.Value == range.Lower.Value
                && InputSignalU.Value == range.Upper.Value;
        }
    }
}
