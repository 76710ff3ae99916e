using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The answer of a device call: whether it succeeded (<see cref="IsCorrect"/>), the error
    /// it ended with (<see cref="ErrorCode"/>) and every exchange made on the way
    /// (<see cref="Content"/>). A response made without an error code is correct; one made with an
    /// error code is correct when that code is <see cref="iErrorCode.Empty"/>; a response can also
    /// be given its correctness outright.
    /// </summary>
    [Serializable]
    public class iResponse
    {
        public iResponse()
            : this(null, true, iErrorCode.Empty)
        {
        }

        public iResponse(List<iResult> content)
            : this(content, true, iErrorCode.Empty)
        {
        }

        public iResponse(List<iResult> content, iErrorCode errorCode)
            : this(content, IsNoError(errorCode), errorCode)
        {
        }

        public iResponse(List<iResult> content, bool isCorrect, iErrorCode errorCode)
        {
            Content = content ?? new List<iResult>();
            IsCorrect = isCorrect;
            ErrorCode = errorCode ?? iErrorCode.Empty;
        }

        /// <summary>
        /// Every exchange made for the call, in order.
        /// </summary>
        public List<iResult> Content { get; private set; }

        public bool IsCorrect { get; private set; }

        /// <summary>
        /// The error the call ended with; <see cref="iErrorCode.Empty"/> for none.
        /// </summary>
        public iErrorCode ErrorCode { get; private set; }

        private static bool IsNoError(iErrorCode errorCode)
        {
            return errorCode == null || errorCode.IsEmpty();
        }

        /// <summary>
        /// The exchanges of the call as text, one a line (for traces): the commands sent and/or the
        /// replies received, and the error code when the call failed.
        /// </summary>
        public string GetContent(bool withCommands = true, bool withReplies = true)
        {
            var text = new System.Text.StringBuilder();
            foreach (iResult result in Content)
            {
                if (withCommands && withReplies)
                    text.AppendLine(result.ToString());
                else if (withCommands)
                    text.AppendLine(result.GetCommandString());
                else if (withReplies)
                    text.AppendLine(result.GetResultString());
            }
            if (!IsCorrect)
                text.AppendLine(ErrorCode.ToString());
            return text.ToString();
        }

        public override string ToString()
        {
            return IsCorrect ? "OK" : ErrorCode.ToString();
        }
    }

    /// <summary>
    /// The answer of a device query: an <see cref="iResponse"/> with the value read
    /// (<see cref="Result"/>); a failed query holds the default value unless one is given.
    /// </summary>
    [Serializable]
    public class iResponse<T> : iResponse
    {
        public iResponse()
        {
        }

        public iResponse(List<iResult> content)
            : base(content)
        {
        }

        public iResponse(List<iResult> content, T result)
            : base(content)
        {
            Result = result;
        }

        public iResponse(List<iResult> content, iErrorCode errorCode)
            : base(content, errorCode)
        {
        }

        public iResponse(List<iResult> content, iErrorCode errorCode, T result)
            : base(content, errorCode)
        {
            Result = result;
        }

        public iResponse(List<iResult> content, bool isCorrect, iErrorCode errorCode)
            : base(content, isCorrect, errorCode)
        {
        }

        public iResponse(List<iResult> content, bool isCorrect, iErrorCode errorCode, T result)
            : base(content, isCorrect, errorCode)
        {
            Result = result;
        }

        /// <summary>
        /// The value read.
        /// </summary>
        public T Result { get; set; }

        public override string ToString()
        {
            return IsCorrect ? Convert.ToString(Result) : ErrorCode.ToString();
        }
    }
}
