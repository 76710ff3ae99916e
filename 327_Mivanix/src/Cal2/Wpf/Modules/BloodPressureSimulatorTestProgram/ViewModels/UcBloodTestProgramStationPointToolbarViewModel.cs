/*
 * Holds the text that a station's set-point toolbar binds to, as properties that raise change
 * notifications through SetPropertyValue. Updata is the single way the code shown sets them,
 * replacing every value in one call. The constructor calls Updata so the toolbar starts blank,
 * with the set-point field shown and the mean-pressure field collapsed.
 */
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Core.Extensions;

namespace Cal2.Wpf.Modules.BloodPressureSimulatorTestProgram.ViewModels
{
    public class UcBloodTestProgramStationPointToolbarViewModel : SimpleViewModel
    {
        string _CurrentItemName;

        public string CurrentItemName
        {
            get { return _CurrentItemName; }
            set { SetPropertyValue(ref _CurrentItemName, value, () => CurrentItemName); }
        }

        string _SystolicPressure;

        public string SystolicPressure
        {
            get { return _SystolicPressure; }
            set { SetPropertyValue(ref _SystolicPressure, value, () => SystolicPressure); }
        }

        string _DiastolicPressure;

        public string DiastolicPressure
        {
            get { return _DiastolicPressure; }
            set { SetPropertyValue(ref _DiastolicPressure, value, () => DiastolicPressure); }
        }

        string _PulseRate;

        public string PulseRate
        {
            get { return _PulseRate; }
            set { SetPropertyValue(ref _PulseRate, value, () => PulseRate); }
        }

        string _AveragePressure;

        public string AveragePressure
        {
            get { return _AveragePressure; }
            set { SetPropertyValue(ref _AveragePressure, value, () => AveragePressure); }
        }

        /// <summary>
        /// Despite the Is prefix, this is a Visibility rather than a bool, so the view can bind it
        /// directly; Updata maps true to Visible and false to Collapsed.
        /// </summary>
        Visibility _IsAveragePressureShow;

        public Visibility IsAveragePressureShow
        {
            get { return _IsAveragePressureShow; }
            set { SetPropertyValue(ref _IsAveragePressureShow, value, () => IsAveragePressureShow); }
        }

        string _Unit;

        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        /// <summary>
        /// Unlike IsAveragePressureShow, this flag stays a bool, so the view must convert it before
        /// using it for visibility.
        /// </summary>
        bool _IsSetPointShow;

        public bool IsSetPointShow
        {
            get { return _IsSetPointShow; }
            set { SetPropertyValue(ref _IsSetPointShow, value, () => IsSetPointShow); }
        }

        string _SetPoint;

        public string SetPoint
        {
            get { return _SetPoint; }
            set { SetPropertyValue(ref _SetPoint, value, () => SetPoint); }
        }

        public UcBloodTestProgramStationPointToolbarViewModel()
        {
            // Only isSetPointShow is passed, so every other value takes Updata's defaults: empty
            // readings, a null name and unit, and mean pressure collapsed.
            Updata(isSetPointShow: true);


        }

        /// <summary>
        /// Every property is overwritten on each call. A caller that passes only some arguments
        /// therefore resets the rest: Updata(systolicPressure: "120") leaves the unit null, the set
        /// point hidden and empty, and the mean pressure collapsed.
        /// </summary>
        public void Updata(string currentItemName = null, string unit = null, string systolicPressure = "", string diastolicPressure = "", string pulseRate = "", bool isAveragePressureShow = false, string averagePressure = "", bool isSetPointShow = false, string setPoint = "")
        {
            SystolicPressure = systolicPressure;
            DiastolicPressure = diastolicPressure;
            PulseRate = pulseRate;
            AveragePressure = averagePressure;
            IsAveragePressureShow = isAveragePressureShow ? Visibility.Visible : Visibility.Collapsed;
            CurrentItemName = currentItemName;
            Unit = unit;
            IsSetPointShow = isSetPointShow;
            SetPoint = setPoint;
        }
    }
}
