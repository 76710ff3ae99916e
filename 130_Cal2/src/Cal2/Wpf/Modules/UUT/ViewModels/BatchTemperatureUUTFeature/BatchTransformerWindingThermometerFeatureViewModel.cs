/*
 * Configures batch entry for transformer winding thermometers, which carry two accuracy
 * specifications. The main one is full span or custom, with 1.5 or 2.5 classes; the switch-error
 * one is deadband, fixed value or custom. CreatNewUUT defaults each specification separately. It
 * also gives new, non-latest entries tolerances, a Celsius input unit and a resolution.
 * IsValidAccuracy accepts an entry only when both specifications are valid.
 */
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    class BatchTransformerWindingThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {

        /// <summary>
        /// 绕组温度计构造函数。
        /// </summary>
        public BatchTransformerWindingThermometerFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            //准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Deadband);//准确度定义方式
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);//准确度定义方式
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Custom);//准确度定义方式


            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2.5);



            this.Add();
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <returns></returns>
        public override UUT CreatNewUUT()
        {
            UUT result = base.CreatNewUUT();
            if ((result.IsNew && result.IsLatestUUT == false) || result.SelectedTemperatureAccuracyType.IsUnknown())
            {
                result.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }

            // Checked independently of the main type, so an entry with a known main type but an
            // unknown switch-error type still gets FixedValue.
            if ((result.IsNew && result.IsLatestUUT == false) || result.SelectedTemperatureAccuracyType2.IsUnknown())
            {
                result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
            }

            if (result.IsNew && result.IsLatestUUT == false)
            {

                // Unlike the other types, no input range is set here; the switch-error values go
                // in the fields ending in 2.
                result.ToleranceFullSpan = 1.5;
                result.InputSignalUnit = TemperatureUnit.C.ToString();
                result.ToleranceFullSpan2 = 1;
                result.ToleranceReading2 = 2;
                result.UUTResolution = result.UUTResolution ?? ResolutionList.FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// 判断UUT指标是否有效
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool IsValidAccuracy(UUT uut, ref StringBuilder errorMsg)
        {
            // Either failure appends the same localized message, followed by "!" and a line break.
            if (uut.IsValidTemperatureAccuracy() && uut.IsValidTemperatureSwitchErrorAccuracy())
            {
                return true;
            }
            else
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
                errorMsg.AppendLine("!");
                return false;
            }
        }
    }
}
