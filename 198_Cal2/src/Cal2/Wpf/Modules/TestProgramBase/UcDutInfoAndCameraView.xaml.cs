/*
 * Registers four dependency properties for the view to bind: a unit number text, a reading string,
 * a WriteableBitmap image and a toolbar visibility. The code here adds no behaviour beyond
 * registering them and wrapping them in CLR properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// UcDutInfoAndCameraView.xaml 的互動邏輯
    /// </summary>
    public partial class UcDutInfoAndCameraView : UserControl
    {
        /// <summary>
        /// Defaults to an empty string, so the getter returns "" rather than null until a value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty UUTNumberTextProperty
          = DependencyProperty.Register("UUTNumberText", typeof(String),
          typeof(UcDutInfoAndCameraView), new PropertyMetadata("", (obj, e) =>
          {
          }));

        public static readonly DependencyProperty ReadingValueProperty =
           DependencyProperty.Register(
              "ReadingValue",
              typeof(string),
              typeof(UcDutInfoAndCameraView),
              new PropertyMetadata(""));

        /// <summary>
        /// Defaults to null, meaning no image until one is assigned.
        /// </summary>
        public static readonly DependencyProperty ShowingMapProperty =
          DependencyProperty.Register(
             "ShowingMap",
             typeof(WriteableBitmap),
             typeof(UcDutInfoAndCameraView),
            new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Visible; a caller must set Collapsed or Hidden explicitly to change it.
        /// </summary>
        public static readonly DependencyProperty ToolBarVisibilityProperty =
                DependencyProperty.Register(
                   "ToolBarVisibility",
                   typeof(Visibility),
                   typeof(UcDutInfoAndCameraView),
                  new PropertyMetadata(Visibility.Visible));

        public UcDutInfoAndCameraView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings and XAML set values through SetValue directly and bypass these wrappers, so
        /// logic added to a setter would not run for them; use a property-changed callback instead.
        /// </summary>
        public string UUTNumberText
        {
            get { return (String)GetValue(UUTNumberTextProperty); }
            set { SetValue(UUTNumberTextProperty, value); }
        }

        public string ReadingValue
        {
            get { return (string)GetValue(ReadingValueProperty); }
            set { SetValue(ReadingValueProperty, value); }
        }

        public WriteableBitmap ShowingMap
        {
            get { return (WriteableBitmap)GetValue(ShowingMapProperty); }
            set { SetValue(ShowingMapProperty, value); }
        }

        public Visibility ToolBarVisibility
        {
            get { return (Visibility)GetValue(ToolBarVisibilityProperty); }
            set { SetValue(ToolBarVisibilityProperty, value); }
        }
    }
}
