/*
 * Represents the 5720A variant of the instrument. Every constructor only passes its connection
 * arguments to Fluke5700Base. The single override narrows the identity check to strings that
 * contain FLUKE5720A.
 */
using System;
using System.Linq;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Fluke5720;
namespace Selbera.Comm.Devices
{
    [Serializable]
    public class Fluke5720A : Fluke5700Base
    {
        #region 构造函数
        public Fluke5720A(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public Fluke5720A(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public Fluke5720A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public Fluke5720A(string serialPortName)
            : base(serialPortName)
        {
        }

        public Fluke5720A(CommSettings settings)
            : base(settings)
        {
        }

        public Fluke5720A(ICommClient commInstance)
            : base(commInstance)
        {
        }
        #endregion

        public override bool isFluke5700(string versionPrefix)
        {
            // The match ignores case because of ToUpper and can occur anywhere in the string. For
            // example, "xFluke5720Ay" passes, while "FLUKE5700A" fails because it lacks the 5720A
            // model text.
            if (versionPrefix.ToUpper().Contains("FLUKE5720A"))
                return true;
            else
                return false;
        }
    }
}
