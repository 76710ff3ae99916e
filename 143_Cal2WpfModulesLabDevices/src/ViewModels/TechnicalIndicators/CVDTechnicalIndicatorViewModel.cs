/*
 * Binds the resistance-thermometer editor in RTDTechnicalIndicatorViewModelBase to devices whose
 * interface ID is "ICVDSensor", and adds no behaviour of its own. All of its work runs in the base
 * class.
 */
using System.Xml;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Selbera.Domain;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;


using Selbera.Domain.Thermology;
using System.Windows;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators {
    /// <summary>
    /// The base constructor compares attr.InterfaceID with the ICVDSensor type name, so IsCVD is
    /// true only when the attribute passed in carries this ID.
    /// </summary>
    [TechnicalIndicator("ICVDSensor")]
    public class CVDTechnicalIndicatorViewModel : RTDTechnicalIndicatorViewModelBase {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attr"></param>
        /// <param name="newLabDevice"></param>
        /// <param name="technicalIndicatorDocument"></param>
        public CVDTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument) {


        }
    }

}
