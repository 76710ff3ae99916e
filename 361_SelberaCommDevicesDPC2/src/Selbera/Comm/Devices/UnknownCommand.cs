using System.Collections.Generic;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The answer of a driver call whose command the code base does not give (the protocol of the
    /// calibrator is not in it): the call is refused before anything is sent, with the error code
    /// "no command" (<see cref="iErrorCode.Fault6000"/>).
    /// </summary>
    internal static class UnknownCommand
    {
        /// <summary>
        /// Returns the refusal of a call that answers with no value.
        /// </summary>
        public static iResponse Response()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Returns the refusal of a call that answers with a value.
        /// </summary>
        public static iResponse<T> Response<T>()
        {
            return new iResponse<T>(new List<iResult>(), iErrorCode.Fault6000);
        }
    }
}
