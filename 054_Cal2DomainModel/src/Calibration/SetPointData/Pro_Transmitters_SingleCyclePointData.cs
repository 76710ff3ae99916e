/*
 * Stores one measurement cycle of a transmitter setpoint: ascending and descending UUT output
 * values, display values, and the collected entries behind them. Setting a value immediately
 * updates its rounded string and, once both directions are known, the reading error and
 * hysteresis. Which pair drives those depends on the test data's display-check flag: display
 * values when it is on, UUT output values when it is off. The constructors call InitUUTData to
 * size the collected-data lists from the profile. ValidData decides whether enough data exists,
 * and CalulateDisplayISO derives display values from the output values through the gauge info.
 */
using System;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable()]
    public class Pro_Transmitters_SingleCyclePointData : Pro_SingleCyclePointData_Base
    {
        /// <summary>
        /// TestData is set before InitUUTData, which reads the profile and the digit settings from
        /// it.
        /// </summary>
        public Pro_Transmitters_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            this.TestData = testData;
            InitUUTData();
        }

        /// <summary>
        /// Same initialisation as the other constructor, for use without a calibration point.
        /// </summary>
        public Pro_Transmitters_SingleCyclePointData(TestDataBase testData)
            : base(testData)
        {
            this.TestData = testData;
            InitUUTData();
        }

        /// <summary>
        /// 是否检测显示值
        /// </summary>
        public bool IsCheckDisplayValue
        {
            get
            {
                // False whenever the test data is not a Pro_Transmitter_TestData, including when
                // it is null.
                if (this.TestData is Pro_Transmitter_TestData)
                {
                    return (this.TestData as Pro_Transmitter_TestData).IsCheckDisplayValue;
                }
                return false;
            }
        }

        /// <summary>
        /// 上升仪表示值
        /// </summary>
        private double _AscUUTDisplayValue = double.NaN;
        public double AscUUTDisplayValue
        {
            get
            {
                return _AscUUTDisplayValue;
            }
            set
            {
                // The field is stored first so the error and hysteresis calculations below read
                // the new value.
                SetPropertyValue(ref _AscUUTDisplayValue, value, "AscUUTDisplayValue");

                // With display checking on, the ascending error is the absolute difference from
                // AscRefEMFValue, written straight into the inherited backing field. Hysteresis is
                // recomputed only when both directions are present: for example, 100.3 up and
                // 100.1 down give 0.2. Until then the previous hysteresis remains. The string is
                // empty for NaN and otherwise rounded to TemperatureDigit.
                if (IsCheckDisplayValue)
                {
                    //计算上升仪表示值误差
                    if (!double.IsNaN(AscUUTDisplayValue) && !double.IsNaN(AscRefEMFValue))
                    {
                        SetPropertyValue(ref _AscReadingError, Math.Abs(AscUUTDisplayValue - AscRefEMFValue), "AscReadingError");
                    }

                    //计算示值回差
                    if (!double.IsNaN(AscUUTDisplayValue) && !double.IsNaN(DescUUTDisplayValue))
                    {
                        HysteresisError = Math.Abs(AscUUTDisplayValue - DescUUTDisplayValue);
                    }
                }

                //显示值字符串
                if (double.IsNaN(value))
                    AscUUTDisplayValueStr = "";
                else
                    AscUUTDisplayValueStr = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);

            }
        }

        private string _AscUUTDisplayValueStr = String.Empty;
        public string AscUUTDisplayValueStr
        {
            get
            {
                return _AscUUTDisplayValueStr;
            }
            set
            {
                SetPropertyValue(ref _AscUUTDisplayValueStr, value, "AscUUTDisplayValueStr");
            }
        }

        /// <summary>
        /// 下降仪表示值
        /// </summary>
        private double _DescUUTDisplayValue = double.NaN;
        public double DescUUTDisplayValue
        {
            get
            {
                return _DescUUTDisplayValue;
            }
            set
            {
                // Mirrors the ascending setter using DescRefEMFValue. Because either direction's
                // setter recomputes hysteresis, the order of assignment does not matter once both
                // values are set.
                SetPropertyValue(ref _DescUUTDisplayValue, value, "DescUUTDisplayValue");
                
                if (IsCheckDisplayValue)
                {
                    //计算下降仪表示值误差
                    if (!double.IsNaN(DescUUTDisplayValue) && !double.IsNaN(DescRefEMFValue))
                    {
                        SetPropertyValue(ref _DescReadingError, Math.Abs(DescUUTDisplayValue - DescRefEMFValue), "DescReadingError");
                    }

                    //计算示值回差
                    if (!double.IsNaN(AscUUTDisplayValue) && !double.IsNaN(DescUUTDisplayValue))
                    {
                        HysteresisError = Math.Abs(AscUUTDisplayValue - DescUUTDisplayValue);
                    }
                }

                //显示值字符串
                if (double.IsNaN(value))
                    DescUUTDisplayValueStr = "";
                else
                    DescUUTDisplayValueStr = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _DescUUTDisplayValueStr = String.Empty;
        public string DescUUTDisplayValueStr
        {
            get
            {
                return _DescUUTDisplayValueStr;
            }
            set
            {
                SetPropertyValue(ref _DescUUTDisplayValueStr, value, "DescUUTDisplayValueStr");
            }
        }
        /// <summary>
        /// 显示值的上升采集数据
        /// </summary>
        private ObservableCollection<ProcessSetPointDataValue> _AscUUTDisplayCollectedDatas;
        /// <summary>
        /// Created by InitUUTData only when the profile asks for display checking; otherwise it
        /// stays null.
        /// </summary>
        public ObservableCollection<ProcessSetPointDataValue> AscUUTDisplayCollectedDatas
        {
            get
            {
                return _AscUUTDisplayCollectedDatas;
            }
            set
            {
                SetPropertyValue(ref _AscUUTDisplayCollectedDatas, value, () => AscUUTDisplayCollectedDatas);
            }

        }

        /// <summary>
        /// 显示值的下降采集数据
        /// </summary>
        private ObservableCollection<ProcessSetPointDataValue> _DescUUTDisplayCollectedDatas;
        public ObservableCollection<ProcessSetPointDataValue> DescUUTDisplayCollectedDatas
        {
            get
            {
                return _DescUUTDisplayCollectedDatas;
            }
            set
            {
                SetPropertyValue(ref _DescUUTDisplayCollectedDatas, value, () => DescUUTDisplayCollectedDatas);
            }

        }

        public double _AscUUTDisplayError = double.NaN;
        public double AscUUTDisplayError
        {
            get
            {
                return _AscUUTDisplayError;
            }
            set
            {
                SetPropertyValue(ref _AscUUTDisplayError, value, "AscUUTDisplayError");

                if (double.IsNaN(value))
                    AscReadingErrorStr = string.Empty;
                else
                    AscReadingErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _AscUUTDisplayErrorStr = String.Empty;
        public string AscUUTDisplayErrorStr
        {
            get
            {
                return _AscUUTDisplayErrorStr;
            }
            set
            {
                SetPropertyValue(ref _AscUUTDisplayErrorStr, value, "AscUUTDisplayErrorStr");
            }
        }

        public double _DescUUTDisplayError = double.NaN;
        public double DescUUTDisplayError
        {
            get
            {
                return _DescUUTDisplayError;
            }
            set
            {
                SetPropertyValue(ref _DescUUTDisplayError, value, "DescUUTDisplayError");

                if (double.IsNaN(value))
                    DescReadingErrorStr = string.Empty;
                else
                    DescReadingErrorStr = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _DescUUTDisplayErrorStr = String.Empty;
        public string DescUUTDisplayErrorStr
        {
            get
            {
                return _DescUUTDisplayErrorStr;
            }
            set
            {
                SetPropertyValue(ref _DescUUTDisplayErrorStr, value, "DescUUTDisplayErrorStr");
            }
        }

        private double _DescUUTValue = double.NaN;

        /// <summary>
        /// The string is rounded to UUTDecimalDigits. Without display checking, this output value
        /// rather than the display value drives DescReadingError and hysteresis; for example,
        /// ascending 12.04 and descending 12.01 give hysteresis of about 0.03.
        /// </summary>
        public override double DescUUTValue
        {
            get
            {
                return _DescUUTValue;
            }
            set
            {
                SetPropertyValue(ref _DescUUTValue, value, "DescUUTValue");

                if (double.IsNaN(value))
                    DescUUTValueStr = "";
                else
                    DescUUTValueStr = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);

                if (!IsCheckDisplayValue)
                {
                    //计算下降仿真值误差=正读数误差
                    if (!double.IsNaN(DescRefEMFValue) && !double.IsNaN(_DescUUTValue))
                    {
                        SetPropertyValue(ref _DescReadingError, Math.Abs(_DescUUTValue - DescRefEMFValue), "DescReadingError");
                    }
                    //计算回程误差
                    if (!double.IsNaN(AscUUTValue) && !double.IsNaN(DescUUTValue))
                    {
                        HysteresisError = Math.Abs(AscUUTValue - DescUUTValue);
                    }
                }
            }
        }

        public override bool ValidData()
        {
            // Fails unless TestData is a Pro_Transmitter_TestData with a non-empty
            // SourceProcessData list.
            Pro_Transmitter_TestData testData = this.TestData as Pro_Transmitter_TestData;
            if (testData == null || testData.SourceProcessData == null || testData.SourceProcessData.Count == 0)
            {
                return false;
            }

            // In JJF2025 mode the check does not look at this cycle. It walks every setpoint in
            // SourceProcessData and requires each one's first cycle to have ascending collected
            // entries that all have a non-empty BindingString, plus display entries when display
            // checking is on. Descending entries and later cycles are not checked.
            if (testData.IsJJF2025)
            {
                foreach (var stu in testData.SourceProcessData)
                {
                    Pro_Transmitters_SetPointData setpoint = stu as Pro_Transmitters_SetPointData;
                    if (setpoint != null)
                    {
                        Pro_Transmitters_SingleCyclePointData point = setpoint.DataCycle1 as Pro_Transmitters_SingleCyclePointData;
                        if (point != null)
                        {
                            if (point.AscUUTCollectedDatas == null || point.AscUUTCollectedDatas.Any(t => string.IsNullOrEmpty(t.BindingString)))
                                return false;

                            if (IsCheckDisplayValue)
                            {
                                if (point.AscUUTDisplayCollectedDatas == null || point.AscUUTDisplayCollectedDatas.Any(t => string.IsNullOrEmpty(t.BindingString)))
                                    return false;
                            }
                        }
                    }
                }
                return true;
            }
            else
            {
                // Otherwise both output values must be present; the display pair is required only
                // when display checking and JJG mode are both on.
                if (double.IsNaN(AscUUTValue) || double.IsNaN(DescUUTValue))
                {
                    return false;
                }

                if (IsCheckDisplayValue && testData.IsJJGMode)
                {
                    if (double.IsNaN(AscUUTDisplayValue) || double.IsNaN(DescUUTDisplayValue))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 计算仪表示值ISO
        /// </summary>
        public void CalulateDisplayISO()
        {
            // Converts each output value to a temperature with OutputSignalToTemperature.
            // Assigning through the setters also refreshes the display strings and, with display
            // checking on, the errors and hysteresis. Nothing happens unless the test data and UUT
            // info have the expected types.
            Pro_Transmitter_TestData testData = this.TestData as Pro_Transmitter_TestData;
            if (testData != null)
            {
                Pro_TemperatureTransmitterGaugeInfo uuutInfo = testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                if (uuutInfo != null)
                {
                    this.AscUUTDisplayValue = uuutInfo.OutputSignalToTemperature(AscUUTValue);
                    this.DescUUTDisplayValue = uuutInfo.OutputSignalToTemperature(DescUUTValue);
                }
            }
        }

        #region"采集数据相关属性"

        private ObservableCollection<ProcessSetPointDataValue> _AscUUTCollectedDatas;
        /// <summary>
        /// 上升采集数据
        /// </summary>
        public ObservableCollection<ProcessSetPointDataValue> AscUUTCollectedDatas
        {
            get
            {
                return _AscUUTCollectedDatas;
            }
            set
            {
                SetPropertyValue(ref _AscUUTCollectedDatas, value, () => AscUUTCollectedDatas);
            }

        }

        private ObservableCollection<ProcessSetPointDataValue> _DescUUTCollectedDatas;
        /// <summary>
        /// 下降采集数据
        /// </summary>
        public ObservableCollection<ProcessSetPointDataValue> DescUUTCollectedDatas
        {
            get
            {
                return _DescUUTCollectedDatas;
            }
            set
            {
                SetPropertyValue(ref _DescUUTCollectedDatas, value, () => DescUUTCollectedDatas);
            }

        }

        #endregion

        private void InitUUTData()
        {
            // Without a transmitter profile, or with null TestData, all collected-data lists stay
            // null.
            Pro_TransmittersCalibrationProfile profile = this.TestData?.Profile as Pro_TransmittersCalibrationProfile;
            if (profile != null)
            {
                AscUUTCollectedDatas = new ObservableCollection<ProcessSetPointDataValue>();
                DescUUTCollectedDatas = new ObservableCollection<ProcessSetPointDataValue>();
                // The display lists follow the profile's IsCheckDisplayValue, whereas the
                // IsCheckDisplayValue property reads the test data's flag.
                if (profile.IsCheckDisplayValue)
                {
                    AscUUTDisplayCollectedDatas = new ObservableCollection<ProcessSetPointDataValue>();
                    DescUUTDisplayCollectedDatas = new ObservableCollection<ProcessSetPointDataValue>();
                }

                // Adds one blank entry per collection in each direction; for example,
                // CollectionTimes 3 gives three ascending and three descending entries, plus three
                // of each for display. Output entries use UUTDecimalDigits and display entries use
                // the profile's TemperatureDigit. A count of zero or less leaves the lists empty.
                for (int i = 0; i < profile.CollectionTimes; i++)
                {
                    AscUUTCollectedDatas.Add(new ProcessSetPointDataValue { DecimalDigits = TestData.UUTDecimalDigits });
                    DescUUTCollectedDatas.Add(new ProcessSetPointDataValue { DecimalDigits = TestData.UUTDecimalDigits });

                    if (profile.IsCheckDisplayValue)
                    {
                        AscUUTDisplayCollectedDatas.Add(new ProcessSetPointDataValue { DecimalDigits = profile.TemperatureDigit });
                        DescUUTDisplayCollectedDatas.Add(new ProcessSetPointDataValue { DecimalDigits = profile.TemperatureDigit });
                    }
                }
            }
        }
    }
}
