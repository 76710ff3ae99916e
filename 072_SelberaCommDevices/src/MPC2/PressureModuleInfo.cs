/*
 * Plain property holders describing a pressure module: serial number, version, accuracy text and a
 * list of ranges. Each PreModelRangeInfo in that list pairs a PressureRange with its own accuracy
 * text. Nothing is validated or initialized, so Range can be null.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.MPC2
{
    public class PressureModuleInfo
    {
        public string SerialNumber
        {
            get;
            set;
        }

        public List<PreModelRangeInfo> Range
        {
            get;
            set;
        }

        public PressureType PressureType
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        public string ResolvstrAll
        {
            get;
            set;
        }

        public string Accuracy
        {
            get;
            set;
        }
    }

    public class PreModelRangeInfo
    {
        public PressureRange Range
        {
            get;
            set;
        }

        public string Accuracy
        {
            get;
            set;
        }
    }
}
