/*
 * Wraps the outcome of one device exchange as a correct flag, an error code in text form and a
 * trace of the exchanged content; the backing fields are set only by the two constructors and are
 * read-only afterwards.
 */
using Selbera.Comm.Common;
using Selbera.Comm.Core;

namespace Cal2.Device.Base
{
    public class CommResponse
    {
        private bool _IsCorrect;
        private string _ErrorCode;
        private string _TraceData;

        /// <summary>
        /// 数据是否正常
        /// </summary>
        public bool IsCorrect
        {
            get
            {
                return _IsCorrect;
            }
        }

        /// <summary>
        /// 错误码
        /// </summary>
        public string ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
        }

        /// <summary>
        /// 数据跟踪
        /// </summary>
        public string TraceData
        {
            get
            {
                return _TraceData;
            }
        }

        /// <summary>
        /// Only the flag is set here, so ErrorCode and TraceData stay null for responses built this
        /// way.
        /// </summary>
        public CommResponse(bool isCorrect)
        {
            this._IsCorrect = isCorrect;
        }

        public CommResponse(Selbera.Comm.Devices.iResponse xmasResponse)
        {
            this._IsCorrect = xmasResponse.IsCorrect;
            // The error code is kept as its ToString text, not as the source value.
            this._ErrorCode = xmasResponse.ErrorCode.ToString();
            // Copies the full content from the Selbera response for tracing.
            this._TraceData = xmasResponse.GetContent(true, true);
        }

    }
}
