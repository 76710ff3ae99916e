/*
 * Plain UserControl base type with only a default constructor.
 */
using System.Windows.Controls;

namespace Cal2.Wpf.ModuleBase
{
    public class UcViewBase : UserControl
    {
        public UcViewBase()
            : base()
        {
        }
    }
}
