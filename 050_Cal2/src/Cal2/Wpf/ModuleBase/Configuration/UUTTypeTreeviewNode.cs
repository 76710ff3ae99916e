using System.Windows;
using Cal2.Wpf.Helpers;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// Tree node for a single instrument type, placed under its classification node.
    /// </summary>
    public class UUTTypeTreeviewNode : Cal2.Wpf.CommonResx.Treeview.TreeViewNode
    {
        public UUTTypeTreeviewNode(UUTType uutType, UUTClassificationsTreeviewNode parent) :
            base(uutType.Name, uutType, parent)
        {
            UUTClassification uutClassification = parent.DataContext as UUTClassification;
            // The icon is chosen by the type's own ID, so types under one classification can show
            // different icons.
            this.Icon = UUTTypeHelper.GetUUTTypeIconString(uutType.UUTTypeID);
        }

        private bool _IsExpired;
        private Visibility _PrefixVisibility = Visibility.Hidden;
        private string _TrialStateText;
        private string _ForegroundColor;

        /// <summary>
        /// Whether the type's licence (trial or granted) has run out.
        /// </summary>
        public bool IsExpired
        {
            get { return _IsExpired; }
            set { SetPropertyValue(ref _IsExpired, value, nameof(IsExpired)); }
        }

        /// <summary>
        /// Whether the licence-state mark before the name shows.
        /// </summary>
        public Visibility PrefixVisibility
        {
            get { return _PrefixVisibility; }
            set { SetPropertyValue(ref _PrefixVisibility, value, nameof(PrefixVisibility)); }
        }

        /// <summary>
        /// Text of the licence-state mark (in trial, expired).
        /// </summary>
        public string TrialStateText
        {
            get { return _TrialStateText; }
            set { SetPropertyValue(ref _TrialStateText, value, nameof(TrialStateText)); }
        }

        /// <summary>
        /// Colour of the licence-state mark, as "#RRGGBB".
        /// </summary>
        public string ForegroundColor
        {
            get { return _ForegroundColor; }
            set { SetPropertyValue(ref _ForegroundColor, value, nameof(ForegroundColor)); }
        }
    }
}
