// Stand-in for the SmartFox client API: a TCP client whose reader thread queues the server's
// messages as events until ProcessEvents. Messages are lines of tab-separated fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; }
        public Dictionary<string, object> Params { get; }

        public BaseEvent(string type, Dictionary<string, object> parameters)
        {
            Type = type;
            Params = parameters;
        }
    }

    public static class SFSEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string LOGOUT = "logout";
        public const string EXTENSION_RESPONSE = "extensionResponse";
    }
}

namespace Sfs2X.Requests
{
    /// <summary>
    /// A request is sent as its fields, the first naming the request.
    /// </summary>
    public interface IRequest
    {
        string[] Fields { get; }
    }

    public class LoginRequest : IRequest
    {
        public string[] Fields { get; }

        public LoginRequest(string userName, string password, string zoneName, SFSObject parameters)
        {
            Fields = new string[] { "login", userName, password, zoneName, (parameters ?? SFSObject.NewInstance()).ToWire() };
        }
    }

    public class LogoutRequest : IRequest
    {
        public string[] Fields { get; } = { "logout" };
    }

    public class LeaveRoomRequest : IRequest
    {
        public string[] Fields { get; } = { "leaveRoom" };
    }

    public class ExtensionRequest : IRequest
    {
        public string[] Fields { get; }

        public ExtensionRequest(string extCmd, SFSObject parameters)
        {
            Fields = new string[] { "extension", extCmd, (parameters ?? SFSObject.NewInstance()).ToWire() };
        }
    }
}

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly bool debug;
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly Queue<BaseEvent> events = new Queue<BaseEvent>();
        private TcpClient socket;
        private StreamWriter writer;

        public SmartFox(bool debug)
        {
            this.debug = debug;
        }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            // A second listener for the same event type replaces the first in this stub, whereas
            // the SmartFox client keeps every listener added and calls them all.
            listeners[eventType] = listener;
        }

        /**
         *   Connects; the outcome arrives as a CONNECTION event.
         **/
        public void Connect(string host, int port)
        {
            try
            {
                // The TcpClient constructor connects before returning, so Connect blocks the
                // calling thread here, whereas the SmartFox client connects in the background; the
                // CONNECTION event still waits for ProcessEvents.
                TcpClient client = new TcpClient(host, port);
                writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                writer.AutoFlush = true;
                socket = client;
                new Thread(() => read(client)) { IsBackground = true }.Start();
                enqueue(SFSEvent.CONNECTION, "success", true);
            }
            catch (SocketException e)
            {
                enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message);
            }
        }

        public void Disconnect()
        {
            TcpClient client = socket;
            socket = null;
            if (client != null)
            {
                client.Close();
                enqueue(SFSEvent.CONNECTION_LOST, "reason", "manual");
            }
        }

        /**
         *   Sends a request; without a connection it is dropped.
         **/
        public void Send(IRequest request)
        {
            if (socket == null)
            {
                log("not connected, dropped " + request.Fields[0]);
                return;
            }
            writer.WriteLine(string.Join("\t", request.Fields));
        }

        /**
         *   Hands the queued events to their listeners on the calling thread.
         **/
        public void ProcessEvents()
        {
            while (true)
            {
                BaseEvent evt;
                lock (events)
                {
                    if (events.Count == 0)
                    {
                        return;
                    }
                    evt = events.Dequeue();
                }
                EventListenerDelegate listener;
                if (listeners.TryGetValue(evt.Type, out listener))
                {
                    listener(evt);
                }
            }
        }

        private void read(TcpClient client)
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    log("received " + line);
                    string[] fields = line.Split('\t');
                    switch (fields[0])
                    {
                        case "login":
                            // The user parameter is the user name as a string in this stub; the
                            // SmartFox client passes a User object.
                            enqueue(SFSEvent.LOGIN, "user", fields[1]);
                            break;
                        case "loginError":
                            enqueue(SFSEvent.LOGIN_ERROR, "errorMessage", fields[1]);
                            break;
                        case "logout":
                            enqueue(SFSEvent.LOGOUT);
                            break;
                        case "extension":
                            enqueue(SFSEvent.EXTENSION_RESPONSE, "cmd", fields[1], "params", SFSObject.FromWire(fields[2]));
                            break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            if (socket == client)
            {
                socket = null;
                enqueue(SFSEvent.CONNECTION_LOST, "reason", "unknown");
            }
        }

        private void enqueue(string type, params object[] keysAndValues)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                parameters[(string)keysAndValues[i]] = keysAndValues[i + 1];
            }
            lock (events)
            {
                events.Enqueue(new BaseEvent(type, parameters));
            }
        }

        private void log(string message)
        {
            if (debug)
            {
                Console.WriteLine("[SFS] " + message);
            }
        }
    }
}
