using System;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Settings of a GPIB link: the primary address of the instrument on the bus.
    /// </summary>
    [Serializable]
    public class GPIBCommSettings : CommSettings
    {
        public GPIBCommSettings(int address)
            : base(CommMode.GPIB)
        {
            Address = address;
        }

        public int Address { get; set; }

        public override string ToString()
        {
            return "GPIB0::" + Address + "::INSTR";
        }
    }
}
