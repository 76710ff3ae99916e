using System.Collections.ObjectModel;
using System.Text;

using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.DomainModel.BaseData;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// Lists the precision pressure gauges of a test program as cards and creates their edit and
    /// card view models.
    /// </summary>
    public class PrecisionPressureGaugeUUTViewModel : UUTInfoBaseViewModel
    {
        
        #region 构造
        public PrecisionPressureGaugeUUTViewModel(TestProgramConfiguration testConfiguration)
            : base(testConfiguration)
        {
            
        }
        #endregion

        #region 方法

        public override void InitUUTCardList()
        {
            
            // Every element is cast to PrecisionPressureGaugeInfo; an element of another type
            // yields a card built on null.
            ObservableCollection<UUTBaseInfo> uutList = this.TestConfiguration.UUTObjects;

            UUTCardList = new ObservableCollection<UUTCardViewModel>();

            if (uutList != null)
            {
                for (int i = 0; i < uutList.Count; i++)
                {
                    UUTCardViewModel uutcardvm = new PrecisionPressureGaugeCardViewModel(uutList[i] as PrecisionPressureGaugeInfo)
                    {
                        IsAdd = false,
                        Title = (i + 1).ToString()
                    };

                    UUTCardList.Add(uutcardvm);
                }
            }


            // A trailing blank card marked IsAdd always ends the list, even when the list is empty
            // or null, giving the user a place to add a gauge.
            PrecisionPressureGaugeCardViewModel NCVM = new PrecisionPressureGaugeCardViewModel(new PrecisionPressureGaugeInfo())
            {
                IsAdd = true
            };

            UUTCardList.Add(NCVM);
        }

        public override UUTCardEditViewModel GetCardEditViewModel(UUTBaseInfo newuut)
        {
            // The test program's configuration supplies the accuracy types offered in the edit
            // view.
            return new PrecisionPressureGaugeCardEditViewModel(newuut as PrecisionPressureGaugeInfo, this.TestConfiguration.Configuration)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_PRECISEDIALPRESSUREGAUGE")
            };


        }

        public override UUTCardViewModel GetCardView(UUTBaseInfo newuut)
        {
            return new PrecisionPressureGaugeCardViewModel(newuut as PrecisionPressureGaugeInfo);
        }

        public override UUTBaseInfo InitUUT()
        {
            UUTBaseInfo resultUUT = PrecisionPressureGaugeInfo.CreateInstance(this.TestConfiguration.Configuration);

            // A new gauge starts with an empty factory number instead of whatever CreateInstance
            // sets.
            resultUUT.FactoryNo = string.Empty;

            return resultUUT;

        }

        #endregion
    }
}
