/*
 * Extends SetPointDataValue with a 1-based cycle number and the HH:mm:ss time at which that
 * cycle's reading falls, and offers a bulk reset for a collection of such values.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField
{
    [Serializable]
    public class PositionPointDataValue : SetPointDataValue
    {
        private int _CollectionIndexing;
        private string _CollectionTime;

        public int CollectionIndexing
        {
            get { return _CollectionIndexing; }
            set { SetPropertyValue(ref _CollectionIndexing, value, () => CollectionIndexing); }
        }

        public string CollectionTime
        {
            get { return _CollectionTime; }
            set { SetPropertyValue(ref _CollectionTime, value, () => CollectionTime); }
        }

        public static void ClearSetPointDataValue(ObservableCollection<PositionPointDataValue> spDataValues)
        {
            // A null or empty collection is ignored; otherwise each Value becomes NaN, the
            // missing-data marker, and each CollectionTime becomes null.
            if (spDataValues != null && spDataValues.Count > 0)
            {
                foreach (PositionPointDataValue value in spDataValues)
                {
                    value.Value = double.NaN;
                    value.CollectionTime = null;
                }
            }
        }
    }
}
