/*
 * Holds the bindable fields shared by DPC2 device rows, plus one concrete row type for a device
 * under test. DPC2DataBase keeps the sequence number, the selection flag and three identifying
 * strings. Each setter passes its backing field by reference to SetPropertyValue from
 * SimpleViewModel. DPC2DutData adds identity, type, category and dates, and supplies the text for
 * the abstract GetDeviceInfo.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Devices.DPC2;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// Abstract, so a row can only be created through a subclass that supplies GetDeviceInfo.
    /// </summary>
    public abstract class DPC2DataBase : SimpleViewModel, ISequencedObject
    {
        private int _SequenceNumber;

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { this.SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        private bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }

        private string _DeviceID;

        public string DeviceID
        {
            get { return _DeviceID; }
            set { this.SetPropertyValue(ref _DeviceID, value, () => DeviceID); }
        }

        private string _DeviceName;

        public string DeviceName
        {
            get { return _DeviceName; }
            set { this.SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        private string _DeviceNo;

        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { this.SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); }
        }

        /// <summary>
        /// Returns a one-line description of the device; each subclass decides which fields it
        /// joins.
        /// </summary>
        public abstract string GetDeviceInfo();


    }

    public class DPC2DutData : DPC2DataBase
    {
        private Guid _Guid;

        public Guid Guid
        {
            get { return _Guid; }
            set { this.SetPropertyValue(ref _Guid, value, () => Guid); }
        }

        private UUTType _DeviceType;

        public UUTType DeviceType
        {
            get { return _DeviceType; }
            set { this.SetPropertyValue(ref _DeviceType, value, () => DeviceType); }
        }

        private InstrumentCategory _Category;

        public InstrumentCategory Category
        {
            get { return _Category; }
            set { this.SetPropertyValue(ref _Category, value, () => Category); }
        }

        private DateTime _CreateDate;

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { this.SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }

        private DateTime _UpdateDate;

        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { this.SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }



        public override string GetDeviceInfo()
        {
            // Joins the DeviceType text, the name and the number with single spaces. string.Format
            // writes a null argument as empty text, so DeviceName "G1" with a null DeviceNo gives
            // the type text, then " G1 " with a trailing space.
            return string.Format("{0} {1} {2}", DeviceType, DeviceName, DeviceNo);
        }
    }
}
