/*
 * Reads settings from an XML file on disk. Each public method first checks that the path is
 * non-blank and the file exists, then loads the whole document and queries it with XPath. Product
 * abilities come from add elements under ProductAbilitySettings as key/value pairs, and can also
 * be split into comma-separated lists. The two version getters return the inner text of the first
 * matching element, or an empty string when it is absent. Every call reloads the file, so nothing
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ACalAPIService.Json
{
    public class XmlConfigParser
    {
        public static Dictionary<string, string> ParseProductAbilities(string xmlPath)
        {
            ValidateFile(xmlPath);

            var dict = new Dictionary<string, string>();

            var doc = LoadXml(xmlPath);

            var nodes = doc.SelectNodes("//ProductAbilitySettings/add");
            if (nodes == null) return dict;

            foreach (System.Xml.XmlNode node in nodes)
            {
                if (node.Attributes == null)
                    continue;

                string key = node.Attributes["key"]?.Value;
                string value = node.Attributes["value"]?.Value;

                if (string.IsNullOrEmpty(key))
                    continue;

                // Assigning through the indexer means a repeated key keeps the value of its last
                // occurrence, and a missing value attribute is stored as an empty string.
                dict[key] = value ?? string.Empty;
            }

            return dict;
        }

        public static Dictionary<string, List<string>> ParseProductAbilitiesAsList(string xmlPath)
        {
            var raw = ParseProductAbilities(xmlPath);

            // Example: the value " a, b,,c " becomes [a, b, c]. Empty segments are dropped before
            // trimming, so "x, ,y" gives [x, "", y], because the space-only segment survives as an
            // empty string.
            return raw.ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value
                          .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                          .Select(s => s.Trim())
                          .ToList()
            );
        }

        public static string GetMapServerVersion(string xmlPath)
        {
            ValidateFile(xmlPath);

            var doc = LoadXml(xmlPath);

            var node = doc.SelectSingleNode("//MapServerVersion");
            return node?.InnerText ?? string.Empty;
        }

        public static string GetMapManagerVersion(string xmlPath)
        {
            ValidateFile(xmlPath);

            var doc = LoadXml(xmlPath);

            var node = doc.SelectSingleNode("//MapManagerVersion");
            return node?.InnerText ?? string.Empty;
        }

        private static System.Xml.XmlDocument LoadXml(string xmlPath)
        {
            var doc = new System.Xml.XmlDocument();
            doc.Load(xmlPath);
            return doc;
        }

        private static void ValidateFile(string xmlPath)
        {
            if (string.IsNullOrWhiteSpace(xmlPath))
                throw new ArgumentException("xmlPath 不能为空");

            if (!File.Exists(xmlPath))
                throw new FileNotFoundException("XML 文件不存在", xmlPath);
        }
    }
}
