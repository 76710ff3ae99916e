/*
 * View-model holder for a DUT name, a flag and a selected HART value. Each setter goes through
 * SetPropertyValue with its own property name, so bound views can observe changes to any of the
 * three.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;

namespace Cal2.DomainModel.TestConfiguration
{
    public class HARTProcessItem : SimpleViewModel
    {
        private HART _SelectedItem;
        public HART SelectedItem
        {
            get { return _SelectedItem; }
            set { SetPropertyValue<HART>(ref _SelectedItem, value, "SelectedItem"); }
        }

        private bool _IsHART;
        public bool IsHART
        {
            get { return _IsHART; }
            set { SetPropertyValue<bool>(ref _IsHART, value, "IsHART"); }
        }

        private string _DUTName;
        public string DUTName
        {
            get { return _DUTName; }
            set { SetPropertyValue<string>(ref _DUTName, value, "DUTName"); }
        }
    }
}
