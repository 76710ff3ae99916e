using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.ATC.Data;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition;
using Selbera.Comm.Devices.ATC.Task.Types;
using AllElectricityData = Selbera.Comm.Devices.PCB.Data.AllElectricityData;
using ChannelData = Selbera.Comm.Devices.PCB.Data.ChannelData;
using ChannelEnum = Selbera.Comm.Devices.PCB.Data.ChannelEnum;
using ElectricityItemType = Selbera.Comm.Devices.PCB.Data.ElectricityItemType;
using Selbera.Comm.Devices.TCB_P;
using Selbera.Comm.HartProtocal;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.ATC
{
    /// <summary>
    /// The ATC temperature calibrator.
    /// </summary>
    public class ATC : ATCBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ATC"/> class.
        /// </summary>
        public ATC(CommSettings settings)
            : base(settings)
        {
        }
    }
}
