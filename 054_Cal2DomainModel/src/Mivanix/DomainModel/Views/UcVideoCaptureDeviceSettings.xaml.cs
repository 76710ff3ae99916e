/*
 * Provides a WPF settings panel that picks a video-capture plugin and an image-recognition plugin
 * from assembly files, shows a live preview and keeps showing a value read from the camera image.
 * Choices cascade through dependency-property change callbacks. A video assembly path leads to the
 * IVideoCapture types in it, then to a created instance, then to its detected devices, then to a
 * device, then to its resolutions, and each level selects its first entry. The recognition side
 * goes from assembly to type to a single algorithm instance, and choosing one enables a timer. On
 * each tick the timer reads the latest frame off the UI thread, runs the algorithm and marshals
 * the result back. The two choices, with each plugin's own settings, are saved to and restored
 * from one JSON string.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.InstrumentRecognizer;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.MetrologyBase;
using Newtonsoft.Json.Linq;


namespace Cal2.DomainModel.Views
{
    /// <summary>
    /// Interaction logic for UcVideoCaptureDeviceSettings.xaml
    /// </summary>
    public partial class UcVideoCaptureDeviceSettings : UserControl
    {

        #region Defines

        /// <summary>
        /// Mirror of the VideoCapture dependency property, written by VideoCapturePropertyChanged.
        /// The timer callback runs on a thread-pool thread and reads this field, because a
        /// dependency property may only be read on the thread that owns the control.
        /// </summary>
        private IVideoCapture _VideoCapture;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the dispatcher thread,
        /// so RecognizeImage must not touch dependency properties directly.
        /// </summary>
        private System.Timers.Timer _RecognizeImageTimer;
        /// <summary>
        /// One second between recognition attempts; the constructor copies it into the timer as
        /// Interval = 1000.
        /// </summary>
        private TimeSpan _RecognizeImageInterval = TimeSpan.FromMilliseconds(1000);
        /// <summary>
        /// Guard checked and cleared at the start of each tick and restored in finally, so a tick
        /// that finds a recognition still running does nothing instead of starting a second one.
        /// </summary>
        private bool _ShouldRecognizeImage = true;
        /// <summary>
        /// Mirror of SelectedRecognitionAlgorithm for the timer thread, kept in step by
        /// SelectedRecognitionAlgorithmPropertyChanged.
        /// </summary>
        private IImageRecognition _SelectedRecognitionAlgorithm;
        #endregion Defines

        #region Constants

        /// <summary>
        /// Top-level JSON key for the video-capture section; it is also passed as
        /// InitializeStringArgs.Parent when a plugin loads its part of the string.
        /// </summary>
        private const string KEY_VIDEOCAPTURE = "VideoCapture";
        /// <summary>
        /// Top-level JSON key for the image-recognition section, used in the same two ways as
        /// KEY_VIDEOCAPTURE.
        /// </summary>
        private const string KEY_IMAGERECOGNITION = "ImageRecognition";

        #endregion Constants

        #region Construct / Destruct

        public UcVideoCaptureDeviceSettings()
        {
            this.InitializeComponent();

            // Points the XAML bindings under grdRoot at this control's own dependency properties.
            grdRoot.DataContext = this;

            // The timer is created but not enabled; it starts only when a recognition algorithm is
            // selected or the control loads with one already chosen.
            _RecognizeImageTimer = new System.Timers.Timer();
            _RecognizeImageTimer.Elapsed += RecognizeImage;
            _RecognizeImageTimer.Interval = _RecognizeImageInterval.TotalMilliseconds;
            // AutoReset keeps it firing every interval until Enabled is set to false in
            // UserControl_Unloaded.
            _RecognizeImageTimer.AutoReset = true;

        }

        #endregion Construct / Destruct

        #region Event Handlers

        private void Initialize()
        {
        }

        /// <summary>
        /// Plain string dependency property with a null default and no change callback, so setting
        /// it starts nothing in this control.
        /// </summary>
        public String DUTName
        {
            get { return (String)GetValue(DUTNameProperty); }
            set { SetValue(DUTNameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DUTName
        public static readonly DependencyProperty DUTNameProperty =
            DependencyProperty.Register("DUTName", typeof(String), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(null));



        public String DeviceName
        {
            get { return (String)GetValue(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DeviceName.
        public static readonly DependencyProperty DeviceNameProperty =
            DependencyProperty.Register("DeviceName", typeof(String), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(null));



        public String DeviceSN
        {
            get { return (String)GetValue(DeviceSNProperty); }
            set { SetValue(DeviceSNProperty, value); }
        }

        // Using a DependencyProperty as the backing store for DeviceSN.
        public static readonly DependencyProperty DeviceSNProperty =
            DependencyProperty.Register("DeviceSN", typeof(String), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(null));


        /// <summary>
        /// Bindable list with a null default and no change callback; IdentificationAlgorithm below
        /// holds the chosen entry.
        /// </summary>
        public ObservableCollection<IdentificationAlgorithmType> IdentificationAlgorithmList
        {
            get { return (ObservableCollection<IdentificationAlgorithmType>)GetValue(IdentificationAlgorithmListProperty); }
            set { SetValue(IdentificationAlgorithmListProperty, value); }
        }
        // Using a DependencyProperty as the backing store for IdentificationAlgorithmList.
        public static readonly DependencyProperty IdentificationAlgorithmListProperty =
            DependencyProperty.Register("IdentificationAlgorithmList", typeof(ObservableCollection<IdentificationAlgorithmType>), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(null));




        public IdentificationAlgorithmType IdentificationAlgorithm
        {
            get { return (IdentificationAlgorithmType)GetValue(IdentificationAlgorithmProperty); }
            set { SetValue(IdentificationAlgorithmProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IdentificationAlgorithm.
        public static readonly DependencyProperty IdentificationAlgorithmProperty =
            DependencyProperty.Register("IdentificationAlgorithm", typeof(IdentificationAlgorithmType), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(null));


        /// <summary>
        /// Written by the VideoCaptureDevices setter: true only when the device collection is
        /// non-null and has at least one entry.
        /// </summary>
        public bool HasDevices
        {
            get { return (bool)GetValue(HasDevicesProperty); }
            set { SetValue(HasDevicesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HasDevices.
        public static readonly DependencyProperty HasDevicesProperty =
            DependencyProperty.Register("HasDevices", typeof(bool), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(false));

        /// <summary>
        /// Boolean flag with a false default and no change callback.
        /// </summary>
        public bool EnableSelectedVideoCaptureDevice
        {
            get { return (bool)GetValue(EnableSelectedVideoCaptureDeviceProperty); }
            set { SetValue(EnableSelectedVideoCaptureDeviceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for EnableSelectedVideoCaptureDevice.
        public static readonly DependencyProperty EnableSelectedVideoCaptureDeviceProperty =
            DependencyProperty.Register("EnableSelectedVideoCaptureDevice", typeof(bool), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(false));


        /// <summary>
        /// Derived flag recomputed by RaisePropertyChanged_IsShowVideoCaptureAdvancedSettings
        /// whenever the assembly or type list is replaced.
        /// </summary>
        public bool IsShowVideoCaptureAdvancedSettings
        {
            get { return (bool)GetValue(IsShowVideoCaptureAdvancedSettingsProperty); }
            set { SetValue(IsShowVideoCaptureAdvancedSettingsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsShowVideoCaptureAdvancedSettings.
        public static readonly DependencyProperty IsShowVideoCaptureAdvancedSettingsProperty =
            DependencyProperty.Register("IsShowVideoCaptureAdvancedSettings", typeof(bool), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(false));
        /// <summary>
        /// Shows the advanced video choices only when there is something to choose. With 1 assembly
        /// and 2 types the result is true; with 1 and 1 it is false; a null list counts as having
        /// no choice.
        /// </summary>
        private void RaisePropertyChanged_IsShowVideoCaptureAdvancedSettings()
        {
            bool isShowAdvancedSettings = false;

            isShowAdvancedSettings |= (this.VideoCaptureAssemblies != null) && (this.VideoCaptureAssemblies.Count > 1);
            isShowAdvancedSettings |= (this.VideoCaptureTypes != null) && (this.VideoCaptureTypes.Count > 1);

            IsShowVideoCaptureAdvancedSettings = isShowAdvancedSettings;
        }


        /// <summary>
        /// Entries are file paths that SelectedVideoCaptureAssemblyPropertyChanged passes to
        /// Assembly.LoadFrom.
        /// </summary>
        public ObservableCollection<string> VideoCaptureAssemblies
        {
            get { return (ObservableCollection<string>)GetValue(VideoCaptureAssembliesProperty); }
            set { SetValue(VideoCaptureAssembliesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for VideoCaptureAssemblies.
        public static readonly DependencyProperty VideoCaptureAssembliesProperty =
            DependencyProperty.Register("VideoCaptureAssemblies", typeof(ObservableCollection<string>), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
                {
                    // Assigning a new list selects its first path, which starts the whole video
                    // cascade. An empty list gives null, which clears the types. Assigning null
                    // leaves the current selection in place and only recomputes the advanced flag.
                    UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
                    if (e.NewValue is ObservableCollection<string>)
                    {
                        var temp = e.NewValue as ObservableCollection<string>;
                        owner.SelectedVideoCaptureAssembly = temp.FirstOrDefault();
                    }

                    owner.RaisePropertyChanged_IsShowVideoCaptureAdvancedSettings();
                })));


        public string SelectedVideoCaptureAssembly
        {
            get { return (string)GetValue(SelectedVideoCaptureAssemblyProperty); }
            set { SetValue(SelectedVideoCaptureAssemblyProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedVideoCaptureAssembly.
        public static readonly DependencyProperty SelectedVideoCaptureAssemblyProperty =
            DependencyProperty.Register("SelectedVideoCaptureAssembly", typeof(string), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null, new PropertyChangedCallback(SelectedVideoCaptureAssemblyPropertyChanged)));
        /// <summary>
        /// Loads the selected assembly file and offers every type in it that is assignable to
        /// IVideoCapture. That filter would also keep interfaces or abstract classes declared
        /// there, and the first match is created in SelectedVideoCaptureTypePropertyChanged.
        /// Exceptions from loading or from GetTypes propagate out of the property setter.
        /// </summary>
        private static void SelectedVideoCaptureAssemblyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;

            Assembly assembly = null;
            if (e.NewValue is string)
            {
                var assemblyFileName = e.NewValue as string;
                // LoadFrom resolves the path and loads that file into the current application
                // domain.
                assembly = Assembly.LoadFrom(assemblyFileName);
            }

            // No assembly, because the value is null or not a string, empties the type list.
            // Setting the type to null then cascades to clearing the devices.
            if (assembly == null)
            {
                owner.VideoCaptureTypes = new ObservableCollection<Type>();
                owner.SelectedVideoCaptureType = null;
            }
            else
            {
                var types = assembly.GetTypes();
                var VideoCaptureTypes = from t in types where (typeof(IVideoCapture).IsAssignableFrom(t)) select t;

                owner.VideoCaptureTypes = new ObservableCollection<Type>(VideoCaptureTypes);
                // Selecting the first type creates the capture instance, detects devices and
                // starts live video on the first one.
                owner.SelectedVideoCaptureType = owner.VideoCaptureTypes.FirstOrDefault();
            }
        }


        public ObservableCollection<Type> VideoCaptureTypes
        {
            get { return (ObservableCollection<Type>)GetValue(VideoCaptureTypesProperty); }
            set { SetValue(VideoCaptureTypesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for VideoCaptureTypes.
        public static readonly DependencyProperty VideoCaptureTypesProperty =
            DependencyProperty.Register("VideoCaptureTypes", typeof(ObservableCollection<Type>), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
                {
                    UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
                    owner.RaisePropertyChanged_IsShowVideoCaptureAdvancedSettings();
                })));




        /// <summary>
        /// The chosen IVideoCapture implementation. Setting it, even to the same type after a null,
        /// builds a fresh capture instance.
        /// </summary>
        public Type SelectedVideoCaptureType
        {
            get { return (Type)GetValue(SelectedVideoCaptureTypeProperty); }
            set { SetValue(SelectedVideoCaptureTypeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedVideoCaptureType.
        public static readonly DependencyProperty SelectedVideoCaptureTypeProperty =
            DependencyProperty.Register("SelectedVideoCaptureType", typeof(Type), typeof(UcVideoCaptureDeviceSettings),
                 new PropertyMetadata(null, new PropertyChangedCallback(SelectedVideoCaptureTypePropertyChanged)));
        /// <summary>
        /// Creates the capture object through its public parameterless constructor; a type that
        /// does not cast to IVideoCapture falls into the null branch. On the null branch
        /// VideoCapture keeps the old instance and only the device list is emptied.
        /// </summary>
        private static void SelectedVideoCaptureTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
            IVideoCapture VideoCapture = null;
            if (e.NewValue is Type)
            {
                var VideoCaptureType = e.NewValue as Type;
                VideoCapture = Activator.CreateInstance(VideoCaptureType) as IVideoCapture;
            }

            if (VideoCapture == null)
            {
                owner.VideoCaptureDevices = new ObservableCollection<VideoCaptureDeviceInfo>();
                owner.SelectedVideoCaptureDevice = null;
            }
            else
            {
                // This must come before VideoCapture is replaced. Clearing the device runs
                // SelectedVideoCaptureDevicePropertyChanged with the old device, which calls
                // StopLive on the still-current old capture object.
                owner.SelectedVideoCaptureDevice = null;
                owner.VideoCapture = VideoCapture;
                // Detect fills SystemDevices, which is copied into a new collection on the next
                // line.
                VideoCapture.Detect();
                owner.VideoCaptureDevices = new ObservableCollection<VideoCaptureDeviceInfo>(VideoCapture.SystemDevices);
                // Picking the first detected device initializes it, starts live video and selects
                // its first resolution. With no devices this is null and nothing starts.
                owner.SelectedVideoCaptureDevice = owner.VideoCaptureDevices.FirstOrDefault();
            }
        }



        /// <summary>
        /// The list of devices found by Detect; replaced as a whole, never edited in place, by the
        /// callbacks in this control.
        /// </summary>
        public ObservableCollection<VideoCaptureDeviceInfo> VideoCaptureDevices
        {
            get { return (ObservableCollection<VideoCaptureDeviceInfo>)GetValue(VideoCaptureDevicesProperty); }
            set
            {
                this.SetValue(VideoCaptureDevicesProperty, value);
                // HasDevices stays in step only when the list is assigned through this CLR setter,
                // as the callbacks here do. A binding or SetValue call that bypasses the setter
                // leaves HasDevices unchanged.
                this.HasDevices = value == null ? false : value.Count > 0;
            }
        }

        // Using a DependencyProperty as the backing store for VideoCaptureDevices.
        public static readonly DependencyProperty VideoCaptureDevicesProperty =
            DependencyProperty.Register("VideoCaptureDevices", typeof(ObservableCollection<VideoCaptureDeviceInfo>), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null));
               



        public VideoCaptureDeviceInfo SelectedVideoCaptureDevice
        {
            get { return (VideoCaptureDeviceInfo)GetValue(SelectedVideoCaptureDeviceProperty); }
            set { SetValue(SelectedVideoCaptureDeviceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedVideoCaptureDevice.
        public static readonly DependencyProperty SelectedVideoCaptureDeviceProperty =
            DependencyProperty.Register("SelectedVideoCaptureDevice", typeof(VideoCaptureDeviceInfo), typeof(UcVideoCaptureDeviceSettings),
                 new PropertyMetadata(null, new PropertyChangedCallback(SelectedVideoCaptureDevicePropertyChanged)));
        /// <summary>
        /// Changes the active camera. When a device was selected before, it stops live video and
        /// clears the preview and result. A new device is then initialized, started and its
        /// resolutions offered. Example switching A to B: StopLive, clear preview, clear result,
        /// Initialize(B), StartLive, list B's resolutions, select the first, and the resolution
        /// callback restarts live video at that size.
        /// </summary>
        private static void SelectedVideoCaptureDevicePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
            VideoCaptureDeviceInfo device = null;
            if (e.NewValue is VideoCaptureDeviceInfo)
            {
                device = e.NewValue as VideoCaptureDeviceInfo;
            }

            var oldDevice = e.OldValue as VideoCaptureDeviceInfo;
            if(oldDevice != null)
            {
                // A non-null old device implies VideoCapture was already set, because devices are
                // only selected after VideoCapture is assigned.
                owner.VideoCapture.StopLive();
                ClearVideoPreview(owner);
                ClearRecognizedResult(owner);
            }

            if (device == null)
            {
                // No device gives an empty resolution list. A null resolution is ignored by its
                // callback, so live video is not restarted.
                owner.VideoResolutions = new ObservableCollection<Cal2.Device.Interfaces.MultiMedia.ResolutionInfo>();
                owner.SelectedVideoResolution = null;
            }
            else
            {
                // Initialize must run before StartLive and before the resolution callback, which
                // reads VideoCapture.Device.
                owner.VideoCapture.Initialize(device); 
                owner.VideoCapture.StartLive();

                owner.VideoResolutions = new ObservableCollection<Cal2.Device.Interfaces.MultiMedia.ResolutionInfo>(device.Resolutions);
                owner.SelectedVideoResolution = owner.VideoResolutions.FirstOrDefault();
            }
        }



        public IVideoCapture VideoCapture
        {
            get { return (IVideoCapture)GetValue(VideoCaptureProperty); }
            set { SetValue(VideoCaptureProperty, value); }
        }

        // Using a DependencyProperty as the backing store for VideoCapture.
        public static readonly DependencyProperty VideoCaptureProperty =
            DependencyProperty.Register("VideoCapture", typeof(IVideoCapture), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null, new PropertyChangedCallback(VideoCapturePropertyChanged)));
        /// <summary>
        /// Copies the new capture object into _VideoCapture so the timer thread sees each
        /// replacement.
        /// </summary>
        private static void VideoCapturePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
            owner._VideoCapture = e.NewValue as IVideoCapture;
        }




        public ObservableCollection<Cal2.Device.Interfaces.MultiMedia.ResolutionInfo> VideoResolutions
        {
            get { return (ObservableCollection<Cal2.Device.Interfaces.MultiMedia.ResolutionInfo>)GetValue(VideoResolutionsProperty); }
            set { SetValue(VideoResolutionsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for VideoResolutions.
        public static readonly DependencyProperty VideoResolutionsProperty =
            DependencyProperty.Register("VideoResolutions", typeof(ObservableCollection<Cal2.Device.Interfaces.MultiMedia.ResolutionInfo>), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null));




        public Cal2.Device.Interfaces.MultiMedia.ResolutionInfo SelectedVideoResolution
        {
            get { return (Cal2.Device.Interfaces.MultiMedia.ResolutionInfo)GetValue(SelectedVideoResolutionProperty); }
            set { SetValue(SelectedVideoResolutionProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedVideoResolution.
        public static readonly DependencyProperty SelectedVideoResolutionProperty =
            DependencyProperty.Register("SelectedVideoResolution", typeof(Cal2.Device.Interfaces.MultiMedia.ResolutionInfo), typeof(UcVideoCaptureDeviceSettings),
                 new PropertyMetadata(null, new PropertyChangedCallback(SelectedVideoResolutionPropertyChanged)));
        /// <summary>
        /// Applies a resolution by writing it to the device and restarting live video so it takes
        /// effect. Null values are ignored, so clearing the selection leaves the stream running at
        /// its current size.
        /// </summary>
        private static void SelectedVideoResolutionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
            Cal2.Device.Interfaces.MultiMedia.ResolutionInfo resolution = null;
            if (e.NewValue is Cal2.Device.Interfaces.MultiMedia.ResolutionInfo)
            {
                resolution = e.NewValue as Cal2.Device.Interfaces.MultiMedia.ResolutionInfo;
            }

            if (resolution != null)
            {
                // Requires VideoCapture.Device to be set, which Initialize in the device callback
                // provides before any resolution is selected.
                owner.VideoCapture.Device.UsingResolution = resolution;
                owner.VideoCapture.StopLive();
                owner.VideoCapture.StartLive();
            }
        }



        /// <summary>
        /// Frame shown in the preview; ClearVideoPreview resets it to null whenever a previously
        /// selected device is replaced.
        /// </summary>
        public FrameInfo VideoPreviewFrame
        {
            get { return (FrameInfo)GetValue(VideoPreviewFrameProperty); }
            set { SetValue(VideoPreviewFrameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for VideoPreviewFrame.
        public static readonly DependencyProperty VideoPreviewFrameProperty =
            DependencyProperty.Register("VideoPreviewFrame", typeof(FrameInfo), typeof(UcVideoCaptureDeviceSettings),
                 new PropertyMetadata(null));

        private static void ClearVideoPreview(UcVideoCaptureDeviceSettings owner)
        {
            owner.VideoPreviewFrame = null;
        }

        public bool IsShowRecognitionAlgorithmAdvancedSettings
        {
            get { return (bool)GetValue(IsShowRecognitionAlgorithmAdvancedSettingsProperty); }
            set { SetValue(IsShowRecognitionAlgorithmAdvancedSettingsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for IsShowRecognitionAlgorithmAdvancedSettings.
        public static readonly DependencyProperty IsShowRecognitionAlgorithmAdvancedSettingsProperty =
            DependencyProperty.Register("IsShowRecognitionAlgorithmAdvancedSettings", typeof(bool), typeof(UcVideoCaptureDeviceSettings), new PropertyMetadata(false));
        /// <summary>
        /// Same rule as the video flag: true when either the recognition assembly list or the
        /// recognition type list offers more than one entry.
        /// </summary>
        private void RaisePropertyChanged_IsShowRecognitionAlgorithmAdvancedSettings()
        {
            bool isShowAdvancedSettings = false;

            isShowAdvancedSettings |= (this.RecognitionAlgorithmAssemblies != null) && (this.RecognitionAlgorithmAssemblies.Count > 1);
            isShowAdvancedSettings |= (this.RecognitionAlgorithmTypes != null) && (this.RecognitionAlgorithmTypes.Count > 1);

            IsShowRecognitionAlgorithmAdvancedSettings = isShowAdvancedSettings;
        }

        /// <summary>
        /// Entries are assembly file paths; assigning a list selects its first path and starts the
        /// recognition cascade.
        /// </summary>
        public ObservableCollection<string> RecognitionAlgorithmAssemblies
        {
            get { return (ObservableCollection<string>)GetValue(RecognitionAlgorithmAssembliesProperty); }
            set { SetValue(RecognitionAlgorithmAssembliesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RecognitionAlgorithmAssemblies.
        public static readonly DependencyProperty RecognitionAlgorithmAssembliesProperty =
            DependencyProperty.Register("RecognitionAlgorithmAssemblies", typeof(ObservableCollection<string>), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
                {
                    // Assigning null skips the selection and only recomputes the advanced flag; an
                    // empty list selects null and clears the recognition types.
                    UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
                    if (e.NewValue is ObservableCollection<string>)
                    {
                        var temp = e.NewValue as ObservableCollection<string>;
                        owner.SelectedRecognitionAlgorithmAssembly = temp.FirstOrDefault();
                    }

                    owner.RaisePropertyChanged_IsShowRecognitionAlgorithmAdvancedSettings();
                })));


        public string SelectedRecognitionAlgorithmAssembly
        {
            get { return (string)GetValue(SelectedRecognitionAlgorithmAssemblyProperty); }
            set { SetValue(SelectedRecognitionAlgorithmAssemblyProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedRecognitionAlgorithmAssembly.
        public static readonly DependencyProperty SelectedRecognitionAlgorithmAssemblyProperty =
            DependencyProperty.Register("SelectedRecognitionAlgorithmAssembly", typeof(string), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null, new PropertyChangedCallback(SelectedRecognitionAlgorithmAssemblyPropertyChanged)));
        /// <summary>
        /// Loads the assembly file and lists every type in it assignable to IImageRecognition. A
        /// null or non-string value empties the list, which cascades down to a null algorithm.
        /// </summary>
        private static void SelectedRecognitionAlgorithmAssemblyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;

            Assembly assembly = null;
            if (e.NewValue is string)
            {
                var assemblyFileName = e.NewValue as string;
                assembly = Assembly.LoadFrom(assemblyFileName);
            }

            if (assembly == null)
            {
                owner.RecognitionAlgorithmTypes = new ObservableCollection<Type>();
                owner.SelectedRecognitionAlgorithmType = null;
            }
            else
            {
                var types = assembly.GetTypes();
                var recognitionAlgorithmTypes = from t in types where (typeof(IImageRecognition).IsAssignableFrom(t)) select t;

                owner.RecognitionAlgorithmTypes = new ObservableCollection<Type>(recognitionAlgorithmTypes);
                // Choosing the first type creates the algorithm and, through its callback, enables
                // the recognition timer.
                owner.SelectedRecognitionAlgorithmType = owner.RecognitionAlgorithmTypes.FirstOrDefault();
            }
        }

        public ObservableCollection<Type> RecognitionAlgorithmTypes
        {
            get { return (ObservableCollection<Type>)GetValue(RecognitionAlgorithmTypesProperty); }
            set { SetValue(RecognitionAlgorithmTypesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RecognitionAlgorithmTypes.
        public static readonly DependencyProperty RecognitionAlgorithmTypesProperty =
            DependencyProperty.Register("RecognitionAlgorithmTypes", typeof(ObservableCollection<Type>), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null, new PropertyChangedCallback((d, e) =>
                {
                    UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
                    owner.RaisePropertyChanged_IsShowRecognitionAlgorithmAdvancedSettings();
                })));



        public Type SelectedRecognitionAlgorithmType
        {
            get { return (Type)GetValue(SelectedRecognitionAlgorithmTypeProperty); }
            set { SetValue(SelectedRecognitionAlgorithmTypeProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedRecognitionAlgorithmType.
        public static readonly DependencyProperty SelectedRecognitionAlgorithmTypeProperty =
            DependencyProperty.Register("SelectedRecognitionAlgorithmType", typeof(Type), typeof(UcVideoCaptureDeviceSettings),
                 new PropertyMetadata(null, new PropertyChangedCallback(SelectedRecognitionAlgorithmTypePropertyChanged)));
        /// <summary>
        /// Creates one algorithm instance from the chosen type's parameterless constructor.
        /// RecognitionAlgorithms then holds exactly that instance, or is empty when creation yields
        /// nothing that casts to IImageRecognition.
        /// </summary>
        private static void SelectedRecognitionAlgorithmTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
            IImageRecognition recognitionAlgorithm = null;
            if (e.NewValue is Type)
            {
                var recognitionAlgorithmType = e.NewValue as Type;
                recognitionAlgorithm = Activator.CreateInstance(recognitionAlgorithmType) as IImageRecognition;
            }

            if (recognitionAlgorithm == null)
            {
                owner.RecognitionAlgorithms = new ObservableCollection<IImageRecognition>();
                owner.SelectedRecognitionAlgorithm = null;
            }
            else
            {
                owner.RecognitionAlgorithms = new ObservableCollection<IImageRecognition>() { recognitionAlgorithm };
                owner.SelectedRecognitionAlgorithm = recognitionAlgorithm;
            }
        }



        /// <summary>
        /// Holds at most one entry, the instance created for the selected recognition type.
        /// </summary>
        public ObservableCollection<IImageRecognition> RecognitionAlgorithms
        {
            get { return (ObservableCollection<IImageRecognition>)GetValue(RecognitionAlgorithmsProperty); }
            set { SetValue(RecognitionAlgorithmsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RecognitionAlgorithms.
        public static readonly DependencyProperty RecognitionAlgorithmsProperty =
            DependencyProperty.Register("RecognitionAlgorithms", typeof(ObservableCollection<IImageRecognition>), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(null));



        public IImageRecognition SelectedRecognitionAlgorithm
        {
            get { return (IImageRecognition)GetValue(SelectedRecognitionAlgorithmProperty); }
            set { SetValue(SelectedRecognitionAlgorithmProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedRecognitionAlgorithm.
        public static readonly DependencyProperty SelectedRecognitionAlgorithmProperty =
            DependencyProperty.Register("SelectedRecognitionAlgorithm", typeof(IImageRecognition), typeof(UcVideoCaptureDeviceSettings),
                 new PropertyMetadata(null, new PropertyChangedCallback(SelectedRecognitionAlgorithmPropertyChanged)));
        /// <summary>
        /// Mirrors the selection into _SelectedRecognitionAlgorithm for the timer thread. A
        /// non-null algorithm enables the timer. Null does not disable it, but each later tick
        /// returns early because the mirrored field is null.
        /// </summary>
        private static void SelectedRecognitionAlgorithmPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCaptureDeviceSettings owner = d as UcVideoCaptureDeviceSettings;
            owner._SelectedRecognitionAlgorithm = e.NewValue as IImageRecognition;

            IImageRecognition recognitionAlgorithm = null;
            if (e.NewValue is IImageRecognition)
            {
                recognitionAlgorithm = e.NewValue as IImageRecognition;
            }

            if (recognitionAlgorithm != null)
            {
                owner._RecognizeImageTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Last value read from the image. The default PhysicalQuantity is created once at
        /// registration and shared by every instance of this control until a value is set.
        /// </summary>
        public PhysicalQuantity RecognizedResult
        {
            get { return (PhysicalQuantity)GetValue(RecognizedResultProperty); }
            set { SetValue(RecognizedResultProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RecognizedResult.
        public static readonly DependencyProperty RecognizedResultProperty =
            DependencyProperty.Register("RecognizedResult", typeof(PhysicalQuantity), typeof(UcVideoCaptureDeviceSettings),
                new PropertyMetadata(new PhysicalQuantity()));


        /// <summary>
        /// Timer tick on a thread-pool thread. It takes the mirrored algorithm and capture fields,
        /// skips the tick when either the algorithm or the latest frame is missing, recognizes the
        /// frame and hands the value to the UI thread. Dispatcher.Invoke is synchronous, so the
        /// guard stays cleared until the UI thread has applied the result.
        /// </summary>
        private void RecognizeImage(object sender, ElapsedEventArgs e)
        {
            if (_ShouldRecognizeImage)
            {
                try
                {

                    // Cleared before the early returns below; the finally block restores it on
                    // every path, including those returns.
                    _ShouldRecognizeImage = false;
                    var imageRecognition = _SelectedRecognitionAlgorithm;
                    if (imageRecognition == null)
                    {
                        return;
                    }

                    // The null-conditional read covers the case where no capture object has been
                    // created yet.
                    var frameInfo = _VideoCapture?.LatestFrame;


                    if (frameInfo == null)
                    {
                        return;
                    }


                    PhysicalQuantity measuringValue = RecognizeMeasuringValue(imageRecognition, frameInfo);

                    // RecognizedResult is a dependency property and must be set on the thread that
                    // owns the control.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.RecognizedResult = measuringValue;
                    }));


                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    _ShouldRecognizeImage = true;
                }
            }
        }

        /// <summary>
        /// Runs the algorithm on the frame's raw bytes and rounds the double by formatting it to
        /// two decimals and parsing it back. For example, 3.14159 becomes "3.14" and then 3.14.
        /// Both steps use the current culture, so the decimal separator matches. Any exception from
        /// recognition or parsing is swallowed and leaves the value at 0.0, which is then wrapped
        /// through PhysicalQuantity.CreateRightInstance.
        /// </summary>
        private PhysicalQuantity RecognizeMeasuringValue(IImageRecognition imageRecognition, FrameInfo frameInfo)
        {
            byte[] originalImageData = frameInfo.ImageData;


            double result = 0.0;
            try
            {
                result = double.Parse(imageRecognition.Recognize<byte[], double>(originalImageData).ToString("0.00"));
            }
            catch (Exception)
            {
            }

            PhysicalQuantity pq = PhysicalQuantity.CreateRightInstance(result, "");

            return pq;
        }


        /// <summary>
        /// Replaces the shown result with a fresh default PhysicalQuantity when the device changes,
        /// so a value read from the old camera is not left on screen.
        /// </summary>
        private static void ClearRecognizedResult(UcVideoCaptureDeviceSettings owner)
        {
            owner.RecognizedResult = new PhysicalQuantity();
        }



        /// <summary>
        /// Pairs with UserControl_Unloaded, which disables the timer. The timer restarts here only
        /// if an algorithm was already chosen, since otherwise
        /// SelectedRecognitionAlgorithmPropertyChanged enables it later.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();
            if (_SelectedRecognitionAlgorithm != null)
            {
                _RecognizeImageTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Stops live video only when the device reports itself connected; the capture object and
        /// the selections are kept so a later load can resume.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (VideoCapture != null
                && VideoCapture.Device != null
                && VideoCapture.Device.Connected)
            {
                VideoCapture.StopLive();
            }

            // The timer is disabled while the control is unloaded. UserControl_Loaded enables it
            // again when an algorithm is selected.
            _RecognizeImageTimer.Enabled = false;
        }

        /// <summary>
        /// Setting the same type again would not fire the change callback, because a dependency
        /// property notifies only on a change. The null step first clears devices and stops the old
        /// stream. Restoring the type then creates a new capture object, detects devices again and
        /// reselects the first one.
        /// </summary>
        private void RefreshVideo_Click(object sender, RoutedEventArgs e)
        {
            Type selectedType = this.SelectedVideoCaptureType;
            this.SelectedVideoCaptureType = null;
            this.SelectedVideoCaptureType = selectedType;
        }

        /// <summary>
        /// Public counterpart to StartPreview; does nothing unless a capture object with a
        /// connected device exists.
        /// </summary>
        public void StopPreview()
        {
            if (VideoCapture != null
                && VideoCapture.Device != null
                && VideoCapture.Device.Connected)
            {
                VideoCapture.StopLive();
            }
        }

        /// <summary>
        /// Starts live video only when the device exists and is not connected, so calling it while
        /// already live does nothing.
        /// </summary>
        public void StartPreview()
        {
            if (VideoCapture != null
                && VideoCapture.Device != null
                && !VideoCapture.Device.Connected)
            {
                VideoCapture.StartLive();
            }
        }


        /// <summary>
        /// Opens the selected device's own property dialog owned by the hosting window's native
        /// handle. Live video is stopped while the dialog is open and restarted after
        /// DisplayPropertyPage returns.
        /// </summary>
        private void DisplayPropertyPage_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedVideoCaptureDevice != null)
            {
                Window owner = Window.GetWindow(this);
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(owner);
                IntPtr ownerWindow = helper.Handle;
                VideoCapture.StopLive();
                SelectedVideoCaptureDevice.DisplayPropertyPage(ownerWindow);
                VideoCapture.StartLive();
            }
        }

        /// <summary>
        /// Restores both plugin choices from JSON holding a VideoCapture and an ImageRecognition
        /// section, each with "Assembly" and "Type" values. Each value is matched by exact string
        /// equality against the lists already offered, so selecting it drives the same cascades as
        /// a user choice. If any step throws, for example when a section is absent, the remaining
        /// steps are skipped and the exception is discarded.
        /// </summary>
        public void LoadCommunicationConfigurationString(String communicationConfigurationString)
        {

            try
            {
                var jObject = JToken.Parse(communicationConfigurationString);

                var videoCaptureString = jObject[KEY_VIDEOCAPTURE]?.ToString();
                // The section is turned back into JSON text and parsed again as its own token
                // before its Assembly and Type values are read.
                var videoCaptureObject = JToken.Parse(videoCaptureString);
                var videoCaptureAssemblyString = videoCaptureObject["Assembly"]?.ToString();
                // No matching path gives null, which empties the type list so the type lookup
                // below also finds nothing.
                this.SelectedVideoCaptureAssembly = this.VideoCaptureAssemblies?.FirstOrDefault(s => s?.ToString() == videoCaptureAssemblyString);
                var videoCaptureTypeString = videoCaptureObject["Type"]?.ToString();
                // Compares against Type.ToString(), the full type name without the assembly, taken
                // from the list built for the assembly just selected.
                this.SelectedVideoCaptureType = this.VideoCaptureTypes?.FirstOrDefault(s => s?.ToString() == videoCaptureTypeString);

                if (VideoCapture != null)
                {
                    // A separate temporary instance reads the whole string under the VideoCapture
                    // parent only to learn which device was saved. The live VideoCapture object is
                    // not reconfigured by it. The selected type must implement
                    // IInitializeWithString.
                    var tempVideoCapture = Activator.CreateInstance(this.SelectedVideoCaptureType) as IVideoCapture;
                    (tempVideoCapture as IInitializeWithString).LoadInitializeString(communicationConfigurationString, new InitializeStringArgs() { Parent = KEY_VIDEOCAPTURE });
                    // Clearing first makes the device callback run even when the matched device
                    // equals the current one, so the device is re-initialized and restarted.
                    this.SelectedVideoCaptureDevice = null;
                    // Devices are matched by their ToString text against those found by the last
                    // Detect; no match leaves the device null and live video stopped.
                    this.SelectedVideoCaptureDevice = this.VideoCaptureDevices?.FirstOrDefault(s => s?.ToString() == (tempVideoCapture.Device)?.ToString());
                }

                var imageRecognitionString = jObject[KEY_IMAGERECOGNITION]?.ToString();
                var recognitionAlgorithmObject = JToken.Parse(imageRecognitionString);
                var imageRecognitionAssemblyString = recognitionAlgorithmObject["Assembly"]?.ToString();
                // The recognition side is restored the same way. Selecting the assembly and then
                // the type creates a new algorithm instance and enables the timer.
                this.SelectedRecognitionAlgorithmAssembly = this.RecognitionAlgorithmAssemblies?.FirstOrDefault(s => s?.ToString() == imageRecognitionAssemblyString);
                var imageRecognitionTypeString = recognitionAlgorithmObject["Type"]?.ToString();
                this.SelectedRecognitionAlgorithmType = this.RecognitionAlgorithmTypes?.FirstOrDefault(s => s?.ToString() == imageRecognitionTypeString);

                // Unlike the video side, the saved settings are loaded into the live selected
                // algorithm itself under the ImageRecognition parent.
                if (this.SelectedRecognitionAlgorithm != null)
                {
                    (this.SelectedRecognitionAlgorithm as IInitializeWithString).LoadInitializeString(communicationConfigurationString, new InitializeStringArgs() { Parent = KEY_IMAGERECOGNITION });
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a compact JSON object with one section per plugin, each holding the JSON text
        /// returned by that plugin's SaveInitializeString. Both VideoCapture and
        /// SelectedRecognitionAlgorithm must be set and implement IInitializeWithString.
        /// LoadCommunicationConfigurationString reads "Assembly" and "Type" from each section, so
        /// these strings must carry them for a save and load to restore the same choices.
        /// </summary>
        public string SaveCommunicationConfigurationString()
        {
            var responseObject = JToken.FromObject(new { });

            var dutString = (VideoCapture as IInitializeWithString).SaveInitializeString();
            responseObject[KEY_VIDEOCAPTURE] = JToken.Parse(dutString);

            var recognitionAlgorithmString = (SelectedRecognitionAlgorithm as IInitializeWithString).SaveInitializeString();
            responseObject[KEY_IMAGERECOGNITION] = JToken.Parse(recognitionAlgorithmString);

            return responseObject.ToString(Newtonsoft.Json.Formatting.None);
        }
        #endregion Event Handlers
    }
}
