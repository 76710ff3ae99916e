/*
 * Plain data object, not derived from MessageBase, that carries a calibrator payload, its source
 * module ID, and scan and upload flags between modules.
 */
namespace Cal2.Wpf.ModuleBase.Messaging
{
    /// <summary>
    /// 校准器模块消息
    /// </summary>
    public class CalibratorModuleMessage 
    {
        #region Field
        /// <summary>
        /// Both backing fields start false, so a freshly created message requests neither a scan
        /// nor an upload.
        /// </summary>
        private bool _ScanCalibrator = false;
        private bool _IsUpload = false;
        #endregion

        #region Properties

        /// <summary>
        /// 需要扫描校准器
        /// </summary>
        public bool ScanCalibrator
        {
            get { return _ScanCalibrator; }
            set { _ScanCalibrator = value; }
        }

        /// <summary>
        /// 为不为null，视其类型来确定是标准源Or校准仪？
        /// </summary>
        public object Calibrator
        { 
            get; 
            set; 
        }

        /// <summary>
        /// 模块ID(用于判断是哪一个模块在起作用）
        /// </summary>
        public string SourceModuleID
        {
            get;
            set;
        }

        /// <summary>
        /// 是否上传
        /// </summary>
        public bool IsUpload
        {
            get { return _IsUpload; }
            set { _IsUpload = value; }
        }  

        #endregion
    }
}
