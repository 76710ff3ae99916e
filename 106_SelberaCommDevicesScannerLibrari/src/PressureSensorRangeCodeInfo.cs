/*
 * Holds a pressure sensor's description together with its pressure range and pressure type; each
 * setter is private, so these values come only from the constructor.
 */
using System;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.ScannerLibraries
{
    public class PressureSensorRangeCodeInfo
    {
        /// <summary>
        /// The arguments are stored as given, without any checks.
        /// </summary>
        public PressureSensorRangeCodeInfo(string description, PressureRange range, PressureType pressureType)
        {
            Description = description;
            Range = range;
            PressureType = pressureType;
        }

        public string Description { get; private set; }
        public PressureRange Range { get; private set; }
        public PressureType PressureType { get; private set; }
    }
}
