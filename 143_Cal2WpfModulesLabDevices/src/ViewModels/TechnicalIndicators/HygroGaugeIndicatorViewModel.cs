/*
 * Edits a hygro gauge's technical indicator together with its custom humidity corrections. Reading
 * and writing pass straight through the base's quantizable helpers under the IHygroGauge node, and
 * the constructor supplies an empty indicator when the base leaves none. CustomCorrectionCommand
 * is bound from the view with a string parameter; it opens a modal editor over the indicator's
 * humidity correction list and keeps the result only when the dialog is confirmed.
 */
using System;
using Cal2.Device.Base.Attributes;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using System.Xml;
using Cal2.MetrologyBase;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("IHygroGauge")]
    public class HygroGaugeIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        protected override string QuantizableTechnicalIndicatorNodeID => "IHygroGauge";

        public IDelegateCommand CustomCorrectionCommand { get; private set; }

        public HygroGaugeIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            // Only the parameter value "Humidity" does anything in CustomCorrection; any other
            // string returns without effect.
            CustomCorrectionCommand = new DelegateCommand<string>(CustomCorrection);

            if (TechnicalIndicator == null)
            {
                HygroGaugeTechnicalIndicator ti = new HygroGaugeTechnicalIndicator(); //new interface technicalindicator object 
                TechnicalIndicator = ti;
            }
        }

        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(HygroGaugeTechnicalIndicator)) as HygroGaugeTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator()
        {
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        private void CustomCorrection(string parameter)
        {
            try
            {
                var ti = TechnicalIndicator as HygroGaugeTechnicalIndicator;
                if (parameter == "Humidity")
                {
                    // The editor needs a collection to work on, so a missing list becomes an empty
                    // one; that empty list stays assigned even when the dialog is cancelled.
                    if (ti.HumidityCorrectionList == null)
                    {
                        ti.HumidityCorrectionList = new System.Collections.ObjectModel.ObservableCollection<CorrectionBase>();
                    }
                    var vm = new NewCustomCorrectionViewModel(ti.HumidityCorrectionList, CorrectionType.Humidity);
                    bool? dr = _uiVisualizer.ShowDialog("Cal2UI_NewCustomCorrectionView", vm);
                    // A null or false dialog result keeps the current list; only true replaces it
                    // with vm.Corrections.
                    if (dr != null && dr.Value)
                    {
                        ti.HumidityCorrectionList = vm.Corrections;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }
    }
}
