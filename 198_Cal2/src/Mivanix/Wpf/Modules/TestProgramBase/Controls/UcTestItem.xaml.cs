/*
 * A test-item control that exposes a name, a pass flag, a note, input text and mode flags as
 * dependency properties for binding. It passes two user actions on to bound IDelegateCommand
 * instances. The edit button click and the checked-state change both execute their command with
 * the shared CommandParameter. They do so only when the command is set and CanExecute returns
 * true. OnRenderSizeChanged keeps EditButton square by setting its width to its actual height.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase.Controls
{
    /// <summary>
    /// Interaction logic for UcTestItem.xaml
    /// </summary>
    public partial class UcTestItem : UserControl
    {
        /// <summary>
        /// Defaults to false and has no change callback; like every property here, it only stores a
        /// value for bindings to read.
        /// </summary>
        public static readonly DependencyProperty IsSelectNoteModeProperty =
            DependencyProperty.Register("IsSelectNoteMode", typeof(bool), typeof(UcTestItem), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to null, so a binding must supply the collection.
        /// </summary>
        public static readonly DependencyProperty NoteSourceProperty =
            DependencyProperty.Register("NoteSource", typeof(ObservableCollection<string>), typeof(UcTestItem), new PropertyMetadata(null));

        public UcTestItem()
        {
            InitializeComponent();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // ActualHeight comes from the last layout pass, so the width follows the height after
            // each size change; before the first layout it is 0.
            EditButton.Width = EditButton.ActualHeight;
        }

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(UcTestItem), new PropertyMetadata("TestItem"));
        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        public static readonly DependencyProperty IsPassProperty =
            DependencyProperty.Register("IsPass", typeof(bool), typeof(UcTestItem), new PropertyMetadata(true));
        public bool IsPass
        {
            get { return (bool)GetValue(IsPassProperty); }
            set { SetValue(IsPassProperty, value); }
        }

        public static readonly DependencyProperty ItemNoteProperty =
            DependencyProperty.Register("ItemNote", typeof(string), typeof(UcTestItem), new PropertyMetadata("ItemNote"));
        public string ItemNote
        {
            get { return (string)GetValue(ItemNoteProperty); }
            set { SetValue(ItemNoteProperty, value); }
        }

        public static readonly DependencyProperty EditNoteProperty =
            DependencyProperty.Register("EditNote", typeof(IDelegateCommand), typeof(UcTestItem), new PropertyMetadata(null));
        public IDelegateCommand EditNote
        {
            get { return (IDelegateCommand)GetValue(EditNoteProperty); }
            set { SetValue(EditNoteProperty, value); }
        }

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(UcTestItem), new PropertyMetadata(null));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // If the command is null or CanExecute returns false, the click does nothing and
            // raises no error.
            if (EditNote != null && EditNote.CanExecute(CommandParameter))
            {
                EditNote.Execute(CommandParameter);
            }
        }

        public static readonly DependencyProperty CheckedStateChangedCommandProperty =
            DependencyProperty.Register("CheckedStateChangedCommand", typeof(IDelegateCommand), typeof(UcTestItem), new PropertyMetadata(null));

        public static readonly DependencyProperty IsQualifiedModeProperty =
            DependencyProperty.Register("IsQualifiedMode", typeof(bool), typeof(UcTestItem), new PropertyMetadata(true));

        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(UcTestItem), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty InputTextInfoProperty =
            DependencyProperty.Register("InputTextInfo", typeof(string), typeof(UcTestItem), new PropertyMetadata(string.Empty));

        public bool IsQualifiedMode
        {
            get { return (bool)GetValue(IsQualifiedModeProperty); }
            set { SetValue(IsQualifiedModeProperty, value); }
        }

        public bool IsSelectNoteMode
        {
            get { return (bool)GetValue(IsSelectNoteModeProperty); }
            set { SetValue(IsSelectNoteModeProperty, value); }
        }

        public ObservableCollection<string> NoteSource
        {
            get { return (ObservableCollection<string>)GetValue(NoteSourceProperty); }
            set { SetValue(NoteSourceProperty, value); }
        }

        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public string InputTextInfo
        {
            get { return (string)GetValue(InputTextInfoProperty); }
            set { SetValue(InputTextInfoProperty, value); }
        }

        public IDelegateCommand CheckedStateChangedCommand
        {
            get { return (IDelegateCommand)GetValue(CheckedStateChangedCommandProperty); }
            set { SetValue(CheckedStateChangedCommandProperty, value); }
        }

        private void CheckedStateChanged(object sender, RoutedEventArgs e)
        {
            // The sender and event args are not passed on, so the command learns only
            // CommandParameter and must read the checked state some other way.
            if (CheckedStateChangedCommand != null && CheckedStateChangedCommand.CanExecute(CommandParameter))
            {
                CheckedStateChangedCommand.Execute(CommandParameter);
            }
        }
    }
}
