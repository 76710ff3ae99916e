/*
 * Describes one test result from an ATC task for the import assistant. On top of the shared base
 * fields it carries a result ID, the device type and category, the task name, the test data type,
 * the calibration date, a pass flag and the DIResult object itself. GetDeviceInfo describes the
 * tested device by type, name and number, as the device-under-test row does.
 */
using Cal2.Wpf.ModuleBase;
using System;
using Cal2.DomainModel.Calibration.TestData;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public class ATCTestResult:ATCDataBase
    {
        /// <summary>
        /// Kept as its own string, separate from the inherited DeviceID, so a result row names both
        /// the result and its device.
        /// </summary>
        private string _ResultID;

        public string ResultID
        {
            get { return _ResultID; }
            set { SetPropertyValue(ref _ResultID,value,()=>ResultID); }
        }

        private UUTType _DeviceType;

        public UUTType DeviceType
        {
            get { return _DeviceType; }
            set { SetPropertyValue(ref _DeviceType,value,()=>DeviceType); }
        }

        private InstrumentCategory _Category;

        public InstrumentCategory Category
        {
            get { return _Category; }
            set { SetPropertyValue(ref _Category,value,()=>Category); }
        }

        private string _TaskName;

        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue(ref _TaskName,value,()=>TaskName); }
        }
        

        private TestDataType _DataType;

        public TestDataType DataType
        {
            get { return _DataType; }
            set { SetPropertyValue(ref _DataType,value,()=>DataType); }
        }

        private DateTime _CalDate;

        public DateTime CalDate
        {
            get { return _CalDate; }
            set { SetPropertyValue(ref _CalDate,value,()=>CalDate); }
        }

        private bool _Pass;

        public bool Pass
        {
            get { return _Pass; }
            set { SetPropertyValue(ref _Pass,value,()=>Pass); }
        }


        /// <summary>
        /// Holds the source DIResult object as a whole, beside the flat display properties.
        /// </summary>
        private DIResult _DIResult;

        public DIResult DIResult
        {
            get { return _DIResult; }
            set { SetPropertyValue(ref _DIResult,value,()=>DIResult); }
        }

        public override string GetDeviceInfo()
        {
            return string.Format("{0} {1} {2}", DeviceType, DeviceName, DeviceNo);
        }
    }
}
