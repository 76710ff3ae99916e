/*
 * Serializable task record for the converter task type. It adds a MeasureItemIPConverter choice to
 * the shared base fields and gives each instance its own InstrumentData and ReferenceData.
 */
using System;
using Telveria.FW.Common;
using Telveria.FW.ApplicationData;
namespace Telveria.FW.Machine.ConST811
{
    /// <summary>
    /// (901,000) (901,004)
    /// </summary>
    [Serializable]
    public class ConST811IPConverterTaskInfo : ConST811TaskInfoBase
    {
        public MeasureItemIPConverter MeasureItem
        {
            get { return measureItem; }
            set { measureItem = value; }
        }
        /// <summary>
        /// The field starts as the enum value cast from -1 rather than the enum's zero value. A
        /// task that never had MeasureItem assigned can therefore be told apart from one set to the
        /// member numbered 0.
        /// </summary>
        private MeasureItemIPConverter measureItem = (MeasureItemIPConverter)(-1);
        public ConST811IPConverterTaskInfo()
            : base()
        {
            this.UUTData = new InstrumentData();
            this.ReferData = new ReferenceData();
        }
    }
}
