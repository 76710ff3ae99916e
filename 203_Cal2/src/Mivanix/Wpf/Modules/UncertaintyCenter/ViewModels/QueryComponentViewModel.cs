/*
 * Backs a dialog for picking uncertainty components, which are ticked through each component's
 * IsSelected flag. The single-argument constructor loads every component of the requested kind,
 * sequences them and creates an empty selection. The other two constructors chain to it, narrow
 * the list by UUT class and type, tick the items whose IDs were passed in, and sequence the
 * narrowed list again. OK gathers the ticked components of the shown list into
 * SelectedComponentIDlList before closing with true. Cancel closes with false and leaves that
 * collection as it was, which is empty unless OK ran.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QueryComponentViewModel : ViewModel
    {
        private ObservableCollection<UncertaintyComponent> _ComponentList;
        private ObservableCollection<UncertaintyComponent> _SelectedComponentIDlList;
        #region 属性

        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }
        public IDelegateCommand CancelCommand
        {
            get;
            private set;
        }
        public ObservableCollection<UncertaintyComponent> ComponentList
        {
            get
            {
                return _ComponentList;
            }
            set
            {
                this.SetPropertyValue(ref _ComponentList, value, "ComponentList");
            }
        }
        public ObservableCollection<UncertaintyComponent> SelectedComponentIDlList
        {
            get
            {
                return _SelectedComponentIDlList;
            }
            set
            {
                this.SetPropertyValue(ref _SelectedComponentIDlList, value, "SelectedComponentIDlList");
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数 (只提供是系统化合物还是普通化合物相关的数据)
        /// </summary>
        /// <param name="isSystemCompound">是否系统化合物,从化合物窗体进来的数据为true,其他的为false</param>
        public QueryComponentViewModel(bool isSystemCompound)
        {
            this.ComponentList = UncertaintyComponentDAO.GetData(isSystemCompound);
            // Sequencing runs on this full list. The chaining constructors repeat it because their
            // filtering replaces ComponentList with a new collection.
            SequencingService.SetCollectionSequence(ComponentList);
            SelectedComponentIDlList = new ObservableCollection<UncertaintyComponent>();
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uutClassID"></param>
        /// <param name="uutTypeID"></param>
        /// <param name="selectedItems">显示已经选中的项目</param>
        /// <param name="isSystemCompound">是否系统化合物,从化合物窗体进来的数据为true,其他的为false</param>
        public QueryComponentViewModel(int uutClassID, int uutTypeID, List<string> selectedItems, bool isSystemCompound)
            : this(isSystemCompound)
        {
            // A component matches when it has no type list, or when the ID is one of the IDs in its
            // type list.
            this.ComponentList = new ObservableCollection<UncertaintyComponent>(ComponentList.Where(t => t.UUTClassificationID == uutClassID && (string.IsNullOrEmpty(t.UUTTypeIDList) || Regex.Split(t.UUTTypeIDList, @"\D+").Contains(uutTypeID.ToString()))));
            // Type matching in the filter above compares whole digit runs. For a UUTTypeIDList of
            // "3,12" the split yields "3" and "12", so uutTypeID 12 matches while 1 does not. All
            // is used only to visit each item, since the lambda always returns true. selectedItems
            // is read for every remaining component, so it must not be null.
            ComponentList.All(t => { if (selectedItems.Contains(t.ID)) t.IsSelected = true; return true; });
            SequencingService.SetCollectionSequence(ComponentList);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uutClassID"></param>
        /// <param name="selectedItems">显示已经选中的项目</param>
        /// <param name="uutTypeIDList"></param>
        /// <param name="isSystemCompound">是否系统化合物,从化合物窗体进来的数据为true,其他的为false</param>
        public QueryComponentViewModel(int uutClassID, List<string> selectedItems, String uutTypeIDList, bool isSystemCompound)
            : this(isSystemCompound)
        {
            // Here the type list is compared as a whole string, so "3,12" matches only "3,12" and
            // not "12,3". A null or empty uutTypeIDList filters by class alone.
            if (!string.IsNullOrEmpty(uutTypeIDList))
            {
                this.ComponentList = new ObservableCollection<UncertaintyComponent>(ComponentList.Where(t => t.UUTClassificationID == uutClassID && t.UUTTypeIDList == uutTypeIDList));
            }
            else
            {
                this.ComponentList = new ObservableCollection<UncertaintyComponent>(ComponentList.Where(t => t.UUTClassificationID == uutClassID));
            }
            ComponentList.All(t => { if (selectedItems.Contains(t.ID)) t.IsSelected = true; return true; });

            SequencingService.SetCollectionSequence(ComponentList);
        }
        #endregion

        #region 事件
        public void OK()
        {
            // The selection is built from the filtered list only, so IDs passed in selectedItems
            // that are not in that list are not kept.
            SelectedComponentIDlList = new ObservableCollection<UncertaintyComponent>(ComponentList.Where(t => t.IsSelected));
            RaiseCloseRequest(true);
        }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }
        #endregion


    }
}
