/*
 * Display card for one pressure switch; it passes the switch to the UUTCardViewModel base and adds
 * nothing of its own.
 */
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;


namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class PressureSwitchCardViewModel : UUTCardViewModel
    {

        public PressureSwitchCardViewModel(PressureSwitchInfo obj)
            : base(obj)
        {
        }
    }
}
