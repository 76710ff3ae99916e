/*
 * Defines a device category that a data grid can check, carrying the interfaces its devices must
 * implement, plus static helpers that move check state between category lists and dictionaries.
 * GetCheckedDeviceCategories captures checked categories as Key-to-ImplementInterfaces pairs, and
 * SetCheckedDeviceCategoires applies such a dictionary back onto a list, so the two round-trip
 * through Key. SelectInterfaceCommand opens a modal dialog whose OK result replaces
 * ImplementInterfaces. ConfigurableDeviceList and SelectedConfigurableDevice hold the candidate
 * and chosen device, which TestSolution reads and sets when saving and loading its configuration
 * XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Core.Interfaces;
using Cal2.Device.Interfaces.ViewModels;
using Cal2.Device.Interfaces.Views;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 設備類別定義 (Reference Device, UUT Device)
    /// </summary>
    public class DeviceCategory : ViewModel, ICheckedObject 
    {
      
        /// <summary>
        /// Order sorts by this value as a string, so "10" comes before "9".
        /// </summary>
        public string CategoryID { get; set; }
        
        /// <summary>
        /// 設備類別Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 分類名稱
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 說明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 是否啟動
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 建立時間
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 更新時間
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// 設備實現的介面
        /// </summary>
        private string _ImplementInterfaces;
        /// <summary>
        /// Holds the interface selection as one string, taken as it is from the dialog's
        /// SelectedDeviceInterfaceIDList; the static helpers copy it to and from dictionaries
        /// without parsing it.
        /// </summary>
        [NotMappedAttribute]
        public string ImplementInterfaces
        {
            get { return _ImplementInterfaces; }
            set
            {
                SetPropertyValue(ref _ImplementInterfaces, value, "ImplementInterfaces");
            }
        }


        /// <summary>
        /// 選擇介面命令
        /// </summary>
        private IDelegateCommand _SelectInterfaceCommand;
        public IDelegateCommand SelectInterfaceCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // command instance.
                if (_SelectInterfaceCommand == null)
                {
                    _SelectInterfaceCommand = new DelegateCommand(SelectInterfaces);
                }
                return _SelectInterfaceCommand;
            }
            private set { _SelectInterfaceCommand = value; }
        }

        /// <summary>
        /// 選擇介面
        /// </summary>
        void SelectInterfaces()
        {
            // The dialog is given the current selection to start from.
            var vm = new SelectInterfaceViewModel(Name,_ImplementInterfaces);
            SelectInterfaceView v = new SelectInterfaceView(vm);
            v.DataContext = vm;
            bool? result = v.ShowDialog();
            // ShowDialog blocks until the window closes; only a true result replaces the
            // selection, while false or null leaves ImplementInterfaces as it was.
            if (result.HasValue)
            {
                if (result.Value)  //按下OK
                {
                    // Assigned through the property rather than the field so SetPropertyValue runs
                    // for the change.
                    ImplementInterfaces = vm.SelectedDeviceInterfaceIDList;
                   
                }
            }
        }

        /// <summary>
        /// A plain auto-property, so checking or unchecking raises no change notification of its
        /// own; the static helpers read and set it directly.
        /// </summary>
        [NotMappedAttribute]
        public bool IsChecked
        {
            get;
            set;
        }

        private ObservableCollection<ConfigurableDevice> _ConfigurableDeviceList;
        [NotMappedAttribute]
        public ObservableCollection<ConfigurableDevice> ConfigurableDeviceList
        {
            get
            {
                return _ConfigurableDeviceList;
            }
            set
            {
                SetPropertyValue(ref _ConfigurableDeviceList, value, "ConfigurableDeviceList");
            }
        }
        private ConfigurableDevice _SelectedConfigurableDevice;
        [NotMappedAttribute]
        public ConfigurableDevice SelectedConfigurableDevice
        {
            get
            {
                return _SelectedConfigurableDevice;
            }
            set
            {
                SetPropertyValue(ref _SelectedConfigurableDevice, value, "SelectedConfigurableDevice");
            }
        }
        #region 處理DeviceCategory勾選在DataGrid的狀態
        public static Dictionary<string,string> GetCheckedDeviceCategories(ObservableCollection<DeviceCategory> categories) 
        {
            // Fills a new dictionary; the two-argument overload refills an existing one instead.
            return GetCheckedDeviceCategories(categories, new Dictionary<string, string>());
        }

        public static Dictionary<string,string> GetCheckedDeviceCategories(ObservableCollection<DeviceCategory> categories,Dictionary<string,string> dicts) 
        {
            // The passed dictionary is cleared, refilled in place and also returned. Add throws
            // ArgumentException if two checked categories share a Key; a null ImplementInterfaces
            // is stored as an empty string, so checked A with "x" and B with null give {A:"x",
            // B:""}.
            dicts.Clear();
            foreach (var item in categories)
            {
                if (item.IsChecked)
                {
                    string interfaces = (item.ImplementInterfaces != null) ? item.ImplementInterfaces : "";
                    dicts.Add(item.Key, interfaces);
                }
            }
            return dicts;
        }
        public static void SetCheckedDeviceCategoires(ObservableCollection<DeviceCategory> categories, Dictionary<string,string> checkedDevices)
        {
            // A null dictionary leaves the list untouched. Matching categories are checked and
            // given the saved interfaces; categories whose Key is not in the dictionary keep their
            // current IsChecked value rather than being cleared.
            if (checkedDevices != null)
            {
                foreach (var item in categories)
                {
                    if (checkedDevices.ContainsKey(item.Key))
                    {
                        item.IsChecked = true;
                        //設定所需介面
                        item.ImplementInterfaces = checkedDevices[item.Key];
                    }

                }
            }
        }
        public static ObservableCollection<DeviceCategory> RemoveUnCheckedDeviceCategoires(ObservableCollection<DeviceCategory> categories)
        {
            ObservableCollection<DeviceCategory> targets = new ObservableCollection<DeviceCategory>();
            if (categories != null && categories.Count >0)
            {
                
                // Walks from the end, so the result holds the checked categories in reverse order:
                // [A checked, B, C checked] gives [C, A]. The input list is not modified, and a
                // null or empty list gives an empty collection.
                for (int i = categories.Count -1 ; i >= 0; i--)
                {
                    if (categories[i].IsChecked)
                    {
                        targets.Add(categories[i]);
                    }
                }
            }
            return targets;
        }
        #endregion

        #region 客製化 ORDER
        public static ObservableCollection<DeviceCategory> Order(ObservableCollection<DeviceCategory> data)
        {
            // Sorts by CategoryID with the default string comparison into a new collection,
            // leaving the input's order alone; data must not be null, since OrderBy throws
            // ArgumentNullException on a null source.
            var items = data.OrderBy(x => x.CategoryID);
            if (items != null)
            {
                List<DeviceCategory> results = items.ToList();
                if (results != null)
                    return new ObservableCollection<DeviceCategory>(results);
            };
            return null;

        }
        #endregion
    }
  
}
