/*
 * Reads settings from an XML file given by path: product ability key/value pairs, plus three
 * single values for map server version, map manager version and a map manager activation flag.
 * Each public method first checks that the path is non-blank and names an existing file, then
 * loads a fresh XmlDocument, so every call reads the file again and nothing is cached. Lookups use
 * descendant XPath, so elements are found at any depth, and for single values only the first match
 * in document order counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace ACalMobileServer
{
    public class XmlConfigParser
    {
        /// <summary>
        /// 解析 ProductAbilitySettings 节点，返回键值对字典。
        /// </summary>
        /// <param name="xmlPath">XML 文件路径（绝对或相对均可）。</param>
        /// <returns>产品能力设置的键值对字典，key 为 Key，value 为 Value。</returns>
        public static Dictionary<string, string> ParseProductAbilities(string xmlPath)
        {
            ValidateFile(xmlPath);

            var result = new Dictionary<string, string>();
            var doc = LoadXml(xmlPath);
            
            var settingsNodes = doc.SelectNodes("//ProductAbilitySettings/add");
            // A file with no matching add elements gives an empty dictionary.
            if (settingsNodes == null)
                return result;

            foreach (XmlNode node in settingsNodes)
            {
                if (node.Attributes == null)
                    continue;

                var key = node.Attributes["key"]?.Value;
                var value = node.Attributes["value"]?.Value;

                // Elements without a key attribute or with an empty key are skipped, while a
                // missing value attribute is stored as an empty string.
                if (string.IsNullOrEmpty(key))
                    continue;

                // Indexer assignment means a repeated key keeps its last value, e.g. key A with
                // values 1 then 2 ends as A=2.
                result[key] = value ?? string.Empty;
            }

            return result;
        }

        /// <summary>
        /// 解析产品能力设置并返回 List 类型的键值对字典。
        /// </summary>
        /// <param name="xmlPath">XML 文件路径。</param>
        /// <returns>如果有多个值用逗号分隔的情况，转换为 List</returns>
        public static Dictionary<string, List<string>> ParseProductAbilitiesAsList(string xmlPath)
        {
            // Errors from validation or loading propagate unchanged from here. In the split below,
            // e.g. " a, b,,c " gives [a, b, c]; a whitespace-only piece such as " " survives the
            // split and trims to an empty string, and an empty value gives an empty list.
            var result = ParseProductAbilities(xmlPath);
            
            // 将以逗号分隔的值转换为 List
            return result.ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim())
                    .ToList()
            );
        }

        /// <summary>
        /// 获取地图服务器版本号。
        /// </summary>
        /// <param name="xmlPath">XML 文件路径。</param>
        /// <returns>地图服务器版本号，如果不存在则返回空字符串。</returns>
        public static string GetMapServerVersion(string xmlPath)
        {
            ValidateFile(xmlPath);

            var doc = LoadXml(xmlPath);
            var node = doc.SelectSingleNode("//MapServerVersion");
            // An element that is present but empty also returns an empty string.
            return node?.InnerText ?? string.Empty;
        }

        /// <summary>
        /// 获取地图管理工具版本号。
        /// </summary>
        /// <param name="xmlPath">XML 文件路径。</param>
        /// <returns>地图管理工具版本号，如果不存在则返回空字符串。</returns>
        public static string GetMapManagerVersion(string xmlPath)
        {
            ValidateFile(xmlPath);

            var doc = LoadXml(xmlPath);
            var node = doc.SelectSingleNode("//MapManagerVersion");
            return node?.InnerText ?? string.Empty;
        }

        /// <summary>
        /// 获取地图管理工具配置是否激活。
        /// </summary>
        /// <param name="xmlPath">XML 文件路径。</param>
        /// <returns>如果配置激活返回 true，否则返回 false。</returns>
        public static bool GetMapManagerActivate(string xmlPath)
        {
            ValidateFile(xmlPath);

            var doc = LoadXml(xmlPath);
            var node = doc.SelectSingleNode("//MapManagerActivate");
            // Only the exact, case-sensitive text true counts; True, text with surrounding
            // whitespace, or a missing node all give false.
            return node?.InnerText == "true";
        }

        private static XmlDocument LoadXml(string xmlPath)
        {
            var doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the file loads.
            doc.XmlResolver = null;
            // Malformed XML makes Load throw, and the exception reaches the caller of the public
            // method.
            doc.Load(xmlPath);
            return doc;
        }

        private static void ValidateFile(string xmlPath)
        {
            // Runs before any file access, so a blank path fails with ArgumentException and a
            // missing file with FileNotFoundException instead of a load error.
            if (string.IsNullOrWhiteSpace(xmlPath))
                throw new ArgumentException("xmlPath 不能为空");
            if (!File.Exists(xmlPath))
                throw new FileNotFoundException("XML 文件不存在", xmlPath);
        }
    }
}
