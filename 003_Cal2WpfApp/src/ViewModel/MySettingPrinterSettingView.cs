/*
 * Edits the five barcode label layout offsets for one printer maker type and stores them in the
 * INI section named after that type. The constructor seeds defaults, then either loads the section
 * when the config file exists or writes the defaults when it does not. Save writes the current
 * values back, pushes them as an int array to the shared maker's Config, and raises a close
 * request with true. Cancel raises a close request with false and writes nothing.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess;
using Cal2.Util;
using Cal2.MetrologyBase.BarcodeMaker;

namespace Cal2.Wpf.App.ViewModel
{
    public class MySettingPrinterSettingView : Cal2.Windows.Mvvm.ViewModel
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set { _title = value; this.RaisePropertyChanged("Title"); }
        }

        private int _DataX = 0;

        public int DataX
        {
            get { return _DataX; }
            set { this.SetPropertyValue(ref _DataX, value, "DataX"); }
        }

        private int _DataY = 0;

        public int DataY
        {
            get { return _DataY; }
            set { this.SetPropertyValue(ref _DataY, value, "DataY"); }
        }

        private int _TextX = 0;

        public int TextX
        {
            get { return _TextX; }
            set { this.SetPropertyValue(ref _TextX, value, "TextX"); }
        }

        private int _TextY1 = 0;

        public int TextY1
        {
            get { return _TextY1; }
            set { this.SetPropertyValue(ref _TextY1, value, "TextY1"); }
        }

        private int _TextY2 = 0;

        public int TextY2
        {
            get { return _TextY2; }
            set { this.SetPropertyValue(ref _TextY2, value, "TextY2"); }
        }

        /// <summary>
        /// Holds an int[5] snapshot in the order DataX, DataY, TextX, TextY1, TextY2; its setter
        /// raises no change notification.
        /// </summary>
        private object _BarCodeConfig = null;

        public object BarCodeConfig
        {
            get { return _BarCodeConfig; }
            set { _BarCodeConfig = value; }
        }

        public IDelegateCommand SaveCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Kept so that Save writes to the same INI section the constructor read from.
        /// </summary>
        private MakerType PrinterType;

        public MySettingPrinterSettingView(MakerType Type)
        {
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            PrinterType = Type;

            // Both listed types get identical defaults; any other type keeps all five values at 0.
            if(Type == MakerType.IntermecPF8t)
            {
                DataX = 70;
                DataY = 10;
                TextX = 50;
                TextY1 = 88;
                TextY2 = 95;
            }
            else if(Type == MakerType.IntermecPC43t)
            {
                DataX = 70;
                DataY = 10;
                TextX = 50;
                TextY1 = 88;
                TextY2 = 95;
            }
            // Config 파일이 없을 경우 여기서 생성함.
            if (System.IO.File.Exists(Cal2FileSystem.Instance.BarCodeMarkerConfigFile))
            {
                // Config 파일이 있는 경우
                try
                {
                    // A missing or non-numeric key makes int.Parse throw, and the catch then
                    // resets all five values, including ones already parsed. For example, DataX=72
                    // with DataY=abc sets DataX to 72, then the catch puts it back to 70.
                    string X1 = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "DataX");
                    string Y1 = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "DataY");
                    string X2 = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "TextX");
                    string Y2 = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "TextY1");
                    string Y3 = INIFile.ReadINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "TextY2");
                    DataX = int.Parse(X1);
                    DataY = int.Parse(Y1);
                    TextX = int.Parse(X2);
                    TextY1 = int.Parse(Y2);
                    TextY2 = int.Parse(Y3);
                }
                catch
                {
                    // Config 파일은 있는데 제대로된 설정값을 읽어들이지 못할 경우
                    DataX = 70;
                    // These fallbacks apply whatever the type, so an unlisted type gets
                    // 70/10/50/88/95 here rather than the zeros it starts with.
                    DataY = 10;
                    TextX = 50;
                    TextY1 = 88;
                    TextY2 = 95;
                }
            }
            else
            {
                // Config 파일이 없는 경우
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "DataX", DataX.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "DataY", DataY.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "TextX", TextX.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "TextY1", TextY1.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, Type.TypeName, "TextY2", TextY2.ToString());
            }

            // Taken after loading, so it reflects the file values or the fallbacks rather than the
            // initial defaults.
            BarCodeConfig = new int[] { DataX, DataY, TextX, TextY1, TextY2 };
        }

        private void Save()
        {
            try
            {
                // Keys are written one at a time; if a write throws partway, later keys keep their
                // old file values and the maker's Config is not updated.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, PrinterType.TypeName, "DataX", DataX.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, PrinterType.TypeName, "DataY", DataY.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, PrinterType.TypeName, "TextX", TextX.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, PrinterType.TypeName, "TextY1", TextY1.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.BarCodeMarkerConfigFile, PrinterType.TypeName, "TextY2", TextY2.ToString());

                BarCodeConfig = new int[] { DataX, DataY, TextX, TextY1, TextY2 };
                // Gives the shared maker the new offsets directly, without rereading the file.
                MakerProvider.MakerInstance.Maker.Config = BarCodeConfig;

                // OK
                this.RaiseCloseRequest(true);
            }
            catch (System.Exception e)
            {
                // Returning here skips the close request, so a failed save leaves the edits in
                // place for another attempt.
                ExceptionHelper.HandleException(e);
                return;
            }
        }
        /// <summary>
        /// Edited values live only in this view model, so closing without Save leaves the file and
        /// the maker's Config unchanged.
        /// </summary>
        private void Cancel()
        {
            // Cancel
            this.RaiseCloseRequest(false);
        }

    }


}
