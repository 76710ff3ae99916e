/*
 * Saves and restores which tab of a TabControl is selected, keyed by an attached TabControlID, in
 * a JSON list stored under one key of the user's INI settings file. UpdateConfigWithTabControl
 * records the selected tab's attached TabItemKey, or its index when there is no key, and rewrites
 * the whole list. UpdateTabControlWithConfig finds the entry and reselects by key, else by index.
 * The parsed list is read once and cached in a static field shared by every tab control. Control
 * access goes through the control's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Util;

namespace Cal2.Wpf.ModuleBase.Controls
{
	public class TabControlHelper
	{
		#region TabControlID
		public static readonly DependencyProperty TabControlIDProperty =
		DependencyProperty.RegisterAttached("TabControlID", typeof(object), typeof(TabControlHelper), new PropertyMetadata(null));

		public static object GetTabControlID(DependencyObject obj)
		{
			return obj.GetValue(TabControlIDProperty);
		}

		public static void SetTabControlID(DependencyObject obj, object value)
		{
			obj.SetValue(TabControlIDProperty, value);
		}
		#endregion

		#region TabItemKey
		public static readonly DependencyProperty TabItemKeyProperty =
		DependencyProperty.RegisterAttached("TabItemKey", typeof(object), typeof(TabControlHelper), new PropertyMetadata(null));

		public static object GetTabItemKey(DependencyObject obj)
		{
			return obj.GetValue(TabItemKeyProperty);
		}

		public static void SetTabItemKey(DependencyObject obj, object value)
		{
			obj.SetValue(TabItemKeyProperty, value);
		}
		#endregion



		const string SECTION_USERHABITS = "UserHabits";
		const string KEY_JSONTABCONTROLCONFIG = "JsonTabControlConfig";
		/// <summary>
		/// Filled on the first LoadedConfigsBuffer read; later reads and all saves use it, so the
		/// file is not reread unless the setter resets it.
		/// </summary>
		static List<TabControlConfig> _LoadedConfigsBuffer = null;


		public static void UpdateTabControlWithConfig(TabControl tabControl)
		{
			string tabControlID = null;
			tabControl.Dispatcher.Invoke(() => {
				tabControlID = TabControlHelper.GetTabControlID(tabControl)?.ToString();
				if (string.IsNullOrEmpty(tabControlID))
				{
					return;
				}
			});

			// The INI read and JSON parse run outside the Dispatcher calls; only the control reads
			// and writes are marshalled.
			var tabControlConfig = LoadTabControlConfig(tabControlID);
			tabControl.Dispatcher.Invoke(() => {
				if (tabControlConfig != null)
				{
					var selectedInfo = tabControlConfig.SelectedInfo;
				    // A stored key takes precedence over the index. When no tab's key equals it,
				    // the selection is left unchanged.
				    if (selectedInfo.Key != null)
				    {
				    	foreach (DependencyObject item in tabControl.Items)
				    	{
				    		var key = GetTabItemKey(item);
				    		if (key != null && key.Equals(selectedInfo.Key))
				    		{
				    			tabControl.SelectedItem = item;
				    			break;
				    		}
				    	}
				    }
				    else
				    {
				    	// Index -1, the default, means nothing was recorded and is not applied.
				    	if (selectedInfo.Index >= 0)
				    		tabControl.SelectedIndex = selectedInfo.Index;
				    }
				}
			});
		}

		public static void UpdateConfigWithTabControl(TabControl tabControl)
		{
			TabControlConfig tabControlConfig = null;
			tabControl.Dispatcher.Invoke(() => {
				var tabControlID = TabControlHelper.GetTabControlID(tabControl)?.ToString();
				if (string.IsNullOrEmpty(tabControlID))
				{
					return;
				}

				tabControlConfig = new TabControlConfig { ID = tabControlID };

                tabControlConfig.SelectedInfo = new SelectedInfo();
                var selectedItem = tabControl.SelectedItem as DependencyObject;
                // A selected item that is not a DependencyObject, such as a plain data item, has
                // no key and falls back to SelectedIndex.
                var key = selectedItem != null ? GetTabItemKey(selectedItem) : null;
                if (key != null)
                {
                    tabControlConfig.SelectedInfo.Key = key;
                }
                else
                {
                    tabControlConfig.SelectedInfo.Index = tabControl.SelectedIndex;
                }
			});

			SaveTabControlConfig(tabControlConfig);
		}

		public static List<TabControlConfig> LoadedConfigsBuffer
		{
			get
			{
				if (_LoadedConfigsBuffer == null)
				{
					string jsonConfig = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile,
						SECTION_USERHABITS, KEY_JSONTABCONTROLCONFIG);
					if (!string.IsNullOrEmpty(jsonConfig))
					{
						_LoadedConfigsBuffer = JSONHelper.ParseFormByJson<List<TabControlConfig>>(jsonConfig);
					}

					if (_LoadedConfigsBuffer == null)
					{
						_LoadedConfigsBuffer = new List<TabControlConfig>();
					}
				}
				return _LoadedConfigsBuffer;
			}
			set
			{
				_LoadedConfigsBuffer = value;
			}
		}
		private static TabControlConfig LoadTabControlConfig(string configID)
		{
			TabControlConfig result = null;

			var configs = LoadedConfigsBuffer;
			// Returns null when no entry has this ID.
			result = configs.FirstOrDefault(c => c.ID == configID);

			return result;
		}
		private static void SaveTabControlConfig(TabControlConfig configToSave)
		{
			if (configToSave == null)
				return;

			var configs = LoadedConfigsBuffer;
			// Replacing an entry with the same ID keeps at most one per control and moves it to
			// the end. The whole list, including other controls' entries, is serialized and
			// written back on every save.
			var previousConfig = configs.FirstOrDefault(c => c.ID == configToSave.ID);
			if (previousConfig != null)
			{
				configs.Remove(previousConfig);
			}
			configs.Add(configToSave);

			string configJson = JSONHelper.GetJSON(configs);
			INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile,
				SECTION_USERHABITS, KEY_JSONTABCONTROLCONFIG, configJson);
		}

		public class TabControlConfig
		{
			public string ID { get; set; }
			public SelectedInfo SelectedInfo { get; set; }
		}

		#region SelectedInfo
		public class SelectedInfo
		{
			public int Index { get; set; } = -1;
			public object Key { get; set; } = null;
		}
		#endregion
	}
}
