/*
 * Sets the wizard page for type id 400300 and adds nothing beyond the base page's behaviour.
 */
using System.Windows;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    /// <summary>
    /// 流量计算机页
    /// </summary>
    class FlowVolumeTotalizersFeatureViewModel : FeatureInfoPageViewModel
    {
        /// <summary>
        /// 流量计算机页
        /// </summary>
        /// <param name="uut"></param>
        public FlowVolumeTotalizersFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            _UUTTypeID = 400300;
        }
    }
}
