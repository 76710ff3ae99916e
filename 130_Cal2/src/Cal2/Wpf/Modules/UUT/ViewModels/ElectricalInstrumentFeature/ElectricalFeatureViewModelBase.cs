/*
 * Shared base for the electrical instrument feature view models: it passes the edit window, UUT
 * and configuration to FeatureDataViewModelBase and fills ServiceConditionTypeList during
 * construction.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device;
using System.Resources;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.Wpf.Modules.UUT.ViewModels.ElectricalInstrumentFeature
{
    public class ElectricalFeatureViewModelBase : FeatureDataViewModelBase
    {
        public ElectricalFeatureViewModelBase(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The list is filled here, so it is available to subclasses as soon as their own
            // constructors run.
            ServiceConditionTypeList = DomainModel.ServiceConditionType.GetServiceConditionType();
        }

        /// <summary>
        /// The two multimeter feature view models do not override this hook, so for them it does
        /// nothing.
        /// </summary>
        public virtual void InitialLoaded()
        {

        }
    }
}
