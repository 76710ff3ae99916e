/*
 * Declares fetching a list of doubles for a requested count.
 */
using System.Collections.Generic;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface IMultiDataFilter
    {
        List<double> GetValues(int count);
    }
}
