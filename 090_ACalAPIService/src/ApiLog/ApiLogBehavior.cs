/*
 * Hooks API logging into a WCF endpoint: the behavior keeps one IApiLogService and hands it to a
 * new ApiLogInterceptor on the server-side dispatch runtime.
 */
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace ACalAPIService.ApiLog
{
    public class ApiLogBehavior : IEndpointBehavior
    {
        private readonly IApiLogService _ApiLogService;

        public ApiLogBehavior(IApiLogService apiLogService)
		{
            _ApiLogService = apiLogService;
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Inspectors added here see each message the endpoint dispatches; the client, binding
            // and validation hooks below stay empty.
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ApiLogInterceptor(_ApiLogService));
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

        public void Validate(ServiceEndpoint endpoint)
		{
		}

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
		}
    }
}
