/*
 * Dialog view model for adding UUTs in a batch. The view binds UUTNumbers, and OKCommand closes
 * the dialog with a true result, after which UUTNumbers can still be read. The count is not
 * checked here, so zero or negative values pass through unchanged.
 */
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    /// <summary>
    /// 新增批量UUT View Model
    /// </summary>
    public class NewBatchUUTViewModel : ViewModel
    {

        /// <summary>
        /// UUT数量
        /// </summary>
        private int _UUTNumbers;
        public int UUTNumbers
        {
            get { return _UUTNumbers; }
            set { SetPropertyValue(ref _UUTNumbers, value, () => UUTNumbers); }
        }

       /// <summary>
        /// 确认按钮命令
       /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 构造
        /// </summary>
        public NewBatchUUTViewModel()
        {
            this.OKCommand = new DelegateCommand(OK);
        }

        private void OK()
        {
            base.RaiseCloseRequest(true);
        }


    }
}
