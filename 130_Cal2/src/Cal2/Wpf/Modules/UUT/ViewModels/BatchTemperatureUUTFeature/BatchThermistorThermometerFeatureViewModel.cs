/*
 * Configures batch entry for thermistor thermometers. The constructor fills full-span classes from
 * 1.0 to 5.0 in steps of 0.5, the two NTC formula names, the accuracy methods and the wire types,
 * then calls Add. CreatNewUUT gives a new, non-latest entry a two-wire connection, a fixed
 * subtype, tolerances, a 0 to 100 range and significant-figure settings. Every created entry's
 * thermistor indicator is then exposed through TechnicalIndicator. ValidSingleUUTData adds checks
 * on the indicator parameters and significant figures to the base validation, and drops the base's
 * invalid-division message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    class BatchThermistorThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        public Cal2.MetrologyBase.TechnicalIndicator.ThermistorThermometerIndicator _TechnicalIndicator;
        public Cal2.MetrologyBase.TechnicalIndicator.ThermistorThermometerIndicator TechnicalIndicator
        {
            get { return _TechnicalIndicator; }
            set
            {
                SetPropertyValue(ref _TechnicalIndicator, value, () => TechnicalIndicator);
            }
        }
        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, "WireTypeList"); }
        }


        private System.Collections.ObjectModel.ObservableCollection<string> _NTCFormulaTypeList = new System.Collections.ObjectModel.ObservableCollection<string>();
        public System.Collections.ObjectModel.ObservableCollection<string> NTCFormulaTypeList
        {
            get { return _NTCFormulaTypeList; }
            set
            {
                SetPropertyValue(ref _NTCFormulaTypeList, value, () => NTCFormulaTypeList);
            }
        }


        /// <summary>
        /// Overrides UUTList with its own backing field, so any code reading the property, base
        /// members included, gets this collection.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<UUT> _UUTList;
        public override System.Collections.ObjectModel.ObservableCollection<UUT> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, "UUTList"); }
        }

        /// <summary>
        /// 热敏温度计构造函数。
        /// </summary>
        public BatchThermistorThermometerFeatureViewModel(UUTType uutType, DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            #region 不确定度列表
            SupportFullSpanAccuracyList.Add(1.0);
            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2.0);
            SupportFullSpanAccuracyList.Add(2.5);
            SupportFullSpanAccuracyList.Add(3.0);
            SupportFullSpanAccuracyList.Add(3.5);
            SupportFullSpanAccuracyList.Add(4.0);
            SupportFullSpanAccuracyList.Add(4.5);
            SupportFullSpanAccuracyList.Add(5.0);

            NTCFormulaTypeList.Add(MetrologyBase.TechnicalIndicator.ThermistorThermometerIndicator.ExponentialFormula);
            NTCFormulaTypeList.Add(MetrologyBase.TechnicalIndicator.ThermistorThermometerIndicator.SteinhartHartFormula);

            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);//准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);//准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);//准确度定义方式
            #endregion

            WireTypeList = DomainModel.Temperatures.RTDWireType.GetRTDWireTypes();

            this.Add();
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <returns></returns>
        public override UUT CreatNewUUT()
        {
            UUT result = base.CreatNewUUT();

            if (result.IsNew && result.IsLatestUUT == false)
            {
                // Unlike most other types here, an existing accuracy type is kept. FullSpan only
                // fills in an unknown one, and only on a new, non-latest entry.
                if (result.SelectedTemperatureAccuracyType.IsUnknown())
                    result.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;

                //默认两线
                result.RTDWireType = RTDWireType.Wire2;

                #region ThermistorThermometer的默认参数
                // Picks the subtype whose UUTTypeID is 20040010; if none matches, UUTSubType
                // becomes null.
                result.UUTSubType = result.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 20040010);
                result.ToleranceFullSpan = 0.1;
                result.ToleranceReading = 0.002;
                result.InputSignalLRV = 0;
                result.InputSignalURV = 100;
                result.Resolution2 = 3;
                result.Resolution = 2;


                #endregion

            }

            // Runs for every created entry, so TechnicalIndicator follows the most recently
            // created one.
            this.TechnicalIndicator = result.ThermistorThermometerTechnicalIndicator;
            return result;
        }

        protected override bool ValidSingleUUTData(UUT uut, ref string message)
        {
            //根据检定规程的相关条目进行验证。
            bool isValid = true;
            isValid = base.ValidSingleUUTData(uut, ref message);

            uut.ThermistorThermometerTechnicalIndicator = uut.ThermistorThermometerTechnicalIndicator;
            // Fails when the indicator itself, or any of Bp, Rtn or Tn, is missing.
            if (uut.ThermistorThermometerTechnicalIndicator == null || uut.ThermistorThermometerTechnicalIndicator.Bp == null || uut.ThermistorThermometerTechnicalIndicator.Rtn == null || uut.ThermistorThermometerTechnicalIndicator.Tn == null)
            {
                message += LanguageHelper.Instance.GetString("LANG_UUT_THERMISTOR_PARAMETERS_INCOMPLETE");
                isValid = false;
            }

            // Removes the base class's invalid-division line, so that message cannot fail a
            // thermistor entry.
            message = message.Replace(LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION") + "!\r\n", "");

            // When both significant-figure values are present and non-negative, the result is
            // recomputed from the message alone. For example, a base failure whose only text was
            // the removed division line becomes valid. Any remaining text makes the entry invalid,
            // including text already in message when the call began.
            if (uut.Resolution != null && uut.Resolution >= 0 && uut.Resolution2 != null && uut.Resolution2 >= 0)
            {
                if (message.Length > 0)
                    isValid = false;
                else
                    isValid = true;
            }
            else
            {
                // The sequence number fills ErrorHeader's argument 0, and the significant-figures
                // text fills {1}.
                message += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, LanguageHelper.Instance.GetString("LANG_UUT_SIGNIFICANTFIGURES"));
                isValid = false;
            }

            return isValid;
        }

    }
}
