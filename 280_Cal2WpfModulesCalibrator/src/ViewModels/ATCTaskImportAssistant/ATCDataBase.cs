/*
 * Base for the import assistant's row items, holding a sequence number, a selection flag and the
 * device ID, name and number, each set through SetPropertyValue with a lambda naming the property.
 * Subclasses supply GetDeviceInfo, and two static helpers compact a GUID into uppercase text
 * without hyphens.
 */
using Cal2.Windows.Mvvm;
using System;
using Cal2.Core.Interfaces;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public abstract class ATCDataBase : SimpleViewModel,ISequencedObject
    {
        private int _SequenceNumber;

        /// <summary>
        /// 序号
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        private bool _IsSelected;

        /// <summary>
        /// 选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }

        private string _DeviceID;

        /// <summary>
        /// 设备唯一ID
        /// </summary>
        public string DeviceID
        {
            get { return _DeviceID; }
            set { SetPropertyValue(ref _DeviceID, value, () => DeviceID); }
        }

        private string _DeviceName;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        private string _DeviceNo;

        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); }
        }

        /// <summary>
        /// Each subclass formats its own type field, then DeviceName and DeviceNo, separated by
        /// spaces.
        /// </summary>
        public abstract string GetDeviceInfo();

        /// <summary>
        /// Guid.ToString gives the 36-character hyphenated form, so this overload always yields 32
        /// uppercase hex characters and never takes the empty branch.
        /// </summary>
        public static string GetACalGUID(Guid guid)
        {
            return GetACalGUID(guid.ToString());
        }

        /// <summary>
        /// A null or empty input returns an empty string; otherwise hyphens are stripped and
        /// letters uppercased, so "1a2b-3c" becomes "1A2B3C".
        /// </summary>
        public static string GetACalGUID(string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return string.Empty;
            return guid.Replace("-", "").ToUpper();
        }

    }
}
