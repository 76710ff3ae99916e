/*
 * Displays the current measurement module and exposes bindable properties for a title, a module
 * list and its visibility, edit permission, and commands for showing the list, setting a module
 * and editing module info. Only CurrentModule has a change callback, which writes the module's
 * text into rangeText and uses "---" for null. The other properties are plain storage with
 * wrappers for the hosting view and the markup to bind.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcSwitchControllerMeasureModule.xaml 的互動邏輯
    /// </summary>
    public partial class UcSwitchControllerMeasureModule : UserControl
    {
        public static readonly DependencyProperty TitleProperty
           = DependencyProperty.Register("Title", typeof(string),
           typeof(UcSwitchControllerMeasureModule), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false, as do IsShowModuleList and InfoEditable.
        /// </summary>
        public static readonly DependencyProperty IsShowTextProperty =
           DependencyProperty.Register(
              "IsShowText",
              typeof(bool),
              typeof(UcSwitchControllerMeasureModule),
              new PropertyMetadata(false));

        // 目前使用的量測模組組件
        public static readonly DependencyProperty CurrentModuleProperty =
            DependencyProperty.Register(
              "CurrentModule",
              typeof(object),
               typeof(UcSwitchControllerMeasureModule),
                new PropertyMetadata(null, ChangedCallback));

        /// <summary>
        /// Runs only on an actual change, so this code leaves rangeText untouched until
        /// CurrentModule first changes from its null default.
        /// </summary>
        private static void ChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Example: assigning a module whose ToString returns "Range A" shows "Range A".
                // Assigning null afterwards shows "---", and an exception from ToString also falls
                // back to "---".
                if (e.NewValue == null)
                {
                    (d as UcSwitchControllerMeasureModule).rangeText.Text = "---";
                }
                else
                {
                    (d as UcSwitchControllerMeasureModule).rangeText.Text = e.NewValue.ToString();
                }
            }
            catch
            {
                (d as UcSwitchControllerMeasureModule).rangeText.Text = "---";
            }
        }

        /// <summary>
        /// Typed as IEnumerable, so any collection can be bound; defaults to null.
        /// </summary>
        public static readonly DependencyProperty ModuleListProperty =
            DependencyProperty.Register(
              "ModuleList",
              typeof(IEnumerable),
              typeof(UcSwitchControllerMeasureModule),
              new PropertyMetadata(null));

        /// <summary>
        /// This and the other command properties default to null and are typed by the
        /// IDelegateCommand interface, so the host supplies the implementation.
        /// </summary>
        public static readonly DependencyProperty ShowModuleListCommandProperty =
          DependencyProperty.Register(
             "ShowModuleListCommand",
             typeof(IDelegateCommand),
             typeof(UcSwitchControllerMeasureModule),
            new PropertyMetadata(null));

        public static readonly DependencyProperty SetModuleCommandProperty =
        DependencyProperty.Register(
           "SetModuleCommand",
           typeof(IDelegateCommand),
           typeof(UcSwitchControllerMeasureModule),
          new PropertyMetadata(null));

        public static readonly DependencyProperty IsShowModuleListProperty =
           DependencyProperty.Register(
              "IsShowModuleList",
              typeof(bool),
              typeof(UcSwitchControllerMeasureModule),
             new PropertyMetadata(false));

        public static readonly DependencyProperty InfoEditableProperty =
          DependencyProperty.Register(
             "InfoEditable",
             typeof(bool),
             typeof(UcSwitchControllerMeasureModule),
            new PropertyMetadata(false));

        public static readonly DependencyProperty EditModuleInfoCommandProperty =
        DependencyProperty.Register(
           "EditModuleInfoCommand",
           typeof(IDelegateCommand),
           typeof(UcSwitchControllerMeasureModule),
          new PropertyMetadata(null));

        public UcSwitchControllerMeasureModule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings and XAML bypass these wrappers and call SetValue directly, so put behaviour in
        /// a property-changed callback, as CurrentModule does, not in a setter.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsShowText
        {
            get { return (bool)GetValue(IsShowTextProperty); }
            set { SetValue(IsShowTextProperty, value); }
        }

        /// <summary>
        /// Typed as object, so any value is accepted; its display text comes from ToString in
        /// ChangedCallback.
        /// </summary>
        public object CurrentModule
        {
            get { return GetValue(CurrentModuleProperty); }
            set { SetValue(CurrentModuleProperty, value); }
        }

        public IEnumerable ModuleList
        {
            get { return (IEnumerable)GetValue(ModuleListProperty); }
            set { SetValue(ModuleListProperty, value); }
        }

        public IDelegateCommand ShowModuleListCommand
        {
            get { return (IDelegateCommand)GetValue(ShowModuleListCommandProperty); }
            set { SetValue(ShowModuleListCommandProperty, value); }
        }

        public IDelegateCommand SetModuleCommand
        {
            get { return (IDelegateCommand)GetValue(SetModuleCommandProperty); }
            set { SetValue(SetModuleCommandProperty, value); }
        }

        public bool IsShowModuleList
        {
            get { return (bool)GetValue(IsShowModuleListProperty); }
            set { SetValue(IsShowModuleListProperty, value); }
        }

        public bool InfoEditable
        {
            get { return (bool)GetValue(InfoEditableProperty); }
            set { SetValue(InfoEditableProperty, value); }
        }

        public IDelegateCommand EditModuleInfoCommand
        {
            get { return (IDelegateCommand)GetValue(EditModuleInfoCommandProperty); }
            set { SetValue(EditModuleInfoCommandProperty, value); }
        }
    }
}
