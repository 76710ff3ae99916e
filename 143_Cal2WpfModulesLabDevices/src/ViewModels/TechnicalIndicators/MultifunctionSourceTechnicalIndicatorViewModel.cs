/*
 * Edits a multifunction source's technical indicator by merging two storage forms: the quantizable
 * IMultiSource node and a pair of text norms in BindingNorm. ReadTechnicalIndicator loads the
 * node, then the text data, and lets non-empty norm text override the measuring-range and accuracy
 * fields. WriteTechnicalIndicator writes the node, then pushes those two fields back into the
 * norms before writing the text data. Both merges need exactly two norms, with slot 0 for the
 * range and slot 1 for the accuracy.
 */
using System.Collections.Generic;
using System.Xml;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IMultiSource")]
    public class MultifunctionSourceTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        private List<Unit> _TemperatureUnitList;

        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get { return "IMultiSource"; }
        }

        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { this.SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        public MultifunctionSourceTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // Temperature unit choices for the view, copied into a list that this view model owns.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);

            if (TechnicalIndicator == null)
            {
                MultifunctionSourceTechnicalIndicator ti = new MultifunctionSourceTechnicalIndicator(); //new interface technicalindicator object 
                TechnicalIndicator = ti;
            }
            else
            {
            }
        }

        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(MultifunctionSourceTechnicalIndicator)) as MultifunctionSourceTechnicalIndicator;

            //meger text data
            ReadTextTechnicalIndicator();

            // With any norm count other than two, the text data is loaded but ignored, and the
            // fields keep the values read from the node.
            if (BindingNorm != null && BindingNorm.Count == 2)
            {
                // Blank text never overwrites a field. For example, with an empty slot 1,
                // AccuracyInfo stays as read from the node while slot 0 may still replace
                // MeasureRangeInfo.
                if (!string.IsNullOrEmpty(BindingNorm[0]?.NormContent))
                {
                    (TechnicalIndicator as MultifunctionSourceTechnicalIndicator).MeasureRangeInfo = BindingNorm[0].NormContent;
                }
                if (!string.IsNullOrEmpty(BindingNorm[1]?.NormContent))
                {
                    (TechnicalIndicator as MultifunctionSourceTechnicalIndicator).AccuracyInfo = BindingNorm[1].NormContent;
                }
            }
        }

        public override void WriteTechnicalIndicator()
        {
            // Reserve1 is set before the node is written, and only when this source is the master
            // measuring-range interface.
            if (IsMasterMeasuringRangeInterface(typeof(IMultiSource))) NewLabDevice.Reserve1 = (TechnicalIndicator as MultifunctionSourceTechnicalIndicator).MeasureRangeInfo;
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);

            //meger text data
            if (BindingNorm != null && BindingNorm.Count == 2)
            {
                // Unlike reading, writing copies the fields even when they are null or empty, so
                // after this step the two norms mirror the indicator exactly.
                BindingNorm[0].NormContent = (TechnicalIndicator as MultifunctionSourceTechnicalIndicator).MeasureRangeInfo;
                BindingNorm[1].NormContent = (TechnicalIndicator as MultifunctionSourceTechnicalIndicator).AccuracyInfo;
                WriteTextTechnicalIndicator();
            }
        }

        /// <summary>
        /// Keeps the base's handling and points the indicator's CorrectionList at the same
        /// collection.
        /// </summary>
        public override void SaveCorrection(ObservableCollection<CorrectionBase> correctionList)
        {
            base.SaveCorrection(correctionList);
            (TechnicalIndicator as MultifunctionSourceTechnicalIndicator).CorrectionList = correctionList;
        }
    }
}
