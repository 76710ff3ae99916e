using System;

namespace Cal2.UserPlugs.UserPlugsBase.Entities
{
    /// <summary>
    /// 호출 규약을 정의한 열거형입니다. 
    /// 함수 요청과 응답에서 멀티 버퍼 활성화 유무를 설정할 수 있습니다.
    /// 아무 설정도 추가하지 않았거나 default값 인 경우 표준 규약에 따라
    /// 요청에서만 멀티 버퍼를 읽으며 응답은 읽지 않습니다.
    /// </summary>
    [Flags]
    public enum ACalPluginFunctionCallingMethod
    {
        /// <summary>
        /// Request 와 Response 에서의 멀티 버퍼 사용유무를 UserPlugin.config 파일을 참고하여 설정합니다.
        /// </summary>
        Default = 0x0000,
        /// <summary>
        /// 요청에서 멀티 버퍼의 읽기를 수행합니다.
        /// </summary>
        Request = 0x0001,
        /// <summary>
        /// 응답에서 멀티 버퍼의 읽기를 수행합니다.
        /// </summary>
        Response = 0x0010,
        /// <summary>
        /// 요청과 응답 모두에서 멀티 버퍼의 읽기를 수행합니다.
        /// </summary>
        RequestResponse = Request | Response,
    }
}
