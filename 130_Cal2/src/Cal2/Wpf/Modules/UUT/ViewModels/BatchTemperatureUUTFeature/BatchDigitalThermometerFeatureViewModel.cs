/*
 * Configures batch entry for one kind of temperature UUT. The constructor fills the lists the view
 * binds to (full-span accuracy values, resolutions, accuracy types and output unit names) and only
 * then calls Add. CreatNewUUT takes the UUT built by the base class, sets FullSpan when the record
 * is new or its type is unknown, and seeds default ranges for new records. ValidSingleUUTData
 * keeps the base validation result and adds checks for UUTs whose output is enabled, appending one
 * localized error line per failing UUT to the shared message.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    internal class BatchDigitalThermometerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// 温度传感器只支持Volt,20140413
        /// </summary>
        private List<string> _OutputSignalUnitList;

        /// <summary>
        /// Bound list of output unit names, filled in the constructor with the names of
        /// ElectricSignalUnit.Volts and mA.
        /// </summary>
        public List<string> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }

        public BatchDigitalThermometerFeatureViewModel(Wpf.ModuleBase.UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            SupportFullSpanAccuracyList.Add(1);
            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2);
            SupportFullSpanAccuracyList.Add(2.5);
            SupportFullSpanAccuracyList.Add(4);
            // Resolutions fall in tenfold steps from 1 to 0.00001; the first entry, 1, is the
            // default CreatNewUUT uses when UUTResolution is null.
            ResolutionList = new List<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            OutputSignalUnitList = new List<string> { ElectricSignalUnit.Volts.Name, ElectricSignalUnit.mA.Name };
            // Called after every list above is set, so anything Add builds already sees them
            // filled.
            Add();
        }

        public override DomainModel.UUT CreatNewUUT()
        {
            var uut = base.CreatNewUUT();
            // New records not marked latest, and any record whose accuracy type is unknown, get
            // FullSpan; an existing record with a known type keeps its type.
            if ((uut.IsNew && !uut.IsLatestUUT) || uut.SelectedTemperatureAccuracyType.IsUnknown()) //1.0.9.0编辑状态,确定类型
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }

            #region 默认新建时,为UUT赋初始值
            // Only new records not marked latest get these defaults: input 0 to 100, output 4 to
            // 20, tolerance 1 on both channels, and output enabled.
            if (uut.IsNew && !uut.IsLatestUUT)
            {
                uut.InputSignalLRV = 0;
                uut.InputSignalURV = 100;
                uut.OutputSignalLRV = 4;
                uut.OutputSignalURV = 20;
                //满量程精度
                uut.ToleranceFullSpan = 1;
                //输出单位
                uut.OutputSignalUnit = "V";
                //第二路满量程精度
                uut.ToleranceFullSpan2 = 1;
                uut.IsDigitalThermometerOutputEnable = true;
                // An existing UUTResolution is kept; a null one becomes the first ResolutionList
                // entry, 1.
                uut.UUTResolution = uut.UUTResolution ?? ResolutionList.FirstOrDefault();
                uut.UUTResolution2 = 0.0001;
            }
            #endregion

            return uut;
        }

        /// <summary>
        /// 验证UUT数据合法性
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected override bool ValidSingleUUTData(DomainModel.UUT uut, ref string message)
        {
            var validSingleUUTData = true;
            // The base result is kept here, and the checks below run only for UUTs with output
            // enabled; they can turn the result false but never turn a base failure into true.
            validSingleUUTData = base.ValidSingleUUTData(uut, ref message);
            if (uut.IsDigitalThermometerOutputEnable)
            {
                // A missing or non-positive second resolution returns at once, so the later checks
                // add no further message for this UUT.
                if (!uut.Resolution2.HasValue || uut.Resolution2.Value <= 0)
                {
                    // ErrorHeader and "{1}\r\n" form one format string in which SequenceNumber
                    // fills {0} and the localized text fills {1}, so each error ends with a line
                    // break.
                    message += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, string.Format(LanguageHelper.Instance.GetString("LANG_UUT_INVALIDDIVISION"), "!"));
                    return false;
                }
                if (!uut.OutputSignalLRV.HasValue || !uut.OutputSignalURV.HasValue)
                {
                    message += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, string.Format(LanguageHelper.Instance.GetString("LANG_COMMON_MEASUREMENTRANGECANNOTBEEMPTY"), "!"));
                    return false;
                }
                // The second tolerance must be present, a number and within 0 to 100 inclusive; 0
                // and 100 pass, while -1 or 100.5 fails.
                if (!uut.ToleranceSpan2.HasValue || double.IsNaN(uut.ToleranceSpan2.Value) || uut.ToleranceSpan2.Value > 100 || uut.ToleranceSpan2.Value < 0)
                {
                    message += string.Format(ErrorHeader + "{1}\r\n", uut.SequenceNumber, string.Format(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"), "!"));
                    return false;
                }
            }
            // Reached when the output checks pass or do not run, so this is the base result.
            return validSingleUUTData;
        }
    }
}
