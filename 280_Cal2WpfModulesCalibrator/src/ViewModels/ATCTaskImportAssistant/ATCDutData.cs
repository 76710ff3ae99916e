/*
 * Describes one device under test from an ATC task. It adds the device type, instrument category,
 * creation and update dates, and the DIInstrument object to the shared base fields, and describes
 * itself by type, name and number.
 */
using Cal2.Wpf.ModuleBase;
using System;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public class ATCDutData:ATCDataBase
    {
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

        private DateTime _CreateDate;

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate,value,()=>CreateDate); }
        }

        private DateTime _UpdateDate;

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate,value,()=>UpdateDate); }
        }

        /// <summary>
        /// Holds the source DIInstrument object as a whole, next to the flat display properties.
        /// </summary>
        private DIInstrument _DIInstrument;

        public DIInstrument DIInstrument
        {
            get { return _DIInstrument; }
            set { SetPropertyValue(ref _DIInstrument,value,()=>DIInstrument); }
        }

        /// <summary>
        /// A null DeviceName or DeviceNo formats as an empty string, which leaves a double space in
        /// the result.
        /// </summary>
        public override string GetDeviceInfo()
        {
            return string.Format("{0} {1} {2}",DeviceType,DeviceName,DeviceNo);
        }
    }
}
