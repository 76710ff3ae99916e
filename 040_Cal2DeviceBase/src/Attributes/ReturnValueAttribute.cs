/*
 * Builds a list of XDeviceReturnValue from '|'-separated data types and descriptions, numbering
 * the entries from 1 and tagging each with the method name.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base.Core;

namespace Cal2.Device.Base.Attributes
{
    /// <summary>
    /// 设备返回值信息
    /// </summary>
    public class ReturnValueAttribute : Attribute
    {
        private List<XDeviceReturnValue> _ReturnValueList;

        public List<XDeviceReturnValue> ReturnValueList
        {
            get { return _ReturnValueList; }
        }

        public ReturnValueAttribute(string methodName, string dataType, string dataTypeResxID, string desc, string descResxID)
        {
            string[] allTypes = dataType.Split('|');
            string[] allTypesResxIDs = dataTypeResxID.Split('|');
            string[] allDescs = desc.Split('|');
            string[] allDescResxIDs = descResxID.Split('|');


            // Only the data type and description counts must match; if they differ,
            // ReturnValueList stays null. For example, "int|string" with "a|b" gives entries 1 and
            // 2.
            if (allTypes.Length == allDescs.Length)
            {
                _ReturnValueList = new List<XDeviceReturnValue>();

                for (int i = 0; i < allTypes.Length; i++)
                {
                    ReturnValueList.Add(new XDeviceReturnValue(i + 1, allTypes[i], "", allDescs[i], ""));

                    // The entry just added is at index i because the list starts out empty.
                    this.ReturnValueList[i].MethodName = methodName;
                }
            }
        }
    }
}
