/*
 * Holds the summary results of one pressure-scanner set point: the highest and lowest
 * unit-under-test readings, the spread between channels with its pass flag, and an uncertainty
 * object with its model ID. Each numeric setter first writes a paired display string and then
 * stores the number through SetPropertyValue. The display string is "/" for NaN and otherwise is
 * formatted with the test data's UUT decimal digits. SetPropertyValue comes from the base class
 * and receives the property's name through a lambda. One assignment to a number therefore updates
 * both the number and its text.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.Composition;

using Cal2.Util;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Uncertainty;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PressureScannerSetPointFinalResult : SetPointDataBase
    {
        #region 字段


        private double _MaxUUTValue;
        /// <summary>
        /// The display strings start as "/", the same text the setters write for NaN, so a result
        /// that was never assigned reads the same as one assigned NaN.
        /// </summary>
        private string _MaxUUTValueString = "/";

        private double _MinUUTValue;
        private string _MinUUTValueString = "/";

        private double _UniformityOfDifferentChannels;
        private string _UniformityOfDifferentChannelsString = "/";

        /// <summary>
        /// Starts true, so the uniformity check counts as passed until something sets it false.
        /// </summary>
        private bool _IsUniformityOfDifferentChannelsPass = true;


        /// <summary>
        /// The uncertainty result and its model ID are plain stored values, with no display string
        /// and no formatting.
        /// </summary>
        private SetPointUncertainty _Uncertainty;
        private string _UncertaintyModelID;

        #endregion 字段

        #region 属性

        public double MaxUUTValue
        {
            get
            {
                return _MaxUUTValue;
            }
            // Any value other than NaN is formatted by DecimalDigitsRound.GetBindingValue with the
            // UUT digits and the input signal unit of the channel group. That requires TestData to
            // be a JJF329_2022_Inner_TestData, because the result of the cast is dereferenced.
            set
            {
                if (double.IsNaN(value))
                {
                    MaxUUTValueString = "/";
                }
                else
                {
                    var testData = TestData as JJF329_2022_Inner_TestData;
                    MaxUUTValueString = DecimalDigitsRound.GetBindingValue(value, this.TestData.UUTDecimalDigits, testData.ChannelGroupInfo.InputSignalUnitObject.ToString());
                }

                // The string is set before the number, so both are current by the time this setter
                // returns.
                this.SetPropertyValue(ref _MaxUUTValue, value, () => MaxUUTValue);
            }
        }

        public string MaxUUTValueString
        {
            get
            {
                return _MaxUUTValueString;
            }
            set
            {
                SetPropertyValue(ref _MaxUUTValueString, value, () => MaxUUTValueString);
            }
        }

        public double MinUUTValue
        {
            get
            {
                return _MinUUTValue;
            }
            // Mirrors MaxUUTValue: NaN gives "/", and any other value is formatted with the UUT
            // digits and the channel group's input signal unit, which again requires the inner
            // test data type.
            set
            {
                if (double.IsNaN(value))
                {
                    MinUUTValueString = "/";
                }
                else
                {
                    var testData = TestData as JJF329_2022_Inner_TestData;
                    MinUUTValueString = DecimalDigitsRound.GetBindingValue(value, this.TestData.UUTDecimalDigits, testData.ChannelGroupInfo.InputSignalUnitObject.ToString());
                }
                this.SetPropertyValue(ref _MinUUTValue, value, () => MinUUTValue);
            }
        }

        public string MinUUTValueString
        {
            get
            {
                return _MinUUTValueString;
            }
            set
            {
                SetPropertyValue(ref _MinUUTValueString, value, () => MinUUTValueString);
            }
        }

        public double UniformityOfDifferentChannels
        {
            get
            {
                return _UniformityOfDifferentChannels;
            }
            // Unlike the max and min setters, the spread is rounded with DecimalDigitsRound.Round
            // to the UUT digits without a unit string, so it does not depend on the inner test
            // data type.
            set
            {
                if (double.IsNaN(value))
                {
                    UniformityOfDifferentChannelsString = "/";
                }
                else
                {
                    UniformityOfDifferentChannelsString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                }

                this.SetPropertyValue(ref _UniformityOfDifferentChannels, value, () => UniformityOfDifferentChannels);
            }
        }

        public string UniformityOfDifferentChannelsString
        {
            get
            {
                return _UniformityOfDifferentChannelsString;
            }
            set
            {
                SetPropertyValue(ref _UniformityOfDifferentChannelsString, value, () => UniformityOfDifferentChannelsString);
            }
        }
        public bool IsUniformityOfDifferentChannelsPass
        {
            get
            {
                return _IsUniformityOfDifferentChannelsPass;
            }
            // Nothing in this class recomputes this flag from the uniformity value; it changes
            // only when it is assigned.
            set
            {
                SetPropertyValue(ref _IsUniformityOfDifferentChannelsPass, value, () => IsUniformityOfDifferentChannelsPass);
            }
        }

        public SetPointUncertainty Uncertainty
        {
            get
            {
                return _Uncertainty;
            }
            set
            {
                SetPropertyValue(ref _Uncertainty, value, () => Uncertainty);
            }
        }

        public string UncertaintyModelID
        {
            get
            {
                return _UncertaintyModelID;
            }
            set
            {
                SetPropertyValue(ref _UncertaintyModelID, value, () => UncertaintyModelID);
            }
        }
        #endregion 属性
    }
}
