/*
 * Holds an integer Progress, a Pressure value and its unit text.
 */
using System;

namespace Selbera.Comm.Devices.MPC2.Models
{
    public class Selftuninginfo
    {
        public int Progress;
        public double Pressure;
        public string unit;
    }
}
