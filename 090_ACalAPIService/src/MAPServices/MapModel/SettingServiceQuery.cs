/*
 * Defines the JSON contract for settings queries. SettingServiceQuery carries Type, SubType and
 * Tag values plus an optional DynamicQueryDto, the request that SecureDslQueryService.Execute
 * consumes. A DynamicQueryDto names the entity and holds a FilterNode tree, in which nodes with a
 * Field are leaves comparing that field to Value and nodes without one join their Filters with AND
 * or OR. It also holds an OrderByNode list, the selected columns and paging values. The constant
 * lists are the upper-case vocabularies that the checks compare against once client text has been
 * upper-cased.
 */
using Cal2.DomainModel.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ACalAPIService.MAPServices.MapModel
{
    /// <summary>
    /// 设置数据查询参数
    /// </summary>
    public class SettingServiceQuery
    {
        public QueryType QueryType { set; get; }

        public string Type { set; get; }

        public string SubType { set; get; }

        public string Tag { set; get; }

        public DynamicQueryDto DynamicQuery { get; set; }
    }


    /// <summary>
    /// 动态查询的客户端统一输入契约
    /// </summary>
    public class DynamicQueryDto
    {
        /// <summary>
        /// 查询目标的对象实体登记名称（对应 EF 实体名）
        /// </summary>
        [JsonProperty("from")]
        public string From { get; set; } = string.Empty;

        /// <summary>
        /// 依赖项： 过滤条件树（允许为空，为空则查询当前表所有记录）
        /// </summary>
        [JsonProperty("where")]
        public FilterNode Where { get; set; }

        /// <summary>
        /// 依赖项: 需要排序的属性字段
        /// 多个属性按顺序依次排序
        /// </summary>
        [JsonProperty("orderBy")]
        public List<OrderByNode> OrderBy { get; set; }

        /// <summary>
        /// 投影字段过滤：指定返回数据集所需的列名（为空或 null 则返回全部列）
        /// </summary>
        [JsonProperty("select")]
        public List<string> Select { get; set; } = new List<string>();

        /// <summary>
        /// 分页偏移量（默认跳过前 0 条记录）
        /// </summary>
        [JsonProperty("skip")]
        public int Skip { get; set; } = 0;

        /// <summary>
        /// 分页截取数量（默认最大获取 100 条记录，防爆破）
        /// </summary>
        [JsonProperty("take")]
        public int Take { get; set; } = 100;

        /// <summary>
        /// 基础参数校验
        /// </summary>
        public void Validate()
        {
            // Only From is checked here, and a whitespace-only value fails. Whether the name is an
            // allowed table is left to the table map in SecureDslQueryService.
            if (string.IsNullOrWhiteSpace(this.From))
            {
                throw new InvalidOperationException("The 'From' field cannot be null or empty.");
            }
        }


        /// <summary>
        /// A sample request. Execute upper-cases "Equals" and "StartsWith" to match the operator
        /// constants, and the tree has 11 nodes with leaves at depth 3, within the limits of 30 and
        /// 5. It passes the field checks only if SystemSet exposes Type, SubType, Tag and Value.
        /// </summary>
        internal static string EXAMPLE_DTO = @"{
  ""select"": [
    ""Type"",
    ""SubType"",
    ""Tag"",
    ""Value""
  ],
  ""from"": ""SystemSet"",
  ""where"": {
    ""logic"": ""OR"",
    ""filters"": [
      {
        ""logic"": ""AND"",
        ""filters"": [
          {
            ""field"": ""Type"",
            ""op"": ""Equals"",
            ""value"": ""CalSettings""
          },
          {
            ""field"": ""Tag"",
            ""op"": ""StartsWith"",
            ""value"": ""CalculationMethod""
          },
          {
            ""logic"": ""OR"",
            ""filters"": [
              {
                ""field"": ""SubType"",
                ""op"": ""Equals"",
                ""value"": ""DialPressureGauge""
              },
              {
                ""field"": ""SubType"",
                ""op"": ""Equals"",
                ""value"": ""TransmitterPressureGauge""
              }
            ]
          }
        ]
      },
      {
        ""logic"": ""AND"",
        ""filters"": [
          {
            ""field"": ""Type"",
            ""op"": ""Equals"",
            ""value"": ""CalSettings""
          },
          {
            ""field"": ""SubType"",
            ""op"": ""Equals"",
            ""value"": ""TransmitterPressureGauge""
          },
          {
            ""field"": ""Tag"",
            ""op"": ""StartsWith"",
            ""value"": ""CalculationMethod""
          }
        ]
      }
    ]
  },
  ""orderBy"": [
    {
      ""field"": ""SubType"",
      ""direction"": ""DESC""
    },
    {
      ""field"": ""Value"",
      ""direction"": ""ASC""
    }
  ],
  ""skip"": 0,
  ""take"": 50
}";
    }



    /// <summary>
    /// 逻辑/条件查询节点树
    /// </summary>
    public class FilterNode
    {
        public const string LOGIC_AND = "AND";
        public const string LOGIC_OR = "OR";
        /// <summary>
        /// Client text is upper-cased before it is looked up here, so "or" and "Or" both match
        /// LOGIC_OR.
        /// </summary>
        public static ReadOnlyCollection<string> LOGIC_ITEMS = new ReadOnlyCollection<string>(new List<string>() { LOGIC_AND, LOGIC_OR });

        public const string OP_EQUALS = "EQUALS";                     // ==
        public const string OP_NOTEQUALS = "NOTEQUALS";               // !=
        public const string OP_CONTAINS = "CONTAINS";                 // 包含
        public const string OP_STARTSWITH = "STARTSWITH";             // 开头
        public const string OP_ENDSWITH = "ENDSWITH";                 // 结尾
        public const string OP_GREATERTHAN = "GREATERTHAN";           // >
        public const string OP_LESSTHAN = "LESSTHAN";                 // <
        public const string OP_GREATERTHANOREQUAL = "GREATERTHANOREQUAL"; // >=
        public const string OP_LESSTHANOREQUAL = "LESSTHANOREQUAL";       // <=

        /// <summary>
        /// Both ValidateAndCheckFields and Validate check operators against this list, and
        /// BuildNodeExpression has a case for each of its nine entries.
        /// </summary>
        public static ReadOnlyCollection<string> OP_ITEMS = new ReadOnlyCollection<string>(new List<string>() { OP_EQUALS, OP_NOTEQUALS, OP_CONTAINS, OP_STARTSWITH, OP_ENDSWITH, OP_GREATERTHAN, OP_LESSTHAN, OP_GREATERTHANOREQUAL, OP_LESSTHANOREQUAL });

        /// <summary>
        /// 依赖项: 逻辑运算符节点集
        /// </summary>
        [JsonProperty("filters")]
        public List<FilterNode> Filters { get; set; }

        /// <summary>
        /// 依赖项：逻辑运算符节点：
        /// Logic = [AND; OR]
        /// </summary>
        [JsonProperty("logic")]
        public string Logic { get; set; } = LOGIC_AND;

        /// <summary>
        /// 叶子节点：查询的字段名称
        /// </summary>
        [JsonProperty("field")]
        public string Field { get; set; }

        /// <summary>
        /// 叶子节点： 运算符
        /// 携带当前属性与给定值的运算
        /// Op = OP_ITEMS 中的任一项
        /// </summary>
        [JsonProperty("op")]
        public string Op { get; set; }

        /// <summary>
        /// 叶子节点： 匹配的目标值
        /// </summary>
        [JsonProperty("value")]
        public object Value { get; set; }

        /// <summary>
        /// 判断当前是否是叶子分支
        /// </summary>
        [JsonIgnore]
        public bool IsLeaf => !string.IsNullOrEmpty(this.Field);
        /// <summary>
        /// Checks this node only; its children are not visited. A leaf needs an Op that appears in
        /// OP_ITEMS after upper-casing. A logical node needs a Logic value that upper-cases into
        /// LOGIC_ITEMS, so a null Logic fails.
        /// </summary>
        public void Validate()
        {
            if (IsLeaf)
            {
                if (string.IsNullOrWhiteSpace(Op))
                {
                    throw new InvalidOperationException("The 'Op' field is required for a leaf filter node.");
                }
                if (!OP_ITEMS.Contains(Op.ToUpper()))
                {
                    throw new ArgumentOutOfRangeException(nameof(Op), $"Invalid operator: '{Op}'.");
                }
            }
            else
            {
                // 校验逻辑运算符 Logic 属性
                if (!LOGIC_ITEMS.Contains(Logic?.ToUpper()))
                    throw new ArgumentOutOfRangeException(nameof(Logic), $"Invalid logic operator: '{Logic}'.");
            }
        }
    }

    /// <summary>
    /// Field defaults to empty and Direction to ASC, so a JSON entry that omits direction sorts
    /// ascending.
    /// </summary>
    public class OrderByNode
    {
        public const string DIRECTION_ASC = "ASC";
        public const string DIRECTION_DESC = "DESC";

        /// <summary>
        /// Execute checks Direction against this list after upper-casing it, and ApplyOrderBy then
        /// treats anything but DESC as ascending.
        /// </summary>
        public static ReadOnlyCollection<string> DIRECTION_ITEMS = new ReadOnlyCollection<string>(new List<string>() { DIRECTION_ASC, DIRECTION_DESC });

        //排序属性
        [JsonProperty("field")]
        public string Field { get; set; } = string.Empty;
        //[ASC|DESC]
        //排序方向
        [JsonProperty("direction")]
        public string Direction { get; set; } = DIRECTION_ASC;

        /// <summary>
        /// Checks only that Field is non-blank. Whether it names a real property is checked by
        /// SecureDslQueryService.Execute.
        /// </summary>
        public void Validate()
        {
            if (string.IsNullOrWhiteSpace(this.Field))
            {
                throw new InvalidOperationException("The 'Field' field cannot be null or empty.");
            }
        }
    }
}
