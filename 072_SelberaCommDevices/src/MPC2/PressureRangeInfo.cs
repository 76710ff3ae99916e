/*
 * Pairs a PressureRange with the PressureModule position it belongs to and an integer Index.
 */
using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.MPC2
{
    public class PressureRangeInfo
    {
        public PressureModule Position
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }

        public PressureRange Range
        {
            get;
            set;
        }
    }
}
