using System;
using System.Reflection;
using System.Linq.Expressions;
using Cal2.Wpf.Modules.UUT.Utils;
namespace Cal2.Wpf.Modules.UUT.Entities
{
    /// <summary>
    /// Pairs a reflected property with the handler used to set it from UI input, so callers can set
    /// values without compile-time types.
    /// </summary>
    public class DutPropertyInfo
    {
        /// <summary>
        /// 属性信息； 该值是使用界面控件传回的表达式取得的信息(属性)
        /// </summary>
        public PropertyInfo PropertyInfo;
        /// <summary>
        /// 应当绑定设置的属性时 使用的方法 ；该方法用字符串作为前端控件需要的值而 取代 泛型方法， 采用更加通用，更合适 前端UI 通讯的 原则，泛型方法可以转回来适用这个方式；
        /// 原因：1、特别是业务层的方法或者其他WPF自带的方法，泛型不利于降低编译时刻的检查和校验（对字符串这类方法而言会增加校验的工作量）；
        /// </summary>
        public SetPropertyValueHandler SetPropertyValue;
        /// <summary>
        /// 从表达式创建 一个属性信息对象，设置方法按照默认的方式；
        /// </summary>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="propExpr"></param>
        /// <returns></returns>
        public static DutPropertyInfo Create<TProperty>(Expression<Func<TProperty>> propExpr)
        {
            // Uses SetPropertyValueHelper.SetString as the default handler, so values arriving as
            // UI strings go through that helper.
            return Create<TProperty>(propExpr, new SetPropertyValueHandler(SetPropertyValueHelper.SetString));
        }
        /// <summary>
        /// 使用属性表达式 创建 对象；
        /// </summary>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="propExpr"></param>
        /// <param name="setPropertyValueHandler"></param>
        /// <returns></returns>
        public static DutPropertyInfo Create<TProperty>(Expression<Func<TProperty>> propExpr, SetPropertyValueHandler setPropertyValueHandler)
        {
            // The expression must be a plain member access to a property, such as () => dto.Name.
            // A method call or conversion body makes the MemberExpression cast throw
            // InvalidCastException. A field access makes the PropertyInfo cast throw.
            PropertyInfo propInfo = (PropertyInfo)((MemberExpression)propExpr.Body).Member;
            DutPropertyInfo insPropInfo = new DutPropertyInfo(){
              PropertyInfo = propInfo,
              SetPropertyValue = setPropertyValueHandler,            
            };
            return insPropInfo;
        }
        /// <summary>
        /// 设置通过参数控制的值，异常将通过参数的 验证属性传回，方法无返回值；
        /// </summary>
        /// <param name="args"></param>
        public void SetValue(ref SetPropertyValueArgs args)
        {
            // A null args is ignored silently, and nothing is reported.
            if (args != null)
            {
                // The property carried by args wins over this object's own. This object's property
                // is only a fallback when args has none.
                if(args.PropertyInfo == null)
                    args.PropertyInfo=this.PropertyInfo;
                // UNKNOWN has neither a property nor a handler. When args also lacks a property,
                // the call does nothing and leaves ValidateResult untouched.
                if (args.PropertyInfo != null && this.SetPropertyValue != null)
                {
                    try
                    {
                        // Any failure inside the handler is turned into a validation message below
                        // rather than rethrown to the UI.
                        this.SetPropertyValue.Invoke(args);
                    }
                    catch (Exception e)
                    {
                        // Without a ValidateResult on args, the exception is swallowed and the
                        // caller gets no sign that the set failed.
                        if (args.ValidateResult != null)
                        {
                            args.ValidateResult.IsValid = false;
                            args.ValidateResult.Message = e.Message;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 未知
        /// </summary>
        public static readonly DutPropertyInfo UNKNOWN = new DutPropertyInfo() { 
            PropertyInfo = null,
            SetPropertyValue = null,
        };
    }

    /// <summary>
    /// 设置属性值的 参数；
    /// </summary>
    public class SetPropertyValueArgs
    {
        /// <summary>
        /// 设置对象上的 属性，这里的对象指 DTO对象，如果是 领域服务 使用的 继承类，则设置时需要更新缓存使得 功能 正常工作；
        /// </summary>
        public object Instance {
            get;
            set;
        }
        /// <summary>
        /// 属性信息
        /// </summary>
        public PropertyInfo PropertyInfo {
            get;
            set;
        }
        /// <summary>
        /// 值
        /// </summary>
        public Object Value {
            get;
            set;
        }
        /// <summary>
        /// 验证的结果 ；
        /// </summary>
        public InstanceValidateResult ValidateResult {
            get;
            set;
        }
        /// <summary>
        /// 构造函数 ；
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="propertyInfo"></param>
        /// <param name="value"></param>
        public SetPropertyValueArgs( Object instance, PropertyInfo propertyInfo, Object value)
        {
            this.Instance = instance;
            this.PropertyInfo = propertyInfo;
            this.Value = value;
        }
    }//end class;
}
