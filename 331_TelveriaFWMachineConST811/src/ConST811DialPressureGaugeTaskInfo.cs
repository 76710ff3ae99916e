/*
 * Serializable task record for dial pressure gauges. It adds no fields and only gives each
 * instance fresh InstrumentData and ReferenceData after the base constructor runs.
 */
using System;
using Telveria.FW.ApplicationData;
namespace Telveria.FW.Machine.ConST811
{
    [Serializable]
    public class ConST811DialPressureGaugeTaskInfo : ConST811TaskInfoBase
    {

        public ConST811DialPressureGaugeTaskInfo()
            : base()
        {
            this.UUTData = new InstrumentData();
            this.ReferData = new ReferenceData();
        }
    }
}
