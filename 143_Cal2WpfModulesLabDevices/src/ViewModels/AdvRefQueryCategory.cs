/*
 * Pairs a reference category with a selection flag, and raises property-change notifications
 * through SetPropertyValue so that a bound list can show and track which categories are checked.
 */
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class AdvRefQueryCategory : SimpleViewModel
    {
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { this.SetPropertyValue(ref _IsSelected, value, "IsSelected"); }
        }

        private ReferenceCategory _NowRefCategory;
        public ReferenceCategory NowRefCategory
        {
            get { return _NowRefCategory; }
            set { this.SetPropertyValue(ref _NowRefCategory, value, "NowRefCategory"); }
        }
    }
}
