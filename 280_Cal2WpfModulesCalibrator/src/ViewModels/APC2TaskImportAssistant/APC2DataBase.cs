/*
 * An abstract base for device rows in the APC2 task import assistant. Each property setter routes
 * its backing field through SetPropertyValue from SimpleViewModel. SequenceNumber satisfies
 * ISequencedObject. Subclasses supply the text summary through GetDeviceInfo. The static
 * GetACalGUID helpers turn a GUID into a compact uppercase key.
 */
using System;
using System.Linq.Expressions;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    public abstract class APC2DataBase : SimpleViewModel, ISequencedObject
    {
        private int _SequenceNumber;
        private bool _IsSelected;
        private string _DeviceID;
        private string _DeviceName;
        private string _DeviceNo;


        public int SequenceNumber { get { return _SequenceNumber; } set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); } }

        public bool IsSelected { get { return _IsSelected; } set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); } }

        public string DeviceID { get { return _DeviceID; } set { SetPropertyValue(ref _DeviceID, value, () => DeviceID); } }

        public string DeviceName { get { return _DeviceName; } set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); } }

        public string DeviceNo { get { return _DeviceNo; } set { SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); } }

        public abstract string GetDeviceInfo();

        public static string GetACalGUID(Guid guid)
        {
            return GetACalGUID(guid.ToString());
        }

        /// <summary>
        /// Hyphens are stripped and letters are uppercased, so "ab-12-cd" becomes "AB12CD". A null
        /// or empty input returns string.Empty, and Replace is never reached.
        /// </summary>
        public static string GetACalGUID(string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return string.Empty;
            return guid.Replace("-", "").ToUpper();
        }
    }
}
