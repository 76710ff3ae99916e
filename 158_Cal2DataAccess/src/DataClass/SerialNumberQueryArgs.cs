/*
 * Carries arguments for serial-number queries: the serial field IDs, handler objects, and for
 * device queries the device's class ID, type ID and name. Setting Dut copies those three values
 * from the device. Setting TextFunctionDataSource resolves a text-function service and hands it
 * the new source.
 */
using System.Collections.Generic;
using System.Collections;
using Cal2.DomainModel.Proxies;
using Cal2.Core.Services;
using Cal2.DomainModel;

namespace Cal2.DataAccess.DataClass
{
    public class DutSerialNumberQueryArgs : SerialNumberQueryArgs
    {
        public int ClassID, DutTypeID; public string DutName;

        private UUT _Dut;
        public UUT Dut
        {
            get { return _Dut; }
            // The copied fields match the device only when it is assigned through this setter; a
            // null device, or one without a current type, throws here.
            set{ 
                _Dut = value;
                ClassID = _Dut.CurrentUUTType.ClassID;
                DutTypeID = _Dut.CurrentUUTType.UUTTypeID;
                DutName = _Dut.Name;
            }
        }

        public bool IsUpdate = false;
    }

    public class SerialNumberHandlers
    {
        public ITextFunctionAssist TextFunctionHandler;

        private object _TextFunctionDataSource;
        public object TextFunctionDataSource
        {
            get { return _TextFunctionDataSource; }
            set { 
                _TextFunctionDataSource = value;
                // The service is resolved again on every assignment and overwrites any handler
                // stored in TextFunctionHandler before.
                TextFunctionHandler = ServiceLocator.Instance.Resolve<ITextFunctionAssist>();
                TextFunctionHandler.SetDataSource(_TextFunctionDataSource);
            }
        }
    }

    public class SerialNumberQueryArgs
    {
        public IEnumerable<int> SerialFieldIDs;
        public SerialNumberHandlers Handlers;
    }
}
