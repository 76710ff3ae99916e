/*
 * User control that exposes a static list of NumericalSymbolType values and two dependency
 * properties, a handler and a display name, which the XAML can bind to. It implements
 * INotifyPropertyChanged through SetPropertyValue, which takes the name of the changed property
 * from a lambda expression.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel;
using Cal2.DomainModel.Utils.TestData;

namespace Cal2.Wpf.Business.Views
{
    /// <summary>
    /// UcNumericalSymbolTypeSelector.xaml 的互動邏輯
    /// </summary>
    public partial class UcNumericalSymbolTypeSelector : UserControl, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Starts with an empty delegate so raising the event needs no null check; NonSerialized
        /// applies the attribute to the compiler-generated backing field.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        #endregion

        /// <summary>
        /// Built once when the type initializes and shared by every instance of the control.
        /// </summary>
        public static ObservableCollection<NumericalSymbolType> NumericalSymbolTypes { get; private set; } = NumericalSymbolType.GetNumericalSymbolTypes();

        #region PropertyProcessHandler

        /// <summary>
        /// Defaults to null until a binding or caller sets it.
        /// </summary>
        public static readonly DependencyProperty PropertyProcessHandlerProperty =
        DependencyProperty.Register(nameof(PropertyProcessHandler), typeof(NumericWithSymbolHandler), typeof(UcNumericalSymbolTypeSelector), new PropertyMetadata(null));

        public NumericWithSymbolHandler PropertyProcessHandler
        {
            get { return (NumericWithSymbolHandler)GetValue(PropertyProcessHandlerProperty); }
            set { SetValue(PropertyProcessHandlerProperty, value); }
        }
        #endregion



        #region DisplayPropertyName

        public static readonly DependencyProperty DisplayPropertyNameProperty =
        DependencyProperty.Register(nameof(DisplayPropertyName), typeof(String), typeof(UcNumericalSymbolTypeSelector), new PropertyMetadata(null));

        public String DisplayPropertyName
        {
            get { return (String)GetValue(DisplayPropertyNameProperty); }
            set { SetValue(DisplayPropertyNameProperty, value); }
        }
        #endregion



        public UcNumericalSymbolTypeSelector()
        {
            this.InitializeComponent();
        }

        #region OnPropertyChanged
        /// <summary>
        /// Returns false and raises nothing when Object.Equals reports the values equal, which
        /// includes two nulls. Otherwise it stores the new value and raises PropertyChanged with
        /// the member name taken from the lambda body; for example, () =&gt; Foo yields "Foo". The
        /// cast throws if the body is not a property access. The event is reset to an empty
        /// delegate when it is null, so the call after it cannot fail.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T storageField, T newValue, Expression<Func<T>> propExpr)
        {
            if (Object.Equals(storageField, newValue))
                return false;

            storageField = newValue;

            var propInfo = (PropertyInfo)((MemberExpression)propExpr.Body).Member;
            if (PropertyChanged == null)
                PropertyChanged = delegate { };
            PropertyChanged(this, new PropertyChangedEventArgs(propInfo.Name));

            return true;
        }
        #endregion
    }
}
