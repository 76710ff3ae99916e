/*
 * Holds the aneroid barometer's calibration settings as bindable properties on the shared settings
 * view model: certificate wording, a set-point count, a list of estimated accuracies and the
 * chosen one. Each setter stores the new value in its backing field through SetPropertyValue.
 */
using System.Collections.Generic;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel
    {
        public string AneroidBarometerWordsOfCertificate
        {
            get { return _AneroidBarometerWordsOfCertificate; }
            set { SetPropertyValue(ref _AneroidBarometerWordsOfCertificate, value, "AneroidBarometerWordsOfCertificate"); }
        }
        public int AneroidBarometerSetPointNumber
        {
            get { return _AneroidBarometerSetPointNumber; }
            set { SetPropertyValue(ref _AneroidBarometerSetPointNumber, value, "AneroidBarometerSetPointNumber"); }
        }

        /// <summary>
        /// Unlike the accuracy lists of the other sensors, this is a plain List, so adding to it in
        /// place raises no collection-change event for bindings; only assigning a whole new list
        /// goes through the setter.
        /// </summary>
        public List<double> AneroidBarometerEstimatedAccuracyList
        {
            get { return _AneroidBarometerEstimatedAccuracyList; }
            set { SetPropertyValue(ref _AneroidBarometerEstimatedAccuracyList, value, () => AneroidBarometerEstimatedAccuracyList); }
        }

        public double AneroidBarometerSelectedEstimatedAccuracy
        {
            get { return _AneroidBarometerSelectedEstimatedAccuracy; }
            set { SetPropertyValue(ref _AneroidBarometerSelectedEstimatedAccuracy, value, () => AneroidBarometerSelectedEstimatedAccuracy); }
        }
    }
}
