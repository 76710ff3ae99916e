/*
 * Runs a caller-supplied archive delegate on a background thread once the view's loaded command
 * fires, and mirrors its progress into bindable text. ProgressValue builds a display string from
 * GoneValue and TotalValue, and the view model copies that string into ProgressText whenever it
 * changes. The close request is marshalled back through DispatcherInvoke: with true when the
 * delegate returns and with false when it throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace Cal2.Wpf.Business.ViewModels
{
    public class ExportProgressShowViewModel<T> : Cal2.Windows.Mvvm.ViewModel
    {
        public string Title { get; set; }
        public ExportProgressShowViewModel(string connStr,List<T> listVM, DelegateArchive archiveMethod)
        {
            Title = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SQLITEDB_EXPORT_DATAFILE");
            ArchiveMethod = archiveMethod;
            ConnStr = connStr;
            ListVM = listVM;
            LoadedCommand = new Cal2.Windows.Mvvm.DelegateCommand(Loaded);
            
            ProgressValue = new ProgressValue();
            // Removing the handler before adding it keeps a single subscription on this
            // ProgressValue.
            ProgressValue.PropertyChanged-= ProgressValueChanged;
            ProgressValue.PropertyChanged+=ProgressValueChanged;
        }
        public Cal2.Windows.Interfaces.IDelegateCommand LoadedCommand { get; private set; }
        private void Loaded()
        {
            // The export runs off the UI thread; only the close request goes back through the
            // dispatcher.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                try
                {
                    // With no delegate set, the dialog simply closes with true.
                    if(ArchiveMethod!=null)
                    {
                        ArchiveMethod(ConnStr, ListVM,this.ProgressValue);
                    }
                    DispatcherInvoke(new Action(()=>
                        {
                            RaiseCloseRequest(true);
                        }));
                }
                catch
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        RaiseCloseRequest(false);
                    }));
                }
            });
            thread.Start();
        }
        /// <summary>
        /// The delegate gets the target connection string, the items and the ProgressValue it
        /// should update as it works.
        /// </summary>
        public delegate bool DelegateArchive(string targetDbConnectString, List<T> DatasList,ProgressValue value);

        public DelegateArchive ArchiveMethod { get; set; }
        public string ConnStr { get; set; }
        public List<T> ListVM { get; set; }

        private ProgressValue _ProgressValue;
        public ProgressValue ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                SetPropertyValue(ref _ProgressValue,value,()=>ProgressValue);
            }
        }

        /// <summary>
        /// Only changes to ProgressValueShow are copied into ProgressText; GoneValue and TotalValue
        /// changes alone are ignored here.
        /// </summary>
        void ProgressValueChanged(object sender, PropertyChangedEventArgs e)
        {
            ProgressValue value = sender as ProgressValue;
            if (value != null && e.PropertyName == "ProgressValueShow")
            {
               ProgressText = value.ProgressValueShow;
            }
        }

        private string _ProgressText;
        public string ProgressText
        {
            get { return _ProgressText; }
            set
            {
                SetPropertyValue(ref _ProgressText,value,()=>ProgressText);
            }
        }
    }

    public class ProgressValue:Cal2.Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Shows the "calculating" text until GoneValue or TotalValue is first set.
        /// </summary>
        string _ProgressValueShow = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SQLITEDB_EXPORT_CALCULATING");

        private int _GoneValue;
        public int GoneValue
        {
            get { return _GoneValue; }
            set
            {
                SetPropertyValue(ref _GoneValue, value, "GoneValue");
                // ProgressValueShow has no setter, so both setters rebuild it from the localised
                // format; for example, GoneValue = 3 with TotalValue = 10 formats with 3 and 10.
                SetPropertyValue(ref _ProgressValueShow, string.Format(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SQLITEDB_EXPORT_EXPORTING"), _GoneValue, _TotalValue), "ProgressValueShow");
            }
        }
        private int _TotalValue;
        public int TotalValue
        {
            get { return _TotalValue; }
            set
            {
                SetPropertyValue(ref _TotalValue, value, "TotalValue");
                SetPropertyValue(ref _ProgressValueShow, string.Format(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_SQLITEDB_EXPORT_EXPORTING"), _GoneValue, _TotalValue), "ProgressValueShow");
            }
        }
        public string ProgressValueShow
        {
            get { return _ProgressValueShow; }
        }
    }
}
