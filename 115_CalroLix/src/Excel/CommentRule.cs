/*
 * Comment rule parsed from a cell comment. It has two formats. The line format is "name:value"
 * lines that fill Type, Key, Value and Args, with the row and column passed in by the caller. The
 * JSON format copies Type, Group, Key, Value, Args and Tag from the comment text and takes the row
 * and column from the IComment itself. IsValid only reports whether a Type was found. The string
 * constants name the known types, keys and flag values.
 */
using Newtonsoft.Json;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;

namespace CalroLix.Excel
{
    /// <summary>
    /// 批注规则
    /// </summary>
    public class CommentRule
    {
        public const string FORMULA_PREFIX = "=";

        public const string TYPE_END = "End";

        public const string TYPE_FOLD = "Fold";

        public const string TYPE_SIGNATURE = "Signature";

        public const string KEY_ENABLEFOLDROW = "EnableFoldRow";

        public const string KEY_VERIFIER = "Verifier";

        public const string KEY_AUDITOR = "Auditor";

        public const string KEY_APPROVER = "Approver";

        public const string VALUE_TRUE = "1";

        public const string VALUE_FALSE = "0";

        /// <summary>
        /// 类型：Signature(表名)，Fold(折叠)
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 数据分组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 配置名
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 关键配置值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 拓展参数，以键值对形式存在。用折叠类型配置
        /// </summary>
        public Dictionary<string, string> Args { get; set; }

        /// <summary>
        /// 默认标签显示。用于折叠类型显示的文本
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 批注设在目标单元格的行索引
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// 批注设在目标单元格的列索引
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// A rule counts as valid as soon as Type is non-empty. Key, Value and the other fields are
        /// not checked.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(this.Type);
            }
        }

        /// <summary>
        /// JsonConvert.DeserializeObject&lt;CommentRule&gt; in the IComment constructor builds the
        /// temporary object through this parameterless constructor.
        /// </summary>
        public CommentRule()
        { 
        
        }

        /// <summary>
        /// The comment must not be null, because Split would throw.
        /// </summary>
        public CommentRule(string comment, int rowIndex, int colIndex)
        {
            // Both CR and LF split lines, and blank entries are removed, so CRLF, LF and CR line
            // endings all work.
            string[] lines = comment.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                // Lines with no colon, or with a colon in first position, are skipped. Only the
                // first colon splits, so "Value:=A1" gives the value "=A1".
                if (colon <= 0 || colon >= line.Length)
                {
                    continue;
                }
                string optName = line.Substring(0, colon);
                string optValue = line.Substring(colon + 1);
                // Names match case-insensitively, but values are not trimmed, so "Type: Fold"
                // stores " Fold". Unknown names such as group or tag are ignored, so Group and Tag
                // stay null in this format.
                switch (optName.ToLower())
                {
                    case "type":
                        {
                            this.Type = optValue;
                        }
                        break;
                    case "key":
                        {
                            this.Key = optValue;
                        }
                        break;
                    case "value":
                        {
                            this.Value = optValue;
                        }
                        break;
                    case "args":
                        {
                            // Args takes comma-separated "k=v" pairs, and the first value for a
                            // repeated key wins. For example, "a=1,b=2,a=3,c,d=1=2" gives {a:1,
                            // b:2}, because pairs that do not split into exactly two parts are
                            // dropped. A later "args" line replaces the whole dictionary.
                            string[] argCups = optValue.Split(',');
                            this.Args = new Dictionary<string, string>();
                            foreach (string argCup in argCups)
                            {
                                string[] argItem = argCup.Split('=');
                                if (argItem.Length == 2)
                                {
                                    if (!this.Args.ContainsKey(argItem[0]))
                                        this.Args.Add(argItem[0], argItem[1]);
                                }
                            }
                        }
                        break;
                }
            }
            // The location is set even when no line parsed, so an invalid rule still carries its
            // cell position.
            this.RowIndex = rowIndex;
            this.ColumnIndex = colIndex;
        }
        /// <summary>
        /// 批注
        /// JSON格式匹配，不可用Value:
        /// </summary>
        /// <param name="comment"></param>
        public CommentRule(IComment comment)
        {
            // Invalid JSON makes Newtonsoft.Json throw out of this constructor. If the JSON is the
            // literal null, every property stays at its default, including RowIndex and
            // ColumnIndex.
            string commentValue = comment.String.String;
            var cr = JsonConvert.DeserializeObject<CommentRule>(commentValue);
            if (cr != null)
            {
                this.Type = cr.Type;
                this.Group = cr.Group;
                this.Key = cr.Key;
                this.Value = cr.Value;
                this.Args = cr.Args;
                this.Tag = cr.Tag;
                // Row and column always come from the comment's own cell, not from the JSON.
                this.RowIndex = comment.Row;
                this.ColumnIndex = comment.Column;
            }
        }
    }

}
