/*
 * Base view model for an embedded tool. A subclass names its View, and Initialize stores the
 * EmbedToolInfo that ToolInfo returns. An override that skips the base call leaves ToolInfo null.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.ModuleBase.EmbedTools
{
    public abstract class EmbedToolViewModel : ViewModel
    {
        private EmbedToolInfo _ToolInfo;
        public abstract string View { get; }

        /// <summary>
        /// EmbedTool Information
        /// </summary>
        public EmbedToolInfo ToolInfo
        {
            get { return _ToolInfo; }
        }

        public virtual void Initialize(EmbedToolInfo toolInfo)
        {
            _ToolInfo = toolInfo;
        }
    }
}
