/*
 * Holds the specification of a loop signal isolator or converter: an electric output range and
 * signal unit, plus accuracy and resolution. The output limits are also published through
 * IOutputRange. The constructor reads these values from a UUT, Initialization overwrites them with
 * fixed defaults and sets the gauge type, and ConvertToUUT writes them back onto the UUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selbera.Domain;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Diagnostics;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    [Serializable]
    public class LOOPSignalIsolatorConvertersGaugeInfo : ProcessGaugeInfo, IOutputRange
    {
        #region Output
        #region IndicatorGaugeType

        /// <summary>
        /// Initialization sets this to the same type object as UUTType and SubUUTType.
        /// </summary>
        private Cal2.Wpf.ModuleBase.UUTType _IndicatorGaugeType;
        public Cal2.Wpf.ModuleBase.UUTType IndicatorGaugeType
        {
            get
            {
                return _IndicatorGaugeType;
            }
            set
            {
                SetPropertyValue<Cal2.Wpf.ModuleBase.UUTType>(ref _IndicatorGaugeType, value, () => IndicatorGaugeType);
            }

        }
        #endregion IndicatorGaugeType
        #region OutputSeletedItem
        private ElectricSignalUnit _OutputSeletedItem;
        public ElectricSignalUnit OutputSeletedItem
        {
            get
            {
                return _OutputSeletedItem;
            }
            set
            {
                SetPropertyValue<ElectricSignalUnit>(ref _OutputSeletedItem, value, "OutputSeletedItem");
                // Copies the unit's Name into the OutputUnitStr backing field, the only route for
                // that text because its setter discards assignments. Property names are passed as
                // strings here, so renaming a property needs the matching string changed too.
                SetPropertyValue<string>(ref _OutputUnitStr, value.Name, "OutputUnitStr");
            }
        }
        #endregion OutputSeletedItem
        #region OutputList
        public List<ElectricSignalUnit> OutputList
        { get; set; }


        #endregion OutputList
        #region OutputUpValue

        private double _OutputUpValue;
        public double OutputUpValue
        {
            get
            {
                return _OutputUpValue;
            }
            set
            {
                SetPropertyValue<double>(ref _OutputUpValue, value, "OutputUpValue");
            }
        }
        #endregion OutputUpValue
        #region OutputDownValue

        private double _OutputDownValue;
        public double OutputDownValue
        {
            get
            {
                return _OutputDownValue;
            }
            set
            {
                SetPropertyValue<double>(ref _OutputDownValue, value, "OutputDownValue");
            }

        }
        #endregion OutputDownValue
        #region OutputUnitStr

        private string _OutputUnitStr = "";
        public string OutputUnitStr
        {
            get
            {
                return _OutputUnitStr;
            }
            set
            {
            }
        }
        #endregion OutputUnitStr
        #endregion Output

        #region IOutputRange 成员

        /// <summary>
        /// Both range members read the backing fields directly, so they always equal OutputUpValue
        /// and OutputDownValue.
        /// </summary>
        public double OutputRangeUp
        {
            get { return _OutputUpValue; }
        }

        public double OutputRangeDown
        {
            get { return _OutputDownValue; }
        }

        #endregion

        #region Constructors
        public LOOPSignalIsolatorConvertersGaugeInfo(UUT uut)
            : base(uut)
        {
            // 主量程
            if (uut != null && uut.OutputSignalURV.HasValue && uut.OutputSignalLRV.HasValue && uut.Pro_OutputEleSignalObject != null)
            {
                OutputSeletedItem = uut.Pro_OutputEleSignalObject;
                OutputDownValue = (double)uut.OutputSignalLRV.Value;
                OutputUpValue = (double)uut.OutputSignalURV.Value;
            }

            // 分辨力，精度
            if (uut != null && uut.UUTResolution.HasValue)
            {
                this.Resolution = (double)uut.UUTResolution.Value;
            }
            if (uut != null && uut.ToleranceSpan.HasValue)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            }
        }

        public LOOPSignalIsolatorConvertersGaugeInfo()
        {
        }
        #endregion Constructors

        public override void Initialization()
        {
            base.Initialization();
            // Assigned unconditionally, so values taken from a UUT are replaced when this runs
            // after the constructor. The output becomes 0 to 100 in the first unit of the list.
            FullScaleAccuracy = 0.05;
            Resolution = 0.001;
            OutputList = ElectricSignalUnit.GetLoopConvertorSignalType();
            OutputSeletedItem = OutputList.FirstOrDefault();
            OutputUpValue = 100.0;
            OutputDownValue = 0.0;
            // This single chained assignment gives IndicatorGaugeType, UUTType and SubUUTType the
            // same value.
            IndicatorGaugeType = this.UUTType = this.SubUUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR);
            
        }
        public override UUT ConvertToUUT()
        {
            // Only the output range, the unit, accuracy and resolution are written back. NaN and
            // null values are skipped, keeping the UUT's earlier fields.
            base.ConvertToUUT();
            //输出量
            if (!double.IsNaN(OutputUpValue))
            {
                UUT.OutputSignalURV = OutputUpValue;
            }
            if (!double.IsNaN(OutputDownValue))
            {
                UUT.OutputSignalLRV = OutputDownValue;
            }
            if (OutputSeletedItem != null)
            {
                UUT.Pro_OutputEleSignalObject = OutputSeletedItem;
            }
            // 精度
            if (!double.IsNaN(FullScaleAccuracy))
            {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }
            if (!double.IsNaN(Resolution))
            {
                UUT.Resolution = this.Resolution;
            }
            return this.UUT;
        }
    }
}
