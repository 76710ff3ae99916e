/*
 * A device-under-test row for the APC2 import assistant. It adds a GUID, a UUT type, a category
 * and create and update timestamps to the shared device fields of APC2DataBase. Every setter goes
 * through SetPropertyValue, like the base class.
 */
using System;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public class APC2DutData : APC2DataBase
    {
        private Guid _Guid;
        private UUTType _DeviceType;
        private InstrumentCategory _Category;
        private DateTime _CreateDate;
        private DateTime _UpdateDate;

        public Guid Guid { get { return _Guid; } set { SetPropertyValue(ref _Guid, value, () => Guid); } }

        public UUTType DeviceType { get { return _DeviceType; } set { SetPropertyValue(ref _DeviceType, value, () => DeviceType); } }

        public InstrumentCategory Category { get { return _Category; } set { SetPropertyValue(ref _Category, value, () => Category); } }

        public DateTime CreateDate { get { return _CreateDate; } set { SetPropertyValue(ref _CreateDate, value, () => CreateDate); } }
        public DateTime UpdateDate { get { return _UpdateDate; } set { SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); } }
   

        /// <summary>
        /// The three parts are joined with single spaces, each formatted by its string form.
        /// String.Format writes a null DeviceName or DeviceNo as empty text, which leaves a doubled
        /// space.
        /// </summary>
        public override string GetDeviceInfo()
        {
            return String.Format("{0} {1} {2}", DeviceType, DeviceName, DeviceNo);
        }
    }
}
