/*
 * Fixed tables of accuracy figures, kept as public static ObservableCollection<double> fields so
 * they can be bound to or read directly. The fields can be changed, and a change to one list is
 * seen by every user. Some lists have the same length as a base list and line up with it position
 * by position. For example, index 1 of DialPressureGaugeSystemAccuracyList is 1.5, while index 1
 * of the 0–90 and 90–100 lists holds 1.6 and 2.5.
 */
using System.Collections.ObjectModel;

namespace AccuracyToTolerence
{
    public class AccuracyHelper
    {
        /// <summary>
        /// Runs in descending order, from 1 down to 0.01.
        /// </summary>
        public static ObservableCollection<double> EstimatedAccuracyList = new ObservableCollection<double>()
        {
          1, 0.5, 0.2, 0.1, 0.05, 0.02, 0.01


        };

        public static ObservableCollection<double> DialPressureGaugeSystemAccuracyList = new ObservableCollection<double>()
        {
            1, 1.5, 1.6, 2.5, 4


        };

        /// <summary>
        /// Has five entries, like DialPressureGaugeSystemAccuracyList. 1.6 appears twice because
        /// the base values 1.5 and 1.6 both line up with it.
        /// </summary>
        public static ObservableCollection<double> DialPressureGaugeSystemAccuracyListTolerance0_90 = new ObservableCollection<double>()
        {
            1, 1.6, 1.6, 2.5, 4


        };

        public static ObservableCollection<double> DialPressureGaugeSystemAccuracyListTolerance90_100 = new ObservableCollection<double>()
        {
            1.6, 2.5, 2.5, 4, 4


        };

        public static ObservableCollection<double> PrecisePressureGaugeSystemAccuracyList = new ObservableCollection<double>()
        {
            0.1, 0.16, 0.25, 0.4, 0.6


        };
        /// <summary>
        /// The three Grid_300 lists below each have three entries, in the same order as these
        /// values.
        /// </summary>
        public static ObservableCollection<double> PrecisePressureGaugeSystemAccuracyListGrid_300 = new ObservableCollection<double>()
        {
            0.25, 0.4, 0.6
        };
        public static ObservableCollection<double> PrecisePressureGaugeSystemAccuracyListGrid_300_Tolerance0 = new ObservableCollection<double>()
        {
            0.7, 1.2, 1.6
        };

        public static ObservableCollection<double> PrecisePressureGaugeSystemAccuracyListGrid_300_Tolerance = new ObservableCollection<double>()
        {
            1, 1.5, 2
        };

        public static ObservableCollection<double> PrecisePressureGaugeSystemAccuracyListGrid_300_ToleranceofTapping = new ObservableCollection<double>()
        {
            0.4, 0.6, 0.8
        };

        public static ObservableCollection<double> PressureTransmitterSystemAccuracyList = new ObservableCollection<double>()
        {
             0.05, 0.1, 0.2, 0.25, 0.5, 1, 1.5, 2, 2.5

        };

        /// <summary>
        /// Has nine entries, the same count as PressureTransmitterSystemAccuracyList above.
        /// </summary>
        public static ObservableCollection<double> PressureTransmitterSystemAccuracyList_ToleranceOfHysteresis = new ObservableCollection<double>()
        {
             0.05, 0.08, 0.16, 0.2, 0.4, 0.8, 1.2, 1.6,2.5

        };

        public static ObservableCollection<double> DigitalPressureGaugeSystemAccuracyList = new ObservableCollection<double>()
        {
             0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1,1.6

        };

        public static ObservableCollection<double> PressureSwitchSystemAccuracyList = new ObservableCollection<double>()
        {
             0.5, 1, 1.5, 2, 2.5,4

        };



    }
}
