/*
 * Code-behind for a WPF user control that publishes four dependency properties (a device image, a
 * visual of the target application, a collection of supported tasks and a text about the target
 * application), so that markup and bindings can supply them. The constructor only loads the paired
 * XAML. Each property is a plain CLR wrapper over GetValue and SetValue.
 */
using System.Collections;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cal2.Wpf.Modules.Calibrator
{
    public partial class ImportGuideView : UserControl
    {
        public ImportGuideView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings and styles write to the dependency property directly and skip this wrapper, so
        /// logic placed in the setter would not run for them.
        /// </summary>
        public ImageSource DeviceImageSource
        {
            get { return (ImageSource)GetValue(DeviceImageSourceProperty); }
            set { SetValue(DeviceImageSourceProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so the default is null and a change raises no callback.
        /// </summary>
        public static readonly DependencyProperty DeviceImageSourceProperty =
            DependencyProperty.Register("DeviceImageSource", typeof(ImageSource), typeof(ImportGuideView));

        public Visual TargetAppVisual
        {
            get { return (Visual)GetValue(TargetAppVisualProperty); }
            set { SetValue(TargetAppVisualProperty, value); }
        }
        public static readonly DependencyProperty TargetAppVisualProperty =
            DependencyProperty.Register("TargetAppVisual", typeof(Visual), typeof(ImportGuideView));

        /// <summary>
        /// Typed as the non-generic IEnumerable, so any collection can be assigned without a cast.
        /// </summary>
        public IEnumerable SupportedTasks
        {
            get { return (IEnumerable)GetValue(SupportedTasksProperty); }
            set { SetValue(SupportedTasksProperty, value); }
        }
        public static readonly DependencyProperty SupportedTasksProperty =
            DependencyProperty.Register("SupportedTasks", typeof(IEnumerable), typeof(ImportGuideView));

        public string TargetAppText
        {
            get { return (string)GetValue(TargetAppTextProperty); }
            set { SetValue(TargetAppTextProperty, value); }
        }
        /// <summary>
        /// The getter casts the stored object to string, and it returns null until a value is set.
        /// </summary>
        public static readonly DependencyProperty TargetAppTextProperty =
            DependencyProperty.Register("TargetAppText", typeof(string), typeof(ImportGuideView));
    }
}
