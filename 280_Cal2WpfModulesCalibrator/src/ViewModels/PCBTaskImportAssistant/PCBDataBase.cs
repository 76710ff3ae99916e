/*
 * Shared base for the imported rows: devices under test, reference sensors and test results. It
 * carries the sequence number, selection flag and device identity fields the subclasses share, and
 * each subclass supplies its own one-line description through GetDeviceInfo. It also offers static
 * helpers that turn a GUID into hyphen-free upper-case text.
 */
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Linq.Expressions;
using System.Windows;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    public abstract class PCBDataBase : SimpleViewModel, ISequencedObject
    {
        #region 属性
        private int _SequenceNumber;
        /// <summary>
        /// 获取或设置顺序号
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue<int>(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }

        private bool _IsSelected;
        /// <summary>
        /// 获取或设置是否选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                SetPropertyValue<bool>(ref _IsSelected, value, () => IsSelected);
            }
        }

        private string _DeviceID;
        /// <summary>
        /// 获取或设置DeviceID 老三代
        /// </summary>
        public string DeviceID
        {
            get { return _DeviceID; }
            set
            {
                SetPropertyValue<string>(ref _DeviceID, value, () => DeviceID);
            }
        }

        private string _DeviceName;
        /// <summary>
        /// 获取或设置DeviceName
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                SetPropertyValue<string>(ref _DeviceName, value, () => DeviceName);
            }
        }

        private string _DeviceNo;
        /// <summary>
        /// 获取或设置Device序列号
        /// </summary>
        public string DeviceNo
        {
            get { return _DeviceNo; }
            set
            {
                SetPropertyValue<string>(ref _DeviceNo, value, () => DeviceNo);
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 获取将所有横线去掉的GUID字符串
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetACalGUID(Guid guid)
        {
            // Guid.ToString() yields the 36-character hyphenated lower-case form, which the string
            // overload then reduces to 32 upper-case hex digits.
            return GetACalGUID(guid.ToString());
        }
        /// <summary>
        /// 获取将所有横线去掉的GUID字符串
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetACalGUID(string guid)
        {
            // Null and empty input both map to string.Empty, so callers can pass an unset
            // identifier without checking it first.
            if (string.IsNullOrEmpty(guid))
            {
                return string.Empty;
            }
            // Strips every hyphen wherever it occurs, then upper-cases the result, so
            // "0f8fad5b-d9cb-469f-a165-70867728950e" becomes "0F8FAD5BD9CB469FA16570867728950E".
            // The text is not checked to be a valid GUID, so any other string is transformed the
            // same way.
            return guid.Replace("-", "").ToUpper();
        }
        /// <summary>
        /// 获取设备的描述信息
        /// </summary>
        /// <returns></returns>
        public abstract string GetDeviceInfo();
        #endregion
    }
}
