/*
 * Turns '|'-separated parameter descriptions written in an attribute into a list of
 * XDeviceInputParameter, one per position, each tagged with the method name.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base.Core;

namespace Cal2.Device.Base.Attributes
{
    public class InputParameterAttribute : Attribute
    {
        private List<XDeviceInputParameter> _InputParameterList;

        public List<XDeviceInputParameter> InputParameterList
        {
            get { return _InputParameterList; }
        }

        public InputParameterAttribute(string methodName, string name, string nameResxID, string dataType,
            string dataTypeResxID, string desc, string descResxID)
        {
            string[] allNames = name.Split('|');
            string[] allNameResxIDs = nameResxID.Split('|');
            string[] allDataTypes = dataType.Split('|');
            string[] allDataTypeResIDs = dataTypeResxID.Split('|');
            string[] allDescs = desc.Split('|');
            string[] allDescResxIDs = descResxID.Split('|');

            // Names, name resource IDs, data types and descriptions must all split into the same
            // count; otherwise InputParameterList stays null. The data type and description
            // resource ID counts are not checked here.
            if (allNames.Length == allNameResxIDs.Length
                && allNames.Length == allDataTypes.Length
                && allNames.Length == allDescs.Length)
            {
                _InputParameterList = new List<XDeviceInputParameter>();

                for (int i = 0; i < allDataTypes.Length; i++)
                {
                    // Parameters are numbered from 1, so name "a|b" with matching parts gives two
                    // entries numbered 1 and 2.
                    InputParameterList.Add(new XDeviceInputParameter(i + 1,
                        allNames[i],
                        allNameResxIDs[i],
                        allDataTypes[i], "",
                        allDescs[i],
                        ""));
                    // The entry just added sits at index i, because the list was empty before the
                    // loop started.
                    this.InputParameterList[i].MethodName = methodName;
                }
            }
        }
    }
}
