/*
 * Holds one scanner channel's live reading for display: its number, group, latest value, a rounded
 * text form of that value, tolerance data and unit settings. Each setter stores through
 * SetPropertyValue. Setting ChannelValue also recomputes ChannelValueString from the current
 * DUTDecimalDigits, so the number and its text change together.
 */
namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;

    public class PressureScannerChannelLiveData : SimpleViewModel
    {
        private string _GroupID = null;
        private string _GroupName = null;
        private int _ChannelNumber = 0;
        private double _ChannelValue = 0d;
        private string _ChannelValueString = null;
        private double _Tolerance = 0;
        /// <summary>
        /// Three-state and starts null; nothing in this class compares ChannelValue with Tolerance,
        /// so only callers change it.
        /// </summary>
        private bool? _IsOverTolerance = null;
        private bool _IsCal = true;
        private string _DUTUnit = null;
        private int _DUTDecimalDigits = 0;

        /// <summary>
        /// DUTDecimalDigits is set here, before any ChannelValue, because the value setter formats
        /// with whatever digit count is current at that moment.
        /// </summary>
        public PressureScannerChannelLiveData(int channelNumber, string dutUnit, int dutDecimalDigits)
        {
            this.ChannelNumber = channelNumber;
            this.DUTUnit = dutUnit;
            this.DUTDecimalDigits = dutDecimalDigits;
        }

        public string GroupID
        {
            get
            {
                return _GroupID;
            }
            set
            {
                this.SetPropertyValue(ref _GroupID, value, () => this.GroupID);
            }
        }

        public string GroupName
        {
            get
            {
                return _GroupName;
            }
            set
            {
                this.SetPropertyValue(ref _GroupName, value, () => this.GroupName);
            }
        }

        public int ChannelNumber
        {
            get
            {
                return _ChannelNumber;
            }
            set
            {
                this.SetPropertyValue(ref _ChannelNumber, value, () => this.ChannelNumber);
            }
        }

        /// <summary>
        /// Derived on every read with no backing field, e.g. ChannelNumber 7 gives "CH7".
        /// </summary>
        public string ChannelName
        {
            get
            {
                return "CH" + ChannelNumber.ToString();
            }
        }

        public double ChannelValue
        {
            get
            {
                return _ChannelValue;
            }
            set
            {
                this.SetPropertyValue(ref _ChannelValue, value, () => this.ChannelValue);

                // NaN is not passed to the rounding helper and shows as blank text.
                if (double.IsNaN(value))
                {
                    this.ChannelValueString = string.Empty;
                }
                else
                {
                    // Recomputed on every ChannelValue set; a later change to DUTDecimalDigits
                    // does not refresh this text until ChannelValue is set again.
                    this.ChannelValueString = DecimalDigitsRound.Round(value, this.DUTDecimalDigits);
                }
            }
        }

        /// <summary>
        /// Public setter, so callers can overwrite the text on its own; the next ChannelValue set
        /// replaces it.
        /// </summary>
        public string ChannelValueString
        {
            get
            {
                return _ChannelValueString;
            }
            set
            {
                this.SetPropertyValue(ref _ChannelValueString, value, () => this.ChannelValueString);
            }
        }

        public double Tolerance
        {
            get
            {
                return _Tolerance;
            }
            set
            {
                this.SetPropertyValue(ref _Tolerance, value, () => this.Tolerance);
            }
        }

        public bool? IsOverTolerance
        {
            get
            {
                return _IsOverTolerance;
            }
            set
            {
                this.SetPropertyValue(ref _IsOverTolerance, value, () => this.IsOverTolerance);
            }
        }

        public string DUTUnit
        {
            get
            {
                return _DUTUnit;
            }
            set
            {
                this.SetPropertyValue(ref _DUTUnit, value, () => this.DUTUnit);
            }
        }

        public int DUTDecimalDigits
        {
            get
            {
                return _DUTDecimalDigits;
            }
            set
            {
                this.SetPropertyValue(ref _DUTDecimalDigits, value, () => this.DUTDecimalDigits);
            }
        }

        public bool IsCal
        {
            get
            {
                return this._IsCal;
            }
            set
            {
                this.SetPropertyValue(ref this._IsCal, value, () => this.IsCal);
            }
        }
    }
}
