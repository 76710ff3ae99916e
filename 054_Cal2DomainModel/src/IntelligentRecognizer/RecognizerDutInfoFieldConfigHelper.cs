/*
 * Converts per-field recognition settings to and from a pipe-separated text and keeps the list
 * covering every RecognizerDutInfoField value. Deserializing starts from the default list, with
 * one setting per enum value, and overwrites only the entries whose text parses fully. Bad or
 * unknown items therefore leave the defaults in place. The lookup runs the ensure step before
 * searching, so it also works on a null or outdated list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.IntelligentRecognizer
{
	public class RecognizerDutInfoFieldConfigHelper
	{
		/// <summary>
		/// 序列化标准器欄位的參與智能辨識配置
		/// </summary>
		public static string SerializeRecognizerDutInfoFieldConfigs(IEnumerable<RecognizerDutInfoFieldSetting> configs)
		{
			if (configs == null)
			{
				return string.Empty;
			}

			// Each setting becomes four integers. For example, field 2, participating, no-result
			// action 0 and different-result action 1 gives "2,1,0,1", and settings are joined with
			// "|".
			return string.Join("|", configs.Select(t => string.Format("{0},{1},{2},{3}", (int)t.Field, t.IsParticipateRecognize ? 1 : 0, (int)t.NoResultAction, (int)t.DifferentResultAction)));
		}

		/// <summary>
		/// 反序列化標準器欄位的參與智能辨識配置
		/// </summary>
		public static ObservableCollection<RecognizerDutInfoFieldSetting> DeserializeRecognizerDutInfoFieldConfigs(string value)
		{
			// Defaults come first so that fields absent from the text keep their default values.
			var configs = CreateDefaultRecognizerDutInfoFieldConfigs();
			if (string.IsNullOrEmpty(value))
			{
				return configs;
			}

			var items = value.Split('|');
			foreach (var item in items)
			{
				var configValues = item.Split(',');
				// Items with fewer than four parts, non-numeric parts or values outside the enums
				// are skipped, and any parts after the fourth are ignored.
				if (configValues.Length < 4)
				{
					continue;
				}

				int intCompareField, intIsParticipateRecognize, intNoResultAction, intDifferentResultAciton;
				if (!int.TryParse(configValues[0], out intCompareField) ||
					!int.TryParse(configValues[1], out intIsParticipateRecognize) ||
					!int.TryParse(configValues[2], out intNoResultAction) ||
					!int.TryParse(configValues[3], out intDifferentResultAciton) ||
					!Enum.IsDefined(typeof(RecognizerDutInfoField), intCompareField) ||
					!Enum.IsDefined(typeof(FieldNoResultAction), intNoResultAction) ||
					!Enum.IsDefined(typeof(FieldDifferentResultAction), intDifferentResultAciton))
				{
					continue;
				}

				var field = (RecognizerDutInfoField)intCompareField;
				// If the text repeats a field, each item overwrites the same entry, so the later
				// item wins.
				var config = configs.FirstOrDefault(t => t.Field == field);
				if (config == null)
				{
					continue;
				}

				// Any number other than 1 means not participating, so "0" and "2" both give false.
				config.IsParticipateRecognize = intIsParticipateRecognize == 1;
				config.NoResultAction = (FieldNoResultAction)intNoResultAction;
				config.DifferentResultAction = (FieldDifferentResultAction)intDifferentResultAciton;
			}

			return configs;
		}

		/// <summary>
		/// 確保標準器的欄位的比對配置有包含所有標準器欄位
		/// </summary>
		public static ObservableCollection<RecognizerDutInfoFieldSetting> EnsureRecognizerDutInfoFieldConfigs(ObservableCollection<RecognizerDutInfoFieldSetting> configs)
		{
			// 加入不存在的檢查項目，例如新加入的檢查項目，但是舊的config還沒有
			if (configs == null)
			{
				configs = CreateDefaultRecognizerDutInfoFieldConfigs();
			}
			else
			{
				// Existing entries stay as they are, and missing fields are appended to the end of
				// the passed collection itself.
				foreach (RecognizerDutInfoField field in Enum.GetValues(typeof(RecognizerDutInfoField)))
				{
					if (!configs.Any(t => t.Field == field))
					{
						configs.Add(new RecognizerDutInfoFieldSetting { Field = field });
					}
				}
			}
			return configs;
		}

		/// <summary>
		/// 建立預設的標準器欄位的智能辨識參與配置
		/// </summary>
		public static ObservableCollection<RecognizerDutInfoFieldSetting> CreateDefaultRecognizerDutInfoFieldConfigs()
		{
			var configs = new ObservableCollection<RecognizerDutInfoFieldSetting>();

			var enumValues = Enum.GetValues(typeof(RecognizerDutInfoField));
			foreach (RecognizerDutInfoField value in enumValues)
			{
				configs.Add(new RecognizerDutInfoFieldSetting { Field = value });
			}

			return configs;
		}

		/// <summary>
		/// 由設定中・依欄位・取得比對條件設定
		/// </summary>
		/// <param name="field">欄位</param>
		public static RecognizerDutInfoFieldSetting GetRecognizerDutInfoFieldConfig(
			ObservableCollection<RecognizerDutInfoFieldSetting> configs, RecognizerDutInfoField field)
		{
			// After this step every enum field has an entry. A null input gets a fresh default
			// list that is searched but not handed back.
			configs = EnsureRecognizerDutInfoFieldConfigs(configs);
			return configs.FirstOrDefault(t => t.Field == field);
		}
	}
}
