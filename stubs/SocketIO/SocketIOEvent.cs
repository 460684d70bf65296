// Stand-in for the socket.io plug-in's SocketIOEvent: an event name and its payload.
namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name;
        public JSONObject data;

        public SocketIOEvent(string name, JSONObject data = null)
        {
            this.name = name;
            this.data = data;
        }

        public override string ToString()
        {
            return "SocketIOEvent name: " + name + " data: " + data;
        }
    }
}
