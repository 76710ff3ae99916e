/*
 * Bindable item that pairs a device type with a selection flag, such as one row of a checkable
 * list of device types. Both setters go through SetPropertyValue. A lambda naming each property is
 * passed along, so that views bound to IsSelected or NowRefDevType can be told when the value
 * changes.
 */
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.Views;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    public class AdvRefQueryDevType : SimpleViewModel
    {
        bool _IsSelected;
        public Boolean IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }

        DeviceType _NowRefDevType;
        public DeviceType NowRefDevType
        {
            get
            {
                return _NowRefDevType;
            }
            set
            {
                SetPropertyValue(ref _NowRefDevType, value, () => NowRefDevType);
            }
        }
    }
}
