/*
 * Holds one calibration point's label, the path of its log file and that file's text, and reloads
 * the text from disk when RefreshLongInfo is called.
 */
using System;
using System.Text;
using Cal2.Windows.Mvvm;
using System.IO;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class PointCalProcessLogInfo : ViewModel
    {
        public string Point
        {
            get { return _Point; }
            set { SetPropertyValue(ref _Point, value, () => Point);  }
        }
        private string _Point;

        public string FilePath
        {
            get { return _FilePath; }
            set { SetPropertyValue(ref _FilePath, value, () => FilePath);  }
        }
        private string _FilePath;

        public string LogInfo
        {
            get { return _LogInfo; }
            set { SetPropertyValue(ref _LogInfo, value, () => LogInfo);  }
        }
        private string _LogInfo;

        /// <summary>
        /// Reads the whole file at FilePath as UTF-8 into LogInfo. Does nothing when the path is
        /// null or empty, or when the file does not exist.
        /// </summary>
        public void RefreshLongInfo()
        {
            if(string.IsNullOrEmpty(FilePath))
                return;
            try
            {
                if (File.Exists(FilePath))
                {
                    // Cleared before reading, so LogInfo stays empty if opening or reading throws.
                    LogInfo = "";                    
                    // FileShare.ReadWrite lets the file be read while another writer still holds
                    // it open.
                    using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader reader = new StreamReader(fs, System.Text.Encoding.UTF8))
                        {
                            LogInfo = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Errors are logged and swallowed, so callers never see an exception from a
                // refresh.
                Cal2Logger.Instance.Exception(e);
            }

        }
    }
}
