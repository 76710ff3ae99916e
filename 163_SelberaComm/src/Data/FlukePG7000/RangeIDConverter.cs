/*
 * Maps integer codes to PressureRange values, each built from two numbers and a PressureUnit,
 * through one shared dictionary. The dictionary is filled on the first read of
 * CodeRangeDictionary, using the same volatile-flag and lock pattern as the fault table.
 */
using System.Collections.Generic;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.FlukePG7000
{
  public static class RangeIDConverter
  {
    #region Private Fields

    private static Dictionary<int, PressureRange> _CodeRangeDictionary;
    private static volatile bool _CodeRangeDictionaryReady;
    private static object _lock = new object();

    #endregion Private Fields

    #region Public Properties

    public static Dictionary<int, PressureRange> CodeRangeDictionary
    {
      get
      {
        if (!_CodeRangeDictionaryReady)
        {
          lock (_lock)
          {
            // Checked again inside the lock so concurrent first readers build the table only once;
            // a second Add of an existing code would throw.
            if (_CodeRangeDictionary == null)
            {
              _CodeRangeDictionary = new Dictionary<int, PressureRange>();
              // Units differ between entries (MPa, kPa, hPa), so callers that compare ranges have
              // to convert them to a common unit first.
              _CodeRangeDictionary.Add(1882, new PressureRange(0.14, 7.63, PressureUnit.MPa));
              _CodeRangeDictionary.Add(1834, new PressureRange(0.035, 1.91, PressureUnit.MPa));
              _CodeRangeDictionary.Add(1893, new PressureRange(9, 384, PressureUnit.kPa));
              _CodeRangeDictionary.Add(1866, new PressureRange(1.1, 105, PressureUnit.MPa));
              _CodeRangeDictionary.Add(2099, new PressureRange(13, 1053, PressureUnit.kPa));
              _CodeRangeDictionary.Add(2124, new PressureRange(0.1, 10.5, PressureUnit.MPa));
              _CodeRangeDictionary.Add(1588, new PressureRange(90, 3830, PressureUnit.hPa));
              _CodeRangeDictionary.Add(850, new PressureRange(50, 1750, PressureUnit.hPa));
              // Set last so lock-free readers never see a half-filled table.
              _CodeRangeDictionaryReady = true;
            }
          }
        }

        return _CodeRangeDictionary;
      }
    }

    #endregion Public Properties
  }
}
