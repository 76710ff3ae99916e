/*
 * Backs the display card for a pressure transmitter, adding the transmitter sub-type list and one
 * visibility flag. Only saved UUTs load the list; the flag keeps its default, Visible, unless the
 * stored transmitter type differs from the first entry.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class PressureTransmitterCardViewModel : UUTCardViewModel
    {

        public ObservableCollection<UUTType> TransmitterTypeList { get; set; }

        public PressureTransmitterCardViewModel(PressureTransmitterInfo pGaugeInfo)
            : base(pGaugeInfo)
        {
            if (!pGaugeInfo.IsNew)
            {
                TransmitterTypeList = UUTTypeHelper.GetUUTType(pGaugeInfo.UUTType.UUTTypeID).SubUUTTypeList;

                //显示传递函数和实际输出信号的信息
                if (TransmitterTypeList != null && TransmitterTypeList.Count > 0)
                {
                    // Uses UUTType's != operator rather than comparing UUTTypeID, so the result
                    // depends on how UUTType defines equality.
                    if (pGaugeInfo.TransmitterType != TransmitterTypeList[0])
                        IsTransFuncAndOutputSignalVisiable = Visibility.Collapsed;
                }
            }
        }

        private Visibility _IsTransFuncAndOutputSignalVisiable;

        public Visibility IsTransFuncAndOutputSignalVisiable
        {
            get
            {
                return _IsTransFuncAndOutputSignalVisiable;
            }
            set
            {
                SetPropertyValue(ref _IsTransFuncAndOutputSignalVisiable, value, () => IsTransFuncAndOutputSignalVisiable);
            }
        }
    }
}
