/*
 * Holds the result for one calibration point measured over several channels: a list of per-channel
 * rows of type T, the UUT reference values for the point, and two pass/fail conclusions. Both
 * conclusions start as TestItemState.Testing, so a result that was never judged reads as still in
 * progress rather than as passed or failed. The class is abstract and every property is a plain
 * pass-through to its field, so any averaging or judging happens outside it; ChannelData is null
 * until a list is assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using Microsoft.Win32.SafeHandles;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 多通道校准点数据
    /// </summary>
    public abstract class ProcessMultichannelSetPointResult<T> where T : class

    {
        /// <summary>
        /// 多通道点数据
        /// </summary>
        public List<T> ChannelData { get; set; }
        /// <summary>
        /// UUT参考值
        /// </summary>
        private double? _UUTRefValue;

        /// <summary>
        /// UUT电势值
        /// </summary>
        private double? _UUTRefMEFValue;

        /// <summary>
        /// UUT参考值
        /// </summary>
        public double? UUTRefValue
        {
            get
            {
                return _UUTRefValue;
            }
            set
            {
                _UUTRefValue = value;
            }
        }

        /// <summary>
        /// UUT电势值
        /// </summary>
        public double? UUTRefMEFValue
        {
            get
            {
                return _UUTRefMEFValue;
            }
            set
            {
                _UUTRefMEFValue = value;
            }
        }

        /// <summary>
        /// 示值误差结论
        /// </summary>
        private TestItemState _ResultOfReadingError = TestItemState.Testing;

        /// <summary>
        /// 回差误差结论
        /// </summary>
        private TestItemState _ResultOfHysteresisError = TestItemState.Testing;

        /// <summary>
        /// 示值误差结论
        /// </summary>
        public TestItemState ResultOfReadingError
        {
            get
            {
                // Returns Testing until a caller stores a verdict; no code here compares any error
                // against a tolerance.
                return _ResultOfReadingError;
            }
            set
            {
                _ResultOfReadingError = value;
            }
        }

        /// <summary>
        /// 回差误差结论
        /// </summary>
        public TestItemState ResultOfHysteresisError
        {
            get
            {
                return _ResultOfHysteresisError;
            }
            set
            {
                _ResultOfHysteresisError = value;
            }
        }
    }
}
