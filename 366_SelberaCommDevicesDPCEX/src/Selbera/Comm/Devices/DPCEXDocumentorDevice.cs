using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.HartProtocal;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The DPC-EX documenting calibrator with its tasks.
    /// </summary>
    public class DPCEXDocumentorDevice : DPCEXBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPCEXDocumentorDevice"/> class.
        /// </summary>
        public DPCEXDocumentorDevice(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the number of tasks of a category.
        /// </summary>
        public iResponse<int> GetTaskCount(InstrumentCategory category)
        {
            return UnknownCommand.Response<int>();
        }

        /// <summary>
        /// Reads the tasks of a category.
        /// </summary>
        public iResponse<List<TTask>> GetTaskCatalog(InstrumentCategory category, int start, int count)
        {
            return UnknownCommand.Response<List<TTask>>();
        }

        /// <summary>
        /// Reads the tasks of a category; refused before anything is sent (no command set). Its callers
        /// take the list itself, so the refusal is thrown, where they log it and report the failure.
        /// </summary>
        public List<TTask> GetTaskCatalogList(InstrumentCategory category, int start, int count)
        {
            throw new NotSupportedException("The DPCEX command set is not in this code base.");
        }

        /// <summary>
        /// Reads the instrument of a task.
        /// </summary>
        public iResponse<TaskInstrument> GetTaskInstrumentOnly(TTask task)
        {
            return UnknownCommand.Response<TaskInstrument>();
        }

        /// <summary>
        /// Reads the instrument of a task with its results.
        /// </summary>
        public iResponse<TaskInstrument> GetTaskInstrumentAll(TTask task)
        {
            return UnknownCommand.Response<TaskInstrument>();
        }

        /// <summary>
        /// Stores a task for an instrument.
        /// </summary>
        public iResponse CreateTaskInstrument(TaskInstrument instrument)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Deletes tasks.
        /// </summary>
        public iResponse<bool> DeleteTaskByGuid(int category, List<string> ids)
        {
            return UnknownCommand.Response<bool>();
        }
    }
}
