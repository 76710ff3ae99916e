/*
 * Backs a dialog in which the user ticks device interfaces and gets the choice back as an ID
 * string. The constructor fills DeviceInterfaceList with clones of the defined interfaces, ticks
 * those named in the incoming comma-separated list and sets the title. The OK command turns the
 * ticked items into SelectedDeviceInterfaceIDList and asks the view to close, so callers read that
 * property after the dialog ends.
 */
using Cal2.Core.Extensions;
using Cal2.Device.Base.Attributes;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Device.Interfaces.ViewModels
{
    public class SelectInterfaceViewModel : ViewModel
    {
        private string _title;
        private ObservableCollection<DeviceInterfaceAttribute> _DeviceInterfaceList;
        private string _SelectedDeviceInterfaceIDList;
        public string Title
        {
            get { return _title; }
            set
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Always true, so the OK command is never disabled.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return true;
            }
        }

        public ObservableCollection<DeviceInterfaceAttribute> DeviceInterfaceList
        {
            get { return _DeviceInterfaceList; }
            set
            {
                SetPropertyValue(ref _DeviceInterfaceList, value, "DeviceInterfaceList");
            }
        }

        public string SelectedDeviceInterfaceIDList
        {
            get { return _SelectedDeviceInterfaceIDList; }
            set
            {
                SetPropertyValue(ref _SelectedDeviceInterfaceIDList, value, "SelectedDeviceInterfaceIDList");
            }
        }

        /// <summary>
        /// Each defined attribute goes through Clone(), so ticking boxes changes these items rather
        /// than the objects GetDefinedInterfaces returned.
        /// </summary>
        private ObservableCollection<DeviceInterfaceAttribute> CloneDeviceInterfaceAttributes()
        {
            List<DeviceInterfaceAttribute> attrList = DeviceInterfaceHelper.GetDefinedInterfaces();

            List<DeviceInterfaceAttribute> attrListClone = new List<DeviceInterfaceAttribute>();
            for (int i = 0; i < attrList.Count; i++)
            {
                attrListClone.Add(attrList[i].Clone());
            }

            return new ObservableCollection<DeviceInterfaceAttribute>(attrListClone);
        }

        public SelectInterfaceViewModel(string name, string interfaceIDList)
        {
            DeviceInterfaceList = CloneDeviceInterfaceAttributes();
            // Must follow the assignment above, since it sets IsChecked on items of the collection
            // just built.
            CheckDeviceInterfaceAttributes(DeviceInterfaceList, interfaceIDList);

            Title = name + " Interfaces";

            OKCommand = new DelegateCommand(Save, () => CanSave);
        }

        private void Save()
        {
            // Stays null until OK is pressed, because nothing else in this class assigns it.
            SelectedDeviceInterfaceIDList = DeviceInterfaceHelper.GetCheckedInterfaceIDString(DeviceInterfaceList.ToList());
            RaiseCloseRequest(true);
        }

        private void CheckDeviceInterfaceAttributes(ObservableCollection<DeviceInterfaceAttribute> data, string selectedData)
        {
            if (String.IsNullOrEmpty(selectedData))
                return;

            // IDs are split on commas without trimming, so "3,5" ticks the items with InterfaceID
            // 3 and 5, while "3, 5" matches only 3. Each match is removed so the loop can stop
            // once every listed ID is found, and IDs with no matching item are ignored.
            List<string> selectedIDList = new List<string>(selectedData.Split(','));

            foreach (DeviceInterfaceAttribute item in data)
            {
                if (selectedIDList.Count == 0)
                {
                    break;
                }

                if (selectedIDList.Contains(item.InterfaceID.ToString()))
                {
                    item.IsChecked = true;
                    selectedIDList.Remove(item.InterfaceID.ToString());
                }
            }
        }
    }
}
