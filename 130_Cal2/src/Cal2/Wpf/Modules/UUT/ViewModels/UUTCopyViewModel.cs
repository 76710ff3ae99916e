/*
 * A dialog view model that holds a count, starting at 1, which a binding can change. Its OK
 * command closes the dialog with a true result. No range check is made on the count, so zero or
 * negative values are kept as set.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 被检仪表复制ViewModel
    /// </summary>
    public class UUTCopyViewModel : ViewModel
    {
        /// <summary>
        /// 确认按钮命令
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 仪表数量
        /// </summary>
        public int UUTNumbers
        {
            get { return _UUTNumbers; }
            set { this.SetPropertyValue(ref _UUTNumbers, value, "UUTNumbers"); }
        }
        private int _UUTNumbers = 1;

        /// <summary>
        /// 初始化
        /// </summary>
        public UUTCopyViewModel()
        {
            OKCommand = new DelegateCommand(OK);
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void OK()
        {
            RaiseCloseRequest(true);
        }
    }
}
