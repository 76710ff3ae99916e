/*
 * Provides a bindable station entry for selection screens, holding a name, an enabled flag that
 * starts false and UUT details. Each setter notifies through ViewModel, and unlike StationInfo the
 * class is not marked Serializable.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.DomainModel.Calibration
{
    public class StationSelectionInfo : ViewModel
    {
        private string _Name;
        private bool _Enabled;
        private UUTBaseInfo _UUTInfo;

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }
        public bool Enabled
        {
            get { return _Enabled; }
            set { SetPropertyValue(ref _Enabled, value, () => Enabled); }
        }
        public UUTBaseInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { SetPropertyValue(ref _UUTInfo, value, () => this.UUTInfo); }
        }
    }
}
