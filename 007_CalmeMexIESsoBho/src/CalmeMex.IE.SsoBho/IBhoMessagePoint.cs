using System.Runtime.InteropServices;

namespace CalmeMex.IE.SsoBho
{
    /// <summary>
    /// What a page's script calls on <c>window.bhoMessagePoint</c> (see <see cref="BhoMessagePoint"/>), through IDispatch
    /// </summary>
    [ComVisible(true), Guid("b31ab4a5-de63-4d5d-b33e-69985cd7a359")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBhoMessagePoint
    {
        void SendMessageToBho(string messageName, string jsonData, string targetFrameUuid, string sendingFrameUuid);

        string PollNextMessageResponseFromBho(string sendingFrameUuid);
    }
}
