/*
 * Edits one recognizer field setting. It records which field, its display text, whether the field
 * takes part in recognition, and what to do when the field gives no value or several differing
 * values. Field and DisplayName are plain properties; the three editable options are stored
 * through SetPropertyValue. ToConfig copies the four setting values into a new
 * RecognizerDutInfoFieldSetting; DisplayName is only for display and is not carried over.
 */
using Cal2.DomainModel.IntelligentRecognizer;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 多状态UUT的有效状态识别设置信息
    /// </summary>
    public class RecognizerDutInfoFieldSettingsViewModel : ViewModel
    {
        /// <summary>
        /// Field的枚举
        /// </summary>
        public RecognizerDutInfoField Field { get; set; }

        /// <summary>
        /// 显示参数为其所对应的语言翻译
        /// </summary>
        public string DisplayName { get; set; }

        private bool _IsParticipateRecognize;
        /// <summary>
        /// 该类型的字段的对象识别属性 是否参加识别
        /// <para>关联对象：RecognizerDutInfoField</para>
        /// </summary>
        public bool IsParticipateRecognize
        {
            get { return _IsParticipateRecognize; }
            set { SetPropertyValue(ref _IsParticipateRecognize, value, () => IsParticipateRecognize); }
        }

        private FieldNoResultAction _NoResultAction;
        /// <summary>
        /// 该类型的字段的缺少该属性定义信息引起对象无法唯一匹配时所采取的动作
        /// </summary>
        public FieldNoResultAction NoResultAction
        {
            get { return _NoResultAction; }
            set { SetPropertyValue(ref _NoResultAction, value, () => NoResultAction); }
        }

        private FieldDifferentResultAction _DifferentResultAction;
        /// <summary>
        /// 该类型的字段的提取的该属性值取到多个值时所采取的动作
        /// </summary>
        public FieldDifferentResultAction DifferentResultAction
        {
            get { return _DifferentResultAction; }
            set { SetPropertyValue(ref _DifferentResultAction, value, () => DifferentResultAction); }
        }
        /// <summary>
        /// 从RecognizerDutInfoFieldSettingsViewModel转化为RecognizerDutInfoFieldSetting
        /// </summary>
        /// <returns></returns>
        public RecognizerDutInfoFieldSetting ToConfig()
        {
            // Builds a new object on each call. A config returned earlier does not follow later
            // edits, so call this after editing is finished.
            return new RecognizerDutInfoFieldSetting()
            {
                Field = Field,
                IsParticipateRecognize = IsParticipateRecognize,
                NoResultAction = NoResultAction,
                DifferentResultAction = DifferentResultAction
            };
        }
    }
}
