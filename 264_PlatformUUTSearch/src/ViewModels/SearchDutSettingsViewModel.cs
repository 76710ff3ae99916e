/*
 * Backs the dialog where the DUT search conditions are edited. The working dictionary holds one
 * entry per name in SearchDutConditionConfigManager.SearchDutConditionNames, and a cloned snapshot
 * of it is kept as the original state. Reset copies the snapshot's values back into the working
 * objects in place. Save pushes the working objects into the manager singleton and writes them
 * out, while Cancel restores the snapshot before asking to close. Default only makes every
 * condition visible.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using Cal2.Wpf.Helpers;
using PlatformUUTSearch.ViewModels;

namespace PlatformUUTSearch.ViewModels
{
    public class SearchDutSettingsViewModel: ModuleViewModel
    {
        private Dictionary<string, SearchDutConditionConfig> _SearchDutConditionConfigs;

        public Dictionary<string, SearchDutConditionConfig> SearchDutConditionConfigs
        {
            get { return _SearchDutConditionConfigs; }
            set { SetPropertyValue(ref _SearchDutConditionConfigs, value, () => SearchDutConditionConfigs); }
        }


        private Dictionary<string, SearchDutConditionConfig> _OriginSearchDutConditionConfigs;

        public Dictionary<string, SearchDutConditionConfig> OriginSearchDutConditionConfigs
        {
            get { return _OriginSearchDutConditionConfigs; }
            set { SetPropertyValue(ref _OriginSearchDutConditionConfigs, value, () => OriginSearchDutConditionConfigs); }
        }

        /// <summary>
        /// Loads from the INI file first; if loading fails, the manager's current list is used
        /// instead. ToDictionary throws if that list holds a null or repeated Name.
        /// </summary>
        public SearchDutSettingsViewModel()
        {
            SearchDutConditionConfigManager.Instance.Load();
            var searchDutConditionConfigs = SearchDutConditionConfigManager.Instance.SearchDutConditionConfigs.ToDictionary(c => c.Name);
            InitializeSearchDutConditionConfigs(searchDutConditionConfigs);
        }

        public SearchDutSettingsViewModel(Dictionary<string, SearchDutConditionConfig> searchDutConditionConfigs)
        {
            SaveCommand = new DelegateCommand(Save);
            CancelCommand = new DelegateCommand(Cancel);
            ResetCommand = new DelegateCommand(Reset);
            DefaultCommand = new DelegateCommand(Default);
            InitializeSearchDutConditionConfigs(searchDutConditionConfigs);
        }

        /// <summary>
        /// 初始化检索条件信息
        /// </summary>
        private void InitializeSearchDutConditionConfigs(Dictionary<string, SearchDutConditionConfig> source)
        {
            if(source == null)
            {
                source = new Dictionary<string, SearchDutConditionConfig>();
            }
            Dictionary<string, SearchDutConditionConfig> dts = new Dictionary<string, SearchDutConditionConfig>();
            // Walks the fixed name list, so entries in source under other keys are dropped, and
            // the result always has the list's order and count. Example: a source holding only sn
            // yields nine entries, eight of them new defaults with DisplayIndex -1.
            foreach (string nameItem in SearchDutConditionConfigManager.SearchDutConditionNames)
            {
                SearchDutConditionConfig conditionConfig;
                if(!source.TryGetValue(nameItem, out conditionConfig))
                {
                    conditionConfig = SearchDutConditionConfigManager.CreateDefaultSearchDutConditionConfigInstance();
                    conditionConfig.Name = nameItem;
                    // Missing defaults are also added to the caller's dictionary, so the passed-in
                    // source is changed.
                    source.Add(nameItem, conditionConfig);
                }
                // The working dictionary shares instances with source, so edits made here also
                // appear on the caller's objects.
                dts.Add(nameItem, conditionConfig);
            }
            // 原始状态
            var orgSearchDutConditionConfigs = dts.Select(c => c.Value.Clone() as SearchDutConditionConfig).ToDictionary(c => c.Name);
            _OriginSearchDutConditionConfigs = orgSearchDutConditionConfigs;
            _SearchDutConditionConfigs = dts;
        }


        public DelegateCommand SaveCommand { get; private set; }

        private void Save()
        {
            // Replaces the manager's list with the edited instances themselves, not with copies.
            SearchDutConditionConfigManager.Instance.SearchDutConditionConfigs = SearchDutConditionConfigs.Values.ToList();
            var success = SearchDutConditionConfigManager.Instance.Save();
            if (success)
            {
                RaiseCloseRequest(true);
            }
            else
            {
                // After a failed write, the working objects go back to their original values
                // before the dialog closes with false. Because the manager's list now holds the
                // same instances, they are restored there too.
                Reset();
                RaiseCloseRequest(false);
            }
        }

        public DelegateCommand CancelCommand { get; private set; }

        private void Cancel()
        {
            Reset();
            // Assigned to the field, not through the property setter. After this, the working and
            // original properties refer to the same dictionary.
            _SearchDutConditionConfigs = _OriginSearchDutConditionConfigs;
            RaiseCloseRequest(false);
        }


        public IDelegateCommand ResetCommand { get; private set; }

        private void Reset()
        {
            var names = SearchDutConditionConfigs.Keys.ToList();
            foreach (var name in names)
            {
                SearchDutConditionConfig orgInfo;
                // Only names present in the original snapshot are restored. Values are copied onto
                // the existing working object rather than replacing it, so anything holding that
                // object sees the restored fields.
                if (OriginSearchDutConditionConfigs.TryGetValue(name, out orgInfo))
                {
                    var warpper = SearchDutConditionConfigs[name];
                    var cloneItem = orgInfo.Clone() as SearchDutConditionConfig;
                    OverwriteDutFields(ref warpper, cloneItem);
                }
            }
        }

        public DelegateCommand DefaultCommand { get; private set; }

        private void Default()
        {
            foreach (var item in SearchDutConditionConfigs.Values)
            {
                // Only visibility is reset; DisplayIndex and ConditionString keep their edited
                // values.
                item.IsVisible = true;
            }
        }

        public virtual void OverwriteDutFields(ref SearchDutConditionConfig background, SearchDutConditionConfig overwrite)
        {
            background.Name = overwrite.Name;
            background.IsVisible = overwrite.IsVisible;
            background.ConditionString = overwrite.ConditionString;
            background.DisplayIndex = overwrite.DisplayIndex;
        }
    }
}
