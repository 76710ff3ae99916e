/*
 * Shows an exception inside a module view: assigning ErrorMsg stores it and copies its message and
 * stack trace into the two labels defined in the markup.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Interaction logic for ErrorMsgControl.xaml
    /// </summary>
    public partial class ErrorMsgControl : ModuleViewBase
    {
        public ErrorMsgControl()
        {
            InitializeComponent();
        }

        Exception _ErrorMsg;
        public Exception ErrorMsg
        {
            get { return _ErrorMsg; }
            set
            {
                _ErrorMsg = value;
                // The labels change only through this setter, so the control stays blank until
                // ErrorMsg is assigned.
                lblMsg.Content = _ErrorMsg.Message;
                lblStack.Content = _ErrorMsg.StackTrace;
            }
        }
    }

}
