/*
 * Describes pressure calibration stations for binding. This covers a station's enable flag, index,
 * custom name and the barcode derived from that name. It also maps a station to a device, board
 * and channel on a multi-channel switch, and holds per-field flags for showing and copying. Each
 * property stores its value through SetPropertyValue, and station info can copy itself by binary
 * serialization.
 */
using Cal2.Windows.Mvvm;
using System;
using Cal2.Util;

namespace Cal2.MetrologyBase
{
    [Serializable]
    public class PressureStationInfo : SimpleViewModel , ICloneable
    {
        #region IsEnable 站位是否有效
        /// <summary>
        /// New stations start enabled.
        /// </summary>
        private bool _IsEnable = true;
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }

            set
            {
                base.SetPropertyValue(ref _IsEnable, value,()=>IsEnable);
            }
        }
        #endregion

        #region StationIndex 站位索引
        private int _StationIndex;
        public int StationIndex
        {
            get
            {
                return _StationIndex;
            }

            set
            {
                base.SetPropertyValue(ref _StationIndex, value, () => StationIndex);
            }
        }
        #endregion

        #region StationCustomName 站位用户自定义名称
        private string _StationCustomName;
        public string StationCustomName
        {
            get
            {
                return _StationCustomName;
            }

            set
            {
                base.SetPropertyValue(ref _StationCustomName, value, () => StationCustomName);
            }
        }
        #endregion

        #region Barcode 
        /// <summary>
        /// Worked out on each read. A null or empty custom name gives an empty barcode; otherwise
        /// the name gets the fixed prefix, so A1 becomes ACalStationA1.
        /// </summary>
        public string Barcode
        {
            get
            {
                if (string.IsNullOrEmpty(StationCustomName))
                    return string.Empty;
                else
                    return "ACalStation" + StationCustomName;//ACalStation必须要加前缀..
            }
        }
        #endregion
        /// <summary>
        /// Makes a deep copy by serializing this object to a memory stream and deserializing the
        /// stream's buffer as a PressureStationInfo. It returns null if the serializer gives no
        /// stream or an empty one, and callers must cast the result. The stream is disposed once
        /// the copy is made.
        /// </summary>
        public object Clone()
        {
            using (System.IO.MemoryStream ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms == null || ms.Length == 0)
                {
                    return null;
                }

                return SerializerFactory.BinaryDeserialize(typeof(PressureStationInfo), ms.GetBuffer());
            }
        }
    }
    /// <summary>
    /// A plain mapping of a named station to a device index, board number, channel number and
    /// channel name; none of them is validated.
    /// </summary>
    [Serializable]
    public class StationChannelConfigForMultiChannelSwitch : SimpleViewModel
    {
        #region StationName 站位名称
        private string _StationName;
        public string StationName
        {
            get
            {
                return _StationName;
            }

            set
            {
                base.SetPropertyValue(ref _StationName, value, () => StationName);
            }
        }
        #endregion

        #region DeviceIndex 具体仪器绑定的索引
        /// <summary>
        /// Index of the bound instrument. This class only stores it and checks no range.
        /// </summary>
        private int _DeviceIndex;
        public int DeviceIndex
        {
            get
            {
                return _DeviceIndex;
            }

            set
            {
                base.SetPropertyValue(ref _DeviceIndex, value, () => DeviceIndex);
            }
        }
        #endregion

        #region BoardNum 板卡号
        private int _BoardNum;
        public int BoardNum
        {
            get
            {
                return _BoardNum;
            }

            set
            {
                base.SetPropertyValue(ref _BoardNum, value, () => BoardNum);
            }
        }
        #endregion

        #region ChannelNum 通道号
        private int _ChannelNum;
        public int ChannelNum
        {
            get
            {
                return _ChannelNum;
            }

            set
            {
                base.SetPropertyValue(ref _ChannelNum, value, () => ChannelNum);
            }
        }
        #endregion ChannelNum 通道号

        #region ChannelName 通道名称
        private string _ChannelName;
        public string ChannelName
        {
            get
            {
                return _ChannelName;
            }

            set
            {
                base.SetPropertyValue(ref _ChannelName, value, () => ChannelName);
            }
        }
        #endregion ChannelName 通道名称
    }
    /// <summary>
    /// Per-field display settings. Both flags start true, so a field is shown and copied unless
    /// turned off.
    /// </summary>
    [Serializable]
    public class StationFieldConfig : SimpleViewModel
    {
        #region IsVisible 显示与否
        private bool _IsVisible = true;
        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }

            set
            {
                base.SetPropertyValue(ref _IsVisible, value, () => IsVisible);
            }
        }
        #endregion

        #region IsCopy 拷贝与否

        private bool _IsCopy = true;
        public bool IsCopy
        {
            get
            {
                return _IsCopy;
            }

            set
            {
                base.SetPropertyValue(ref _IsCopy, value, () => IsCopy);
            }
        }
        #endregion
    }
}
