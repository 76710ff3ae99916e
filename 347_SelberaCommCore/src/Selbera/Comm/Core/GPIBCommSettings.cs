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

        /// <summary>
        /// The address as the communication configuration keeps it, as text (e.g. "22").
        /// </summary>
        public GPIBCommSettings(string address)
            : this(int.Parse(address.Trim()))
        {
        }

        public int Address { get; set; }

        public override string ToString()
        {
            return "GPIB0::" + Address + "::INSTR";
        }
    }
}
