/*
 * Registers NewtonsoftJsonBehavior as a WCF configuration extension: BehaviorType names the
 * behavior type, and CreateBehavior returns a new instance on each call.
 */
using System;
using System.ServiceModel.Configuration;

namespace ACalAPIService.Json
{
    public class NewtonJsonBehaviorExtensionElement:BehaviorExtensionElement
    {
        //返回 WCF 行为类型（必须实现这个抽象属性）
        public override Type BehaviorType => typeof(NewtonsoftJsonBehavior);
        //创建行为实例（运行时真正使用的）
        protected override object CreateBehavior()
        {
            return new NewtonsoftJsonBehavior();
        }
    }
}
