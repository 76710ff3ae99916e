using System.Collections.Generic;
using Mivanix.MetrologyBase;

namespace Mivanix.Device.Interfaces.Electrics
{
    /// <summary>
    /// Correction entries used for the source's accuracy.
    /// </summary>
    public interface IMultiSourceAccuracyInfo
    {
        List<CorrectionBase> GetCorrectionList();
    }
}
