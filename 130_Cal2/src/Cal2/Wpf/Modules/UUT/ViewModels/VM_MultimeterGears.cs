/*
 * Dialog view models for choosing multimeter ranges. MultimeterGearsViewModel wraps every gear in
 * MultimeterGear.MultimeterGears in a MultimeterGearOperator that points back to it. Checking or
 * unchecking an operator adds or removes its gear in SortedGears, which keeps gears in the order
 * they were picked. It then calls RefreshCheckState so that IsCheckedAll matches the gear states.
 * Setting IsCheckedAll directly pushes the value to every operator, and a flag stops
 * RefreshCheckState from starting that push again. OK refuses to close while more than ten gears
 * are checked.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.DomainModel.Multimeter;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 用于选择量程
    /// </summary>
    public class MultimeterGearsViewModel : ViewModel
    {
        private MultimeterCategory _DeviceCategory;
        private ObservableCollection<MultimeterGearOperator> _Gears;
        private ObservableCollection<MultimeterGear> _SortedGears;
        private bool _IsCheckedAll;

        #region 属性

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CleanGearCommand { get; private set; }
        public IDelegateCommand DeleteGearCommand { get; private set; }

        /// <summary>
        /// 用于识别切换View
        /// </summary>
        public string View { get { return "MultimeterGearsView"; } }

        public MultimeterCategory DeviceCategory
        {
            get { return _DeviceCategory; }
            set { SetPropertyValue(ref _DeviceCategory, value, () => DeviceCategory); }
        }

        /// <summary>
        /// 全部的档位
        /// </summary>
        public ObservableCollection<MultimeterGearOperator> Gears
        {
            get { return _Gears; }
            set { SetPropertyValue(ref _Gears, value, () => Gears); }
        }


        public ObservableCollection<MultimeterGear> SortedGears
        {
            get { return _SortedGears; }
            set { SetPropertyValue(ref _SortedGears, value, () => SortedGears); }
        }

        /// <summary>
        /// 全选
        /// </summary>
        public bool IsCheckedAll
        {
            get { return _IsCheckedAll; }
            set
            {
                // The push to all gears runs only when the value really changed and the change did
                // not come from RefreshCheckState. Example with three gears and one checked:
                // setting true checks the second gear, whose RefreshCheckState sets this back to
                // false under the flag. Checking the third gear makes every gear checked, so this
                // ends true.
                if (SetPropertyValue(ref _IsCheckedAll, value, () => IsCheckedAll) && !isOnlyUpdateCheckState)
                {
                    Gears.ForEach(t => t.IsChecked = value);
                }
            }
        }
        /// <summary>
        /// 是否有已经选择的档位（用于进行数据验证）
        /// </summary>
        public bool SelectedGear { get { return Gears.Any(t => t.IsChecked); } }

        #endregion

        #region 构造函数

        public MultimeterGearsViewModel()
        {
            OKCommand = new DelegateCommand(OK, () => SelectedGear);
            CleanGearCommand = new DelegateCommand(CleanGear, () => SelectedGear);
            DeleteGearCommand = new DelegateCommand<object>(DeleteGear);

            // Passing this lets each operator update SortedGears and the select-all state when it
            // is toggled.
            Gears = MultimeterGearOperator.GetAllGears(this);
            SortedGears = new ObservableCollection<MultimeterGear>();
        }

        public MultimeterGearsViewModel(ObservableCollection<MultimeterGear> gears)
            : this()
        {
            if (gears != null && gears.Count > 0)
            {
                Gears.ForEach(t =>
                {
                    // Each match is checked through the operator's setter, which already adds it
                    // to SortedGears in master-list order; the line after the loop replaces that
                    // list with the caller's order.
                    if (gears.Any(g => g.ID == t.Gear.ID))
                        t.IsChecked = true;
                });
            }
            // SortedGears keeps the caller's list as given, including gears whose ID matched no
            // operator.
            SortedGears = gears != null ? new ObservableCollection<MultimeterGear>(gears) : new ObservableCollection<MultimeterGear>();
        }
        #endregion

        #region 方法

        private void DeleteGear(object obj)
        {
            // Arguments that are not a MultimeterGear are ignored; a match is found by ID and
            // unchecked, and its setter removes it from SortedGears.
            if (obj == null) return;
            if (obj is MultimeterGear)
            {
                MultimeterGearOperator m = Gears.Where(t => t.Gear.ID == (obj as MultimeterGear).ID).FirstOrDefault();
                if (m != null) m.IsChecked = false;
            }
        }

        /// <summary>
        /// 点击清除按钮
        /// </summary>
        private void CleanGear()
        {
            MessageBoxResult result = ACalMessageBox.ShowQuestion(
                LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SURETOCLEARUUTLIST"));

            if (result == MessageBoxResult.Yes)
            {
                // This check runs only after the user confirms the clear.
                if (Gears == null || Gears.Count == 0)
                    return;

                // Each uncheck removes its gear through the setter. The Clear below also drops
                // entries those removals did not match, such as gears passed to the constructor
                // with no matching operator.
                Gears.ForEach(t => t.IsChecked = false);
                IsCheckedAll = false;

                SortedGears.Clear();
            }
        }

        private void OK()
        {
            // For example, eleven checked gears show the count message and leave the dialog open;
            // ten or fewer close it with a true result.
            if (Gears.Count(t => t.IsChecked) > 10)
            {
                string s = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DMM_DUT_GEAR_COUNT");
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), s);
                return;
            }

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// While true, the IsCheckedAll setter only records the value and does not push it back to
        /// the gears.
        /// </summary>
        private bool isOnlyUpdateCheckState;

        internal void RefreshCheckState()
        {
            // The flag must be set before IsCheckedAll is assigned; otherwise syncing the
            // select-all box would check or uncheck every gear.
            isOnlyUpdateCheckState = true;
            IsCheckedAll = Gears.All(g => g.IsChecked);
            // Raises change notice for all properties so bindings such as SelectedGear read their
            // values again after a toggle.
            RaiseAllPropertiesChanged();
            isOnlyUpdateCheckState = false;
        }
        #endregion
    }

    /// <summary>
    /// 用于表示每个档位是否被选择
    /// </summary>
    public class MultimeterGearOperator : SimpleViewModel
    {
        private bool _IsChecked;
        private MultimeterGear _Gear;

        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                if (SetPropertyValue(ref _IsChecked, value, () => IsChecked))
                {
                    // Runs only when the value actually changed, so a gear is never added twice by
                    // repeated checking; an operator with no view model just toggles.
                    if (value)
                        GearViewModel?.SortedGears.Add(Gear);
                    else
                        GearViewModel?.SortedGears.Remove(Gear);

                    GearViewModel?.RefreshCheckState();
                }
            }
        }

        public MultimeterGear Gear
        {
            get { return _Gear; }
            set { SetPropertyValue(ref _Gear, value, () => Gear); }
        }

        /// <summary>
        /// Back-reference to the owning dialog; it may be null, and the setter's null-conditional
        /// calls then skip the list updates.
        /// </summary>
        public MultimeterGearsViewModel GearViewModel { get; private set; }

        public MultimeterGearOperator(MultimeterGear gear, MultimeterGearsViewModel gearViewModel)
        {
            Gear = gear;
            GearViewModel = gearViewModel;
        }

        /// <summary>
        /// 获取所有的档位
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<MultimeterGearOperator> GetAllGears(MultimeterGearsViewModel gearViewModel)
        {
            ObservableCollection<MultimeterGearOperator> gears = new ObservableCollection<MultimeterGearOperator>();
            // Every operator wraps one entry of this shared master list, in its order.
            var allGear = Cal2.DomainModel.Multimeter.MultimeterGear.MultimeterGears;
            foreach (var item in allGear)
            {
                gears.Add(new MultimeterGearOperator(item, gearViewModel));
            }

            return gears;
        }
    }
}
