/*
 * Serializable task record for pressure transmitters. It adds no fields and only gives each
 * instance fresh InstrumentData and ReferenceData after the base constructor runs.
 */
using System;
using Telveria.FW.ApplicationData;

namespace Telveria.FW.Machine.ConST811
{
    /// <summary>
    /// (105,105)
    /// </summary>
    [Serializable]
    public class ConST811PressureTransmitterTaskInfo : ConST811TaskInfoBase
    {

        public ConST811PressureTransmitterTaskInfo()
            : base()
        {
            this.UUTData = new InstrumentData();
            this.ReferData = new ReferenceData();
        }

    }

}
