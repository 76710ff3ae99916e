/*
 * Pairs a data acquisition board info object with a selection flag for binding, routing both
 * setters through the base class's SetPropertyValue with a lambda naming the property.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.CalibrationFurnace {
    public class DataAcquisitionBoardInfoBing : SimpleViewModel
    {
        public DataAcquisitionBoardInfo BoardInfo
        {
            get { return _BoardInfo; }
            set { SetPropertyValue(ref _BoardInfo, value, () => BoardInfo); }
        }
        /// <summary>
        /// Starts as a new instance, so BoardInfo is non-null until a setter replaces it.
        /// </summary>
        private DataAcquisitionBoardInfo _BoardInfo = new DataAcquisitionBoardInfo();

        /// <summary>
        /// Defaults to false, so each new wrapper starts unselected.
        /// </summary>
        private bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { SetPropertyValue(ref _IsSelected, value, () => IsSelected); }
        }
    }
}
