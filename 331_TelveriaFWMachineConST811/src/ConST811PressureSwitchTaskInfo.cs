/*
 * Serializable task record for pressure switches. It adds one text field, SwitchErrorNativeString,
 * to the shared base fields; the class stores that text as given and never parses its range form.
 * Each instance gets its own InstrumentData and ReferenceData after the base constructor runs.
 */
using System;
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;

namespace Telveria.FW.Machine.ConST811
{
    /// <summary>
    /// 小程序保存的器件信息
    /// </summary>
    [Serializable]
    public class ConST811PressureSwitchTaskInfo : ConST811TaskInfoBase
    {
        #region 压力开关独有的成员变量
        /// <summary>
        /// 压力开关独有的成员变量，在A+X中为字符串，格式为"0.00+-0.00"或"-0.00--0.00"，其它两种格式均无变化
        /// </summary>
        private string switchErrorNativeString;
        #endregion

        #region 压力开关独有的属性
        /// <summary>
        /// 压力开关独有的属性，在A+X中为字符串，格式为"0.00+-0.00"或"-0.00--0.00"
        /// </summary>
        public string SwitchErrorNativeString
        {
            get { return switchErrorNativeString; }
            set { switchErrorNativeString = value; }
        }
        #endregion

        public ConST811PressureSwitchTaskInfo()
            : base()
        {
            this.UUTData = new InstrumentData();
            this.ReferData = new ReferenceData();
        }

    }

}
