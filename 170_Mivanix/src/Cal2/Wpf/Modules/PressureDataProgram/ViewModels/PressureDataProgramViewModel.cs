/*
 * Abstract base view model for pressure data-processing screens. It holds the view name, a title
 * and four management-command objects, and each setter goes through SetPropertyValue with a lambda
 * naming the property. ShowUncertianty builds a fresh UncertaintyPreviewViewModel and picks its
 * calibration item types from the UUT type ID of CalRecord. An item is added only when its
 * evaluation record exists and has at least one set point. The dialog opens only if an evaluation
 * record results. Both Calculate overrides only delegate to the base class.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Uncertainty;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    using DataStruct = Cal2.Wpf.Modules.DataProgramBase.DataStruct;

    /// <summary>
    ///  压力数据处理界面ViewModel
    /// </summary>
    public abstract class PressureDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Filled by MEF composition and null until then; ShowUncertianty uses it to open the
        /// preview dialog, so it needs composition to have run first.
        /// </summary>
        [Import]
        internal IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Returned by the View override; internal, so code elsewhere in the assembly can assign
        /// the name, and it stays empty otherwise.
        /// </summary>
        internal string _View = string.Empty;
        private string _title = string.Empty;
        /// <summary>
        /// Backing fields for the four command properties below; nothing in this class creates
        /// them, so they stay null until assigned through the setters.
        /// </summary>
        private DataStruct.ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private DataStruct.ManageStandardCommandTM _ManageStandardCommand;
        private DataStruct.ManageLabInfoCommandTM _ManageLabInfoCommand;
        private DataStruct.ManageTestDataCommandTM _ManageTestDataCommand;

        /// <summary>
        /// 界面Name
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        ///  标题
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // The lambda names the property to SetPropertyValue along with the new value.
                SetPropertyValue(ref _title, value, () => this.Title);
            }
        }

        /// <summary>
        /// UUT信息操作
        /// </summary>
        public DataStruct.ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get 
            { 
                return _ManageUUTInfoCommand;             
            }
            set
            {
                SetPropertyValue(ref _ManageUUTInfoCommand, value, () => this.ManageUUTInfoCommand);
            }
        }


        /// <summary>
        /// 标准器操作
        /// </summary>
        public DataStruct.ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return _ManageStandardCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageStandardCommand, value, () => this.ManageStandardCommand);
            }
        }

        /// <summary>
        /// 实验室信息操作
        /// </summary>
        public DataStruct.ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageLabInfoCommand, value, () => this.ManageLabInfoCommand);
            }
        }


        /// <summary>
        /// 测试数据操作
        /// </summary>
        public DataStruct.ManageTestDataCommandTM ManageTestDataCommand
        {
            get
            {
                return _ManageTestDataCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageTestDataCommand, value, () => this.ManageTestDataCommand);
            }
        }

        #region 初始化方法Initialize
        /// <summary>
        ///   构造函数使用
        /// </summary>
        protected PressureDataProgramViewModel()
        {
        }
        #endregion



        #region Overrides
        /// <summary>
        /// Collects one evaluation record per applicable item type, keyed by type, then previews
        /// them. For P_SWITCHES only SetPointDeviation and DifferentialGap are tried. For
        /// P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE all three of IndicationError, SetPointDeviation
        /// and DifferentialGap are tried. For P_PRESSURE_REGULATOR, IndicationError and
        /// IndicationErrorOfLow are tried.
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            var ucVm = new UncertaintyPreviewViewModel();

            // Every UUT type except switches gets an indication-error record; the checks below can
            // add more types on top of it.
            if (this.CalRecord.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                UncertaintyEvaluationRecord ucrecord = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, UncertaintyCalibrationItemType.IndicationError, null);
                // A missing record, or one whose profile has no set points, is skipped. The type
                // is then absent from both the list and the dictionary, which keeps the two
                // collections in step.
                if (ucrecord != null && ucrecord.Profile.SetPoints.Count > 0)
                {
                    ucVm.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);

                    ucVm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationError, ucrecord);
                }

            }
            // Switch-style items apply to plain switches and to the electric-contact dial gauge,
            // so these checks are not exclusive of the one above.
            if ( this.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES || this.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {
                UncertaintyEvaluationRecord ucrecord2 = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, UncertaintyCalibrationItemType.SetPointDeviation, null);
                if (ucrecord2 != null && ucrecord2.Profile.SetPoints.Count > 0)
                {
                    ucVm.CalItemTypeList.Add(UncertaintyCalibrationItemType.SetPointDeviation);

                    ucVm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.SetPointDeviation, ucrecord2);
                }
                // Looked up and filtered independently of the set-point record, so either one can
                // appear without the other.
                UncertaintyEvaluationRecord ucrecord3 = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, UncertaintyCalibrationItemType.DifferentialGap, null);
                if (ucrecord3 != null && ucrecord3.Profile.SetPoints.Count > 0)
                {
                    ucVm.CalItemTypeList.Add(UncertaintyCalibrationItemType.DifferentialGap);

                    ucVm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.DifferentialGap, ucrecord3);
                }
            }

            // The regulator additionally gets the low-range indication error, after the
            // IndicationError check above has already run for it.
            if (this.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
            {
                UncertaintyEvaluationRecord ucrecord2 = TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, UncertaintyCalibrationItemType.IndicationErrorOfLow, null);
                if (ucrecord2 != null && ucrecord2.Profile.SetPoints.Count > 0)
                {
                    ucVm.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationErrorOfLow);

                    ucVm.UncertaintyEvaluationRecordDic.Add(UncertaintyCalibrationItemType.IndicationErrorOfLow, ucrecord2);
                }
            }

            // Called only after the list and dictionary are filled, since the list order follows
            // the order of the checks above.
            ucVm.InitializeEvaluationRecord();
            var caliType = ucVm.SelectedCalItemType;

            // If no record was set up, for example when every lookup was skipped, the method
            // returns without showing anything.
            if (ucVm.EvaluationRecord != null)
            {
                _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", ucVm);
            }
        }

        /// <summary>
        /// calculate the record and set the value to the view
        /// </summary>
        /// <returns>true if successed</returns>
        public override bool Calculate(bool isShowMessage)
        {
            // Adds no work of its own; the result and any message come from the base
            // implementation.
            Boolean result = base.Calculate(isShowMessage);
            return result;
        }


        /// <summary>
        /// Overridden only to forward to the base calculation.
        /// </summary>
        protected override void Calculate()
        {
            base.Calculate();         
        }
        #endregion
    }
}
