/*
 * Converts a bool into one of two configurable Visibility values, and converts back. It can be
 * declared as a resource or used inline as a markup extension. Convert treats a null or non-bool
 * input as false. ConvertBack ignores both treatment properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Cal2.UserPlugs.UserPlugsBase.Converters
{
    /// <summary>
    /// 该转换器将布尔类型的值转为Visibility类型的值
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityConverter : System.Windows.Markup.MarkupExtension, IValueConverter
    {
        /// <summary>
        /// 获取或设置源布尔类型值为true时转换的Visibility类型值
        /// </summary>
        public Visibility TrueTreatment { get; set; }
        /// <summary>
        /// 获取或设置源布尔类型值为false时转换的Visibility类型值
        /// </summary>
        public Visibility FalseTreatment { get; set; }

        /// <summary>
        /// 初始化 BooleanToVisibilityConverter 类的实例。
        /// </summary>
        public BooleanToVisibilityConverter()
        {
            // The defaults give the usual mapping: true shows the element, and false collapses it
            // so it takes no layout space.
            TrueTreatment = Visibility.Visible;
            FalseTreatment = Visibility.Collapsed;
        }
        /// <summary>
        /// 将布尔类型的值转换为Visibility类型的值
        /// </summary>
        /// <param name="value">指定值的素材</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">转换参数</param>
        /// <param name="culture">区域性</param>
        /// <returns>如果源值转换成功，则为Visibility类型的表达</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool flag = false;
            // A null input or one of another type, such as the string "True", leaves flag false
            // and yields FalseTreatment.
            if (value != null && value is bool)
            {
                flag = (bool)value;
            }
            return flag ? TrueTreatment : FalseTreatment;
        }
        /// <summary>
        /// 将Visibility类型的值转换为布尔类型的值
        /// </summary>
        /// <param name="value">该绑定目标在生成值</param>
        /// <param name="targetType">要转换到的目标类型</param>
        /// <param name="parameter">要使用的转换器参数</param>
        /// <param name="culture">要用在转换器的区域性</param>
        /// <returns>如果源值转换成功，则为布尔类型的表达</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible maps back to true. Hidden, Collapsed and any non-Visibility value map
            // to false, whatever TrueTreatment and FalseTreatment are set to.
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
        /// <summary>
        /// 返回值为当前标记扩展的值。当该标记扩展实现 IMarkupExtension 接口时，这是一项要求。
        /// </summary>
        /// <param name="serviceProvider">用于此标记扩展的服务提供程序帮助程序。</param>
        /// <returns>当另一个对象在将此标记扩展设置为属性值时引用该扩展的处理结果。这是标记扩展的一般值。</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each XAML use gets a fresh converter that copies the two treatments, so usages with
            // different settings do not share one instance.
            return new BooleanToVisibilityConverter()
            {
                FalseTreatment = FalseTreatment,
                TrueTreatment = TrueTreatment
            };
        }
    }
}
