/*
 * Serializable task record for digital pressure gauges and pressure sensors. It adds four text
 * fields to the shared ConST811TaskInfoBase: standard reading error and standard hysteresis error,
 * each kept separately for as-found and as-left. The values are stored exactly as assigned, with
 * no parsing or validation, and all four start as null.
 */
using System;
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;

namespace Telveria.FW.Machine.ConST811
{
    /// <summary>
    ///  包含了0007与0057 1008 3000 1009 4000 167 023 022
    /// </summary>
    [Serializable]
    public class ConST811DigitalPressureGaugeTaskInfo : ConST811TaskInfoBase
    {
        #region 标准数显压力表与压力传感器独有的成员变量
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值，只有压力表存在
        /// </summary>
        private string standardReadingErrorAsFound;
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值
        /// </summary>
        private string standardReadingErrorAsLeft;
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值
        /// </summary>
        private string standardHysteresisErrorAsFound;
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值
        /// </summary>
        private string standardHysteresisErrorAsLeft;
        #endregion
        #region 标准数显压力表与压力传感器独有的属性
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值，只有压力表存在
        /// </summary>
        public string StandardReadingErrorAsFound
        {
            // These accessors only pass the value through. An unassigned field reads back as null,
            // so any caller that formats or compares it must allow for null.
            get { return standardReadingErrorAsFound; }
            set { standardReadingErrorAsFound = value; }
        }
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值，只有压力表存在
        /// </summary>
        public string StandardReadingErrorAsLeft
        {
            get { return standardReadingErrorAsLeft; }
            set { standardReadingErrorAsLeft = value; }
        }
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值，只有压力表存在
        /// </summary>
        public string StandardHysteresisErrorAsFound
        {
            get { return standardHysteresisErrorAsFound; }
            set { standardHysteresisErrorAsFound = value; }
        }
        /// <summary>
        /// 标准压力表有，A+X导入时多填写的值，只有压力表存在
        /// </summary>
        public string StandardHysteresisErrorAsLeft
        {
            get { return standardHysteresisErrorAsLeft; }
            set { standardHysteresisErrorAsLeft = value; }
        }
        #endregion

        /// <summary>
        /// The base constructor runs first and creates the calibration point list and the result
        /// dictionaries. This body then gives the task its own InstrumentData and ReferenceData
        /// objects for UUTData and ReferData.
        /// </summary>
        public ConST811DigitalPressureGaugeTaskInfo()
            : base()
        {
            this.UUTData = new InstrumentData();
            this.ReferData = new ReferenceData();
        }

    }

}
