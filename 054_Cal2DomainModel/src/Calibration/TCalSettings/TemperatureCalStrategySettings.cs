/*
 * Holds the options that steer a temperature calibration run: optional second temperature control
 * and its limit, waiting and stability-judging times, how collected data are saved, the action
 * after the test, the countdown, the broadcast interval and the final target temperature. A shared
 * DefaultStrategySettings instance carries the preset values. A plain new instance gets only the
 * field initializers, so it differs from the preset in several members. Every change goes through
 * SetPropertyValue of SimpleViewModel.
 */
using System;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.TCalSettings
{
    [Serializable]
    public class TemperatureCalStrategySettings : SimpleViewModel
    {
        /// <summary>
        /// static readonly only fixes the reference; the instance's properties stay settable, and a
        /// change made by any caller is seen by every other user of the preset.
        /// </summary>
        public static readonly TemperatureCalStrategySettings DefaultStrategySettings;

        static TemperatureCalStrategySettings()
        {
            // The preset sets CountdownSeconds to 60, BroadcastInterval to 20 and
            // FinalTargetTemperature to 30, where a new instance has 0 (BroadcastInterval then
            // reads as 10). The two enum members of a new instance hold their zero value. The
            // limit values 20, 30 and 30 match the field initializers.
            DefaultStrategySettings = new TemperatureCalStrategySettings
            {
                IsEnableAutoSecondControlTemperature = false,
                AutoSecondControlTemperatureLimitValue = 20,
                WaitingTimeBeforeJudgeReferenceStability = 30,
                JudgeReferenceStabilityDurationTimeLimit = 30,
                SaveCollectedDataMethod = TemperatureCalStrategySaveDataMethod.Countdown,
                OperationAfterTestFinished = TemperatureCalStrategyOperationAfterTestFinished.Stop,
                CountdownSeconds = 60,
                BroadcastInterval = 20,
                FinalTargetTemperature =30
            };            
        }

        private bool _IsEnableAutoSecondControlTemperature;
        public bool IsEnableAutoSecondControlTemperature
        {
            get { return _IsEnableAutoSecondControlTemperature; }
            set { SetPropertyValue(ref _IsEnableAutoSecondControlTemperature, value, "IsEnableAutoSecondControlTemperature"); }
        }

        private double _AutoSecondControlTemperatureLimitValue = 20;
        public double AutoSecondControlTemperatureLimitValue
        {
            get { return _AutoSecondControlTemperatureLimitValue; }
            set { SetPropertyValue(ref _AutoSecondControlTemperatureLimitValue, value, "AutoSecondControlTemperatureLimitValue"); }
        }

        private double _WaitingTimeBeforeJudgeReferenceStability = 30;
        public double WaitingTimeBeforeJudgeReferenceStability
        {
            get { return _WaitingTimeBeforeJudgeReferenceStability; }
            set { SetPropertyValue(ref _WaitingTimeBeforeJudgeReferenceStability, value, () => WaitingTimeBeforeJudgeReferenceStability); }
        }

        private double _JudgeReferenceStabilityDurationTimeLimit = 30;
        public double JudgeReferenceStabilityDurationTimeLimit
        {
            get { return _JudgeReferenceStabilityDurationTimeLimit; }
            set { SetPropertyValue(ref _JudgeReferenceStabilityDurationTimeLimit, value, () => JudgeReferenceStabilityDurationTimeLimit); }
        }

        /// <summary>
        /// Not set in the preset, so it is false both in DefaultStrategySettings and in new
        /// instances, as is IsCheckedVoiceBroadcast.
        /// </summary>
        private bool _IsCheckedTaskSync;
        public bool IsCheckedTaskSync  
        {
            get { return _IsCheckedTaskSync; }
            set { SetPropertyValue(ref _IsCheckedTaskSync, value, () => IsCheckedTaskSync); }
        }

        private ushort _CountdownSeconds;
        public ushort CountdownSeconds
        {
            get { return _CountdownSeconds; }
            set { SetPropertyValue(ref _CountdownSeconds, value, "CountdownSeconds"); }
        }

        private ushort _BroadcastInterval;
        public ushort BroadcastInterval
        {
            // A stored 0 reads back as 10: setting 0 stores 0 but the getter returns 10, while any
            // value from 1 to 65535 is returned unchanged. Serialization keeps the stored field,
            // so a saved 0 still reads as 10 after loading.
            get { if (_BroadcastInterval == 0)  return 10; else  return _BroadcastInterval; }
            set { SetPropertyValue(ref _BroadcastInterval, value, () => BroadcastInterval); }
        }

        private TemperatureCalStrategySaveDataMethod _SaveCollectedDataMethod; 
        public TemperatureCalStrategySaveDataMethod SaveCollectedDataMethod
        {
            get { return _SaveCollectedDataMethod; }
            set { SetPropertyValue(ref _SaveCollectedDataMethod, value, "SaveCollectedDataMethod"); }
        }

        private bool _IsCheckedVoiceBroadcast;
        public bool IsCheckedVoiceBroadcast
        {
            get { return _IsCheckedVoiceBroadcast; }
            set { SetPropertyValue(ref _IsCheckedVoiceBroadcast, value, () => IsCheckedVoiceBroadcast); }
        }

        private double _FinalTargetTemperature;
        public double FinalTargetTemperature
        {
            get { return _FinalTargetTemperature; }
            set { SetPropertyValue(ref _FinalTargetTemperature, value, "FinalTargetTemperature"); }
        }

        private TemperatureCalStrategyOperationAfterTestFinished _OperationAfterTestFinished;
        public TemperatureCalStrategyOperationAfterTestFinished OperationAfterTestFinished
        {
            get { return _OperationAfterTestFinished; }
            set { SetPropertyValue(ref _OperationAfterTestFinished, value, "OperationAfterTestFinished"); }
        }

        /// <summary>
        /// Excluded from serialization, so it is null after an instance is deserialized and stays
        /// null until the unit string is assigned again.
        /// </summary>
        [NonSerialized]
        private string _TemperatureUnitStr;
        /// <summary>
        /// 溫度的單位
        /// </summary>
        public string TemperatureUnitStr
        {
            get { return _TemperatureUnitStr; }
            set { SetPropertyValue(ref _TemperatureUnitStr, value, "TemperatureUnitStr"); }
        }
    }
    
}
