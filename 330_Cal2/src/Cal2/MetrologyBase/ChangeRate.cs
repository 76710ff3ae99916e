using System;

using Cal2.MetrologyBase.MeasureValue;

namespace Cal2.MetrologyBase {
    // 示数变动误差变动率
    /*
 示数变动误差变动率（以下简称变动率）是指一段时间内被检压力计对通入的相同压力（或表显值）的示数之差值，与发生变化的时间之比，其计算公式为：
 C=(P test[n] - P test[n-1] / t[n] - t[n-1])，
 式中：C —— 变动率，P test[n] —— 第n次检定中检定点n的压力，P test[n-1] —— 第n-1次检定中检定点n的压力，t[n] ——第n次检定的时间，t[n-1] —— 第n-1次检定的时间。

 变动率通常以单位时间内变动的压力值来表示，如1Pa/96h、100Pa/1a（1a（年指示值与实际准确值的偏差值相同））等。

 */
    [Serializable]
    public class ChangeRate<T> : MeasureValueBase {
        /// <summary>
        /// Value holds the change over Period, e.g. 1 Pa over a period of 96 hours, as in the
        /// formula above.
        /// </summary>
        public T Value { get; set; }

        /// <summary>时长。</summary>
        public TimeSpan Period { get; set; }

        /// <summary>
        /// Returns this same instance, with Value and Period unchanged, whatever newPeriod is.
        /// </summary>
        public ChangeRate<T> ConvertPeriodTo(TimeSpan newPeriod) {
            var result = this;
            if (Period != TimeSpan.Zero && newPeriod != TimeSpan.Zero && Period != newPeriod) {
                double times = newPeriod.Ticks / Period.Ticks;
            }
            return result;
        }
    }
}
