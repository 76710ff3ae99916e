/*
 * Summary card for one UUT in a card list. It exposes display fields and a close command that
 * raises CloseRequest with false. UUTInfoBaseViewModel subscribes to that request to remove and
 * renumber cards, and treats a card with IsAdd true as the entry that starts adding. CloneUUT
 * builds a copy for editing by turning the UUT into bytes with BuildInfo and loading them back
 * with LoadUUTInfo.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    [ExportViewModel("Cal2_TestConfig_UUTCard")]
    public class UUTCardViewModel : ViewModel
    {
        public IDelegateCommand CloseCommand
        {
            get
            {
                // Only reached if the field is still null; the constructor normally assigns a
                // command through the private setter first, and both close with false.
                if (_closeCommand == null)
                    _closeCommand = new DelegateCommand(() => RaiseCloseRequest(false));
                return _closeCommand;
            }
            private set { _closeCommand = value; }
        }
        private IDelegateCommand _closeCommand;

        private string _Title;
        public string Title
        {
            // Returns the localized gauge label followed by the stored text, so a stored "2" reads
            // as that label plus "2". The label is looked up again on every read, but setting
            // Title is the only thing that raises its change notification.
            get { return Gauge + _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        private string Gauge
        {
            get
            {
                return LanguageHelper.Instance.GetString("LANG_UUT_GAUGE");
            }
        }

        private string _Nickname;
        public string Nickname
        {
            get { return _Nickname; }
            set { SetPropertyValue(ref _Nickname, value, "Nickname"); }
        }

        private string _SN;
        public string SN
        {
            get { return _SN; }
            set { SetPropertyValue(ref _SN, value, "SN"); }
        }

        private PressureSensorType _PressureType;
        public PressureSensorType PressureType
        {
            get { return _PressureType; }
            set { SetPropertyValue(ref _PressureType, value, "PressureType"); }
        }

        private string _Range;
        public string Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, "Range"); }
        }

        private string _Accuracy;
        public string Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, "Accuracy"); }
        }

        private string _Resolution;
        public string Resolution
        {
            get { return _Resolution; }
            set { SetPropertyValue(ref _Resolution, value, "Resolution"); }
        }

        private bool _IsAdd;
        /// <summary>
        /// True marks the card that UUTInfoBaseViewModel uses to start Add; the cards it adds are
        /// set to false.
        /// </summary>
        public bool IsAdd
        {
            get { return _IsAdd; }
            set { SetPropertyValue(ref _IsAdd, value, "IsAdd"); }
        }

        private UUTBaseInfo _UUT;
        public UUTBaseInfo UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, "UUT"); }
        }

        public UUTCardViewModel(UUTBaseInfo obj)
            : base()
        {
            UUT = obj;
            // Replaces any command created lazily by the getter, so CloseCommand runs Close.
            CloseCommand = new DelegateCommand(Close);
        }

        public virtual UUTBaseInfo CloneUUT()
        {
            // Virtual, so a derived card can copy a derived UUT type differently.
            return UUTBaseInfo.LoadUUTInfo(UUT.BuildInfo());
        }


        private void Close()
        {
            RaiseCloseRequest(false);
        }

    }
}
