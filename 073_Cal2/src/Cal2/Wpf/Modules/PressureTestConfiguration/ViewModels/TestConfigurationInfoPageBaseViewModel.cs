/*
 * Abstract base for the pages of the test configuration wizard. Each page carries the shared
 * TestProgramConfiguration, a display name, and IsCurrentPage and IsLastPage flags that raise
 * change notifications through SetPropertyValue. The wizard calls SaveCurrentPageData before it
 * leaves a page going forward, and InitializeCurrentPageData on the page it moves to. By default
 * these accept and do nothing. Subclasses must supply DisplayName and IsValid.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
	/// <summary>
	/// The base class used for the various test configuration pages
	/// </summary>
	public abstract class TestConfigurationInfoPageBaseViewModel : ViewModel
    {  		
        /// <summary>
        /// 显示标题
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Backing field for IsCurrentPage, which the wizard's CurrentPage setter toggles.
        /// </summary>
        bool _isCurrentPage;

        DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration _TestConfig;
        /// <summary>
        /// 试验配置
        /// </summary>
        public DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration TestConfig
        {
            get 
            {
                return _TestConfig;
            }
            set
            {
                SetPropertyValue(ref _TestConfig, value, "TestConfig");
            }
        }

        /// <summary>
        /// 当前页立即设置为可见（其它页全部不可见）
        /// </summary>
        public bool IsCurrentPage
        {
            get { return _isCurrentPage;}
            set { SetPropertyValue(ref _isCurrentPage, value, "IsCurrentPage"); }
        }

        bool _IsLastPage = false;
        protected TestConfigurationInfoPageBaseViewModel()
            : base()
        {
        }

        protected TestConfigurationInfoPageBaseViewModel(TestProgramConfiguration config)
            : base()
        {
            // Assigned to the field directly, so no TestConfig change notification is raised while
            // the page is being built.
            _TestConfig = config;
        }

        /// <summary>
        /// 初始化当前页
        /// </summary>
        internal virtual void InitializeCurrentPageData() { }

        /// <summary>
        /// Returning false keeps the wizard on this page, and the next page's
        /// InitializeCurrentPageData is not called.
        /// </summary>
        internal virtual bool SaveCurrentPageData()
        {
            return true;
        }

        /// <summary>
        /// 页面数据是否完整
        /// </summary>
        internal abstract bool IsValid();

        public bool IsLastPage
        {
            get
            {
                return _IsLastPage;
            }
            set
            {
                SetPropertyValue(ref _IsLastPage, value, "IsLastPage");
            }
        }
	}
}
