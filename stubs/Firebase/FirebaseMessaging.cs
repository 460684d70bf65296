// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the two static events, raised only when a test
// delivers a push token or a message; no network.
using System;
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>Test entry: the service hands out a registration token.</summary>
        public static void DeliverToken(string token)
        {
            if (TokenReceived != null) TokenReceived(null, new TokenReceivedEventArgs(token));
        }

        /// <summary>Test entry: a message arrives from the sender "from", with optional data.</summary>
        public static void DeliverMessage(string from, IDictionary<string, string> data = null)
        {
            var message = new FirebaseMessage { From = from, Data = data ?? new Dictionary<string, string>() };
            if (MessageReceived != null) MessageReceived(null, new MessageReceivedEventArgs(message));
        }

        /// <summary>Removes every handler (they are static and would outlive the objects that added them).</summary>
        public static void Reset()
        {
            TokenReceived = null;
            MessageReceived = null;
        }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; private set; }
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public sealed class FirebaseMessage
    {
        public string From { get; set; }
        public IDictionary<string, string> Data { get; set; }
    }
}
