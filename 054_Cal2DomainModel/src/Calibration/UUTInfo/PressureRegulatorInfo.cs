/*
 * Constructors for the pressure regulator model; the default one starts the second range as
 * PressureRange.Empty and gives it a new, blank accuracy object.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase.Configuration;
using System;

namespace Cal2.DomainModel.Calibration.UUTInfo { 
    [Serializable]
    public partial class PressureRegulatorInfo : PressureGaugeInfo
    {
         #region Ctor
        public PressureRegulatorInfo()
        {
            Range2 = PressureRange.Empty;
            Accuracy2 = new PressureAccuracy();
        }
        #endregion
        
        public PressureRegulatorInfo(UUT uut)
            : base(uut)
        {

        }
    }
}
