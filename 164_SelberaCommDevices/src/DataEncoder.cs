/*
 * Turns a data block object into a fixed-length byte frame by reflection, mirroring DataDecoder.
 * Attribute-tagged properties are ordered by index and appended to a growing byte list, with
 * numbers big-endian and strings and arrays zero-padded to their declared lengths. EncodeDataBlock
 * then copies the list into a zero-filled buffer of the requested size. When the block's check
 * type is 1, it writes a CRC into the buffer's last two bytes. Class properties recurse through
 * GetOrderedBlockProperties and EncodeBlockProperties into the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Selbera.Comm.Devices.CustomAttribute;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 对数据块对象进行数据编码
    /// </summary>
    class DataEncoder
    {
        /// <summary>
        /// len is the full frame size, and bytes past the encoded data stay zero. Encoded data
        /// longer than len makes the copy throw; with a CRC the limit is len - 2.
        /// </summary>
        public byte[] EncodeDataBlock(ADataBlock datablock, uint len)
        {
            List<byte> dataList = new List<byte>();
            List<PropertyInfo> props = this.GetOrderedBlockProperties(datablock.GetType());
            byte[] encodedata = new byte[len];

            EncodeBlockProperties(datablock, props, dataList);

            if (datablock.DataCheckType == 1)
            {
                byte[] orgdata = dataList.ToArray();
                // The CRC covers bytes 4 to len - 3, the same span the decoder checks, with the
                // part past the encoded data left zero as in the frame. Example: len 20 with 16
                // encoded bytes gives a 14-byte span of 12 copied bytes and 2 zeros. The CRC goes
                // to bytes 18 and 19, high byte first.
                byte[] crcdata = new byte[len - 6];
                Array.Copy(orgdata, 4, crcdata, 0, orgdata.Length - 4);
                ushort crc = (ushort)new CRCEntity(CRCCoding.High).Sum(crcdata);

                Buffer.BlockCopy(orgdata, 0, encodedata, 0, orgdata.Length);
                encodedata[len - 2] = (byte)(crc >> 8);
                encodedata[len - 1] = (byte)crc;
            }
            else
            {
                byte[] orgdata = dataList.ToArray();
                Buffer.BlockCopy(orgdata, 0, encodedata, 0, orgdata.Length);
            }

            return encodedata;
        }

        /// <summary>
        /// Takes public and non-public instance properties with a DataBlockAttribute, inherited
        /// attributes included.
        /// </summary>
        protected List<PropertyInfo> GetOrderedBlockProperties(Type type)
        {
            List<PropertyInfo> list = new List<PropertyInfo>();

            PropertyInfo[] props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (PropertyInfo pro in props)
            {
                object att = pro.GetCustomAttributes(typeof(DataBlockAttribute), true).FirstOrDefault();
                if (att == null)
                    continue;

                int index = (att as DataBlockAttribute).Index;
                // The list is sorted by index before it is returned, so fields are encoded in
                // index order.
                if (index <= list.Count)
                {
                    list.Insert(index - 1, pro);
                }
                else
                {
                    list.Add(pro);
                }
            }

            return list.OrderBy(p => ((DataBlockAttribute)p.GetCustomAttributes(typeof(DataBlockAttribute), true).First()).Index).ToList();
        }

        /// <summary>
        /// 对设置属性进行编码
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="props"></param>
        /// <param name="dataList"></param>
        protected void EncodeBlockProperties(object blockInstance, List<PropertyInfo> props, List<byte> dataList)
        {
            DataBlockAttribute att = null;
            int len = 0;
            string attname = null;

            foreach (PropertyInfo proInfo in props)
            {
                att = proInfo.GetCustomAttributes(typeof(DataBlockAttribute), true).FirstOrDefault() as DataBlockAttribute;
                len = att.Length;
                attname = att.GetType().Name;
                switch (attname)
                {
                    case "SimpleBlockAttribute":
                        EncodeSimpleTypeProperty(blockInstance, proInfo, len, dataList);
                        break;
                    case "ClassBlockAttribute":
                    // A type-switched class property is written like a fixed one, from its value's
                    // runtime type, so no type-choosing method is called when encoding.
                    case "VariableClassBlockAttribute":
                        EncodeClassTypeProperty(blockInstance, proInfo, len, dataList);
                        break;
                    case "SimpleArrayBlockAttribute":
                        int capacity = (att as SimpleArrayBlockAttribute).Capacity;
                        EncodeSimpleArrayTypeProperty(blockInstance, proInfo, len, capacity, dataList);
                        break;
                    case "VariableSimpleArrayBlockAttribute":
                        this.EncodeVariableSimpleArrayProperty(blockInstance, proInfo, att as VariableSimpleArrayBlockAttribute,  dataList);
                        break;
                }
            }
        }

        /// <summary>
        /// 对简单类型属性进行编码
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="len"></param>
        protected void EncodeSimpleTypeProperty(object blockInstance, PropertyInfo prop, int len, List<byte> dataList)
        {
            string typename = prop.PropertyType.Name;
            object value = prop.GetValue(blockInstance, null);
            this.EncodeSimpleTypeValue(typename, value, dataList, ref len);
        }

        /// <summary>
        /// Appends one value and sets len to the bytes written for numeric types, which ignore the
        /// attribute's length. Strings use len as their exact size. Numbers are unboxed directly,
        /// so null or another type throws, and unknown type names add nothing.
        /// </summary>
        protected void EncodeSimpleTypeValue(string typename, object value, List<byte> dataList, ref int len)
        {
            switch (typename)
            {
                case "UInt16":
                    ushort uvalue = (ushort)value;
                    // BitConverter's bytes are reversed to give big-endian order on a
                    // little-endian host, so 4660 becomes 0x12, 0x34.
                    dataList.AddRange(BitConverter.GetBytes(uvalue).Reverse());
                    len = 2;
                    break;
                case "Single":
                    float floatvalue = (float)value;
                    dataList.AddRange(BitConverter.GetBytes(floatvalue).Reverse());
                    len = 4;
                    break;
                case "Double":
                    double doublevalue = (double)value;
                    dataList.AddRange(BitConverter.GetBytes(doublevalue).Reverse());
                    len = 8;
                    break;
                case "String":
                    string strvalue = value == null ? null : value.ToString();
                    strvalue = string.IsNullOrEmpty(strvalue) ? string.Empty : strvalue.Trim('\0');

                    byte[] orgbytes = Encoding.UTF8.GetBytes(strvalue);

                    // The string takes exactly len bytes: longer UTF-8 is cut at len, shorter is
                    // followed by zeros, and null or empty gives len zeros.
                    byte[] strbytes = new byte[len];

                    Buffer.BlockCopy(orgbytes, 0, strbytes, 0, orgbytes.Length < len ? orgbytes.Length : len);

                    dataList.AddRange(strbytes);
                    break;
                case "Byte":
                    byte bValue = (byte)value;
                    dataList.Add(bValue);
                    len = 1;
                    break;
            }
        }

        /// <summary>
        /// 对数据类型属性进行编码
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="len"></param>
        /// <param name="dataList"></param>
        protected void EncodeClassTypeProperty(object blockInstance, PropertyInfo prop, int len, List<byte> dataList)
        {
            object value = prop.GetValue(blockInstance, null);
            if (value != null)
            {
                List<PropertyInfo> props = this.GetOrderedBlockProperties(value.GetType());
                EncodeBlockProperties(value, props, dataList);
            }
            else
            {
                while (len-- > 0)
                {
                    dataList.Add(0x00);
                }
            }
        }

        /// <summary>
        /// 对简单数组类型属性进行编码
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="len"></param>
        /// <param name="capacity"></param>
        /// <param name="dataList"></param>
        protected void EncodeSimpleArrayTypeProperty(object blockInstance, PropertyInfo prop, int len, int capacity, List<byte> dataList)
        {
            Type proptype = prop.PropertyType;
            string typename = proptype.Name.Replace("[]", string.Empty);

            string typefullName = proptype.FullName.Replace("[]", string.Empty);
            Type elementType = proptype.Assembly.GetType(typefullName);

            object arrayTemp = prop.GetValue(blockInstance, null);
            Array arrayValue = arrayTemp == null ? Array.CreateInstance(elementType, 0) : arrayTemp as Array;

            int element_len = 0;
            int count = 1;

            foreach (object elementValue in arrayValue)
            {
                this.EncodeSimpleTypeValue(typename, elementValue, dataList, ref element_len);

                // count starts at 1, so the loop stops after the capacity-th element. With
                // capacity 0 or less it stops after the first element, which matches
                // encodedCount's limit of one.
                if (count++ >= capacity)
                {
                    break;
                }
            }

            int encodedCount = capacity > 0 ? Math.Min(arrayValue.Length, capacity) : Math.Min(arrayValue.Length, 1);
            for (int i = 0; i < (len - (encodedCount * element_len)); i++)
            {
                dataList.Add(0x00);
            }
        }

        /// <summary>
        /// 根据协议类型属性对变长数组类型属性进行编码
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="prop"></param>
        /// <param name="attr"></param>
        /// <param name="dataList"></param>
        private void EncodeVariableSimpleArrayProperty(object blockInstance, PropertyInfo prop, VariableSimpleArrayBlockAttribute attr, List<byte> dataList)
        {
            string methodName = attr.LengthCalculationName;
            Type ownerType = blockInstance.GetType();
            MethodInfo methodInfo = ownerType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance);
            int maxlen = (int)methodInfo?.Invoke(blockInstance, null);

            Array arrayValue = prop.GetValue(blockInstance, null) as Array;

            if(arrayValue == null)
            {
                while(maxlen-- > 0)
                {
                    dataList.Add(0x00);
                }
                return;
            }

            Type proptype = prop.PropertyType;
            string typename = proptype.Name.Replace("[]", string.Empty);

            int element_len = 0;

            foreach(object elementValue in arrayValue)
            {
                this.EncodeSimpleTypeValue(typename, elementValue, dataList, ref element_len);
            }

            for (int i = 0; i < (maxlen - (arrayValue.Length * element_len)); i++)
            {
                dataList.Add(0x00);
            }
        }        
    }
}
