/*
 * Shows a message box inside a view instead of as a separate window. Each button carries an
 * ACalMessageBoxButton in its Tag, and a click writes that description's ClickResult into the
 * ModalDialogViewModel held in DataContext, then sets IsOpen to false. Whenever the DataContext
 * changes, the default button and keyboard focus are reset from the view model's three button
 * descriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.ModuleBase.Views
{
    /// <summary>
    /// Interaction logic for ModalDialog.xaml
    /// </summary>
    public partial class ModalDialog : UserControl
    {
        #region DependencyProperty

        public static readonly DependencyProperty MbResultProperty =
                                        DependencyProperty.Register("MbResult", typeof(MessageBoxResult), typeof(ModalDialog)
                                                                         , new PropertyMetadata(MessageBoxResult.None));

        #endregion DependencyProperty

        #region MbResult

        public MessageBoxResult MbResult
        {
            get { return (MessageBoxResult)GetValue(MbResultProperty); }
            set { SetValue(MbResultProperty, value); }
        }

        #endregion

        #region Ctor

        public ModalDialog()
        {
            InitializeComponent();
        }

        #endregion Ctor

        #region EventHandler

        /// <summary>
        /// Expects the sender's Tag to hold an ACalMessageBoxButton and DataContext to hold a
        /// ModalDialogViewModel. If either is missing, the as cast yields null and the next member
        /// access throws.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var abutton = btn.Tag as ACalMessageBoxButton;

            var vm = this.DataContext as ModalDialogViewModel;
            vm.Result = abutton.ClickResult;
            vm.IsOpen = false;
        }

        private void Border_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = this.DataContext as ModalDialogViewModel;
            if (vm == null)
                return;

            // All flags are cleared first so that a default from a previous view model does not
            // carry over. Each button that is visible and marked default is then flagged and
            // focused, with the later one making the last Focus call.
            this.btn1.IsDefault = false;
            this.btn2.IsDefault = false;
            this.btn3.IsDefault = false;
            
            if (vm.Button1 != null && vm.Button1.Visibility == Visibility.Visible && vm.Button1.IsDefault)
            {
                this.btn1.IsDefault = true;
                this.btn1.Focus();
            }
            if (vm.Button2 != null && vm.Button2.Visibility == Visibility.Visible && vm.Button2.IsDefault)
            {
                this.btn2.IsDefault = true;
                this.btn2.Focus();
            }
            if (vm.Button3 != null && vm.Button3.Visibility == Visibility.Visible && vm.Button3.IsDefault)
            {
                this.btn3.IsDefault = true;
                this.btn3.Focus();
            }
        }

        #endregion EventHandler
    }
}
