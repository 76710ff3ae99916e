using System.Windows;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Domain
{
    /// <summary>
    /// A Freezable declared as a resource picks up the inherited DataContext, so elements that are
    /// not in the visual tree, such as DataGrid columns, can bind to Data through it.
    /// </summary>
    public class BindingProxy : Freezable
    {

        #region Overrides of Freezable

        /// <summary>
        /// Freezable needs this override to create new instances when it is cloned or frozen.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
