/*
 * Shared base for the flowmeter feature view models. It adds two bindable property names that tell
 * the input and output selectors which member of their items to display. Both default to "Name",
 * so a subclass only sets them when its items show a different member.
 */
using Cal2.DomainModel;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    public class FlowMetersFeatureViewModel : ProcessInstrumentFeatureViewModel
    {

        private string _InputPropertyShowName;
        /// <summary>
        /// Set through SetPropertyValue so that bound selectors refresh when a subclass changes it,
        /// for example to "DisplayName".
        /// </summary>
        public string InputPropertyShowName
        {
            get { return _InputPropertyShowName; }
            set { SetPropertyValue(ref _InputPropertyShowName, value, () => InputPropertyShowName); }
        }

        private string _OutputPropertyShowName;
        public string OutputPropertyShowName
        {
            get { return _OutputPropertyShowName; }
            set { SetPropertyValue(ref _OutputPropertyShowName, value, () => OutputPropertyShowName); }
        }
      

        public FlowMetersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, Cal2.DomainModel.TestConfiguration.UUTConfiguration configuration) : base(dutWindowVM, uut, configuration)
        {
            InputPropertyShowName = "Name";
            OutputPropertyShowName = "Name";
        }
        
    }
}
