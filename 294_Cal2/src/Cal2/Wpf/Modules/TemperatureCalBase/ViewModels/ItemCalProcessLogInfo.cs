/*
 * Bindable group that pairs one calibration item's name with the per-point log entries listed
 * under it. Each setter raises change notification through SetPropertyValue.
 */
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class ItemCalProcessLogInfo : ViewModel
    {
        public string Item
        {
            get { return _Item; }
            set { SetPropertyValue(ref _Item, value, () => Item);  }
        }
        private string _Item;

        public ObservableCollection<PointCalProcessLogInfo> Points
        {
            get { return _Points; }
            set { SetPropertyValue(ref _Points, value, () => Points); }
        }
        private ObservableCollection<PointCalProcessLogInfo> _Points;
    }
}
