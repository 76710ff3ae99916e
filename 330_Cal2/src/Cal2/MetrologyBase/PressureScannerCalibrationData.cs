/*
 * Holds the list of calibration points for a pressure scanner. The collection is null until
 * assigned, and assignment goes through SetPropertyValue.
 */
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;

namespace Cal2.MetrologyBase
{
    public class PressureScannerCalibrationData : SimpleViewModel
    {
        private ObservableCollection<PressureCalibrationPointData> _Datas;
        public ObservableCollection<PressureCalibrationPointData> Datas
        {
            get
            {
                return _Datas;
            }
            set
            {
                base.SetPropertyValue(ref _Datas, value, () => Datas);
            }
        }
    }
}
