/*
 * Reads values out of an ACal JSON report whose Data maps sheet names to cell-address/string
 * dictionaries, using a JSON mapping table chosen by the report's task type. The constructor turns
 * DUTTypeID into a TaskType, loads the matching embedded resource and parses it into
 * FieldMappingTableToken; GetReportDataValue then resolves a mapping path to a sheet and cell in
 * Data. Static helpers work on the same Data structure: UpdateUserAppendData moves the
 * "Public"/"ExtendFieldsString" JSON array into UserAppendData, ValidAndFilterData strips blank or
 * listed keys at both levels, and ParseExtendedFields builds a DUT from the extended-fields
 * string. UpdateUserAppendData has to run before ValidAndFilterData, because the filter deletes
 * the "Public" sheet it reads.
 */
using MimeZo.Dto;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace MimeZo.Utils
{
	public class ACalReportDataItemProcesser
	{
		public ACalReportDataItemProcesser(ACalJsonRequestItem aCalJsonRequestItem)
		{
			ACalReportDataItem = aCalJsonRequestItem;
			// The mapping JSON is loaded eagerly. A null item yields a null mapping, so
			// FieldMappingTableToken stays null and every lookup returns null. An unknown task
			// type throws InvalidCastException, and a missing resource throws
			// FileNotFoundException, both out of this constructor.
			ReportMappingJson = GetMappingTableJson(ACalReportDataItem);
		}

		public ACalJsonRequestItem ACalReportDataItem { set; get; }

		/// <summary>
		/// 获取用于将DUT数据填充到ACal数据数组中的JSON数据
		/// </summary>
		public string ReportMappingJson
		{
			// Blank or malformed JSON leaves FieldMappingTableToken at its previous value, because
			// the token is only assigned after a successful parse.
			set
			{
				_ReportMappingJson = value;

				if (!string.IsNullOrWhiteSpace(_ReportMappingJson))
				{
					try
					{
						//将字符串打包为JToken对象
						FieldMappingTableToken = JToken.Parse(_ReportMappingJson);
					}
					catch (Newtonsoft.Json.JsonReaderException)
					{
					}
				}
			}
			get
			{
				return _ReportMappingJson;
			}
		}
		private string _ReportMappingJson;

		/// <summary>
		/// 获取字段映射表Token对象
		/// </summary>
		public JToken FieldMappingTableToken { get; private set; }

		/// <summary>
		/// 获取ACal收集的报告数据中指定字段的值
		/// </summary>
		/// <param name="jsonPath">json字段路径</param>
		/// <returns></returns>
		public string GetReportDataValue(string jsonPath)
		{
			// Any missing piece along the chain (path, token, item, mapping entry, sheet or cell)
			// yields null rather than an exception.
			if (string.IsNullOrWhiteSpace(jsonPath)) return null;
			if (FieldMappingTableToken == null) return null;
			if (ACalReportDataItem == null) return null;

			//从映射表中提取指定字段对应的数据项
			var mapItem = FieldMappingTableToken.SelectToken(jsonPath);
			//如果数据项为空，则返回默认值
			if (mapItem == null) return null;

			//获取数据项的表名
			var sheetName = mapItem["ACalSheet"]?.ToString();
			//获取数据项的单元格地址
			var cellAdd = mapItem["ACalCell"]?.ToString();
			//如果任何一项为空，则返回默认值
			if (string.IsNullOrWhiteSpace(sheetName) || string.IsNullOrWhiteSpace(cellAdd)) return null;

			//获取ACal报告数据包中指定表对应的数据区
			if (!ACalReportDataItem.Data.TryGetValue(sheetName, out var cellDataGroup)) return null;

			//从ACal数据区中提取指定地址的数据
			if (!cellDataGroup.TryGetValue(cellAdd, out var value)) return null;
			return value;
		}

		/// <summary>
		/// 验证是否需要被抛弃的数据项，并剔除无效的节点
		/// </summary>
		/// <param name="recordObject"></param>
		/// <returns>如果无需验证，或没有剔除任何节点，则返回true，否则返回false</returns>
		public static bool ValidAndFilterData(ref ACalJsonRequestItem recordObject)
		{
			// A null item or a null Data returns true, meaning nothing had to be removed.
			if (recordObject == null) return true;
			var dataDictionary = recordObject.Data;
			if (dataDictionary == null) return true;

			bool hasMoved = false;

			//查找dataDictionary对象中，不符合要求的节点
			var movedKeyItems = new List<string>();
			movedKeyItems.Clear();
			// Keys are collected first and removed afterwards, because removing from a Dictionary
			// while enumerating its Keys throws InvalidOperationException.
			foreach (string nodeKey in dataDictionary.Keys)
			{
				if (ShouldRemoveNode(nodeKey))
				{
					movedKeyItems.Add(nodeKey);
				}
			}
			foreach (var item in movedKeyItems)
			{
				dataDictionary.Remove(item);
				hasMoved = true;
			}

			//查找dataDictionary中所有的子对象i，如果其中的任何一个子对象i中的子节点不符合要求，则将其剔除
			foreach (var childDictionary in dataDictionary.Values)
			{
				// Only the child dictionaries change inside this loop, so enumerating the parent's
				// Values stays valid. The key list is reused and cleared for each child.
				movedKeyItems.Clear();

				foreach (string nodeKey in childDictionary.Keys)
				{
					if (ShouldRemoveNode(nodeKey))
					{
						movedKeyItems.Add(nodeKey);
					}
				}

				foreach (var item in movedKeyItems)
				{
					childDictionary.Remove(item);
					hasMoved = true;
				}
			}

			//如果没有剔除任何数据，则返回true，否则返回false
			return !hasMoved;
		}

		/// <summary>
		/// 更新ACalJson数据包的自定义字段
		/// </summary>
		/// <param name="recordObject"></param>
		public static bool UpdateUserAppendData(ref ACalJsonRequestItem recordObject)
		{
			// Returns false when the "Public" sheet or its ExtendFieldsString cell is missing or
			// empty, or when the text fails to parse. This is why the method must be called before
			// ValidAndFilterData removes that sheet.
			var sheetName = DEFAULT_EXTENDED_FIELDS_STRING_SHEET_NAME;
			var cellAdd = DEFAULT_EXTENDED_FIELDS_STRING_CELL_ADDRESS;

            // recordObject中必须包含指定的数据
            if (!recordObject.Data.TryGetValue(sheetName, out var cellValueGroup))
            {
                return false;
            }
            if (!cellValueGroup.TryGetValue(cellAdd, out var extendFields))
            {
                return false;
            }

            if (string.IsNullOrEmpty(extendFields)) return false;

            try
            {
				// The text must parse as a JSON array. On success the whole "Public" sheet is
				// dropped, not only this cell, so any other cells in that sheet are lost.
				var parsedUserAppendData = JArray.Parse(extendFields);
				if (parsedUserAppendData != null)
				{
					recordObject.UserAppendData = parsedUserAppendData;
					recordObject.UserAppendDataString = extendFields;

					//由于已对扩展字段进行解析，已经不需要这个数据了，在此移除
					recordObject.Data.Remove(sheetName);
				}
				return true;
			}
            catch (Newtonsoft.Json.JsonReaderException)
            {
				return false;
            }
		}

		//ACalJsonRequestItem数据包中需要清理的数据
		private static List<string> _ShouldRemoveNodeKeys = new List<string>()
		{
			DEFAULT_EXTENDED_FIELDS_STRING_SHEET_NAME,
			"_OtherSystemInfos_"
		};
		/// <summary>
		/// Blank keys and exact, case-sensitive matches of the listed names are reported for
		/// removal.
		/// </summary>
		public static bool ShouldRemoveNode(string nodeKey)
		{
			if (string.IsNullOrWhiteSpace(nodeKey)) return true;
			if (_ShouldRemoveNodeKeys.Contains(nodeKey)) return true;
			return false;
		}

		/// <summary>
		/// 解析ACal数据包中用户扩展字段数据
		/// </summary>
		/// <param name="recordObject"></param>
		public static DUT ParseExtendedFields(ACalJsonRequestItem recordObject)
		{
			var sheetName = DEFAULT_EXTENDED_FIELDS_STRING_SHEET_NAME;
			var cellAdd = DEFAULT_EXTENDED_FIELDS_STRING_CELL_ADDRESS;
			string extendFields = null;

			//优先使用预解析好的用户自定义字段数据
			if (!string.IsNullOrEmpty(recordObject.UserAppendDataString))
			{
				extendFields = recordObject.UserAppendDataString;
			}

			//否则，就进行现场查找测试项目数组值
			if (extendFields == null)
            {
				// recordObject中必须包含指定的数据
				if (!recordObject.Data.TryGetValue(sheetName, out var cellValueGroup)) return null;
				if (!cellValueGroup.TryGetValue(cellAdd, out extendFields)) return null;
			}

			//解析扩展Json数据
			var parsedDUTItem = new DUT();
			parsedDUTItem.SetExtendedFieldsValue(extendFields);

			return parsedDUTItem;
		}
		public static string GetProfileFile(TaskType taskType)
		{
			// The result is the assembly's directory combined with
			// Configs/ReportMappingFile/<TaskType name>.json.
			var processDir = Assembly.GetExecutingAssembly().Location;
			var currentDir = Path.GetDirectoryName(processDir);

			return Path.Combine(currentDir, "Configs", "ReportMappingFile", taskType.ToString() + ".json");
		}

		private const string DEFAULT_EXTENDED_FIELDS_STRING_SHEET_NAME = "Public";
		private const string DEFAULT_EXTENDED_FIELDS_STRING_CELL_ADDRESS = "ExtendFieldsString";

		public static string GetMappingTableJson(TaskType type)
		{
            // For a TaskType member named Foo, the name is "MimeZo.ReportMappingFile.Foo.json".
            var resourceName = "MimeZo.ReportMappingFile." + type.ToString() + ".json";
            return ReadEmbeddedResource(resourceName);
        }
        /// <summary>
        /// 读取嵌入式资源文件
        /// </summary>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static string ReadEmbeddedResource(string resourceName)
        {
            var assembly = Assembly.GetExecutingAssembly();

            // The name must match a manifest resource exactly, otherwise FileNotFoundException is
            // thrown before any stream is opened.
            if (!assembly.GetManifestResourceNames().Contains(resourceName))
            {
                throw new FileNotFoundException($"未找到嵌入资源：{resourceName}，请检查资源名称是否正确。");
            }

            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        public static string GetMappingTableJson(ACalJsonRequestItem aCalReportDataItem)
		{
			if (aCalReportDataItem == null) return null;
			var taskType = GetTaskType(aCalReportDataItem.DUTTypeID);
			if (taskType == TaskType.Unknown) throw new System.InvalidCastException("Unknown task type!");
			return GetMappingTableJson(taskType);
		}

		/// <summary>
		/// 转换为ACal测试件类型编号
		/// </summary>
		/// <param name="acalUUTTypeID"></param>
		/// <returns></returns>
		public static TaskType GetTaskType(int acalUUTTypeID)
		{
			if (acalUUTTypeID == 0) return TaskType.Unknown;
			// Enum.TryParse accepts any numeric string, even a number with no declared member, so
			// IsDefined is needed to map such values to Unknown. Zero is mapped to Unknown before
			// either check.
			if (!System.Enum.TryParse(acalUUTTypeID.ToString(), out TaskType taskType)) taskType = TaskType.Unknown;
			if (!System.Enum.IsDefined(typeof(TaskType), taskType)) taskType = TaskType.Unknown;

			return taskType;
		}
	}
}
