/*
 * Holds one result entry of a scanned task: its kind, execution time, pass state, selection and
 * import flags, plus the header and data objects it came from. ScanedTask keeps these in as-left,
 * as-found and default lists, and its ID methods read IsSelected and the header's ID.
 */
using System;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Devices.DPC2;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public class TaskResultInfo : SimpleViewModel
    {

        /// <summary>
        /// ResultTypeToStringConvert shows AsFoundData and AsLeftData as localized labels and any
        /// other value as empty text.
        /// </summary>
        private ResultType _ResutType;

        public ResultType ResultType
        {
            get { return _ResutType; }
            set { this.SetPropertyValue(ref _ResutType, value, () => ResultType); }
        }

        private DateTime _ExecuteDateTime;

        public DateTime ExecuteDateTime
        {
            get { return _ExecuteDateTime; }
            set { this.SetPropertyValue(ref _ExecuteDateTime, value, () => ExecuteDateTime); }
        }

        private bool _IsPassed;

        public bool IsPassed
        {
            get { return _IsPassed; }
            set { this.SetPropertyValue(ref _IsPassed, value, () => IsPassed); }
        }

        /// <summary>
        /// Starts unselected, so a fresh entry adds nothing to ScanedTask.GetSelectDataIds until it
        /// is selected.
        /// </summary>
        private bool _IsSelected = false;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }


        private bool _Imported = false;

        public bool Imported
        {
            get { return _Imported; }
            set { this.SetPropertyValue(ref _Imported, value, () => Imported); }
        }

        /// <summary>
        /// ScanedTask's ID methods read ResultInfoHeader.ID directly to build their strings.
        /// </summary>
        private DITRsultInfoHeader _ResultInfoHeader;

        public DITRsultInfoHeader ResultInfoHeader
        {
            get { return _ResultInfoHeader; }
            set { this.SetPropertyValue(ref _ResultInfoHeader, value, () => ResultInfoHeader); }
        }

        private DITResultInfo _ResultInfo;

        public DITResultInfo ResultInfo
        {
            get { return _ResultInfo; }
            set { this.SetPropertyValue(ref _ResultInfo, value, () => ResultInfo); }
        }
    }
}
