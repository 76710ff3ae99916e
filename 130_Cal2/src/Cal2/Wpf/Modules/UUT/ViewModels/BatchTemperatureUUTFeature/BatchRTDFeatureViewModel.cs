/*
 * Configures batch entry for RTD thermometers. The constructor offers ACalLevel, custom and
 * fixed-value accuracy, wire and component type lists, and a command that opens a dialog to edit
 * an entry's RTD technical indicator. New entries default to ACalLevel with a matching delta TCR
 * tolerance, and AccuracyChanged recomputes that tolerance. When GraduationTypeChanged runs with
 * its flag raised, it clears a stale indicator on new entries; on every run it updates whether
 * custom coefficients are allowed. Validation adds component and wire type checks to the base
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq.Expressions;
using Cal2.Core;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    class BatchRTDFeatureViewModel : BatchSensorTemperatureFeatureViewModel
    {
        #region WireType
        private List<RTDWireType> _WireTypeList;

        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, "WireTypeList"); }
        }

        private List<RTDComponentType> _ComponentTypeList;
        public List<RTDComponentType> ComponentTypeList
        {
            get { return _ComponentTypeList; }
            set { SetPropertyValue(ref _ComponentTypeList, value, "ComponentTypeList"); }
        }

        public IDelegateCommand EditRTDTechnicalIndicatorCommand { get; private set; }

        #endregion
        /// <summary>
        /// RTD构造函数
        /// </summary>
        public BatchRTDFeatureViewModel(UUTType uutType, DomainModel.TestConfiguration.UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            //准确度定义方式
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.ACalLevel);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            // The command parameter is expected to be the UUT row being edited.
            EditRTDTechnicalIndicatorCommand = new DelegateCommand<object>(EditRTDTechnicalIndicator);
            WireTypeList = RTDWireType.GetAllRTDWireTypes(); ;
            ComponentTypeList = RTDComponentType.GetComponentTypes();


            this.Add();
        }

        #region Override

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <returns></returns>
        public override UUT CreatNewUUT()
        {
            UUT result = base.CreatNewUUT();

            if ((result.IsNew && result.IsLatestUUT == false) || result.SelectedTemperatureAccuracyType.IsUnknown())
            {
                result.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
                // Runs after the accuracy type is set, so the entry already carries ACalLevel when
                // the tolerance is filled in.
                RTDInfo.SetDefaultDeltaTCRTolerance(result);
            }

            return result;
        }

        /// <summary>
        /// Duplicates the row at UUTSelectedIndex, which must point at an existing entry. The clone
        /// gets a new serial number and has GraduationTypeChanged applied with the flag false, so
        /// its cloned technical indicator is kept. An observer held in poList then watches
        /// UUTSubType and raises the flag around GraduationTypeChanged, so only a later subtype
        /// change clears the indicator. The list is renumbered after the clone is added.
        /// </summary>
        internal override void Copy()
        {
            UUT uut = UUTList[UUTSelectedIndex];
            UUT newUUT = uut.Clone();
            GetSerialNumberNewMethod(newUUT, false);
            GraduationTypeChanged(newUUT);
            PropertyObserver<UUT> observer = new PropertyObserver<UUT>(newUUT);
            poList.Add(observer);
            observer.RegisterHandler(t => t.UUTSubType, u =>
            {
                _IsGraduationTypeChanged = true;
                GraduationTypeChanged(u);
                _IsGraduationTypeChanged = false;
            });

            UUTList.Add(newUUT);
            Cal2.Core.Services.SequencingService.SetCollectionSequence(UUTList);
        }


        /// <summary>
        /// Starts from the base result and can only turn it false. Each missing component or wire
        /// type appends its own localized line, formatted with the entry's sequence number.
        /// </summary>
        protected override bool ValidSingleUUTData(UUT uut, ref string message)
        {
            //根据检定规程的相关条目进行验证。
            bool isValid = true;
            isValid = base.ValidSingleUUTData(uut, ref message);
            if (uut.RTDComponentType == null)
            {
                message += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_UUT_RTD_COMPONENTTYPE") + "\r\n", uut.SequenceNumber);
                isValid = false;
            }

            if (uut.RTDWireType == null)
            {
                message += string.Format(ErrorHeader + LanguageHelper.Instance.GetString("LANG_UUT_RTD_WIRETYPE") + "\r\n", uut.SequenceNumber);
                isValid = false;
            }
            return isValid;
        }


        /// <summary>
        /// Edits a copy of the indicator. If the entry has none, a fresh one is seeded from the
        /// converter's default R0, a, b and c for the entry's subtype, and from its input range.
        /// The entry receives the edited indicator only when the dialog returns true, so cancelling
        /// leaves it unchanged. Any exception, including one raised when the input range bounds
        /// have no value, goes to ExceptionHelper instead of escaping the command.
        /// </summary>
        private void EditRTDTechnicalIndicator(object sender)
        {
            try
            {
                UUT uut = sender as UUT;

                RTDConverterBase rtd = TSensorConverterHelper.GetRTDConversion(uut.UUTSubType.UUTTypeID);
                RTDTechnicalIndicator indicator = null;
                if (uut.RTDTechnicalIndicator == null)
                {
                    indicator = new RTDTechnicalIndicator();//初始化一份
                    RTDConversionArgs args = rtd.GetSensorDefaultArgs() as RTDConversionArgs;//初始化默认值
                    indicator.Range = new TemperatureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value, uut.TemperatureUnitObject);//先用输出量程进行默认值初始化
                    indicator.GraduationType = uut.UUTSubType;
                    indicator.R0 = args.R0;
                    indicator.a = args.a;
                    indicator.b = args.b;
                    indicator.c = args.c;
                }
                else
                {
                    indicator = uut.RTDTechnicalIndicator.CloneSerialiableObject<RTDTechnicalIndicator>();//编辑之前先取克隆值，如果取消编辑，仍然是原始值，如果编辑后确认，则保存克隆值，而不修改原始值。
                }

                EditRTDTechnicalIndicatorViewModel vm = new EditRTDTechnicalIndicatorViewModel(indicator);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_InputRTDTechnicalIndicatorView", vm);
                if (result.HasValue && result.Value)
                {
                    uut.RTDTechnicalIndicator = vm.RTDTechnicalIndicator;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex, false);
            }

        }


        /// <summary>
        /// For entries that are not new or have no subtype it does nothing of its own. The finally
        /// block still runs the base handler on every path.
        /// </summary>
        protected override void GraduationTypeChanged(UUT uut)
        {
            try
            {
                if (uut.IsNew == false || uut.UUTSubType == null)
                    return;
                if (_IsGraduationTypeChanged)
                {
                    uut.RTDTechnicalIndicator = null;
                }
                RTDConverterBase rtd = TSensorConverterHelper.GetRTDConversion(uut.UUTSubType.UUTTypeID);
                if (rtd != null)
                {
                    uut.CanCustomArgs = rtd.IsCustomArgs;
                }
            }
            finally
            {
                base.GraduationTypeChanged(uut);
            }
        }

        public override void AccuracyChanged(UUT uut)
        {
            base.AccuracyChanged(uut);

            // Recomputes the delta TCR tolerance after each accuracy change the base handles.
            RTDInfo.SetDefaultDeltaTCRTolerance(uut);
        }

        #endregion
    }
}
