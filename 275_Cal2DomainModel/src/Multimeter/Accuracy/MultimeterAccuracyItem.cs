/*
 * Defines bindable holders for accuracy terms. MultimeterAccuracyItem carries percent of reading,
 * percent of full scale and a resolution factor. MultimeterSegmentAccuracyItem adds a minimum, a
 * maximum and a unit, so a set of terms can be tied to one segment of a range.
 */
using System;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Multimeter.Accuracy {
    /// <summary>
    /// 表等测试仪器的指标数值
    /// </summary>
    [Serializable]
    public class MultimeterAccuracyItem : SimpleViewModel {
        /// <summary>
        /// All three terms default to 0 until set, unlike MultimeterAccuracy, which starts at 1.0
        /// percent of reading.
        /// </summary>
        private double _RDPercent;
        private double _FSPercent;
        private double _ResFactor;

        /// <summary>
        /// 当前读数的百分比
        /// </summary>
        public double RDPercent {
            get { return _RDPercent; }
            set { SetPropertyValue(ref _RDPercent, value, () => this.RDPercent); }
        }

        /// <summary>
        /// 当前满量程百分比
        /// </summary>
        public double FSPercent {
            get { return _FSPercent; }
            set { SetPropertyValue(ref _FSPercent, value, () => this.FSPercent); }
        }

        /// <summary>
        /// 当前分辨率系数
        /// </summary>
        public double ResFactor {
            get { return _ResFactor; }
            set { SetPropertyValue(ref _ResFactor, value, () => this.ResFactor); }
        }
    }

    /// <summary>
    /// 表等测试仪器的单个区间的指标数值
    /// </summary>
    [Serializable]
    class MultimeterSegmentAccuracyItem : MultimeterAccuracyItem {
        /// <summary>
        /// The subclass has no access modifier, so it is internal to this assembly; nothing here
        /// checks that RangeMin is not above RangeMax or that Unit is set.
        /// </summary>
        private double _RangeMin;
        private double _RangeMax;
        private string _Unit;

        /// <summary>
        /// 量程最小值
        /// </summary>
        public double RangeMin {
            get { return _RangeMin; }
            set { SetPropertyValue(ref _RangeMin, value, () => this.RangeMin); }
        }

        /// <summary>
        /// 量程最大值
        /// </summary>
        public double RangeMax {
            get { return _RangeMax; }
            set { SetPropertyValue(ref _RangeMax, value, () => this.RangeMax); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => this.Unit); }
        }
    }
}
