/*
 * Declares the stages of an asynchronous HTTP transfer and the callback that receives its result
 * text.
 */
namespace GarvoTec
{
    // 异步传输所处的阶段
    public enum WinHttpState
    {
        WaitingForResponse,
        TransferingData,
        Complete
    }

    public delegate void HttpCompleteDelegate(string sResult);
}
