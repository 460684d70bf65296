// Stand-in for the socket.io plug-in's SocketIOComponent. Instead of opening a network connection it
// connects, when it wakes, to the in-process game-server stand-in (GameServer.Current, created when
// null). What the server answers or sends is queued and handed to the acks and handlers from Update,
// one frame or more after it was sent, as a network would.
using System;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;

namespace SocketIO
{
    public class SocketIOComponent : MonoBehaviour
    {
        public string sid;

        public WebSocket socket { get; private set; }

        private GameServer server;

        private readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();

        // What arrived, in order, with the Update count at its arrival.
        private readonly List<KeyValuePair<int, Action>> inbox = new List<KeyValuePair<int, Action>>();

        private int updates;

        private void Awake()
        {
            socket = new WebSocket();
            server = GameServer.Current;
            if (server == null)
            {
                server = new GameServer();
                GameServer.Current = server;
            }
            sid = server.Connect(this);
            socket.IsAlive = true;
            Push("connect", null);
        }

        private void Update()
        {
            updates++;
            // An item waits for one whole Update after the one that first saw it, so it is never
            // handled in the frame it was sent, whatever the order of the behaviours.
            while (inbox.Count > 0 && inbox[0].Key <= updates - 2)
            {
                Action run = inbox[0].Value;
                inbox.RemoveAt(0);
                run();
            }
        }

        private void OnDestroy()
        {
            if (server != null)
            {
                server.Disconnect(this);
            }
            if (socket != null)
            {
                socket.IsAlive = false;
            }
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.TryGetValue(ev, out List<Action<SocketIOEvent>> list))
            {
                list = new List<Action<SocketIOEvent>>();
                handlers[ev] = list;
            }
            list.Add(callback);
        }

        public void Off(string ev, Action<SocketIOEvent> callback)
        {
            if (handlers.TryGetValue(ev, out List<Action<SocketIOEvent>> list))
            {
                list.Remove(callback);
            }
        }

        /// <summary>
        /// Sends a request; the ack, if the server answers, gets the answer's argument array, so the
        /// answer itself is obj[0].
        /// </summary>
        public void Emit(string ev, JSONObject data, Action<JSONObject> action)
        {
            JSONObject sent = data == null ? null : JSONObject.Parse(data.ToString());
            server.Receive(this, ev, sent, delegate(string answer)
            {
                if (action != null)
                {
                    JSONObject args = JSONObject.Parse("[" + answer + "]");
                    Later(delegate { action(args); });
                }
            });
        }

        // Called by the server: an event for this client, raised from a later Update.
        internal void Push(string ev, string json)
        {
            JSONObject data = json == null ? null : JSONObject.Parse(json);
            Later(delegate
            {
                if (handlers.TryGetValue(ev, out List<Action<SocketIOEvent>> list))
                {
                    SocketIOEvent e = new SocketIOEvent(ev, data);
                    foreach (Action<SocketIOEvent> handler in list.ToArray())
                    {
                        handler(e);
                    }
                }
            });
        }

        private void Later(Action run)
        {
            inbox.Add(new KeyValuePair<int, Action>(updates, run));
        }
    }
}
