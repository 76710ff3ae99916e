namespace Selbera.ACal.Dto.Attributes
{
    /// <summary>
    /// 控制器类型特性接口
    /// </summary>
    /// <remarks>
    /// 泛型参数T为使用特性的的类型的枚举类型
    /// </remarks>
    public interface ITypeLocator<T>
    {
        /// <summary>
        /// 判断'type'类型是否与特性类型相同
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>返回是否相同</returns>
        bool IsEqualType(T type);
    }
}
