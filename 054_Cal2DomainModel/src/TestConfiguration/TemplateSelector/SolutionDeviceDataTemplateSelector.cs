/*
 * Chooses a WPF data template for device items. A ConfigurableDevice without LabDeviceInfo gets
 * SystemDeviceDataTemplate, one with LabDeviceInfo gets LabDeviceDataTemplate, and any other item
 * falls back to the base selector.
 */
using System.Windows.Controls;

namespace Cal2.DomainModel.TestConfiguration.TemplateSelector
{
    public class SolutionDeviceDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 系统设备数据模板
        /// </summary>
        public System.Windows.DataTemplate SystemDeviceDataTemplate { get; set; }

        /// <summary>
        /// 实验室设备数据模板
        /// </summary>
        public System.Windows.DataTemplate LabDeviceDataTemplate { get; set; }

        /// <summary>
        /// 为指定项和附属对象选择自定义模板
        /// </summary>
        public override System.Windows.DataTemplate SelectTemplate(
            object item, System.Windows.DependencyObject container)
        {
            var config = item as ConfigurableDevice;
            if (config == null) return base.SelectTemplate(item, container);
            // Either template property may be left unset, in which case null is returned for that
            // kind of device.
            if (config.LabDeviceInfo == null) return SystemDeviceDataTemplate;
            return LabDeviceDataTemplate;
        }
    }
}
