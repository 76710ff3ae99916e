namespace Cal2.Wpf.Modules.TestSolutions.Views
{
    /// <summary>
    /// TestSolutionsView.xaml 的交互逻辑
    /// </summary>
    public partial class TestSolutionsView
    {
        #region 构造
        
        /// <summary>
        /// 构造
        /// </summary>
        public TestSolutionsView()
        {
            // Unlike the dialogs here, this view is not registered with a visualizer key.
            this.InitializeComponent();
        }
        #endregion
    }
}
