using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.UUTFileInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.Metro;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// Edit screen for flow volume totalizers. Its key has no leading space, unlike the other
    /// flowmeter screens.
    /// </summary>
    [DUTFeatureViewModel("320030")]
    public class FlowVolumeTotalizersFeatureViewModel : FlowMetersFeatureViewModel
    {

        public List<DomainModel.ItemClass> OutputList { get; set; }

        public List<double> IntList { get; set; }

        public FlowVolumeTotalizersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            OutputList = DomainModel.ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.ToList();
            // These are offered as choices for the number of decimal places, from 0 to 3.
            IntList = new List<double>() { 0,1,2,3};
            if (uut.IsNew)
            {
                //输入信号
                if (OutputList != null && OutputList.Count > 0)
                {
                    // Despite the list's name, the first output item is stored as the input item.
                    uut.FlowVT_InputItem = OutputList.FirstOrDefault();
                }
                // 脉冲频率
                uut.PulseFrequency = 5000;
                // 振幅
                uut.Amplitude = 2;
                //仪表系数
                uut.KParam = 0.1;
                //基本误差限
                uut.Amplitude = 5;
                // On a new device Amplitude is set twice, so it ends up as 5, not 2.
                uut.ToleranceSpan =0.5;
                uut.TotalFlow = 10;
                
            }
        }

        /// <summary>
        /// 验证数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // This checks only that each value is present. Ranges and signs are not checked, so
            // zero or negative values pass.
            bool flag = UUT.PulseFrequency.HasValue;//脉冲频率
            flag = flag && UUT.Amplitude.HasValue;//振幅
            flag = flag && UUT.KParam.HasValue;//仪表系数
            flag = flag && UUT.TotalFlow.HasValue;//仪表总流量读数
            flag = flag && UUT.UUTResolution.HasValue;//仪表解析度/分度值
            flag = flag && UUT.ToleranceSpan.HasValue;//基本误差限

            return flag;
        }
    }
}
