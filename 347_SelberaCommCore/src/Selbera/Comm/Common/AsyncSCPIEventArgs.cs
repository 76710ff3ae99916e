using System;

namespace Selbera.Comm.Common
{
    /// <summary>
    /// A SCPI command the instrument sent on its own, with its data. The handler answers it by
    /// setting <see cref="IsSuccess"/> and <see cref="ResultData"/>.
    /// </summary>
    public class AsyncSCPIEventArgs : EventArgs
    {
        public AsyncSCPIEventArgs(object data, string scpiCommand)
        {
            Data = data;
            SCPICommand = scpiCommand;
        }

        /// <summary>
        /// The data that came with the command.
        /// </summary>
        public object Data { get; private set; }

        /// <summary>
        /// The command the instrument sent.
        /// </summary>
        public string SCPICommand { get; private set; }

        /// <summary>
        /// Whether the handler carried out the command.
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// What the handler answers the instrument.
        /// </summary>
        public object ResultData { get; set; }
    }
}
