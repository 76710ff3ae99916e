/*
 * Runs a client-described query against one entity set of an Entity Framework DbContext and
 * returns the rows as name-to-value dictionaries. Execute first checks the table name against a
 * fixed map and clamps paging. It then walks the filter tree to check field names, operators,
 * depth and node count, and checks sort and select fields against the entity's public property
 * names. Only after that does it build expression trees for Where and OrderBy, apply Skip and Take
 * through reflection on Queryable, and materialize the list. Projection to the selected columns
 * happens in memory afterwards, so the database query loads full entities.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security;

namespace ACalAPIService.MAPServices.MapModel
{
    public class SecureDslQueryService
    {
        /// <summary>
        /// 物理白名单：绝对禁止业务层通过此接口查询或修改数据库实体
        /// </summary>
        private static readonly Dictionary<string, Type> AllowedTables = new Dictionary<string, Type>
        {
            { nameof(SystemSet), typeof(SystemSet) }
        };

        /// <summary>
        /// Supplied by the caller; this class only reads from it through Set(entityType) with
        /// AsNoTracking.
        /// </summary>
        private readonly DbContext _dbContext;

        // 物理防御限制阈值
        private const int MaxTakeLimit = 500;
        private const int MaxSkipLimit = 10000;
        /// <summary>
        /// The root is checked at depth 0 and only depths above this value are rejected, so six
        /// levels of nodes are accepted.
        /// </summary>
        private const int MaxNodeDepth = 5;    // 过滤树最大嵌套深度
        /// <summary>
        /// The count includes logical nodes as well as leaves. For example, the sample tree in
        /// DynamicQueryDto uses 11 of these.
        /// </summary>
        private const int MaxNodeCount = 30;   // 整个查询条件树中最多包含 30 个叶节点

        /// <summary>
        /// The single-string-argument overloads, resolved once and used as instance calls on the
        /// property. With a non-string property, Expression.Call throws while the tree is being
        /// built.
        /// </summary>
        private static readonly MethodInfo ContainsMethod = typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) });
        private static readonly MethodInfo StartsWithMethod = typeof(string).GetMethod(nameof(string.StartsWith), new[] { typeof(string) });
        private static readonly MethodInfo EndsWithMethod = typeof(string).GetMethod(nameof(string.EndsWith), new[] { typeof(string) });

        public SecureDslQueryService(DbContext dbContext)
        {
            this._dbContext = dbContext;
        }

        /// <summary>
        /// Every check runs before any query is built, so a rejected request never reaches the
        /// database. The request object is changed in place: Take and Skip are overwritten with
        /// their clamped values.
        /// </summary>
        public List<Dictionary<string, object>> Execute(DynamicQueryDto request)
        {
            // 1. 表名与物理边界校验
            if (!AllowedTables.TryGetValue(request.From, out Type entityType))
                throw new SecurityException($"Illegal table name: {request.From}");

            // 提取契约类固有的字段白名单
            var validProperties = entityType.GetProperties().Select(p => p.Name).ToList();

            // 物理边界绝对夹取 (Take 限制在 0 - 500 条之间，Skip 限制在 0 - 10000 之间)
            request.Take = Math.Max(0, Math.Min(request.Take, MaxTakeLimit));
            // Example: Take 1000 becomes 500, Take -5 becomes 0, and Skip 20000 becomes 10000. A
            // Take of 0 makes the Take step below be skipped entirely.
            request.Skip = Math.Max(0, Math.Min(request.Skip, MaxSkipLimit));

            // 递归检验字段白名单、运算符并统计总节点数，防御运算符前后挂载恶意语句
            int totalNodeCount = 0;
            // nodeCount is passed by ref so that every recursive call adds to one running total. A
            // null Where passes with a count of 0.
            ValidateAndCheckFields(request.Where, validProperties, 0, ref totalNodeCount);

            // 增加对 SortBy 排序属性名的白名单校验，防止嵌入注入语句
            if (request.OrderBy != null)
            {
                // A sort entry with a null or unknown Field fails the property-name check, because
                // the whitelist holds only real property names.
                foreach (var sort in request.OrderBy)
                {
                    if (!validProperties.Contains(sort.Field))
                        throw new SecurityException($"Illegal sorting field: {sort.Field}");
                    
                    // Direction is upper-cased before the lookup, so "desc" passes. A null
                    // Direction yields null and is rejected.
                    if (!OrderByNode.DIRECTION_ITEMS.Contains(sort.Direction?.ToUpper()))
                        throw new ArgumentException($"Sort direction must be one of: {string.Join(",", OrderByNode.DIRECTION_ITEMS)}");
                }
            }

            // 增加针对 Select 列表字段的白名单过滤
            if (request.Select != null && request.Select.Any(s => !validProperties.Contains(s)))
                throw new SecurityException("Illegal field detected in the Select list.");

            // 2. 核心执行流
            IQueryable query = _dbContext.Set(entityType).AsNoTracking(); // ef6 AsNoTracking

            // ✅ 使用纯 System.Linq.Expressions 构建强类型 Where 条件语句
            if (request.Where != null)
            {
                // The lambda goes to Queryable.Where as an expression tree, so EF translates the
                // conditions into SQL instead of evaluating them in memory.
                var whereExpression = BuildWhereExpression(request.Where, entityType);
                query = ApplyGenericMethod(query, nameof(Enumerable.Where), entityType, whereExpression);
            }

            // ✅ 使用 ApplyOrderBy 方法安全应用强类型排序
            if (request.OrderBy != null && request.OrderBy.Any())
            {
                // The entries here have already passed the field and direction checks above.
                query = ApplyOrderBy(query, request.OrderBy, entityType);
            }

            // LINQ to Entities accepts Skip only on sorted input, so a positive Skip depends on
            // OrderBy also being supplied.
            if (request.Skip > 0)
            {
                query = ApplyGenericMethod(query, nameof(Enumerable.Skip), entityType, request.Skip);
            }

            if (request.Take > 0)
            {
                query = ApplyGenericMethod(query, nameof(Enumerable.Take), entityType, request.Take);
            }

            // 最终获取满足条件的实体列
            var toListMethod = typeof(Enumerable).GetMethod(nameof(Enumerable.ToList)).MakeGenericMethod(entityType);
            // ToList is called through reflection because the element type is known only at run
            // time. This is the point where the SQL executes.
            var entityList = toListMethod.Invoke(null, new object[] { query }) as IEnumerable;

            // 3. 返回内存投影 (完全隔离 SQL 注入，杜绝 Select 黑洞)
            return ProjectInMemory(entityList, request.Select, entityType);
        }


        /// <summary>
        /// 将 FilterNode 树转换为强类型 Expression<Func<TEntity, bool>>
        /// </summary>
        private Expression BuildWhereExpression(FilterNode node, Type type)
        {
            // One parameter is created here and passed through every node, because all property
            // accesses in the tree must refer to the same lambda parameter.
            var param = Expression.Parameter(type, "x");
            var body = BuildNodeExpression(node, param, type);
            return Expression.Lambda(body, param);
        }

        /// <summary>
        /// Recurses over the tree. Leaves become comparisons or string calls, and logical nodes
        /// fold their children together from left to right.
        /// </summary>
        private Expression BuildNodeExpression(FilterNode node, ParameterExpression param, Type type)
        {
            // A node that has a Field is treated as a leaf even if it also carries Filters; those
            // Filters are ignored.
            if (node.IsLeaf)
            {
                var property = type.GetProperty(node.Field);
                if (property == null)
                {
                    throw new Exception($"Property not found: {node.Field}");
                }
                var member = Expression.Property(param, property);
                // The constant is typed exactly as the property so that both operands match. For
                // example, a JSON integer that arrives as Int64 is converted to Int32 for an int
                // property.
                var constant = Expression.Constant(ConvertValueForEf6(node.Value, property.PropertyType), property.PropertyType);

                // Op is upper-cased, so "StartsWith" in the sample request matches STARTSWITH.
                // Every operator in OP_ITEMS has a case here.
                switch (node.Op?.ToUpper())
                {
                    case FilterNode.OP_EQUALS:
                        return Expression.Equal(member, constant);
                    case FilterNode.OP_NOTEQUALS:
                        return Expression.NotEqual(member, constant);
                    case FilterNode.OP_CONTAINS:
                        return Expression.Call(member, ContainsMethod, constant); // EF6 默认 Contains 是 IL 编译，真正的 SQL LIKE '%val%'
                    case FilterNode.OP_STARTSWITH:
                        return Expression.Call(member, StartsWithMethod, constant);
                    case FilterNode.OP_ENDSWITH:
                        return Expression.Call(member, EndsWithMethod, constant);
                    // The ordering operators need a type that defines them; on a string property
                    // Expression.GreaterThan throws InvalidOperationException.
                    case FilterNode.OP_GREATERTHAN:
                        return Expression.GreaterThan(member, constant);
                    case FilterNode.OP_LESSTHAN:
                        return Expression.LessThan(member, constant);
                    case FilterNode.OP_GREATERTHANOREQUAL:
                        return Expression.GreaterThanOrEqual(member, constant);
                    case FilterNode.OP_LESSTHANOREQUAL:
                        return Expression.LessThanOrEqual(member, constant);
                    default:
                        throw new NotSupportedException($"Not supported operator: {node.Op}");
                }
            }
            else
            {
                // A logical node with no children is rejected here instead of silently matching
                // everything.
                if (node.Filters == null || !node.Filters.Any())
                    throw new ArgumentException("Logical node must have child nodes.");

                var expressions = node.Filters.Select(f => BuildNodeExpression(f, param, type)).ToList();
                var combined = expressions[0];
                // Example: children [a, b, c] under AND give (a AndAlso b) AndAlso c. A single
                // child is returned unchanged.
                for (int i = 1; i < expressions.Count; i++)
                {
                    // Any Logic other than OR, including null, combines with AndAlso. The
                    // validation pass has already limited Logic to AND or OR.
                    if (node.Logic?.ToUpper() == FilterNode.LOGIC_OR)
                        combined = Expression.OrElse(combined, expressions[i]);
                    else
                        combined = Expression.AndAlso(combined, expressions[i]);
                }
                return combined;
            }
        }

        /// <summary>
        /// Unwraps a Json.NET JValue into its CLR value, then converts that value to the property
        /// type, using the underlying type for Nullable&lt;T&gt;.
        /// </summary>
        private object ConvertValueForEf6(object value, Type targetType)
        {
            if (value == null) return null;
            // EF6 严格要求参数的类型必须与数据库列一致（如 Int64 vs Int32），进行兼容转换
            if (value is Newtonsoft.Json.Linq.JValue jVal)
            {
                value = jVal.Value;
            }

            // For an int? property, effectiveType is Int32, so a JSON 5 read as Int64 becomes
            // Int32 5.
            var nullableType = Nullable.GetUnderlyingType(targetType);
            var effectiveType = nullableType ?? targetType;
            
            // A null headed for a non-nullable target falls through to Convert.ChangeType, which
            // throws InvalidCastException for value types and returns null for string.
            if (value == null && nullableType != null) return null;
            
            // Example: "12" converts to 12 for Int32, while "abc" throws FormatException.
            return Convert.ChangeType(value, effectiveType);
        }

        /// <summary>
        /// 内存投影 (Select 黑洞防御机制)
        /// </summary>
        private List<Dictionary<string, object>> ProjectInMemory(IEnumerable entityList, List<string> selectFields, Type entityType)
        {
            var result = new List<Dictionary<string, object>>();
            var properties = entityType.GetProperties().ToDictionary(p => p.Name);
            // A null or empty Select means every public property. Execute has already checked
            // Select against these same names, so TryGetValue skips nothing when called from
            // there.
            var targetFields = selectFields != null && selectFields.Any() ? selectFields : properties.Keys.ToList();

            foreach (var entity in entityList)
            {
                var rowDict = new Dictionary<string, object>();
                foreach (var fieldName in targetFields)
                {
                    if (properties.TryGetValue(fieldName, out var propInfo))
                    {
                        // Values are read by reflection from entities that are already loaded, so
                        // column selection never reaches the SQL. A field listed twice fills the
                        // same key.
                        rowDict[fieldName] = propInfo.GetValue(entity);
                    }
                }
                result.Add(rowDict);
            }
            return result;
        }

        /// <summary>
        /// 逻辑关系与字段安全性递归校验，同时累计节点总数
        /// </summary>
        private void ValidateAndCheckFields(FilterNode node, List<string> validFields, int currentDepth, ref int nodeCount)
        {
            // A null node adds nothing to the count and passes.
            if (node == null) return;
            
            // 防御过深嵌套攻击
            if (currentDepth > MaxNodeDepth)
                throw new SecurityException("Query logic nesting depth exceeds the limit.");

            // 防御条件数量过多攻击
            nodeCount++;
            // The count is raised before the check, so visiting the 31st node throws.
            if (nodeCount > MaxNodeCount)
                throw new SecurityException("Total number of query conditions exceeds the limit.");

            if (node.IsLeaf)
            {
                if (!validFields.Contains(node.Field))
                    throw new SecurityException($"Illegal field name injection detected: {node.Field}");

                // 叶子节点运算符 Op 属性校验
                if (string.IsNullOrEmpty(node.Op) || !FilterNode.OP_ITEMS.Contains(node.Op?.ToUpper()))
                    throw new SecurityException($"Illegal operator detected: {node.Op}");
            }
            else
            {
                // 校验逻辑运算符 Logic 属性
                if (string.IsNullOrEmpty(node.Logic) || !FilterNode.LOGIC_ITEMS.Contains(node.Logic?.ToUpper()))
                    throw new ArgumentException($"Logical operator must be one of: {string.Join(",", FilterNode.LOGIC_ITEMS)}");

                // Children are checked one level deeper and keep adding to the same shared count.
                foreach (var f in node.Filters)
                {
                    ValidateAndCheckFields(f, validFields, currentDepth + 1, ref nodeCount);
                }
            }
        }

        /// <summary>
        /// Builds a chained sort. The first applied entry uses OrderBy or OrderByDescending, and
        /// every later one uses ThenBy or ThenByDescending on the previous result.
        /// </summary>
        private IQueryable ApplyOrderBy(IQueryable query, List<OrderByNode> orderByNodes, Type entityType)
        {
            var param = Expression.Parameter(entityType, "x");
            IOrderedQueryable orderedQuery = null;

            // Example: the sample request yields OrderByDescending(SubType) followed by
            // ThenBy(Value).
            for (int i = 0; i < orderByNodes.Count; i++)
            {
                var node = orderByNodes[i];
                if (node == null) continue;

                var property = entityType.GetProperty(node.Field);
                if (property == null) continue;

                var propAccess = Expression.Property(param, property);
                var keyLambda = Expression.Lambda(propAccess, param);
                // After upper-casing, any direction other than DESC sorts ascending.
                string methodName = (i == 0) ? (node.Direction?.ToUpper() == OrderByNode.DIRECTION_DESC ? nameof(Queryable.OrderByDescending) : nameof(Queryable.OrderBy)) : 
                    (node.Direction?.ToUpper() == OrderByNode.DIRECTION_DESC ? nameof(Queryable.ThenByDescending) : nameof(Queryable.ThenBy));

                // Single works here because Queryable has exactly one two-parameter overload of
                // each of these four names; the comparer overloads take three. The method is
                // closed over both the entity type and the key type.
                var method = typeof(Queryable).GetMethods()
                    .Where(m => m.Name == methodName && m.GetParameters().Length == 2)
                    .Single()
                    .MakeGenericMethod(entityType, property.PropertyType);

                // The first call receives the unordered query, and later calls receive the
                // previous ordered result, so that each ThenBy chains onto it.
                orderedQuery = (IOrderedQueryable)method.Invoke(null, new object[] { orderedQuery ?? query, keyLambda });
            }

            // If no entry was applied, the query is returned unchanged.
            return orderedQuery ?? query;
        }

        /// <summary>
        /// Takes the first Queryable method with this name and two parameters and closes it over
        /// the entity type. The argument is the lambda for Where or the int count for Skip and
        /// Take.
        /// </summary>
        private IQueryable ApplyGenericMethod(IQueryable query, string methodName, Type entityType, object argument)
        {
            var genericMethod = typeof(Queryable).GetMethods()
                .Where(m => m.Name == methodName && m.GetParameters().Length == 2)
                .First()
                .MakeGenericMethod(entityType);

            return (IQueryable)genericMethod.Invoke(null, new object[] { query, argument });
        }
    }
}
