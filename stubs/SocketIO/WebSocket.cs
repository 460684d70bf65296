// Stand-in for websocket-sharp's WebSocket, the transport under the socket.io plug-in: only
// IsAlive, which is true while the owning SocketIOComponent is connected to the server stand-in.
namespace WebSocketSharp
{
    public class WebSocket
    {
        public bool IsAlive { get; internal set; }
    }
}
