/*
 * Declares one method returning a list of CorrectionBase entries.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface IMultiSourceAccuracyInfo
    {
        List<CorrectionBase> GetCorrectionList();
    }
}
