using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.MetrologyConfig;
using Cal2.DomainModel.Organization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase.MVVM;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Util;
using Selbera.Domain;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Data.Common;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// Dialog for choosing the units under test that a calibration point applies to; the check
    /// state is written directly onto the shared UUT objects.
    /// </summary>
    public class ApplyCalPointToUUTViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        private string _Title;
        private ObservableCollection<TemperatureUUTInfo> _UUTList;
        private GeneralTemperatureTaskCalPointInfo _SelectedCalPoint;

        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        public ObservableCollection<TemperatureUUTInfo> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, "UUTList"); }
        }

        public GeneralTemperatureTaskCalPointInfo SelectedCalPoint
        {
            get { return _SelectedCalPoint; }
            set { SetPropertyValue(ref _SelectedCalPoint, value, "SelectedCalPoint"); }
        }

        public bool CanSave
        {
            get
            {
                // Saving needs at least one checked unit, and it also decides whether OKCommand
                // can execute.
                return UUTList.Where(uutInfo => uutInfo.IsChecked).Count() > 0;
            }
        }

        public ApplyCalPointToUUTViewModel(ObservableCollection<TemperatureUUTInfo> uutList, GeneralTemperatureTaskCalPointInfo calPoint,
            List<string> selectedUUTIDList)
        {
            Title = string.Format(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CUSTOM_UUT"), calPoint.ToString());
            UUTList = uutList;
            SelectedCalPoint = calPoint;

            OKCommand = new DelegateCommand(Save, () => CanSave);

            // All is used only to loop over the list; the lambda always returns true so every unit
            // is visited. Units not in selectedUUTIDList are unchecked.
            UUTList.All(uutInfo =>
                {
                    uutInfo.IsChecked = selectedUUTIDList.Contains(uutInfo.UUTID);
                    return true;
                });
        }

        private void Save()
        {

            // The selection is carried by each UUT's IsChecked, so closing with true is the whole
            // save.
            RaiseCloseRequest(true);
        }
    }
}
