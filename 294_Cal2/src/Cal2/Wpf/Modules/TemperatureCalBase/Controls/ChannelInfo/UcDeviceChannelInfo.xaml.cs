/*
 * Base channel info control whose virtual Copy makes a new control sharing the same DataContext;
 * subclasses override Copy to return their own type.
 */
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ChannelInfo
{
    public class UcDeviceChannelInfo : UserControl
    {
        public virtual UcDeviceChannelInfo Copy()
        {
            UcDeviceChannelInfo result = new UcDeviceChannelInfo();
            result.DataContext = this.DataContext;
            return result;
        }
    }
}
