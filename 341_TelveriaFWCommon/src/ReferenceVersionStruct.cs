/*
 * Turns a reference version string into a ReferenceVersionStruct that holds a type, four version
 * numbers and, for two of the formats, an update date. ParseToAPC and ParseToDPC read a prefixed
 * text form with a colon before the date part. Parse reads a dash-separated numeric form whose
 * first field is the type number. ToString writes that same dash-separated form, so its output has
 * the layout Parse expects. Each parser starts from a default struct and returns ReferenceType
 * None when CommonMethod.IsErrorData flags the input or the expected marker is missing.
 */
using System;

namespace Telveria.FW.Common
{
    [Serializable]
    public struct ReferenceVersionStruct
    {
        public ReferenceTypeEnum ReferenceType;
        public string FullVersion;
        public int MasterVersion;
        public int SecondVersion;
        public int InstructionsVersion;
        public int TaskProtocalVersion;
        /// <summary>
        /// Only ParseToAPC and ParseToDPC fill UpdateDate; Parse leaves it at default(DateTime).
        /// </summary>
        public DateTime UpdateDate;

        public static ReferenceVersionStruct ParseToAPC(string value)
        {
            ReferenceVersionStruct apcVersion = new ReferenceVersionStruct();

            // When the input is flagged as error data, only ReferenceType is set, so FullVersion
            // and the numbers stay at their defaults.
            if (CommonMethod.IsErrorData(value))
            {
                apcVersion.ReferenceType = ReferenceTypeEnum.None;
                return apcVersion;
            }

            // FullVersion is stored before the marker check, so a None result still carries the
            // raw text.
            apcVersion.FullVersion = value;

            string tempStr = value.ToUpper();

            //--------sample:APC V1.66.1.0:10-05-2012
            if (!tempStr.Contains("APC"))
            {
                apcVersion.ReferenceType = ReferenceTypeEnum.None;
                return apcVersion;
            }

            apcVersion.ReferenceType = ReferenceTypeEnum.APC;

            tempStr = tempStr.Replace("APC", string.Empty).Replace("V", string.Empty).Replace(" ", string.Empty);

            string[] strArrayOne = tempStr.Split(new char[] { ':' });

            string versionValueString = CommonMethod.GetZHCNStringValue(strArrayOne, 0);

            if (!(string.IsNullOrEmpty(versionValueString)))
            {
                string[] strArray = versionValueString.Split(new char[] { '.' });

                apcVersion.MasterVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 0);
                apcVersion.SecondVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 1);
                apcVersion.InstructionsVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 2);
                apcVersion.TaskProtocalVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 3);
            }

            apcVersion.UpdateDate = CommonMethod.GetDateTimeValue(strArrayOne, 1);

            return apcVersion;
        }


        public static ReferenceVersionStruct ParseToDPC(string value)
        {
            ReferenceVersionStruct dpcVersion = new ReferenceVersionStruct();

            if (CommonMethod.IsErrorData(value))
            {
                dpcVersion.ReferenceType = ReferenceTypeEnum.None;
                return dpcVersion;
            }

            dpcVersion.FullVersion = value;

            string tempStr = value.ToUpper();

            if (!tempStr.Contains("DPC"))
            {
                dpcVersion.ReferenceType = ReferenceTypeEnum.None;
                return dpcVersion;
            }

            dpcVersion.ReferenceType = ReferenceTypeEnum.DPC;

            string[] strArrayOne = value.Split(new char[] { ':' });

            string[] tempArray = strArrayOne[0].Split(new Char[] { ' ' });

            string valueString = CommonMethod.GetZHCNStringValue(tempArray, 1).ToUpper().Replace("V", "");

            if (!(string.IsNullOrEmpty(valueString)))
            {
                string[] strArray = valueString.Split(new char[] { '.' });
                dpcVersion.MasterVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 0);
                dpcVersion.SecondVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 1);
                dpcVersion.InstructionsVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 2);
                dpcVersion.TaskProtocalVersion = CommonMethod.GetNativeIntFromZHCN(strArray, 3);
            }

            dpcVersion.UpdateDate = CommonMethod.GetDateTimeValue(strArrayOne, 1);
            
            return dpcVersion;

        }

        public static ReferenceVersionStruct Parse(string value)
        {
            ReferenceVersionStruct refVersion = new ReferenceVersionStruct();
            if (CommonMethod.IsErrorData(value))
            {
                refVersion.ReferenceType = ReferenceTypeEnum.None;
                return refVersion;
            }

            refVersion.FullVersion = value;

            string tempStr = value.ToUpper();

            if (!tempStr.Contains("-"))
            {
                refVersion.ReferenceType = ReferenceTypeEnum.None;
            }
            else
            {

                // Spaces are removed first, so "3 - 1 - 66 - 1 - 0" reads the same as
                // "3-1-66-1-0": type 3, master 1, second 66, instructions 1, task protocol 0.
                tempStr = tempStr.Replace(" ", string.Empty);

                string[] strArrayOne = tempStr.Split(new char[] { '-' });

                // The cast does not check that the number names a defined ReferenceTypeEnum
                // member.
                refVersion.ReferenceType = (ReferenceTypeEnum)CommonMethod.GetNativeIntFromZHCN(strArrayOne, 0);

                refVersion.MasterVersion = CommonMethod.GetNativeIntFromZHCN(strArrayOne, 1);

                refVersion.SecondVersion = CommonMethod.GetNativeIntFromZHCN(strArrayOne, 2);

                refVersion.InstructionsVersion = CommonMethod.GetNativeIntFromZHCN(strArrayOne, 3);

                refVersion.TaskProtocalVersion = CommonMethod.GetNativeIntFromZHCN(strArrayOne, 4);
            }
            return refVersion;
        }

        public override string ToString()
        {
            // Writes the type as its number, in the same field order that Parse reads back.
            return string.Format("{0}-{1}-{2}-{3}-{4}", (int)(this.ReferenceType), this.MasterVersion, this.SecondVersion, this.InstructionsVersion, this.TaskProtocalVersion);
        }
    }
}
