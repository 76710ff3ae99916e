/*
 * Lets WCF configuration attach ApiLogBehavior by name, building it only when system-log recording
 * is switched on.
 */
using System;
using System.ServiceModel.Configuration;
using Cal2.DomainModel.TestConfiguration;

namespace ACalAPIService.ApiLog
{
    public class ApiLogBehaviorExtensionElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(ApiLogBehavior); }
        }

        protected override object CreateBehavior()
		{
            ApiLogBehavior behavior = null;

            // When recording is off the method returns null instead of a behavior.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                ApiLogService apiLogService = new ApiLogService(null);
                behavior = new ApiLogBehavior(apiLogService);
            }

			return behavior;
		}
    }
}
