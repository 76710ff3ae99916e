/*
 * Modal yes/no dialog that shows an action value with its unit, and it binds to its own properties
 * because the constructor makes the window its own DataContext. The caller reads the answer from
 * DialogResult, which the two buttons set to true or false before closing. IsNotTips and Result
 * are plain stored flags with no logic of their own.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Metro;
using Cal2.Metro.Controls;
namespace Cal2.Wpf.Modules.PressureRegulatorTestProgram.Views
{
    /// <summary>
    /// SafeValveActionMessageView
    /// </summary> 
    public partial class SafeValveActionMessageView : MetroWindow
    {
        public SafeValveActionMessageView(string actionValue,string unit)
        {            
            InitializeComponent();
            DataContext = this;      
            ActionValue = actionValue;
            Unit = unit;
        }
        bool _isNotTips = false;
        public bool IsNotTips
        {
            get
            {
                return _isNotTips;
            }
            set
            {
                _isNotTips = value;
            }
        }

        bool _Result = false;
        public bool Result
        {
            get
            {
                return _Result;
            }
            set
            {
                _Result = value;
            }
        }

        string _ActionValue;
        public string ActionValue
        {
            get
            {
                return _ActionValue;
            }
            set
            {
                _ActionValue = value;
            }
        }
        string _Unit;
        public string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                _Unit = value;
            }
        }
        private void noBtn_Click(object sender, RoutedEventArgs e)
        {
            // False reports a "no" answer to the caller of ShowDialog. Closing the window any
            // other way leaves DialogResult null.
            this.DialogResult = false;
            this.Close();
        }

        private void yesBtn_Click(object sender, RoutedEventArgs e)
        {            

            this.DialogResult = true;
            this.Close();
        }
    }
}
