/*
 * Carries license and machine details as plain string properties and converts the object to and
 * from bytes with BinaryFormatter. Both conversions return null instead of throwing when they
 * fail. Deserialization accepts only this one type, through a private SerializationBinder.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Cal2.Dongles.Client.Interfaces
{
    [Serializable]
    public class LicenseFileAuthorizationInfo
    {
        private string _Software;
        public string Software
        {
            get
            {
                return _Software;
            }
            set
            {
                _Software = value;
            }
        }

        private string _Customer;
        public string Customer
        {
            get
            {
                return _Customer;
            }
            set
            {
                _Customer = value;
            }
        }

        private string _LicenseNumber;
        public string LicenseNumber
        {
            get
            {
                return _LicenseNumber;
            }
            set
            {
                _LicenseNumber = value;
            }
        }

        private string _ApplyID;
        public string ApplyID
        {
            get
            {
                return _ApplyID;
            }
            set
            {
                _ApplyID = value;
            }
        }

        private string _MainHarddiskInfo;
        public string MainHarddiskInfo
        {
            get
            {
                return _MainHarddiskInfo;
            }
            set
            {
                _MainHarddiskInfo = value;
            }
        }

        private string _CPUInfo;
        public string CPUInfo
        {
            get
            {
                return _CPUInfo;
            }
            set
            {
                _CPUInfo = value;
            }
        }

        private string _MainboardInfo;
        public string MainboardInfo
        {
            get
            {
                return _MainboardInfo;
            }
            set
            {
                _MainboardInfo = value;
            }
        }

        private string _MacAddressInfo;
        public string MacAddressInfo
        {
            get
            {
                return _MacAddressInfo;
            }
            set
            {
                _MacAddressInfo = value;
            }
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public byte[] BinarySerialize()
        {
            // Serializes this object and returns the stream's buffer via GetBuffer; any exception
            // during serialization becomes a null result.
            IFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                try
                {
                    formatter.Serialize(stream, this);
                    return stream.GetBuffer();
                }
                catch (System.Exception ex)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static LicenseFileAuthorizationInfo BinaryDeserialize(byte[] data)
        {
            IFormatter formatter = new BinaryFormatter();
            // The binder is assigned before Deserialize so that every type name in the data passes
            // through LicenseInfoBinder.
            formatter.Binder = new LicenseInfoBinder();
            try
            {
                // Null data makes the MemoryStream constructor throw, and the catch turns that
                // into null, as it does for corrupt bytes or a rejected type.
                MemoryStream streamRead = new MemoryStream(data);
                return formatter.Deserialize(streamRead) as LicenseFileAuthorizationInfo;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Allows only the full name of LicenseFileAuthorizationInfo and ignores the assembly name.
        /// Any other type name throws SerializationException, which BinaryDeserialize reports as
        /// null.
        /// </summary>
        private sealed class LicenseInfoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(LicenseFileAuthorizationInfo).FullName)
                    return typeof(LicenseFileAuthorizationInfo);
                throw new SerializationException("Unexpected type in license data.");
            }
        }
    }
}
