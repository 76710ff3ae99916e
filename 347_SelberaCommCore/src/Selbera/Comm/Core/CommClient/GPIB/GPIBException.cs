using System;

namespace Selbera.Comm.Core.CommClient.GPIB
{
    /// <summary>
    /// A failed GPIB scan; the message is the name of a <see cref="GPIBExceptionMessage"/>.
    /// </summary>
    public class GPIBException : Exception
    {
        public GPIBException(GPIBExceptionMessage message)
            : base(message.ToString())
        {
        }
    }
}
