using System.Drawing.Imaging;
using System.Windows.Interop;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Holds the user name, password and template path as plain settable values.
    /// </summary>
    public class TemplatesHelper
    {
        #region 字段
        private string _UserName;
        private string _Password;
        private string _TemplatePath;

        #endregion
        #region 属性

        public string UserName
        {
            set { _UserName = value; }
            get { return _UserName; }
        }

        public string Password
        {
            set { _Password = value; }
            get { return _Password; }
        }

        public string TemplatePath
        {
            set { _TemplatePath = value; }
            get { return _TemplatePath; }
        }
        #endregion
        #region 构造函数
        public TemplatesHelper()
        {
        }
        #endregion
        /// <summary>
        /// Returns an empty string for either value of isDefault.
        /// </summary>
        public static string GetTemplatePath(bool isDefault)
        {
            return string.Empty;
        }
      
    }

}
