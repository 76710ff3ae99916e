/*
 * A Freezable whose only state is the Data dependency property. Placed in XAML resources, it can
 * carry a bound value to elements that don't inherit DataContext.
 */
using System.Windows;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.Domain
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable requires this factory when it makes copies, and it returns an empty proxy.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }
    }
}
