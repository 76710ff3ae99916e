/*
 * Base control whose Copy returns a new control sharing the same DataContext object; subclasses
 * override Copy to keep their own type.
 */
using System.Windows.Controls;


namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Controls
{
    public class UcChannelInfoBase : UserControl
    {
        public virtual UcChannelInfoBase Copy()
        {
            UcChannelInfoBase uus = new UcChannelInfoBase();
            uus.DataContext = this.DataContext;

            return uus;
        }
    }
}
