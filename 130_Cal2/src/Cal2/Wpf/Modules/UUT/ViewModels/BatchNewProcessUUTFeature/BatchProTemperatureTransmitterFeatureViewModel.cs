/*
 * Supplies the batch feature for process temperature transmitters. It fills the choice lists the
 * editor offers: accuracy, output signal units, transfer functions, resolutions and RTD wire
 * types. It then adds UUT rows preset with defaults. The constructor sets these lists before
 * calling Add, because Add takes their first entries as defaults. Defaults apply only to rows that
 * are new and not the latest UUT, and scanned rows only get values the scan left missing. Every
 * added row goes into the inherited UUTList, and the whole list is then resequenced.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    public class BatchProTemperatureTransmitterFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
    {
        /// <summary>
        /// Choices for ToleranceFullSpan; the first entry, 0.1, is the default for new rows.
        /// </summary>
        private List<double> _AccuracyList;
        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);
            }
        }

        private List<ElectricSignalUnit> _OutputSignalUnitsList;
        public List<ElectricSignalUnit> OutputSignalUnitsList
        {
            get { return _OutputSignalUnitsList; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitsList, value, () => OutputSignalUnitsList);
            }
        }

        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList);
            }
        }

        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, () => WireTypeList); }
        }
        public BatchProTemperatureTransmitterFeatureViewModel(ModuleBase.UUTType uutType)
            : base(uutType)
        {
            // List order matters: Add uses the first entries, so new rows default to accuracy 0.1
            // and resolution 1.0 unless UUTResolution is set.
            AccuracyList = new List<double>() { 0.1, 0.2, 0.5, 1.0, 1.5, 2.5 };
            OutputSignalUnitsList = ElectricSignalUnit.GetProUnits();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            ResolutionList = new List<double>() { 1.0, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WireTypeList = RTDWireType.GetRTDWireTypes();

            // The view model starts with one row already in UUTList.
            this.Add();
        }

        public override void Add()
        {
            Cal2.DomainModel.UUT newItem = CreatNewUUT();

            // Rows that are not new, or are the latest UUT, are appended with no defaults applied.
            if (newItem.IsNew && !newItem.IsLatestUUT)
            {
                //设置默认Range
                newItem.OutputSignalLRV = 4; newItem.OutputSignalURV = 20; newItem.Pro_OutputSignalUnit = ElectricSignalUnit.mA;

                //设置输入信号类型默认值
                newItem.Pro_InputSignalTypeObject = InputSignalTypesList == null ? null : InputSignalTypesList.FirstOrDefault();
                //设置Resolution默认值
                newItem.Resolution = newItem.UUTResolution ?? ResolutionList.FirstOrDefault();
                //UUT.r.InputSignalUnit 输入信号单位默认为当前系统中的单位
                if (string.IsNullOrEmpty(newItem.InputSignalUnit)) { newItem.InputSignalUnit = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultTemperatureUnit.Display; }
                //Wire Type类型默认设置为2wire
                if (!newItem.RTDWireTypeID.HasValue) { newItem.Pro_TransmitterWireType = RTDWireType.Wire2; }
                //设置UUT的Accuracy默认值
                if (!newItem.ToleranceFullSpan.HasValue || double.IsNaN(newItem.ToleranceFullSpan.Value))
                {
                    // A NaN tolerance counts as missing, so it is also replaced with the first
                    // accuracy, 0.1.
                    newItem.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
                //new
                if (!newItem.IsScanEdit)
                {
                    // For non-scanned rows the subtype and transfer function are always
                    // overwritten with the first entries, whatever they held.
                    newItem.UUTSubType = newItem.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                    newItem.TransferFunctionObject = this.TransferFunctionList.FirstOrDefault();
                }
                else //scan view model
                {
                    //如果没有从扫描结果中取到数据，则为它设置一个默认值
                    if (newItem.UUTSubType == null)
                    {
                        newItem.UUTSubType = newItem.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                    }
                    //如果没有从扫描结果中取到数据，则为它设置一个默认值
                    if (newItem.TransferFunctionObject == TransferFunction.Unknow)
                    {
                        newItem.TransferFunctionObject = this.TransferFunctionList.FirstOrDefault();
                    }
                }
            }
            // The row is appended whether or not defaults were applied.
            UUTList.Add(newItem);

            ObservableCollection<Cal2.DomainModel.UUT> colUUTs = UUTList;
            // Sequencing is reapplied to the whole collection after each add, not only to the new
            // row.
            Cal2.Core.Services.SequencingService.SetCollectionSequence(colUUTs);
        }
    }
}
