using System;
using System.Collections.Generic;
using System.Reflection;

namespace Cal2.Wpf.Modules.UUT.Entities
{
    /// <summary>
    /// 校验结果
    /// </summary>
    public class InstanceValidateResult
    {
        /// <summary>
        /// 实例
        /// </summary>
        public Object Instance;
        /// <summary>
        /// 是否有效
        /// </summary>
        public Boolean IsValid;
        /// <summary>
        /// 消息；
        /// </summary>
        public String Message;
        /// <summary>
        /// 附加数据；
        /// </summary>
        public Object Tag;
        /// <summary>
        /// 成员的验证结果；
        /// </summary>
        public Dictionary<MemberInfo, InstanceValidateResult> MemberValidateResults;
    }//end class;
}
