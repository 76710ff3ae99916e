/*
 * Supplies the pressure-switch parts of the test configuration's UUT page. InitUUTCardList builds
 * display cards from TestConfiguration.UUTObjects, while GetCardView and GetCardEditViewModel wrap
 * a single switch for display or editing. InitUUT creates a fresh switch from the configuration.
 * The edit card gets TestConfiguration.Configuration as its profile, which sets its accuracy types
 * and JJG mode.
 */
using Cal2.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 压力开关设置ViewModel
    /// </summary>
    public class PressureSwitchUUTViewModel : UUTInfoBaseViewModel
    {
        public PressureSwitchUUTViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
        }


        #region IUUTViewModel Members

        public override void InitUUTCardList()
        {
            var uutObjects = TestConfiguration.UUTObjects;
            UUTCardList = new ObservableCollection<UUTCardViewModel>();
            if (uutObjects != null)
            {
                // Makes one card per stored UUT, titled by its 1-based position; an item that is
                // not a PressureSwitchInfo reaches its card as null. The add card comes last, so
                // two stored switches give cards "1" and "2" plus an untitled add card.
                for (int i = 0; i < uutObjects.Count; i++)
                {
                    UUTCardViewModel card = new PressureSwitchCardViewModel(uutObjects[i] as PressureSwitchInfo) { IsAdd = false, Title = (i + 1).ToString() };
                    UUTCardList.Add(card);
                }
            }

            UUTCardViewModel vm = new PressureSwitchCardViewModel(new PressureSwitchInfo()) { IsAdd = true };
            UUTCardList.Add(vm);
        }

        public override UUTCardEditViewModel GetCardEditViewModel(UUTBaseInfo newuut)
        {
            UUTCardEditViewModel newcard = new PressureSwitchCardEditViewModel(newuut as PressureSwitchInfo, TestConfiguration.Configuration) { IsPressureTypeEnable = true, Title = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRESSURESWITCHES") };
            return newcard;
        }

        /// <summary>
        /// 获取指定对象的卡片视图模型
        /// </summary>
        /// <param name="newuut"></param>
        /// <returns></returns>
        public override UUTCardViewModel GetCardView(UUTBaseInfo newuut)
        {
            return new PressureSwitchCardViewModel(newuut as PressureSwitchInfo);
        }

        public override UUTBaseInfo InitUUT()
        {

            // FactoryNo is cleared so each new switch starts with an empty factory number.
            var uut = PressureSwitchInfo.CreateInstance(TestConfiguration.Configuration);
            uut.FactoryNo = string.Empty;
            return uut;
        }
        #endregion
    }
}
