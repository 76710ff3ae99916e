using Cal2.Wpf.Modules.DataProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Metrologies.Units;
using Cal2.DomainModel.Calibration.Profiles.Electrical;
using Cal2.DomainModel.Device.Base;
using Cal2.DomainModel.Device;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device;
using Cal2.DomainModel.Message;
using System.Resources;
using Cal2.DomainModel.Config;
using Cal2.DomainModel.Calibration;
using Cal2.DataAccess.Helpers;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.ExecutionData;
using Cal2.DomainModel.Calibration.ExecutionData.Electrical;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.DomainModel.TestData;
using Selbera.Sampler.Abstractions;
using Cal2.Windows.Mvvm;
using Cal2.Metrologies.Electronics;
using Cal2.Metrologies.Electronics.Constants;
using Cal2.Wpf.Business.TestDataConverter;
using Cal2.Wpf.Business.Base;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.Wpf.Modules.UUT.ViewModels.ElectricalInstrumentFeature
{
    /// <summary>
    /// Shared base for the electrical feature views; it loads the service-condition choices for
    /// every subclass.
    /// </summary>
    public class ElectricalFeatureViewModelBase : FeatureDataViewModelBase
    {
        public ElectricalFeatureViewModelBase(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            ServiceConditionTypeList = DomainModel.ServiceConditionType.GetServiceConditionType();
        }

        /// <summary>
        /// A hook for subclasses, which does nothing here.
        /// </summary>
        public virtual void InitialLoaded()
        {

        }
    }
}
