/*
 * Specializes the UUT information page for pressure transmitters by supplying transmitter cards, a
 * card editor and new UUT objects to the base view model's hooks. InitUUTCardList builds one card
 * per UUT in the configuration, numbered from 1, followed by an add card over a new blank
 * transmitter. Each UUT and each argument is cast with as, so an object of another type reaches
 * the card or editor as null.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 压力传感器UUTViewModel
    /// </summary>
    public class PressureTransmitterUUTViewModel : UUTInfoBaseViewModel
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="testConfiguration">测试配置</param>
        public PressureTransmitterUUTViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
        }

        /// <summary>
        /// 重写生成UUT卡片
        /// </summary>
        public override void InitUUTCardList()
        {
            var newUUTs = TestConfiguration.UUTObjects;
            // A new collection replaces the old one, so earlier cards are discarded rather than
            // merged.
            UUTCardList = new ObservableCollection<UUTCardViewModel>();
            if ((newUUTs != null) && (newUUTs.Count > 0))
            {
                for (int i = 0; i < newUUTs.Count; i++)
                {
                    // Card titles are list positions, not factory numbers; the third UUT, for
                    // example, gets "3".
                    var cardViewModel = new PressureTransmitterCardViewModel(newUUTs[i] as PressureTransmitterInfo)
                                            {
                                                IsAdd = false,
                                                Title = (i + 1).ToString()
                                            };
                    UUTCardList.Add(cardViewModel);
                }
            }

            // The add card is appended even when there are no UUTs, so the list always holds at
            // least one card, and the add card is last.
            var newUUT = new PressureTransmitterInfo() { IsNew = true };
            var addCard = new PressureTransmitterCardViewModel(newUUT) { IsAdd = true };
            UUTCardList.Add(addCard);
        }

        /// <summary>
        /// 重写生成UUT卡片编辑窗口
        /// </summary>
        /// <returns>UUT卡片编辑窗口</returns>
        public override UUTCardEditViewModel GetCardEditViewModel(UUTBaseInfo newuut)
        {
            // The editor gets the configuration's settings, pressure-type editing turned on, and
            // the localized pressure transmitter name as its title.
            return new PressureTransmitterCardEditViewModel(newuut as PressureTransmitterInfo, TestConfiguration.Configuration) { IsPressureTypeEnable = true, Title = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURETRANSMITTER") };
        }

        /// <summary>
        /// 重写生成UUT卡片控件
        /// </summary>
        /// <param name="newuut">UUT信息</param>
        /// <returns>UUT卡片控件</returns>
        public override UUTCardViewModel GetCardView(UUTBaseInfo newuut)
        {
            return new PressureTransmitterCardViewModel(newuut as PressureTransmitterInfo);
        }

        /// <summary>
        /// 初始化UUT信息
        /// </summary>
        /// <returns>UUT信息</returns>
        public override UUTBaseInfo InitUUT()
        {
            // FactoryNo is set to an empty string after creation, so a new UUT starts without a
            // factory number.
            var uut = PressureTransmitterInfo.CreateInstance(TestConfiguration.Configuration);
            uut.FactoryNo = string.Empty;
            return uut;
        }
    }
}
