/*
 * Supplies the digital pressure gauge variants that the base UUT info view model works with: cards
 * for the configured units, an edit view model for one unit, and a fresh unit built from the
 * configuration. The same TestConfiguration.Configuration object seeds new units and supplies the
 * edit form's accuracy type list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class DigitalPressureGaugeUUTViewModel : UUTInfoBaseViewModel
    {
        public DigitalPressureGaugeUUTViewModel(TestProgramConfiguration testConfiguration)
            :base(testConfiguration)
        {

        }

        /// <summary>
        /// Rebuilds the card list from scratch. Each configured unit gets a card titled with its
        /// 1-based position, and a trailing add card wraps a blank gauge. Three units give cards 1,
        /// 2 and 3 plus the add card, and a null unit list gives only the add card. A unit that is
        /// not a DigitalPressureGaugeInfo reaches its card as null through the cast.
        /// </summary>
        public override void InitUUTCardList()
        {
            var uuts = TestConfiguration.UUTObjects;

            UUTCardList = new ObservableCollection<UUTCardViewModel>();

            if (null != uuts)
            {
                for (int i = 0; i < uuts.Count; i++)
                {
                    var uutCardVM = new DigitalPressureGaugeCardViewModel(uuts[i] as DigitalPressureGaugeInfo)
                    {
                        IsAdd = false,
                        Title = (i + 1).ToString()
                    };

                    UUTCardList.Add(uutCardVM);
                }
            }

            var addCardVm = new DigitalPressureGaugeCardViewModel(new DigitalPressureGaugeInfo())
            {
                IsAdd = true,
            };

            UUTCardList.Add(addCardVm);
        }

        public override UUTCardEditViewModel GetCardEditViewModel(UUTBaseInfo newuut)
        {
            // The edit form is titled with the localized digital pressure gauge name and always
            // has the pressure type choice enabled.
            return new DigitalPressureGaugeCardEditViewModel(newuut as DigitalPressureGaugeInfo, TestConfiguration.Configuration)
            {
                IsPressureTypeEnable = true,
                Title = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIGITALPRESSUREGAUGE")
            };
        }

        public override UUTCardViewModel GetCardView(UUTBaseInfo newuut)
        {
            return new DigitalPressureGaugeCardViewModel(newuut as DigitalPressureGaugeInfo);
        }

        public override UUTBaseInfo InitUUT()
        {
            var uut =  DigitalPressureGaugeInfo.CreateInstance(TestConfiguration.Configuration);

            // The factory number is cleared after creation, so a new unit starts with an empty
            // one.
            uut.FactoryNo = string.Empty;

            return uut;
        }
    }
}
