/*
 * Rebuilds a data block object from a byte frame by reflection. DecodeData optionally checks a
 * CRC, then walks the block's attribute-tagged properties in index order and fills each one from a
 * running byte offset. SetPropValue picks a parser by the attribute's class name. Class properties
 * recurse through GetOrderedBlockProperties and SetPropValue at the same offset, and variable
 * arrays ask methods on the owning object for their length and element count. Multi-byte numbers
 * are read big-endian, and any exception becomes a false result.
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
    /// 对数据块的byte[]数据解析
    /// </summary>
    class DataDecoder
    {
        /// <summary>
        /// Returns true when the frame passes the optional CRC check and every property was parsed.
        /// A false caused by an exception can leave earlier properties already set on datablock.
        /// </summary>
        public bool DecodeData(ADataBlock datablock, byte[] data)
        {
            try
            {
                // Taking the header as identification (bytes 0-1), version (byte 2) and check
                // type, byte 3 holds the check type, and 0x01 asks for a CRC. The CRC covers
                // everything between the 4 header bytes and the 2 trailing CRC bytes. For a
                // 20-byte frame, bytes 4 to 17 are summed and compared with bytes 18 and 19 read
                // high byte first.
                if (data[3] == 0x01)
                {
                    byte[] crcdata = new byte[data.Length - 6];
                    Array.Copy(data, 4, crcdata, 0, crcdata.Length);
                    ushort crc = (ushort)new CRCEntity(CRCCoding.High).Sum(crcdata);

                    if (crc != ((data[data.Length - 2] << 8) | data[data.Length - 1]))
                        return false;
                }

                Type type = datablock.GetType();
                List<PropertyInfo> props = this.GetOrderedBlockProperties(type);
                // Parsing starts at offset 0, so the header properties are read from the frame as
                // well as the payload.
                this.SetPropValue(datablock, props, data, 0);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Collects public and non-public instance properties carrying a DataBlockAttribute
        /// (inherited attributes included) and orders them by an insertion sort on Index. Equal
        /// indices keep reflection's order, since only a strictly higher index gets a property
        /// inserted before it.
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
                // Each property is inserted before the first one with a higher index, and appended
                // when none is higher. For indices met in the order 3, 1, 2 the list goes [3],
                // then [1,3], then [1,2,3].
                int pos = list.FindIndex(p => (p.GetCustomAttributes(typeof(DataBlockAttribute), true).FirstOrDefault() as DataBlockAttribute).Index > index);
                if (pos >= 0)
                {
                    list.Insert(pos, pro);
                }
                else
                {
                    list.Add(pro);
                }
            }

            return list;
        }

        /// <summary>
        /// 对匹配已排序的属性设置解析值
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="setPropList"></param>
        /// <param name="data"></param>
        /// <param name="position"></param>
        protected void SetPropValue(object blockInstance, List<PropertyInfo> setPropList, byte[] data, int position)
        {
            DataBlockAttribute att = null;
            int len;
            // Position moves by the attribute's Length for every kind except variable arrays,
            // whose length returns through ref len. So a UInt16 tagged with length 4 reads 2 bytes
            // but skips 4.
            foreach (PropertyInfo proInfo in setPropList)
            {
                att = proInfo.GetCustomAttributes(typeof(DataBlockAttribute), true).FirstOrDefault() as DataBlockAttribute;
                len = att.Length;

                // Matching is on the exact attribute class name. Any other DataBlockAttribute type
                // hits no case, so it neither sets the property nor moves the position.
                switch (att.GetType().Name)
                {
                    case "SimpleBlockAttribute":
                        ParseSimpleTypeProperty(blockInstance, proInfo, data, position, len);
                        position += len;
                        break;
                    case "ClassBlockAttribute":
                        // The nested object is parsed from the current offset, and the outer
                        // offset then moves by this attribute's Length, whatever the nested fields
                        // used.
                        ParseClassTypeProperty(blockInstance, proInfo, data, position, len);
                        position += len;
                        break;
                    case "VariableClassBlockAttribute":
                        ParseVariableClassTypeProperty(blockInstance, proInfo, att as VariableClassBlockAttribute, data, position, len);
                        position += len;
                        break;
                    case "SimpleArrayBlockAttribute":
                        int capacity = (att as SimpleArrayBlockAttribute).Capacity;
                        this.ParseSimpleArrayTypeValue(blockInstance, proInfo, data, position, len, capacity);
                        position += len;
                        break;
                    case "VariableSimpleArrayBlockAttribute":
                        this.ParseVariableSimpleArrayTypeValue(blockInstance, proInfo, att as VariableSimpleArrayBlockAttribute, data, position, ref len);
                        position += len;
                        break;
                }
            }
        }

        /// <summary>
        /// 简单类型属性的解析
        /// </summary>
        /// <param name="blockInstance">数据块对象</param>
        /// <param name="prop"></param>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <param name="len"></param>
        protected void ParseSimpleTypeProperty(object blockInstance, PropertyInfo prop, byte[] data, int position, int len)
        {
            string typename = prop.PropertyType.Name;
            object value = GetSimpleTypeValue(typename, data, position, ref len);

            if (value == null)
                return;

            prop.SetValue(blockInstance, value, null);
        }

        /// <summary>
        /// 简单类型的值的解析
        /// </summary>
        /// <param name="proptype"></param>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        protected object GetSimpleTypeValue(string proptype, byte[] data, int position, ref int len)
        {
            object value = null;

            try
            {
                switch (proptype)
                {
                    case "UInt16":
                        len = 2;
                        // Big-endian: the bytes 0x12, 0x34 give 0x1234 (4660).
                        value = (ushort)((data[position] << 8) | data[position + 1]);
                        break;
                    case "Single":
                        len = 4;
                        byte[] floatData = new byte[4];
                        Buffer.BlockCopy(data, position, floatData, 0, 4);
                        // The bytes are reversed so a big-endian field reads correctly on a
                        // little-endian host. Double does the same with 8 bytes.
                        value = BitConverter.ToSingle((floatData.Reverse()).ToArray(), 0);
                        break;
                    case "Double":
                        len = 8;
                        byte[] doubleData = new byte[8];
                        Buffer.BlockCopy(data, position, doubleData, 0, 8);
                        value = BitConverter.ToDouble((doubleData.Reverse()).ToArray(), 0);
                        break;
                    case "String":
                        // Reads exactly len bytes as UTF-8 and trims NUL characters from both
                        // ends, so zero padding disappears.
                        value = Encoding.UTF8.GetString(data, position, len).Trim('\0');
                        break;
                    case "Byte":
                        len = 1;
                        value = data[position];
                        break;
                }
            }
            catch { throw; }

            return value;
        }

        /// <summary>
        /// 数据类型属性的解析
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="prop"></param>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <param name="len"></param>
        protected void ParseClassTypeProperty(object blockInstance, PropertyInfo prop, byte[] data, int position, int len)
        {
            Type propType = prop.PropertyType;

            object instance = Activator.CreateInstance(propType);

            List<PropertyInfo> props = this.GetOrderedBlockProperties(propType);
            this.SetPropValue(instance, props, data, position);

            prop.SetValue(blockInstance, instance, null);
        }

        /// <summary>
        /// 数据类型属性可根据协议类型属性解析的解析
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="prop"></param>
        /// <param name="attr"></param>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <param name="len"></param>
        protected void ParseVariableClassTypeProperty(object blockInstance, PropertyInfo prop, VariableClassBlockAttribute attr, byte[] data, int position, int len)
        {
            string getTypeMethodName = attr.GetTypeMethod;
            MethodInfo getTypeMethodInfo = blockInstance.GetType().GetMethod(getTypeMethodName, BindingFlags.NonPublic | BindingFlags.Instance);
            object getTypeResult = getTypeMethodInfo.Invoke(blockInstance, null);
            Type propType = getTypeResult == null ? null : getTypeResult as Type;

            if (propType == null)
                return;

            object instance = Activator.CreateInstance(propType);

            List<PropertyInfo> props = this.GetOrderedBlockProperties(propType);
            this.SetPropValue(instance, props, data, position);

            prop.SetValue(blockInstance, instance, null);
        }

        /// <summary>
        /// 数组类型属性的解析
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="prop"></param>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <param name="len"></param>
        protected void ParseSimpleArrayTypeValue(object blockInstance, PropertyInfo prop, byte[] data, int position, int len, int capacity)
        {
            if (capacity == 0 || len % capacity != 0)
                return;

            List<object> list = new List<object>();
            Type proptype = prop.PropertyType;
            string typename = proptype.Name.Replace("[]", string.Empty);

            string typefullName = proptype.FullName.Replace("[]", string.Empty);
            Type elementType = proptype.Assembly.GetType(typefullName);

            Array arrayValue = Array.CreateInstance(elementType, capacity);

            // Example: len 6 and capacity 3 start element_len at 2. For byte elements the first
            // read resets it to 1, so 3 bytes are read while the caller still skips 6. Strings
            // take 2 bytes each.
            int element_len = len / capacity;
            int index = 0;

            while (capacity-- > 0)
            {
                // Each element is read at its type's natural size. Strings get an equal share of
                // the declared length.
                object elementValue = GetSimpleTypeValue(typename, data, position, ref element_len);
                position += element_len;
                arrayValue.SetValue(elementValue, index++);
            }

            prop.SetValue(blockInstance, arrayValue, null);
        }

        /// <summary>
        /// 数组类型属性根据协议类型属性解析的解析
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="prop"></param>
        /// <param name="attr"></param>
        /// <param name="data"></param>
        /// <param name="position"></param>
        /// <param name="len"></param>
        public void ParseVariableSimpleArrayTypeValue(object blockInstance, PropertyInfo prop, VariableSimpleArrayBlockAttribute attr, byte[] data, int position, ref int len)
        {
            Type ownerType = blockInstance.GetType();
            string lenMehodName = attr.LengthCalculationName;
            MethodInfo lengthMethodInfo = ownerType.GetMethod(lenMehodName, BindingFlags.NonPublic | BindingFlags.Instance);
            len = (int)lengthMethodInfo?.Invoke(blockInstance, null);

            string capMethodName = attr.CapicityCalculationName;
            MethodInfo capicityMethodInfo = ownerType.GetMethod(capMethodName, BindingFlags.NonPublic | BindingFlags.Instance);
            int capicity = (int)capicityMethodInfo?.Invoke(blockInstance, null);

            ParseSimpleArrayTypeValue(blockInstance, prop, data, position, len, capicity);
        }
    }
}
