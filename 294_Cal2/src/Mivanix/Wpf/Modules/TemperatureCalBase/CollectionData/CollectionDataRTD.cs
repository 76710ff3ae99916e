using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Util;

namespace Cal2.Wpf.Modules.TemperatureCalBase.CollectionData
{
    /// <summary>
    /// RTD采集数据
    /// </summary>
    public class CollectionDataRTD : CollectionDataBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testPanel"></param>
        public CollectionDataRTD(DeviceTestPanelBase testPanel)
            : base(testPanel)
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testPanel"></param>
        /// <param name="time"></param>
        public CollectionDataRTD(DeviceTestPanelBase testPanel, int time)
            : base(testPanel, time)
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="testPanel"></param>
        /// <param name="time"></param>
        /// <param name="ra"></param>
        /// <param name="rb"></param>
        public CollectionDataRTD(DeviceTestPanelBase testPanel, int time, PhysicalQuantity ra, PhysicalQuantity rb)
            : base(testPanel, time)
        {
            Ra = ra;
            Rb = rb;
        }



        #region Binding Properties
        /// <summary>
        /// Starts as the shared Empty quantity rather than null, so the string form begins empty
        /// through the setter path only once a value is assigned.
        /// </summary>
        private PhysicalQuantity _Ra = PhysicalQuantity.Empty;
        /// <summary>
        /// 温度计电阻值Ra
        /// </summary>
        public PhysicalQuantity Ra
        {
            get { return _Ra; }
            set
            {
                // The text form is refreshed only when the value actually changes, so editing
                // RaString alone leaves Ra stale until AssignmentData runs.
                if (SetPropertyValue(ref _Ra, value, "Ra", true))
                {
                    // Rounded to DecimalDigits; a null value gives an empty string.
                    RaString = value != null ? DecimalDigitsRound.Round(value.Value,DecimalDigits) : string.Empty;
                }
            }
        }

        private string _RaString;
        public string RaString
        {
            get { return _RaString; }
            set { SetPropertyValue(ref _RaString, value, () => RaString); }
        }

        private PhysicalQuantity _Rb = PhysicalQuantity.Empty;
        /// <summary>
        /// 三线制导线电阻值Rb
        /// </summary>
        public PhysicalQuantity Rb
        {
            get { return _Rb; }
            set
            {
                if (SetPropertyValue(ref _Rb, value, "Rb", true))
                {
                    RbString = value != null ? DecimalDigitsRound.Round(value.Value,DecimalDigits) : string.Empty;
                }
            }
        }


        private string _RbString;
        public string RbString
        {
            get { return _RbString; }
            set { SetPropertyValue(ref _RbString, value, () => RbString); }
        }

        #endregion

        /// <summary>
        /// Copies the edited text back into the quantities. Text that fails to parse, including
        /// empty text, stores NaN instead of keeping the old number.
        /// </summary>
        public override void AssignmentData()
        {
            base.AssignmentData();
            double value = double.NaN;
            // Mutates the existing quantity in place; Clear gives Ra and Rb separate instances.
            if (Ra != null) Ra.Value = double.TryParse(RaString, out value) ? value : double.NaN;
            if (Rb != null) Rb.Value = double.TryParse(RbString, out value) ? value : double.NaN;
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            // Resets both to Empty. The setters force the change, so their text forms are
            // refreshed even when the values were already Empty.
            Ra = PhysicalQuantity.Empty;
            Rb = PhysicalQuantity.Empty;
        }
    }
}
