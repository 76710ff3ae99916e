/*
 * Gives the controller driver a model-specific type. Both constructors pass straight to CF21Base,
 * so behaviour and defaults match the base driver exactly.
 */
using Selbera.Comm.Commander;
using Thermology = Selbera.Domain.Thermology;
using System.IO.Ports;
using Selbera.Comm.Data;

namespace Selbera.Comm.Devices.CF21
{
    public class CF21_570 : CF21Base
    {
        public CF21_570(string serialPortName)
            : base(serialPortName)
        {
        }

        public CF21_570(string serialPortName, int addr)
            : base(serialPortName, addr)
        {
        }
    }
}
