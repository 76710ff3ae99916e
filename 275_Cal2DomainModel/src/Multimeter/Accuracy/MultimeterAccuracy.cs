/*
 * Holds one multimeter accuracy specification as a bindable view model: a percent-of-reading term,
 * a percent-of-full-scale term, a digit count, and a MultimeterAccuracyType that selects the form
 * of the specification. Every setter goes through SimpleViewModel.SetPropertyValue, passing a
 * lambda that names the property being changed.
 */
using System;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Multimeter.Accuracy {
    /// <summary>
    /// 页面指标，各篇数据不一样，但是计算规则是用一套
    /// </summary>
    [Serializable]
    public class MultimeterAccuracy : SimpleViewModel {
        /// <summary>
        /// 读数百分比
        /// </summary>
        private double _RDPercent = 1.0;
        /// <summary>
        /// 满度百分比
        /// </summary>
        private double _FSPercent = 0;

        /// <summary>
        /// 字数
        /// </summary>
        private double _DigitCount = 1.0;

        /// <summary>
        /// 指标类型
        /// </summary>
        private MultimeterAccuracyType _AccuracyType = MultimeterAccuracyType.RDG_DGT;

        /// <summary>
        /// 读数百分比
        /// </summary>
        public double RDPercent {
            // A new instance starts at 1.0 percent of reading, 0 percent of full scale, 1.0 digit
            // and type RDG_DGT, so an untouched object is not all zeros.
            get { return _RDPercent; }
            set {
                SetPropertyValue(ref _RDPercent, value, () => this.RDPercent);
            }
        }

        /// <summary>
        /// 满度百分比
        /// </summary>
        public double FSPercent {
            get { return _FSPercent; }
            set {
                SetPropertyValue(ref _FSPercent, value, () => this.FSPercent);
            }
        }

        /// <summary>
        /// 字数
        /// </summary>
        public double DigitCount {
            get { return _DigitCount; }
            set {
                SetPropertyValue(ref _DigitCount, value, () => this.DigitCount);
            }
        }

        /// <summary>
        /// 指标类型
        /// </summary>
        public MultimeterAccuracyType AccuracyType {
            get { return _AccuracyType; }
            set {
                // Changing AccuracyType does not reset or recompute the three numeric values; they
                // keep whatever was set before.
                SetPropertyValue(ref _AccuracyType, value, () => this.AccuracyType);
            }
        }

    }
}
