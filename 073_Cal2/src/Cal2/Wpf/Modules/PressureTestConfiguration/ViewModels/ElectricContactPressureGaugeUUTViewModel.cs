/*
 * Supplies the view models for the electric contact pressure gauges in a test program
 * configuration. InitUUTCardList turns each UUT object into a numbered card and appends an add
 * card backed by an empty gauge. GetCardEditViewModel, GetCardView and InitUUT build the edit
 * model, the display card and a fresh gauge for the base class. The edit model receives the
 * configuration's profile, which supplies its accuracy type list.
 */
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class ElectricContactPressureGaugeUUTViewModel : UUTInfoBaseViewModel
    {
        public ElectricContactPressureGaugeUUTViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {

        }

        /// <summary>
        /// Rebuilds the card list from scratch. Cards are titled from 1 in list order, and a null
        /// UUT list produces only the add card.
        /// </summary>
        public override void InitUUTCardList()
        {
            ObservableCollection<UUTBaseInfo> pgisList = base.TestConfiguration.UUTObjects;
            base.UUTCardList = new ObservableCollection<UUTCardViewModel>();
            if (pgisList != null)
            {
                for (int i = 0; i < pgisList.Count; i++)
                {
                    // Items that are not electric contact pressure gauges reach the card as null
                    // because of the as cast.
                    UUTCardViewModel cardViewModel = new ElectricContactPressureGaugeCardViewModel(pgisList[i] as ElectricContactPressureGaugeInfo)
                    {
                        IsAdd = false,
                        Title = (i + 1).ToString()
                    };
                    base.UUTCardList.Add(cardViewModel);
                }
            }

            // The add card is appended last, so it always follows the numbered cards.
            ElectricContactPressureGaugeCardViewModel aUUTCardAdd = new ElectricContactPressureGaugeCardViewModel(new ElectricContactPressureGaugeInfo())
            {
                IsAdd = true,
            };
            base.UUTCardList.Add(aUUTCardAdd);
        }

        public override UUTCardEditViewModel GetCardEditViewModel(UUTBaseInfo newuut)
        {
            return new ElectricContactPressureGaugeCardEditViewModel(newuut as ElectricContactPressureGaugeInfo, base.TestConfiguration.Configuration)
            {
                Title = LanguageHelper.Instance.GetString("LANG_SUBUUTTYPE_DIALPRESSUREGAUGE_ELECTRICCONTACT")
            };
        }

        public override UUTCardViewModel GetCardView(UUTBaseInfo newuut)
        {
            return new ElectricContactPressureGaugeCardViewModel(newuut as ElectricContactPressureGaugeInfo);
        }

        public override UUTBaseInfo InitUUT()
        {
            // The gauge is created from the configuration's profile, and its factory number is
            // then set to an empty string.
            UUTBaseInfo uut = ElectricContactPressureGaugeInfo.CreateInstance(base.TestConfiguration.Configuration);
            uut.FactoryNo = string.Empty;
            return uut;
        }
    }
}
