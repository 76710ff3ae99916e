using System.Windows;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Domain
{
    /// <summary>
    /// Because this is a Freezable, it inherits the DataContext even when placed in Resources. That
    /// lets elements outside the visual tree bind to Data.
    /// </summary>
    public class BindingProxy : Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            // Freezable requires this so that clones are created with the correct type.
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
