/*
 * Carries the outcome of a serial exchange, the reply bytes and a success flag, both set only
 * through the constructors.
 */
using System.IO.Ports;

namespace TDAP
{
    #region 串口交互结果类型
    /// <summary>
    /// 串口交互结果类型
    /// </summary>
    public class iResult
    {
        bool _isCorrect;
        public bool IsCorrect
        {
            get { return _isCorrect; }
            private set { _isCorrect = value; }
        }
        public byte[] Data
        {
            get { return _data; }
            private set { _data = value; }
        }
        private byte[] _data = new byte[0];

        /// <summary>
        /// Passes null, so this form leaves Data null despite the empty-array initializer, and
        /// IsCorrect false.
        /// </summary>
        public iResult() : this(null, false) { }
        public iResult(byte[] data, bool isCorrect)
        {
            Data = data;
            _isCorrect = isCorrect;
        }

        /// <summary>
        /// Returns the stored array itself, so changes by the caller show in Data.
        /// </summary>
        public byte[] GetResultBytes()
        {
            return this.Data;
        }
    }
    #endregion

}
