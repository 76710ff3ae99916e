/*
 * Tracks the pass/fail state of nine fixed device self-check items in one static list shared by
 * the whole process. It updates that list from a packed status bit field and reports the failed
 * items as text. ParseCheckInfos must run before GetErrorMessage for the message to reflect the
 * device. Until then every item reads Ok, and between calls the last parsed statuses stay in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Devices.DAU.DataPassThrough.DataStructV1
{
    public class SelfCheckInfos
    {
        /// <summary>
        /// Static and shared by all callers. Items carry TypeOrder 1 to 9, which ParseCheckInfos
        /// uses to match bit positions to items.
        /// </summary>
        public static readonly List<SelfCheckInfo> SelfCheckInfoList;
        static SelfCheckInfos()
        {
            SelfCheckInfoList = new List<SelfCheckInfo>
            { 
                new SelfCheckInfo("文件系统自检",1,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("航插输入输出自检",2,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("电源自检",3,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("BQ25890芯片自检",4,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("电池自检",5,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("AD7124自检",6,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("ZIGBEE自检",7,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("电测板自检",8,SelfCheckInfo.SelfCheckStatus.Ok),
                new SelfCheckInfo("蓝牙自检",9,SelfCheckInfo.SelfCheckStatus.Ok),
            };
        }

        public static void ParseCheckInfos(byte[] checkValue)
        {
            string valueStr = string.Empty;
            foreach (var bit in checkValue)
            {
                // Each byte becomes eight characters, most significant bit first, so bit 7 of byte
                // 0 is item 1. For {0x80, 0x80} the string is "1000000010000000", which marks
                // items 1 and 9 as Error and the rest as Ok.
                valueStr += Convert.ToString(bit, 2).PadLeft(8, '0');
            }
            for (int i = 0; i < valueStr.Length; i++)
            {
                // Bits past the ninth are ignored. With a single byte only items 1 to 8 change,
                // and item 9 keeps its earlier status. Null input throws at the foreach, and an
                // empty array changes nothing.
                if (i >= SelfCheckInfoList.Count)
                    return;
                var info = SelfCheckInfoList.Where(f => f.TypeOrder == i + 1).FirstOrDefault();
                // Each character is '0' or '1', which gives Ok (0) or Error (1).
                info.Status = (SelfCheckInfo.SelfCheckStatus)int.Parse(valueStr[i].ToString());
            }
        }

        public static string GetErrorMessage()
        {
            var errorList = SelfCheckInfoList.Where(info => info.Status == SelfCheckInfo.SelfCheckStatus.Error).ToList();
            // Joins each failed item's ToString with ";", as in "name:Error;name:Error". When
            // nothing has failed it returns an empty string.
            return string.Join(";", errorList);
        }

    }

    public class SelfCheckInfo
    {
        public string TypeName { get; set; }
        public int TypeOrder { get; set; }
        public SelfCheckStatus Status { get; set; }

        public SelfCheckInfo(string typeName, int typeOrder, SelfCheckStatus status)
        {
            this.TypeName = typeName;
            this.TypeOrder = typeOrder;
            this.Status = status;
        }
        public void SetStatus(int statusValue)
        {
            // The value is not range-checked, so anything other than 0 or 1 gives an enum value
            // with no named member.
            this.Status = (SelfCheckStatus)statusValue;
        }
        public override string ToString()
        {
            // Status prints as the enum member name (Ok or Error), not its Description text.
            return string.Format("{0}:{1}", TypeName, Status);
        }
        public enum SelfCheckStatus
        {
            [System.ComponentModel.Description("正常")]
            Ok,
            [System.ComponentModel.Description("异常")]
            Error
        }
    }
}
