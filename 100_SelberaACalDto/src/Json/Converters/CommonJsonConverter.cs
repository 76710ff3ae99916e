/*
 * Shared base for the polymorphic JSON converters. Create reads the property named by the
 * subclass's TypeName from the incoming JObject and converts it to TEntityType. It then passes
 * objectType and that value to TypeAttributeHelper.GetAttribute to obtain the TEntity instance to
 * deserialize into. Subclasses supply only TypeName.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 公共JSON转换器
    /// </summary>
    /// <typeparam name="TEntity">实体类型</typeparam>
    /// <typeparam name="TEntityType">实体类型的类型</typeparam>
    /// <typeparam name="TEntityAttribute">实体类型的特性类</typeparam>
    public abstract class CommonJsonConverter<TEntity, TEntityType, TEntityAttribute>
        : JsonCreationConverter<TEntity>
        where TEntity : class
        where TEntityAttribute : class
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        protected abstract string TypeName
        {
            get;
        }

        /// <summary>
        /// 创建指定类型的实例并返回.
        /// </summary>
        /// <param name="objectType">被反序列化对象的类型</param>
        /// <param name="jObject">正被反序列化的 JSON 对象</param>
        /// <returns></returns>
        public override TEntity Create(Type objectType, JObject jObject)
        {
            // A null object, or one missing the type property, throws ArgumentNullException naming
            // jObject.
            if (jObject == null || jObject[TypeName] == null)
                throw new ArgumentNullException("jObject");

            //通过类型信息来创建对象
            TEntityType type = jObject[TypeName].ToObject<TEntityType>();
            TEntity ret = TypeAttributeHelper.GetAttribute<TEntity, TEntityType, TEntityAttribute>(
                objectType, type);
            if (ret != null) return ret;
            // A type value for which no instance is obtained throws ArgumentException.
            throw new ArgumentException();
        }
    }
}
