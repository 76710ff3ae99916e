/*
 * Holds one reading of a switch's rising and falling trip values for a temperature test panel.
 * Each value is kept both as a PhysicalQuantity and as text rounded for display. Setting a
 * quantity refreshes its text. AssignmentData goes the other way, parsing the possibly edited text
 * back into the quantities. Clear resets both to PhysicalQuantity.Empty after the base class has
 * cleared its own data.
 */
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Util;
namespace Cal2.Wpf.Modules.TemperatureCalBase.CollectionData
{
    /// <summary>
    /// 开关数据
    /// </summary>
    public class CollectionDataSwitch : CollectionDataBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testPanel"></param>
        public CollectionDataSwitch(DeviceTestPanelBase testPanel)
            : base(testPanel)
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testPanel"></param>
        /// <param name="time"></param>
        public CollectionDataSwitch(DeviceTestPanelBase testPanel, int time)
            : base(testPanel, time)
        {

        }
        #region Binding Properties

        /// <summary>
        /// Starts as PhysicalQuantity.Empty, so the text form stays null until the first assignment
        /// that SetPropertyValue reports as a change.
        /// </summary>
        private PhysicalQuantity _AscSwitchValue = PhysicalQuantity.Empty;
        /// <summary>
        /// 上升开关值
        /// </summary>
        public PhysicalQuantity AscSwitchValue
        {
            get { return _AscSwitchValue; }
            set
            {
                // The text is refreshed only when SetPropertyValue reports a change. A null
                // quantity gives an empty string instead of a number rounded to DecimalDigits_T
                // digits.
                if (SetPropertyValue(ref _AscSwitchValue, value, () => AscSwitchValue))
                {
                    AscSwitchValueString = value != null ? DecimalDigitsRound.Round(value.Value,DecimalDigits_T) : string.Empty;
                }
            }
        }

        private string _AscSwitchValueString;
        public string AscSwitchValueString
        {
            get { return _AscSwitchValueString; }
            set { SetPropertyValue(ref _AscSwitchValueString, value, () => AscSwitchValueString); }
        }

        private PhysicalQuantity _DescSwitchValue = PhysicalQuantity.Empty;
        /// <summary>
        /// 下降开关值
        /// </summary>
        public PhysicalQuantity DescSwitchValue
        {
            get { return _DescSwitchValue; }
            set
            {
                if (SetPropertyValue(ref _DescSwitchValue, value, () => DescSwitchValue))
                {
                    DescSwitchValueString = value != null ? DecimalDigitsRound.Round(value.Value,DecimalDigits_T) : string.Empty;
                }
            }
        }

        private string _DescSwitchValueString;
        public string DescSwitchValueString
        {
            get { return _DescSwitchValueString; }
            set { SetPropertyValue(ref _DescSwitchValueString, value, () => DescSwitchValueString); }
        }

        #endregion

        /// <summary>
        /// Text that double.TryParse rejects under the current culture, including an empty string,
        /// stores NaN: for example "12.5" stores 12.5 and "abc" stores NaN. A null quantity is
        /// skipped.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            double value = double.NaN;
            // Writes into the existing quantity object; Clear gives each value its own instance.
            if (AscSwitchValue != null) AscSwitchValue.Value = double.TryParse(AscSwitchValueString, out value) ? value : double.NaN;
            if (DescSwitchValue != null) DescSwitchValue.Value = double.TryParse(DescSwitchValueString, out value) ? value : double.NaN;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            AscSwitchValue = PhysicalQuantity.Empty;
            DescSwitchValue = PhysicalQuantity.Empty;
        }
    }
}
